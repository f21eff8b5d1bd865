// Builds scene "Test" in code: one object with the AI tournament (Test), its inspector fields set; results go to the log.
using TienLen;
using static Scenes;

public static class TestScene
{
    public static void Build()
    {
        var test = Obj("Test").AddComponent<Test>();
        test.kieuChoi = KieuChoi.TruyenThong;
        test.kieuThiDau = Test.KieuThiDau.Random;
        test.SoVan_AllRandom = 100;
        test.SoVan_DinhDanh = 100;
    }
}
