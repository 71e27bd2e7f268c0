using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh scene, built by the example as the program builds it, with
/// cleared prefs in a save folder of its own and a seeded Random.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string save = Path.Combine(Path.GetTempPath(), "blob-tests", Guid.NewGuid().ToString("N"));
    protected readonly List<string> logs = new List<string>();

    protected SceneTest()
    {
        Application.logMessageReceived = (message, stackTrace, type) => logs.Add(message);
        UnityEngine.Purchasing.UnityPurchasing.Reset();
        iCloudManager.Reset();
        MobileNativeRateUs.Reset();
        Build();
    }

    /// <summary>Builds the scene again on the same save folder, as a new launch does.</summary>
    protected void Build(bool online = true)
    {
        UnityEngine.Random.InitState(7);
        Scene.Build(save, online);
    }

    protected static string Run(string line) { return Commands.Execute(line); }
    protected static string Show(string path) { return Commands.Execute("show " + path); }
    protected static GameManager Game { get { return GameManager.instance; } }

    public void Dispose()
    {
        Engine.step = 1f / 60f;
        Application.logMessageReceived = null;
        if (Directory.Exists(save)) Directory.Delete(save, true);
    }
}
