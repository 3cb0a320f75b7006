/*
 * Defines the save record that SaveLoadFile turns into JSON with JsonUtility, using only public
 * fields whose values are all strings or lists of strings. Single values default to "0" and lists
 * start empty. A newly constructed instance, such as the one Load writes when no file exists,
 * therefore serializes to a complete set of zero values.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// JsonUtility only includes a class marked Serializable, and only its public fields.
/// </summary>
[System.Serializable]
public class SteamCloudPrefs
{
	/// <summary>
	/// Flags and numbers alike are stored as text, so any reader must parse them. The "0" default
	/// covers both a false flag and a zero count.
	/// </summary>
	public string playerSawIntro = "0";

	public string playerSawOutro = "0";

	public string playerGotWings = "0";

	public string playerWeaponEquippedIndex = "0";

	/// <summary>
	/// Lists are created empty, so a new instance never has a null list to serialize.
	/// </summary>
	public List<string> playerWeaponsUniqueID = new List<string>();

	public List<string> playerWeaponsNameString = new List<string>();

	public List<string> playerWeaponsLevelString = new List<string>();

	public List<string> playerWeaponsDamageString = new List<string>();

	public List<string> playerWeaponsSpeedString = new List<string>();

	public List<string> playerWeaponsDurabilityString = new List<string>();

	public List<string> playerWeaponsTypeIndex = new List<string>();

	public List<string> playerWeaponsClassIndex = new List<string>();

	public string playerWeaponReceiveUniqueID = "0";

	public string playerWeaponReceiveNameString = "0";

	public string playerWeaponReceiveLevelString = "0";

	public string playerWeaponReceiveDamageString = "0";

	public string playerWeaponReceiveSpeedString = "0";

	public string playerWeaponReceiveDurabilityString = "0";

	public string playerWeaponReceiveTypeIndex = "0";

	public string playerWeaponReceiveClassIndex = "0";

	public string grabbedWoundedBugSword = "0";

	public string grabbedOldBugSword = "0";

	public string grabbedDarkFrogSword = "0";

	public string payedSnail = "0";

	public string payedWalkingStick = "0";

	public string payedOldBug = "0";

	public string payedDarkFrog = "0";

	public string playerTalkedToBorderBug = "0";

	public string playerTalkedToSlug = "0";

	public string defeatedFrog = "0";

	public string defeatedWasp = "0";

	public string defeatedTigerBeetle = "0";

	public string playerGraphicsIndex = "0";

	public string playerGraphicsIndexPrevious = "0";

	public string playerGreenLeafCount = "0";

	public string playerBlueLeafCount = "0";

	public string playerRedLeafCount = "0";

	/// <summary>
	/// These index lists store their indices as strings, while SetupManager's own index lists hold
	/// ints.
	/// </summary>
	public List<string> healthUpgradesIndexGrabbed = new List<string>();

	public List<string> leafCurrencyIndexGrabbed = new List<string>();

	public List<string> enemyIndexDefeated = new List<string>();

	public string playerSawFocusPopup = "0";

	public string playerSawAttackPopup = "0";

	public string playerSawKickPopup = "0";

	public string playerSawDodgePopup = "0";

	public string playerSawMovementPopup = "0";

	public string playerSawWeaponBreakPopup = "0";

	public string playerSawFrogKilledPopup = "0";

	public string playerSawWaspKilledPopup = "0";

	public string playerSawTigerBeetleKilledPopup = "0";

	/// <summary>
	/// The timer is also text, so a fractional time has to be formatted when saved and parsed when
	/// loaded.
	/// </summary>
	public string globalTimer = "0";

	public string playerAreaIndex = "0";

	public string playerAreaEnterType = "0";

	public string playerFerryArriveIndex = "0";

	/// <summary>
	/// The boss count defaults to "0", matching the 0 that SetupManager sets before the intro is
	/// seen.
	/// </summary>
	public string bossesDefeatedCount = "0";

	public string playerGrabbedGinseng = "0";
}
