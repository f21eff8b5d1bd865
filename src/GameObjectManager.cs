/*
 * Drives the on-screen card table: it builds one UI object per card sprite at startup, then moves,
 * tints, labels and clears those objects as game logic calls its public methods. Card ids passed
 * in from outside index straight into _boBaiObj, and player indices index into Players and the
 * per-player arrays filled by TimObject. Player 0's cards fan out and get click handlers, while
 * other players' cards are stacked at their BackCard position. Target positions are found by
 * parenting the hidden _matBaiVoHinh marker under a player, setting its local position, and
 * tweening a card to the marker's world position with iTween. KetThuc sets _isKetThuc, which
 * changes what HienThiBaiConLai and ThayDoiXu do, and then starts a coroutine that waits for an
 * optional promo video before it updates coins, shows an ad and runs the level-up check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Manager;
using TienLen;
using UnityEngine;
using UnityEngine.UI;
using NgonNgu = TienLen.NgonNgu;

/// <summary>
/// Needs a RealPlay component on the same GameObject and a scene object named "Canvas". Awake looks
/// up both of them.
/// </summary>
public class GameObjectManager : MonoBehaviour
{
    #region Variable
    /// <summary>
    /// Holds every card between rounds, serves as the parent of the hand prompt when HienBanTay
    /// gets -1, and gives the centre point for played cards. RefreshSoBaiConLai hides it once the
    /// counter reaches 0.
    /// </summary>
    public GameObject _boBaiMiddle;
    /// <summary>
    /// One object reused for every deal animation to players other than 0. Before each tween it is
    /// reset to local zero, which is the middle, and then moved to that player's BackCard.
    /// </summary>
    public GameObject _tempMatBai;
    /// <summary>
    /// Never tweened itself. It is only reparented and placed so that its world position can serve
    /// as the iTween target for a card.
    /// </summary>
    public GameObject _matBaiVoHinh;
    public GameObject _buttonChoiLai;
    public GameObject _buttonKetThuc;
    public GameObject _buttonTua;
    public GameObject _buttonDanh;
    public GameObject _buttonXepBai;
    public GameObject _buttonChoQua;
    public GameObject _popupThemXU;

    /// <summary>
    /// Array order defines the player index used by every method. Index 0 is the local player, the
    /// only one whose cards get click handlers.
    /// </summary>
    public GameObject[] Players;
    public GameObject[] _viTriDanh;
    public GameObject[] _viTriHa;
    /// <summary>
    /// Per-player destinations for money texts. ThayDoiXu moves each text there instantly.
    /// </summary>
    public GameObject[] _viTriTien;

    public Text _numberCardLeft;
    public Text _danhText;
    public Text _sortText;
    public Text _autoHitText;
    public Text _tuaText;
    public Text _endText;
    public Text _choiTiepText;
    public Text _choQuaText;

    public VideoPromoteManager VideoPromoteManager;

    /// <summary>
    /// Cards player 0 has raised. ChonLaBaiLenXuong toggles them, and DanhBai, HienThiBaiConLai and
    /// SetupObjEnd clear them.
    /// </summary>
    private List<GameObject> _baiDaChon = new List<GameObject>();
    /// <summary>
    /// Index is the card id used by every public method. LoadBoBai builds it once, and it is reused
    /// across rounds rather than rebuilt.
    /// </summary>
    private List<GameObject> _boBaiObj = new List<GameObject>();
    private GameObject[] _backCards;
    private GameObject[] _borderAvatars;
    private GameObject _mainCanvas;
    private GameObject[] _chats;
    private GameObject[] _avatars;
    private List<GameObject> _danhSachBanTay = new List<GameObject>();
    private List<GameObject> _listTextParticle = new List<GameObject>();
    private List<GameObject> _listTextMoney = new List<GameObject>();
    private GameObject _laBaiAn;
    /// <summary>
    /// Cards each player has played, keyed by player index. KetThuc darkens them and LatUpBoBai
    /// swaps their sprite.
    /// </summary>
    private Dictionary<int, List<GameObject>> _dsBaiDaDanh = new Dictionary<int, List<GameObject>>();
    private Dictionary<int, List<GameObject>> _dsBaiDaAn = new Dictionary<int, List<GameObject>>();
    /// <summary>
    /// Starts at 52 and drops by one for each card dealt in HienThiChiaBai or drawn in
    /// DiChuyenLaBai.
    /// </summary>
    private int _soBaiConLai = 52;
    private GameObject preFlareLose;
    private GameObject preTextDec;
    private GameObject preFlareWin;
    private GameObject preTextInc;
    private Vector2 size;
    private Sprite spriteLaBai;

    public Image[] _emotionImages;
    public AudioSource _voiceSources;

    private RealPlay _context;
    private MatchState _matchState;
    private bool _isKetThuc;
    /// <summary>
    /// Only HetBaiTruyenThong sets this, and nothing here resets it, so that method shows the Tua
    /// button at most once.
    /// </summary>
    private bool _activeButtonTua = false;
    #endregion
    #region Khởi tạo

    /// <summary>
    /// The order of the calls matters. LoadBoBai needs _mainCanvas. Reading size and spriteLaBai
    /// needs at least one card to exist. BatDauVanBai (through KhoiTaoBien) needs the
    /// _borderAvatars that TimObject fills.
    /// </summary>
    private void Awake()
    {
        _mainCanvas = GameObject.Find("Canvas");
        _context = GetComponent<RealPlay>();
        SetText();
        LoadBoBai();
        TimObject();
        // All later layout maths uses this first card's RectTransform size, and DanhBai uses its
        // sprite's pixelsPerUnit.
        size = _boBaiObj[0].GetComponent<RectTransform>().sizeDelta;
        spriteLaBai = _boBaiObj[0].GetComponent<Image>().sprite;
        BatDauVanBai();
        SetupObjBegin();
        Singleton<Audio>.Instance.PlaySoundJoin();
    }

    private void SetText()
    {
        _danhText.text = NgonNgu.NgonNguFactory.Instance.Danh;
        _choQuaText.text = NgonNgu.NgonNguFactory.Instance.ChoQua;
        _sortText.text = NgonNgu.NgonNguFactory.Instance.SapXep;
        _tuaText.text = NgonNgu.NgonNguFactory.Instance.TuaNhanh;
        _endText.text = NgonNgu.NgonNguFactory.Instance.KetThuc;
        _choiTiepText.text = NgonNgu.NgonNguFactory.Instance.NewMatch;
        _autoHitText.text = NgonNgu.NgonNguFactory.Instance.AutoHit;
    }

    /// <summary>
    /// Gathers every card back into the middle deck and resets the per-round lists and the end
    /// flag. It does not reset _soBaiConLai.
    /// </summary>
    public void BatDauVanBai()
    {
        ChuyenHetBaiVaoGiua();
        KhoiTaoBien();
    }

    /// <summary>
    /// Creates one card object per sprite in Resources/Cards, with sprites from index 8 onward
    /// first and then sprites 0 to 7. With 52 sprites, sprite 8 becomes card id 0, sprite 51
    /// becomes id 43, and sprite 0 becomes id 44. Any caller's card ids must follow this order.
    /// </summary>
    private void LoadBoBai()
    {
        GameObject prefab = Resources.Load<GameObject>("LaBai");
        Sprite[] banhBo = Resources.LoadAll<Sprite>("Cards");
        for (int i = 8; i < banhBo.Length; i++)
        {
            Sprite sprite = banhBo[i];
            GameObject laBai = Instantiate(prefab, _mainCanvas.transform);
            laBai.transform.localScale = Vector3.one* 2;
            laBai.transform.GetComponent<Image>().sprite = sprite;
            // Each new card goes to the front of the sibling list, so it draws behind cards
            // created earlier.
            laBai.transform.SetAsFirstSibling();
            _boBaiObj.Add(laBai);
        }

        for (int i = 0; i < 8; i++)
        {
            Sprite sprite = banhBo[i];
            GameObject laBai = Instantiate(prefab, _mainCanvas.transform);
            laBai.transform.localScale = Vector3.one* 2;
            laBai.transform.GetComponent<Image>().sprite = sprite;
            laBai.transform.SetAsFirstSibling();
            _boBaiObj.Add(laBai);
        }
    }

    /// <summary>
    /// Also hides every turn border and replaces each player's played and taken lists with empty
    /// ones.
    /// </summary>
    private void KhoiTaoBien()
    {
        int indexP = 0;
        foreach (GameObject player in Players)
        {
            _borderAvatars[indexP].SetActive(false);
            _dsBaiDaDanh[indexP] = new List<GameObject>();
            _dsBaiDaAn[indexP] = new List<GameObject>();
            // This runs on each pass, so after the loop _baiDaChon is one fresh empty list no
            // matter how many players there are.
            _baiDaChon = new List<GameObject>();
            indexP++;
        }

        _isKetThuc = false;
    }

    /// <summary>
    /// Passing false to SetParent discards world position, so each card lands at the deck's origin
    /// before being zeroed and sent to the back.
    /// </summary>
    private void ChuyenHetBaiVaoGiua()
    {
        foreach (GameObject laBai in _boBaiObj)
        {
            laBai.transform.SetParent(_boBaiMiddle.transform, false);
            laBai.transform.localPosition = Vector3.zero;
            laBai.transform.SetAsFirstSibling();
        }
    }

    /// <summary>
    /// Every Players entry must have children named "BackCard", "Avatar" and "Chat", and Avatar
    /// must have a child named "Border". The arrays are sized to Players.Length, so each one is
    /// indexed by player index.
    /// </summary>
    private void TimObject()
    {
        _backCards = new GameObject[Players.Length];
        _avatars = new GameObject[Players.Length];
        _chats = new GameObject[Players.Length];
        _borderAvatars = new GameObject[Players.Length];
        int indexP = 0;
        foreach (GameObject player in Players)
        {
            _backCards[indexP] = player.transform.Find("BackCard").gameObject;
            _avatars[indexP] = player.transform.Find("Avatar").gameObject;
            _chats[indexP] = player.transform.Find("Chat").gameObject;
            _chats[indexP].SetActive(false);
            _borderAvatars[indexP] = _avatars[indexP].transform.Find("Border").gameObject;
            indexP++;
        }

        preFlareLose = Resources.Load<GameObject>("Particles/FlareLose");
        preTextDec = Resources.Load<GameObject>("Texts/MoneyDecrease");
        preFlareWin = Resources.Load<GameObject>("Particles/FlareWin");
        preTextInc = Resources.Load<GameObject>("Texts/MoneyIncrease");
    }

    /// <summary>
    /// Saves the state for the click handlers added in ChiaBai and shows or hides the action
    /// buttons. Buttons a case does not touch keep their current visibility.
    /// </summary>
    public void SetMatchState(MatchState matchState)
    {
        _matchState = matchState;
        switch (matchState)
        {
            case MatchState.ChiaBai:
                _buttonKetThuc.SetActive(false);
                _buttonTua.SetActive(false);
                _buttonDanh.SetActive(false);
                _buttonChoiLai.SetActive(false);
                _buttonChoQua.SetActive(false);
                break;
            case MatchState.BatDauVan:
                _buttonXepBai.SetActive(true);
                _buttonChoQua.SetActive(false);
                break;
            case MatchState.ChoNguoiKhac:
                _buttonDanh.SetActive(false);
                _buttonChoQua.SetActive(false);
                break;
            case MatchState.DanhXong:
                _buttonDanh.SetActive(false);
                _buttonChoQua.SetActive(false);
                break;
            case MatchState.Danh:
                _buttonDanh.SetActive(true);
                _buttonChoQua.SetActive(true);
                break;
            case MatchState.KetThuc:
                _buttonXepBai.SetActive(false);
                _buttonKetThuc.SetActive(false);
                _buttonTua.SetActive(false);
                break;
        }
    }
    #endregion
    #region Chia bài và chọn bài
    /// <summary>
    /// For player 0 it starts the deal animation and wires each card's click to chonLaBai. For
    /// other players the cards are reparented and snapped straight to that player's BackCard.
    /// </summary>
    public void ChiaBai(int indexP, List<int> danhSachBai, Action<int> chonLaBai = null)
    {
        if (indexP == 0)
        {
            StartCoroutine(HienThiChiaBai(danhSachBai));
            for (int i = 0; i < danhSachBai.Count; i++)
            {
                int laBai = danhSachBai[i];
                // laBai is a new local on each pass, so each listener forwards its own card id.
                // Clicks are ignored while dealing or after the match ends. The listeners stay
                // until DanhBai removes them.
                _boBaiObj[laBai].GetComponent<Button>().onClick.AddListener(delegate
                {
                    if (_matchState != MatchState.ChiaBai && _matchState != MatchState.KetThuc)
                    {
                        UpDownLaBai(chonLaBai, laBai);
                    }
                });
            }
        }
        else
        {
            for (int i = 0; i < danhSachBai.Count; i++)
            {
                int laBai = danhSachBai[i];
                _boBaiObj[laBai].transform.SetParent(Players[indexP].transform);
                _boBaiObj[laBai].transform.SetAsFirstSibling();
                _matBaiVoHinh.transform.SetParent(Players[indexP].transform);
                _matBaiVoHinh.transform.localPosition = _backCards[indexP].transform.localPosition;
                // A tween time of 0 makes the move instant, so these cards never show a deal
                // animation of their own.
                iTween.MoveTo(_boBaiObj[laBai], _matBaiVoHinh.transform.position, 0);
            }
        }
    }

    private void UpDownLaBai(Action<int> chonLaBai, int labai)
    {
        chonLaBai(labai);
    }

    /// <summary>
    /// Deals in rounds. For each of player 0's cards it visits every player in turn, so
    /// danhSachBai.Count × Players.Length steps run, each followed by a ThoiGianChiaBai wait. For
    /// example, 13 cards and 4 players give 52 steps, which takes the counter from 52 to 0 and
    /// hides the middle deck.
    /// </summary>
    private IEnumerator HienThiChiaBai(List<int> danhSachBai)
    {
        _backCards[0].SetActive(false);
        for (int i = 0; i < danhSachBai.Count; i++)
        {
            for (int indexP = 0; indexP < Players.Length; indexP++)
            {
                Vector3 translate = Vector3.zero;
                var laBai = danhSachBai[i];
                if (indexP == 0)
                {
                    // Card i sits 20 + i·size.x·HienThiBai_X to the right of BackCard. The next
                    // card is set as last sibling, so it draws over the one before it.
                    translate = new Vector3(20 + i * size.x * Const.HienThiBai_X, 0, 0);
                    _boBaiObj[laBai].transform.SetParent(Players[indexP].transform);
                    _boBaiObj[laBai].transform.localScale = Vector2.one * Const.ScaleSizeLaBai;
                    _boBaiObj[laBai].transform.SetAsLastSibling();

                    _matBaiVoHinh.transform.SetParent(Players[indexP].transform);
                    _matBaiVoHinh.transform.localPosition = _backCards[indexP].transform.localPosition + translate;
                    iTween.MoveTo(_boBaiObj[laBai], _matBaiVoHinh.transform.position, Const.ThoiGianPhatBai);
                    _soBaiConLai -= 1;
                    RefreshSoBaiConLai();
                }
                else
                {
                    _tempMatBai.transform.localPosition = Vector3.zero;
                    _tempMatBai.GetComponent<Image>().enabled = true;
                    iTween.MoveTo(_tempMatBai, _backCards[indexP].transform.position, Const.ThoiGianPhatBai);
                    
                    _soBaiConLai -= 1;
                    RefreshSoBaiConLai();
                }

                Singleton<Audio>.Instance.PlaySoundDiv();
                yield return new WaitForSeconds(Const.ThoiGianChiaBai);
            }
        }

        // _tempMatBai is switched off after dealing. SetupObjBegin is what switches it back on.
        RefreshSoBaiConLai();
        _tempMatBai.SetActive(false);
    }

    /// <summary>
    /// A toggle. A selected card drops back to player 0's y, turns white and leaves _baiDaChon. An
    /// unselected card rises by Const.UpDownLaBai, takes the selection tint and joins the list.
    /// </summary>
    public void ChonLaBaiLenXuong(int laBai)
    {
        Singleton<Audio>.Instance.PlayAudio("Click");
        float y = Players[0].transform.position.y;
        if (_baiDaChon.Contains(_boBaiObj[laBai]))
        {
            _boBaiObj[laBai].transform.position = new Vector3(_boBaiObj[laBai].transform.position.x,y,_boBaiObj[laBai].transform.position.z);
            _boBaiObj[laBai].GetComponentInChildren<Image>().color = Color.white;
            _baiDaChon.Remove(_boBaiObj[laBai]);
        }
        else
        {
            _boBaiObj[laBai].transform.position = new Vector3(_boBaiObj[laBai].transform.position.x,y + Const.UpDownLaBai, _boBaiObj[laBai].transform.position.z);
            _boBaiObj[laBai].GetComponentInChildren<Image>().color = Const.BoiDenLaBai_Nhat;
            _baiDaChon.Add(_boBaiObj[laBai]);
        }
    }
    #endregion
    #region Hiển thị bài ở giữa bàn 
    /// <summary>
    /// Lays out a player's remaining cards face up and moves each one there with a tween. Player
    /// 0's row grows right from BackCard, player 2's row ends at BackCard, and the other players'
    /// cards form a vertical column.
    /// </summary>
    public void HienThiBaiConLai(int indexP, List<int> danhSachBai)
    {
        for (int i = 0; i < danhSachBai.Count; i++)
        {
            Vector3 translate = Vector3.zero;
            if (indexP == 0)
            {
                translate = new Vector3(20 + i * size.x * Const.HienThiBai_X, 0, 0);
            }
            else if (indexP == 2)
            {
                // Offsets run from -(Count-1) to 0 steps of size.x/HienThiBai_X. With 3 cards that
                // gives -2, -1 and 0, so the last card sits on BackCard.
                translate = new Vector3((-danhSachBai.Count + i + 1) * size.x / Const.HienThiBai_X, 0, 0);
            }
            else
            {
                // With Count = 3 and card height h: i=0 gives -h + 2h = h, i=1 gives about 0.33h,
                // and i=2 gives about -0.33h. The column runs top to bottom, centred near
                // BackCard.
                translate = new Vector3(0, -size.y * danhSachBai.Count / 3 + (danhSachBai.Count - i) * size.y / 1.5f, 0);
            }
            int laBai = danhSachBai[i];

            _boBaiObj[laBai].transform.SetParent(Players[indexP].transform);
            // Every revealed card first gets the selection tint. Player 0's cards are set back to
            // white during play, but keep the tint after KetThuc.
            _boBaiObj[laBai].GetComponent<Image>().color = Const.BoiDenLaBai_Nhat;

            if (indexP == 0)
            {
                if (!_isKetThuc)
                {
                    _boBaiObj[laBai].GetComponentInChildren<Image>().color = Color.white;
                }
                _boBaiObj[laBai].transform.localScale = Vector2.one * Const.ScaleSizeLaBai;
                _baiDaChon.Clear();
            }
            else
            {
                _boBaiObj[laBai].transform.localScale = Vector2.one * 2;
            }

            _boBaiObj[laBai].transform.SetAsLastSibling();
            _matBaiVoHinh.transform.SetParent(Players[indexP].transform);
            _matBaiVoHinh.transform.localPosition = _backCards[indexP].transform.localPosition + translate;
            iTween.MoveTo(_boBaiObj[laBai], _matBaiVoHinh.transform.position, Const.ThoiGianPhatBai);
        }

        // After the match ends, the cards in each HitCard from QuetBai.QuetBaiThoi go back to
        // white, so those groups stand out from the tinted rest.
        if (_isKetThuc && danhSachBai != null && danhSachBai.Count > 0)
        {
            List<HitCard> lstQB = QuetBai.QuetBaiThoi(danhSachBai);
            for (int i = 0; i < lstQB.Count; i++)
            {
                for (int j = 0; j < lstQB[i].ListCard.Count; j++)
                {
                    int index = lstQB[i].ListCard[j];
                    _boBaiObj[index].GetComponentInChildren<Image>().color = Color.white;
                }
            }
        }

        _backCards[indexP].SetActive(false);
    }

    /// <summary>
    /// Turns off every border and then turns on the current player's, so exactly one avatar is
    /// highlighted.
    /// </summary>
    public void SetBorderDenLuot(int indexP)
    {
        foreach (var border in _borderAvatars)
        {
            border.SetActive(false);
        }

        _borderAvatars[indexP].SetActive(true);
    }

    /// <summary>
    /// Shows the pass text in that player's chat bubble, using the first Text component found under
    /// Chat.
    /// </summary>
    public void HienThiChoQua(int indexP)
    {
        _chats[indexP].GetComponentInChildren<Text>().text = NgonNgu.NgonNguFactory.Instance.BoLuot;
        _chats[indexP].SetActive(true);
    }

    public void Chat(int indexP, string content)
    {
        _chats[indexP].GetComponentInChildren<Text>().text = content;
        _chats[indexP].SetActive(true);
    }
    #endregion 
    #region Set bàn tay
    /// <summary>
    /// When laBai is -1, the hand prompt is placed on the middle deck at full scale, half a card
    /// height below it. Otherwise it sits on that card at half scale, a quarter height below, and
    /// the card gets a click listener that calls anBai. The prefab is loaded on every call.
    /// </summary>
    public void HienBanTay(int indexPlayer,int laBai,Action anBai = null)
    {
        GameObject parentObject;
        Vector3 scale = Vector3.one;
        float segment = -size.y / 2;
        if (laBai == -1)
        {
            parentObject = _boBaiMiddle;
            scale = Vector3.one;
            segment = -size.y / 2;
        }
        else
        {
            parentObject = _boBaiObj[laBai];
            scale = Vector3.one / 2;
            segment = -size.y / 4;
            _laBaiAn = parentObject;
            _laBaiAn.GetComponent<Button>().onClick.AddListener(delegate
            {
                anBai();
            });
        }
        GameObject prefab = Resources.Load<GameObject>("Prefab/HandAnimate");
        GameObject handCard = Instantiate(prefab, parentObject.transform);
        handCard.transform.localPosition = new Vector3(0, segment, 0);
        handCard.transform.localScale = scale;
        _danhSachBanTay.Add(handCard);
    }
    
    /// <summary>
    /// Destroys every hand prompt made by HienBanTay and empties the tracking list. It does not
    /// remove the anBai listener from _laBaiAn.
    /// </summary>
    public void XoaHetBanTay()
    {
        for (int i = 0; i < _danhSachBanTay.Count; i++)
        {
            Destroy(_danhSachBanTay[i]);
        }

        _danhSachBanTay.Clear();
    }
    #endregion
    #region Di chuyển lá bài giữa người chơi với bàn và group các lá bài
    
    /// <summary>
    /// Moves one drawn card to a player and lowers the remaining count. soLaBai is player 0's hand
    /// size including the new card, so soLaBai = 5 gives slot 4 at 20 + 4·size.x·HienThiBai_X,
    /// matching the fifth card in HienThiChiaBai.
    /// </summary>
    public void DiChuyenLaBai(int indexP, int laBai, int soLaBai = 0, Action<int> chonLaBai = null)
    {
        _boBaiObj[laBai].transform.SetParent(Players[indexP].transform, true);
        if (indexP != 0)
        {
            // For other players the real card is placed at BackCard, behind its siblings, while
            // _tempMatBai plays the flying animation.
            _tempMatBai.transform.localPosition = Vector3.zero;
            _tempMatBai.GetComponent<Image>().enabled = true;
            _boBaiObj[laBai].transform.localPosition = _backCards[indexP].transform.localPosition;
            _boBaiObj[laBai].transform.localScale = Vector2.one * 2;
            _boBaiObj[laBai].transform.SetAsFirstSibling();
            iTween.MoveTo(_tempMatBai, _backCards[indexP].transform.position, Const.ThoiGianPhatBai);
            
        }
        else
        {
            _matBaiVoHinh.transform.SetParent(Players[indexP].transform, true);

            Vector3 translate = new Vector3(20 + (soLaBai - 1) * size.x * Const.HienThiBai_X, 0, 0);
            _matBaiVoHinh.transform.localPosition = _backCards[indexP].transform.localPosition + translate;
            _boBaiObj[laBai].transform.localScale = Vector2.one * Const.ScaleSizeLaBai;
            _boBaiObj[laBai].transform.SetAsLastSibling();
            _boBaiObj[laBai].GetComponent<Button>().onClick.AddListener(delegate
            {
                UpDownLaBai(chonLaBai, laBai);
            });
            
            iTween.MoveTo(_boBaiObj[laBai], _matBaiVoHinh.transform.position, Const.ThoiGianPhatBai);
            
        }
        _soBaiConLai--;
        RefreshSoBaiConLai();
        Singleton<Audio>.Instance.PlaySoundClick();
    }
    #endregion
    #region Đánh bài lên bàn
    /// <summary>
    /// Sends a played combination to the middle of the table. The cards are spaced in a row and
    /// shifted by one random offset shared by the whole play, so successive plays pile up slightly
    /// askew.
    /// </summary>
    public void DanhBai(int indexP, HitCard hitCard, int soLaHited)
    {
        float xo = UnityEngine.Random.Range(-1.2f, 1.2f);
        float yo = UnityEngine.Random.Range(-0.7f, 0.7f);
        int cnt = 0;
        foreach (int index in hitCard.ListCard)
        {
            _boBaiObj[index].GetComponentInChildren<Image>().color = Color.white;
            _boBaiObj[index].transform.SetParent(_viTriDanh[indexP].transform.parent, true);
            _boBaiObj[index].transform.localScale = Vector2.one * Const.ScaleSizeLaBai_DaDanh;
            // Removing the listeners stops played cards from being selected again. This covers
            // handlers added by ChiaBai, DiChuyenLaBai and HienBanTay.
            _boBaiObj[index].GetComponent<Button>().onClick.RemoveAllListeners();
            _boBaiObj[index].transform.SetAsLastSibling();
            // Dividing by pixelsPerUnit turns a pixel spacing into world units before adding it to
            // a world position. ListCard.Count/2 is integer division. With 3 cards, the offsets
            // are -1, 0 and 1 spacings, which centres the row. With 4 cards they are -2, -1, 0 and
            // 1, so the row leans one half spacing left.
            var translate = new Vector3(size.x / 1.5f * (cnt - hitCard.ListCard.Count / 2) / spriteLaBai.pixelsPerUnit + xo, yo, 0);
            iTween.MoveTo(_boBaiObj[index], _boBaiMiddle.transform.position + translate, Const.ThoiGianPhatBai);
            // These records drive BoiDenBaiDaDanh and LatUpBoBai. Only KhoiTaoBien clears them.
            _dsBaiDaDanh[indexP].Add(_boBaiObj[index]);
            cnt++;
        }
        if (indexP == 0)
        {
            _baiDaChon.Clear();
        }

        Singleton<Audio>.Instance.PlaySoundHitCard();
    }
    #endregion 
    #region Thay đổi xu
    /// <summary>
    /// Gives every played card the sprite of the first Image that GetComponentInChildren finds on
    /// the middle deck, and closes all chat bubbles.
    /// </summary>
    public void LatUpBoBai()
    {
        foreach (KeyValuePair<int,List<GameObject>> bai in _dsBaiDaDanh)
        {
            foreach (var laBai in bai.Value)
            {
                laBai.GetComponent<Image>().sprite = _boBaiMiddle.GetComponentInChildren<Image>().sprite;
            }
        }

        foreach (var chat in _chats)
        {
            chat.SetActive(false);
        }
    }

    /// <summary>
    /// soTienThayDoi is indexed by player. Earlier money texts are destroyed first. A text appears
    /// for a nonzero change, or for any change once the match has ended, in which case a zero shows
    /// as "0" with the decrease prefab.
    /// </summary>
    public void ThayDoiXu(List<long> soTienThayDoi)
    {
        GameObject decMoneyText = Resources.Load<GameObject>("Texts/MoneyDecrease");
        GameObject incMoneyText = Resources.Load<GameObject>("Texts/MoneyIncrease");
        XoaAllTextMoney();
        for (int indexP = 0; indexP < soTienThayDoi.Count; indexP++)
        {
            if (soTienThayDoi[indexP] != 0 || _isKetThuc)
            {
                GameObject moneyText;
                string dau = string.Empty;
                if (soTienThayDoi[indexP] > 0)
                {
                    moneyText = Instantiate(incMoneyText, _avatars[indexP].transform, false);
                    dau = "+";
                }
                else
                {
                    moneyText = Instantiate(decMoneyText, _avatars[indexP].transform, false);
                }
                // N0 adds group separators for the current culture, for example 12000 becomes
                // "12,000". Negative values keep the minus sign that ToString adds, and only
                // positive values get "+".
                moneyText.GetComponent<Text>().text = dau + soTienThayDoi[indexP].ToString("N0");
                // This needs at least four entries. If the other three changes are -100, -200 and
                // -300, their sum is -600, so 1200 = 600·2 matches and the text shows "+600x2".
                if (indexP == 0 && _isKetThuc && soTienThayDoi[0] > 0 &&
                    soTienThayDoi[0] == -(soTienThayDoi[1] + soTienThayDoi[2] + soTienThayDoi[3]) * 2)
                {
                    moneyText.GetComponent<Text>().text = dau + (soTienThayDoi[0] / 2).ToString("N0") + "x2";
                }
                moneyText.GetComponent<Canvas>().overrideSorting = true;
                moneyText.GetComponent<Canvas>().sortingLayerName = "UI";
                moneyText.GetComponent<Canvas>().sortingOrder = 1;
                
                iTween.MoveTo(moneyText, _viTriTien[indexP].transform.position, 0);
                if (!_isKetThuc)
                {
                    // Texts during play fade out after ThoiGianChangeXu. They stay in
                    // _listTextMoney, and the null check in XoaAllTextMoney skips ones already
                    // destroyed.
                    Destroy(moneyText, Const.ThoiGianChangeXu);
                }
                _listTextMoney.Add(moneyText);
            }
        }
        // Only player 0's change picks the sound. During play anything not negative claps. At the
        // end, zero has its own sound.
        if (!_isKetThuc)
        {
            if (soTienThayDoi[0] < 0)
            {
                Singleton<Audio>.Instance.PlayAudio("Aww");
            }
            else
            {
                Singleton<Audio>.Instance.PlayAudio("Clap");
            }
        }
        else
        {
            if (soTienThayDoi[0] < 0)
            {
                Singleton<Audio>.Instance.PlayAudio("Lose");
            }
            else if (soTienThayDoi[0] > 0)
            {
                Singleton<Audio>.Instance.PlayAudio("Win");
            }
            else
            {
                Singleton<Audio>.Instance.PlayAudio("GoodResult");
            }
        }
    }

    /// <summary>
    /// dsXepHang maps player index to rank and must have keys 0 to Count-1. It replaces the earlier
    /// labels with a flare and rank text for each player. Ranks 1, 2 and 3 also hide that player's
    /// BackCard, rank 5 leaves it shown, and other values add nothing.
    /// </summary>
    public void HetBaiTruyenThong(Dictionary<int,int> dsXepHang)
    {
        XoaAllTextVaParticle();
        if (dsXepHang[0] == 1 || dsXepHang[0] == 2)
        {
            if (!_activeButtonTua)
            {
                _buttonTua.SetActive(true);
                _activeButtonTua = true;
            }
        }
        
        for (int indexP = 0; indexP < dsXepHang.Count; indexP++)
        {
            GameObject flare = null;
            GameObject moneyText = null;
            switch (dsXepHang[indexP])
            {
                case 1:
                    flare = Instantiate(preFlareWin, _avatars[indexP].transform, false);
                    moneyText = Instantiate(preTextInc, _avatars[indexP].transform, false);
                    moneyText.GetComponent<Text>().text = NgonNgu.NgonNguFactory.Instance.Nhat.ToUpper();
                    _backCards[indexP].SetActive(false);
                    break;
                case 2:
                    flare = Instantiate(preFlareWin, _avatars[indexP].transform, false);
                    moneyText = Instantiate(preTextInc, _avatars[indexP].transform, false);
                    moneyText.GetComponent<Text>().text = NgonNgu.NgonNguFactory.Instance.Nhi.ToUpper();
                    _backCards[indexP].SetActive(false);
                    break;
                case 3:
                    flare = Instantiate(preFlareLose, _avatars[indexP].transform, false);
                    moneyText = Instantiate(preTextDec, _avatars[indexP].transform, false);
                    moneyText.GetComponent<Text>().text = NgonNgu.NgonNguFactory.Instance.Ba.ToUpper();
                    _backCards[indexP].SetActive(false);
                    break;
                case 5:
                    flare = Instantiate(preFlareLose, _avatars[indexP].transform, false);
                    moneyText = Instantiate(preTextDec, _avatars[indexP].transform, false);
                    moneyText.GetComponent<Text>().text = NgonNgu.NgonNguFactory.Instance.Cong.ToUpper();
                    break;
            }
            if (moneyText != null)
            {
                moneyText.GetComponent<Text>().resizeTextForBestFit = true;
                moneyText.GetComponent<Text>().horizontalOverflow = HorizontalWrapMode.Wrap;
                moneyText.GetComponent<Canvas>().overrideSorting = true;
                moneyText.GetComponent<Canvas>().sortingLayerName = "UI";
                moneyText.GetComponent<Canvas>().sortingOrder = 1;
                _listTextParticle.Add(moneyText);
            }
            if (flare != null)
            {
                flare.GetComponent<Canvas>().overrideSorting = true;
                flare.GetComponent<Canvas>().sortingLayerName = "UI";
                flare.GetComponent<Canvas>().sortingOrder = 0;
                _listTextParticle.Add(flare);
            }
        }
    }

    /// <summary>
    /// Sets _isKetThuc first so that later calls to HienThiBaiConLai and ThayDoiXu use their
    /// end-of-match paths. Then it clears the table decorations and labels every player by result
    /// code. Every case, including default, makes both a flare and a text, so no null checks are
    /// needed.
    /// </summary>
    public void KetThuc(KetThucType kieuKT,List<long> soTienThayDoi,Dictionary<int,int> dsXepHang)
    {
        _isKetThuc = true;
        SetupObjEnd();
        for (int indexP = 0; indexP < dsXepHang.Count; indexP++)
        {
            BoiDenBaiDaDanh(indexP);
            GameObject flare;
            GameObject moneyText;
            switch (dsXepHang[indexP])
            {
                case 51:
                    Chat(indexP,  NgonNgu.NgonNguFactory.Instance.TuQuy + " 2");
                    flare = Instantiate(preFlareWin, _avatars[indexP].transform, false);
                    moneyText = Instantiate(preTextInc, _avatars[indexP].transform, false);
                    moneyText.GetComponent<Text>().text = NgonNgu.NgonNguFactory.Instance.AnTrang.ToUpper();
                    break;
                case 52:
                    Chat(indexP,  NgonNgu.NgonNguFactory.Instance.SanhRong);
                    flare = Instantiate(preFlareWin, _avatars[indexP].transform, false);
                    moneyText = Instantiate(preTextInc, _avatars[indexP].transform, false);
                    moneyText.GetComponent<Text>().text = NgonNgu.NgonNguFactory.Instance.AnTrang.ToUpper();
                    break;
                case 53:
                    Chat(indexP,  NgonNgu.NgonNguFactory.Instance.NamDoiThong);
                    flare = Instantiate(preFlareWin, _avatars[indexP].transform, false);
                    moneyText = Instantiate(preTextInc, _avatars[indexP].transform, false);
                    moneyText.GetComponent<Text>().text = NgonNgu.NgonNguFactory.Instance.AnTrang.ToUpper();
                    break;
                case 54:
                    Chat(indexP,  NgonNgu.NgonNguFactory.Instance.LucPheBon);
                    flare = Instantiate(preFlareWin, _avatars[indexP].transform, false);
                    moneyText = Instantiate(preTextInc, _avatars[indexP].transform, false);
                    moneyText.GetComponent<Text>().text = NgonNgu.NgonNguFactory.Instance.AnTrang.ToUpper();
                    break;
                case 1:
                    flare = Instantiate(preFlareWin, _avatars[indexP].transform, false);
                    moneyText = Instantiate(preTextInc, _avatars[indexP].transform, false);
                    moneyText.GetComponent<Text>().text = NgonNgu.NgonNguFactory.Instance.Nhat.ToUpper();
                    break;
                case 2:
                    // Second place counts as a win or a loss depending on the sign of that
                    // player's coin change.
                    if (soTienThayDoi[indexP] < 0)
                    {
                        flare = Instantiate(preFlareLose, _avatars[indexP].transform, false);
                        moneyText = Instantiate(preTextDec, _avatars[indexP].transform, false);
                    }
                    else
                    {
                        flare = Instantiate(preFlareWin, _avatars[indexP].transform, false);
                        moneyText = Instantiate(preTextInc, _avatars[indexP].transform, false);
                    }
                    moneyText.GetComponent<Text>().text = NgonNgu.NgonNguFactory.Instance.Nhi.ToUpper();
                    break;
                case 3:
                    flare = Instantiate(preFlareLose, _avatars[indexP].transform, false);
                    moneyText = Instantiate(preTextDec, _avatars[indexP].transform, false);
                    moneyText.GetComponent<Text>().text = NgonNgu.NgonNguFactory.Instance.Ba.ToUpper();
                    break;
                case 5:
                    flare = Instantiate(preFlareLose, _avatars[indexP].transform, false);
                    moneyText = Instantiate(preTextDec, _avatars[indexP].transform, false);
                    moneyText.GetComponent<Text>().text = NgonNgu.NgonNguFactory.Instance.Cong.ToUpper();
                    break;
                case -1:
                    flare = Instantiate(preFlareLose, _avatars[indexP].transform, false);
                    moneyText = Instantiate(preTextDec, _avatars[indexP].transform, false);
                    moneyText.GetComponent<Text>().text = NgonNgu.NgonNguFactory.Instance.DenBai.ToUpper();
                    break;
                default:
                    flare = Instantiate(preFlareLose, _avatars[indexP].transform, false);
                    moneyText = Instantiate(preTextDec, _avatars[indexP].transform, false);
                    moneyText.GetComponent<Text>().text = NgonNgu.NgonNguFactory.Instance.VeBet.ToUpper();
                    break;
            }
            moneyText.GetComponent<Text>().resizeTextForBestFit = true;
            moneyText.GetComponent<Text>().horizontalOverflow = HorizontalWrapMode.Wrap;
            moneyText.GetComponent<Canvas>().overrideSorting = true;
            moneyText.GetComponent<Canvas>().sortingLayerName = "UI";
            moneyText.GetComponent<Canvas>().sortingOrder = 1;
            flare.GetComponent<Canvas>().overrideSorting = true;
            flare.GetComponent<Canvas>().sortingLayerName = "UI";
            flare.GetComponent<Canvas>().sortingOrder = 0;
            _listTextParticle.Add(flare);
            _listTextParticle.Add(moneyText);
        }
        StartCoroutine(ShowVideoKetThuc(soTienThayDoi));
    }
    
    /// <summary>
    /// Waits ThoiGianChoAI, then offers a promo video based on the sign of player 0's change, with
    /// none for zero. If a video is shown, it waits until VideoPromoteManager reports both isDone
    /// and isFillingDone.
    /// </summary>
    private IEnumerator ShowVideoKetThuc(List<long> soTienThayDoi)
    {
        yield return new WaitForSeconds(Const.ThoiGianChoAI);
        bool showedVideoPromote = false;
        if (soTienThayDoi[0] > 0)
        {
            if (VideoPromoteManager.ShowEndGamePromoteWin())
            {
                showedVideoPromote = true;
                yield return new WaitUntil(() => VideoPromoteManager.isDone && VideoPromoteManager.isFillingDone);
            }
        }
        else if (soTienThayDoi[0] < 0)
        {
            if (VideoPromoteManager.ShowEndGamePromoteLose())
            {
                showedVideoPromote = true;
                yield return new WaitUntil(() => VideoPromoteManager.isDone && VideoPromoteManager.isFillingDone);
            }
        }

        yield return new WaitForSeconds(.5f);
        // With no video, coins update and an interstitial follows 2 seconds later. After an
        // unrewarded video, only the coins update. After a rewarded video, this coroutine does not
        // call UpdateXu.
        if (!showedVideoPromote)
        {
            _context.UpdateXu();
            yield return new WaitForSeconds(2);
            //Show quảng cáo
            
            Singleton<AdMobManager>.Instance.ShowInterstitial();
        }
        else if(!VideoPromoteManager.IsRewarded)
        {
            _context.UpdateXu();
        }

        // The first callback makes a new table through RealPlay, and the second spawns the
        // level-up particle. LevelManager decides which of them runs.
        Config.LevelManager.XuLyLevelUp(()=>
            {
                _context.TaoBanChoiMoi();
            }, ()=>
            {
                Instantiate(Resources.Load("Particles/Levelup"));
            },null);
        
        _buttonChoiLai.SetActive(true);
        GameManager.Instance.ReportAllProgress();
    }

    #endregion
    #region Show emotion

    /// <summary>
    /// An emotion is only shown when that slot's sprite is null. A request that arrives during the
    /// 5 seconds an earlier emotion is on screen is dropped.
    /// </summary>
    public void ShowEmotion(int index, Sprite myEmotionSprite)
    {
        if (_emotionImages[index].sprite == null)
        {
            StartCoroutine(ShowEmotionCoroutine(index, myEmotionSprite));
        }
    }

    private IEnumerator ShowEmotionCoroutine(int index, Sprite myEmotionSprite)
    {
        _emotionImages[index].transform.SetAsLastSibling();
        _emotionImages[index].sprite = myEmotionSprite;
        _emotionImages[index].gameObject.SetActive(true);
        yield return new WaitForSeconds(5);
        // Clearing the sprite is what lets the next ShowEmotion call through.
        _emotionImages[index].sprite = null;
        _emotionImages[index].gameObject.SetActive(false);
    }

    #endregion

    #region Play voice

    public void PlayVoice(int index, AudioClip[] audio)
    {
        StartCoroutine(PlayVoiceCoroutine(index, audio));
    }

    /// <summary>
    /// Does nothing while the "giong_noi" switch is off. Otherwise it waits until the voice source
    /// is silent and then plays the clips one after another, waiting each clip's length. A null
    /// array ends the coroutine after that wait.
    /// </summary>
    private IEnumerator PlayVoiceCoroutine(int index, AudioClip[] audio)
    {
        if (!Switcher.Get("giong_noi"))
        {
            yield break;

        }
        yield return new WaitUntil(() => !_voiceSources.isPlaying);
        if (audio == null)
        {
            yield break;
        }
        foreach (var clip in audio)
        {
            _voiceSources.PlayOneShot(clip);
            yield return new WaitForSeconds(clip.length);
        }
        
    }

    #endregion
    
    #region Thêm tiền
    public void OpenThemXu()
    {
        _popupThemXU.SetActive(true);
    }
    #endregion
    
    #region anTatNut
    public void TatNutChoQua()
    {
        _buttonChoQua.SetActive(false);
    }
    #endregion
    #region Private Method
    /// <summary>
    /// Updates the remaining-count label and hides the middle deck once the count reaches zero or
    /// below.
    /// </summary>
    private void RefreshSoBaiConLai()
    {
        _numberCardLeft.text = _soBaiConLai.ToString();
        if (_soBaiConLai <= 0)
        {
            _boBaiMiddle.SetActive(false);
        }
    }
    
    /// <summary>
    /// Gives every card this player has played the darker tint. KetThuc runs this for each ranked
    /// player.
    /// </summary>
    private void BoiDenBaiDaDanh(int indexP)
    {
        foreach (GameObject bai in _dsBaiDaDanh[indexP])
        {
            bai.GetComponent<Image>().color = Const.BoiDenLaBai_Dam;
        }
    }

    private void SetupObjBegin()
    {
        _boBaiMiddle.SetActive(true);
        _tempMatBai.SetActive(true);
        _popupThemXU.SetActive(false);
    }

    /// <summary>
    /// Hides the deck and the play-time buttons, clears the selection and per-match labels, and
    /// closes all chats and turn borders before KetThuc draws its result labels.
    /// </summary>
    private void SetupObjEnd()
    {
        _boBaiMiddle.SetActive(false);
        _tempMatBai.SetActive(false);
        _buttonKetThuc.SetActive(false);
        _buttonTua.SetActive(false);
        _baiDaChon.Clear();
        XoaAllTextVaParticle();
        foreach (var chat in _chats)
        {
            chat.SetActive(false);
        }
        
        foreach (var border in _borderAvatars)
        {
            border.SetActive(false);
        }
    }

    /// <summary>
    /// The null check relies on Unity's overloaded == to skip objects already destroyed elsewhere.
    /// The list is then emptied.
    /// </summary>
    private void XoaAllTextVaParticle()
    {
        for (int i = 0; i < _listTextParticle.Count; i++)
        {
            if (_listTextParticle[i] != null)
            {
                Destroy(_listTextParticle[i]);
            }
        }

        _listTextParticle.Clear();
    }
    
    private void XoaAllTextMoney()
    {
        for (int i = 0; i < _listTextMoney.Count; i++)
        {
            if (_listTextMoney[i] != null)
            {
                Destroy(_listTextMoney[i]);
            }
        }

        _listTextMoney.Clear();
    }
    #endregion
}
