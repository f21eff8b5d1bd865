using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the engine stand-in afresh on its own temporary data folder.
public static class TestEnv
{
    public static string Fresh(int seed = 1)
    {
        string data = Path.Combine(Path.GetTempPath(), "tienlen-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        Engine.DataFolder = data;
        Engine.Seed = seed;
        Engine.Echo = false;
        Engine.Reset();
        return data;
    }

    // Types each line as a player would (the example's commands).
    public static void Type(params string[] lines)
    {
        foreach (var line in lines) Host.Execute(line);
    }

    // Starts the menu on a fresh data folder and goes through the first-run screens: language, name, avatar, gift.
    public static string FirstRun(string name = "Tester", int seed = 1)
    {
        string data = Fresh(seed);
        Host.Start();
        Type("tap Canvas/PopupLanguage/ButtonVietNam", "tap Canvas/PopupLanguage/ButtonNext",
            "set Canvas/PopupName/InputName " + name, "tap Canvas/PopupName/ButtonNext",
            "tap Canvas/PopupAvatar/Content/AvatarElement(Clone)[3]", "tap Canvas/PopupAvatar/ButtonStart",
            "tap CanvasNoti/BoardNoti(Clone)/ButtonOk");
        return data;
    }
}
