/// <summary>
/// Danh sách kiểu sắp xếp bài
/// </summary>
[System.Serializable]
public enum LoaiSort
{
    /// <summary>
    /// A serialized enum is saved as its integer, so inserting or reordering members changes what
    /// existing data maps to.
    /// </summary>
    TangDan,
    Phom
}



/// <summary>
/// Danh sách trạng thái của ván
/// </summary>
[System.Serializable]
public enum MatchState
{
    /// <summary>
    /// These members take implicit values 0 to 5 in declaration order.
    /// </summary>
    ChiaBai,
    BatDauVan,
    ChoNguoiKhac,
    Danh,
    DanhXong,
    KetThuc,
}



/// <summary>
/// Danh sách huy hiệu
/// </summary>
[System.Serializable]
public enum MedalType
{
    /// <summary>
    /// Explicit values tie each medal to its number whatever the member order.
    /// </summary>
    ConBacHangBet = 0,
    ConBacHangBa = 1,
    ConBacHangNhi = 2,
    ConBacHangNhat = 3,
    BacDauBoiTinhHangNhi = 4,
    BacDauBoiTinhHangNhat = 5,
}
