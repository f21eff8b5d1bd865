using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Một dòng thành tích: tên, mô tả, tiến độ current/require, biểu tượng và dấu hoàn thành
/// </summary>
public class AchievementElement : MonoBehaviour
{
    public Text title;
    public Text description;
    public Text progress;
    public Image icon;
    public GameObject finishedMark;

    public void Set(string title, string description, int current, int require, Sprite sprite, bool finished)
    {
        this.title.text = title;
        this.description.text = description;
        icon.sprite = sprite;
        UpdateObject(current, require, finished);
    }

    public void UpdateObject(int current, int require, bool finished)
    {
        progress.text = current + "/" + require;
        finishedMark.SetActive(finished);
    }
}
