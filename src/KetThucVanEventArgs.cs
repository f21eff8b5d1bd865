/*
 * Carries a finished game to KetThucHandler: the end type, per-seat coin changes and the ranking
 * dictionary, stored as given without copying, so later changes show through.
 */
using System;
using System.Collections.Generic;
using TienLen;


public class KetThucVanEventArgs : System.EventArgs
{

	private KetThucType _kieuKetThuc;
	private List<long> _soXuThayDoi;
	private Dictionary<int, int> _danhSachXepHang;

	public KetThucVanEventArgs(KetThucType k, List<long> s, Dictionary<int, int> d)
	{
		_kieuKetThuc = k;
		_soXuThayDoi = s;
		_danhSachXepHang = d;
	}

	public KetThucType KieuKetThuc
	{
		get
		{
			return _kieuKetThuc;
		}
	}
	public List<long> SoXuThayDoi
	{
		get
		{
			return _soXuThayDoi;
		}
	}
	public Dictionary<int, int> DanhSachXepHang
	{
		get
		{
			return _danhSachXepHang;
		}
	}
}
