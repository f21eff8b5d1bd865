/*
 * Sets up the create-table dialog. Each time it is enabled it fills the labels and shows the level
 * derived from the stored chip balance. It also lists the three play modes and restores the saved
 * mode and slider position. Changing the mode saves it and recomputes the stake. The slider picks
 * the stake from a table built for the balance and mode, and that stake is stored as moneyBet.
 * Starting play goes ahead only when the balance covers it.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Config;
using TienLen;
using TienLen.NgonNgu;
using UnityEngine;
using UnityEngine.UI;

public class PopupTaoBan : MonoBehaviour
{
    public Text PopupTitle, CapDoTitle, CapDoText, MucCuocTitle, MucCuocText, KieuChoiTitle, PlayText;
    public Slider SliderMucCuoc;
    public Dropdown KieuChoiDropDown;
    public GameObject PopupThemXu;

    void OnEnable()
    {
        PopupTitle.text = NgonNguFactory.Instance.CreateTable;
        CapDoTitle.text = NgonNguFactory.Instance.LevelLabel;
        CapDoText.text = LevelManager.MoneyToLevelName(ZPlayerPrefs.GetLong("chipPlayer"));
        KieuChoiTitle.text = NgonNguFactory.Instance.Type;
        PlayText.text = NgonNguFactory.Instance.Play;
        KieuChoiDropDown.ClearOptions();
        KieuChoiDropDown.AddOptions(new List<string>
        {
            NgonNguFactory.Instance.KieuChoiName(0),
            NgonNguFactory.Instance.KieuChoiName(1),
            NgonNguFactory.Instance.KieuChoiName(2),
        });
        // Set after AddOptions because the dropdown clamps its value to the options present.
        KieuChoiDropDown.value = ZPlayerPrefs.GetInt("kieuChoi");
        MucCuocTitle.text = NgonNguFactory.Instance.Bet;
        SliderMucCuoc.value = ZPlayerPrefs.GetInt("mucCuocValue");
        // Runs last so that the mode and the slider index are both set before the stake is
        // recomputed and saved.
        UpdateKieuChoi(ZPlayerPrefs.GetInt("kieuChoi"));
    }

    public void UpdateMucCuoc()
    {
        int mucCuocValue = (int)SliderMucCuoc.value;
        ObscuredLong[] moneyBets = LevelManager.GetMoneyBet(ZPlayerPrefs.GetLong("chipPlayer"), (KieuChoi)ZPlayerPrefs.GetInt("kieuChoi"));
        // The slider value, truncated to int, indexes the bet table; a slider at 2 shows and
        // stores the third stake.
        MucCuocText.text = moneyBets[(int)SliderMucCuoc.value].ToString("N0", Const.CultureXu);
        ZPlayerPrefs.SetLong("moneyBet", moneyBets[(int)SliderMucCuoc.value]);
        ZPlayerPrefs.SetInt("mucCuocValue", mucCuocValue);
        ZPlayerPrefs.Save();
    }

    public void UpdateKieuChoi(int kieuChoi)
    {
        ZPlayerPrefs.SetInt("kieuChoi", kieuChoi);
        ZPlayerPrefs.Save();
        UpdateMucCuoc();
    }

    public void LoadPlayScene()
    {
        // Example: 5,000 chips against an 8,000 bet gives -3,000, so the not-enough-chips notice
        // opens and its callback then shows the top-up panel.
        long restXu = ZPlayerPrefs.GetLong("chipPlayer") - ZPlayerPrefs.GetLong("moneyBet");
        if (restXu >= 0)
        {
            GameObject.Find("Canvas").SetActive(false);
            PlayerPrefs.SetString("capDoVanBai", LevelManager.MoneyToLevelName(ZPlayerPrefs.GetLong("chipPlayer")));
            PlayerPrefs.SetString("kieuChoi", string.Empty);
            Singleton<ScreenFaderSingleton>.Instance.FadeAndLoadNextLevel();
        }
        else
        {
            NotiBoard.OpenNoti(NgonNguFactory.Instance.DontEnoughChip, () =>
            {
                PopupThemXu.SetActive(true);
            });
        }
    }

}
