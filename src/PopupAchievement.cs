/*
 * Fills a scroll list with one AchievementElement per achievement id and keeps its progress in
 * step with GameManager. Awake builds the rows once and stores them by id. Each OnEnable then
 * refreshes their values and sets the localized heading. Both passes order the rows the same way:
 * rows with zero progress move to the bottom, and finished rows move to the top in the order they
 * are met.
 */
using System.Collections.Generic;
using TienLen;
using UnityEngine;
using UnityEngine.UI;
using NgonNgu = TienLen.NgonNgu;

public class PopupAchievement : MonoBehaviour
{
    public GameObject ContentScroll;
    public Text AchievementText;
    public PopupAchievement()
    {
    }
    /// <summary>
    /// Keyed by achievement id. Add throws if ListSorting contains the same id twice.
    /// </summary>
    private Dictionary<int, AchievementElement> _listAchievementElement = new Dictionary<int, AchievementElement>();
    #region unity
    public void Awake()
    {
        CreateObject();
    }

    private void OnEnable()
    {
        UpdateObject();
        AchievementText.text = NgonNgu.NgonNguFactory.Instance.ThanhTich;
    }
    #endregion unity
    private void CreateObject()
    {
        var objectLoad = Resources.Load<GameObject>("Prefab/AchievementElement");
        #region sprite thanh tich
        // Sprite names must parse as integers, so a sprite named 7 becomes key 7. Any other name
        // throws FormatException.
        var sprites = Resources.LoadAll<Sprite>("Sprites/ThanhTich");
        var dicSprite = new Dictionary<int, Sprite>();
        foreach (var sprite in sprites)
            dicSprite[int.Parse(sprite.name)] = sprite;

        #endregion

        var listSorting = TienLen.GameIds.Achievements.ListSorting;
        var index = 0;
        foreach (var id in listSorting)
        {
            var elementObj = Instantiate(objectLoad, ContentScroll.transform,false);
            var element = elementObj.GetComponent<AchievementElement>();
            _listAchievementElement.Add(id, element);
            var currenValue = GameManager.Instance.GetCurrent(id);
            // Ids are 1-based, so id 3 reads ListRequire[2].
            var requireValue = TienLen.GameIds.Achievements.ListRequire[id - 1];
            var isFinished = GameManager.Instance.HadAch(id);
            // If progress already meets the requirement but the achievement is not recorded, it is
            // unlocked here without a notice, and HadAch is read again.
            if (currenValue >= requireValue && !isFinished)
            {
                GameManager.Instance.UnlockAchievementWithoutNoti(id);
                isFinished = GameManager.Instance.HadAch(id);
            }
            // Progress shown is capped at the requirement: current 12 with requirement 10 displays
            // 10 of 10. The sprite lookup throws KeyNotFoundException if no sprite has the mapped
            // key.
            element.Set(NgonNgu.NgonNguFactory.Instance.Achievement(id),
                NgonNgu.NgonNguFactory.Instance.AchievementDescription(id),
                currenValue < requireValue ? (int)currenValue : requireValue, requireValue,
            dicSprite[GetSpriteIndex(id)], isFinished);
            //doi voi chua mo khoa nen nhay xuong cuoi
            if (currenValue == 0)
            {
                elementObj.transform.SetAsLastSibling();
            }
            //doi voi hoan thanh nhay len dau
            if (isFinished)
            {
                // index counts finished rows. The first finished id goes to slot 0 and the next to
                // slot 1, so finished rows stack at the top in ListSorting order.
                elementObj.transform.SetSiblingIndex(index++);
            }

            elementObj.SetActive(true);
        }
        
    }
    /// <summary>
    /// cap nhat lai gia tri
    /// </summary>
    private void UpdateObject()
    {
        // Only refreshes values and order. Unlike CreateObject, it never unlocks anything.
        var index = 0;
        foreach (var pair in _listAchievementElement)
        {
            var currenValue = GameManager.Instance.GetCurrent(pair.Key);
            var requireValue = TienLen.GameIds.Achievements.ListRequire[pair.Key-1];
            var isFinished = GameManager.Instance.HadAch(pair.Key);
            pair.Value.UpdateObject(currenValue < requireValue ? (int)currenValue : requireValue,requireValue,isFinished);
            //doi voi chua mo khoa nen nhay xuong cuoi
            if(currenValue==0)
            {
                pair.Value.transform.SetAsLastSibling();
            }
            //doi voi hoan thanh nhay len dau
            if(isFinished)
            {
                pair.Value.transform.SetSiblingIndex(index++);
            }
        }
    }
    /// <summary>
    /// Ids 7 through 13 share sprite 7, and every other id uses its own number.
    /// </summary>
    private int GetSpriteIndex(int id)
    {
        // 7 8 9 10 11 12 13
        // dan danh 3 mon
        if(id>=7 && id<14)
            return 7;
        return id;
    }    
}
