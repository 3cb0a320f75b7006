/*
 * Drives game start-up through Host, with the real ProgressManager and SetupManager placed in
 * registered scenes, and checks the save file they leave in the test's data folder. Between two
 * StartGame calls, Restart resets the engine and PlayerPrefs but keeps the folder, so the second
 * start is a relaunch that reads what the first one wrote, or what the test wrote in its place.
 * The tests cover a first run, a hand-written save, a truncated save, saving and clearing,
 * erasing, the start resolution and achievements that depend on Steam.
 */
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>Start-up and the save file, through the game's own scenes as the host builds them.</summary>
public class StartupTests : TestWorld
{
    /// <summary>
    /// Single throws unless the folder holds exactly one .sav file, so this is only usable after a
    /// start-up has written the save.
    /// </summary>
    string SaveFile => Directory.GetFiles(Dir, "*.sav").Single();

    /// <summary>A first scene holding ProgressManager, "Setup" with SetupManager, an empty "Main"; runs until "Main" is up.</summary>
    void StartGame()
    {
        // The test loads only Boot, so reaching Main within three frames with no exception
        // recorded has to come from the managers' own scene changes; a slower chain or a throw
        // during start-up fails every test that calls this.
        Host.RegisterScene("Boot", () => new GameObject("progress").AddComponent<ProgressManager>());
        Host.RegisterScene("Setup", () => new GameObject("setup").AddComponent<SetupManager>());
        Host.RegisterScene("Main", () => { });
        Host.LoadSceneNow("Boot");
        Frames(3);
        Assert.Equal("Main", Host.CurrentScene);
        Assert.Equal(0, Host.ExceptionCount);
    }

    /// <summary>
    /// Save fields hold strings, such as "1" for a seen flag and "12" for a count.
    /// </summary>
    static SteamCloudPrefs Read(string file) => JsonUtility.FromJson<SteamCloudPrefs>(File.ReadAllText(file));

    [Fact]
    public void StartWithoutSaveWritesDefaultsAndFirstRunSettings()
    {
        StartGame();

        // Comparing the two JSON texts checks every serialized field, lists included, against a
        // freshly constructed SteamCloudPrefs in one assertion.
        Assert.Equal(JsonUtility.ToJson(new SteamCloudPrefs()), JsonUtility.ToJson(Read(SaveFile)));
        PlayerPrefs.Reset(); // read back from the file, as the next start does
        // On a first run the resolution index is the last entry of Screen.resolutions: with four
        // modes it is 3.
        Assert.Equal(Screen.resolutions.Length - 1, PlayerPrefs.GetInt("resolutionIndex"));
        Assert.Equal(1f, PlayerPrefs.GetFloat("audioVolume"));
        Assert.Equal(1f, PlayerPrefs.GetFloat("musicVolume"));
        Assert.Equal(0, PlayerPrefs.GetInt("vsync"));
        Assert.False(SetupManager.instance.loadedSaveFile);
    }

    [Fact]
    public void StartLoadsSaveFile()
    {
        StartGame();
        // The relaunch must parse these strings, so "12" green leaves comes back as the int 12.
        var save = new SteamCloudPrefs { playerSawIntro = "1", playerGreenLeafCount = "12", playerBlueLeafCount = "3", playerRedLeafCount = "1" };
        save.leafCurrencyIndexGrabbed.AddRange(new[] { "4", "9" });
        save.healthUpgradesIndexGrabbed.Add("2");
        // Entry w of every list describes weapon w: w = 0 gives id 11, twig, level 1, damage 5,
        // speed 3, durability 40, type 1, class 0; w = 1 gives 12, thorn, 2, 6, 4, 39, 2, 1.
        foreach (int w in new[] { 0, 1 })
        {
            save.playerWeaponsUniqueID.Add("" + (11 + w));
            save.playerWeaponsNameString.Add(w == 0 ? "twig" : "thorn");
            save.playerWeaponsLevelString.Add("" + (1 + w));
            save.playerWeaponsDamageString.Add("" + (5 + w));
            save.playerWeaponsSpeedString.Add("" + (3 + w));
            save.playerWeaponsDurabilityString.Add("" + (40 - w));
            save.playerWeaponsTypeIndex.Add("" + (1 + w));
            save.playerWeaponsClassIndex.Add("" + w);
        }
        // Overwrites the save the first start wrote; Restart keeps the folder, so the second
        // StartGame reads this file.
        File.WriteAllText(SaveFile, JsonUtility.ToJson(save));

        Restart();
        StartGame();

        var setup = SetupManager.instance;
        Assert.True(setup.loadedSaveFile);
        Assert.True(setup.playerSawIntro);
        Assert.Equal((12, 3, 1), (setup.playerGreenLeafCount, setup.playerBlueLeafCount, setup.playerRedLeafCount));
        Assert.Equal(new[] { 4, 9 }, setup.leafCurrencyGrabbedIndex);
        Assert.Equal(new[] { 2 }, setup.healthUpgradeGrabbedIndex);
        // A single entry in healthUpgradesIndexGrabbed must give an upgrade count of 1.
        Assert.Equal(1, setup.playerHealthUpgradeCount);
        var data = ProgressManager.instance.curLoadedData;
        Assert.True(data.playerSawIntro);
        Assert.Equal(12, data.playerGreenLeafCount);
        Assert.Equal(new[] { 11, 12 }, data.playerWeaponsUniqueID);
        Assert.Equal(new[] { "twig", "thorn" }, data.playerWeaponsNameString);
        Assert.Equal(new[] { 1, 2 }, data.playerWeaponsLevelString);
        Assert.Equal(new[] { 5, 6 }, data.playerWeaponsDamageString);
        Assert.Equal(new[] { 3, 4 }, data.playerWeaponsSpeedString);
        Assert.Equal(new[] { 40, 39 }, data.playerWeaponsDurabilityString);
        Assert.Equal(new[] { 1, 2 }, data.playerWeaponsTypeIndex);
        Assert.Equal(new[] { 0, 1 }, data.playerWeaponsClassIndex);
    }

    [Fact]
    public void CorruptSaveStartsOnDefaults()
    {
        StartGame();
        // The JSON stops after a comma with no closing brace; start-up must discard it entirely
        // rather than keep the seen flag or the count of 7 it begins with.
        File.WriteAllText(SaveFile, "{\"playerSawIntro\":\"1\",\"playerGreenLeafCount\":\"7\",");

        Restart();
        StartGame();

        Assert.False(SetupManager.instance.loadedSaveFile);
        Assert.False(SetupManager.instance.playerSawIntro);
        Assert.False(ProgressManager.instance.curLoadedData.playerSawIntro);
        Assert.Equal(0, ProgressManager.instance.curLoadedData.playerGreenLeafCount);
    }

    [Fact]
    public void SaveIsReadBackWithEmptiedListsAndClearDataEmptiesIt()
    {
        StartGame();
        // LocalStorage is the object SaveDataToFile writes, so fields set here reach the file and,
        // after the relaunch, SetupManager.
        var local = ProgressManager.instance.LocalStorage;
        local.playerSawIntro = "1";
        local.playerRedLeafCount = "6";
        local.leafCurrencyIndexGrabbed.Add("3");
        ProgressManager.instance.SaveDataToFile(false);

        Restart();
        StartGame();
        Assert.True(SetupManager.instance.loadedSaveFile);
        Assert.Equal(6, SetupManager.instance.playerRedLeafCount);
        Assert.Equal(new[] { 3 }, SetupManager.instance.leafCurrencyGrabbedIndex);

        // A list emptied since the last save is emptied in the file too.
        ProgressManager.instance.LocalStorage.leafCurrencyIndexGrabbed.Clear();
        ProgressManager.instance.SaveDataToFile(false);
        Assert.Empty(Read(SaveFile).leafCurrencyIndexGrabbed);

        // ClearData must reset both the loaded data and the file to a default SteamCloudPrefs.
        ProgressManager.instance.ClearData(false);
        var data = ProgressManager.instance.curLoadedData;
        Assert.False(data.playerSawIntro);
        Assert.Equal(0, data.playerRedLeafCount);
        Assert.Empty(data.leafCurrencyIndexGrabbed);
        Assert.Equal(JsonUtility.ToJson(new SteamCloudPrefs()), JsonUtility.ToJson(Read(SaveFile)));
    }

    [Fact]
    public void EraseRemovesSaveFileAndToleratesNone()
    {
        StartGame();
        SaveLoadFile.Erase();
        Assert.Empty(Directory.GetFiles(Dir, "*.sav"));
        // A second Erase, with no save left, must not throw.
        SaveLoadFile.Erase();
        Assert.Empty(Directory.GetFiles(Dir, "*.sav"));
    }

    [Fact]
    public void UpdateStartResolutionSetsModeFullScreen()
    {
        Resolution mode = Screen.resolutions[0];
        Screen.fullScreen = false;
        // Starting windowed lets the check on fullScreen show that UpdateStartResolution switches
        // it on while applying the mode's size.
        SaveLoadFile.UpdateStartResolution(mode);
        Assert.Equal((mode.width, mode.height), (Screen.currentResolution.width, Screen.currentResolution.height));
        Assert.True(Screen.fullScreen);
    }

    [Fact]
    public void AchievementStoredOnlyWhileSteamRuns()
    {
        // Restart left ClientRunning false, so this unlock must be dropped; the stored list
        // holding only "on" proves it was.
        AchievementHelper.UnlockAchievement("off");
        SteamManager.ClientRunning = true;
        AchievementHelper.UnlockAchievement("on");
        Assert.Equal(new[] { "on" }, SteamUserStats.StoredAchievements);
    }
}
