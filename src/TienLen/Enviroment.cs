/*
 * Runs one card game for a fixed number of AI-controlled seats. Init resets the per-seat hand,
 * discard and ranking tables, ChiaBai deals 13 cards from a shuffled 52-card deck to each seat,
 * and the DanhBai coroutine then drives the turns. On each turn the seat's AI proposes a HitCard
 * against _lastCard: a valid play moves cards from the hand to the discard table and becomes the
 * new _lastCard, and anything else counts as a pass. TurnManager picks the next seat and signals
 * round resets, and at each reset and at game end KiemTraChatHang looks back through the play
 * history for a chop and settles xu between two seats. The game ends early when KiemTraAnTrang
 * finds an instant-win hand, or normally when GameRules.CheckKetThuc accepts the ranking table,
 * after which TinhXu settles xu for every seat.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using TienLen.NgonNgu;

namespace TienLen
{
    /// <summary>
    /// Lớp cơ bản của môi trường như Solo, Server, Client
    /// </summary>
    public class Enviroment
    {
        #region Variable

        protected VanBaiState _trangThaiVanBai;
        protected ThongSoVanBai _thongSoVanBai = null;

        /// <summary>
        /// Recreated by Init for each game from the seat count and the starting seat, and holds
        /// whose turn it is, who has dropped out of the round and who has finished.
        /// </summary>
        protected TurnManager _turnManager;
        /// <summary>
        /// Running totals added by KiemTraChatHang. Init does not reset them, so they accumulate
        /// across games on the same object.
        /// </summary>
        protected int _soHeoBiChat = 0;
        protected int _soHeoDenBiChat = 0;
        protected int _turnCount = 0;
        /// <summary>
        /// Seconds waited before each AI turn, and twice that after dealing. Each AI receives the
        /// value this field holds when the constructor runs.
        /// </summary>
        protected float _timeWaitToHit;
        protected float delayAI;
        /// <summary>
        /// The play to beat in the current round. It is null at the start of each game and after
        /// each round reset.
        /// </summary>
        protected HitCard _lastCard = null;

        protected TinhXu _tinhXu = null;

        /// <summary>
        /// Static, so the starting seat carries over to the next game and to new instances. A value
        /// of -1 means there is no previous winner, and Danh3Bich then finds the holder of the
        /// lowest card.
        /// </summary>
        protected static int _nguoiChoiDauTien = -1;

        public static bool ThanhDebug = Const.ThanhDebug;
        /// <summary>
        /// The current turn's play. On a pass NguoiChoiBoQua replaces it with an empty HitCard, so
        /// the AIs are notified of passes as well.
        /// </summary>
        protected HitCard hitCard;
        /// <summary>
        /// Incremented at each round reset and stamped on each play, so KiemTraChatHang only links
        /// plays from the same round. Init does not reset it.
        /// </summary>
        protected int _roundIndex = 0;
        protected EnviromentType _enviromentType = EnviromentType.Play;

        //Dữ liệu
        protected List<ThongTinNguoiChoi> _thongTinNguoiChoi = new List<ThongTinNguoiChoi>();
        /// <summary>
        /// All of these tables are keyed by seat index, from 0 to SoNguoiChoi - 1, which matches
        /// the index into _danhSachAI and _thongTinNguoiChoi.
        /// </summary>
        protected Dictionary<int, List<int>> _danhSachBaiBanDau = new Dictionary<int, List<int>>();
        protected readonly Dictionary<int, List<int>> _danhSachBaiHienTai = new Dictionary<int, List<int>>();
        protected Dictionary<int, List<int>> _danhSachBaiBiLoai = new Dictionary<int, List<int>>();
        /// <summary>
        /// Seat rank: 1, 2 and so on in finishing order; 4 means not yet finished; 5 means still
        /// holding 13 or more cards when someone finishes; 51 to 54 mark an instant-win hand; 6
        /// marks the other seats in an instant-win game.
        /// </summary>
        protected Dictionary<int, int> _danhSachXepHang = new Dictionary<int, int>();
        protected List<int> _thuTuHaBai = new List<int>();
        /// <summary>
        /// Every play and pass in order. Nothing in Init clears it, and KiemTraChatHang reads it
        /// from the newest entry back.
        /// </summary>
        protected List<HitCard> _danhSachBaiDaDanh = new List<HitCard>();
        /// <summary>
        /// The next finishing position to hand out. It starts at 1, so a value above 1 means
        /// somebody has finished.
        /// </summary>
        protected int _thuTuXepHang = 1;

        protected List<AITheHeMoi> _danhSachAI = new List<AITheHeMoi>();
        protected List<string> _aiTypes = new List<string>();

        protected KetThucType _kieuKetThuc = KetThucType.Null;
        /// <summary>
        /// Per-seat xu deltas from the latest settlement. KiemTraChatHang and TinhXu assign a new
        /// list rather than changing this one.
        /// </summary>
        protected List<long> soXuThayDoi = new List<long>();

        #endregion
        #region Get, Set
        /// <summary>
        /// Returns the internal list itself, not a copy.
        /// </summary>
        public List<int> ThuTuHaBai
        {
            get
            {
                return _thuTuHaBai;
            }
        }

        public Dictionary<int, List<int>> DanhSachBaiBiLoai
        {
            get
            {
                return _danhSachBaiBiLoai;
            }
        }

        public ThongSoVanBai GetThongSoVanBai
        {
            get
            {
                return _thongSoVanBai;
            }
        }

        public List<ThongTinNguoiChoi> GetThongTinNguoiChoi
        {
            get
            {
                return _thongTinNguoiChoi;
            }
        }

        public Dictionary<int, int> BangXepHang
        {
            get
            {
                return _danhSachXepHang;
            }
        }

        public List<long> SoXuThayDoi
        {
            get
            {
                // Because settlements replace the list, a reference taken earlier keeps the old
                // values.
                return soXuThayDoi;
            }
        }
        #endregion
        #region Constructor

        /// <summary>
        /// Khởi tạo.
        /// </summary>
        protected Enviroment()
        {
            // No players or AIs are created by this constructor.
            _thongSoVanBai = new ThongSoVanBai();
        }
        /// <summary>
        /// aitype needs at least SoNguoiChoi entries, one AI type per seat. AI i is bound to seat
        /// i, and the rest of the class relies on that pairing.
        /// </summary>
        protected Enviroment(ThongSoVanBai thongSo, List<ThongTinNguoiChoi> nc, List<string> aitype)
        {
            _thongSoVanBai = thongSo;
            _thongTinNguoiChoi = nc;
            _aiTypes = aitype;

            //Khởi tạo mỗi người chơi 1 AI
            for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
            {
                _danhSachAI.Add(AIFactory.SinhAI(i, _aiTypes[i], _timeWaitToHit, this, null));
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Bắt đầu chơi
        /// </summary>
        protected void BatDauVanBai()
        {
            //Thiết lập trạng thái bắt đầu ván
            _trangThaiVanBai = VanBaiState.BatDau;
            // Init must run first, because ChiaBai appends to the lists Init creates.
            Init();
            ChiaBai();
        }

        /// <summary>
        /// Khởi tạo lại dữ liệu trước khi bắt đầu
        /// </summary>
        protected void Init()
        {
            // Per-game reset only. _danhSachBaiDaDanh, _roundIndex and the chop totals are not
            // touched here.
            for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
            {
                this._danhSachBaiBanDau[i] = new List<int>();
                this._danhSachBaiHienTai[i] = new List<int>();
                this._danhSachBaiBiLoai[i] = new List<int>();
                // Rank 4 is the marker the end-of-game code in DanhBai looks for when it hands out
                // the remaining positions.
                this._danhSachXepHang[i] = 4; //Người chơi cóng
            }
            // The TurnManager receives the static starting seat, which is -1 when there is no
            // previous winner.
            this._turnManager = new TurnManager(_thongSoVanBai.SoNguoiChoi, _nguoiChoiDauTien);
            this._lastCard = null;
            this._thuTuXepHang = 1;

            this._kieuKetThuc = KetThucType.Null;

            this._tinhXu = new TinhXu(this._thongSoVanBai, this._thongTinNguoiChoi, this._danhSachXepHang, this._danhSachBaiHienTai);
        }

        /// <summary>
        /// Chia bài cho người chơi
        /// </summary>
        protected virtual void ChiaBai()
        {
            var deck = XaoBai();
            // Deals round-robin, 13 cards per seat. For example, with 4 seats deck index 5 goes to
            // seat 5 % 4 = 1, and all 52 cards are dealt.
            var soLaChia = _thongSoVanBai.SoNguoiChoi * 13;
            for (int index = 0; index < soLaChia; index++)
            {
                _danhSachBaiBanDau[index % _thongSoVanBai.SoNguoiChoi].Add(deck[index]);
                _danhSachBaiHienTai[index % _thongSoVanBai.SoNguoiChoi].Add(deck[index]);
            }

            //đưa bài cho AI đánh
            for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
            {
                // The AI gets its own copy, so later removals from _danhSachBaiHienTai do not
                // alter the list handed to the AI.
                var listBai = new List<int>(_danhSachBaiHienTai[i]);
                _danhSachAI[i].TaoVanBaiMoi(listBai);
            }
        }

        /// <summary>
        /// Random 1 bộ bài
        /// </summary>
        protected List<int> XaoBai()

        {

            // Cards are the ints 0 to 51. Elsewhere value / 4 groups cards of the same rank, and
            // the lowest value marks the opening card.
            var deck = new List<int>();
            for (int i = 0; i < 52; i++)
                deck.Add(i);

            // Swaps each position with a random position in the full range. Random.Range with int
            // arguments excludes 52, so randomPos is from 0 to 51.
            for (int i = 0; i < 52; i++)
            {

                var randomPos = UnityEngine.Random.Range(0, 52);
                var temp = deck[i];
                deck[i] = deck[randomPos];
                deck[randomPos] = temp;
            }
            return deck;
        }


        /// <summary>
        /// Bỏ 3 bích đầu tiên
        /// </summary>
        protected virtual void Danh3Bich()
        {
            // Only runs when there was no previous winner. Otherwise the starting seat given to
            // TurnManager in Init leads with a free choice.
            if (_nguoiChoiDauTien == -1)
            {
                TimNguoiChoiDauTien();
                ///Bắt đầu vòng đầu tiên với không có tôm thì người chơi đó lại tiếp tục đánh
                _turnManager.SetCountPlayerInRound(_nguoiChoiDauTien);
                // The opening seat's AI plays its smallest card or cards, which are checked
                // against the null _lastCard.
                var card = _danhSachAI[_nguoiChoiDauTien].DanhLaBaiNhoNhat();
                if (this.KiemTraBaiHopLe(card))
                {
                    card.SetPlayerHit(_nguoiChoiDauTien);
                    NguoiChoiDanhBai(card);
                }
                else
                {
                    Debug.LogError("Đánh bài không hợp lệ");
                }
                // The turn advances after the opening play whether or not it was accepted.
                _turnManager.NextTurn();
                _turnCount++;
            }
        }


        /// <summary>
        /// Hàm đánh bài theo lượt
        /// </summary>
        public virtual IEnumerator DanhBai()
        {
            BatDauVanBai();
            yield return new WaitForSeconds(_timeWaitToHit * 2);
            ///check an trang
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
                ///Chờ để AI suy nghĩ 
                yield return new WaitForSeconds(_timeWaitToHit);

                var currentTurn = _turnManager.GetCurrentTurn();
                if (ThanhDebug)
                {
                }

                // The AI decides against the current _lastCard. A null result means it passes.
                hitCard = _danhSachAI[currentTurn].SuyNghiDanh(_lastCard);

                if (hitCard == null)//Nếu tới AI mà ko đánh được
                {
                    this.NguoiChoiBoQua(currentTurn);
                }
                else
                {
                    hitCard.SetPlayerHit(currentTurn);
                    // The round index is stamped before validation, so the play carries the round
                    // it was made in.
                    hitCard.SetRoundIndex(_roundIndex);

                    if (KiemTraBaiHopLe(hitCard))
                    {
                        NguoiChoiDanhBai(hitCard);
                    }
                    else
                    {
                        NguoiChoiBoQua(currentTurn);
                    }
                }

                // Every AI, including the one that just played, is told about the play, or about
                // the empty pass marker.
                foreach (var ai in _danhSachAI)
                {
                    ai.PlayerDanhBai(hitCard);
                }

                // Checked only after at least one seat has finished. The rules see a copy of the
                // ranking table.
                if (this._thuTuXepHang > 1 && GameRules.CheckKetThuc(_thongSoVanBai.KieuChoi, new Dictionary<int, int>(_danhSachXepHang)))
                {
                    // In TruyenThong mode the seats still ranked 4 get the next positions in seat
                    // order. For example, with 4 seats, seat 2 first and seat 0 second
                    // (_thuTuXepHang = 3), seat 1 gets 3 and seat 3 gets 4. Seats ranked 5 keep 5.
                    if (_thongSoVanBai.KieuChoi == KieuChoi.TruyenThong
                        && this._thongSoVanBai.SoNguoiChoi > this._thuTuXepHang)
                    {
                        for (int i = 0; i < this._thongSoVanBai.SoNguoiChoi; i++)
                        {
                            if (this._danhSachXepHang[i] == 4)
                            {
                                this._danhSachXepHang[i] = this._thuTuXepHang++;
                            }
                        }
                    }
                    _kieuKetThuc = KetThucType.Thuong;
                    // The chop check runs before KetThucVanBai, so chop xu is applied before the
                    // final settlement.
                    KiemTraChatHang();
                    KetThucVanBai();
                    break;
                }
                _turnManager.NextTurn();
                // The round ends when TurnManager asks for a reset, or when the turn comes back to
                // the seat that made the last play because everyone else passed.
                if (_turnManager.NeedReset || _turnManager.GetCurrentTurn() == _lastCard.PlayerHit)
                {
                    _turnManager.ResetNewRound();
                    _lastCard = null;
                    // The chop check runs while _roundIndex still equals the round that just
                    // ended, which the same-round test in KiemTraChatHang needs.
                    KiemTraChatHang();
                    _roundIndex++;
                }
                hitCard = null;

                _turnCount++;
            }
        }

        /// <summary>
        /// Xử lý khi người chơi bỏ qua turn, hoặc không đánh được
        /// </summary>
        /// <param name="currentTurn"></param>
        protected virtual void NguoiChoiBoQua(int currentTurn)
        {
            // Drops the seat from the current round in TurnManager and records an empty play for
            // this turn.
            _turnManager.SetFalseRound(currentTurn);
            hitCard = new HitCard(-1, currentTurn, _roundIndex, null);//Hit rỗng
            _danhSachBaiDaDanh.Add(hitCard);
        }
        /// <summary>
        /// Does the same reset as the inline branch in DanhBai, but without the chop check.
        /// </summary>
        protected virtual void ResetNewRound()
        {
            _turnManager.ResetNewRound();
            _lastCard = null;
            _roundIndex++;
            if (ThanhDebug)
            {
            }
        }
        protected virtual bool KiemTraBaiHopLe(HitCard hitCard)
        {
            // There are two checks. A type of 0 from GameRules means the cards form no valid
            // combination; otherwise the play must beat _lastCard according to GameRules.SoSanh.
            // Each failure shows its own notice.
            var type = GameRules.KiemTraBaiHopLe(hitCard.ListCard);
            if (type != 0)
            {
                if (GameRules.SoSanh(hitCard, _lastCard))
                {
                    return true;
                }
                else
                {
                    NotiBoard.FadeText(NgonNguFactory.Instance.BiggerCard);
                    return false;
                }
            }
            else
            {
                NotiBoard.FadeText(NgonNguFactory.Instance.InvalidCard);
                return false;
            }
        }

        /// <summary>
        /// Người có lá bài mở đầu.
        /// </summary>
        protected virtual void TimNguoiChoiDauTien()
        {
            // Finds the seat holding the lowest card value. diem starts at 53, above any card, so
            // the first card seen always becomes the candidate, and each improvement is saved to
            // prefs.
            _nguoiChoiDauTien = 0;
            int diem = 53;
            foreach (var player in this._danhSachBaiHienTai.Keys)
            {
                foreach (var bai in this._danhSachBaiHienTai[player])
                {
                    if (bai < diem)
                    {
                        _nguoiChoiDauTien = player;
                        ZPlayerPrefs.SetInt("NguoiChoiDauTien", _nguoiChoiDauTien);
                        ZPlayerPrefs.Save();
                        diem = bai;
                    }
                }
            }
        }

        /// <summary>
        /// Xử lý khi người chơi đánh bài
        /// </summary>
        protected virtual void NguoiChoiDanhBai(HitCard hitCard)
        {
            // Moves each played card from the seat's hand into its discard list.
            foreach (var card in hitCard.ListCard)
            {
                _danhSachBaiHienTai[hitCard.PlayerHit].Remove(card);
                _danhSachBaiBiLoai[hitCard.PlayerHit].Add(card);
            }
            if (ThanhDebug)
            {
            }

            if (_danhSachBaiHienTai[hitCard.PlayerHit].Count <= 0)
            {
                // The first seat to empty its hand becomes the static starting seat for the next
                // game.
                if (this._thuTuXepHang == 1)
                {
                    _nguoiChoiDauTien = hitCard.PlayerHit;
                    ZPlayerPrefs.SetInt("NguoiChoiDauTien", _nguoiChoiDauTien);
                    ZPlayerPrefs.Save();
                }
                _turnManager.SetHadWin(hitCard.PlayerHit);
                this._danhSachXepHang[hitCard.PlayerHit] = this._thuTuXepHang++;
                ///Set trạng thái bắt hết vào vòng này
                for (int i = 0; i < _danhSachBaiHienTai.Count; i++)
                {
                    if (_danhSachBaiHienTai[i].Count >= 13)
                    {
                        _danhSachXepHang[i] = 5;
                        _turnManager.SetCong(i);
                    }
                }
                if (ThanhDebug)
                {
                }
            }

            _danhSachBaiDaDanh.Add(hitCard);
            // The AI receives the seat's full discard list, not only this play.
            _danhSachAI[hitCard.PlayerHit].RefreshDanhSachBai(_danhSachBaiBiLoai[hitCard.PlayerHit]);
            // The play becomes the card to beat even when it empties the player's hand.
            _lastCard = hitCard;
        }

        /// <summary>
        /// Sau khi kết thúc ván bài
        /// </summary>
        protected virtual void KetThucVanBai()
        {
            if (ThanhDebug)
            {
            }
            // Coins are settled before DuoiNguoiChoi runs.
            this.TinhXu();
            this.DuoiNguoiChoi();

        }

        protected bool KiemTraAnTrang()
        {
            bool coAnTrang = false;//Biến kiểm tra có ăn trắng hay không
            for (int i = 0; i < this._thongSoVanBai.SoNguoiChoi; i++)
            {
                var hands = new List<int>(_danhSachBaiHienTai[i]);
                var hits = QuetBai.Scan(hands);
                for (int j = 0; j < hits.Count; j++)
                {
                    // Each matching scanned combination sets the rank to 51, 52 or 53. A later
                    // match in the same hand overwrites an earlier one.
                    if (hits[j].Type == CardType.TU_QUY && hits[j].MaxCard == 51)
                    {
                        coAnTrang = true;
                        this._danhSachXepHang[i] = 51;
                    }
                    else if (hits[j].Type == 14)
                    {
                        coAnTrang = true;
                        this._danhSachXepHang[i] = 52;
                    }
                    else if (hits[j].Type == 17)
                    {
                        coAnTrang = true;
                        this._danhSachXepHang[i] = 53;
                    }
                }

                // Counts pairs of adjacent cards with the same rank (value / 4) in the sorted
                // hand, and skips both cards of a pair. For example, 0,1,4,5 gives a pair at k=0,
                // then the next check is at k=2. Six pairs among the first 13 cards gives rank 54.
                // This needs a hand of at least 13 cards.
                hands = new List<int>(_danhSachBaiHienTai[i]);
                hands.Sort();
                int count = 0;
                for (int k = 0; k < 12; k++)
                {
                    if (hands[k] / 4 == hands[k + 1] / 4)
                    {
                        count++;
                        k++;
                    }
                }
                if (count == 6)
                {
                    coAnTrang = true;
                    this._danhSachXepHang[i] = 54;
                }
                // This check is inside the seat loop. Once any seat has matched, coAnTrang stays
                // true, so the starting seat is reset to -1 again on each later seat.
                if (coAnTrang)
                {
                    _nguoiChoiDauTien = -1;
                    ZPlayerPrefs.SetInt("NguoiChoiDauTien", _nguoiChoiDauTien);
                    ZPlayerPrefs.Save();
                }
            }
            if (coAnTrang)
            {
                // Every seat without an instant-win rank (below 51) is ranked 6.
                for (int i = 0; i < this._thongSoVanBai.SoNguoiChoi; i++)
                {
                    if (this._danhSachXepHang[i] < 51)
                    {
                        this._danhSachXepHang[i] = 6;
                    }
                }
            }
            return coAnTrang;
        }

        /// <summary>
        /// chặt hàng
        /// </summary>
        /// <returns></returns>
        protected virtual bool KiemTraChatHang()
        {
            int nguoiChat = -1;
            int nguoiBiChat = -1;
            int heoBiChat = 0;
            int heoDenBiChat = 0;

            var listCard = new List<HitCard>();
            // Walks back from the newest entry and skips empty plays (passes). The first real play
            // decides the outcome: it must have type 15 or above or be TU_QUY, or the method
            // returns false.
            for (int i = this._danhSachBaiDaDanh.Count - 1; i > 0; i--)
            {
                if (this._danhSachBaiDaDanh[i] != null && this._danhSachBaiDaDanh[i].ListCard.Count > 0)
                {
                    if (this._danhSachBaiDaDanh[i].Type >= 15 || this._danhSachBaiDaDanh[i].Type == CardType.TU_QUY)
                    {
                        nguoiChat = this._danhSachBaiDaDanh[i].PlayerHit;
                        listCard.Add(_danhSachBaiDaDanh[i]);
                        // Collects the run of earlier plays that pass KiemTraHang, come from seats
                        // that have not finished, are beaten by play i and share its round. The
                        // first play that fails any of these stops the run.
                        for (int j = i - 1; j >= 0; j--)
                        {
                            if (this._danhSachBaiDaDanh[j] != null
                                && this._danhSachBaiDaDanh[j].ListCard.Count > 0)
                            {
                                if (GameRules.KiemTraHang(_danhSachBaiDaDanh[j])
                                    && !this._turnManager.GetHadWin(_danhSachBaiDaDanh[j].PlayerHit)
                                    && GameRules.SoSanh(_danhSachBaiDaDanh[i], _danhSachBaiDaDanh[j])
                                    && _danhSachBaiDaDanh[i].RoundIndex == _danhSachBaiDaDanh[j].RoundIndex)
                                {
                                    // The victim is the seat of the most recent chopped play,
                                    // which is the first one found when walking back.
                                    if (nguoiBiChat == -1)
                                    {
                                        nguoiBiChat = this._danhSachBaiDaDanh[j].PlayerHit;
                                    }
                                    listCard.Add(this._danhSachBaiDaDanh[j]);
                                    // Cards above 47 are counted only when the chopping seat is 0,
                                    // and those at 49 or below are also counted in heoDenBiChat.
                                    // For example, chopped cards 48 and 51 give heoBiChat 2 and
                                    // heoDenBiChat 1.
                                    if (nguoiChat == 0)
                                    {
                                        foreach (var hit in this._danhSachBaiDaDanh[j].ListCard)
                                        {
                                            if (hit > 47)
                                            {
                                                heoBiChat++;
                                                if (hit <= 49)
                                                {
                                                    heoDenBiChat++;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                        break;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // A chop counts only when the victim is another seat and at least one play was
            // collected besides the chop itself.
            if (nguoiBiChat != -1 && nguoiBiChat != nguoiChat && listCard.Count > 1)
            {
                _soHeoBiChat += heoBiChat;
                _soHeoDenBiChat += heoDenBiChat;
                // A fresh all-zero list, so only the chopper's and the victim's entries change.
                this.soXuThayDoi = new List<long>();
                for (int i = 0; i < _thongSoVanBai.SoNguoiChoi; i++)
                {
                    soXuThayDoi.Add(0);
                }

                // Removes the chopping play, so only the chopped plays are passed to
                // TinhXuHeoThoi.
                listCard.RemoveAt(0);


                var xu = _tinhXu.TinhXuHeoThoi(listCard, nguoiBiChat);

                // The two seats get the same amount with opposite signs.
                soXuThayDoi[nguoiBiChat] = xu;
                soXuThayDoi[nguoiChat] = -xu;

                _thongTinNguoiChoi[nguoiChat].ThemXu(this.soXuThayDoi[nguoiChat]);
                _thongTinNguoiChoi[nguoiBiChat].ThemXu(this.soXuThayDoi[nguoiBiChat]);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Tính xu khi ván bài kết thúc
        /// </summary>
        protected virtual void TinhXu()
        {
            // For any other end type the existing soXuThayDoi list is used as it is.
            switch (_kieuKetThuc)
            {
                case KetThucType.Thuong:

                    this.soXuThayDoi = _tinhXu.TinhXuFinish();
                    break;
                case KetThucType.AnTrang:
                    this.soXuThayDoi = _tinhXu.TinhXuAnTrang();
                    break;
            }
            // Adds each seat's delta. The list must have at least SoNguoiChoi entries.
            for (int i = 0; i < this._thongSoVanBai.SoNguoiChoi; i++)
            {
                _thongTinNguoiChoi[i].ThemXu(this.soXuThayDoi[i]);
            }
        }

        /// <summary>
        /// đuổi người chơi khi hết xu
        /// </summary>
        protected virtual void DuoiNguoiChoi()
        {
            for (int i = 0; i < this._thongSoVanBai.SoNguoiChoi; i++)
            {
            }
        }

        /// <summary>
        /// lấy danh sách bài có thể đánh
        /// </summary>
        protected List<int> GetDanhSachBaiCoTheDanh(int indexPlayer)
        {
            // Returns a copy, so the caller can change it without affecting the seat's hand.
            return new List<int>(this._danhSachBaiHienTai[indexPlayer]);
        }

        #endregion
    }
}
