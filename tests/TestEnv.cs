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
}
