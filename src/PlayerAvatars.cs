/*
 * Fills up to four seats from a list of player records, setting each seat's picture, name and
 * formatted coin text by list index and hiding the rest; sprites must be loaded in Awake first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerAvatars : MonoBehaviour
{
    public GameObject[] PlayerObjs;
    public Image[] AvatarImages;
    public Text[] NameTexts, XuTexts;
    private static string[] _namesText = Names.TiengViet;
    private static Sprite[] _avatarsSprites;

    public void Awake()
    {
        _avatarsSprites = AvatarSprites.GetSprites();
    }

    public void SetupPlayerAvatar(List<ThongTinNguoiChoi> danhSachNguoiChoi)
    {
        for (int i = 0; i < danhSachNguoiChoi.Count; i++)
        {
            AvatarImages[i].sprite = _avatarsSprites[danhSachNguoiChoi[i].IdAvt];
            NameTexts[i].text = danhSachNguoiChoi[i].Ten;
            XuTexts[i].text = Util.MoneyToString(danhSachNguoiChoi[i].SoXu);
        }

        // Seats are only hidden here, never shown again, so a shorter list hides seats count
        // through three.
        for (int i = danhSachNguoiChoi.Count; i < 4; i++) PlayerObjs[i].SetActive(false);
    }
}
