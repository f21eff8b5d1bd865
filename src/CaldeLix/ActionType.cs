/*
 * Thirteen values with no explicit numbers, so KinhNgac is 0 and VoDoi is 12.
 */
namespace CaldeLix
{
    public enum ActionType
    {
        KinhNgac,
        BaBichDanhTruoc,
        NhatDanhTruoc,
        ChoQua,
        AnTrang,
        NanQua,
        ChatBaiDe,
        ThoiHang,
        ChatHang,
        ChatHangDe,
        DotCong,
        TaoCoHang,
        VoDoi
    }
}
