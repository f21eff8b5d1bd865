using UnityEngine;

/// <summary>
/// Công tắc bật/tắt lưu trong PlayerPrefs (1/0) dưới chính tên khóa; khóa chưa lưu là bật.
/// Gắn trên nút của cảnh (popup cài đặt): chạm để đổi khóa key, objOn/objOff hiện trạng thái
/// </summary>
public class Switcher : MonoBehaviour
{
    public string key;
    public GameObject objOn;
    public GameObject objOff;

    void OnEnable()
    {
        ShowState();
    }

    public void Toggle()
    {
        Set(key, !Get(key));
        if (key == "sound")
            Singleton<Manager.Audio>.Instance.ResetSound();
        ShowState();
    }

    private void ShowState()
    {
        objOn.SetActive(Get(key));
        objOff.SetActive(!Get(key));
    }

    public static bool Get(string key)
    {
        return PlayerPrefs.GetInt(key, 1) == 1;
    }

    public static void Set(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
