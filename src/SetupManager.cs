/*
 * Holds the player's progress and settings as plain fields for other code to read, and fills them
 * before the Main scene loads. Awake registers the singleton, calls LoadData, then Proceed loads
 * Main. LoadData reads resolution, audio, music and vsync settings from PlayerPrefs, writing
 * defaults on first run. It then copies progress from ProgressManager.instance.curLoadedData
 * through ProcessData once the intro has been seen or a weapon was kept. A save whose outro was
 * seen is cleared and Main is loaded afresh instead. ProgressManager.instance must already hold
 * its loaded data when Awake runs.
 */
using System.Collections.Generic;

using UnityEngine;

public class SetupManager : MonoBehaviour
{
    /// <summary>
    /// Awake sets this static instance, so a later SetupManager would overwrite it.
    /// </summary>
    public static SetupManager instance;

    //SAVE PARTS
    public bool playerKeptWeapon;
    public WeaponData playerWeaponReceiveData;
    public int playerWeaponReceiveUniqueID;
    public string playerWeaponReceiveNameString;
    public int playerWeaponReceiveLevel, playerWeaponReceiveDamage, playerWeaponReceiveSpeed, playerWeaponReceiveDurability;
    public int playerWeaponReceiveTypeIndex, playerWeaponReceiveClassIndex;

    //INTRO
    public bool canSkipIntro;
    /// <summary>
    /// loadedSaveFile becomes true only when ProcessData ran on a save whose outro was not seen.
    /// </summary>
    public bool loadedSaveFile;
    public bool doSkipTitle;
    public bool playerSawIntro;
    public bool playerSawOutro;
    public int playerGreenLeafCount, playerBlueLeafCount, playerRedLeafCount;
    public int playerHealthUpgradeCount;
    public int playerGraphicsIndexPrevious;
    public int playerGraphicsIndex;
    public bool playerGotWings, playerGetsWingsFromWoundedBug;
    public bool playerGrabbedWoundedBugWeapon, playerGrabbedOldBugWeapon, playerGrabbedDarkFrogWeapon;
    public bool playerSawFocusPopup, playerSawAttackPopup, playerSawKickPopup, playerSawDodgePopup, playerSawMovementPopup, playerSawWeaponBreakPopup, playerSawFrogKilledPopup, playerSawWaspKilledPopup, playerSawTigerBeetleKilledPopup;
    public bool playerPayedSnail, playerPayedWalkingStick, playerPayedDarkFrog, playerPayedOldBug;
    public bool playerTalkedToBorderBug, playerTalkedToSlug;
    public int playerFerryArriveIndex;
    public bool playerDefeatedFrog, playerDefeatedWasp, playerDefeatedTigerBeetle;
    public float globalTime;
    public int bossesDefeatedCount;
    public bool playerGrabbedGinseng;


    ///PROGRESS SAVING
    public bool loadSettings;
    /// <summary>
    /// resetCurrencies decides whether ProcessData overwrites the three leaf counts with the saved
    /// values.
    /// </summary>
    public bool resetCurrencies;

    public int resolutionIndex;
    public float audioVolume, musicVolume;
    public bool vSync;

    /// <summary>
    /// The three index lists hold copies of saved indices. LoadData empties them and ProcessData
    /// refills them.
    /// </summary>
    public List<int> healthUpgradeGrabbedIndex;
    public List<int> leafCurrencyGrabbedIndex;
    public List<int> enemyDefeatedIndex;

    void Awake()
    {
        //SET
        instance = this;

        loadSettings = true;
        LoadData(true, true);
        Proceed();
    }

    public void LoadData(bool _resetSettings, bool _resetCurrencies)
    {
        resetCurrencies = _resetCurrencies;

        // Only resolutionIndex is checked. Its presence is taken to mean the other three keys
        // exist too, because the else branch writes all four together.
        if (PlayerPrefs.HasKey("resolutionIndex"))
        {
            resolutionIndex = PlayerPrefs.GetInt("resolutionIndex");
            audioVolume = PlayerPrefs.GetFloat("audioVolume");
            musicVolume = PlayerPrefs.GetFloat("musicVolume");

            // vsync is stored as an int where 1 means on and any other value counts as off.
            if (PlayerPrefs.GetInt("vsync") == 1)
            {
                vSync = true;
            }
            else
            {
                vSync = false;
            }
        }
        else
        {
            // The default resolution is the last entry of ProgressManager's supported resolutions.
            resolutionIndex = ProgressManager.instance.supportedResolutions.Length - 1;
            audioVolume = 1;
            musicVolume = 1;
            vSync = false;

            PlayerPrefs.SetInt("resolutionIndex", resolutionIndex);
            PlayerPrefs.SetFloat("audioVolume", audioVolume);
            PlayerPrefs.SetFloat("musicVolume", musicVolume);
            PlayerPrefs.SetInt("vsync", 0);
        }


        {
            //REAL SAVE IS ABOVE THIS, ONLY REFERENCE PART IS BELOW THIS
            loadedSaveFile = false;
            // Only playerSawIntro is read before any decision is made. The three lists are then
            // emptied, so a run that skips ProcessData keeps no entries from an earlier LoadData
            // call.
            playerSawIntro = ProgressManager.instance.curLoadedData.playerSawIntro;

            //healthUpgrades
            healthUpgradeGrabbedIndex = new List<int>();

            //leafCurrency 
            leafCurrencyGrabbedIndex = new List<int>();

            //enemyIndexDefeated
            enemyDefeatedIndex = new List<int>();

            //if intro needs to set first overriden scene, get from progress
            if (!playerSawIntro)
            {
                if (!playerKeptWeapon)
                {
                    // Rounding a float from 0 to 3 yields 0, 1, 2 or 3, with 0 and 3 half as
                    // likely because each covers only half a unit. For example, 2.6 rounds to 3.
                    playerGraphicsIndexPrevious = Mathf.RoundToInt(UnityEngine.Random.Range(0f, 3f));
                }

                bossesDefeatedCount = 0;
            }

            if (playerSawIntro || playerKeptWeapon)
            {
                bool doSetDatathings = true;

                // playerSawOutro is read only inside this branch.
                playerSawOutro = ProgressManager.instance.curLoadedData.playerSawOutro;

                if (playerSawOutro)
                {
                    // A finished run is wiped: ClearData(false) resets the loaded data,
                    // ProcessData copies those cleared values, the outro flag is lowered and Main
                    // is reloaded. loadedSaveFile stays false on this path.
                    ProgressManager.instance.ClearData(false);
                    ProcessData();
                    doSkipTitle = false;
                    playerSawOutro = false;
                    UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
                    doSetDatathings = false;
                }

                if (doSetDatathings)
                {
                    ProcessData();
                    loadedSaveFile = true;
                }

            }
        }



    }

    /// <summary>
    /// Copies each progress field from curLoadedData into this object. Lists are copied item by
    /// item into new lists, so later changes here do not alter the loaded lists, and a null or
    /// empty saved list leaves an empty one.
    /// </summary>
    public void ProcessData()
    {
        playerWeaponReceiveLevel = ProgressManager.instance.curLoadedData.playerWeaponReceiveLevel;
        playerWeaponReceiveDamage = ProgressManager.instance.curLoadedData.playerWeaponReceiveDamage;
        playerWeaponReceiveSpeed = ProgressManager.instance.curLoadedData.playerWeaponReceiveSpeed;
        playerWeaponReceiveDurability = ProgressManager.instance.curLoadedData.playerWeaponReceiveDurability;
        playerWeaponReceiveNameString = ProgressManager.instance.curLoadedData.playerWeaponReceiveNameString;
        playerWeaponReceiveTypeIndex = ProgressManager.instance.curLoadedData.playerWeaponReceiveTypeIndex;
        playerWeaponReceiveClassIndex = ProgressManager.instance.curLoadedData.playerWeaponReceiveClassIndex;



        healthUpgradeGrabbedIndex = new List<int>();
        if (ProgressManager.instance.curLoadedData.healthUpgradesIndexGrabbed != null && ProgressManager.instance.curLoadedData.healthUpgradesIndexGrabbed.Count > 0)
        {
            for (int i = 0; i < ProgressManager.instance.curLoadedData.healthUpgradesIndexGrabbed.Count; i++)
            {
                healthUpgradeGrabbedIndex.Add(ProgressManager.instance.curLoadedData.healthUpgradesIndexGrabbed[i]);
            }
        }
        // The upgrade count comes from the grabbed list, so three saved indices give a count of 3.
        playerHealthUpgradeCount = healthUpgradeGrabbedIndex.Count;

        leafCurrencyGrabbedIndex = new List<int>();
        if (ProgressManager.instance.curLoadedData.leafCurrencyIndexGrabbed != null && ProgressManager.instance.curLoadedData.leafCurrencyIndexGrabbed.Count > 0)
        {
            for (int i = 0; i < ProgressManager.instance.curLoadedData.leafCurrencyIndexGrabbed.Count; i++)
            {
                leafCurrencyGrabbedIndex.Add(ProgressManager.instance.curLoadedData.leafCurrencyIndexGrabbed[i]);
            }
        }

        enemyDefeatedIndex = new List<int>();
        if (ProgressManager.instance.curLoadedData.enemyIndexDefeated != null && ProgressManager.instance.curLoadedData.enemyIndexDefeated.Count > 0)
        {
            for (int i = 0; i < ProgressManager.instance.curLoadedData.enemyIndexDefeated.Count; i++)
            {
                enemyDefeatedIndex.Add(ProgressManager.instance.curLoadedData.enemyIndexDefeated[i]);
            }
        }

        // When the player kept a weapon, the current graphics indices, including one rolled in
        // LoadData, are kept instead of the saved ones.
        if (!playerKeptWeapon)
        {
            playerGraphicsIndex = ProgressManager.instance.curLoadedData.playerGraphicsIndex;
            playerGraphicsIndexPrevious = ProgressManager.instance.curLoadedData.playerGraphicsIndexPrevious;
        }

        playerGotWings = ProgressManager.instance.curLoadedData.playerGotWings;
        playerSawKickPopup = ProgressManager.instance.curLoadedData.playerSawKickPopup;
        playerSawDodgePopup = ProgressManager.instance.curLoadedData.playerSawDodgePopup;
        playerSawFocusPopup = ProgressManager.instance.curLoadedData.playerSawFocusPopup;
        playerSawAttackPopup = ProgressManager.instance.curLoadedData.playerSawAttackPopup;
        playerSawMovementPopup = ProgressManager.instance.curLoadedData.playerSawMovementPopup;
        playerSawWeaponBreakPopup = ProgressManager.instance.curLoadedData.playerSawWeaponBreakPopup;
        playerSawFrogKilledPopup = ProgressManager.instance.curLoadedData.playerSawFrogKilledPopup;
        playerSawWaspKilledPopup = ProgressManager.instance.curLoadedData.playerSawWaspKilledPopup;
        playerSawTigerBeetleKilledPopup = ProgressManager.instance.curLoadedData.playerSawTigerBeetleKilledPopup;

        playerGrabbedWoundedBugWeapon = ProgressManager.instance.curLoadedData.grabbedWoundedBugSword;
        playerGrabbedOldBugWeapon = ProgressManager.instance.curLoadedData.grabbedOldBugSword;
        playerGrabbedDarkFrogWeapon = ProgressManager.instance.curLoadedData.grabbedDarkFrogSword;

        playerPayedSnail = ProgressManager.instance.curLoadedData.payedSnail;
        playerPayedWalkingStick = ProgressManager.instance.curLoadedData.payedWalkingStick;
        playerPayedDarkFrog = ProgressManager.instance.curLoadedData.payedDarkFrog;
        playerPayedOldBug = ProgressManager.instance.curLoadedData.payedOldBug;

        playerTalkedToBorderBug = ProgressManager.instance.curLoadedData.playerTalkedToBorderBug;
        playerTalkedToSlug = ProgressManager.instance.curLoadedData.playerTalkedToSlug;

        playerDefeatedFrog = ProgressManager.instance.curLoadedData.defeatedFrog;
        playerDefeatedWasp = ProgressManager.instance.curLoadedData.defeatedWasp;
        playerDefeatedTigerBeetle = ProgressManager.instance.curLoadedData.defeatedTigerBeetle;

        // Leaf counts keep their current values unless LoadData was given true for resetting
        // currencies.
        if (resetCurrencies)
        {
            playerGreenLeafCount = ProgressManager.instance.curLoadedData.playerGreenLeafCount;
            playerBlueLeafCount = ProgressManager.instance.curLoadedData.playerBlueLeafCount;
            playerRedLeafCount = ProgressManager.instance.curLoadedData.playerRedLeafCount;
        }

        globalTime = ProgressManager.instance.curLoadedData.globalTimer;
        playerFerryArriveIndex = ProgressManager.instance.curLoadedData.playerFerryArriveIndex;

        bossesDefeatedCount = ProgressManager.instance.curLoadedData.bossesDefeatedCount;
        playerGrabbedGinseng = ProgressManager.instance.curLoadedData.playerGrabbedGinseng;

    }

    void Proceed()
    {
        // LoadData has already filled the fields when this load is requested from Awake.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
    }

}
