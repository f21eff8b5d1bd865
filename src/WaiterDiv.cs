/*
 * Dealing mini-game that pays chips. The player swipes from the central deck toward the current
 * seat. Each swipe within 30 degrees of that seat's direction deals one card, for 52 in all,
 * rotating through four seats. OnEnable resets the counters, seats random players and starts the
 * looping hand hint. Update handles press and release input and, once 52 cards are dealt, pays
 * DealerSalary, hides the hint and schedules a prompt to play again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using Manager;
using TienLen.NgonNgu;

public class WaiterDiv : MonoBehaviour
{
    public GameObject backMiddle;
    public GameObject[] players;

    //Variable Div Card
    public GameObject[] backCards;
    public GameObject card;
    public GameObject baseMoney;
    public GameObject backMoney;
    public Animation handAnimation;
    /// <summary>
    /// Set only when a press lands on backMiddle and cleared on every release, so a swipe must
    /// start on the deck.
    /// </summary>
    private bool pressedDeck = false;
    /// <summary>
    /// Next dealtCards slot. It grows to 4 and then stays there.
    /// </summary>
    private int count;
    /// <summary>
    /// Cards dealt this round, from 0 to 52. It is set to 53 after the payout so the payout branch
    /// runs once.
    /// </summary>
    private int numTurn;
    /// <summary>
    /// Seat that receives the next card, cycling 0 to 3. It indexes handDirections, backCards and
    /// the hint clip names.
    /// </summary>
    private int turn;
    private Vector2[] handDirections = new Vector2[4];
    private GameObject[] dealtCards = new GameObject[5];
    public Text numberCardLeft;
    /// <summary>
    /// Used only by Util.RandomNguoiChoi to pick the seated players.
    /// </summary>
    private ThongSoVanBai _thongSoVanBai = new ThongSoVanBai(4, 10, 0, TienLen.KieuChoi.DemLa);
    /// <summary>
    /// The starting value of 180 and the reset after each dealt card both lie outside the 30-degree
    /// window. A release with no movement keeps the old angle, so right after those points it deals
    /// nothing.
    /// </summary>
    private float angle = 180f;
    private Vector2 pressPos = Vector2.zero;
    private Vector2 releasePos = Vector2.zero;
    private Vector2 deltaPos = Vector2.zero;
    private Config.Parameters _parameter = new Config.Parameters();
    private bool handComplete = true;
    public PlayerAvatars playerAvatar;



    public void OnEnable()
    {
        //Show Text Dealer
        NotiBoard.FadeText(NgonNguFactory.Instance.NoteDealer + " " + _parameter.DealerSalary.ToString("N0", Const.CultureXu) + " " + NgonNguFactory.Instance.Currency);

        //Khai báo mảng cho hand
        handDirections[0] = new Vector2(-1, -1);
        // Seat 0 expects a down-left swipe, seat 1 right, seat 2 up and seat 3 left. This uses
        // screen coordinates, where y grows upward.
        handDirections[1] = new Vector2(1, 0);
        handDirections[2] = new Vector2(0, 1);
        handDirections[3] = new Vector2(-1, 0);

        pressedDeck = false;
        count = 0;
        turn = 0;
        numTurn = 0;
        pressPos = Vector2.zero;
        releasePos = Vector2.zero;
        deltaPos = Vector2.zero;

        destroyCard();

        backMiddle.SetActive(true);
        InitPlayers();

        handAnimation.gameObject.SetActive(true);

        //Set và play animation hand
        handAnimation.clip = handAnimation.GetClip("hand_div0");
        // The legacy clip loops so the hint repeats until the player swipes.
        handAnimation.clip.legacy = true;
        handAnimation.wrapMode = WrapMode.Loop;
        handAnimation.Play();

    }

    private void InitPlayers()
    {
        List<ThongTinNguoiChoi> danhSachNguoiChoi = new List<ThongTinNguoiChoi>();

        danhSachNguoiChoi.AddRange(Util.RandomNguoiChoi(_thongSoVanBai));

        playerAvatar.SetupPlayerAvatar(danhSachNguoiChoi);
    }

    void Update()
    {
        // Checked before input, so the payout happens on the frame after the 52nd card. The return
        // skips input handling for that frame.
        if (numTurn == 52)
        {
            // Adds the dealer pay to the stored balance and saves it right away.
            ZPlayerPrefs.SetLong("chipPlayer", ZPlayerPrefs.GetLong("chipPlayer") + _parameter.DealerSalary);
            ZPlayerPrefs.Save();
            StartCoroutine(waitToNoti());
            handAnimation.gameObject.SetActive(false);
            numTurn = 53;
            return;
        }

        // A press arms a swipe only if the UI raycast under the pointer hits backMiddle itself,
        // not one of its children.
        if (Input.GetMouseButtonDown(0))
        {
            pressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            PointerEventData pointerData = new PointerEventData(EventSystem.current)
            {
                position = Input.mousePosition
            };

            List<RaycastResult> results = new List<RaycastResult>();

            EventSystem.current.RaycastAll(pointerData, results);

            foreach (RaycastResult result in results)
            {
                if (result.gameObject == backMiddle)
                {
                    pressedDeck = true;
                    break;
                }
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            releasePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            if (pressedDeck)
            {
                deltaPos = new Vector2(releasePos.x - pressPos.x, releasePos.y - pressPos.y);
                if (deltaPos != Vector2.zero)
                {
                    angle = Vector2.Angle(handDirections[turn], deltaPos);
                }

                // Vector2.Angle gives an unsigned angle from 0 to 180 degrees, so this allows
                // under 30 degrees on either side. For example, with turn 1 expecting (1,0), a
                // swipe of (100,40) is about 21.8 degrees and deals, while (100,80) is about 38.7
                // degrees and does not.
                if (angle > -30 && angle < 30)
                {
                    // The card is cloned under the hint's parent, keeping its world position. It
                    // then moves to the seat's back card over Const.ThoiGianPhatBai seconds.
                    dealtCards[count] = Instantiate(card.gameObject, handAnimation.transform.parent, true);
                    dealtCards[count].transform.SetAsLastSibling();
                    dealtCards[count].SetActive(true);
                    iTween.MoveTo(dealtCards[count], backCards[turn].transform.position, Const.ThoiGianPhatBai);
                    Singleton<Manager.Audio>.Instance.PlaySoundDiv();

                    // Slots 0 to 3 keep the first four cards on screen. From the fifth card on,
                    // slot 4 is reused, and each such card is destroyed 0.2 seconds after its move
                    // ends.
                    if (count >= 4)
                        Destroy(dealtCards[count], Const.ThoiGianPhatBai + 0.2f);
                    else
                        count++;

                    handComplete = true;
                    numTurn++;
                    // Remaining-cards label; for example, after the 10th card it shows 42.
                    numberCardLeft.text = (52 - numTurn).ToString();
                    if (numTurn >= 52)
                    {
                        // After the 52nd card this returns before the seat, hint clip and angle
                        // change. The next frame pays out.
                        return;
                    }
                    turn = (turn + 1) % 4;
                    handAnimation.transform.SetAsLastSibling();
                    // Clips are looked up as "hand_div" plus the seat index, so the hint follows
                    // the next seat.
                    handAnimation.clip = handAnimation.GetClip("hand_div" + turn);
                    handAnimation.Play();
                    angle = 180f;
                }
            }
            pressedDeck = false;
        }
    }

    public void OnCompleteHand()
    {
        handComplete = true;
    }

    IEnumerator waitToNoti()
    {
        // Waits one second before the prompt. Again reruns OnEnable for a fresh round, and the
        // other choice calls ExitWaiterDiv.
        yield return new WaitForSeconds(1);
        NotiBoard.OpenNotiChoosen(NgonNguFactory.Instance.WasRewarded + ": " + _parameter.DealerSalary + " " + NgonNguFactory.Instance.Currency + "\n" + NgonNguFactory.Instance.AgainQuestion + "?", NgonNguFactory.Instance.Again, NgonNguFactory.Instance.NoAgain,
        () =>
        {
            Singleton<Manager.Audio>.Instance.PlaySoundClick();
            OnEnable();
        },
        () =>
        {
            Singleton<Manager.Audio>.Instance.PlaySoundClick();
            ExitWaiterDiv();
        });
        Singleton<Manager.Audio>.Instance.PlayAudio("Join2");

        // Runs right after the prompt opens, clearing the cards and restoring the 52 label while
        // the choice is pending.
        ResetDiv();
    }

    void ResetDiv()
    {
        destroyCard();
        numberCardLeft.text = "52";
        backMiddle.SetActive(true);
    }

    public void ExitWaiterDiv()
    {
        // Brings back the money widgets and deactivates this object, which also stops Update.
        ResetDiv();
        baseMoney.SetActive(true);
        backMoney.SetActive(true);
        gameObject.SetActive(false);
    }

    public void destroyCard()
    {
        // Visits only the slots below count. Slot 4 is left out here because its cards already
        // destroy themselves.
        for (int i = 0; i < count; i++)
        {
            if (dealtCards[i] != null)
            {
                Destroy(dealtCards[i]);
            }
        }
    }


}
