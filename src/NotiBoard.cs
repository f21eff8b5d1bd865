/*
 * Builds modal notice boards and short fading messages from prefabs under Resources, and places
 * them in canvases found by name in the scene. Every board opened through OpenNoti,
 * OpenNotiChoosen or OpenLoading is added to the static notiBoardList. A button press removes only
 * its own board through the private DestroyNoti(g), while the public DestroyNoti() destroys and
 * clears all of them. Text labels are filled by position from GetComponentsInChildren, so each
 * prefab's child order decides which label gets the title, the body and each button caption. The
 * shorter overloads fill in default captions and forward to a full overload, and fading messages
 * are tracked separately in _fadeTextList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class NotiBoard : MonoBehaviour
{
    private static string thongBao = TienLen.NgonNgu.NgonNguFactory.Instance.Notification;
    #region FadeText
    /// <summary>
    /// Holds the fade messages that may still be on screen. FadeText prunes dead or inactive
    /// entries from it, and RemoveFadeText lets other code drop one.
    /// </summary>
    private static List<GameObject> _fadeTextList = new List<GameObject>();
    #endregion FadeText
    /// <summary>
    /// Public and static, so one list is shared by every caller. A board stays listed until one of
    /// the DestroyNoti overloads removes it.
    /// </summary>
    public static List<GameObject> notiBoardList = new List<GameObject>();
    /// <summary>
    /// One-button board. Label 0 gets the title, label 1 the body text and label 2 the button
    /// caption. Only a button named ButtonOk is wired, and its click runs action first and then
    /// destroys the board.
    /// </summary>
    public static void OpenNoti(string text, string okText, string title, Action action = null)
    {
        var objectLoad = Resources.Load<GameObject>("Prefab/Noti/BoardNoti");
        var notiBoard = Instantiate(objectLoad);
        // Passing false to SetParent keeps the prefab's local layout. GameObject.Find only returns
        // active objects, so if CanvasNoti is missing or inactive this line throws on a null
        // reference.
        notiBoard.transform.SetParent(GameObject.Find("CanvasNoti").transform, false);
        var allText = notiBoard.transform.GetComponentsInChildren<Text>();
        allText[0].text = title;
        allText[1].text = text;
        allText[2].text = okText;
        var allButton = notiBoard.transform.GetComponentsInChildren<Button>();
        foreach (var button in allButton)
            if (button.name == "ButtonOk")
                button.onClick.AddListener(delegate
                {
                    action?.Invoke();
                    DestroyNoti(notiBoard);
                });

        notiBoardList.Add(notiBoard);
    }
    public static void OpenNoti(string text, Action action = null)
    {
        // Uses Ok as the caption and the current language's Notification string as the title.
        OpenNoti(text, "Ok", TienLen.NgonNgu.NgonNguFactory.Instance.Notification, action);
    }
    public static void OpenNoti(string text, string title, Action action = null)
    {
        OpenNoti(text, "Ok", title, action);
    }
    /// <summary>
    /// Two-button board built from BoardChoose. An empty title or cancelText falls back to the
    /// language's Notification or Cancel string, but okText is used exactly as given. Labels run in
    /// this order: title, body, cancel caption, ok caption. ButtonYes runs okAction and ButtonNo
    /// runs cancelAction, and each action runs before its board is destroyed.
    /// </summary>
    public static void OpenNotiChoosen(string text, string okText = "Ok", string cancelText = "", string title = "",
        Action okAction = null, Action cancelAction = null)
    {
        var objectLoad = Resources.Load<GameObject>("Prefab/Noti/BoardChoose");
        var notiBoard = Instantiate(objectLoad);
        notiBoard.transform.SetParent(GameObject.Find("CanvasNoti").transform, false);
        var allText = notiBoard.transform.GetComponentsInChildren<Text>();
        allText[0].text = title == string.Empty ? TienLen.NgonNgu.NgonNguFactory.Instance.Notification : title;
        allText[1].text = text;
        allText[2].text = cancelText == string.Empty ? TienLen.NgonNgu.NgonNguFactory.Instance.Cancel : cancelText;
        allText[3].text = okText;
        var allButton = notiBoard.transform.GetComponentsInChildren<Button>();
        foreach (var button in allButton)
        {
            if (button.name == "ButtonYes")
                button.onClick.AddListener(delegate
                {
                    okAction?.Invoke();
                    DestroyNoti(notiBoard);
                });
            if (button.name == "ButtonNo")
                button.onClick.AddListener(delegate
                {
                    cancelAction?.Invoke();
                    DestroyNoti(notiBoard);
                });
        }

        notiBoardList.Add(notiBoard);
    }
    /// <summary>
    /// Three-button board built from BoardChoose3, with a fifth label for the later caption. An
    /// empty laterText shows the language's Later string. Unlike the two-button board, each handler
    /// here destroys the board first and then runs its action.
    /// </summary>
    public static void OpenNotiChoosen(string text, string okText = "Ok", string cancelText = "Không",
        string laterText = "",
        string title = "",
        Action okAction = null, Action cancelAction = null, Action laterAction = null)
    {
        var objectLoad = Resources.Load<GameObject>("Prefab/Noti/BoardChoose3");
        var notiBoard = Instantiate(objectLoad);
        notiBoard.transform.SetParent(GameObject.Find("CanvasNoti").transform, false);
        var allText = notiBoard.transform.GetComponentsInChildren<Text>();
        allText[0].text = title == string.Empty
            ? TienLen.NgonNgu.NgonNguFactory.Instance.Notification
            : title;
        allText[1].text = text;
        allText[2].text = cancelText == string.Empty
            ? TienLen.NgonNgu.NgonNguFactory.Instance.Cancel
            : cancelText;
        allText[3].text = okText;
        allText[4].text = laterText == string.Empty ? TienLen.NgonNgu.NgonNguFactory.Instance.Later : laterText;
        var allButton = notiBoard.transform.GetComponentsInChildren<Button>();
        foreach (var button in allButton)
        {
            if (button.name == "ButtonYes")
                button.onClick.AddListener(delegate
                {
                    DestroyNoti(notiBoard);
                    okAction?.Invoke();
                });
            if (button.name == "ButtonNo")
                button.onClick.AddListener(delegate
                {
                    DestroyNoti(notiBoard);
                    cancelAction?.Invoke();
                });
            if (button.name == "ButtonLater")
                button.onClick.AddListener(delegate
                {
                    DestroyNoti(notiBoard);
                    laterAction?.Invoke();
                });
        }

        notiBoardList.Add(notiBoard);
    }
    public static void OpenNotiChoosen(string text,
        Action okAction = null, Action cancelAction = null)
    {
        // The fourth argument binds to the two-button overload's title parameter. The three-button
        // overload is not a match, because okAction cannot fill its string title slot.
        OpenNotiChoosen(text, "Ok", TienLen.NgonNgu.NgonNguFactory.Instance.Cancel, TienLen.NgonNgu.NgonNguFactory.Instance.Notification, okAction,
            cancelAction);
    }
    public static void OpenNotiChoosen(string text, string title = "",
        Action okAction = null, Action cancelAction = null)
    {
        // An empty title is replaced by Notification before forwarding.
        OpenNotiChoosen(text, "Ok", TienLen.NgonNgu.NgonNguFactory.Instance.Cancel, title != string.Empty ? title : TienLen.NgonNgu.NgonNguFactory.Instance.Notification, okAction,
            cancelAction);
    }
    public static void OpenNotiChoosen(string text, string okText = "Ok", string cancelText = "Cancel",
        Action okAction = null, Action cancelAction = null)
    {
        // Forwards with Notification as the title. An empty cancelText still ends up as the
        // language's Cancel caption, because the two-button overload substitutes it.
        OpenNotiChoosen(text, okText, cancelText,
            TienLen.NgonNgu.NgonNguFactory.Instance.Notification,
            okAction,
            cancelAction);
    }
    #region textFade
    /// <summary>
    /// Shows a short message under CanvasOverLay/ContainFadeText, and starts the fadeOut animation
    /// on each earlier message that is still active.
    /// </summary>
    public static void FadeText(string text)
    {
        var objectLoad = Resources.Load<GameObject>("Prefab/Text/FadeText");
        var fadeText = GameObject.Instantiate(objectLoad);
        fadeText.GetComponent<Text>().text = text;
        fadeText.transform.SetParent(GameObject.Find("CanvasOverLay").transform.Find("ContainFadeText"), false);
        // Making it the last sibling draws the new message above the older ones in the container.
        fadeText.transform.SetAsLastSibling();
        // The loop walks backward, so a Remove inside it never shifts an entry that has not been
        // visited yet. A destroyed object compares equal to null under Unity's operator, so it is
        // pruned along with inactive ones.
        for (var i = _fadeTextList.Count - 1; i >= 0; i--)
            try
            {
                if (_fadeTextList[i] != null && _fadeTextList[i].activeSelf)
                    _fadeTextList[i].GetComponent<Animator>().Play("fadeOut");
                else
                    _fadeTextList.Remove(_fadeTextList[i]);
            }
            catch (Exception)
            {
                // Any failure, for example an entry with no Animator, drops that entry instead of
                // stopping the loop.
                _fadeTextList.Remove(_fadeTextList[i]);
            }

        // The new message is added after the loop, so it does not receive the fadeOut call meant
        // for older messages.
        fadeText.SetActive(true);
        _fadeTextList.Add(fadeText);
    }

    public static void RemoveFadeText(GameObject g)
    {
        // Does nothing when g is not tracked.
        if (_fadeTextList.Contains(g))
            _fadeTextList.Remove(g);
    }

    #endregion
    /// <summary>
    /// Loading board. It first destroys every open board, so this becomes the only listed one. The
    /// close callback is wired to the first Button found, and clicking it does not destroy the
    /// board, which stays until a DestroyNoti call.
    /// </summary>
    public static void OpenLoading(string text, Action close = null)
    {
        DestroyNoti();
        var objectLoad = Resources.Load<GameObject>("Prefab/Noti/BoardLoading");
        var notiBoard = Instantiate(objectLoad);
        notiBoard.transform.SetParent(GameObject.Find("CanvasNoti").transform, false);
        var allText = notiBoard.transform.GetComponentsInChildren<Text>();
        allText[0].text = text;
        if (close != null)
        {
            var button = notiBoard.transform.GetComponentInChildren<Button>();
            button.onClick.AddListener(() =>
            {
                close();
            });
        }
    
        notiBoardList.Add(notiBoard);
    }

    /// <summary>
    /// destroy all noti
    /// </summary>
    public static void DestroyNoti()
    {
        foreach (var item in notiBoardList)
        {
            // Unity's Destroy takes effect at the end of the frame, so the objects stay visible
            // for the rest of the current frame even though the list is cleared at once.
            Destroy(item);
        }
        notiBoardList.Clear();
    }
    /// <summary>
    /// Destroys and unlists a single board. If DestroyNoti() has already cleared the list, Remove
    /// simply finds nothing.
    /// </summary>
    private static void DestroyNoti(GameObject g)
    {
        Destroy(g);
        notiBoardList.Remove(g);
    }
}
