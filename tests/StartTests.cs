/*
 * Starts fresh or saved GameWorlds, presses keys or pad controls frame by frame, and checks the
 * log, GameManager flags, SetupManager values and the save file. The screen is read back through
 * Shown, which takes the text after a label in the newest log entry that carries it. Tests cover
 * the title, the new-game wipe, the intro with and without skipping, the movement popup, the
 * pause, weapons and settings menus, quitting, the gamepad and the debug keys. Some quit and start
 * again from the same folder to check what was saved.
 */
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>The start through the example's scenes: title, intro, popups, the pause menu, quit, the pad and the debug keys.</summary>
public class StartTests
{
    /// <summary>
    /// The five intro lines in the order they are typed, compared with the log.
    /// </summary>
    static readonly string[] IntroLines = { "alright!", "don't worry!", "i'm going to..", "find you a cure!", "thank you!" };

    static void Press(GameWorld w, string control, int after = 10)
    {
        // Held for two frames, then the world runs idle so the result settles.
        w.Run(2, control);
        w.Run(after);
    }

    /// <summary>What the screen shows now under the label, as the last printed line has it.</summary>
    static string Shown(string label)
    {
        // Matches " label: " inside an entry, or an entry ending with " label:", which is an empty
        // screen.
        string line = Game.Log.LastOrDefault(l => l.Contains(" " + label + ": ") || l.EndsWith(" " + label + ":"));
        // Takes the text after the first "label:" and trims it. For example, "... credit: abc"
        // gives "abc" and "... credit:" gives "". With no entry, the result is "".
        return line == null ? "" : line.Substring(line.IndexOf(label + ":") + label.Length + 1).Trim();
    }

    static SteamCloudPrefs SaveFile() => JsonUtility.FromJson<SteamCloudPrefs>(File.ReadAllText(Game.SaveFileName));

    [Fact]
    public void TitleAfter90FramesPromptsCreditAlternatesAndEStarts()
    {
        using var w = new GameWorld();
        // Up to frame 90 the title text is still empty; by frame 95 it shows.
        w.Run(90);
        Assert.Equal("", w.Gm.titleText0.text);
        w.Run(5);
        Assert.NotEqual("", w.Gm.titleText0.text);
        Assert.True(w.RunUntil(() => w.Saw("PRESS [E] TO START"), 200));
        // The credit line alternates between two texts, and both must appear.
        Assert.True(w.RunUntil(() => Shown("credit") == "maple studio", 300));
        Assert.True(w.Saw("credit: a game by | sam placeholder"));

        // E leaves the title, clears the title and the credit, and starts the intro.
        Press(w, "E");
        Assert.False(w.Gm.playerInTitle);
        Assert.Equal("", Shown("title"));
        Assert.Equal("", Shown("credit"));
        Assert.True(w.Gm.playerInIntro);
    }

    [Theory, InlineData("F"), InlineData("Space")]
    public void TitleWithSaveStartsNewGameAndWipesIt(string key)
    {
        // The save has seen the intro, holds 7 green leaves and stands in area 1.
        using var w = new GameWorld(save: p => { p.playerSawIntro = "1"; p.playerGreenLeafCount = "7"; p.playerAreaIndex = "1"; });
        Assert.True(w.RunUntil(() => w.Saw("PRESS [F] TO START NEW GAME"), 250));
        Assert.True(w.Saw("PRESS [E] TO CONTINUE"));

        // F and Space both start a new game.
        Press(w, key, 5);
        // A second "scene Main" entry shows the reload. Everything below comes back to defaults.
        Assert.Equal(2, Game.Log.Count(l => l.EndsWith(" scene Main")));
        Assert.False(SetupManager.instance.loadedSaveFile);
        Assert.False(SetupManager.instance.playerSawIntro);
        Assert.Equal(0, SetupManager.instance.playerGreenLeafCount);
        Assert.Equal(0, w.Gm.curPlayerArea.myIndex);
        Assert.False(w.Gm.playerInTitle);
        // The wiped save replays the intro.
        Assert.True(w.RunUntil(() => w.Saw("npc Player IntroText: alright!"), 400));
    }

    [Fact]
    public void IntroTypesFiveLinesWithoutSkipAndSavesItWasSeen()
    {
        using var w = new GameWorld();
        w.Run(100);
        // 145 frames after E, no monologue has started yet.
        Press(w, "E", 145);
        Assert.False(w.Gm.playerInMonologue);
        Assert.True(w.RunUntil(() => w.Saw("alright!"), 100));
        // While skipping is not allowed, E neither moves to the next line nor shows a skip prompt.
        Press(w, "E", 20);
        Assert.False(w.Saw("don't worry!"));
        Assert.False(w.Saw("E - SKIP"));

        Assert.True(w.RunUntil(() => !w.Gm.playerInIntro, 1200));
        // Keeps the intro entries that hold text, since an entry ending in ": " is a cleared line,
        // and takes the text after the first ": ".
        var typed = Game.Log.Where(l => l.Contains("npc Player IntroText: ") && !l.EndsWith(": ")).Select(l => l.Substring(l.IndexOf(": ") + 2)).ToArray();
        // All five lines, in order, with none skipped or repeated.
        Assert.Equal(IntroLines, typed);
        Assert.Equal("1", SaveFile().playerSawIntro);
    }

    [Fact]
    public void IntroSkipsLineByLineOnceAllowed()
    {
        using var w = new GameWorld();
        w.Run(100);
        SetupManager.instance.canSkipIntro = true; // the game sets it when the player dies
        Press(w, "E");
        Assert.True(w.RunUntil(() => w.Saw("E - SKIP"), 200));
        int start = Game.Frame;
        // Each E press takes 5 frames, and at most 40 presses are tried, 200 frames in all.
        for (int i = 0; i < 40 && w.Gm.playerInIntro; i++) Press(w, "E", 3);
        Assert.False(w.Gm.playerInIntro);
        Assert.InRange(Game.Frame - start, 1, 200); // typed out it takes about 750 frames
        Assert.Equal("1", SaveFile().playerSawIntro);
    }

    [Fact]
    public void ContinuedSaveStartsPastIntroAndMovementPopupShowsOnce()
    {
        using var w = new GameWorld(save: p => p.playerSawIntro = "1");
        w.Run(100);
        // Continuing a save that has seen the intro goes straight into play.
        Press(w, "E", 2);
        Assert.False(w.Gm.playerInIntro);
        Assert.True(w.RunUntil(() => Shown("popup") == "use the WASD keys to move!", 100));
        w.Run(5);
        Assert.Equal("E - OK!", Shown("interaction"));
        Press(w, "E");
        Assert.False(w.Gm.inPopup);
        Assert.Equal("", Shown("popup"));
        // Quitting writes that the popup was seen.
        Game.Quit();
        Assert.Equal("1", SaveFile().playerSawMovementPopup);

        Game.Start(w.Dir);
        w.Run(100);
        // 300 frames after continuing there is still no popup and no intro.
        Press(w, "E", 300);
        Assert.False(w.Saw("popup:"));
        Assert.False(w.Saw("IntroText"));
    }

    [Fact]
    public void PauseMenuMovesSelectsAndListsWeapons()
    {
        using var w = GameWorld.PastIntro(save: p =>
        {
            foreach (var (name, type) in new[] { ("twig", "0"), ("thorn", "1") })
            {
                // The unique ID reuses the type string, so the two weapons get IDs "0" and "1".
                p.playerWeaponsUniqueID.Add(type);
                p.playerWeaponsNameString.Add(name);
                p.playerWeaponsLevelString.Add("1");
                p.playerWeaponsDamageString.Add("3");
                p.playerWeaponsSpeedString.Add("3");
                p.playerWeaponsDurabilityString.Add("4");
                p.playerWeaponsTypeIndex.Add(type);
                p.playerWeaponsClassIndex.Add("0");
            }
        });
        Press(w, "Escape");
        Assert.True(w.Gm.inMenu);
        Assert.Equal("Paused [> resume | weapons | settings | quit]", Shown("menu"));
        Assert.Equal("E - SELECT", Shown("interaction"));
        // Down twice, then up once: from resume to settings, then back to weapons.
        Press(w, "S");
        Press(w, "S");
        Press(w, "UpArrow");
        Assert.Equal("Paused [resume | > weapons | settings | quit]", Shown("menu"));

        Press(w, "E");
        // The third slot is empty and shows as "---".
        Assert.Equal("Weapons [> twig (green) | thorn (blue) | --- | back]", Shown("menu"));
        Press(w, "S");
        // On a weapon, the prompt becomes EQUIP.
        Assert.Equal("E - EQUIP", Shown("interaction"));
        Press(w, "E");
        // The second weapon, thorn, is equipped.
        Assert.Equal(1, w.Player.weaponEquippedIndex);
        // Down past the empty slot to back, where the prompt is SELECT again.
        Press(w, "S");
        Press(w, "S");
        Assert.Equal("Weapons [twig (green) | thorn (blue) | --- | > back]", Shown("menu"));
        Assert.Equal("E - SELECT", Shown("interaction"));
        // Back returns to the pause list with resume selected.
        Press(w, "E");
        Assert.Equal("Paused [> resume | weapons | settings | quit]", Shown("menu"));
        Press(w, "E");
        Assert.False(w.Gm.inMenu);
        Assert.Equal("", Shown("menu"));
    }

    [Fact]
    public void SettingsChangeResolutionVsyncAndVolumesWithinTheirRange()
    {
        using var w = GameWorld.PastIntro();
        Press(w, "Escape");
        Press(w, "S");
        Press(w, "S");
        // Down twice to settings, then open it.
        Press(w, "E");
        var modes = Screen.resolutions;
        // The last mode in the list is the one in use; the previous one is where A leads.
        string last = modes[modes.Length - 1].width + "x" + modes[modes.Length - 1].height;
        string prev = modes[modes.Length - 2].width + "x" + modes[modes.Length - 2].height;
        Assert.StartsWith("Settings [> resolution   < " + last + " | v-sync   off > | audio volume   < 1.0 > | music volume   < 1.0 > | back]", Shown("menu"));
        // At the last mode D changes nothing, and no ">" is shown.
        Press(w, "D");
        Assert.False(w.Saw("resolution " + prev));
        Press(w, "A");
        // The resolution is applied fullscreen.
        Assert.True(w.Saw("resolution " + prev + " fullscreen"));
        Assert.Equal(prev, Screen.currentResolution.width + "x" + Screen.currentResolution.height);

        Press(w, "S");
        // D turns v-sync on and A turns it back off.
        Press(w, "D");
        Assert.Equal(1, QualitySettings.vSyncCount);
        Press(w, "A");
        Assert.Equal(0, QualitySettings.vSyncCount);
        Assert.Contains("v-sync   off >", Shown("menu"));

        Press(w, "S");
        // The volume stops at 0, and its left arrow is gone.
        for (int i = 0; i < 12; i++) Press(w, "A", 3);
        Assert.InRange(SetupManager.instance.audioVolume, -0.01f, 0.01f);
        Assert.Contains("> audio volume   0.0 > |", Shown("menu"));
        Press(w, "S");
        Assert.Equal(0f, w.Gm.globalAudioSource.volume, 3); // the move's click, at audio volume 0
        for (int i = 0; i < 12; i++) Press(w, "D", 3);
        // Music stops at 2.0, and its right arrow is gone.
        Assert.InRange(SetupManager.instance.musicVolume, 1.99f, 2.01f);
        Assert.Contains("> music volume   < 2.0 |", Shown("menu"));
        Press(w, "S");
        Press(w, "E");
        Assert.StartsWith("Paused [> resume", Shown("menu"));
    }

    [Fact]
    public void QuitFromPauseMenuOrTitleSavesProgressAndSettings()
    {
        using var w = GameWorld.PastIntro(save: p => p.playerGreenLeafCount = "4");
        // Set directly, so only a saved setting can bring it back after the restart.
        SetupManager.instance.musicVolume = 0.5f;
        Press(w, "Escape");
        for (int i = 0; i < 3; i++) Press(w, "S");
        Assert.EndsWith("> quit]", Shown("menu"));
        // One frame after quit, the overlay is fully opaque and the menu is closed; the host stops
        // within 20 frames.
        Press(w, "E", 1);
        Assert.Equal(1f, w.Gm.screenOverlayMeshRenderer.material.color.a);
        Assert.False(w.Gm.inMenu);
        Assert.True(w.RunUntil(() => !Host.Running, 20));
        Assert.True(w.Saw("save written"));
        Assert.Equal("4", SaveFile().playerGreenLeafCount);

        // The restart restores both the settings and the progress.
        Game.Start(w.Dir);
        Assert.True(w.RunUntil(() => w.Saw("PRESS [E] TO CONTINUE"), 250));
        Assert.Equal(0.5f, SetupManager.instance.musicVolume);
        Assert.Equal(4, SetupManager.instance.playerGreenLeafCount);
        // Escape on the title quits as well.
        Press(w, "Escape", 1);
        Assert.Equal(1f, w.Gm.screenOverlayMeshRenderer.material.color.a);
        Assert.True(w.RunUntil(() => !Host.Running, 20));
    }

    [Fact]
    public void GamepadPromptsAndDrivesTitlePopupAndMenu()
    {
        using var w = new GameWorld();
        // Pad input switches the prompts to pad button names.
        w.Run(40, "Pad.Action1");
        Assert.True(w.RunUntil(() => w.Saw("PRESS [A] TO START"), 250));
        Assert.False(w.Saw("[E]"));
        Press(w, "Pad.Action1");
        Assert.False(w.Gm.playerInTitle);
        Assert.True(w.RunUntil(() => w.Gm.inPopup, 1500));
        w.Run(5);
        Assert.Equal("A - OK", Shown("interaction"));
        Press(w, "Pad.Action1", 100);
        Assert.False(w.Gm.inPopup);

        // The pad's command button opens the pause menu.
        Press(w, "Pad.Command");
        Assert.Equal("A - SELECT", Shown("interaction"));
        // Pushing the left stick down moves the selection like S.
        Press(w, "Pad.LeftStick=0,-1");
        Assert.Equal("Paused [resume | > weapons | settings | quit]", Shown("menu"));
        Press(w, "Pad.Action1");
        // With no weapons, the first slot is empty.
        Assert.StartsWith("Weapons [> ---", Shown("menu"));
    }

    [Theory, InlineData(true), InlineData(false)]
    public void DebugKeysWorkOnlyWithDebug(bool debug)
    {
        using var w = new GameWorld(debug: debug);
        w.Run(95);
        // With debug, X leaves the title and marks the intro as seen without typing it; without
        // debug, the title stays.
        Press(w, "X", 60);
        Assert.Equal(!debug, w.Gm.playerInTitle);
        Assert.Equal(debug, SetupManager.instance.playerSawIntro);
        Assert.False(w.Saw("IntroText"));
        Press(w, "E", 30);
        Press(w, "Z");
        w.RunUntil(() => Shown("interaction") == "E - GRAB", 150);
        Press(w, "E", 30);
        // Z, then E at the grab prompt, gives the debug blade only with debug.
        Assert.Equal(debug, w.Player.myWeapons.Any(x => x.nameString == "debug blade"));
        Press(w, "R", 2);
        // With debug, R reloads the Setup scene, which logs it a second time.
        Assert.Equal(debug ? 2 : 1, Game.Log.Count(l => l.EndsWith(" scene Setup")));
    }
}
