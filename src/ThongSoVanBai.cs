/*
 * Holds one game's settings, fixed at construction and readable only through getters; the
 * parameterless constructor gives 4 players, a bet of 10, level 0 and KieuChoi.TruyenThong.
 */
using TienLen;

/// <summary>
/// Thông số ván bài: số người chơi, tiền cược, level, kiểu chơi
/// </summary>
public class ThongSoVanBai
{
    private int _soNguoiChoi;
    private long _soTienCuoc;
    private int _level;
    private KieuChoi _kieuChoi;

    public ThongSoVanBai() : this(4, 10, 0, KieuChoi.TruyenThong)
    {
    }

    /// <summary>
    /// No argument is checked: zero or negative values are stored as given.
    /// </summary>
    public ThongSoVanBai(int soNguoiChoi, long soTienCuoc, int level, KieuChoi kieuChoi)
    {
        _soNguoiChoi = soNguoiChoi;
        _soTienCuoc = soTienCuoc;
        _level = level;
        _kieuChoi = kieuChoi;
    }

    public int SoNguoiChoi
    {
        get { return _soNguoiChoi; }
    }

    public long SoTienCuoc
    {
        get { return _soTienCuoc; }
    }

    public int Level
    {
        get { return _level; }
    }

    public KieuChoi KieuChoi
    {
        get { return _kieuChoi; }
    }
}
