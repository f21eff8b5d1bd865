/*
 * Carries event data for dealing and playing cards: each class takes a seat index and its card
 * data in its constructor and exposes them through get-only properties, checking neither for null.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ChiaBaiEventArgs : EventArgs
{
    private int _playerIndex;
    private List<int> _danhSachQuanBai;
    public ChiaBaiEventArgs(int p, List<int> d)
    {
        _playerIndex = p;
        // The caller's list itself is kept, so later changes to it show through DanhSachQuanBai.
        _danhSachQuanBai = d;
    }
    public int PlayerIndex
    {
        get { return _playerIndex; }
    }

    public List<int> DanhSachQuanBai
    {
        get { return _danhSachQuanBai; }
    }

}
public class NguoiChoiLaBaiEventArgs : EventArgs
{
    private int _playerIndex;
    private HitCard _laBai;
    public NguoiChoiLaBaiEventArgs(int p, HitCard l)
    {
        _playerIndex = p;
        _laBai = l;
    }
    public int PlayerIndex
    {
        get { return _playerIndex; }
    }

    public HitCard LaBai
    {
        get { return _laBai; }
    }

}
public class WaitForPlayerEventArgs : EventArgs
{
    private int _playerIndex;
    public WaitForPlayerEventArgs(int p)
    {
        _playerIndex = p;
    }
    public int PlayerIndex
    {
        get { return _playerIndex; }
    }

}
public class DoiLuotEventArgs : EventArgs
{
    private int _playerIndex;
    public DoiLuotEventArgs(int p)
    {
        _playerIndex = p;
    }
    public int PlayerIndex
    {
        get { return _playerIndex; }
    }

}
public class HetBaiTruyenThongEventArgs : EventArgs
{
    private Dictionary<int, int> _danhSachXepHang;
    public HetBaiTruyenThongEventArgs(Dictionary<int, int> d)
    {
        _danhSachXepHang = d;
    }
    public Dictionary<int, int> DanhSachXepHang
    {
        get { return _danhSachXepHang; }
    }

}
