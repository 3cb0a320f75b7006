/*
 * Plain data structs with no methods: LoadedData holds game progress values such as flags, weapon
 * stats, currency counts, pickup lists, timer and area position; NpcTextData describes one NPC
 * dialogue entry, including conversation indices, currency checks, timers and Transform targets;
 * WeaponData describes one weapon's stats, experience and enum type and class.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Because this is a struct, assigning it copies the value fields, but the List fields are
/// references, so a copy shares the same list objects as the original.
/// </summary>
public struct LoadedData
{
	// progress

	public bool playerSawIntro;
	public bool playerSawOutro;
	public bool playerGotWings;

	// weapons

	public int playerWeaponEquippedIndex;

	/// <summary>
	/// Each owned weapon's fields are spread over these separate lists, and nothing in the struct
	/// ties their lengths or orders together, so code filling them has to keep them in step.
	/// </summary>
	public List<int> playerWeaponsUniqueID;
	public List<string> playerWeaponsNameString;
	public List<int> playerWeaponsLevelString;
	public List<int> playerWeaponsDamageString;
	public List<int> playerWeaponsSpeedString;
	public List<int> playerWeaponsDurabilityString;
	public List<int> playerWeaponsTypeIndex;
	public List<int> playerWeaponsClassIndex;

	/// <summary>
	/// One weapon stored field by field, with the same stats as WeaponData but without its
	/// experience fields.
	/// </summary>
	public int playerWeaponReceiveUniqueID;
	public string playerWeaponReceiveNameString;
	public int playerWeaponReceiveLevel;
	public int playerWeaponReceiveDamage;
	public int playerWeaponReceiveSpeed;
	public int playerWeaponReceiveDurability;
	public int playerWeaponReceiveTypeIndex;
	public int playerWeaponReceiveClassIndex;

	// shop

	public bool grabbedWoundedBugSword;
	public bool grabbedOldBugSword;
	public bool grabbedDarkFrogSword;

	public bool payedSnail;
	public bool payedWalkingStick;
	public bool payedOldBug;
	public bool payedDarkFrog;

	// slightly unlocked gears

	public bool playerTalkedToBorderBug;
	public bool playerTalkedToSlug;
	public bool defeatedFrog;
	public bool defeatedWasp;
	public bool defeatedTigerBeetle;

	// graphics

	public int playerGraphicsIndex;
	public int playerGraphicsIndexPrevious;

	// currency

	public int playerGreenLeafCount;
	public int playerBlueLeafCount;
	public int playerRedLeafCount;

	// pickups

	public List<int> healthUpgradesIndexGrabbed;
	public List<int> leafCurrencyIndexGrabbed;
	public List<int> enemyIndexDefeated;

	// popup saves

	public bool playerSawFocusPopup;
	public bool playerSawAttackPopup;
	public bool playerSawKickPopup;
	public bool playerSawDodgePopup;
	public bool playerSawMovementPopup;
	public bool playerSawWeaponBreakPopup;

	public bool playerSawFrogKilledPopup;
	public bool playerSawWaspKilledPopup;
	public bool playerSawTigerBeetleKilledPopup;

	// map stuff

	// speedrun timer
	public float globalTimer;

	// area position saves
	public int playerAreaIndex;
	public int playerAreaEnterType;
	public int playerFerryArriveIndex;

	// boss timers/counters
	public int bossesDefeatedCount;

	// apple thing
	public bool playerGrabbedGinseng;
}

/// <summary>
/// The Transform fields hold scene object references, so copying this struct copies the references,
/// not the objects.
/// </summary>
public struct NpcTextData
{
	public enum ProgressType
	{
		Time, Distance, Currency, Choice
	}

	public enum CurrencyCheckType
	{
		Green, Blue, Red
	}

	public string stringDisplay;
	public int backMeshIndex;
	public int charVisRate;
	/// <summary>
	/// In a default-initialised struct this is Time, and currencyCheckType below is Green, because
	/// each is the first enum member.
	/// </summary>
	public ProgressType myProgressType;

	public CurrencyCheckType currencyCheckType;
	public int currencyFalseConversationIndex;
	public int currencyTrueConversationIndex;
	public int currencyCountNeeded;

	public bool doUnlockWings;

	public bool buyOldBugSword;
	public bool buyDarkFrogSword;

	public bool startOtherMonologue;
	public int otherMonologueIndex;

	public Transform updatedTransformFollow;

	public int choiceAgreeConversationIndex;
	public int choiceDisagreeConversationIndex;

	public int hideTextDur;
	public int timerDur;

	public Transform dstTrTo;
	public Transform dstTrFrom;
	public float dstProceed;

	public bool setHostile;
}

public struct WeaponData
{
	public enum WeaponClass
	{
		Sword,
		Spear
	}
	public enum WeaponType
	{
		Green, Blue, Red, Purple, Dull
	}

	public int uniqueID;
	/// <summary>
	/// A second identifier beside uniqueID, so a weapon carries both a stable ID and a position
	/// index.
	/// </summary>
	public int indexInArray;
	public string nameString;
	public int level;
	public int damage;
	public int speed;
	public int durability;
	public float expNeeded; // total threshold needed as a sum, not incremental
	public float expCur;
	public int improveIndex;

	public WeaponType myWeaponType;
	/// <summary>
	/// A default WeaponData has class Sword and type Green, the first member of each enum.
	/// </summary>
	public WeaponClass myWeaponClass;

}
