/*
 * Shows and hides a tutorial guide: ShowGuide plays its entry animation, sets the hint, and wires
 * every child Button to the callback. DisableGuideCollider switches those buttons off, and
 * DisAppearGuide plays the exit animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GuidePlay : GuideGame
{
    static GuidePlay _instance;

    public static GuidePlay Instance
    {
        get
        {
            // If no GuidePlay exists, this stays null and the scene is searched again on the next
            // access.
            if (_instance == null)
            {
                _instance = FindObjectOfType<GuidePlay>();
            }
            return _instance;
        }
    }

    public void ShowGuide(string text, Action onClick)
    {
        objChat.SetActive(false);
        objGuide.SetActive(true);
        objGuide.GetComponent<Animation>().Play("appearGuide");
        objText.GetComponent<Text>().text = text;

        objChat.SetActive(true);

        lilyState = LilyState.GUIDE_PLAY;
        var btns = GetComponentsInChildren<Button>();

        foreach (var btn in btns)
        {
            btn.enabled = true;
            // The earlier call's callback goes, so one tap runs only the latest one.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() =>
            {
                onClick();
            });
        }
    }

    public void DisableGuideCollider()
    {
        var btns = GetComponentsInChildren<Button>();
        foreach (var btn in btns)
        {
            // Clicks stop, but the listeners stay attached.
            btn.enabled = false;
        }
    }

    public void DisAppearGuide()
    {
        objGuide.GetComponent<Animation>().Play("disAppearGuide");
    }

}
