/*
 * Enumerations shared by round logic: VanBaiState lists round stages in the order its comments
 * give, and the other enums tag the end kind, a player action, the play variant and the
 * environment.
 */
namespace TienLen
{
    public enum VanBaiState
    {
        None,           // Chưa bắt đàu
        BatDau,         // bắt đầu 1 ván mới
        ChonLuaBocAn,   // Màn hình bốc ăn
        SuyNghiDanh,    // Đang suy nghĩ tìm bài đánh.
        DangDanh,       // Đang đánh
        KetThuc         // Sau khi chọn chơi tiếp hay không đến được bbắt đầu ván mới
    }

    public enum KetThucType
    {
        Thuong,
        AnTrang,
        Null
    }
    public enum ActionHit
    {
        /// <summary>
        /// Null here is an ordinary member, not a null reference.
        /// </summary>
        Null,
        BaBich,
        BonThong,
        Danh,
        ChoQua,
        Wait,
    }
    public enum KieuChoi
    {
        TruyenThong,
        DemLa,
        NhatAnTat,
    }

    /// <summary>
    /// Moi truong
    /// </summary>
    public enum EnviromentType { TestAI, Play };
}
