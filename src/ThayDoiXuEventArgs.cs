/*
 * Carries coin changes to ThayDoiXuHandler, copying the list so later edits to the source stay
 * out.
 */
using System;
using System.Collections.Generic;

public class ThayDoiXuEventArgs : global::System.EventArgs
{

    private List<long> _soXuThayDoi;

    public ThayDoiXuEventArgs(List<long> s)
    {
        _soXuThayDoi = new List<long>(s);
    }

    public List<long> SoXuThayDoi
    {
        get
        {
            return _soXuThayDoi;
        }
    }
}
