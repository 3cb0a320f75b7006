using System;
using System.IO;
using Steamworks;
using UnityEngine;

/// <summary>A fresh engine per test: its own data folder, seeded Random, Steam off. Test classes derive from it.</summary>
public abstract class TestWorld : IDisposable
{
    protected readonly string Dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected TestWorld() => Restart();

    /// <summary>A new engine run on the same data folder, as when the game is started again.</summary>
    protected void Restart()
    {
        Host.Reset();
        PlayerPrefs.Reset();
        Application.persistentDataPath = Dir;
        UnityEngine.Random.InitState(1);
        SteamManager.ClientRunning = false;
        SteamUserStats.Reset();
    }

    protected static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Host.Frame();
    }

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(Dir)) Directory.Delete(Dir, true);
    }
}
