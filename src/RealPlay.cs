/*
 * Runs one match scene. On wake it builds the match settings from the stored mode, stake and
 * balance. It then fills the four seats, creates one Analyze per seat and an EnviromentReal,
 * subscribes to the environment's events and starts its DanhBai coroutine. The environment raises
 * events for the deal, turn start, hit, pass, turn change, round reset, chip change, traditional
 * finish and match end. This class turns those events into table updates, AI reactions and
 * MatchSaver records. Public methods are UI entry points that check the human's selection or chips
 * before handing actions back to the environment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CaldeLix;
using CodeStage.AntiCheat.ObscuredTypes;
using Config;
using Manager;
using TienLen;
using TienLen.NgonNgu;
using UnityEngine;

public class RealPlay : MonoBehaviour
{
    /// <summary>
    /// Card ids the human has raised for the next hit; cleared after the human's own hit and
    /// whenever the hand is re-sorted.
    /// </summary>
    private readonly List<int> _laBaiSeDanh = new List<int>();
    /// <summary>
    /// Replaced in KhoiTaoVanBai before any other method reads it.
    /// </summary>
    private ThongSoVanBai _thongSoVanBai = new ThongSoVanBai(4, 10, 0, KieuChoi.TruyenThong);


    private List<Analyze> _aiAnalyzes = new List<Analyze>();
    private int _luotTurnHienTai;
    private MatchState _matchState = MatchState.ChiaBai;
    private LoaiSort _loaiXepBai = LoaiSort.TangDan;
    private GameObjectManager _objManager;
    private EnviromentReal _enviroment;
    /// <summary>
    /// Static, so seats, names and balances outlive a scene reload; that is also why the handlers
    /// added to each entry are removed in OnDestroy.
    /// </summary>
    private static List<ThongTinNguoiChoi> _playerInfos;
    private PlayerAvatars _playerAvatar;
    /// <summary>
    /// AI type name per seat, seat 0 included; sized in KhoiTaoNguoiChoi and copied into the
    /// environment.
    /// </summary>
    private string[] _aiTypes;
    /// <summary>
    /// Grows by Const.ThoiGianChoAI on every turn change and is added to the stored timePlayer when
    /// the match ends.
    /// </summary>
    float playedTime;
    private MatchSaver _matchSaver = new MatchSaver();
    /// <summary>
    /// Round counter under which every hit and pass is recorded; incremented on each round reset.
    /// </summary>
    int _roundIndex;
    /// <summary>
    /// Set once the traditional-finish reactions have played, so the rank 1 and rank 5 reactions at
    /// match end are not repeated.
    /// </summary>
    private bool emotionVeNhat;
    private bool _pausing;

    public ThongSoVanBai GetThongSoVanBai { get { return _thongSoVanBai; } }

    /// <summary>
    /// Order matters. KhoiTao must create the environment before SetupHandler subscribes to it, and
    /// the subscriptions must exist before the DanhBai coroutine starts raising events, or the deal
    /// would go unseen.
    /// </summary>
    void Awake()
    {
        _objManager = GetComponent<GameObjectManager>();
        _playerAvatar = GetComponent<PlayerAvatars>();
        KhoiTao();
        SetupHandler();
        StartCoroutine(_enviroment.DanhBai());
    }

    private void KhoiTao()
    {
        // Settings come first because the seat count and level feed the later steps. AI setup
        // needs the seat avatars, and the environment needs both the seats and the AI types.
        KhoiTaoVanBai();
        KhoiTaoNguoiChoi();
        KhoiTaoAI();
        KhoiTaoMoiTruong();
        AdVideoManager.Instance.LoadAd();
    }

    private void KhoiTaoVanBai()
    {
        var kieuChoi = (KieuChoi)ZPlayerPrefs.GetInt("kieuChoi");
        _thongSoVanBai = new ThongSoVanBai(4, ZPlayerPrefs.GetLong("moneyBet"), LevelManager.MoneyToLevel(ZPlayerPrefs.GetLong("chipPlayer")), kieuChoi);
        PlayerPrefs.SetInt("level", LevelManager.MoneyToLevel(ZPlayerPrefs.GetLong("chipPlayer")));
        PlayerPrefs.Save();
        AdMobManager.Instance.LoadInterstitial();
        AdMobManager.Instance.HideBanner();
        emotionVeNhat = false;
    }

    /// <summary>
    /// Builds one Analyze per seat, the human included, from the seat index and that seat's avatar
    /// id, so list index and seat index match in every event handler.
    /// </summary>
    private void KhoiTaoAI()
    {
        _aiAnalyzes = new List<Analyze>();
        int myLevel = LevelManager.MoneyToLevel(ZPlayerPrefs.GetLong("chipPlayer"));
        for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
        {
            _aiAnalyzes.Add(new Analyze(this, i, _playerInfos[i].IdAvt));
        }
    }

    private void KhoiTaoNguoiChoi()
    {
        _aiTypes = new string[_thongSoVanBai.SoNguoiChoi];
        // A stored first-player value above -1 takes the path that reuses the static seat list,
        // which requires it to be filled by an earlier load; otherwise a fresh table is built.
        if (ZPlayerPrefs.GetInt("NguoiChoiDauTien") > -1)
        {
            for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
            {
                // Each load adds CapNhatAvatar again; OnDestroy removes the copy added by the
                // previous scene.
                _playerInfos[i].ChangeHandler += CapNhatAvatar;
            }
            for (int i = 1; i < _thongSoVanBai.SoNguoiChoi; i++)
            {
                // Opponents who can no longer cover the stake are swapped for a random newcomer at
                // this level. Example: 3,000 chips against a 5,000 bet gives -2,000. The seat then
                // takes the newcomer's name, avatar and balance but keeps its own
                // ThongTinNguoiChoi object and handlers.
                long restXu = _playerInfos[i].SoXu - ZPlayerPrefs.GetLong("moneyBet");
                if (restXu < 0)
                {
                    ThongTinNguoiChoi ttNguoiChoi = Util.RandomNguoiChoiMoi(i, _playerInfos, _thongSoVanBai.Level);
                    ThongTinNguoiChoi playerInfo = _playerInfos[i];
                    NotiBoard.OpenNoti($"{playerInfo.Ten} {NgonNguFactory.Instance.Lose}, {ttNguoiChoi.Ten} {NgonNguFactory.Instance.Replace}", () => { });
                    playerInfo.Ten = ttNguoiChoi.Ten;
                    // Passes the gap between the newcomer's balance and the current one; for
                    // example, 9,000 against 3,000 passes 6,000.
                    playerInfo.ThemXu(ttNguoiChoi.SoXu - playerInfo.SoXu);
                    playerInfo.IdAvt = ttNguoiChoi.IdAvt;
                }
                _aiTypes[i] = AIFactory.AIGenerateFromIndex(_playerInfos[i].IdAvt);
            }
            // Seat 0 gets the AI type built from index 16 rather than from its avatar.
            _aiTypes[0] = AIFactory.AIGenerateFromIndex(16);
            // Resyncs the human seat to the stored chip balance; for example, stored 12,000
            // against 10,000 on the seat passes 2,000. The seat also takes the current name and
            // avatar.
            _playerInfos[0].ThemXu(ZPlayerPrefs.GetLong("chipPlayer") - _playerInfos[0].SoXu);
            _playerInfos[0].Ten = ZPlayerPrefs.GetString("playerName");
            _playerInfos[0].IdAvt = ZPlayerPrefs.GetInt("nameAvatar");
            _playerAvatar.SetupPlayerAvatar(_playerInfos);
        }
        else
        {
            TaoBanChoiMoi();
            _playerAvatar.SetupPlayerAvatar(_playerInfos);
        }
    }

    /// <summary>
    /// Builds a fresh table from the stored mode, stake and balance, with the human in seat 0 and
    /// random opponents after it. It writes into _aiTypes, so that array must already be sized to
    /// the seat count, as KhoiTaoNguoiChoi does before calling it.
    /// </summary>
    public void TaoBanChoiMoi()
    {
        var kieuChoi = (KieuChoi)ZPlayerPrefs.GetInt("kieuChoi");
        _thongSoVanBai = new ThongSoVanBai(4, ZPlayerPrefs.GetLong("moneyBet"), LevelManager.MoneyToLevel(ZPlayerPrefs.GetLong("chipPlayer")), kieuChoi);
        _playerInfos = new List<ThongTinNguoiChoi>();
        _playerInfos.Add(new ThongTinNguoiChoi(ZPlayerPrefs.GetLong("chipPlayer"), ZPlayerPrefs.GetString("playerName"), ZPlayerPrefs.GetInt("nameAvatar")));
        _playerInfos.AddRange(Util.RandomNguoiChoi(_thongSoVanBai));
        // Drops the last generated opponent because the human was prepended; four generated
        // entries plus the human give five, trimmed back to the four seats.
        _playerInfos.RemoveAt(_playerInfos.Count - 1);
        for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
        {
            _playerInfos[i].ChangeHandler += CapNhatAvatar;
            _aiTypes[i] = AIFactory.AIGenerateFromIndex(_playerInfos[i].IdAvt);
        }
        // Overrides the avatar-based type that the loop gave seat 0.
        _aiTypes[0] = AIFactory.AIGenerateFromIndex(16);
    }

    private void KhoiTaoMoiTruong()
    {
        // The environment receives a new list copied from the type array, so later writes to
        // _aiTypes do not reach it.
        _enviroment = new EnviromentReal(_thongSoVanBai, _playerInfos, new List<string>(_aiTypes));

        _matchSaver.SetAiTypes(_aiTypes);
        _matchSaver.SetBetValue(_thongSoVanBai.SoTienCuoc);
        // The fixed indices 0 to 3 rely on the four seats set in the match settings.
        long[] moneys = { _playerInfos[0].SoXu, _playerInfos[1].SoXu, _playerInfos[2].SoXu, _playerInfos[3].SoXu };
        _matchSaver.SetCurrentMoney(moneys);
        _matchSaver.SetType(_thongSoVanBai.KieuChoi.ToString());
        _matchSaver.SetFirstPlayer(ZPlayerPrefs.GetInt("NguoiChoiDauTien"));
    }

    private void CapNhatAvatar(object sender, EventArgs e)
    {
        _playerAvatar.SetupPlayerAvatar(_playerInfos);
    }

    /// <summary>
    /// Handles an ad reward. It moves seat 0's balance by the difference to the stored chipPlayer
    /// value, then redraws the avatars.
    /// </summary>
    private void CapNhatXuNguoiChoi(object sender, EventArgs e)
    {
        _playerInfos[0].ThemXu(ZPlayerPrefs.GetLong("chipPlayer") - _playerInfos[0].SoXu);
        _playerAvatar.SetupPlayerAvatar(_playerInfos);
    }

    private void ChiaBai(object sender, EventArgs e)
    {
        ChiaBaiEventArgs args = (ChiaBaiEventArgs)e;

        if (args.PlayerIndex == 0)
        {
            // Only the human's cards get a click callback, which routes each tapped card id to
            // ChonLaBaiDeDanh; every hand is displayed sorted ascending.
            _objManager.ChiaBai(args.PlayerIndex, GameRules.XepBaiTangDan(args.DanhSachQuanBai), i => { ChonLaBaiDeDanh(i); });
            SetMatchState(MatchState.ChiaBai);
        }
        else
            _objManager.ChiaBai(args.PlayerIndex, GameRules.XepBaiTangDan(args.DanhSachQuanBai));
        // The hand is recorded for every seat, as delivered in the event.
        _matchSaver.SetDanhSachBai(args.PlayerIndex, args.DanhSachQuanBai);
    }

    private void NguoiChoiBatDau(object sender, EventArgs e)
    {
        WaitForPlayerEventArgs args = (WaitForPlayerEventArgs)e;
        _objManager.SetBorderDenLuot(args.PlayerIndex);
        _luotTurnHienTai = args.PlayerIndex;
        if (args.PlayerIndex == 0)
        {
            // On the opening turn, seat 0's Analyze gets a BaBichDanhTruoc reaction with no delay.
            if (_enviroment.LuotDanhDauTien)
            {
                _aiAnalyzes[0].Action(new EventHit(ActionType.BaBichDanhTruoc, 1), 0);
            }
            SetMatchState(MatchState.Danh);
            // The human leads here, so the pass button is turned off.
            _objManager.TatNutChoQua();
        }
    }

    private void ChoNguoiChoi(object sender, EventArgs e)
    {
        WaitForPlayerEventArgs args = (WaitForPlayerEventArgs)e;
    }

    private void ThayDoiXu(object sender, EventArgs e)
    {
        ThayDoiXuEventArgs args = (ThayDoiXuEventArgs)e;
        // Shows a chip change during the match, moves the state to waiting on others and records
        // the per-seat changes.
        _objManager.ThayDoiXu(args.SoXuThayDoi);
        SetMatchState(MatchState.ChoNguoiKhac);
        _matchSaver.SetMoneysChange(args.SoXuThayDoi.ToArray());
    }

    private void DanhBai(object sender, EventArgs e)
    {
        NguoiChoiLaBaiEventArgs args = (NguoiChoiLaBaiEventArgs)e;
        // Any hit clears the new-round flag, which lets the following players pass.
        _batDauVongMoi = false;
        _objManager.DanhBai(args.PlayerIndex, args.LaBai, _enviroment.GetSoBaiDaDanh(args.PlayerIndex));

        if (args.PlayerIndex == 0)
        {
            // After the human's hit the remaining hand is re-sorted, which also clears the
            // selection, and the state moves to DanhXong.
            XepBai();
            SetMatchState(MatchState.DanhXong);
            _laBaiSeDanh.Clear();
        }

        // A hit that KiemTraHang accepts with Type above 1 also triggers a KinhNgac reaction after
        // Const.ThoiGianPhanUng, on a seat picked by Util.RandomKhac. Either way, opponents voice
        // their own hit and the human never does.
        if (GameRules.KiemTraHang(args.LaBai) && args.LaBai.Type > 1)
        {
            if (args.PlayerIndex != 0)
                _aiAnalyzes[args.PlayerIndex].PlayVoice(args.LaBai);
            _aiAnalyzes[Util.RandomKhac(1, _thongSoVanBai.SoNguoiChoi, args.PlayerIndex)].Action(new EventHit(ActionType.KinhNgac, 1), Const.ThoiGianPhanUng);
        }
        else
            if (args.PlayerIndex != 0)
                _aiAnalyzes[args.PlayerIndex].PlayVoice(args.LaBai);

        // Stored under the current round index.
        _matchSaver.AddHitCard(args.LaBai, _roundIndex);
    }

    private void ChoQua(object sender, EventArgs e)
    {
        DoiLuotEventArgs args = (DoiLuotEventArgs)e;
        if (args.PlayerIndex != 0)
        {
            _aiAnalyzes[args.PlayerIndex].Action(new EventHit(ActionType.ChoQua, 1), 0f);
        }
        _objManager.HienThiChoQua(args.PlayerIndex);
        // A pass is stored as a HitCard of kind -1 with no cards, so the saved sequence keeps the
        // turn order.
        _matchSaver.AddHitCard(new HitCard(-1, args.PlayerIndex, null), _roundIndex);
    }

    private void DoiLuot(object sender, EventArgs e)
    {
        DoiLuotEventArgs args = (DoiLuotEventArgs)e;
        _objManager.SetBorderDenLuot(args.PlayerIndex);
        _luotTurnHienTai = args.PlayerIndex;

        if (args.PlayerIndex == 0)
        {
            SetMatchState(MatchState.Danh);
            // At the start of a round the human must lead, so the pass button stays off.
            if (_batDauVongMoi)
            {
                _objManager.TatNutChoQua();
            }
        }
        else
        {
            SetMatchState(MatchState.ChoNguoiKhac);
        }
        // Every turn change adds Const.ThoiGianChoAI to the play time, whoever's turn it is.
        playedTime += Const.ThoiGianChoAI;
    }

    /// <summary>
    /// Starts true so the human cannot pass on the first lead; ResetVongBai sets it again and every
    /// hit clears it.
    /// </summary>
    private bool _batDauVongMoi = true;
    private void ResetVongBai(object sender, EventArgs e)
    {
        // When a round ends, the pile is flipped and a fresh lead is required. The round index
        // moves on so that later hits are saved apart.
        _objManager.LatUpBoBai();
        _batDauVongMoi = true;
        _objManager.TatNutChoQua();
        _roundIndex++;
    }

    private void KetThucVanBai(object sender, EventArgs e)
    {
        KetThucVanEventArgs args = (KetThucVanEventArgs)e;
        _objManager.KetThuc(args.KieuKetThuc, args.SoXuThayDoi, args.DanhSachXepHang);

        for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
        {
            // Every seat's remaining cards are revealed at the end.
            _objManager.HienThiBaiConLai(i, _enviroment.GetDsBaiHienTai(i));
        }

        SetMatchState(MatchState.KetThuc);

        ZPlayerPrefs.SetFloat("timePlayer", ZPlayerPrefs.GetFloat("timePlayer") + playedTime);
        ZPlayerPrefs.Save();

        // Reactions loop over opponents only, starting at seat 1. Rank 1 and rank 5 reactions are
        // skipped if the traditional finish already played them. A rank of 5, or of 51 and above,
        // ends the loop after one reaction pair. Example: ranks [2,1,5,3] make seat 1 react VoDoi,
        // then seat 2 react ThoiHang with a second seat following, and the loop stops.
        for (int i = 1; i < args.DanhSachXepHang.Count; i++)
        {
            if (args.DanhSachXepHang[i] == 1 && !emotionVeNhat)
            {
                _aiAnalyzes[i].Action(new EventHit(ActionType.VoDoi, 1), Const.ThoiGianPhanUng / 2f);
            }
            else if (args.DanhSachXepHang[i] == 5 && !emotionVeNhat)
            {
                _aiAnalyzes[i].Action(new EventHit(ActionType.ThoiHang, 1), Const.ThoiGianPhanUng);
                _aiAnalyzes[Util.RandomKhac(1, _thongSoVanBai.SoNguoiChoi, i)].Action(new EventHit(ActionType.ThoiHang, 3), Const.ThoiGianPhanUng * 1.5f);
                break;
            }
            else if (args.DanhSachXepHang[i] >= 51)
            {
                _aiAnalyzes[i].Action(new EventHit(ActionType.AnTrang, 1), Const.ThoiGianPhanUng / 2f);
                _aiAnalyzes[Util.RandomKhac(1, _thongSoVanBai.SoNguoiChoi, i)].Action(new EventHit(ActionType.KinhNgac, 1), Const.ThoiGianPhanUng);
                break;
            }
        }
        // TinhXu.NguoiChoiBiThoi is read as a seat index; any value above 0 makes that opponent
        // and one other seat react with ThoiHang.
        if (TinhXu.NguoiChoiBiThoi > 0)
        {
            _aiAnalyzes[TinhXu.NguoiChoiBiThoi].Action(new EventHit(ActionType.ThoiHang, 1), Const.ThoiGianPhanUng / 2f);
            _aiAnalyzes[Util.RandomKhac(1, _thongSoVanBai.SoNguoiChoi, TinhXu.NguoiChoiBiThoi)].Action(new EventHit(ActionType.ThoiHang, 3), Const.ThoiGianPhanUng);
        }

        _matchSaver.SetMoneysChange(args.SoXuThayDoi.ToArray());
        // Ranks are copied into an int array in seat order for the saver.
        int[] bxh = new int[args.DanhSachXepHang.Count];
        for (int i = 0; i < args.DanhSachXepHang.Count; i++)
        {
            bxh[i] = args.DanhSachXepHang[i];
        }
        _matchSaver.SetBxh(bxh);
        // Saving runs last, after the money changes and ranks are set.
        _matchSaver.Save();
    }

    /// <summary>
    /// Plays the finishing reactions once per match in the traditional mode. Opponents ranked 1
    /// react VoDoi; those ranked 5 react KinhNgac, with another seat following. The flag then stops
    /// both this method and KetThucVanBai from repeating them.
    /// </summary>
    private void HetBaiTruyenThong(object sender, EventArgs e)
    {
        HetBaiTruyenThongEventArgs args = (HetBaiTruyenThongEventArgs)e;
        _objManager.HetBaiTruyenThong(args.DanhSachXepHang);

        if (!emotionVeNhat)
        {
            for (int i = 1; i < args.DanhSachXepHang.Count; i++)
            {
                if (args.DanhSachXepHang[i] == 1)
                {
                    _aiAnalyzes[i].Action(new EventHit(ActionType.VoDoi, 1), Const.ThoiGianPhanUng / 2f);
                }
                else if (args.DanhSachXepHang[i] == 5)
                {
                    _aiAnalyzes[i].Action(new EventHit(ActionType.KinhNgac, 1), Const.ThoiGianPhanUng);
                    _aiAnalyzes[Util.RandomKhac(1, _thongSoVanBai.SoNguoiChoi, i)].Action(new EventHit(ActionType.ThoiHang, 3), Const.ThoiGianPhanUng * 1.5f);
                }
            }
            emotionVeNhat = true;
        }
    }

    private void DuoiNguoiChoi(object sender, EventArgs e)
    {
        WaitForPlayerEventArgs args = (WaitForPlayerEventArgs)e;
    }

    /// <summary>
    /// Keeps the local state and the table's display state in step; every state change goes through
    /// here.
    /// </summary>
    private void SetMatchState(MatchState state)
    {
        _matchState = state;
        _objManager.SetMatchState(_matchState);
    }

    //-------------------------------------
    //CAC HAM HANH DONG TU GIAO DIEN
    private void ChonLaBaiDeDanh(int laBai)
    {
        // A second tap on a raised card lowers it and removes it from the selection, with no
        // rescan.
        if (_laBaiSeDanh.Contains(laBai))
        {
            _laBaiSeDanh.Remove(laBai);
            _objManager.ChonLaBaiLenXuong(laBai);
        }
        else
        {
            _objManager.ChonLaBaiLenXuong(laBai);
            _laBaiSeDanh.Add(laBai);
            ///Kiểm tra quá bài nếu bị click sai
            List<int> laBaiQuet = QuetBai.QuetBaiPlayerMuonDanh(_enviroment.GetDsBaiHienTai(0), _laBaiSeDanh, _enviroment.LastCard);
            // QuetBai works from the hand, the current selection and the last hit; any card it
            // returns that is not yet selected is added and raised.
            foreach (int i in laBaiQuet)
            {
                if (!_laBaiSeDanh.Contains(i))
                {
                    _laBaiSeDanh.Add(i);
                    _objManager.ChonLaBaiLenXuong(i);
                }
            }
        }
    }

    private void XepBai()
    {
        List<int> laBai;
        // Phom uses GameRules.XepBai; TangDan and any other value sort ascending.
        switch (_loaiXepBai)
        {
            case LoaiSort.Phom:
                laBai = GameRules.XepBai(_enviroment.GetDsBaiHienTai(0));
                break;
            case LoaiSort.TangDan:
                laBai = GameRules.XepBaiTangDan(_enviroment.GetDsBaiHienTai(0));
                break;
            default:
                laBai = GameRules.XepBaiTangDan(_enviroment.GetDsBaiHienTai(0));
                break;
        }
        _objManager.HienThiBaiConLai(0, laBai);
        _laBaiSeDanh.Clear(); // xoa cac bai da chon de danh sau khi xep lai bai
    }
    
    public void HanhDongXepBai()
    {
        // Toggles between Phom and TangDan; any other value is left as it is, and XepBai then
        // sorts ascending.
        switch (_loaiXepBai)
        {
            case LoaiSort.Phom:
                _loaiXepBai = LoaiSort.TangDan;
                break;
            case LoaiSort.TangDan:
                _loaiXepBai = LoaiSort.Phom;
                break;
            default:
                break;
        }
        XepBai();
        Audio.Instance.PlaySoundUpDown();
    }

    public void ShowEmotion(int index, Sprite myEmotionSprite, float time = 0)
    {
        StartCoroutine(ShowEmotionIcon(index, myEmotionSprite, time));
    }

    /// <summary>
    /// Waits the given number of seconds on this object before showing the icon; if the object is
    /// destroyed the wait ends, so pending reactions never reach the next scene.
    /// </summary>
    private IEnumerator ShowEmotionIcon(int index, Sprite myEmotionSprite, float time)
    {
        yield return new WaitForSeconds(time);
        _objManager.ShowEmotion(index, myEmotionSprite);
    }

    public void PlayVoice(int index, AudioClip[] myAudioVoice, float time = 0)
    {
        StartCoroutine(PlayVoiceSound(index, myAudioVoice, time));
    }

    /// <summary>
    /// Same delayed pattern as the emotion icon, for the voice clips.
    /// </summary>
    private IEnumerator PlayVoiceSound(int index, AudioClip[] myAudioVoice, float time)
    {
        yield return new WaitForSeconds(time);
        _objManager.PlayVoice(index, myAudioVoice);
    }

    public void NguoiChoiDanhBai()
    {
        //Kiểm tra người chơi có rút bài ra không
        if (_laBaiSeDanh.Count == 0)
        {
            NotiBoard.FadeText(NgonNguFactory.Instance.FadeText_ChonQuanBai);
            return;
        }
        //Kiểm tra bài hợp lệ
        int kieu = GameRules.KiemTraBaiHopLe(_laBaiSeDanh);
        // Sorting puts the highest card id last, where it becomes the hit's key card, and the
        // lowest first, for the opening-card check.
        _laBaiSeDanh.Sort();
        HitCard hitCard = new HitCard(kieu, _laBaiSeDanh[_laBaiSeDanh.Count - 1], 0, _laBaiSeDanh);
        if (kieu == 0)
        {
            NotiBoard.FadeText(NgonNguFactory.Instance.InvalidCard);
            return;
        }
        //Kiểm tra bài lớn hơn bài đánh trước đó hay không
        bool lonHon = GameRules.SoSanh(hitCard, _enviroment.LastCard);
        if (!lonHon)
        {
            NotiBoard.FadeText(NgonNguFactory.Instance.BiggerCard);
            return;
        }
        //Kiểm tra lá bài đi đánh đầu tiên có phải là lá nhỏ nhất hay không
        if (_enviroment.LuotDanhDauTien && !_enviroment.KiemTraLaBaiNhoNhat(_laBaiSeDanh[0]))
        {
            NotiBoard.FadeText(NgonNguFactory.Instance.SmallestCard);
            return;
        }

        // The hit reaches the environment only after all checks pass; the selection is cleared
        // when the environment answers with the human's DanhBai event.
        _enviroment.NguoiChoiHanhDong(hitCard);
    }

    public void NguoiChoiChoQua()
    {
        // A pass is sent as a null hit. It is refused while a new round is open and the human must
        // lead.
        if (!_batDauVongMoi)
            _enviroment.NguoiChoiHanhDong(null);
        else
        {
            NotiBoard.FadeText(NgonNguFactory.Instance.KhongDuocChoQua);
        }
    }

    public void BatTatAuto(bool bat)
    {
        // The environment switches auto-play; the notice and the click sound follow.
        _enviroment.BatTatAuto(bat);
        if (bat)
        {
            NotiBoard.FadeText(NgonNguFactory.Instance.FadeText_BatTuDong);
        }
        else
        {
            NotiBoard.FadeText(NgonNguFactory.Instance.FadeText_TatTuDong);
        }
        Audio.Instance.PlaySoundClick();
    }

    public void MienThuaXu()
    {
        _enviroment.MienThuaXu();
    }
    public void NhanDoiXu()
    {
        _enviroment.NhanDoiXu();
    }

    public void UpdateXu()
    {
        _enviroment.UpdateXu();
    }

    public void PauseToggle()
    {
        // The flipped flag is passed on, so the environment and this class agree on the pause
        // state.
        _pausing = !_pausing;
        _enviroment.PauseToggle(_pausing);
    }

    public void ChoiLai()
    {
        // Same chip check as the create-table dialog. With 5,000 chips and an 8,000 bet the result
        // is -3,000, so the notice opens and then the top-up panel. Otherwise the scene reloads
        // and keeps the static seat list.
        long restXu = ZPlayerPrefs.GetLong("chipPlayer") - ZPlayerPrefs.GetLong("moneyBet");
        if (restXu >= 0)
        {
            Singleton<ScreenFaderSingleton>.Instance.FadeAndReloadLevel();
        }
        else
        {
            NotiBoard.OpenNoti(NgonNguFactory.Instance.DontEnoughChip, () => { _objManager.OpenThemXu(); });
        }
    }

    public void TuaTruyenThong()
    {
        _enviroment.TuaTruyenThong();
    }

    public void KetThucTruyenThong()
    {
        _enviroment.KetThucTruyenThong();
    }

    public void BackScene()
    {
        // Asks for confirmation; the null argument gives the decline choice no action.
        NotiBoard.OpenNotiChoosen($"{NgonNguFactory.Instance.BackToMenu}?", () => { Singleton<ScreenFaderSingleton>.Instance.FadeAndLoadPreviousLevel(); }, null);
    }

    private void SetupHandler()
    {
        // Ad rewards resync seat 0's chips; the ad manager outlives this scene, so the handler is
        // removed in OnDestroy.
        AdVideoManager.Instance.OnAdRewarded += CapNhatXuNguoiChoi;
        _enviroment.ChiaBaiHandler += ChiaBai;
        _enviroment.ChoNguoiChoiHandler += ChoNguoiChoi;
        _enviroment.NguoiChoiBatDauHandler += NguoiChoiBatDau;
        _enviroment.ThayDoiXuHandler += ThayDoiXu;
        _enviroment.DanhBaiHandler += DanhBai;
        _enviroment.DoiLuotHandler += DoiLuot;
        _enviroment.ChoQuaHandler += ChoQua;
        _enviroment.KetThucHandler += KetThucVanBai;
        _enviroment.ResetVongBaiHandler += ResetVongBai;
        _enviroment.HetBaiTruyenThongHandler += HetBaiTruyenThong;
    }

    private void OnDestroy()
    {
        // Any exception while reaching the ad manager during teardown is swallowed, so the
        // remaining unsubscriptions still run.
        try
        {
            AdVideoManager.Instance.OnAdRewarded -= CapNhatXuNguoiChoi;
        }
        catch (Exception)
        {

        }
        _enviroment.ChiaBaiHandler -= ChiaBai;
        _enviroment.ChoNguoiChoiHandler -= ChoNguoiChoi;
        _enviroment.NguoiChoiBatDauHandler -= NguoiChoiBatDau;
        _enviroment.ThayDoiXuHandler -= ThayDoiXu;
        _enviroment.DanhBaiHandler -= DanhBai;
        _enviroment.DoiLuotHandler -= DoiLuot;
        _enviroment.ChoQuaHandler -= ChoQua;
        _enviroment.KetThucHandler -= KetThucVanBai;
        _enviroment.ResetVongBaiHandler -= ResetVongBai;
        _enviroment.HetBaiTruyenThongHandler -= HetBaiTruyenThong;

        // The seat list is static and survives the reload, so CapNhatAvatar must be removed or
        // this destroyed instance would keep receiving changes.
        for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
        {
            _playerInfos[i].ChangeHandler -= CapNhatAvatar;
        }
    }
}
