using System;
using System.Collections.Generic;
using System.Reflection;
using TienLen;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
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
        // GameManager keeps the progress in a static instance: a new one reads the fresh data folder, as a new process would.
        typeof(GameManager).GetField("sInstance", BindingFlags.NonPublic | BindingFlags.Static)
            .SetValue(null, Activator.CreateInstance(typeof(GameManager), true));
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

    // What was printed while the action ran.
    public static List<string> Capture(Action action)
    {
        var lines = new List<string>();
        Engine.Printed += lines.Add;
        try { action(); }
        finally { Engine.Printed -= lines.Add; }
        return lines;
    }

    public static List<string> Typed(params string[] lines) => Capture(() => Type(lines));

    public static string Text(string path) => Host.FindPath(path).GetComponent<Text>().text;
}
