/*
 * Loads achievement icons keyed by their numeric sprite names, and schedules SaveGame after
 * Const.ThoiGianSaveGame seconds whenever a player setting changes. ShowNewAch creates a hidden
 * notification on CanvasOverLay, fills it with localized text, capped progress and an icon, then
 * shows it.
 */
using UnityEngine;
using TienLen.NgonNgu;
using TienLen;
using System.Collections.Generic;

public class AchievementNoti : Singleton<AchievementNoti>
{
    private Sprite[] _sprites;
    Dictionary<int,Sprite> name2Sprite = new  Dictionary<int, Sprite>();
    private void Awake() 
	{
        _sprites = Resources.LoadAll<Sprite>("Sprites/ThanhTich");
        foreach (Sprite sprite in _sprites)
        {
            // int.Parse throws on a non-numeric sprite name, and a duplicate number keeps the last
            // sprite loaded.
            name2Sprite[int.Parse(sprite.name)] = sprite;
        }
        ZPlayerPrefs.Change += delegate (object sender, PrefsEventArgs e)
        {
            // Each change queues its own delayed call, so rapid changes save several times.
            Invoke("SaveGame", Const.ThoiGianSaveGame);
        };
    }
    private void SaveGame()
    {
        GameManager.Instance.AutoSave();
    }
    public void ShowNewAch(int id) {
        GameObject canvas = GameObject.Find("CanvasOverLay");
        GameObject achieveElement = Resources.Load<GameObject>("Prefab/AchievementElementNoti");
        int[] listId = GameIds.Achievements.ListSorting;
        GameObject achiNotiObj = GameObject.Instantiate(
                achieveElement,
                canvas.transform,
                true);

        achiNotiObj.SetActive(false);
        achiNotiObj.transform.localScale = new Vector3(1,1,1);
        AchievementElement element = achiNotiObj.GetComponent<AchievementElement>();

        double current = GameManager.Instance.GetCurrent(id);
        // Ids are 1-based, so achievement 1 reads ListRequire[0].
        int require = GameIds.Achievements.ListRequire[id - 1];
        // Progress is capped: current 12.7 with require 10 shows 10, and 3.9 shows 3.
        element.Set(
            NgonNguFactory.Instance.Achievement(id),
            NgonNguFactory.Instance.AchievementDescription(id),
            current >= require ? require : ((int)current),
            require,
            name2Sprite[GetSpriteIndex(id)], 
            true);
        achiNotiObj.SetActive(true);
    }
    private int GetSpriteIndex(int id) 
    {
        // Ids 7 to 13 share sprite 7, and any other id must match a loaded sprite name.
        if(id >= 7 && id < 14) {
            return 7;
        }
        return id;
    }   
}
