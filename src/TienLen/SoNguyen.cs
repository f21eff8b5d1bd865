namespace TienLen
{
    public class SoNguyen
    {
        /// <summary>
        /// Mã loại bài như GameRules (sảnh n lá = n + 2) và các bước quét của AI Yen
        /// </summary>
        public enum CardTypes
        {
            SanhDai = 0,
            So = 1,
            DoiHaiHeo = 2,
            XamCo = 3,
            Single = 1,
            Double = 2,
            Triple = 3,
            KhapBonBich = 4,
            LiuLiuLiu = 5,
            Soanh = 6,
            Doanh = 7,
            Tu = 8,
            Cu = 9,
            Lang = 10,
            July = 11,
            Oc = 12,
            Xam = 13,
            Loc = 14,
            DoiThongBa = 15,
            DoiThongBon = 16
        }
    }
}
