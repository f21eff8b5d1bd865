using System;

/// <summary>
/// Thông tin người chơi ở một ghế: số xu, tên, avatar
/// </summary>
public class ThongTinNguoiChoi
{
    private long _soXu;

    public event EventHandler ChangeHandler;

    public ThongTinNguoiChoi(long soXu, string ten, int idAvt)
    {
        _soXu = soXu;
        Ten = ten;
        IdAvt = idAvt;
    }

    public long SoXu
    {
        get { return _soXu; }
    }

    public string Ten { get; set; }

    public int IdAvt { get; set; }

    public void ThemXu(long xu)
    {
        _soXu += xu;
        if (ChangeHandler != null)
        {
            ChangeHandler(this, EventArgs.Empty);
        }
    }
}
