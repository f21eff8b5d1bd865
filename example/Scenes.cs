// Registers the scenes in build order (0 MenuStart, 1 Play, 2 Test) and holds the helpers the play and test scenes are built with.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    static bool registered;

    public static void Register()
    {
        if (registered) return;
        registered = true;
        SceneManager.AddScene("MenuStart", MenuScene.Build);
        SceneManager.AddScene("Play", PlayScene.Build);
        SceneManager.AddScene("Test", TestScene.Build);
    }

    public static GameObject Obj(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static T Add<T>(string name, Transform parent) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    public static Image Img(string name, Transform parent, Sprite sprite = null)
    {
        var image = Add<Image>(name, parent);
        image.sprite = sprite;
        return image;
    }

    // A button with an Image and a child "Text" label, clicking the method on target (a persistent call, as the inspector sets).
    public static Button Btn(string name, Transform parent, Object target = null, string method = null, object argument = null)
    {
        var go = Obj(name, parent);
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        Add<Text>("Text", go.transform);
        if (target != null) Wire(button, target, method, argument);
        return button;
    }

    public static Text LabelOf(Button button)
    {
        return button.transform.Find("Text").GetComponent<Text>();
    }

    public static void Wire(Button button, Object target, string method, object argument = null)
    {
        button.onClick.AddPersistentListener(target, method, argument);
    }
}
