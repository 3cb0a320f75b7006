// Runs the example's world for a test: a fresh data folder, the three scenes, input by frames.
using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;

public sealed class GameWorld : IDisposable
{
    public readonly string Dir;

    /// <summary>Starts the game; prepare may write a save file into the data folder first; dir reuses a data folder.</summary>
    public GameWorld(int seed = 1, bool debug = false, Action<SteamCloudPrefs> save = null, string dir = null)
    {
        Dir = dir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Dir);
        if (save != null)
        {
            var prefs = new SteamCloudPrefs();
            save(prefs);
            WriteSave(Dir, prefs);
        }
        Game.Out = TextWriter.Null;
        Game.Start(Dir, seed, debug);
    }

    /// <summary>Writes a save file as the game writes it.</summary>
    public static void WriteSave(string dir, SteamCloudPrefs prefs)
    {
        Application.persistentDataPath = dir;
        SaveLoadFile.Save(prefs);
    }

    public GameManager Gm => GameManager.instance;
    public CharacterMotor Player => GameManager.instance.playerCharacter;
    public Vector3 PlayerPos => Player.inputJointMotors[0].transform.position;

    public void Run(int frames, params string[] controls) => Game.Hold(frames, controls);

    /// <summary>Runs frames until the condition holds; false if it never does within max frames.</summary>
    public bool RunUntil(Func<bool> condition, int max, params string[] controls)
    {
        for (int i = 0; i < max; i++)
        {
            if (condition()) return true;
            Game.Hold(1, controls);
        }
        return condition();
    }

    /// <summary>Whether a printed line holds the text.</summary>
    public bool Saw(string text) => Game.Log.Any(l => l.Contains(text));

    /// <summary>In play: a save with the intro and the movement popup seen (edited further by save), E on the title, the camera's area-enter effect over.</summary>
    public static GameWorld PastIntro(int seed = 1, Action<SteamCloudPrefs> save = null)
    {
        var w = new GameWorld(seed, false, p => { p.playerSawIntro = "1"; p.playerSawMovementPopup = "1"; save?.Invoke(p); });
        w.PastTitle();
        return w;
    }

    /// <summary>Starts the game again on this data folder and continues its save past the title.</summary>
    public void Continue()
    {
        Game.Start(Dir, 1, false);
        PastTitle();
    }

    /// <summary>E on the title, then the camera's area-enter effect over.</summary>
    void PastTitle()
    {
        Run(100);
        Run(2, "E");
        Run(300);
    }

    public void Dispose()
    {
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
