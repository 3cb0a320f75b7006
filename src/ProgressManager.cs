/*
 * Keeps game progress alive across scenes and runs its save and load cycle between three copies of
 * the data. SteamStorage is the object SaveLoadFile reads and writes, LocalStorage holds every
 * value as a string, and curLoadedData holds the typed values parsed from those strings. At
 * startup Awake builds empty copies, then LoadData pulls the file into SteamStorage and mirrors it
 * into LocalStorage, and ParseData fills curLoadedData and writes the file straight back. To save,
 * SaveDataToFile(true) rebuilds LocalStorage from live SetupManager and GameManager state, and
 * SaveData copies LocalStorage into SteamStorage and writes it. Weapons live in eight parallel
 * lists: the fill loops add one entry to each list per weapon, and the copy loops read every list
 * at indices taken from the ID list's count.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene component reached through the static instance field; its Awake loads progress and then
/// requests the Setup scene, so the data is in place before that scene's objects run.
/// </summary>
public class ProgressManager : MonoBehaviour
{
    /// <summary>
    /// Filled in Awake from Screen.resolutions, the modes the current display reports, and hidden
    /// in the Inspector because it is only set at run time; nothing else in this class reads it.
    /// </summary>
    [HideInInspector]
    public Resolution[] supportedResolutions;

    /// <summary>
    /// String form of each saved value, with bools as "1" or "0". SaveDataToFile writes live game
    /// state into it, ParseData reads it, and SaveData copies it into SteamStorage.
    /// </summary>
    public SteamCloudPrefs LocalStorage;
    /// <summary>
    /// The object SaveLoadFile.Save writes and the one LoadData replaces with SaveLoadFile.Load's
    /// result, so a change only reaches disk once it is in here when a save runs.
    /// </summary>
    public SteamCloudPrefs SteamStorage;

    /// <summary>
    /// Typed values rebuilt by ParseData after a successful load and reset by ClearData; SaveData
    /// and SaveDataToFile never touch it, so it reflects the last load, not the last save.
    /// </summary>
    public LoadedData curLoadedData;
    bool loadedData;

    // Singleton instance.
    public static ProgressManager instance;

    public bool isFirstTime;

    /// <summary>
    /// Startup order matters: singleton, survival across scene loads, empty lists, LoadData, and
    /// only then the Setup scene.
    /// </summary>
    void Awake()
    {
        // Store a singleton for this manager.
        instance = this;

        // Keeps this object and its three stores alive when the LoadScene call below replaces the
        // current scene.
        DontDestroyOnLoad(gameObject);

        supportedResolutions = Screen.resolutions;

        // Three separate objects, so editing LocalStorage leaves SteamStorage unchanged until
        // SaveData copies it over.
        LocalStorage = new SteamCloudPrefs();
        SteamStorage = new SteamCloudPrefs();
        curLoadedData = new LoadedData();

        // Lists start empty rather than null. LoadData only replaces a LocalStorage list when the
        // saved one has entries, so with an empty saved list these are the lists ParseData and
        // SaveData later read.
        LocalStorage.playerWeaponsUniqueID = new List<string>();
        LocalStorage.playerWeaponsTypeIndex = new List<string>();
        LocalStorage.playerWeaponsClassIndex = new List<string>();
        LocalStorage.playerWeaponsNameString = new List<string>();
        LocalStorage.playerWeaponsLevelString = new List<string>();
        LocalStorage.playerWeaponsSpeedString = new List<string>();
        LocalStorage.playerWeaponsDamageString = new List<string>();
        LocalStorage.playerWeaponsDurabilityString = new List<string>();

        // Index lists of things already defeated or picked up, one string per index.
        LocalStorage.enemyIndexDefeated = new List<string>();
        LocalStorage.healthUpgradesIndexGrabbed = new List<string>();
        LocalStorage.leafCurrencyIndexGrabbed = new List<string>();

        // If LoadData finds a file, SteamStorage is replaced and these lists are dropped;
        // otherwise they stay until SaveData replaces them.
        SteamStorage.playerWeaponsUniqueID = new List<string>();
        SteamStorage.playerWeaponsTypeIndex = new List<string>();
        SteamStorage.playerWeaponsClassIndex = new List<string>();
        SteamStorage.playerWeaponsNameString = new List<string>();
        SteamStorage.playerWeaponsLevelString = new List<string>();
        SteamStorage.playerWeaponsSpeedString = new List<string>();
        SteamStorage.playerWeaponsDamageString = new List<string>();
        SteamStorage.playerWeaponsDurabilityString = new List<string>();

        SteamStorage.enemyIndexDefeated = new List<string>();
        SteamStorage.healthUpgradesIndexGrabbed = new List<string>();
        SteamStorage.leafCurrencyIndexGrabbed = new List<string>();

        // With no save file ParseData never runs, so these empty lists and the defaults of a new
        // LoadedData are what the game starts with.
        curLoadedData.playerWeaponsUniqueID = new List<int>();
        curLoadedData.playerWeaponsTypeIndex = new List<int>();
        curLoadedData.playerWeaponsClassIndex = new List<int>();
        curLoadedData.playerWeaponsNameString = new List<string>();
        curLoadedData.playerWeaponsLevelString = new List<int>();
        curLoadedData.playerWeaponsSpeedString = new List<int>();
        curLoadedData.playerWeaponsDamageString = new List<int>();
        curLoadedData.playerWeaponsDurabilityString = new List<int>();

        curLoadedData.enemyIndexDefeated = new List<int>();
        curLoadedData.healthUpgradesIndexGrabbed = new List<int>();
        curLoadedData.leafCurrencyIndexGrabbed = new List<int>();

        // Must follow the set-up above. With a file present it ends in ParseData, which writes the
        // file back at once through SaveDataToFile(false).
        LoadData();

        // Requested after LoadData has finished, so curLoadedData is already filled when objects
        // in the Setup scene start.
        SceneManager.LoadScene("Setup");
    }

    void Update()
    {

    }

    /// <summary>
    /// Mirrors the save file into LocalStorage and parses it. Scalars are copied unconditionally. A
    /// list is replaced only when the saved list exists and has entries, so an empty or missing
    /// saved list leaves LocalStorage's current list in place, such as the empty ones from Awake.
    /// </summary>
    public void LoadData()
    {
        // SaveLoadFile.Load is called once to test for a file and again below to take the result,
        // so a successful load reads the file twice.
        if (SaveLoadFile.Load() != null)
        {
            // From here on SteamStorage is the loaded object itself, and the lists set up in Awake
            // or ClearData are discarded.
            SteamStorage = SaveLoadFile.Load();
            // Strings are copied with no checks; ParseData later turns any missing or malformed
            // value into 0 or false.
            LocalStorage.playerSawIntro = SteamStorage.playerSawIntro;
            LocalStorage.playerSawOutro = SteamStorage.playerSawOutro;
            LocalStorage.globalTimer = SteamStorage.globalTimer;

            LocalStorage.playerGotWings = SteamStorage.playerGotWings;
            LocalStorage.playerWeaponEquippedIndex = SteamStorage.playerWeaponEquippedIndex;

            // The ID list's count drives the copy, and each of the other seven weapon lists is
            // read at the same index, so each saved list must be at least that long or the indexer
            // throws.
            if (SteamStorage.playerWeaponsUniqueID != null && SteamStorage.playerWeaponsUniqueID.Count > 0)
            {
                // New lists, filled element by element, so LocalStorage never shares a list object
                // with SteamStorage and later edits to one do not appear in the other.
                LocalStorage.playerWeaponsUniqueID = new List<string>();
                LocalStorage.playerWeaponsTypeIndex = new List<string>();
                LocalStorage.playerWeaponsClassIndex = new List<string>();
                LocalStorage.playerWeaponsNameString = new List<string>();
                LocalStorage.playerWeaponsLevelString = new List<string>();
                LocalStorage.playerWeaponsSpeedString = new List<string>();
                LocalStorage.playerWeaponsDamageString = new List<string>();
                LocalStorage.playerWeaponsDurabilityString = new List<string>();

                for (int i = 0; i < SteamStorage.playerWeaponsUniqueID.Count; i++)
                {
                    LocalStorage.playerWeaponsUniqueID.Add(SteamStorage.playerWeaponsUniqueID[i]);
                    LocalStorage.playerWeaponsTypeIndex.Add(SteamStorage.playerWeaponsTypeIndex[i]);
                    LocalStorage.playerWeaponsClassIndex.Add(SteamStorage.playerWeaponsClassIndex[i]);
                    LocalStorage.playerWeaponsNameString.Add(SteamStorage.playerWeaponsNameString[i]);
                    LocalStorage.playerWeaponsLevelString.Add(SteamStorage.playerWeaponsLevelString[i]);
                    LocalStorage.playerWeaponsSpeedString.Add(SteamStorage.playerWeaponsSpeedString[i]);
                    LocalStorage.playerWeaponsDamageString.Add(SteamStorage.playerWeaponsDamageString[i]);
                    LocalStorage.playerWeaponsDurabilityString.Add(SteamStorage.playerWeaponsDurabilityString[i]);
                }
            }

            // The pending received weapon is held as eight single strings, not lists, so each one
            // is assigned directly.
            LocalStorage.playerWeaponReceiveUniqueID = SteamStorage.playerWeaponReceiveUniqueID;
            LocalStorage.playerWeaponReceiveTypeIndex = SteamStorage.playerWeaponReceiveTypeIndex;
            LocalStorage.playerWeaponReceiveClassIndex = SteamStorage.playerWeaponReceiveClassIndex;
            LocalStorage.playerWeaponReceiveNameString = SteamStorage.playerWeaponReceiveNameString;
            LocalStorage.playerWeaponReceiveLevelString = SteamStorage.playerWeaponReceiveLevelString;
            LocalStorage.playerWeaponReceiveSpeedString = SteamStorage.playerWeaponReceiveSpeedString;
            LocalStorage.playerWeaponReceiveDamageString = SteamStorage.playerWeaponReceiveDamageString;
            LocalStorage.playerWeaponReceiveDurabilityString = SteamStorage.playerWeaponReceiveDurabilityString;

            // Same rule as the weapons: an empty saved list leaves LocalStorage's current health
            // list unchanged instead of clearing it.
            if (SteamStorage.healthUpgradesIndexGrabbed != null && SteamStorage.healthUpgradesIndexGrabbed.Count > 0)
            {
                LocalStorage.healthUpgradesIndexGrabbed = new List<string>();
                for (int i = 0; i < SteamStorage.healthUpgradesIndexGrabbed.Count; i++)
                {
                    LocalStorage.healthUpgradesIndexGrabbed.Add(SteamStorage.healthUpgradesIndexGrabbed[i]);
                }
            }

            // Leaf pickups follow the same non-empty rule, copied string for string in the saved
            // order.
            if (SteamStorage.leafCurrencyIndexGrabbed != null && SteamStorage.leafCurrencyIndexGrabbed.Count > 0)
            {
                LocalStorage.leafCurrencyIndexGrabbed = new List<string>();
                for (int i = 0; i < SteamStorage.leafCurrencyIndexGrabbed.Count; i++)
                {
                    LocalStorage.leafCurrencyIndexGrabbed.Add(SteamStorage.leafCurrencyIndexGrabbed[i]);
                }
            }

            // Defeated enemies follow the same rule; indices stay strings until ParseData converts
            // them.
            if (SteamStorage.enemyIndexDefeated != null && SteamStorage.enemyIndexDefeated.Count > 0)
            {
                LocalStorage.enemyIndexDefeated = new List<string>();
                for (int i = 0; i < SteamStorage.enemyIndexDefeated.Count; i++)
                {
                    LocalStorage.enemyIndexDefeated.Add(SteamStorage.enemyIndexDefeated[i]);
                }
            }
            // The remaining scalars are copied one to one, and SaveData copies the same set back
            // in the other direction.
            LocalStorage.playerGreenLeafCount = SteamStorage.playerGreenLeafCount;
            LocalStorage.playerBlueLeafCount = SteamStorage.playerBlueLeafCount;
            LocalStorage.playerRedLeafCount = SteamStorage.playerRedLeafCount;

            LocalStorage.grabbedOldBugSword = SteamStorage.grabbedOldBugSword;
            LocalStorage.grabbedDarkFrogSword = SteamStorage.grabbedDarkFrogSword;
            LocalStorage.grabbedWoundedBugSword = SteamStorage.grabbedWoundedBugSword;

            LocalStorage.playerGraphicsIndex = SteamStorage.playerGraphicsIndex;
            LocalStorage.playerGraphicsIndexPrevious = SteamStorage.playerGraphicsIndexPrevious;

            LocalStorage.defeatedFrog = SteamStorage.defeatedFrog;
            LocalStorage.defeatedWasp = SteamStorage.defeatedWasp;
            LocalStorage.defeatedTigerBeetle = SteamStorage.defeatedTigerBeetle;

            LocalStorage.payedSnail = SteamStorage.payedSnail;
            LocalStorage.payedWalkingStick = SteamStorage.payedWalkingStick;
            LocalStorage.payedOldBug = SteamStorage.payedOldBug;
            LocalStorage.payedDarkFrog = SteamStorage.payedDarkFrog;

            LocalStorage.playerTalkedToSlug = SteamStorage.playerTalkedToSlug;
            LocalStorage.playerTalkedToBorderBug = SteamStorage.playerTalkedToBorderBug;

            // Area index and enter type come from the file as is, even though SaveDataToFile
            // sometimes leaves them unchanged.
            LocalStorage.playerAreaIndex = SteamStorage.playerAreaIndex;
            LocalStorage.playerAreaEnterType = SteamStorage.playerAreaEnterType;

            LocalStorage.playerFerryArriveIndex = SteamStorage.playerFerryArriveIndex;

            LocalStorage.playerSawKickPopup = SteamStorage.playerSawKickPopup;
            LocalStorage.playerSawDodgePopup = SteamStorage.playerSawDodgePopup;
            LocalStorage.playerSawFocusPopup = SteamStorage.playerSawFocusPopup;
            LocalStorage.playerSawAttackPopup = SteamStorage.playerSawAttackPopup;
            LocalStorage.playerSawMovementPopup = SteamStorage.playerSawMovementPopup;
            LocalStorage.playerSawWeaponBreakPopup = SteamStorage.playerSawWeaponBreakPopup;

            LocalStorage.playerSawFrogKilledPopup = SteamStorage.playerSawFrogKilledPopup;
            LocalStorage.playerSawWaspKilledPopup = SteamStorage.playerSawWaspKilledPopup;
            LocalStorage.playerSawTigerBeetleKilledPopup = SteamStorage.playerSawTigerBeetleKilledPopup;

            LocalStorage.bossesDefeatedCount = SteamStorage.bossesDefeatedCount;

            LocalStorage.playerGrabbedGinseng = SteamStorage.playerGrabbedGinseng;
            // Uses the default _save of true, so each successful load also rewrites the file
            // through SaveDataToFile(false) and SaveData.
            ParseData();
        }
        else
        {
            // With no save file nothing is parsed, so curLoadedData keeps what it held before; on
            // first start those are the defaults from Awake.
            Debug.Log("KAN NIET LADEN WANT ER IS GEEN FILE || " + Time.time);
        }
    }

    /// <summary>
    /// Converts each LocalStorage string into its typed field. Each int goes through int.TryParse,
    /// which gives 0 for null, empty or non-numeric text. Each bool is true only when the parsed
    /// number is exactly 1: "1" gives true, while "0", "2", "true" or a missing value give false.
    /// With _save true it then saves.
    /// </summary>
    public void ParseData(bool _save = true)
    {
        int sawIntro = 0;
        int.TryParse(LocalStorage.playerSawIntro, out sawIntro);
        curLoadedData.playerSawIntro = sawIntro == 1 ? true : false;
        int sawOutro = 0;
        int.TryParse(LocalStorage.playerSawOutro, out sawOutro);
        curLoadedData.playerSawOutro = sawOutro == 1 ? true : false;

        float globalTimer = 0;
        // Written and parsed with the invariant culture, so a timer like 12.5 reads back the same
        // under any decimal separator.
        float.TryParse(LocalStorage.globalTimer, NumberStyles.Float, CultureInfo.InvariantCulture, out globalTimer);
        curLoadedData.globalTimer = globalTimer;

        int gotWings = 0;
        int.TryParse(LocalStorage.playerGotWings, out gotWings);
        curLoadedData.playerGotWings = gotWings == 1 ? true : false;

        int weaponEquippedIndex = 0;
        // A missing or unreadable index falls back to 0.
        int.TryParse(LocalStorage.playerWeaponEquippedIndex, out weaponEquippedIndex);
        curLoadedData.playerWeaponEquippedIndex = weaponEquippedIndex;

        // Rebuilds the typed weapon lists in step with the ID list. The name stays a string and
        // every other field is parsed, and a failed parse is stored as 0 rather than skipped, so
        // all eight lists keep the same length. For example, ID "7" and level "3" become 7 and 3
        // at the same index.
        if (LocalStorage.playerWeaponsUniqueID != null && LocalStorage.playerWeaponsUniqueID.Count > 0)
        {
            curLoadedData.playerWeaponsUniqueID = new List<int>();
            curLoadedData.playerWeaponsTypeIndex = new List<int>();
            curLoadedData.playerWeaponsClassIndex = new List<int>();
            curLoadedData.playerWeaponsNameString = new List<string>();
            curLoadedData.playerWeaponsLevelString = new List<int>();
            curLoadedData.playerWeaponsSpeedString = new List<int>();
            curLoadedData.playerWeaponsDamageString = new List<int>();
            curLoadedData.playerWeaponsDurabilityString = new List<int>();

            // The loop count comes from the ID list, and the seven other lists are indexed by i,
            // so each must hold at least as many entries.
            for (int i = 0; i < LocalStorage.playerWeaponsUniqueID.Count; i++)
            {
                int playerWeaponUniqueID = 0;
                int.TryParse(LocalStorage.playerWeaponsUniqueID[i], out playerWeaponUniqueID);
                curLoadedData.playerWeaponsUniqueID.Add(playerWeaponUniqueID);
                int playerWeaponTypeIndex = 0;
                int.TryParse(LocalStorage.playerWeaponsTypeIndex[i], out playerWeaponTypeIndex);
                curLoadedData.playerWeaponsTypeIndex.Add(playerWeaponTypeIndex);
                int playerWeaponClassIndex = 0;
                int.TryParse(LocalStorage.playerWeaponsClassIndex[i], out playerWeaponClassIndex);
                curLoadedData.playerWeaponsClassIndex.Add(playerWeaponClassIndex);
                curLoadedData.playerWeaponsNameString.Add(LocalStorage.playerWeaponsNameString[i]);
                int playerWeaponLevel = 0;
                int.TryParse(LocalStorage.playerWeaponsLevelString[i], out playerWeaponLevel);
                curLoadedData.playerWeaponsLevelString.Add(playerWeaponLevel);
                int playerWeaponSpeed = 0;
                int.TryParse(LocalStorage.playerWeaponsSpeedString[i], out playerWeaponSpeed);
                curLoadedData.playerWeaponsSpeedString.Add(playerWeaponSpeed);
                int playerWeaponDamage = 0;
                int.TryParse(LocalStorage.playerWeaponsDamageString[i], out playerWeaponDamage);
                curLoadedData.playerWeaponsDamageString.Add(playerWeaponDamage);
                int playerWeaponDurability = 0;
                int.TryParse(LocalStorage.playerWeaponsDurabilityString[i], out playerWeaponDurability);
                curLoadedData.playerWeaponsDurabilityString.Add(playerWeaponDurability);
            }
        }
        else
        {
            // With no saved weapons these are replaced by empty lists, so no entries from an
            // earlier parse linger.
            curLoadedData.playerWeaponsUniqueID = new List<int>();
            curLoadedData.playerWeaponsTypeIndex = new List<int>();
            curLoadedData.playerWeaponsClassIndex = new List<int>();
            curLoadedData.playerWeaponsNameString = new List<string>();
            curLoadedData.playerWeaponsLevelString = new List<int>();
            curLoadedData.playerWeaponsSpeedString = new List<int>();
            curLoadedData.playerWeaponsDamageString = new List<int>();
            curLoadedData.playerWeaponsDurabilityString = new List<int>();
        }

        // Received-weapon values are single fields parsed the same way; the name is copied without
        // conversion.
        int playerWeaponReceiveUniqueID = 0;
        int.TryParse(LocalStorage.playerWeaponReceiveUniqueID, out playerWeaponReceiveUniqueID);
        curLoadedData.playerWeaponReceiveUniqueID = playerWeaponReceiveUniqueID;
        int playerWeaponReceiveTypeIndex = 0;
        int.TryParse(LocalStorage.playerWeaponReceiveTypeIndex, out playerWeaponReceiveTypeIndex);
        curLoadedData.playerWeaponReceiveTypeIndex = playerWeaponReceiveTypeIndex;
        int playerWeaponReceiveClassIndex = 0;
        int.TryParse(LocalStorage.playerWeaponReceiveClassIndex, out playerWeaponReceiveClassIndex);
        curLoadedData.playerWeaponReceiveClassIndex = playerWeaponReceiveClassIndex;
        curLoadedData.playerWeaponReceiveNameString = LocalStorage.playerWeaponReceiveNameString;
        int playerWeaponReceiveLevel = 0;
        int.TryParse(LocalStorage.playerWeaponReceiveLevelString, out playerWeaponReceiveLevel);
        curLoadedData.playerWeaponReceiveLevel = playerWeaponReceiveLevel;
        int playerWeaponReceiveSpeed = 0;
        int.TryParse(LocalStorage.playerWeaponReceiveSpeedString, out playerWeaponReceiveSpeed);
        curLoadedData.playerWeaponReceiveSpeed = playerWeaponReceiveSpeed;
        int playerWeaponReceiveDamage = 0;
        int.TryParse(LocalStorage.playerWeaponReceiveDamageString, out playerWeaponReceiveDamage);
        curLoadedData.playerWeaponReceiveDamage = playerWeaponReceiveDamage;
        int playerWeaponReceiveDurability = 0;
        int.TryParse(LocalStorage.playerWeaponReceiveDurabilityString, out playerWeaponReceiveDurability);
        curLoadedData.playerWeaponReceiveDurability = playerWeaponReceiveDurability;

        // Each index string becomes an int, and unreadable entries are kept as 0, so positions
        // match the saved list.
        if (LocalStorage.healthUpgradesIndexGrabbed != null && LocalStorage.healthUpgradesIndexGrabbed.Count > 0)
        {
            curLoadedData.healthUpgradesIndexGrabbed = new List<int>();

            for (int i = 0; i < LocalStorage.healthUpgradesIndexGrabbed.Count; i++)
            {
                int playerHealthUpgradesIndexGrabbed = 0;
                int.TryParse(LocalStorage.healthUpgradesIndexGrabbed[i], out playerHealthUpgradesIndexGrabbed);
                curLoadedData.healthUpgradesIndexGrabbed.Add(playerHealthUpgradesIndexGrabbed);
            }
        }
        else
        {
            // An empty or missing saved list gives an empty list, so curLoadedData's list is never
            // null after a parse.
            curLoadedData.healthUpgradesIndexGrabbed = new List<int>();
        }

        if (LocalStorage.leafCurrencyIndexGrabbed != null && LocalStorage.leafCurrencyIndexGrabbed.Count > 0)
        {
            curLoadedData.leafCurrencyIndexGrabbed = new List<int>();

            for (int i = 0; i < LocalStorage.leafCurrencyIndexGrabbed.Count; i++)
            {
                int playerLeafCurrencyIndexGrabbed = 0;
                int.TryParse(LocalStorage.leafCurrencyIndexGrabbed[i], out playerLeafCurrencyIndexGrabbed);
                curLoadedData.leafCurrencyIndexGrabbed.Add(playerLeafCurrencyIndexGrabbed);
            }
        }
        else
        {
            curLoadedData.leafCurrencyIndexGrabbed = new List<int>();
        }

        if (LocalStorage.enemyIndexDefeated != null && LocalStorage.enemyIndexDefeated.Count > 0)
        {
            curLoadedData.enemyIndexDefeated = new List<int>();

            for (int i = 0; i < LocalStorage.enemyIndexDefeated.Count; i++)
            {
                int playerEnemyIndexDefeated = 0;
                int.TryParse(LocalStorage.enemyIndexDefeated[i], out playerEnemyIndexDefeated);
                curLoadedData.enemyIndexDefeated.Add(playerEnemyIndexDefeated);
            }
        }
        else
        {
            curLoadedData.enemyIndexDefeated = new List<int>();
        }

        // Leaf counts parse to 0 when missing or unreadable.
        int playerGreenLeafCount = 0;
        int.TryParse(LocalStorage.playerGreenLeafCount, out playerGreenLeafCount);
        curLoadedData.playerGreenLeafCount = playerGreenLeafCount;

        int playerBlueLeafCount = 0;
        int.TryParse(LocalStorage.playerBlueLeafCount, out playerBlueLeafCount);
        curLoadedData.playerBlueLeafCount = playerBlueLeafCount;

        int playerRedLeafCount = 0;
        int.TryParse(LocalStorage.playerRedLeafCount, out playerRedLeafCount);
        curLoadedData.playerRedLeafCount = playerRedLeafCount;

        int playerGrabbedOldBugSword = 0;
        int.TryParse(LocalStorage.grabbedOldBugSword, out playerGrabbedOldBugSword);
        // The sword, boss, payment, talk and popup flags below all use the same rule: true only
        // when the stored number is exactly 1.
        curLoadedData.grabbedOldBugSword = playerGrabbedOldBugSword == 1 ? true : false;
        int playerGrabbedDarkFrogSword = 0;
        int.TryParse(LocalStorage.grabbedDarkFrogSword, out playerGrabbedDarkFrogSword);
        curLoadedData.grabbedDarkFrogSword = playerGrabbedDarkFrogSword == 1 ? true : false;
        int playerGrabbedWoundedBugSword = 0;
        int.TryParse(LocalStorage.grabbedWoundedBugSword, out playerGrabbedWoundedBugSword);
        curLoadedData.grabbedWoundedBugSword = playerGrabbedWoundedBugSword == 1 ? true : false;

        int playerGraphicsIndex = 0;
        int.TryParse(LocalStorage.playerGraphicsIndex, out playerGraphicsIndex);
        curLoadedData.playerGraphicsIndex = playerGraphicsIndex;
        int playerGraphicsIndexPrevious = 0;
        int.TryParse(LocalStorage.playerGraphicsIndexPrevious, out playerGraphicsIndexPrevious);
        curLoadedData.playerGraphicsIndexPrevious = playerGraphicsIndexPrevious;

        int playerDefeatedFrog = 0;
        int.TryParse(LocalStorage.defeatedFrog, out playerDefeatedFrog);
        curLoadedData.defeatedFrog = playerDefeatedFrog == 1 ? true : false;
        int playerDefeatedWasp = 0;
        int.TryParse(LocalStorage.defeatedWasp, out playerDefeatedWasp);
        curLoadedData.defeatedWasp = playerDefeatedWasp == 1 ? true : false;
        int playerDefeatedTigerBeetle = 0;
        int.TryParse(LocalStorage.defeatedTigerBeetle, out playerDefeatedTigerBeetle);
        curLoadedData.defeatedTigerBeetle = playerDefeatedTigerBeetle == 1 ? true : false;

        int playerPayedSnail = 0;
        int.TryParse(LocalStorage.payedSnail, out playerPayedSnail);
        curLoadedData.payedSnail = playerPayedSnail == 1 ? true : false;
        int playerPayedWalkingStick = 0;
        int.TryParse(LocalStorage.payedWalkingStick, out playerPayedWalkingStick);
        curLoadedData.payedWalkingStick = playerPayedWalkingStick == 1 ? true : false;
        int playerPayedDarkFrog = 0;
        int.TryParse(LocalStorage.payedDarkFrog, out playerPayedDarkFrog);
        curLoadedData.payedDarkFrog = playerPayedDarkFrog == 1 ? true : false;
        int playerPayedOldBug = 0;
        int.TryParse(LocalStorage.payedOldBug, out playerPayedOldBug);
        curLoadedData.payedOldBug = playerPayedOldBug == 1 ? true : false;

        int playerTalkedToBorderBug = 0;
        int.TryParse(LocalStorage.playerTalkedToBorderBug, out playerTalkedToBorderBug);
        curLoadedData.playerTalkedToBorderBug = playerTalkedToBorderBug == 1 ? true : false;
        int playerTalkedToSLug = 0;
        int.TryParse(LocalStorage.playerTalkedToSlug, out playerTalkedToSLug);
        curLoadedData.playerTalkedToSlug = playerTalkedToSLug == 1 ? true : false;

        int playerSawKickPopup = 0;
        int.TryParse(LocalStorage.playerSawKickPopup, out playerSawKickPopup);
        curLoadedData.playerSawKickPopup = playerSawKickPopup == 1 ? true : false;
        int playerSawDodgePopup = 0;
        int.TryParse(LocalStorage.playerSawDodgePopup, out playerSawDodgePopup);
        curLoadedData.playerSawDodgePopup = playerSawDodgePopup == 1 ? true : false;
        int playerSawFocusPopup = 0;
        int.TryParse(LocalStorage.playerSawFocusPopup, out playerSawFocusPopup);
        curLoadedData.playerSawFocusPopup = playerSawFocusPopup == 1 ? true : false;
        int playerSawAttackPopup = 0;
        int.TryParse(LocalStorage.playerSawAttackPopup, out playerSawAttackPopup);
        curLoadedData.playerSawAttackPopup = playerSawAttackPopup == 1 ? true : false;
        int playerSawMovementPopup = 0;
        int.TryParse(LocalStorage.playerSawMovementPopup, out playerSawMovementPopup);
        curLoadedData.playerSawMovementPopup = playerSawMovementPopup == 1 ? true : false;
        int playerSawWeaponBreakPopup = 0;
        int.TryParse(LocalStorage.playerSawWeaponBreakPopup, out playerSawWeaponBreakPopup);
        curLoadedData.playerSawWeaponBreakPopup = playerSawWeaponBreakPopup == 1 ? true : false;

        int playerSawFrogKilledPopup = 0;
        int.TryParse(LocalStorage.playerSawFrogKilledPopup, out playerSawFrogKilledPopup);
        curLoadedData.playerSawFrogKilledPopup = playerSawFrogKilledPopup == 1 ? true : false;
        int playerSawWaspKilledPopup = 0;
        int.TryParse(LocalStorage.playerSawWaspKilledPopup, out playerSawWaspKilledPopup);
        curLoadedData.playerSawWaspKilledPopup = playerSawWaspKilledPopup == 1 ? true : false;
        int playerSawTigerBeetleKilledPopup = 0;
        int.TryParse(LocalStorage.playerSawTigerBeetleKilledPopup, out playerSawTigerBeetleKilledPopup);
        curLoadedData.playerSawTigerBeetleKilledPopup = playerSawTigerBeetleKilledPopup == 1 ? true : false;

        // Plain ints. In SaveDataToFile the enter type is written from an enum cast to int, so it
        // parses back to that enum's number.
        int playerAreaIndex = 0;
        int.TryParse(LocalStorage.playerAreaIndex, out playerAreaIndex);
        curLoadedData.playerAreaIndex = playerAreaIndex;
        int playerAreaEnterType = 0;
        int.TryParse(LocalStorage.playerAreaEnterType, out playerAreaEnterType);
        curLoadedData.playerAreaEnterType = playerAreaEnterType;

        int playerFerryArriveIndex = 0;
        int.TryParse(LocalStorage.playerFerryArriveIndex, out playerFerryArriveIndex);
        curLoadedData.playerFerryArriveIndex = playerFerryArriveIndex;

        // Boss count is kept as a number, not a flag, so values above 1 survive the round trip.
        int bossesDefeated = 0;
        int.TryParse(LocalStorage.bossesDefeatedCount, out bossesDefeated);
        curLoadedData.bossesDefeatedCount = bossesDefeated;

        int grabbedGinseng = 0;
        int.TryParse(LocalStorage.playerGrabbedGinseng, out grabbedGinseng);
        curLoadedData.playerGrabbedGinseng = grabbedGinseng == 1 ? true : false;

        // SaveDataToFile(false) skips the snapshot of live game state and goes straight to
        // SaveData, so the file is rewritten from the LocalStorage values just parsed.
        if (_save)
        {
            SaveDataToFile(false);
        }
    }

    /// <summary>
    /// Copies LocalStorage into SteamStorage and writes it to disk. Scalar fields are always
    /// overwritten, and list fields are replaced whenever the LocalStorage list exists, so an
    /// emptied list in LocalStorage also clears the one in SteamStorage.
    /// </summary>
    public void SaveData()
    {
        SteamStorage.playerSawIntro = LocalStorage.playerSawIntro;
        SteamStorage.playerSawOutro = LocalStorage.playerSawOutro;

        SteamStorage.globalTimer = LocalStorage.globalTimer;

        SteamStorage.playerGotWings = LocalStorage.playerGotWings;
        SteamStorage.playerWeaponEquippedIndex = LocalStorage.playerWeaponEquippedIndex;

        // The ID list alone decides for all eight weapon lists: they are rebuilt together and
        // filled up to the ID list's count, so LocalStorage's other seven weapon lists must exist
        // and be at least that long.
        if (LocalStorage.playerWeaponsUniqueID != null)
        {
            // New lists on each save, so SteamStorage holds its own copies and no entries from an
            // earlier save remain.
            SteamStorage.playerWeaponsUniqueID = new List<string>();
            SteamStorage.playerWeaponsTypeIndex = new List<string>();
            SteamStorage.playerWeaponsClassIndex = new List<string>();
            SteamStorage.playerWeaponsNameString = new List<string>();
            SteamStorage.playerWeaponsLevelString = new List<string>();
            SteamStorage.playerWeaponsSpeedString = new List<string>();
            SteamStorage.playerWeaponsDamageString = new List<string>();
            SteamStorage.playerWeaponsDurabilityString = new List<string>();

            for (int i = 0; i < LocalStorage.playerWeaponsUniqueID.Count; i++)
            {
                SteamStorage.playerWeaponsUniqueID.Add(LocalStorage.playerWeaponsUniqueID[i]);
                SteamStorage.playerWeaponsTypeIndex.Add(LocalStorage.playerWeaponsTypeIndex[i]);
                SteamStorage.playerWeaponsClassIndex.Add(LocalStorage.playerWeaponsClassIndex[i]);
                SteamStorage.playerWeaponsNameString.Add(LocalStorage.playerWeaponsNameString[i]);
                SteamStorage.playerWeaponsLevelString.Add(LocalStorage.playerWeaponsLevelString[i]);
                SteamStorage.playerWeaponsSpeedString.Add(LocalStorage.playerWeaponsSpeedString[i]);
                SteamStorage.playerWeaponsDamageString.Add(LocalStorage.playerWeaponsDamageString[i]);
                SteamStorage.playerWeaponsDurabilityString.Add(LocalStorage.playerWeaponsDurabilityString[i]);
            }
        }

        // Received-weapon strings are assigned directly, each to the field of the same name.
        SteamStorage.playerWeaponReceiveUniqueID = LocalStorage.playerWeaponReceiveUniqueID;
        SteamStorage.playerWeaponReceiveNameString = LocalStorage.playerWeaponReceiveNameString;
        SteamStorage.playerWeaponReceiveLevelString = LocalStorage.playerWeaponReceiveLevelString;
        SteamStorage.playerWeaponReceiveDamageString = LocalStorage.playerWeaponReceiveDamageString;
        SteamStorage.playerWeaponReceiveSpeedString = LocalStorage.playerWeaponReceiveSpeedString;
        SteamStorage.playerWeaponReceiveDurabilityString = LocalStorage.playerWeaponReceiveDurabilityString;
        SteamStorage.playerWeaponReceiveTypeIndex = LocalStorage.playerWeaponReceiveTypeIndex;
        SteamStorage.playerWeaponReceiveClassIndex = LocalStorage.playerWeaponReceiveClassIndex;
        // A null LocalStorage list keeps SteamStorage's current one, and an empty list clears it.
        // In LoadData the opposite direction ignores empty lists.
        if (LocalStorage.healthUpgradesIndexGrabbed != null)
        {
            SteamStorage.healthUpgradesIndexGrabbed = new List<string>();

            for (int i = 0; i < LocalStorage.healthUpgradesIndexGrabbed.Count; i++)
            {
                SteamStorage.healthUpgradesIndexGrabbed.Add(LocalStorage.healthUpgradesIndexGrabbed[i]);
            }
        }

        if (LocalStorage.leafCurrencyIndexGrabbed != null)
        {
            SteamStorage.leafCurrencyIndexGrabbed = new List<string>();

            for (int i = 0; i < LocalStorage.leafCurrencyIndexGrabbed.Count; i++)
            {
                SteamStorage.leafCurrencyIndexGrabbed.Add(LocalStorage.leafCurrencyIndexGrabbed[i]);
            }
        }

        if (LocalStorage.enemyIndexDefeated != null)
        {
            SteamStorage.enemyIndexDefeated = new List<string>();

            for (int i = 0; i < LocalStorage.enemyIndexDefeated.Count; i++)
            {
                SteamStorage.enemyIndexDefeated.Add(LocalStorage.enemyIndexDefeated[i]);
            }
        }

        // The remaining scalars mirror the set LoadData copies out, so the file gets back every
        // field the load read.
        SteamStorage.playerGreenLeafCount = LocalStorage.playerGreenLeafCount;
        SteamStorage.playerBlueLeafCount = LocalStorage.playerBlueLeafCount;
        SteamStorage.playerRedLeafCount = LocalStorage.playerRedLeafCount;

        SteamStorage.grabbedOldBugSword = LocalStorage.grabbedOldBugSword;
        SteamStorage.grabbedDarkFrogSword = LocalStorage.grabbedDarkFrogSword;
        SteamStorage.grabbedWoundedBugSword = LocalStorage.grabbedWoundedBugSword;

        SteamStorage.playerGraphicsIndex = LocalStorage.playerGraphicsIndex;
        SteamStorage.playerGraphicsIndexPrevious = LocalStorage.playerGraphicsIndexPrevious;

        SteamStorage.defeatedFrog = LocalStorage.defeatedFrog;
        SteamStorage.defeatedWasp = LocalStorage.defeatedWasp;
        SteamStorage.defeatedTigerBeetle = LocalStorage.defeatedTigerBeetle;

        SteamStorage.payedSnail = LocalStorage.payedSnail;
        SteamStorage.payedWalkingStick = LocalStorage.payedWalkingStick;
        SteamStorage.payedDarkFrog = LocalStorage.payedDarkFrog;
        SteamStorage.payedOldBug = LocalStorage.payedOldBug;

        SteamStorage.playerTalkedToSlug = LocalStorage.playerTalkedToSlug;
        SteamStorage.playerTalkedToBorderBug = LocalStorage.playerTalkedToBorderBug;

        SteamStorage.playerSawKickPopup = LocalStorage.playerSawKickPopup;
        SteamStorage.playerSawDodgePopup = LocalStorage.playerSawDodgePopup;
        SteamStorage.playerSawFocusPopup = LocalStorage.playerSawFocusPopup;
        SteamStorage.playerSawAttackPopup = LocalStorage.playerSawAttackPopup;
        SteamStorage.playerSawMovementPopup = LocalStorage.playerSawMovementPopup;
        SteamStorage.playerSawWeaponBreakPopup = LocalStorage.playerSawWeaponBreakPopup;

        SteamStorage.playerSawFrogKilledPopup = LocalStorage.playerSawFrogKilledPopup;
        SteamStorage.playerSawWaspKilledPopup = LocalStorage.playerSawWaspKilledPopup;
        SteamStorage.playerSawTigerBeetleKilledPopup = LocalStorage.playerSawTigerBeetleKilledPopup;

        SteamStorage.playerAreaIndex = LocalStorage.playerAreaIndex;
        SteamStorage.playerAreaEnterType = LocalStorage.playerAreaEnterType;

        SteamStorage.playerFerryArriveIndex = LocalStorage.playerFerryArriveIndex;

        SteamStorage.bossesDefeatedCount = LocalStorage.bossesDefeatedCount;

        SteamStorage.playerGrabbedGinseng = LocalStorage.playerGrabbedGinseng;
        // This is the only place in this class where progress reaches disk, apart from
        // ClearData's direct save.
        SaveLoadFile.Save(SteamStorage);
    }

    /// <summary>
    /// Wipes progress. All three stores are replaced by new objects, the blank SteamStorage is
    /// written to the file, and LoadData reads it back, which parses and saves once more. With
    /// _excludeHealth true the three health-upgrade lists are not assigned here, so they keep
    /// whatever a new SteamCloudPrefs or LoadedData starts with.
    /// </summary>
    public void ClearData(bool _excludeHealth)
    {
        // Fresh objects rather than cleared fields, so no value from the previous state survives
        // in them.
        SteamStorage = new SteamCloudPrefs();

        LocalStorage = new SteamCloudPrefs();

        curLoadedData = new LoadedData();

        LocalStorage.playerWeaponsUniqueID = new List<string>();
        LocalStorage.playerWeaponsTypeIndex = new List<string>();
        LocalStorage.playerWeaponsClassIndex = new List<string>();
        LocalStorage.playerWeaponsNameString = new List<string>();
        LocalStorage.playerWeaponsLevelString = new List<string>();
        LocalStorage.playerWeaponsSpeedString = new List<string>();
        LocalStorage.playerWeaponsDamageString = new List<string>();
        LocalStorage.playerWeaponsDurabilityString = new List<string>();

        LocalStorage.enemyIndexDefeated = new List<string>();
        // Health lists are only reset when _excludeHealth is false, and the same check repeats for
        // SteamStorage and curLoadedData below.
        if (!_excludeHealth)
        {
            LocalStorage.healthUpgradesIndexGrabbed = new List<string>();
        }
        LocalStorage.leafCurrencyIndexGrabbed = new List<string>();

        SteamStorage.playerWeaponsUniqueID = new List<string>();
        SteamStorage.playerWeaponsTypeIndex = new List<string>();
        SteamStorage.playerWeaponsClassIndex = new List<string>();
        SteamStorage.playerWeaponsNameString = new List<string>();
        SteamStorage.playerWeaponsLevelString = new List<string>();
        SteamStorage.playerWeaponsSpeedString = new List<string>();
        SteamStorage.playerWeaponsDamageString = new List<string>();
        SteamStorage.playerWeaponsDurabilityString = new List<string>();

        SteamStorage.enemyIndexDefeated = new List<string>();
        if (!_excludeHealth)
        {
            SteamStorage.healthUpgradesIndexGrabbed = new List<string>();
        }

        SteamStorage.leafCurrencyIndexGrabbed = new List<string>();

        curLoadedData.playerWeaponsUniqueID = new List<int>();
        curLoadedData.playerWeaponsTypeIndex = new List<int>();
        curLoadedData.playerWeaponsClassIndex = new List<int>();
        curLoadedData.playerWeaponsNameString = new List<string>();
        curLoadedData.playerWeaponsLevelString = new List<int>();
        curLoadedData.playerWeaponsSpeedString = new List<int>();
        curLoadedData.playerWeaponsDamageString = new List<int>();
        curLoadedData.playerWeaponsDurabilityString = new List<int>();

        curLoadedData.enemyIndexDefeated = new List<int>();

        if (!_excludeHealth)
        {
            curLoadedData.healthUpgradesIndexGrabbed = new List<int>();
        }

        curLoadedData.leafCurrencyIndexGrabbed = new List<int>();

        // Written before the reload, so LoadData finds this blank state in the file rather than
        // the previous save.
        SaveLoadFile.Save(SteamStorage);

        // LocalStorage and curLoadedData are rebuilt from the file just written. Where the saved
        // health list is null or empty, LoadData keeps LocalStorage's current one.
        LoadData();
    }

    /// <summary>
    /// Saves progress. With _quit true and a GameManager present, it first rebuilds LocalStorage
    /// from live state, mostly SetupManager fields plus the weapons and area from GameManager, and
    /// stores settings in PlayerPrefs. Each call then runs SaveData, so with _quit false the file
    /// gets LocalStorage as it stands.
    /// </summary>
    public void SaveDataToFile(bool _quit)
    {
        if (_quit)
        {
            // Without a GameManager the snapshot is skipped, and the last LocalStorage values are
            // saved unchanged.
            if (GameManager.instance != null)
            {
                // Bools are written as "1" or "0", the form ParseData reads back with its
                // equal-to-1 rule.
                LocalStorage.playerSawIntro = SetupManager.instance.playerSawIntro == true ? "1" : "0";
                LocalStorage.playerSawOutro = SetupManager.instance.playerSawOutro == true ? "1" : "0";
                LocalStorage.globalTimer = SetupManager.instance.globalTime.ToString(CultureInfo.InvariantCulture);

                LocalStorage.playerGotWings = SetupManager.instance.playerGotWings == true ? "1" : "0";
                // Numbers become text by concatenation with an empty string, so an index of 2 is
                // stored as "2".
                LocalStorage.playerWeaponEquippedIndex = GameManager.instance.playerCharacter.weaponEquippedIndex + "";
                // Weapon lists are rebuilt, not appended to, so a weapon no longer held in play is
                // not carried into the save.
                LocalStorage.playerWeaponsUniqueID = new List<string>();
                LocalStorage.playerWeaponsNameString = new List<string>();
                LocalStorage.playerWeaponsLevelString = new List<string>();
                LocalStorage.playerWeaponsDamageString = new List<string>();
                LocalStorage.playerWeaponsSpeedString = new List<string>();
                LocalStorage.playerWeaponsDurabilityString = new List<string>();

                LocalStorage.playerWeaponsTypeIndex = new List<string>();
                LocalStorage.playerWeaponsClassIndex = new List<string>();
                // Each weapon adds one entry to each of the eight lists in the same pass, keeping
                // them aligned by index. Type and class enums are stored as their int values, so
                // one with value 2 becomes "2".
                for (int i = 0; i < GameManager.instance.playerCharacter.myWeapons.Count; i++)
                {
                    WeaponData tempW = GameManager.instance.playerCharacter.myWeapons[i];
                    LocalStorage.playerWeaponsUniqueID.Add(tempW.uniqueID + "");
                    LocalStorage.playerWeaponsNameString.Add(tempW.nameString);
                    LocalStorage.playerWeaponsLevelString.Add(tempW.level + "");
                    LocalStorage.playerWeaponsDamageString.Add(tempW.damage + "");
                    LocalStorage.playerWeaponsSpeedString.Add(tempW.speed + "");
                    LocalStorage.playerWeaponsDurabilityString.Add(tempW.durability + "");
                    LocalStorage.playerWeaponsTypeIndex.Add((int)tempW.myWeaponType + "");
                    LocalStorage.playerWeaponsClassIndex.Add((int)tempW.myWeaponClass + "");
                }

                // The pending received weapon comes from SetupManager as eight single values
                // turned into strings.
                LocalStorage.playerWeaponReceiveUniqueID = SetupManager.instance.playerWeaponReceiveUniqueID + "";
                LocalStorage.playerWeaponReceiveNameString = SetupManager.instance.playerWeaponReceiveNameString;
                LocalStorage.playerWeaponReceiveLevelString = SetupManager.instance.playerWeaponReceiveLevel + "";
                LocalStorage.playerWeaponReceiveDamageString = SetupManager.instance.playerWeaponReceiveDamage + "";
                LocalStorage.playerWeaponReceiveSpeedString = SetupManager.instance.playerWeaponReceiveSpeed + "";
                LocalStorage.playerWeaponReceiveDurabilityString = SetupManager.instance.playerWeaponReceiveDurability + "";
                LocalStorage.playerWeaponReceiveTypeIndex = SetupManager.instance.playerWeaponReceiveTypeIndex + "";
                LocalStorage.playerWeaponReceiveClassIndex = SetupManager.instance.playerWeaponReceiveClassIndex + "";
                // Index lists are rebuilt from SetupManager's int lists, one string per index in
                // the same order.
                LocalStorage.healthUpgradesIndexGrabbed = new List<string>();
                for (int i = 0; i < SetupManager.instance.healthUpgradeGrabbedIndex.Count; i++)
                {
                    int tempHealthGrabbedIndex = SetupManager.instance.healthUpgradeGrabbedIndex[i];
                    LocalStorage.healthUpgradesIndexGrabbed.Add(tempHealthGrabbedIndex + "");
                }

                LocalStorage.leafCurrencyIndexGrabbed = new List<string>();
                for (int i = 0; i < SetupManager.instance.leafCurrencyGrabbedIndex.Count; i++)
                {
                    int tempLeafCurrencyIndex = SetupManager.instance.leafCurrencyGrabbedIndex[i];
                    LocalStorage.leafCurrencyIndexGrabbed.Add(tempLeafCurrencyIndex + "");
                }

                LocalStorage.enemyIndexDefeated = new List<string>();
                for (int i = 0; i < SetupManager.instance.enemyDefeatedIndex.Count; i++)
                {
                    int tempEnemyDefeatedIndex = SetupManager.instance.enemyDefeatedIndex[i];
                    LocalStorage.enemyIndexDefeated.Add(tempEnemyDefeatedIndex + "");
                }
                LocalStorage.playerSawFocusPopup = SetupManager.instance.playerSawFocusPopup == true ? "1" : "0";
                LocalStorage.playerSawAttackPopup = SetupManager.instance.playerSawAttackPopup == true ? "1" : "0";
                LocalStorage.playerSawKickPopup = SetupManager.instance.playerSawKickPopup == true ? "1" : "0";
                LocalStorage.playerSawDodgePopup = SetupManager.instance.playerSawDodgePopup == true ? "1" : "0";
                LocalStorage.playerSawMovementPopup = SetupManager.instance.playerSawMovementPopup == true ? "1" : "0";
                LocalStorage.playerSawWeaponBreakPopup = SetupManager.instance.playerSawWeaponBreakPopup == true ? "1" : "0";
                LocalStorage.playerSawFrogKilledPopup = SetupManager.instance.playerSawFrogKilledPopup == true ? "1" : "0";
                LocalStorage.playerSawWaspKilledPopup = SetupManager.instance.playerSawWaspKilledPopup == true ? "1" : "0";
                LocalStorage.playerSawTigerBeetleKilledPopup = SetupManager.instance.playerSawTigerBeetleKilledPopup == true ? "1" : "0";
                LocalStorage.grabbedOldBugSword = SetupManager.instance.playerGrabbedOldBugWeapon == true ? "1" : "0";
                LocalStorage.grabbedWoundedBugSword = SetupManager.instance.playerGrabbedWoundedBugWeapon == true ? "1" : "0";
                LocalStorage.grabbedDarkFrogSword = SetupManager.instance.playerGrabbedDarkFrogWeapon == true ? "1" : "0";
                LocalStorage.playerGraphicsIndex = SetupManager.instance.playerGraphicsIndex + "";
                LocalStorage.playerGraphicsIndexPrevious = SetupManager.instance.playerGraphicsIndexPrevious + "";
                LocalStorage.defeatedFrog = SetupManager.instance.playerDefeatedFrog == true ? "1" : "0";
                LocalStorage.defeatedWasp = SetupManager.instance.playerDefeatedWasp == true ? "1" : "0";
                LocalStorage.defeatedTigerBeetle = SetupManager.instance.playerDefeatedTigerBeetle == true ? "1" : "0";
                LocalStorage.playerSawIntro = SetupManager.instance.playerSawIntro == true ? "1" : "0";
                LocalStorage.playerSawOutro = SetupManager.instance.playerSawOutro == true ? "1" : "0";
                LocalStorage.payedSnail = SetupManager.instance.playerPayedSnail == true ? "1" : "0";
                LocalStorage.payedWalkingStick = SetupManager.instance.playerPayedWalkingStick == true ? "1" : "0";
                LocalStorage.payedDarkFrog = SetupManager.instance.playerPayedDarkFrog == true ? "1" : "0";
                LocalStorage.payedOldBug = SetupManager.instance.playerPayedOldBug == true ? "1" : "0";
                LocalStorage.playerTalkedToBorderBug = SetupManager.instance.playerTalkedToBorderBug == true ? "1" : "0";
                LocalStorage.playerTalkedToSlug = SetupManager.instance.playerTalkedToSlug == true ? "1" : "0";
                LocalStorage.playerGreenLeafCount = SetupManager.instance.playerGreenLeafCount + "";
                LocalStorage.playerBlueLeafCount = SetupManager.instance.playerBlueLeafCount + "";
                LocalStorage.playerRedLeafCount = SetupManager.instance.playerRedLeafCount + "";

                // Settings go to PlayerPrefs under their own keys rather than into the save
                // object, so ClearData leaves them untouched.
                PlayerPrefs.SetInt("resolutionIndex", SetupManager.instance.resolutionIndex);
                PlayerPrefs.SetFloat("audioVolume", SetupManager.instance.audioVolume);
                PlayerPrefs.SetFloat("musicVolume", SetupManager.instance.musicVolume);
                // PlayerPrefs has no bool setter, so vsync is stored as 1 or 0.
                PlayerPrefs.SetInt("vsync", SetupManager.instance.vSync == true ? 1 : 0);

                // Once GameManager's playerGrabbedGinseng is set, the area index and enter type
                // are no longer overwritten, so the save keeps the values LocalStorage already
                // held.
                if (!GameManager.instance.playerGrabbedGinseng)
                {
                    LocalStorage.playerAreaIndex = GameManager.instance.curPlayerArea.myIndex + "";
                    LocalStorage.playerAreaEnterType = (int)GameManager.instance.curPlayerAreaEnterType + "";
                }

                LocalStorage.playerFerryArriveIndex = SetupManager.instance.playerFerryArriveIndex + "";

                LocalStorage.bossesDefeatedCount = SetupManager.instance.bossesDefeatedCount + "";

                // The stored ginseng flag is read from SetupManager, not from the GameManager
                // field checked above.
                LocalStorage.playerGrabbedGinseng = SetupManager.instance.playerGrabbedGinseng == true ? "1" : "0";
            }
        }
        // Runs whether or not the snapshot above ran, so every call ends by copying LocalStorage
        // into SteamStorage and writing the file.
        SaveData();
    }

    /// <summary>
    /// Unity calls this when the application quits, so live state is captured and written on exit.
    /// </summary>
    void OnApplicationQuit()
    {
        SaveDataToFile(true);
    }

    /// <summary>
    /// Public entry for the same full save as on quit: it captures live state, then writes the
    /// file.
    /// </summary>
    public void UpdateSaveData()
    {
        SaveDataToFile(true);
    }
}//e script
