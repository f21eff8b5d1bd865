/*
 * Drives a guide character with a speech bubble in two modes, held in lilyState. In GUIDE mode
 * each NextState call shows the next entry of listTexts, with state as the cursor. In CHAT mode it
 * shows random localized lines. objChat is the bubble and objText is the Text inside it. listTouch
 * holds tappable targets whose 2D colliders and "hand" child markers are switched off or on for
 * each step, and flagTouchNext decides whether a tap on the guide advances it. Subclasses override
 * NextState to enable the target that belongs to each step.
 */
using UnityEngine;
using UnityEngine.UI;
using TienLen.NgonNgu;

public class GuideGame : MonoBehaviour
{
    /// <summary>
    /// index 0 - Guide
    /// index 1 - Chat
    /// index 2 - GuidePlay
    /// </summary>
    public enum LilyState
    {
        GUIDE,
        CHAT,
        GUIDE_PLAY
    }
    public GameObject[] listTouch;
    public string[] listTexts;
    public GameObject objGuide;
    public GameObject objChat;
    public GameObject objText;

    public int state;
    public bool flagTouchNext;
    public bool flagSelectPopup;

    /// <summary>
    /// Khởi tạo mặc định là Chat
    /// </summary>
    public LilyState lilyState = LilyState.CHAT;

    public static GuideGame Instance
    { 
        get
        {
            // Searches the scene for a GuideMenuStart on every access, so it yields null when none
            // is loaded.
            return FindObjectOfType<GuideMenuStart>();
        }
    }

    public void StartGuide()
    {
        // All touch colliders are cleared first, so nothing responds until a guide step enables
        // its target.
        SetFalseAllCollider();
        objChat.SetActive(false);
        objGuide.SetActive(true);

        // The greeting combines localized text with the saved player name.
        objText.GetComponent<Text>().text = NgonNguFactory.Instance.XinChao + " " + ZPlayerPrefs.GetString("playerName") + "! " + NgonNguFactory.Instance.FirstMeeting;
        objChat.SetActive(true);
        objChat.GetComponent<Animator>().Play("Appear");
        lilyState = LilyState.GUIDE;
    }

    void OnEnable()
    {
        // Every enable resets to the welcome-back chat and switches lilyState to CHAT, even if a
        // guide was running.
        WelcomeBack();
    }

    public void WelcomeBack()
    {
        objChat.SetActive(false);
        objGuide.SetActive(true);
        objText.GetComponent<Text>().text = NgonNguFactory.Instance.Chao + " " + ZPlayerPrefs.GetString("playerName") + "! " + NgonNguFactory.Instance.WelcomeBack;
        objChat.SetActive(true);
        objChat.GetComponent<Animator>().Play("Appear");
        lilyState = LilyState.CHAT;
    }

    public virtual void NextState()
    {
        switch (lilyState)
        {
            //Guide
            case LilyState.GUIDE:
                
                // Once the cursor passes the last entry (for example state 3 with three texts),
                // the guide ends by switching to CHAT and shows no text. Otherwise the current
                // text is shown and state moves up by one.
                if(state >= listTexts.Length)
                {
                    lilyState = LilyState.CHAT;
                }
                else
                {
                    // Colliders and hands are cleared before each step, so a step shows only what
                    // the subclass enables after this call.
                    SetFalseAllCollider();
                    SetFalseAllHand();
                    ChangeText(listTexts[state++]);
                }
                break;

            //Chat
            case LilyState.CHAT:
                ToggleChat(RandomChat());
                break;
        }
    }

    public void TurnOffChat()
    {
        // While guiding, the bubble stays visible and can't be dismissed.
        if (lilyState == LilyState.GUIDE) return;

        if (objChat.activeSelf)
            objChat.SetActive(false);
    }

    /// <summary>
    /// Toggle Chat
    /// </summary>
    /// <param name="chatOn"> Nội dung text sau khi To</param>
    public void ToggleChat(string chatOn)
    {
        // In chat mode a tap alternates: a visible bubble closes, and a hidden one opens with the
        // given text.
        if (objChat.activeSelf)
        {
            TurnOffChat();
        }
        else
        {
            ChangeText(chatOn);
        }
    }

    public void SexyAction()
    {
        switch (lilyState)
        {
            case LilyState.CHAT:
                ChangeText(RandomSexyChat());
                break;
            case LilyState.GUIDE:
                // In guide mode the same tap only advances when flagTouchNext is set.
                OnClickNext();
                break;
        }
    }

    //Dùng để GET từng cái bắt sự kiện A,B,C... (Cần Hủy Bỏ chỉ tắt từng BoxColider hoặc CirColider)

    public virtual void SetFalseAllCollider()
    {
        foreach (GameObject go in listTouch)
        {
            // A target may carry a box collider, a circle collider, both or neither, so both kinds
            // are checked.
            if (go.GetComponent<BoxCollider2D>() != null)
                go.GetComponent<BoxCollider2D>().enabled = false;

            if (go.GetComponent<CircleCollider2D>() != null)
                go.GetComponent<CircleCollider2D>().enabled = false;
        }
    }

    public virtual void SetFalseAllHand()
    {
        foreach (GameObject go in listTouch)
        {
            // Find looks only at direct children named "hand".
            Transform Handtouch = go.transform.Find("hand");

            if (Handtouch != null)
                Handtouch.gameObject.SetActive(false);
        }
    }


    //Dùng vs A,B,C (Cần Hủy Bỏ chỉ tắt từng BoxColider hoặc CirColider)
    public virtual void EnableCollider(int indexTouch)
    {
        // indexTouch must be a valid listTouch index. Enabling a target clears flagTouchNext, so
        // the guide then waits for that target rather than for a tap on the guide itself.
        if (listTouch[indexTouch].GetComponent<BoxCollider2D>() != null)
            listTouch[indexTouch].GetComponent<BoxCollider2D>().enabled = true;

        if (listTouch[indexTouch].GetComponent<CircleCollider2D>() != null)
            listTouch[indexTouch].GetComponent<CircleCollider2D>().enabled = true;

        flagTouchNext = false;
    }

    //Dùng vs A,B,C
    public virtual void EnableHand(int indexTouch)
    {
        Transform Handtouch = listTouch[indexTouch].transform.Find("hand");

        if (Handtouch != null)
            Handtouch.gameObject.SetActive(true);
    }

    public virtual void OnClickNext()
    {
        if (flagTouchNext)
            NextState();
    }

    public void ChangeText(string text)
    {
        // The off-then-on cycle and the Play call make the bubble appear again with each new text.
        objChat.SetActive(false);
        objText.GetComponent<Text>().text = text;
        objChat.SetActive(true);
        objChat.GetComponent<Animator>().Play("Appear");
    }

    //các hàm cho Chat sau nên mỗi lần bắt đăng nhập vào sẽ Random 1 Ngữ cảnh cho chat
    public string RandomChat()
    {
        // With int arguments, Range excludes the upper bound, so index runs from 0 to
        // GuideChatCount − 1.
        int index = UnityEngine.Random.Range(0, NgonNguFactory.GuideChatCount);
        return NgonNguFactory.Instance.GuideChat(index);
    }

    public string RandomSexyChat()
    {
        int index = UnityEngine.Random.Range(0, NgonNguFactory.GuideChatSexCount);        
        return NgonNguFactory.Instance.LilySexy(index);
    }
}
