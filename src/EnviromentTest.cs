/*
 * Sets up an AI-only environment with no wait between plays, exposing soXuThayDoi through a
 * read-only wrapper that reflects later changes to the list.
 */
using System.Collections.Generic;
using TienLen;

public class EnviromentTest : Enviroment
{
    public EnviromentTest()
    {
        _timeWaitToHit = 0;
        _enviromentType = EnviromentType.TestAI;
    }

    public EnviromentTest(ThongSoVanBai t, List<ThongTinNguoiChoi> nc, List<string> types)
        : base(t, nc, types)
    {
        _timeWaitToHit = 0;
        _enviromentType = EnviromentType.TestAI;
    }

    public IList<long> SoXuThayDoi
    {
        get { return soXuThayDoi.AsReadOnly(); }
    }
}
