namespace TienLen
{
    /// <summary>
    /// Quản lý lượt đánh: ai còn trong vòng, ai đã về (hết bài) hoặc bị cóng
    /// </summary>
    public class TurnManager
    {
        private int _soNguoiChoi;
        private int _luotHienTai;
        private int _nguoiVeSauCung = -1;
        private bool[] _trongVong;
        private bool[] _daVe;
        private bool[] _biCong;

        public bool NeedReset { get; private set; }

        public TurnManager(int soNguoiChoi, int nguoiChoiDauTien)
        {
            _soNguoiChoi = soNguoiChoi;
            _trongVong = new bool[soNguoiChoi];
            _daVe = new bool[soNguoiChoi];
            _biCong = new bool[soNguoiChoi];
            SetCountPlayerInRound(nguoiChoiDauTien);
        }

        /// <summary>
        /// Vòng mới bắt đầu với người chơi p, mọi người còn trong ván đều vào vòng
        /// </summary>
        public void SetCountPlayerInRound(int p)
        {
            _luotHienTai = p;
            ResetNewRound();
        }

        /// <summary>
        /// Mọi người còn trong ván vào lại vòng, người đang giữ lượt đi trước
        /// </summary>
        public void ResetNewRound()
        {
            for (int i = 0; i < _soNguoiChoi; i++)
            {
                _trongVong[i] = ConTrongVan(i);
            }
            NeedReset = false;
        }

        /// <summary>
        /// Người chơi p bỏ lượt, ra khỏi vòng này
        /// </summary>
        public void SetFalseRound(int p)
        {
            _trongVong[p] = false;
        }

        /// <summary>
        /// Người chơi p hết bài, ra khỏi ván
        /// </summary>
        public void SetHadWin(int p)
        {
            _daVe[p] = true;
            _trongVong[p] = false;
            _nguoiVeSauCung = p;
        }

        public bool GetHadWin(int p)
        {
            return _daVe[p];
        }

        /// <summary>
        /// Người chơi p bị cóng, ra khỏi ván
        /// </summary>
        public void SetCong(int p)
        {
            _biCong[p] = true;
            _trongVong[p] = false;
        }

        /// <summary>
        /// Sang người kế tiếp còn trong vòng; nếu không còn ai (người đánh cuối đã về) thì
        /// người kế tiếp còn trong ván sau người vừa về được đi vòng mới
        /// </summary>
        public void NextTurn()
        {
            int next = TimNguoiKeTiep(_luotHienTai, true);
            if (next == -1)
            {
                NeedReset = true;
                next = TimNguoiKeTiep(_nguoiVeSauCung, false);
            }
            if (next != -1)
            {
                _luotHienTai = next;
            }
        }

        public int GetCurrentTurn()
        {
            return _luotHienTai;
        }

        private bool ConTrongVan(int p)
        {
            return !_daVe[p] && !_biCong[p];
        }

        private int TimNguoiKeTiep(int tu, bool trongVong)
        {
            for (int i = 1; i <= _soNguoiChoi; i++)
            {
                int p = ((tu + i) % _soNguoiChoi + _soNguoiChoi) % _soNguoiChoi;
                if (trongVong ? _trongVong[p] : ConTrongVan(p))
                {
                    return p;
                }
            }
            return -1;
        }
    }
}
