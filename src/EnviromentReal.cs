/*
 * Runs a live game for the human at seat 0 against AI seats as a Unity coroutine, and reports each
 * step to listeners through events. DanhBai drives play: it starts the game, waits out the deal,
 * ends early if KiemTraAnTrang is true, makes the opening play through Danh3Bich, then loops turn
 * by turn until GameRules.CheckKetThuc reports the end. Seat 0's moves arrive from outside through
 * NguoiChoiHanhDong, which sets the shared hitCard and _hanhDongNguoiChoi that the loop waits on;
 * BatTatAuto hands seat 0 to its AI instead. Coin changes in soXuThayDoi reach the stored chip
 * total and ThayDoiXuHandler through ThayDoiXu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TienLen;
using System.Collections;

public class EnviromentReal : Enviroment
{
    public EnviromentReal()
    {
        // _nguoiChoiDauTien is static on Enviroment, so the stored NguoiChoiDauTien value read
        // here sets the opening seat for every environment; Danh3Bich treats -1 as a request to
        // search for it.
        _timeWaitToHit = (float)Const.ThoiGianChoAI;
        Enviroment._nguoiChoiDauTien = ZPlayerPrefs.GetInt("NguoiChoiDauTien");
        _enviromentType = EnviromentType.Play;
    }

    /// <summary>
    /// Applies the same settings as the parameterless constructor, after the base constructor has
    /// taken the game settings, players and AI type names.
    /// </summary>
    public EnviromentReal(ThongSoVanBai thongSo, List<ThongTinNguoiChoi> nc, List<string> aitype)
        : base(thongSo, nc, aitype)
    {
        Enviroment._nguoiChoiDauTien = ZPlayerPrefs.GetInt("NguoiChoiDauTien");
        _timeWaitToHit = (float)Const.ThoiGianChoAI;
        _enviromentType = EnviromentType.Play;
    }

    /// <summary>
    /// Meant to run as a Unity coroutine; it yields between steps so the UI can animate and the
    /// human can act. Each turn picks a card, validates it, tells every AI, checks for the end,
    /// then advances the turn and handles a round reset.
    /// </summary>
    public override IEnumerator DanhBai()
    {
        BatDauVanBai();

        // The deal wait grows with the player count, e.g. a ThoiGianChiaBai of 0.1 with 4 players
        // gives 0.1 × 4 × 15 = 6 seconds.
        yield return new WaitForSeconds((float)Const.ThoiGianChiaBai * _thongSoVanBai.SoNguoiChoi * 15f);
        // Clears any action made during the deal so the first seat-0 wait does not return at once.
        _hanhDongNguoiChoi = ActionHit.Null;
        yield return new WaitForSeconds(_timeWaitToHit);
        if (KiemTraAnTrang())
        {
            _kieuKetThuc = KetThucType.AnTrang;
            KetThucVanBai();
            yield break;
        }

        Danh3Bich();
        hitCard = null;
        while (true)
        {
            // Drawn between half and one and a half times _timeWaitToHit, e.g. 1 s gives 0.5 to
            // 1.5 s; once KetThucTruyenThong sets _timeWaitToHit to 0, this is 0 too.
            delayAI = UnityEngine.Random.Range(_timeWaitToHit / 2, _timeWaitToHit * 1.5f);

            int currentTurn = _turnManager.GetCurrentTurn();//số thứ tự người chơi
            //nếu là người chơi 0
            if (currentTurn == 0)
            {
                //wait for player hit
                yield return new WaitUntil(() => _hanhDongNguoiChoi != ActionHit.Null || _thayNguoiChoi0BangAI);
                // Resets the flag so the next seat-0 turn waits again; a played card is already in
                // hitCard from NguoiChoiHanhDong, and a pass leaves hitCard null.
                _hanhDongNguoiChoi = ActionHit.Null;
            }
            // With auto on, this branch also covers seat 0, and the AI's choice replaces whatever
            // hitCard held.
            if (currentTurn != 0 || _thayNguoiChoi0BangAI)
            {
                
                // Seat 0's AI plays its smallest card while _luotDanhDauTien is set; otherwise
                // turn 0 uses DanhLaBaiDauTien and later turns answer _lastCard.
                if (currentTurn == 0)
                {
                    // First time - decide who plays first
                    if (_luotDanhDauTien) 
                    {
                        hitCard = _danhSachAI[currentTurn].DanhLaBaiNhoNhat();
                    }
                    else
                    {
                        if (_turnCount == 0)
                        {
                            hitCard = _danhSachAI[currentTurn].DanhLaBaiDauTien();
                        }
                        else
                        {
                            hitCard = _danhSachAI[currentTurn].SuyNghiDanh(_lastCard);
                        }
                    }
                }
                else
                {
                    hitCard = _danhSachAI[currentTurn].SuyNghiDanh(_lastCard);
                }
                
                yield return new WaitForSeconds(delayAI);
            }

            // A null hitCard means a pass from either the human or the AI; a card that fails
            // KiemTraBaiHopLe is also turned into a pass rather than asked for again.
            if (hitCard == null)
            {
                NguoiChoiBoQua(currentTurn);
            }
            else
            {
                // The seat must be stamped first because the NguoiChoiDanhBai override finds the
                // hand through hitCard.PlayerHit.
                hitCard.SetPlayerHit(currentTurn);
                hitCard.SetRoundIndex(_roundIndex);
                if (KiemTraBaiHopLe(hitCard))//bài có hợp lệ không
                {
                    NguoiChoiDanhBai(hitCard);//đánh bài
                }
                else
                {
                    NguoiChoiBoQua(currentTurn);//bỏ qua
                }
            }

            // Every AI sees the same hitCard, including null on a pass and a card that failed
            // validation.
            foreach (var ai in _danhSachAI)
            {
                ai.PlayerDanhBai(hitCard);
            }

            // Passing a copy keeps anything CheckKetThuc does to the dictionary away from
            // _danhSachXepHang; the end is only checked once _thuTuXepHang is above 1.
            if (_thuTuXepHang > 1 && GameRules.CheckKetThuc(_thongSoVanBai.KieuChoi, new Dictionary<int, int>(_danhSachXepHang)))
            {
                // Every seat whose entry is 4 gets the next rank in seat order, e.g. _thuTuXepHang
                // 3 with seats 1 and 2 at 4 gives seat 1 rank 3 and seat 2 rank 4, leaving
                // _thuTuXepHang at 5.
                if (_thongSoVanBai.KieuChoi == KieuChoi.TruyenThong && _thongSoVanBai.SoNguoiChoi > _thuTuXepHang)
                {
                    for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
                    {
                        if (_danhSachXepHang[i] == 4)
                        {
                            _danhSachXepHang[i] = _thuTuXepHang++;
                        }
                    }
                }

                //wait end turn
                yield return new WaitForSeconds(delayAI);

                //chặt heo
                _kieuKetThuc = KetThucType.Thuong;
                // Under ThanhDebug the changes are pushed at once through ThayDoiXu, which also
                // adds seat 0's share to the stored chips; the ThoiGianChangeXu pause runs
                // whenever KiemTraChatHang is true.
                if (KiemTraChatHang())
                {
                    if (Enviroment.ThanhDebug)
                    {
                        ThayDoiXu(soXuThayDoi);
                    }
                    yield return new WaitForSeconds((float)Const.ThoiGianChangeXu);
                }
                // KetThucVanBai raises KetThucHandler, and the break ends the coroutine.
                KetThucVanBai();
                break;
            }
            _turnManager.NextTurn();
            // A round resets when the turn manager asks for it or the turn comes back to the seat
            // that made _lastCard, so _lastCard must be set by this point.
            if (_turnManager.NeedReset || _turnManager.GetCurrentTurn() == _lastCard.PlayerHit)
            {
                if (KiemTraChatHang())
                {
                    if (Enviroment.ThanhDebug)
                    {
                        ThayDoiXu(soXuThayDoi);
                    }
                }
                ResetNewRound();
                // For an AI seat DoiLuotHandler fires here and again after ResetVongBai; seat 0
                // gets only the later call.
                if (_turnManager.GetCurrentTurn() != 0)
                {
                    DoiLuotNguoiChoi(_turnManager.GetCurrentTurn());
                }
                yield return new WaitForSeconds(_timeWaitToHit);
                ResetVongBai();
            }
            DoiLuotNguoiChoi(_turnManager.GetCurrentTurn());
            // Cleared so that a seat-0 pass on the next turn stays null.
            hitCard = null;
            _turnCount++;
            // Pausing is checked only between turns, so a turn already under way finishes first.
            yield return new WaitUntil(() => _pausing == false);
        }
    }

    /// <summary>
    /// Every pass, including an invalid play turned into one, raises ChoQuaHandler after the base
    /// has handled it.
    /// </summary>
    protected override void NguoiChoiBoQua(int currentTurn)
    {
        base.NguoiChoiBoQua(currentTurn);
        ChoQua(currentTurn);
    }

    /// <summary>
    /// With _nguoiChoiDauTien -1 the opening seat is searched for and _luotDanhDauTien is set;
    /// otherwise the stored seat is announced through NguoiChoiBatDau. If an AI seat opens, its
    /// smallest card is played at once and the turn moves on, so DanhBai's loop starts at the next
    /// seat; if seat 0 opens, the loop waits for it.
    /// </summary>
    protected override void Danh3Bich()
    {
        if (TienLen.Enviroment._nguoiChoiDauTien == -1)
        {
            TimNguoiChoiDauTien();
            _turnManager.SetCountPlayerInRound(TienLen.Enviroment._nguoiChoiDauTien);
            _luotDanhDauTien = true;
            if (Enviroment._nguoiChoiDauTien != 0)
            {
                // Here SetPlayerHit runs only after validation; an invalid card is logged and not
                // played, and the turn advances either way.
                var h = _danhSachAI[Enviroment._nguoiChoiDauTien].DanhLaBaiNhoNhat();
                if (KiemTraBaiHopLe(h))
                {
                    h.SetPlayerHit(Enviroment._nguoiChoiDauTien);
                    NguoiChoiDanhBai(h);
                }
                else
                {
                    Debug.LogError("Đánh bài không hợp lệ");
                }
                _turnManager.NextTurn();
                DoiLuotNguoiChoi(_turnManager.GetCurrentTurn());
                _turnCount++;
            }
            else
            {
                NguoiChoiBatDau(0);
            }
        }
        else
        {
            _turnManager.SetCountPlayerInRound(Enviroment._nguoiChoiDauTien);
            NguoiChoiBatDau(Enviroment._nguoiChoiDauTien);
            // This branch leaves _luotDanhDauTien as it was, and since the field is static its
            // value carries over from earlier games.
            if (Enviroment._nguoiChoiDauTien != 0)
            {
                var h = _danhSachAI[Enviroment._nguoiChoiDauTien].DanhLaBaiNhoNhat();
                if (KiemTraBaiHopLe(h))
                {
                    h.SetPlayerHit(Enviroment._nguoiChoiDauTien);
                    NguoiChoiDanhBai(h);
                }
                else
                {
                    Debug.LogError("Đánh bài không hợp lệ");
                }
                _turnManager.NextTurn();
                DoiLuotNguoiChoi(_turnManager.GetCurrentTurn());
                _turnCount++;
            }
        }
    }

    /// <summary>
    /// Clearing _luotDanhDauTien after any play means seat 0's auto AI plays its smallest card only
    /// before the first play. An emptied hand in TruyenThong mode raises HetBaiTruyenThongHandler
    /// with the live ranking dictionary before DanhBaiHandler fires.
    /// </summary>
    protected override void NguoiChoiDanhBai(HitCard hitCard)
    {
        base.NguoiChoiDanhBai(hitCard);
        _luotDanhDauTien = false;
        if (_danhSachBaiHienTai[hitCard.PlayerHit].Count <= 0 && _thongSoVanBai.KieuChoi == KieuChoi.TruyenThong)
        {
            HetBaiTruyenThong(_danhSachXepHang);
        }
        NguoiChoiDanhBaiHandler(hitCard);
    }

    protected override void ChiaBai()
    {
        base.ChiaBai();

        // Each seat's hand goes to ChiaBaiHandler as an unsorted copy, last seat down to seat 0,
        // and is sorted in place only afterwards; KiemTraLaBaiNhoNhat relies on that ascending
        // order.
        for (int i = _thongSoVanBai.SoNguoiChoi - 1; i >= 0; i--)
        {
            
            ChiaChoPlayer(i, new List<int>(_danhSachBaiHienTai[i]));
            _danhSachBaiHienTai[i].Sort();
        }

        QuetBai.ScanAll(_danhSachBaiHienTai[0]);
    }

    protected override void KetThucVanBai()
    {
        base.KetThucVanBai();
        // KetThucHandler receives the live soXuThayDoi list and _danhSachXepHang, not copies.
        KetThucVanBai(_kieuKetThuc, soXuThayDoi, _danhSachXepHang);
    }

    protected override void TinhXu()
    {
        base.TinhXu();
        // Seat 0's balance is set from the stored chip total in UpdateXuNguoiChoi whenever
        // ThayDoiXu runs; here its entry is passed negated to ThemXu after the base calculation.
        _thongTinNguoiChoi[0].ThemXu(-soXuThayDoi[0]);
    }

    #region Method

    /// <summary>
    /// Adds s[0] to the stored chipPlayer total, saves it, then passes ThemXu the gap between that
    /// total and SoXu: stored 1000, s[0] -200 and SoXu 950 give stored 800 and a gap of -150. Each
    /// call adds s[0] again, and GameManager is told only once _kieuKetThuc is set.
    /// </summary>
    private void UpdateXuNguoiChoi(List<long> s)
    {
        if (_kieuKetThuc != KetThucType.Null)
        {
            GameManager.Instance.FinishMatch(_danhSachXepHang[0], _soHeoBiChat, _soHeoDenBiChat);
        }
        ZPlayerPrefs.SetLong("chipPlayer", ZPlayerPrefs.GetLong("chipPlayer") + s[0]);
        ZPlayerPrefs.Save();
        _thongTinNguoiChoi[0].ThemXu((ZPlayerPrefs.GetLong("chipPlayer") - _thongTinNguoiChoi[0].SoXu));
    }

    public void MienThuaXu()
    {
        // Zeroing seat 0's entry first makes this push leave the stored chips unchanged; other
        // seats' entries pass through as they are.
        soXuThayDoi[0] = 0;
        ThayDoiXu(soXuThayDoi);
    }

    public void NhanDoiXu()
    {
        // Doubles seat 0's entry in place, e.g. -200 becomes -400, which ThayDoiXu then adds to
        // the stored chips; another call doubles it again.
        soXuThayDoi[0] *= 2;
        ThayDoiXu(soXuThayDoi);
    }

    public void UpdateXu()
    {
        ThayDoiXu(soXuThayDoi);
    }
    
    public void PauseToggle(bool b)
    {
        _pausing = b;
    }

    public HitCard LastCard
    {
        get
        {
            return _lastCard;
        }
    }

    public bool LuotDanhDauTien
    {
        get
        {
            return _luotDanhDauTien;
        }
    }

    public bool KiemTraLaBaiNhoNhat(int laBai)
    {
        // Index 0 holds the lowest value because ChiaBai sorts seat 0's hand ascending; an empty
        // hand throws ArgumentOutOfRangeException.
        return laBai == _danhSachBaiHienTai[0][0];
    }

    public int GetSoBaiDaDanh(int indexP)
    {
        // Counts the cards still in that seat's current hand list.
        return _danhSachBaiHienTai[indexP].Count;
    }

    public List<int> GetDsBaiHienTai(int indexP)
    {
        // A copy, so callers cannot change the hand.
        return new List<int>(_danhSachBaiHienTai[indexP]);
    }

    #endregion Method

    #region event
    /// <summary>
    /// Static, so it is shared by every EnviromentReal and kept between games; only Danh3Bich's
    /// search branch sets it and NguoiChoiDanhBai clears it.
    /// </summary>
    private static bool _luotDanhDauTien = true;
    /// <summary>
    /// Read only at the end of each DanhBai turn.
    /// </summary>
    private bool _pausing = false;
    
    /// <summary>
    /// Null becomes a pass; a card goes into the shared hitCard. Either case sets
    /// _hanhDongNguoiChoi, which releases DanhBai's seat-0 wait.
    /// </summary>
    public void NguoiChoiHanhDong(HitCard h)
    {
        if (h == null)
            _hanhDongNguoiChoi = ActionHit.ChoQua;
        else
        {
            hitCard = h; 
            _hanhDongNguoiChoi = ActionHit.Danh;
        }
    }

    private bool _thayNguoiChoi0BangAI = false;
    /// <summary>
    /// While true, DanhBai stops waiting on seat 0 and lets _danhSachAI[0] choose its moves.
    /// </summary>
    public void BatTatAuto(bool b)
    {
        _thayNguoiChoi0BangAI = b;
    }

    public void KetThucTruyenThong()
    {
        // delayAI is recomputed from _timeWaitToHit each turn, so zeroing both removes AI pauses
        // for the rest of the game.
        delayAI = _timeWaitToHit = 0;
    }

    public void TuaTruyenThong()
    {
        // A WaitForSeconds already running keeps its old length; the new value applies from the
        // next wait.
        delayAI = _timeWaitToHit = (float)Const.ThoiGianTuaAI;
    }

    private ActionHit _hanhDongNguoiChoi = ActionHit.Null;
    #endregion event
    #region Event
    public delegate void ChiaBaiEventHandler(object sender, System.EventArgs e);
    public event ChiaBaiEventHandler ChiaBaiHandler;
    private void ChiaChoPlayer(int p, List<int> d)
    {
        if (ChiaBaiHandler != null)
        {
            // ChiaBai passes a copy of the hand, so handlers cannot change the dealt list.
            ChiaBaiEventArgs e = new ChiaBaiEventArgs(p, d);
            ChiaBaiHandler(this, e);
        }
    }

    public delegate void ThayDoiXuEventHandler(object sender, System.EventArgs e);
    public event ThayDoiXuEventHandler ThayDoiXuHandler;
    private void ThayDoiXu(List<long> s)
    {
        // The stored chips change before the event fires, so handlers see the new balance.
        UpdateXuNguoiChoi(s);
        if (ThayDoiXuHandler != null)
        {
            ThayDoiXuEventArgs e = new ThayDoiXuEventArgs(s);
            ThayDoiXuHandler(this, e);
        }
    }

    public delegate void DanhBaiEventHandler(object sender, System.EventArgs e);
    public event DanhBaiEventHandler DanhBaiHandler;
    private int _quanBaiNguoiChoiDanh = int.MinValue;
    private void NguoiChoiDanhBaiHandler(HitCard h)
    {
        if (DanhBaiHandler != null)
        {
            NguoiChoiLaBaiEventArgs e = new NguoiChoiLaBaiEventArgs(h.PlayerHit, h);
            DanhBaiHandler(this, e);
        }
    }

    public delegate void DoiLuotEventHandler(object sender, System.EventArgs e);
    public event DoiLuotEventHandler DoiLuotHandler;
    private void DoiLuotNguoiChoi(int p)
    {
        if (DoiLuotHandler != null)
        {
            DoiLuotEventArgs e = new DoiLuotEventArgs(p);
            DoiLuotHandler(this, e);
        }
    }

    public delegate void ChoQuaEventHandler(object sender, System.EventArgs e);
    public event ChoQuaEventHandler ChoQuaHandler;

    private void ChoQua(int p)
    {
        if (ChoQuaHandler != null)
        {
            // Reuses DoiLuotEventArgs to carry the seat that passed.
            DoiLuotEventArgs e = new DoiLuotEventArgs(p);
            ChoQuaHandler(this, e);
        }
    }

    public delegate void KetThucEventHandler(object sender, System.EventArgs e);
    public event KetThucEventHandler KetThucHandler;
    private void KetThucVanBai(KetThucType k, List<long> l, Dictionary<int, int> d)
    {
        if (KetThucHandler != null)
        {
            KetThucVanEventArgs e = new KetThucVanEventArgs(k, l, d);
            KetThucHandler(this, e);
        }
    }

    public delegate void HetBaiTruyenThongEventHandler(object sender, System.EventArgs e);
    public event HetBaiTruyenThongEventHandler HetBaiTruyenThongHandler;
    private void HetBaiTruyenThong(Dictionary<int, int> d)
    {
        if (HetBaiTruyenThongHandler != null)
        {
            HetBaiTruyenThongEventArgs e = new HetBaiTruyenThongEventArgs(d);
            HetBaiTruyenThongHandler(this, e);
        }
    }

    public delegate void ChoNguoiChoiEventHandler(object sender, System.EventArgs e);
    public event ChoNguoiChoiEventHandler ChoNguoiChoiHandler;
    private void ChoNguoiChoi(int p)
    {
        if (ChoNguoiChoiHandler != null)
        {
            WaitForPlayerEventArgs e = new WaitForPlayerEventArgs(p);
            ChoNguoiChoiHandler(this, e);
        }
    }

    public delegate void NguoiChoiBatDauEventHandler(object sender, System.EventArgs e);
    public event NguoiChoiBatDauEventHandler NguoiChoiBatDauHandler;
    private void NguoiChoiBatDau(int p)
    {
        if (NguoiChoiBatDauHandler != null)
        {
            WaitForPlayerEventArgs e = new WaitForPlayerEventArgs(p);
            NguoiChoiBatDauHandler(this, e);
        }
    }

    public delegate void DuoiNguoiChoiEventHandler(object sender, System.EventArgs e);
    public event DuoiNguoiChoiEventHandler DuoiNguoiChoiHandler;
    private void DuoiNguoiChoi(int p)
    {
        if (DuoiNguoiChoiHandler != null)
        {
            WaitForPlayerEventArgs e = new WaitForPlayerEventArgs(p);
            DuoiNguoiChoiHandler(this, e);
        }
    }

    public delegate void ResetVongBaiEventHandler(object sender, System.EventArgs e);
    public event ResetVongBaiEventHandler ResetVongBaiHandler;
    private void ResetVongBai()
    {
        if (ResetVongBaiHandler != null)
        {
            // Raised with null sender and null args, so handlers can read neither.
            ResetVongBaiHandler(null, null);
        }
    }

    #endregion Event
}
