/*
 * Drives one scene's game flow from a single MonoBehaviour that other scripts reach through the
 * static instance. Awake and Start set frame-count durations, collect areas, menu rows and UI
 * pieces from container children, and apply saved settings and progress from SetupManager and
 * ProgressManager. Update then runs, in a fixed order each frame, the title, intro, popup, death,
 * ginseng and outro sequences, the fade overlay, area exits and the pause menu. Much of this reads
 * flags such as playerDead and playerInOutro, which nothing here sets to true. An area change goes
 * through InitGoToArea, then UpdateToNewArea near full black, then GoToArea.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using TMPro.Examples;
using Ibuprogames.VintageAsset;

/// <summary>
/// Scene-wide controller that the rest of the game talks to through the static instance. Timers
/// here are frame counters compared against durations set in Awake, while fades, zooms and motion
/// use lerps scaled by Time.deltaTime, so the two kinds of timing react differently to frame rate.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake to the GameManager that woke last. This class also goes through it
    /// (instance.globalAudioSource2, instance.playerInMonologue), so it is usable only after Awake
    /// has run.
    /// </summary>
    public static GameManager instance;

    /// <summary>
    /// Set once by Quit. While true the overlay colour is forced to opaque black every frame and
    /// the interaction prompt is hidden, until Application.Quit runs 0.25 seconds later.
    /// </summary>
    bool tryingToQuit;

    /// <summary>
    /// Display text for SetupManager.audioVolume, rebuilt by UpdateAudioVolume whenever the volume
    /// changes and shown in settings row 2 by ActivateMenu.
    /// </summary>
    [HideInInspector]
    public string audioVolumeString;

    /// <summary>
    /// Display text for SetupManager.musicVolume, rebuilt by UpdateMusicVolume and shown in
    /// settings row 3.
    /// </summary>
    [HideInInspector]
    public string musicVolumeString;

    /// <summary>
    /// Narration line used by the ginseng sequence; its maxVisibleCharacters is driven by the
    /// typewriter fields below rather than by its text length.
    /// </summary>
    [Header("narrate text")]
    public TextMeshPro narrateText;

    /// <summary>
    /// Typewriter pacing: narrateVisCharCounter counts up to narrateVisCharRate and then
    /// narrateVisCharIndex grows by one. With the rate of 4 set in Awake the counter passes 0, 1,
    /// 2, 3, 4 and steps on the fifth frame, so one character appears every 5 frames.
    /// </summary>
    [HideInInspector]
    public int narrateVisCharRate;
    [HideInInspector]
    public int narrateVisCharCounter;
    /// <summary>
    /// Number of narration characters revealed so far; copied into narrateText.maxVisibleCharacters
    /// every narration frame and reset to 0 for each new line.
    /// </summary>
    [HideInInspector]
    public int narrateVisCharIndex;

    [HideInInspector]
    public int ginsengNarrateProgressIndex;

    /// <summary>
    /// Credit line on the title screen, enabled only while the title is up and both the title and
    /// credit timers have run out.
    /// </summary>
    [Header("credit text")]
    public TextMeshPro creditText;
    /// <summary>
    /// Blink state of the credit: the index picks one of two strings and flips each time the
    /// counter passes the rate.
    /// </summary>
    int creditTextBlinkIndex;
    int creditTextBlinkRate;
    int creditTextBlinkCounter;

    /// <summary>
    /// End-of-game text, written once when the outro chain has run its course.
    /// </summary>
    [Header("end text")]
    public TextMeshPro endText;
    /// <summary>
    /// Frames waited after the outro text delay before the end text with the play time is written.
    /// </summary>
    [HideInInspector]
    public int showEndTextDur;
    [HideInInspector]
    public int showEndTextCounter;
    /// <summary>
    /// Keeps the end text, the fast-finish achievement check, its sound and the save to a single
    /// run per scene.
    /// </summary>
    bool setEndText;

    /// <summary>
    /// Title and prompt lines. Awake clears both and fetches their vertex effect components;
    /// titleTextVertexColorDual0 tints the title once when it first appears.
    /// </summary>
    [Header("title text")]
    public TextMeshPro titleText0;
    public TextMeshPro titleText1;
    VertexJitter titleTextVertexJitter0;
    VertexJitter titleTextVertexJitter1;
    VertexColorDual titleTextVertexColorDual0;
    VertexColorDual titleTextVertexColorDual1;

    /// <summary>
    /// Frames from scene load before the credit may show; counted in Update whether or not the
    /// title is up, so with 180 against the title's 90 the credit appears about 90 frames after the
    /// title.
    /// </summary>
    [HideInInspector]
    public int showCreditDur;
    [HideInInspector]
    public int showCreditCounter;

    /// <summary>
    /// Frames the title screen stays blank before the title and prompt appear. SkipIntro and a
    /// carried-over doSkipTitle jump the counter straight to the end.
    /// </summary>
    [HideInInspector]
    public int showTitleDur;
    [HideInInspector]
    public int showTitleCounter;
    /// <summary>
    /// True while the title screen takes input. Awake sets it true unless SetupManager.doSkipTitle
    /// survives from a previous load of this scene.
    /// </summary>
    [HideInInspector]
    public bool playerInTitle;
    /// <summary>
    /// Guards the one-time title tint and sound. The skip paths set it early so neither plays when
    /// the title is skipped.
    /// </summary>
    [HideInInspector]
    public bool setTitle;

    /// <summary>
    /// Blink of the prompt line: index 0 hides it and 1 shows it. The rate is picked anew on each
    /// flip, 30 for hidden and 90 for shown.
    /// </summary>
    int titleBlinkIndex;
    int titleBlinkRate;
    int titleBlinkCounter;

    /// <summary>
    /// Inspector switches for testing: playerStrong raises base max health from 10 to 1000,
    /// skipIntro calls SkipIntro from Awake, and disabledDebug turns off the keyboard shortcuts X,
    /// O, N, Z, B, K and R that Update handles.
    /// </summary>
    [Header("player hacks")]
    public bool playerStrong;
    public bool skipIntro;
    public bool disabledDebug;

    [Header("player text")]
    public Transform brotherTextTransform;

    [HideInInspector]
    public bool playerSawAmbushText;
    /// <summary>
    /// True from Awake until SkipIntro or a continued save clears it. While set, the intro counter
    /// runs, global time stops counting, the movement popup waits, and area warnings and the HOME
    /// label are suppressed.
    /// </summary>
    [HideInInspector]
    public bool playerInIntro;

    /// <summary>
    /// Frames counted by Update while in the intro after the title closes; skip paths set the
    /// counter straight to this value.
    /// </summary>
    [HideInInspector]
    public int introTextWaitDur;

    [HideInInspector]
    public int introTextWaitCounter;

    /// <summary>
    /// Characters placed for the ending; not driven by this class beyond being assigned in the
    /// inspector.
    /// </summary>
    [Header("outro")]
    public CharacterMotor playerOutroCharacter;
    public CharacterMotor brotherOutroCharacter;

    /// <summary>
    /// Set by InitGoToArea when the player carries the ginseng into an area marked as a starting
    /// area.
    /// </summary>
    [HideInInspector]
    public bool playerGointToOutro;

    /// <summary>
    /// Not set true here. Once true it starts the outro chain in Update: a 240-frame fade counter,
    /// then a 180-frame wait, then the end text if SetupManager.playerSawOutro is set. It also
    /// stops global time and blocks area warnings.
    /// </summary>
    [HideInInspector]
    public bool playerInOutro;

    /// <summary>
    /// Frames waited after the outro fade before the end text countdown may start.
    /// </summary>
    [HideInInspector]
    public int outroTextWaitDur;

    [HideInInspector]
    public int outroTextWaitCounter;

    /// <summary>
    /// Frames of the outro fade. Until it runs out the overlay alpha may only rise; afterwards it
    /// falls at the slow outro speed and the camera zooms in to a field of view of 50.
    /// </summary>
    [HideInInspector]
    public int playerOutroFadeDur;

    [HideInInspector]
    public int playerOutroFadeCounter;

    /// <summary>
    /// Camera field-of-view goal and eased value. Update sets the goal to 55, or 50 once the outro
    /// fade has finished, and moves fovCur toward it at 0.25 per second.
    /// </summary>
    [HideInInspector]
    public float fovTarget;

    [HideInInspector]
    public float fovCur;

    [HideInInspector]
    public GinsengScript ginsengScriptMain;

    /// <summary>
    /// Not set true here; while true the player UI stays lowered.
    /// </summary>
    [HideInInspector]
    public bool ginsengDropped;

    /// <summary>
    /// Once set (from outside, or by the O debug key) and until ginsengSentBack, Update freezes the
    /// player, fades to black and plays the three narration lines. It also limits area exits to the
    /// forward side and changes the leave warning.
    /// </summary>
    [HideInInspector]
    public bool playerGrabbedGinseng;

    /// <summary>
    /// Set when the ginseng popup is raised; kept on this object only, not on SetupManager.
    /// </summary>
    [HideInInspector]
    public bool playerSawGinsengPopup;

    /// <summary>
    /// Frames at full black before the narration starts.
    /// </summary>
    [HideInInspector]
    public int showGinsengTextWaitDur;

    [HideInInspector]
    public int showGinsengTextWaitCounter;

    /// <summary>
    /// Frames after the grab before the overlay target switches to black.
    /// </summary>
    [HideInInspector]
    public int ginsengFadeWaitDur;

    [HideInInspector]
    public int ginsengFadeWaitCounter;

    /// <summary>
    /// Frames each narration line stays after it has fully typed; the counter restarts for every
    /// line.
    /// </summary>
    [HideInInspector]
    public int ginsengGoHomeDur;

    [HideInInspector]
    public int ginsengGoHomeCounter;

    /// <summary>
    /// False until the first narration frame, which resets the typewriter; from then on Update
    /// types lines and advances them.
    /// </summary>
    [HideInInspector]
    public bool showGinsengText;

    /// <summary>
    /// Ends the ginseng sequence once the player has been sent to ginsengGoHomeArea, or to
    /// outroArea by the O debug key.
    /// </summary>
    [HideInInspector]
    public bool ginsengSentBack;

    /// <summary>
    /// Popup parts: InitPopup fills the text and shows the back and container, and Update hides all
    /// three while no popup is open.
    /// </summary>
    [Header("popup")]
    public TextMeshPro popupText;
    public MeshRenderer popupBackMeshRenderer;
    public GameObject popupContainerObject;

    /// <summary>
    /// Cached in Start from popupContainerObject and popupText. Their starting local position and
    /// rotation are kept as the rest pose the bob animation is built on.
    /// </summary>
    [HideInInspector]
    public Transform popupContainerTransform;
    [HideInInspector]
    public Transform popupTextTransform;

    [HideInInspector]
    public Vector3 popupPosOriginal;
    [HideInInspector]
    public Vector3 popupPosTarget;
    [HideInInspector]
    public Vector3 popupPosCur;

    [HideInInspector]
    public Quaternion popupRotOriginal;
    [HideInInspector]
    public Quaternion popupRotTarget;
    [HideInInspector]
    public Quaternion popupRotCur;

    /// <summary>
    /// True from InitPopup until the player presses activate. While set, the menu is forced closed,
    /// pause input is ignored, the player UI is lowered and the hit flash timer stops.
    /// </summary>
    [HideInInspector]
    public bool inPopup;
    /// <summary>
    /// Kind of popup on screen, set by InitPopup; Update uses it to mark the matching per-scene got
    /// flag.
    /// </summary>
    [HideInInspector]
    public PopupType curPopupType;

    /// <summary>
    /// Popup kinds. Each maps to one fixed message in InitPopup, several of which switch wording
    /// when the latest input came from a gamepad.
    /// </summary>
    [HideInInspector]
    public enum PopupType
    {
        Focus,
        Attack,
        Kick,
        HealthUpgrade,
        Dodge,
        WeaponBreak,
        FrogKilled,
        WaspKilled,
        HourglassBeetleKilled,
        Ginseng,
        Movement
    }

    /// <summary>
    /// Per-scene flags for popups already shown. SetupManager's playerSaw flags, set by InitPopup,
    /// do the same across scene loads, and the trigger checks in Update test both kinds.
    /// </summary>
    [HideInInspector]
    public bool gotFocusPopup;
    [HideInInspector]
    public bool gotMovementPopup;
    [HideInInspector]
    public bool gotAttackPopup;
    [HideInInspector]
    public bool gotKickPopup;
    [HideInInspector]
    public bool gotDodgePopup;
    [HideInInspector]
    public bool gotWeaponBreakPopup;
    [HideInInspector]
    public bool playerFoundHealthUpgrade;
    [HideInInspector]
    public bool gotGinsengPopup;
    /// <summary>
    /// One delay counter shared by every pending popup trigger: each trigger whose condition holds
    /// in a frame increments it, so two pending triggers reach their threshold sooner than one.
    /// InitPopup resets it to 0.
    /// </summary>
    int waitForPopupDur;
    int waitForPopupCounter;

    [HideInInspector]
    public bool playerSawFrogKilled;
    [HideInInspector]
    public bool playerSawWaspKilled;
    [HideInInspector]
    public bool playerSawHourglassBeetleKilled;

    /// <summary>
    /// Bottom prompt line. It is shown only while SetInteractionText keeps being called and is
    /// lifted when the screen frame shrinks.
    /// </summary>
    [Header("interaction text")]
    public GameObject interactionTextContainerObject;
    [HideInInspector]
    Transform interactionTextContainerTransform;
    /// <summary>
    /// Rest, goal and eased local positions for the prompt container; the three below do the same
    /// for the text inside it, and both receive the same frame-based lift.
    /// </summary>
    Vector3 interactionTextLocalPosOriginal;
    Vector3 interactionTextLocalPosTarget;
    Vector3 interactionTextLocalPosCur;
    public TextMeshPro interactionText;
    Vector3 interactionTextTransformLocalPosOriginal;
    Vector3 interactionTextTransformLocalPosTarget;
    Vector3 interactionTextTransformLocalPosCur;
    [HideInInspector]
    public Transform interactionTextTransform;
    /// <summary>
    /// SetInteractionText sets the duration to 2 and the counter to 0; Update counts up, so the
    /// prompt stays up for two frames after the last call.
    /// </summary>
    [HideInInspector]
    public int showInteractionTextDur;
    [HideInInspector]
    public int showInteractionTextCounter;

    /// <summary>
    /// Mirror SetupManager's three leaf counts; rewritten every frame.
    /// </summary>
    [Header("player leaf currencies UI")]
    public TextMeshPro playerGreenLeafText;
    public TextMeshPro playerBlueLeafText;
    public TextMeshPro playerRedLeafText;

    /// <summary>
    /// Its children are alternative head graphics. Start activates only the child at
    /// SetupManager.playerGraphicsIndex and deactivates the rest.
    /// </summary>
    [Header("player UI head")]
    public Transform playerUIHeadContainer;

    [HideInInspector]
    public List<GameObject> playerUIHeadObjects;

    /// <summary>
    /// Filled from Screen.resolutions in Start. SetupManager.resolutionIndex indexes it in
    /// UpdateResolution and in the settings text, so that index must stay below its length.
    /// </summary>
    [HideInInspector]
    public Resolution[] supportedResolutions;

    /// <summary>
    /// Created empty in Awake, before any Start runs, so other objects can add to them from their
    /// own Start.
    /// </summary>
    [HideInInspector]
    public List<LeafCurrency> leafCurrencies;

    [HideInInspector]
    public List<HealthUpgrade> healthUpgrades;

    [HideInInspector]
    public List<GinsengScript> ginsengScripts;

    [HideInInspector]
    public List<CharacterMotor> enemyCharacterMotors;

    /// <summary>
    /// Two bars used as a curtain over the screen. Start places the first child at y = 2 and the
    /// others at y = -2, keeping each child's x and z. Update eases them to ±2 while closed and ±6
    /// while open, and fades AudioListener.volume alongside.
    /// </summary>
    [Header("transition end")]
    public Transform transitionEndContainer;

    [HideInInspector]
    public List<Transform> transitionEndTransforms;

    [HideInInspector]
    public List<Vector3> transitionPosOriginal;

    [Header("special characters")]
    public CharacterMotor woundedBugCharacter;

    public SnailScript snailCharacter;
    public SlugScript slugCharacter;

    public WalkingStickScript[] walkingStickCharacters;

    public CharacterMotor borderBugCharacter;

    public CharacterMotor heavyBugCharacter;

    public CharacterMotor oldBugCharacter;

    public CharacterMotor darkFrogCharacter;

    public CharacterMotor ambushLeaderCharacter;

    /// <summary>
    /// Area the player is in. Only this area's GameObject is active (see UpdateVisibleArea), and
    /// its bounds and neighbours drive the exit checks in Update. With a loaded save it is replaced
    /// by the saved area.
    /// </summary>
    [Header("area")]
    public AreaScript curPlayerArea;
    /// <summary>
    /// Destination after the ginseng narration; outroArea is the destination of the O debug key.
    /// </summary>
    public AreaScript ginsengGoHomeArea;

    public AreaScript outroArea;

    [HideInInspector]
    public bool moveCamera;

    /// <summary>
    /// True from InitGoToArea until GoToArea. While set the overlay target is black, the player is
    /// frozen each frame, and the swap to areaGoTo runs once readiedCamera is reached.
    /// </summary>
    [HideInInspector]
    public bool goingToOtherArea;

    [HideInInspector]
    public AreaScript areaGoTo;

    /// <summary>
    /// Frames a change lasts before GoToArea; InitGoToArea sets it to 30 and restarts the counter.
    /// </summary>
    [HideInInspector]
    public int areaGoToDur;

    [HideInInspector]
    public int areaGoToCounter;

    /// <summary>
    /// Set to 60 by GoToArea. Until the counter reaches it the overlay alpha is held where it is,
    /// so the new area stays dark for 60 frames before fading in. Both start at 0, so the fade runs
    /// from the first frame.
    /// </summary>
    [HideInInspector]
    public int inAreaTransitionDur;

    [HideInInspector]
    public int inAreaTransitionCounter;

    /// <summary>
    /// Set once the swap has run in the current change, so UpdateToNewArea is called only once per
    /// change.
    /// </summary>
    [HideInInspector]
    public bool readiedCamera;

    /// <summary>
    /// Side of the current area the player leaves through. UpdateToNewArea spawns the player at the
    /// opposite side of the next area.
    /// </summary>
    public enum AreaEnterType
    {
        Left,
        Right,
        Front,
        Back
    }

    /// <summary>
    /// Set by InitGoToArea, and on load from the save or to Back before the intro has been seen.
    /// </summary>
    public AreaEnterType curPlayerAreaEnterType;

    /// <summary>
    /// Parent whose children that carry an AreaScript become allAreaScripts and allAreaGameObjects,
    /// in child order. A save stores a position in that order, so reordering the children changes
    /// which area a save loads into.
    /// </summary>
    public Transform areaContainerObject;

    [HideInInspector]
    public List<AreaScript> allAreaScripts;

    [HideInInspector]
    public List<GameObject> allAreaGameObjects;

    /// <summary>
    /// Pause menu open. It stops global time and the hit timer, enables the menu image effect and
    /// turns the player UI object off.
    /// </summary>
    [HideInInspector]
    public bool inMenu;

    /// <summary>
    /// Menu pages. Start sets Paused, and activation in UpdateMenu moves between Paused, Weapons
    /// and Settings.
    /// </summary>
    public enum MenuState
    {
        Main,
        Paused,
        Weapons,
        Settings
    }

    public MenuState curMenuState;

    /// <summary>
    /// Vertical cursor and its upper bound; UpdateMenu sets the bound each frame to the active
    /// page's row count minus one.
    /// </summary>
    int menuOptionMax;
    int menuOptionCur;
    int menuOptionHorMax;
    int menuOptionHorCur;

    /// <summary>
    /// Latch for one step per stick push: cleared after each move, set again only once both axes
    /// are back within 0.25.
    /// </summary>
    bool canNavigateMenu;

    /// <summary>
    /// Length of the hit flash in frames. The counter starts at the duration so no flash shows;
    /// while it is below 8, the dead image effect eases toward 0.375 strength. It counts up only
    /// outside menus and popups.
    /// </summary>
    [HideInInspector]
    public int playerHitDur;

    [HideInInspector]
    public int playerHitCounter;

    [Header("player dead")]
    public VintageToaster playerDeadImageEffect;

    /// <summary>
    /// Not set true here. Once true it starts the death chain: full dead effect, 180 frames until
    /// the defeat text and play time, 120 more until the weapon pick list, then a restart after a
    /// pick.
    /// </summary>
    [HideInInspector]
    public bool playerDead;

    [HideInInspector]
    public int showPlayerDeadInfoDur;

    [HideInInspector]
    public int showPlayerDeadInfoCounter;

    /// <summary>
    /// Frames after the defeat text before the pick list and its prompt appear.
    /// </summary>
    [HideInInspector]
    public int showPickWeaponDur;

    [HideInInspector]
    public int showPickWeaponCounter;

    /// <summary>
    /// Frames between confirming a weapon and clearing progress and reloading the scene.
    /// </summary>
    [HideInInspector]
    public int gameRestartDur;

    [HideInInspector]
    public int gameRestartCounter;

    /// <summary>
    /// Frames from scene load before global time counts, the player UI can rise and the pause
    /// button is accepted.
    /// </summary>
    [HideInInspector]
    public int showPlayerUIDur;

    [HideInInspector]
    public int showPlayerUICounter;

    /// <summary>
    /// Defeat text; empty unless the player is dead and the matching countdown has passed.
    /// </summary>
    public TextMeshPro playerDeadText;
    /// <summary>
    /// While true and SetupManager.playerGrabbedWoundedBugWeapon is false, area exits are blocked
    /// and the warning asks the player to take the weapon.
    /// </summary>
    [HideInInspector]
    public bool playerCanGrabStartWeapon;
    /// <summary>
    /// Not set true here; once true it raises the weapon break popup a single time.
    /// </summary>
    [HideInInspector]
    public bool playerWeaponBroke;
    [HideInInspector]
    public bool playerTookFerry;

    /// <summary>
    /// Base max health: 10, or 1000 with playerStrong.
    /// </summary>
    [HideInInspector]
    public int playerHealthMaxBase;

    /// <summary>
    /// Base plus 2 per saved health upgrade: with base 10 and 3 upgrades it is 16.
    /// </summary>
    [HideInInspector]
    public int playerHealthMaxCur;

    /// <summary>
    /// Destination lists tested by InitGoToArea to set playerInBossArea, playerInFlyArea (needed
    /// for the kick popup) and playerInRainArea (drives the rain effect).
    /// </summary>
    [Header("special areas")]
    public List<AreaScript> bossAreaScripts;

    public List<AreaScript> flyAreaScripts;

    public List<AreaScript> rainAreaScripts;

    [HideInInspector]
    public bool playerInBossArea;
    [HideInInspector]
    public bool playerInFlyArea;
    [HideInInspector]
    public bool playerInRainArea;

    /// <summary>
    /// Play time shown after death, using the same hour, minute and second format as the end text.
    /// </summary>
    [Header("global timer")]
    public TextMeshPro globalTimerText;

    /// <summary>
    /// Rows of the death weapon pick list. All four child lists are indexed with the same row
    /// number, and the loop runs over pickWeaponBackObjects, so the other three containers need at
    /// least as many children.
    /// </summary>
    [Header("pick weapon")]
    public Transform pickWeaponBackContainer;
    public Transform pickWeaponStatsBackContainer;
    public Transform pickWeaponTextContainer;
    public Transform pickWeaponStatsTextContainer;
    /// <summary>
    /// Row back colours. The text takes them the other way round: the selected row's text gets the
    /// unselected back colour and the other rows' text the selected one.
    /// </summary>
    public Color pickWeaponBackColUnselected;
    public Color pickWeaponBackColSelected;
    [HideInInspector]
    public List<GameObject> pickWeaponBackObjects;
    [HideInInspector]
    public List<MeshRenderer> pickWeaponBackMeshRenderers;
    [HideInInspector]
    public List<GameObject> pickWeaponStatsBackObjects;
    [HideInInspector]
    public List<MeshRenderer> pickWeaponStatsBackMeshRenderers;
    [HideInInspector]
    public List<TextMeshPro> pickWeaponTextMeshes;
    [HideInInspector]
    public List<TextMeshPro> pickWeaponStatsTextMeshes;
    /// <summary>
    /// Set when the player confirms a weapon. It freezes the pick list on that row, closes the
    /// curtain, fades audio out and starts the restart countdown.
    /// </summary>
    [HideInInspector]
    public bool playerPickedWeapon;
    [HideInInspector]
    public WeaponData playerPickedWeaponData;
    /// <summary>
    /// Selected row of the pick list, moved by vertical input between 0 and the last weapon.
    /// </summary>
    [HideInInspector]
    public int weaponPickIndex;
    /// <summary>
    /// Same one-step latch as canNavigateMenu, with a 0.5 threshold.
    /// </summary>
    bool weaponPickMenuCanNavigate;

    /// <summary>
    /// menuImageEffect follows inMenu and popupImageEffect follows inPopup every frame;
    /// rainImageEffect's strength eases toward 0.175 in rain areas and 0 elsewhere.
    /// </summary>
    [Header("menu effect")]
    public VintageAden menuImageEffect;

    public VintageAden popupImageEffect;

    public VintageNashville rainImageEffect;

    /// <summary>
    /// Each menu page has a back container and a text container whose children are parallel rows.
    /// Start builds the lists below from them, and ActivateMenu and UpdateMenuColors index them
    /// together by row.
    /// </summary>
    [Header("main menu")]
    public Transform mainMenuOptionBackContainer;

    public Transform mainMenuOptionTextContainer;

    [HideInInspector]
    public List<GameObject> mainMenuOptionBackObjects;

    [HideInInspector]
    public List<Transform> mainMenuOptionBackTransforms;

    /// <summary>
    /// Rest, goal and eased positions per row; ActivateMenu eases the current value toward a goal
    /// built from the rest position.
    /// </summary>
    [HideInInspector]
    public List<Vector3> mainMenuOptionBackPosOriginal;

    [HideInInspector]
    public List<Vector3> mainMenuOptionBackPosTarget;

    [HideInInspector]
    public List<Vector3> mainMenuOptionBackPosCur;

    [HideInInspector]
    public List<MeshRenderer> mainMenuOptionBackMeshRenderers;

    [HideInInspector]
    public List<MeshFilter> mainMenuOptionBackMeshFilters;

    [HideInInspector]
    public List<TextMeshPro> mainMenuOptionTexts;

    [HideInInspector]
    public List<Transform> mainMenuOptionTextTransforms;

    [HideInInspector]
    public List<VertexColorDual> mainMenuVertexColorDuals;

    [HideInInspector]
    public List<VertexWaveExtended> mainMenuVertexWaveExtendeds;

    [HideInInspector]
    public List<VertexJitter> mainMenuVertexJitters;

    [Header("paused menu")]
    public Transform pausedMenuOptionBackContainer;

    public Transform pausedMenuOptionTextContainer;

    [HideInInspector]
    public List<GameObject> pausedMenuOptionBackObjects;

    [HideInInspector]
    public List<Transform> pausedMenuOptionBackTransforms;

    [HideInInspector]
    public List<Vector3> pausedMenuOptionBackPosOriginal;

    [HideInInspector]
    public List<Vector3> pausedMenuOptionBackPosTarget;

    [HideInInspector]
    public List<Vector3> pausedMenuOptionBackPosCur;

    [HideInInspector]
    public List<MeshRenderer> pausedMenuOptionBackMeshRenderers;

    [HideInInspector]
    public List<MeshFilter> pausedMenuOptionBackMeshFilters;

    [HideInInspector]
    public List<TextMeshPro> pausedMenuOptionTexts;

    [HideInInspector]
    public List<Transform> pausedMenuOptionTextTransforms;

    [HideInInspector]
    public List<VertexColorDual> pausedMenuVertexColorDuals;

    [HideInInspector]
    public List<VertexWaveExtended> pausedMenuVertexWaveExtendeds;

    [HideInInspector]
    public List<VertexJitter> pausedMenuVertexJitters;

    [Header("settings menu")]
    public Transform settingsMenuOptionBackContainer;

    public Transform settingsMenuOptionTextContainer;

    [HideInInspector]
    public List<GameObject> settingsMenuOptionBackObjects;

    [HideInInspector]
    public List<Transform> settingsMenuOptionBackTransforms;

    [HideInInspector]
    public List<Vector3> settingsMenuOptionBackPosOriginal;

    [HideInInspector]
    public List<Vector3> settingsMenuOptionBackPosTarget;

    [HideInInspector]
    public List<Vector3> settingsMenuOptionBackPosCur;

    [HideInInspector]
    public List<MeshRenderer> settingsMenuOptionBackMeshRenderers;

    [HideInInspector]
    public List<MeshFilter> settingsMenuOptionBackMeshFilters;

    [HideInInspector]
    public List<TextMeshPro> settingsMenuOptionTexts;

    [HideInInspector]
    public List<Transform> settingsMenuOptionTextTransforms;

    [HideInInspector]
    public List<VertexColorDual> settingsMenuVertexColorDuals;

    [HideInInspector]
    public List<VertexWaveExtended> settingsMenuVertexWaveExtendeds;

    [HideInInspector]
    public List<VertexJitter> settingsMenuVertexJitters;

    [Header("weapons menu")]
    public Transform weaponsMenuOptionBackContainer;

    public Transform weaponsMenuOptionTextContainer;

    /// <summary>
    /// Used in Start to build the two-material arrays: the equipped row gets base plus edge, every
    /// other row base twice.
    /// </summary>
    public Material weaponsMenuBarMatEdge0;
    public Material weaponsMenuBarMatBase0;

    [HideInInspector]
    public Material[] weaponsMenuBarMatUnselected;

    [HideInInspector]
    public Material[] weaponsMenuBarMatSelected;

    [HideInInspector]
    public List<GameObject> weaponsMenuOptionBackObjects;

    [HideInInspector]
    public List<Transform> weaponsMenuOptionBackTransforms;

    [HideInInspector]
    public List<Vector3> weaponsMenuOptionBackPosOriginal;

    [HideInInspector]
    public List<Vector3> weaponsMenuOptionBackPosTarget;

    [HideInInspector]
    public List<Vector3> weaponsMenuOptionBackPosCur;

    [HideInInspector]
    public List<MeshRenderer> weaponsMenuOptionBackMeshRenderers;

    [HideInInspector]
    public List<MeshFilter> weaponsMenuOptionBackMeshFilters;

    [HideInInspector]
    public List<TextMeshPro> weaponsMenuOptionTexts;

    [HideInInspector]
    public List<Transform> weaponsMenuOptionTextTransforms;

    [HideInInspector]
    public List<VertexColorDual> weaponsMenuVertexColorDuals;

    [HideInInspector]
    public List<VertexWaveExtended> weaponsMenuVertexWaveExtendeds;

    [HideInInspector]
    public List<VertexJitter> weaponsMenuVertexJitters;

    /// <summary>
    /// Level and stats bars for each weapon row. ActivateMenu places them at fixed offsets from the
    /// matching option row's eased position, so they follow its motion.
    /// </summary>
    public Transform weaponsMenuLevelBackContainer;

    public Transform weaponsMenuLevelTextContainer;

    [HideInInspector]
    public List<GameObject> weaponsMenuLevelBackObjects;

    [HideInInspector]
    public List<Transform> weaponsMenuLevelBackTransforms;

    [HideInInspector]
    public List<Vector3> weaponsMenuLevelBackPosOriginal;

    [HideInInspector]
    public List<Vector3> weaponsMenuLevelBackPosTarget;

    [HideInInspector]
    public List<Vector3> weaponsMenuLevelBackPosCur;

    [HideInInspector]
    public List<MeshRenderer> weaponsMenuLevelBackMeshRenderers;

    [HideInInspector]
    public List<MeshFilter> weaponsMenuLevelBackMeshFilters;

    [HideInInspector]
    public List<TextMeshPro> weaponsMenuLevelTexts;

    [HideInInspector]
    public List<Transform> weaponsMenuLevelTextTransforms;

    [HideInInspector]
    public List<VertexColorDual> weaponsMenuLevelVertexColorDuals;

    [HideInInspector]
    public List<VertexWaveExtended> weaponsMenuLevelVertexWaveExtendeds;

    [HideInInspector]
    public List<VertexJitter> weaponsMenuLevelVertexJitters;

    public Transform weaponsMenuStatsBackContainer;

    public Transform weaponsMenuStatsTextContainer;

    [HideInInspector]
    public List<GameObject> weaponsMenuStatsBackObjects;

    [HideInInspector]
    public List<Transform> weaponsMenuStatsBackTransforms;

    [HideInInspector]
    public List<Vector3> weaponsMenuStatsBackPosOriginal;

    [HideInInspector]
    public List<Vector3> weaponsMenuStatsBackPosTarget;

    [HideInInspector]
    public List<Vector3> weaponsMenuStatsBackPosCur;

    [HideInInspector]
    public List<MeshRenderer> weaponsMenuStatsBackMeshRenderers;

    [HideInInspector]
    public List<MeshFilter> weaponsMenuStatsBackMeshFilters;

    [HideInInspector]
    public List<TextMeshPro> weaponsMenuStatsTexts;

    [HideInInspector]
    public List<Transform> weaponsMenuStatsTextTransforms;

    [HideInInspector]
    public List<VertexColorDual> weaponsMenuStatsVertexColorDuals;

    [HideInInspector]
    public List<VertexWaveExtended> weaponsMenuStatsVertexWaveExtendeds;

    [HideInInspector]
    public List<VertexJitter> weaponsMenuStatsVertexJitters;

    /// <summary>
    /// Menu colours; the disabled colour paints the paused page while a sub-page is open, and the
    /// stat bar colours mark the equipped weapon.
    /// </summary>
    [Header("menu colours")]
    public Color menuBackColSelected;

    public Color menuBackColUnselected;

    public Color menuBackColDisabled;

    public Color menuWeaponStatBarColEquipped;
    public Color menuWeaponStatBarColUnequipped;
    public Color menuWeaponStatTextColEquipped;
    public Color menuWeaponStatTextColUnequipped;

    /// <summary>
    /// Meshes swapped onto row back MeshFilters for selection and, on the weapons page, for the
    /// equipped row.
    /// </summary>
    [Header("menu meshes")]
    public Mesh menuBackMeshSelected;

    public Mesh menuBackMeshUnselected;

    public Mesh settingsMenuBackMeshSelected;
    public Mesh settingsMenuBackMeshUnselected;

    public Mesh weaponsMenuBackMeshSelected;
    public Mesh weaponsMenuBackMeshUnselected;
    public Mesh weaponsMenuBackMeshEquipped;

    /// <summary>
    /// Full-screen fade quad. screenOverlayColor is applied to its material once per frame; checks
    /// earlier in Update read the material and so see last frame's alpha.
    /// </summary>
    [Header("screen overlay")]
    public MeshRenderer screenOverlayMeshRenderer;

    Color screenOverlayColor;

    /// <summary>
    /// Camera driver: EnterArea is called at the area swap, and its areaEnterEffect flag keeps the
    /// player UI lowered.
    /// </summary>
    [Header("camera")]
    public CameraScript mainCameraScript;

    public Transform mainCameraTransform;

    /// <summary>
    /// Fetched in Awake and disabled until EnableMainCam runs 0.5 seconds into Start; turned off
    /// again before each scene load and on quit.
    /// </summary>
    [HideInInspector]
    public Camera mainCameraCam;

    /// <summary>
    /// Created empty in Awake; Restart clears every entry before reloading.
    /// </summary>
    [HideInInspector]
    public List<RenderTextureCanvas> renderTextureCanvasScripts;

    [HideInInspector]
    public List<CharacterMotor> characters;

    /// <summary>
    /// Update calls CustomUpdate on every non-null entry each frame, in list order.
    /// </summary>
    [HideInInspector]
    public List<Hittable> hittables;

    /// <summary>
    /// Freeze lengths in frames set in Awake: hit 6, clash 12, parry 10, weapon break 10.
    /// </summary>
    [HideInInspector]
    public int freezeOnHitDur;

    [HideInInspector]
    public int freezeOnClashDur;

    [HideInInspector]
    public int freezeOnParryDur;

    [HideInInspector]
    public int freezeOnWeaponBreakDur;

    /// <summary>
    /// Spawned from PrefabManager the first frame it is missing; afterwards it is shown and follows
    /// the player's focus character while one exists.
    /// </summary>
    [HideInInspector]
    public GameObject targetMarkerObject;

    [HideInInspector]
    public TargetMarker targetMarkerScript;

    /// <summary>
    /// Read at the end of Update: playerUnderAttack becomes true when this is above 0, so checks
    /// earlier in a frame see last frame's value.
    /// </summary>
    [HideInInspector]
    public int charactersTargetingPlayer;

    [HideInInspector]
    public bool playerUnderAttack;

    /// <summary>
    /// While true, exits are blocked, the warning is cleared, the screen frame stays shrunk and the
    /// player UI is lowered; the camera offset eases to camMonologueOffXTarget.
    /// </summary>
    [HideInInspector]
    public bool playerInMonologue;

    [HideInInspector]
    public float camMonologueOffXTarget;

    [HideInInspector]
    public float camMonologueOffXCur;

    [HideInInspector]
    public Transform playerMonologueFocusTransform;

    /// <summary>
    /// Top text line shared by leave warnings, the HOME label and the menu page names; placed every
    /// frame with a small sine bob and no easing.
    /// </summary>
    [Header("area")]
    [HideInInspector]
    public bool leavingArea;
    public TextMeshPro leavingAreaText;
    Transform leavingAreaTextTransform;
    Vector3 leavingAreaTextPosOriginal;
    Vector3 leavingAreaTextPosTarget;
    Vector3 leavingAreaTextPosCur;
    int leavingAreaBlinkIndex;
    int leavingAreaBlinkRate;
    int leavingAreaBlinkCounter;
    public Color leavingAreaColNormal;
    public Color leavingAreaColBlink;

    /// <summary>
    /// Frame whose height shrinks to 75% while the player is near a forced exit. The height lost,
    /// times 0.2, moves the top text down and the prompt and player UI up.
    /// </summary>
    [Header("screenFrame")]
    public Transform screenFrameTransform;
    Vector3 screenFrameScaleOriginal;
    Vector3 screenFrameScaleTarget;
    Vector3 screenFrameScaleCur;

    /// <summary>
    /// Player UI, turned off while the menu is open and slid down by 0.25 while it should not show.
    /// </summary>
    [Header("player UI")]
    public GameObject playerUIObject;

    Transform playerUITransform;
    Vector3 playerUILocalPosOriginal;
    Vector3 playerUILocalPosTarget;
    Vector3 playerUILocalPosCur;

    [Header("test")]
    public CharacterMotor focusCharacterTest;

    /// <summary>
    /// Player motor read by the area checks, the pick list, the weapons page and the popup
    /// triggers.
    /// </summary>
    public CharacterMotor playerCharacter;

    /// <summary>
    /// Sources created in Start through AudioManager; menu and popup sounds use the first, title,
    /// ending and narration sounds mostly the second.
    /// </summary>
    [HideInInspector]
    public AudioSource globalAudioSource;
    [HideInInspector]
    public AudioSource globalAudioSource2;

    /// <summary>
    /// Picks a player graphics index from 0, 1 and 2 that differs from
    /// SetupManager.playerGraphicsIndexPrevious. With previous 1 the list is [0, 2],
    /// Random.Range(0, 1) rounded gives 0 or 1, so the result is 0 or 2. Called in Awake for a new
    /// game and before the reload after a death pick.
    /// </summary>
    void GenerateNewGraphicsIndex()
    {
        List<int> alt = new List<int>();
        for (int i = 0; i < 3; i++)
        {
            alt.Add(i);
        }
        alt.Remove(SetupManager.instance.playerGraphicsIndexPrevious);
        int randomIndex = Mathf.RoundToInt(Random.Range(0, (float)(alt.Count - 1)));
        SetupManager.instance.playerGraphicsIndex = alt[randomIndex];
    }

    /// <summary>
    /// First stage of setup: claims the static instance, creates shared lists, sets every duration,
    /// gathers the areas, sets max health and then applies a loaded save. Work that reads other
    /// objects' components waits for Start.
    /// </summary>
    void Awake()
    {
        // Set first, so objects whose Awake or Start runs afterwards can reach this one.
        instance = this;

        tryingToQuit = false;

        playerHitDur = 8;
        playerHitCounter = playerHitDur;

        mainCameraCam = mainCameraTransform.GetComponent<Camera>();
        // Kept off until the delayed EnableMainCam from Start, 0.5 seconds later.
        mainCameraCam.enabled = false;

        // Starts silent. Update's curtain block eases it toward 1, during the title too, and
        // toward 0 after a death pick; that block runs only when transitionEndContainer has
        // children.
        AudioListener.volume = 0;

        // A loaded save keeps its stored graphics index; only a new game rolls a different one.
        if (!SetupManager.instance.loadedSaveFile)
        {
            GenerateNewGraphicsIndex();
        }

        // The counters in Update are frame counts, so durations assume this rate: 180 frames is 3
        // seconds at 60 fps. Unity ignores targetFrameRate while vSyncCount is above 0, so with
        // v-sync on these timings follow the display's refresh rate.
        Application.targetFrameRate = 60;

        // Also reapplied every frame from Update.
        LockCursor();

        characters = new List<CharacterMotor>();
        hittables = new List<Hittable>();

        fovTarget = 55;
        fovCur = fovTarget;

        renderTextureCanvasScripts = new List<RenderTextureCanvas>();

        freezeOnHitDur = 6;
        freezeOnClashDur = 12;
        freezeOnParryDur = 10;
        freezeOnWeaponBreakDur = 10;

        // Rest scale of the frame; Update shrinks its height relative to this.
        if (screenFrameTransform != null)
        {
            screenFrameScaleOriginal = screenFrameTransform.localScale;
            screenFrameScaleTarget = screenFrameScaleOriginal;
            screenFrameScaleCur = screenFrameScaleTarget;
        }

        // Rest position of the top text line, used as the base for its bob and frame offset.
        if (leavingAreaText != null)
        {
            leavingAreaTextTransform = leavingAreaText.transform;
            leavingAreaTextPosOriginal = leavingAreaTextTransform.localPosition;
            leavingAreaTextPosTarget = leavingAreaTextPosOriginal;
            leavingAreaTextPosCur = leavingAreaTextPosTarget;
        }

        leavingAreaBlinkIndex = 0;
        leavingAreaBlinkRate = 10;
        leavingAreaBlinkCounter = 0;

        // Outro timing: 240 frames of fade before the later stages.
        playerInOutro = false;
        playerOutroFadeDur = 240;
        playerOutroFadeCounter = 0;

        // The credit flips every 241 frames (counter 0 to 240, then a flip); index 1 selects the
        // first string.
        creditTextBlinkRate = 240;
        creditTextBlinkCounter = 0;
        creditTextBlinkIndex = 1;

        // Title timing: 90 blank frames, then text. The prompt starts hidden with a rate of 120.
        playerInTitle = true;
        setTitle = false;

        showTitleDur = 90;
        showTitleCounter = 0;

        titleBlinkRate = 120;
        titleBlinkCounter = 0;
        titleBlinkIndex = 0;

        showCreditDur = 180;
        showCreditCounter = 0;

        titleText0.text = "";

        titleTextVertexJitter0 = titleText0.GetComponent<VertexJitter>();
        titleTextVertexColorDual0 = titleText0.GetComponent<VertexColorDual>();

        titleText1.text = "";

        titleTextVertexJitter1 = titleText1.GetComponent<VertexJitter>();
        titleTextVertexColorDual1 = titleText1.GetComponent<VertexColorDual>();

        // doSkipTitle lives on SetupManager and survives a scene load; the restart, erase and
        // continue paths set it so the reloaded scene opens past the title.
        if (SetupManager.instance.doSkipTitle)
        {
            playerInTitle = false;
            setTitle = true;
            showTitleCounter = showTitleDur;
        }

        playerInIntro = true;

        introTextWaitDur = 150;
        introTextWaitCounter = 0;

        // Must come after introTextWaitDur is set, because SkipIntro copies it into the counter.
        if (skipIntro)
        {
            SkipIntro();
        }

        outroTextWaitDur = 180;
        outroTextWaitCounter = 0;

        // End text waits 180 frames after the outro text delay and starts empty.
        showEndTextDur = 180;
        showEndTextCounter = 0;
        setEndText = false;
        if (endText != null)
        {
            endText.text = "";
        }

        playerSawFrogKilled = false;
        playerSawWaspKilled = false;
        playerSawHourglassBeetleKilled = false;

        playerInBossArea = false;

        // Death chain: 180 frames until the defeat text, 120 more until the pick list, then 90
        // after a pick until the reload.
        playerDead = false;
        showPlayerDeadInfoDur = 180;
        showPlayerDeadInfoCounter = 0;

        showPickWeaponDur = 120;
        showPickWeaponCounter = 0;

        gameRestartDur = 90;
        gameRestartCounter = 0;

        // Global time and the pause button wait 90 frames from scene load.
        showPlayerUIDur = 90;
        showPlayerUICounter = 0;

        playerGrabbedGinseng = false;
        ginsengDropped = false;

        // Ginseng sequence: 90 frames before the fade, 120 at full black before the narration, 180
        // hold per line.
        showGinsengTextWaitDur = 120;
        showGinsengTextWaitCounter = 0;

        ginsengFadeWaitDur = 90;
        ginsengFadeWaitCounter = 0;

        ginsengGoHomeDur = 180;
        ginsengGoHomeCounter = 0;

        showGinsengText = false;

        narrateVisCharRate = 4;
        narrateVisCharCounter = 0;
        narrateVisCharIndex = 0;

        ginsengNarrateProgressIndex = 0;

        playerCanGrabStartWeapon = false;
        playerUnderAttack = false;
        leavingArea = false;
        playerInMonologue = false;
        camMonologueOffXTarget = 0;
        camMonologueOffXCur = camMonologueOffXTarget;

        // The overlay starts fully transparent; Update moves its alpha.
        screenOverlayColor = new Color(0, 0, 0, 0);

        //setup area
        allAreaScripts = new List<AreaScript>();
        allAreaGameObjects = new List<GameObject>();

        // Children without an AreaScript are skipped in both lists together, so the lists stay the
        // same length and share indices.
        if (areaContainerObject != null)
        {
            foreach (Transform tt in areaContainerObject)
            {
                if (tt != null)
                {
                    AreaScript aps = tt.GetComponent<AreaScript>();
                    if (aps != null)
                    {
                        allAreaScripts.Add(aps);
                        allAreaGameObjects.Add(tt.gameObject);
                    }
                }
            }
        }

        //setup ebul
        leafCurrencies = new List<LeafCurrency>();

        healthUpgrades = new List<HealthUpgrade>();

        ginsengScripts = new List<GinsengScript>();

        // Shows only the inspector's curPlayerArea and numbers every area; it runs again below
        // once a save picks another area.
        UpdateVisibleArea();

        // With base 10 and two saved upgrades the current max is 14.
        playerHealthMaxBase = playerStrong ? 1000 : 10;
        playerHealthMaxCur = playerHealthMaxBase + (2 * SetupManager.instance.playerHealthUpgradeCount);

        //load save file
        if (SetupManager.instance.loadedSaveFile)
        {
            // Indexes allAreaScripts with the saved position, which relies on the children under
            // areaContainerObject keeping the order the save was made with.
            curPlayerArea = allAreaScripts[ProgressManager.instance.curLoadedData.playerAreaIndex];

            // The stored enter side is the edge the player last left by, as InitGoToArea keeps it,
            // so the next save writes it back unchanged. CharacterMotor.Init spawns a loaded player
            // at the opposite side, as UpdateToNewArea does after an area change. Before the intro
            // has been seen, the player always starts at Front.
            if (SetupManager.instance.playerSawIntro)
            {
                curPlayerAreaEnterType = (AreaEnterType)ProgressManager.instance.curLoadedData.playerAreaEnterType;
            }
            else
            {
                curPlayerAreaEnterType = AreaEnterType.Back;
            }

            // Shows the loaded area and hides the inspector's one.
            UpdateVisibleArea();
        }
    }

    /// <summary>
    /// Second stage of setup, run after every Awake: caches transforms and their rest poses,
    /// creates audio sources, gathers the rows of each menu page, and applies resolution, v-sync
    /// and volume text from SetupManager.
    /// </summary>
    void Start()
    {
        if(mainCameraCam != null)
        {
            // Invoke finds the method by its name string, so renaming EnableMainCam stops this
            // without a compile error.
            Invoke("EnableMainCam", 0.5f);
        }

        SetNarrateText("");

        if(rainImageEffect != null)
        {
            // Rain strength starts at 0 and eases toward its target in Update.
            rainImageEffect.Strength = 0;
        }

        // Both interaction objects are read here without checks, so they must be assigned in the
        // inspector.
        interactionTextContainerTransform = interactionTextContainerObject.transform;
        interactionTextLocalPosOriginal = interactionTextContainerTransform.localPosition;
        interactionTextLocalPosTarget = interactionTextLocalPosOriginal;
        interactionTextLocalPosCur = interactionTextLocalPosTarget;

        interactionTextTransform = interactionText.transform;
        interactionTextTransformLocalPosOriginal = interactionTextTransform.localPosition;
        interactionTextTransformLocalPosTarget = interactionTextTransformLocalPosOriginal;
        interactionTextTransformLocalPosCur = interactionTextTransformLocalPosTarget;

        // No popup is open at start; the popup effect stays off until InitPopup.
        inPopup = false;
        playerFoundHealthUpgrade = false;
        popupImageEffect.enabled = false;
        // Most pending popups wait 20 frames; movement and boss-defeat popups wait 40, twice this.
        waitForPopupDur = 20;
        waitForPopupCounter = 0;

        if (popupContainerObject != null)
        {
            popupContainerTransform = popupContainerObject.transform;
            popupPosOriginal = popupContainerTransform.localPosition;
            popupPosTarget = popupPosOriginal;
            popupPosCur = popupPosTarget;
            popupRotOriginal = popupContainerTransform.localRotation;
            popupRotTarget = popupRotOriginal;
            popupRotCur = popupRotTarget;
        }

        if (popupText != null)
        {
            popupTextTransform = popupText.transform;
            popupText.text = "";
        }

        // Created here rather than in Awake, after AudioManager has had its own Awake.
        globalAudioSource = AudioManager.instance.CreateAudioSource(true, false, false, null, 4.0f, 10f);
        globalAudioSource2 = AudioManager.instance.CreateAudioSource(true, false, false, null, 4.0f, 10f);

        if (transitionEndContainer != null)
        {
            int tttIndex = 0;
            transitionEndTransforms = new List<Transform>();
            transitionPosOriginal = new List<Vector3>();
                foreach (Transform ttt in transitionEndContainer)
            {
                if (ttt != null)
                {
                    transitionEndTransforms.Add(ttt);
                    transitionPosOriginal.Add(ttt.localPosition);

                    // Each bar starts closed at y = 2 (first child) or y = -2 (the others),
                    // keeping its scene x and z; Update then eases it open to ±6 once the title is
                    // done.
                    Vector3 slatttt = transitionPosOriginal[tttIndex];
                    float tttMult = tttIndex == 0 ? 1 : -1f;
                    slatttt.y = 2f * tttMult;

                    transitionEndTransforms[tttIndex].localPosition = slatttt;
                }

                tttIndex++;
            }
        }

        if(playerUIObject != null)
        {
            // Rest position of the player UI; the slide and the frame lift are added to it each
            // frame.
            playerUITransform = playerUIObject.transform;
            playerUILocalPosOriginal = playerUITransform.localPosition;
            playerUILocalPosTarget = playerUILocalPosOriginal;
            playerUILocalPosCur = playerUILocalPosTarget;
        }

        //player dead
        playerDeadImageEffect.enabled = true;
        // The dead effect stays enabled throughout and is driven only by Strength, which Update
        // eases.
        playerDeadImageEffect.Strength = 0;

        // The menu starts closed on the paused page with the cursor on row 0.
        menuImageEffect.enabled = false;
        inMenu = false;
        // The pause button opens the paused menu directly. No script enters the Main state.
        curMenuState = MenuState.Paused;
        menuOptionCur = 0;
        menuOptionHorCur = 0;

        //setup pick weapon
        #region menu back
        if (pickWeaponBackContainer != null)
        {
            // One back object and renderer per child, matched by index with the text and stats
            // containers below.
            pickWeaponBackMeshRenderers = new List<MeshRenderer>();
            pickWeaponBackObjects = new List<GameObject>();

            foreach (Transform ttt in pickWeaponBackContainer)
            {
                if (ttt != null)
                {
                    pickWeaponBackMeshRenderers.Add(ttt.GetComponent<MeshRenderer>());
                    pickWeaponBackObjects.Add(ttt.gameObject);
                }
            }
        }

        //setup pick text
        if (pickWeaponTextContainer != null)
        {
            pickWeaponTextMeshes = new List<TextMeshPro>();

            foreach (Transform ttt in pickWeaponTextContainer)
            {
                if (ttt != null)
                {
                    pickWeaponTextMeshes.Add(ttt.GetComponent<TextMeshPro>());
                }
            }
        }
        #endregion

        //setup pick weapon stats
        #region menu stats text
        if (pickWeaponStatsBackContainer != null)
        {
            pickWeaponStatsBackMeshRenderers = new List<MeshRenderer>();
            pickWeaponStatsBackObjects = new List<GameObject>();

            foreach (Transform ttt in pickWeaponStatsBackContainer)
            {
                if (ttt != null)
                {
                    pickWeaponStatsBackMeshRenderers.Add(ttt.GetComponent<MeshRenderer>());
                    pickWeaponStatsBackObjects.Add(ttt.gameObject);
                }
            }
        }

        //setup pick stats text
        if (pickWeaponStatsTextContainer != null)
        {
            pickWeaponStatsTextMeshes = new List<TextMeshPro>();

            foreach (Transform ttt in pickWeaponStatsTextContainer)
            {
                if (ttt != null)
                {
                    pickWeaponStatsTextMeshes.Add(ttt.GetComponent<TextMeshPro>());
                }
            }
        }
        #endregion

        //setup main menu
        #region main menu back
        if (mainMenuOptionBackContainer != null)
        {
            // Each page builds the same seven parallel lists from its back container, seeding
            // rest, goal and current positions with the child's local position.
            mainMenuOptionBackObjects = new List<GameObject>();
            mainMenuOptionBackTransforms = new List<Transform>();
            mainMenuOptionBackPosOriginal = new List<Vector3>();
            mainMenuOptionBackPosTarget = new List<Vector3>();
            mainMenuOptionBackPosCur = new List<Vector3>();
            mainMenuOptionBackMeshRenderers = new List<MeshRenderer>();
            mainMenuOptionBackMeshFilters = new List<MeshFilter>();

            foreach (Transform ttt in mainMenuOptionBackContainer)
            {
                if (ttt != null)
                {
                    mainMenuOptionBackObjects.Add(ttt.gameObject);
                    mainMenuOptionBackTransforms.Add(ttt);
                    mainMenuOptionBackPosOriginal.Add(ttt.localPosition);
                    mainMenuOptionBackPosTarget.Add(ttt.localPosition);
                    mainMenuOptionBackPosCur.Add(ttt.localPosition);
                    mainMenuOptionBackMeshRenderers.Add(ttt.GetComponent<MeshRenderer>());
                    mainMenuOptionBackMeshFilters.Add(ttt.GetComponent<MeshFilter>());
                }
            }
        }
        #endregion

        #region main menu text
        if (mainMenuOptionTextContainer != null)
        {
            // Every text child adds to the transform and effect lists, but the text list takes
            // only a non-null TextMeshPro. ActivateMenu indexes all of them with the same row
            // number, so each text child needs a TextMeshPro for the rows to line up.
            mainMenuOptionTexts = new List<TextMeshPro>();
            mainMenuVertexColorDuals = new List<VertexColorDual>();
            mainMenuVertexWaveExtendeds = new List<VertexWaveExtended>();
            mainMenuVertexJitters = new List<VertexJitter>();
            mainMenuOptionTextTransforms = new List<Transform>();

            foreach (Transform ttt in mainMenuOptionTextContainer)
            {
                if (ttt != null)
                {
                    TextMeshPro tmppst = ttt.GetComponent<TextMeshPro>();
                    if (tmppst != null)
                    {
                        mainMenuOptionTexts.Add(tmppst);
                    }

                    mainMenuVertexColorDuals.Add(ttt.GetComponent<VertexColorDual>());
                    mainMenuVertexWaveExtendeds.Add(ttt.GetComponent<VertexWaveExtended>());
                    mainMenuVertexJitters.Add(ttt.GetComponent<VertexJitter>());
                    mainMenuOptionTextTransforms.Add(ttt);
                }
            }
        }
        #endregion

        //setup paused menu
        #region paused menu back
        if (pausedMenuOptionBackContainer != null)
        {
            pausedMenuOptionBackObjects = new List<GameObject>();
            pausedMenuOptionBackTransforms = new List<Transform>();
            pausedMenuOptionBackPosOriginal = new List<Vector3>();
            pausedMenuOptionBackPosTarget = new List<Vector3>();
            pausedMenuOptionBackPosCur = new List<Vector3>();
            pausedMenuOptionBackMeshRenderers = new List<MeshRenderer>();
            pausedMenuOptionBackMeshFilters = new List<MeshFilter>();

            foreach (Transform ttt in pausedMenuOptionBackContainer)
            {
                if (ttt != null)
                {
                    pausedMenuOptionBackObjects.Add(ttt.gameObject);
                    pausedMenuOptionBackTransforms.Add(ttt);
                    pausedMenuOptionBackPosOriginal.Add(ttt.localPosition);
                    pausedMenuOptionBackPosTarget.Add(ttt.localPosition);
                    pausedMenuOptionBackPosCur.Add(ttt.localPosition);
                    pausedMenuOptionBackMeshRenderers.Add(ttt.GetComponent<MeshRenderer>());
                    pausedMenuOptionBackMeshFilters.Add(ttt.GetComponent<MeshFilter>());
                }
            }
        }
        #endregion

        #region paused menu text
        if (pausedMenuOptionTextContainer != null)
        {
            pausedMenuOptionTexts = new List<TextMeshPro>();
            pausedMenuVertexColorDuals = new List<VertexColorDual>();
            pausedMenuVertexWaveExtendeds = new List<VertexWaveExtended>();
            pausedMenuVertexJitters = new List<VertexJitter>();
            pausedMenuOptionTextTransforms = new List<Transform>();

            foreach (Transform ttt in pausedMenuOptionTextContainer)
            {
                if (ttt != null)
                {
                    TextMeshPro tmppst = ttt.GetComponent<TextMeshPro>();
                    if (tmppst != null)
                    {
                        pausedMenuOptionTexts.Add(tmppst);
                    }

                    pausedMenuVertexColorDuals.Add(ttt.GetComponent<VertexColorDual>());
                    pausedMenuVertexWaveExtendeds.Add(ttt.GetComponent<VertexWaveExtended>());
                    pausedMenuVertexJitters.Add(ttt.GetComponent<VertexJitter>());
                    pausedMenuOptionTextTransforms.Add(ttt);
                }
            }
        }
        #endregion

        //setup settings menu
        #region settings menu back
        if (settingsMenuOptionBackContainer != null)
        {
            settingsMenuOptionBackObjects = new List<GameObject>();
            settingsMenuOptionBackTransforms = new List<Transform>();
            settingsMenuOptionBackPosOriginal = new List<Vector3>();
            settingsMenuOptionBackPosTarget = new List<Vector3>();
            settingsMenuOptionBackPosCur = new List<Vector3>();
            settingsMenuOptionBackMeshRenderers = new List<MeshRenderer>();
            settingsMenuOptionBackMeshFilters = new List<MeshFilter>();

            foreach (Transform ttt in settingsMenuOptionBackContainer)
            {
                if (ttt != null)
                {
                    settingsMenuOptionBackObjects.Add(ttt.gameObject);
                    settingsMenuOptionBackTransforms.Add(ttt);
                    settingsMenuOptionBackPosOriginal.Add(ttt.localPosition);
                    settingsMenuOptionBackPosTarget.Add(ttt.localPosition);
                    settingsMenuOptionBackPosCur.Add(ttt.localPosition);
                    settingsMenuOptionBackMeshRenderers.Add(ttt.GetComponent<MeshRenderer>());
                    settingsMenuOptionBackMeshFilters.Add(ttt.GetComponent<MeshFilter>());
                }
            }
        }
        #endregion

        #region settings menu text
        if (settingsMenuOptionTextContainer != null)
        {
            settingsMenuOptionTexts = new List<TextMeshPro>();
            settingsMenuVertexColorDuals = new List<VertexColorDual>();
            settingsMenuVertexWaveExtendeds = new List<VertexWaveExtended>();
            settingsMenuVertexJitters = new List<VertexJitter>();
            settingsMenuOptionTextTransforms = new List<Transform>();

            foreach (Transform ttt in settingsMenuOptionTextContainer)
            {
                if (ttt != null)
                {
                    TextMeshPro tmppst = ttt.GetComponent<TextMeshPro>();
                    if (tmppst != null)
                    {
                        settingsMenuOptionTexts.Add(tmppst);
                    }

                    settingsMenuVertexColorDuals.Add(ttt.GetComponent<VertexColorDual>());
                    settingsMenuVertexWaveExtendeds.Add(ttt.GetComponent<VertexWaveExtended>());
                    settingsMenuVertexJitters.Add(ttt.GetComponent<VertexJitter>());
                    settingsMenuOptionTextTransforms.Add(ttt);
                }
            }
        }
        #endregion

        //setup weapons menu:
        #region weapons menu back
        if (weaponsMenuOptionBackContainer != null)
        {
            weaponsMenuOptionBackObjects = new List<GameObject>();
            weaponsMenuOptionBackTransforms = new List<Transform>();
            weaponsMenuOptionBackPosOriginal = new List<Vector3>();
            weaponsMenuOptionBackPosTarget = new List<Vector3>();
            weaponsMenuOptionBackPosCur = new List<Vector3>();
            weaponsMenuOptionBackMeshRenderers = new List<MeshRenderer>();
            weaponsMenuOptionBackMeshFilters = new List<MeshFilter>();

            foreach (Transform ttt in weaponsMenuOptionBackContainer)
            {
                if (ttt != null)
                {
                    weaponsMenuOptionBackObjects.Add(ttt.gameObject);
                    weaponsMenuOptionBackTransforms.Add(ttt);
                    weaponsMenuOptionBackPosOriginal.Add(ttt.localPosition);
                    weaponsMenuOptionBackPosTarget.Add(ttt.localPosition);
                    weaponsMenuOptionBackPosCur.Add(ttt.localPosition);
                    weaponsMenuOptionBackMeshRenderers.Add(ttt.GetComponent<MeshRenderer>());
                    weaponsMenuOptionBackMeshFilters.Add(ttt.GetComponent<MeshFilter>());
                }
            }
        }
        #endregion

        #region weapons menu text
        if (weaponsMenuOptionTextContainer != null)
        {
            weaponsMenuOptionTexts = new List<TextMeshPro>();
            weaponsMenuVertexColorDuals = new List<VertexColorDual>();
            weaponsMenuVertexWaveExtendeds = new List<VertexWaveExtended>();
            weaponsMenuVertexJitters = new List<VertexJitter>();
            weaponsMenuOptionTextTransforms = new List<Transform>();

            foreach (Transform ttt in weaponsMenuOptionTextContainer)
            {
                if (ttt != null)
                {
                    TextMeshPro tmppst = ttt.GetComponent<TextMeshPro>();
                    if (tmppst != null)
                    {
                        weaponsMenuOptionTexts.Add(tmppst);
                    }

                    weaponsMenuVertexColorDuals.Add(ttt.GetComponent<VertexColorDual>());
                    weaponsMenuVertexWaveExtendeds.Add(ttt.GetComponent<VertexWaveExtended>());
                    weaponsMenuVertexJitters.Add(ttt.GetComponent<VertexJitter>());
                    weaponsMenuOptionTextTransforms.Add(ttt);
                }
            }
        }
        #endregion

        //weapons menu level stuff
        #region weapons menu level back
        if (weaponsMenuLevelBackContainer != null)
        {
            weaponsMenuLevelBackObjects = new List<GameObject>();
            weaponsMenuLevelBackTransforms = new List<Transform>();
            weaponsMenuLevelBackPosOriginal = new List<Vector3>();
            weaponsMenuLevelBackPosTarget = new List<Vector3>();
            weaponsMenuLevelBackPosCur = new List<Vector3>();
            weaponsMenuLevelBackMeshRenderers = new List<MeshRenderer>();
            weaponsMenuLevelBackMeshFilters = new List<MeshFilter>();

            foreach (Transform ttt in weaponsMenuLevelBackContainer)
            {
                if (ttt != null)
                {
                    weaponsMenuLevelBackObjects.Add(ttt.gameObject);
                    weaponsMenuLevelBackTransforms.Add(ttt);
                    weaponsMenuLevelBackPosOriginal.Add(ttt.localPosition);
                    weaponsMenuLevelBackPosTarget.Add(ttt.localPosition);
                    weaponsMenuLevelBackPosCur.Add(ttt.localPosition);
                    weaponsMenuLevelBackMeshRenderers.Add(ttt.GetComponent<MeshRenderer>());
                    weaponsMenuLevelBackMeshFilters.Add(ttt.GetComponent<MeshFilter>());
                }
            }
        }
        #endregion

        #region weapons menu level text
        if (weaponsMenuLevelTextContainer != null)
        {
            weaponsMenuLevelTexts = new List<TextMeshPro>();
            weaponsMenuLevelVertexColorDuals = new List<VertexColorDual>();
            weaponsMenuLevelVertexWaveExtendeds = new List<VertexWaveExtended>();
            weaponsMenuLevelVertexJitters = new List<VertexJitter>();
            weaponsMenuLevelTextTransforms = new List<Transform>();

            foreach (Transform ttt in weaponsMenuLevelTextContainer)
            {
                if (ttt != null)
                {
                    TextMeshPro tmppst = ttt.GetComponent<TextMeshPro>();
                    if (tmppst != null)
                    {
                        weaponsMenuLevelTexts.Add(tmppst);
                    }

                    weaponsMenuLevelVertexColorDuals.Add(ttt.GetComponent<VertexColorDual>());
                    weaponsMenuLevelVertexWaveExtendeds.Add(ttt.GetComponent<VertexWaveExtended>());
                    weaponsMenuLevelVertexJitters.Add(ttt.GetComponent<VertexJitter>());
                    weaponsMenuLevelTextTransforms.Add(ttt);
                }
            }
        }
        #endregion

        //weapons menu stats stuff
        #region weapons menu stats back
        if (weaponsMenuStatsBackContainer != null)
        {
            weaponsMenuStatsBackObjects = new List<GameObject>();
            weaponsMenuStatsBackTransforms = new List<Transform>();
            weaponsMenuStatsBackPosOriginal = new List<Vector3>();
            weaponsMenuStatsBackPosTarget = new List<Vector3>();
            weaponsMenuStatsBackPosCur = new List<Vector3>();
            weaponsMenuStatsBackMeshRenderers = new List<MeshRenderer>();
            weaponsMenuStatsBackMeshFilters = new List<MeshFilter>();

            foreach (Transform ttt in weaponsMenuStatsBackContainer)
            {
                if (ttt != null)
                {
                    weaponsMenuStatsBackObjects.Add(ttt.gameObject);
                    weaponsMenuStatsBackTransforms.Add(ttt);
                    weaponsMenuStatsBackPosOriginal.Add(ttt.localPosition);
                    weaponsMenuStatsBackPosTarget.Add(ttt.localPosition);
                    weaponsMenuStatsBackPosCur.Add(ttt.localPosition);
                    weaponsMenuStatsBackMeshRenderers.Add(ttt.GetComponent<MeshRenderer>());
                    weaponsMenuStatsBackMeshFilters.Add(ttt.GetComponent<MeshFilter>());

                    // Rebuilt with the same contents for each child; the arrays exist only if this
                    // container has children, and UpdateMenuColors assigns them on the weapons
                    // page.
                    weaponsMenuBarMatSelected = new Material[2] { weaponsMenuBarMatBase0, weaponsMenuBarMatEdge0 };
                    weaponsMenuBarMatUnselected = new Material[2] { weaponsMenuBarMatBase0, weaponsMenuBarMatBase0 };
                }
            }
        }
        #endregion

        #region weapons menu stats text
        if (weaponsMenuStatsTextContainer != null)
        {
            weaponsMenuStatsTexts = new List<TextMeshPro>();
            weaponsMenuStatsVertexColorDuals = new List<VertexColorDual>();
            weaponsMenuStatsVertexWaveExtendeds = new List<VertexWaveExtended>();
            weaponsMenuStatsVertexJitters = new List<VertexJitter>();
            weaponsMenuStatsTextTransforms = new List<Transform>();

            foreach (Transform ttt in weaponsMenuStatsTextContainer)
            {
                if (ttt != null)
                {
                    TextMeshPro tmppst = ttt.GetComponent<TextMeshPro>();
                    if (tmppst != null)
                    {
                        weaponsMenuStatsTexts.Add(tmppst);
                    }

                    weaponsMenuStatsVertexColorDuals.Add(ttt.GetComponent<VertexColorDual>());
                    weaponsMenuStatsVertexWaveExtendeds.Add(ttt.GetComponent<VertexWaveExtended>());
                    weaponsMenuStatsVertexJitters.Add(ttt.GetComponent<VertexJitter>());
                    weaponsMenuStatsTextTransforms.Add(ttt);
                }
            }
        }
        #endregion

        // Screen.resolutions for the display; SetupManager.resolutionIndex is used as an index
        // into it.
        supportedResolutions = Screen.resolutions;

        // Applying these here makes the saved settings take effect on every load of the scene and
        // fills the volume strings that the settings rows show.
        UpdateResolution();
        UpdateVsync();

        UpdateAudioVolume();
        UpdateMusicVolume();

        if(playerUIHeadContainer != null)
        {
            playerUIHeadObjects = new List<GameObject>();
            foreach (Transform ttt in playerUIHeadContainer)
            {
                if (ttt != null)
                {
                    playerUIHeadObjects.Add(ttt.gameObject);
                }
            }

            // One head child is active: the one at playerGraphicsIndex. With an index beyond the
            // child count, none is.
            for(int i = 0; i < playerUIHeadObjects.Count; i++)
            {
                playerUIHeadObjects[i].SetActive(i == SetupManager.instance.playerGraphicsIndex);
            }
        }
    }

    /// <summary>
    /// Called by Invoke from Start; the null check covers a camera transform without a Camera.
    /// </summary>
    void EnableMainCam()
    {
        if(mainCameraCam != null)
        {
            mainCameraCam.enabled = true;
        }
    }

    /// <summary>
    /// Used by Quit so nothing renders during the quit delay.
    /// </summary>
    void DisableMainCam()
    {
        if (mainCameraCam != null)
        {
            mainCameraCam.enabled = false;
        }
    }

    /// <summary>
    /// Debug shortcut, from the X key or from Awake with skipIntro: ends the title and intro at
    /// once, marks the intro seen on SetupManager and sets bossesDefeatedCount to 2.
    /// </summary>
    void SkipIntro()
    {
        playerInTitle = false;
        setTitle = true;
        showTitleCounter = showTitleDur;

        playerInIntro = false;
        introTextWaitCounter = introTextWaitDur;
        SetupManager.instance.playerSawIntro = true;

        SetupManager.instance.bossesDefeatedCount = 2;
    }

    /// <summary>
    /// Runs the whole per-frame flow. Order matters: the overlay target is built before the ginseng
    /// block may raise it, the fade is applied before the area swap checks it, and
    /// playerUnderAttack is refreshed only near the end, so most checks use last frame's value.
    /// </summary>
    void Update()
    {
        #region credit

        if(creditText != null)
        {
            // The credit timer counts from scene load, title or not.
            if(showCreditCounter < showCreditDur)
            {
                showCreditCounter++;
            }

            // Blinks only while the credit is visible; otherwise the blink resets so the first
            // string shows again when it reappears.
            if (playerInTitle && showTitleCounter >= showTitleDur && showCreditCounter >= showCreditDur)
            {
                if(creditTextBlinkCounter < creditTextBlinkRate)
                {
                    creditTextBlinkCounter++;
                }
                else
                {
                    creditTextBlinkIndex = creditTextBlinkIndex == 1 ? 0 : 1;
                    creditTextBlinkCounter = 0;
                }
            }
            else
            {
                creditTextBlinkIndex = 1;
                creditTextBlinkCounter = 0;
            }

            creditText.enabled = (playerInTitle && showTitleCounter >= showTitleDur && showCreditCounter >= showCreditDur) ? true : false;
            creditText.text = creditTextBlinkIndex == 1 ? "a game by\nsam placeholder" : "maple studio";
        }

        #endregion

        //skip intro hack
        if (!disabledDebug)
        {
            if (Input.GetKeyDown(KeyCode.X))
            {
                SkipIntro();
            }
        }

        //player hit effect timer
        if(!inMenu && !inPopup && playerHitCounter < playerHitDur)
        {
            // Counts the hit flash up to playerHitDur. It stops while the menu or a popup is open,
            // so a flash lasts 8 unpaused frames.
            playerHitCounter++;
        }

        //ending
        #region player in ending
        if (playerInOutro)
        {
            //player in outro fade
            if (playerOutroFadeCounter < playerOutroFadeDur)
            {
                playerOutroFadeCounter++;
            }
            else
            {
                // After 240 fade frames and 180 wait frames (7 seconds at 60 fps), and only once
                // SetupManager.playerSawOutro is set, the end text waits another 180 frames.
                if(outroTextWaitCounter < outroTextWaitDur)
                {
                    outroTextWaitCounter++;
                }
                else
                {
                    //ending cutscene
                    if(SetupManager.instance.playerSawOutro)
                    {
                        if(showEndTextCounter < showEndTextDur)
                        {
                            showEndTextCounter++;
                        }
                        else
                        {
                            if (!setEndText)
                            {
                                string endString = "thanks for playing!\n";

                                // globalTime is in seconds. minutes starts as the total whole
                                // minutes and the loop removes 60 per hour, leaving the minutes
                                // within the hour: 3725.4 seconds gives hours 1, minutes 62 - 60 =
                                // 2, seconds 5, printed as 1h 2m 5s. Hours appear only when above
                                // 0.
                                int hours = (int)(SetupManager.instance.globalTime / 3600);
                                int minutes = (int)(SetupManager.instance.globalTime / 60);
                                int seconds = (int)(SetupManager.instance.globalTime % 60);
                                int miliseconds = (int)(SetupManager.instance.globalTime * 1000) % 1000;

                                for(int i = 0; i < hours; i++)
                                {
                                    minutes -= 60;
                                }
                                
                                if(hours > 0)
                                {
                                    endString += hours.ToString() + "h ";
                                }
                                endString += minutes.ToString() + "m ";
                                endString += seconds.ToString() + "s ";

                                endText.text = endString;

                                setEndText = true;

                                // Fast-finish achievement: hours must be 0 and minutes below 15,
                                // or minutes exactly 15 with seconds 0. So 14m 59s and 15m 0s
                                // qualify, while 15m 1s does not.
                                if (hours == 0 && (minutes <= 15 && seconds <= 0 || minutes < 15))
                                {
                                    AchievementHelper.UnlockAchievement("ACHIEVEMENT_FAST");
                                }
                                
                                AudioManager.instance.PlaySound(globalAudioSource2, AudioManager.instance.intro0[1], 0.4f, 0.475f, 0.075f, 0.0875f, 0);

                                //save data player sees
                                if(ProgressManager.instance != null)
                                {
                                    ProgressManager.instance.UpdateSaveData();
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        //zoom stuff
        if(mainCameraCam != null)
        {
            // The zoom goal resets to 55 every frame and drops to 50 only after the outro fade.
            fovTarget = 55;
            if (playerInOutro && playerOutroFadeCounter >= playerOutroFadeDur)
            {
                fovTarget = 50;
            }
            // A factor of 0.25 × deltaTime closes about 0.4% of the gap per frame at 60 fps, so
            // the zoom is gradual.
            fovCur = Mathf.Lerp(fovCur, fovTarget, (0.25f) * Time.deltaTime);
            mainCameraCam.fieldOfView = fovCur;
        }

        //outro cheat door
        if (!disabledDebug)
        {
            if (Input.GetKeyDown(KeyCode.O))
            {
                // Outro shortcut: marks the ginseng as grabbed and its narration done, and sends
                // the player straight to outroArea; ginsengSentBack keeps the ginseng sequence
                // from running.
                ginsengDropped = true;
                playerGrabbedGinseng = true;
                ginsengGoHomeCounter = ginsengGoHomeDur;
                showGinsengText = true;
                ginsengNarrateProgressIndex = 3;

                ginsengSentBack = true;
                InitGoToArea(outroArea, AreaEnterType.Front, false);
            }
        }

        //player in title screen
        if(playerInTitle)
        {
            //set title text
            if (showTitleCounter < showTitleDur)
            {
                // The title stays blank for 90 frames; after that the title and prompt are
                // rewritten every frame, so a change of input device shows at once.
                showTitleCounter++;
            }
            else
            {
                if(titleText0 != null)
                {
                    string titleString = "GINSENG HERO";
                    titleText0.text = titleString;
                }

                //set menu text
                if (titleText1 != null)
                {
                    string menuString = "";

                    // A loaded save offers continue (activate) or a new game (F key or roll);
                    // otherwise only start is offered, in keyboard or gamepad wording.
                    if(SetupManager.instance.loadedSaveFile)
                    {
                        menuString = "PRESS [E] TO CONTINUE";
                        menuString += "\n PRESS [F] TO START NEW GAME";

                        if (PlayerInput.instance.latestInputType == PlayerInput.InputType.Gamepad)
                        {
                            menuString = "PRESS [A] TO CONTINUE";
                            menuString += "\n PRESS [B] TO START NEW GAME";
                        }
                    }
                    else
                    {
                        menuString = "PRESS [E] TO START";

                        if (PlayerInput.instance.latestInputType == PlayerInput.InputType.Gamepad)
                        {
                            menuString = "PRESS [A] TO START";
                        }
                    }

                    if(titleBlinkIndex == 0)
                    {
                        menuString = "";
                    }

                    titleText1.text = menuString;

                    // The counter runs 0 to rate and flips on the following frame, so each phase
                    // lasts rate + 1 frames: hidden for 121 frames at first (rate 120 from Awake),
                    // then shown 91 and hidden 31 in turn.
                    if(titleBlinkCounter < titleBlinkRate)
                    {
                        titleBlinkCounter++;
                    }
                    else
                    {
                        titleBlinkIndex = titleBlinkIndex == 0 ? 1 : 0;
                        titleBlinkCounter = 0;
                        titleBlinkRate = titleBlinkIndex == 0 ? 30 : 90;
                    }
                }

                // Runs once, the first frame the title shows. The skip paths set setTitle
                // beforehand, so it does not run for them.
                if(!setTitle)
                {
                    titleTextVertexColorDual0.UpdateColours(VertexColorDual.ColType.Selected);
                    titleTextVertexColorDual0.SetVertexColours();
                    AudioManager.instance.PlaySound(globalAudioSource, AudioManager.instance.intro0[0], 0.5f, 0.525f, 0.125f, 0.15f, 0);

                    setTitle = true;
                }

                //activate
                if(PlayerInput.instance.activatePressed)
                {
                    // Activate leaves the title; doSkipTitle makes later loads of this scene open
                    // past it.
                    titleText0.text = "";
                    titleText1.text = "";
                    playerInTitle = false;

                    AudioManager.instance.PlaySound(globalAudioSource, AudioManager.instance.intro0[1], 0.5f, 0.525f, 0.075f, 0.1f, 0);
                    AudioManager.instance.PlaySound(globalAudioSource2, AudioManager.instance.weaponClashClips0[0], 0.8f, 0.925f, 0.025f, 0.05f, 0);

                    // Only a continued save whose intro was already seen skips the intro; a new
                    // game keeps playerInIntro true.
                    if(SetupManager.instance.loadedSaveFile && SetupManager.instance.playerSawIntro)
                    {
                        playerInIntro = false;
                        introTextWaitCounter = introTextWaitDur;
                        instance.playerInMonologue = false;
                    }

                    SetupManager.instance.doSkipTitle = true;
                }

                //erase save
                if (Input.GetKeyDown(KeyCode.F) || PlayerInput.instance.rollPressed)
                {
                    // Erase acts only with a loaded save: clears stored progress, resets the seen
                    // flags, reprocesses SetupManager and reloads the scene as a new game without
                    // the title.
                    if(SetupManager.instance.loadedSaveFile)
                    {
                        //erase progress manager
                        ProgressManager.instance.ClearData(false);
                        ProgressManager.instance.ParseData(true);
                        SetupManager.instance.playerSawIntro = false;
                        SetupManager.instance.playerSawOutro = false;
                        SetupManager.instance.ProcessData();
                        SetupManager.instance.loadedSaveFile = false;

                        SetupManager.instance.doSkipTitle = true;
                        titleText0.text = "";
                        titleText1.text = "";
                        playerInTitle = false;
                        mainCameraCam.enabled = false;
                        // SceneManager.LoadScene completes on the next frame, so the rest of this
                        // frame, including the two sounds below, still runs.
                        SceneManager.LoadScene("Main");

                        AudioManager.instance.PlaySound(globalAudioSource, AudioManager.instance.intro0[1], 0.5f, 0.525f, 0.075f, 0.1f, 0);
                        AudioManager.instance.PlaySound(globalAudioSource2, AudioManager.instance.weaponClashClips0[0], 0.8f, 0.925f, 0.025f, 0.05f, 0);

                    }
                }
            }
        }
        else
        {
            //player in title done
            #region player in intro
            if(playerInIntro)
            {
                if(introTextWaitCounter < introTextWaitDur)
                {
                    // Advances the intro wait up to 150 frames while the intro is on after the
                    // title has closed.
                    introTextWaitCounter++;
                }
            }
            #endregion
        }

        //gain wings cheat
        if (!disabledDebug)
        {
            if (Input.GetKeyDown(KeyCode.N))
            {
                // Debug shortcut N grants wings, which also makes the dodge popup eligible.
                SetupManager.instance.playerGotWings = true;
            }
        }

        //update rain effect
        if(rainImageEffect != null)
        {
            // playerInRainArea is set by InitGoToArea for the destination area.
            bool doRain = false;

            if (playerInRainArea)
            {
                doRain = true;
            }

            float rainTarget = doRain ? 0.175f : 0;
            // Eases at 2.5 per second toward 0.175 in a rain area and toward 0 elsewhere.
            rainImageEffect.Strength = Mathf.Lerp(rainImageEffect.Strength, rainTarget, 2.5f * Time.deltaTime);
        }

        //spawn sword hack
        if (playerCharacter != null)
        {
            if (!disabledDebug)
            {
                if (Input.GetKeyDown(KeyCode.Z))
                {
                    // Debug shortcut Z spawns a level 2 red sword at the player's first joint with
                    // fixed stats (damage 6, speed 5, durability 4), owned by the current area,
                    // and initialises it.
                    WeaponScript debugWeapon = PrefabManager.instance
                        .SpawnPrefabAsGameObject(PrefabManager.instance.swordPrefabs[0], playerCharacter.inputJointMotors[0].myTransform.position, Quaternion.identity, 0.0775f).GetComponent<WeaponScript>();

                    if (debugWeapon != null)
                    {
                        debugWeapon.level = 2;
                        debugWeapon.damage = 6;
                        debugWeapon.speed = 5;
                        debugWeapon.durability = 4;

                        debugWeapon.myWeaponType = WeaponData.WeaponType.Red;
                        debugWeapon.expNeeded = 0f;
                        debugWeapon.expCur = 0f;
                        debugWeapon.improveIndex = 0;
                        debugWeapon.nameString = "debug blade";
                        debugWeapon.myAreaScript = curPlayerArea;
                        debugWeapon.droppedOnStart = true;

                        debugWeapon.Init(true, false);
                    }
                }
            }
        }

        //spawn blue leaf dude hack
        if (!disabledDebug)
        {
            if (Input.GetKeyDown(KeyCode.B))
            {
                // Debug shortcut B spawns a blue leaf at the player's first joint, pushed along
                // that joint's forward direction times 2.
                LeafCurrency lc = PrefabManager.instance
                    .SpawnPrefabAsGameObject(PrefabManager.instance.leafCurrencyPrefabs[0], playerCharacter.inputJointMotors[0].myTransform.position, Quaternion.identity, 1f).GetComponent<LeafCurrency>();

                lc.myAreaScript = curPlayerArea;
                lc.myCurrencyType = LeafCurrency.CurrencyType.Blue;
                lc.forceAddTarget = (playerCharacter
                    .inputJointMotors[0].myTransform.forward * 2);
            }
        }

        //show interaction
        bool showInteraction = showInteractionTextCounter < showInteractionTextDur && !tryingToQuit;
        // Visibility is taken before the counter advances: after SetInteractionText sets the
        // counter to 0, the frames with counter 0 and 1 show the prompt, then it hides. Quitting
        // hides it at once.
        if (showInteractionTextCounter < showInteractionTextDur)
        {
            showInteractionTextCounter++;
        }

        if (interactionTextContainerObject != null)
        {
            interactionTextContainerObject.SetActive(showInteraction);
            // This reads last frame's overlay alpha. Any visible fade clears the text, while the
            // container stays active.
            if(screenOverlayMeshRenderer.material.color.a > 0.025f)
            {
                showInteraction = false;
            }

            if (!showInteraction)
            {
                interactionText.text = "";
            }
        }

        if (interactionTextContainerTransform != null)
        {
            interactionTextLocalPosTarget = interactionTextLocalPosOriginal;
            // When the screen frame shrinks, the prompt rises by a fifth of the height lost: a
            // rest height of 1 shrunk to 0.75 lifts it by 0.05.
            interactionTextLocalPosTarget.y += (screenFrameScaleOriginal.y - screenFrameScaleCur.y) * 0.2f;

            float lerpSpd = 10f;
            interactionTextLocalPosCur = Vector3.Lerp(interactionTextLocalPosCur, interactionTextLocalPosTarget, lerpSpd * Time.deltaTime);
            interactionTextContainerTransform.localPosition = interactionTextLocalPosCur;
        }

        if (interactionTextTransform != null)
        {
            interactionTextTransformLocalPosTarget = interactionTextTransformLocalPosOriginal;
            interactionTextTransformLocalPosTarget.y += (screenFrameScaleOriginal.y - screenFrameScaleCur.y) * 0.2f;

            float lerpSpd = 10f;
            interactionTextTransformLocalPosCur = Vector3.Lerp(interactionTextTransformLocalPosCur, interactionTextTransformLocalPosTarget, lerpSpd * Time.deltaTime);
            interactionTextTransform.localPosition = interactionTextTransformLocalPosCur;
        }

        //popup stuff
        popupImageEffect.enabled = inPopup;
        // The popup effect has just been set to follow inPopup for this frame.
        if (inPopup)
        {
            if (popupContainerTransform != null)
            {
                //update pos
                popupPosTarget = popupPosOriginal;
                // Bob: a sine of amplitude 0.0125 at 2 radians per second on y, plus a cosine roll
                // of ±0.5 degrees at 4 radians per second, both eased at 10 per second. The text
                // transform takes the same local position but not the roll.
                float movPlayerCharXTT = Time.time * 2f;
                float movPlayerCharYMaxTT = 0.0125f;
                float movPlayerCharYTT = Mathf.Sin(movPlayerCharXTT) * movPlayerCharYMaxTT;
                popupPosTarget.y += movPlayerCharYTT;

                popupPosCur = Vector3.Lerp(popupPosCur, popupPosTarget, (10f) * Time.deltaTime);

                //update rot
                float movXTT = Time.time * 4f;
                float movZMaxTT = 0.5f;
                float movZTT = Mathf.Cos(movXTT) * movZMaxTT;
                popupRotTarget = popupRotOriginal * Quaternion.Euler(0, 0, movZTT);
                popupRotCur = Quaternion.Lerp(popupRotCur, popupRotTarget, (10f) * Time.deltaTime);
                popupContainerTransform.localRotation = popupRotCur;

                popupContainerTransform.localPosition = popupPosCur;
                popupTextTransform.localPosition = popupPosCur;
            }

            // Close prompt, refreshed on every popup frame because SetInteractionText lasts only
            // two frames.
            string buttonActivateString = "E - OK!";
            if (PlayerInput.instance.latestInputType == PlayerInput.InputType.Gamepad)
            {
                buttonActivateString = "A - OK";
            }
            SetInteractionText(buttonActivateString, 10);

            // The menu is held shut while a popup shows.
            inMenu = false;
            bool closePopup = false;

            //pick popup type
            switch(curPopupType)
            {
                // Only these four types set a per-scene got flag; the others stay one-shot through
                // the SetupManager flags set in InitPopup.
                case PopupType.Attack:
                    gotAttackPopup = true;
                    break;
                case PopupType.Focus:
                    gotFocusPopup = true;
                    break;
                case PopupType.Kick:
                    gotKickPopup = true;
                    break;
                case PopupType.Ginseng:
                    gotGinsengPopup = true;
                    break;
            }

            //player pressed ok
            if (PlayerInput.instance.activatePressed)
            {
                closePopup = true;
            }

            if(closePopup)
            {
                // Closing hides every popup part and plays the close sound; the triggers below
                // start checking again next frame.
                inPopup = false;
                popupBackMeshRenderer.enabled = false;
                popupContainerObject.SetActive(false);
                popupText.text = "";

                AudioManager.instance.PlaySound(globalAudioSource, AudioManager.instance.popup0[0], 0.4f, 0.6f, 0.05f, 0.075f, 0);
            }
        }
        else
        {
            // With no popup open, the parts are kept hidden and each trigger below is checked in
            // turn.
            if (popupBackMeshRenderer != null)
            {
                popupBackMeshRenderer.enabled = false;
            }

            if (popupContainerObject != null)
            {
                popupContainerObject.SetActive(false);
                popupText.text = "";
            }

            //potential popups
            //movement popup
            if(!gotMovementPopup && !SetupManager.instance.playerSawMovementPopup && !playerInIntro)
            {
                // The movement tip waits 40 frames once the intro is over;
                // SetupManager.playerSawMovementPopup, set by InitPopup, keeps it from returning.
                if (waitForPopupCounter < (waitForPopupDur * 2))
                {
                    waitForPopupCounter++;
                }
                else
                {
                    InitPopup(PopupType.Movement);
                }
            }

            //health upgrade popup
            if (playerFoundHealthUpgrade)
            {
                // playerFoundHealthUpgrade is set elsewhere and cleared here once the popup is
                // raised, so each upgrade can raise its own popup.
                if (waitForPopupCounter < waitForPopupDur)
                {
                    waitForPopupCounter++;
                }
                else
                {
                    InitPopup(PopupType.HealthUpgrade);
                    playerFoundHealthUpgrade = false;
                }
            }

            //player grabbed weapon popup
            if (!gotAttackPopup && !SetupManager.instance.playerSawAttackPopup && playerCharacter.myWeapons.Count > 0)
            {
                // Raised once the player holds any weapon.
                if(waitForPopupCounter < waitForPopupDur)
                {
                    waitForPopupCounter++;
                }
                else
                {
                    InitPopup(PopupType.Attack);
                }
            }
            //player under attack popup
            if (!gotFocusPopup && !SetupManager.instance.playerSawFocusPopup && playerUnderAttack)
            {
                // Raised the first time an enemy targets the player.
                if (waitForPopupCounter < waitForPopupDur)
                {
                    waitForPopupCounter++;
                }
                else
                {
                    InitPopup(PopupType.Focus);
                }
            }
            //general kick popup
            if (!gotKickPopup && !SetupManager.instance.playerSawKickPopup && playerUnderAttack && playerInFlyArea)
            {
                // Needs the player under attack inside a fly area.
                if (waitForPopupCounter < waitForPopupDur)
                {
                    waitForPopupCounter++;
                }
                else
                {
                    InitPopup(PopupType.Kick);
                }
            }

            //player dodge popup
            if (!gotDodgePopup && !SetupManager.instance.playerSawDodgePopup && SetupManager.instance.playerGotWings && !playerInMonologue)
            {
                // Raised once wings are gained, outside monologues.
                if (waitForPopupCounter < waitForPopupDur)
                {
                    waitForPopupCounter++;
                }
                else
                {
                    InitPopup(PopupType.Dodge);
                }
            }

            //weapon broken popup
            if (!gotWeaponBreakPopup && !SetupManager.instance.playerSawWeaponBreakPopup && playerWeaponBroke)
            {
                // Raised after playerWeaponBroke is set.
                if (waitForPopupCounter < waitForPopupDur)
                {
                    waitForPopupCounter++;
                }
                else
                {
                    InitPopup(PopupType.WeaponBreak);
                }
            }

            //player defeated frog popup
            if (SetupManager.instance.playerDefeatedFrog && !SetupManager.instance.playerSawFrogKilledPopup)
            {
                // Boss-defeat notices wait 40 frames. If more than one trigger completes in the
                // same frame, the later InitPopup call sets the text and type that show.
                if (waitForPopupCounter < (waitForPopupDur * 2))
                {
                    waitForPopupCounter++;
                }
                else
                {
                    InitPopup(PopupType.FrogKilled);
                }
            }

            //player defeat wasp popup
            if (SetupManager.instance.playerDefeatedWasp && !SetupManager.instance.playerSawWaspKilledPopup)
            {
                if (waitForPopupCounter < (waitForPopupDur * 2))
                {
                    waitForPopupCounter++;
                }
                else
                {
                    InitPopup(PopupType.WaspKilled);
                }
            }

            //player defeated tiger beetle popup
            if (SetupManager.instance.playerDefeatedTigerBeetle && !SetupManager.instance.playerSawTigerBeetleKilledPopup)
            {
                if (waitForPopupCounter < (waitForPopupDur * 2))
                {
                    waitForPopupCounter++;
                }
                else
                {
                    // The hourglass beetle popup reads the tiger beetle flags on SetupManager.
                    InitPopup(PopupType.HourglassBeetleKilled);
                }
            }
        }

        //show ui
        if (showPlayerUICounter < showPlayerUIDur)
        {
            // Start-of-scene delay for the UI, the play-time clock and the pause button.
            showPlayerUICounter++;
        }
        else
        {
            if (!inMenu && !playerDead && !playerInIntro && !playerInOutro)
            {
                // Play time in seconds, counted only after the UI delay and while not in the menu,
                // dead, in the intro or in the outro; popups do not stop it.
                SetupManager.instance.globalTime += Time.deltaTime;
            }

            if (playerDead && globalTimerText != null && showPlayerDeadInfoCounter >= showPlayerDeadInfoDur)
            {
                // Shown only after the defeat text has appeared, with the same hour, minute and
                // second steps as the end text.
                string globalTimeString = "";

                int hours = (int)(SetupManager.instance.globalTime / 3600);
                int minutes = (int)(SetupManager.instance.globalTime / 60);
                int seconds = (int)(SetupManager.instance.globalTime % 60);
                int miliseconds = (int)(SetupManager.instance.globalTime * 1000) % 1000;

                for (int i = 0; i < hours; i++)
                {
                    minutes -= 60;
                }

                if (hours > 0)
                {
                    globalTimeString += hours.ToString() + "h ";
                }
                globalTimeString += minutes.ToString() + "m ";
                globalTimeString += seconds.ToString() + "s ";

                globalTimerText.text = globalTimeString;
            }
        }

        //transitions
        if (transitionEndContainer != null && transitionEndTransforms != null && transitionEndTransforms.Count > 0)
        {
            // The curtain closes during the title and after a death pick, and is open otherwise.
            bool tttHide = false;
            if(playerInTitle)
            {
                tttHide = true;
            }
            if(playerPickedWeapon)
            {
                tttHide = true;
            }

            for (int i = 0; i < transitionEndTransforms.Count; i++)
            {
                float tttMult = i == 0 ? 1 : -1f;
                Vector3 tttpos = transitionPosOriginal[i];

                if (tttHide)
                {
                    tttpos.y = 2f * tttMult;
                }
                else
                {
                    tttpos.y = 6f * tttMult;
                }

                // At 0.5 per second the bars close about 0.8% of the gap per frame at 60 fps, a
                // slow sweep.
                transitionEndTransforms[i].localPosition = Vector3.Lerp(transitionEndTransforms[i].localPosition, tttpos, (0.5f) * Time.deltaTime);
            }

            float slatttm = 2.5f;
            // Audio fades toward 0 at 2.5 per second only while the curtain is closed outside the
            // title, that is after a death pick; otherwise it rises toward 1 at half that rate.
            if(tttHide && !playerInTitle)
            {
                AudioListener.volume = Mathf.Lerp(AudioListener.volume, 0f, slatttm * Time.deltaTime);
            }
            else
            {
                AudioListener.volume = Mathf.Lerp(AudioListener.volume, 1f, slatttm * 0.5f * Time.deltaTime);
            }
        }

        //update leaf count ui
        if (playerGreenLeafText != null)
        {
            // Leaf counts are rewritten every frame from SetupManager.
            playerGreenLeafText.text = SetupManager.instance.playerGreenLeafCount.ToString();
        }
        if (playerBlueLeafText != null)
        {
            playerBlueLeafText.text = SetupManager.instance.playerBlueLeafCount.ToString();
        }
        if (playerRedLeafText != null)
        {
            playerRedLeafText.text = SetupManager.instance.playerRedLeafCount.ToString();
        }

        //player dead text
        if(playerDeadText != null)
        {
            // Later checks override earlier ones: the defeat text after 180 frames, the pick
            // prompt after 120 more, and nothing once a weapon is picked.
            string deadString = "";
            if(playerDead)
            {
                if(showPlayerDeadInfoCounter >= showPlayerDeadInfoDur)
                {
                    deadString = "YOU GOT DEFEATED";
                }

                if(showPickWeaponCounter >= showPickWeaponDur)
                {
                    deadString = "CHOOSE A WEAPON TO KEEP";

                }

                if(playerPickedWeapon)
                {
                    deadString = "";
                }
            }
            playerDeadText.text = deadString;
        }

        //if player clicks ok and has picked a weapon
        if (playerPickedWeapon)
        {
            // 90 frames after the pick the run is reset.
            if(gameRestartCounter < gameRestartDur)
            {
                gameRestartCounter++;
            }
            else
            {
                // Progress is cleared, then the chosen weapon's fields are written as strings into
                // LocalStorage, and the grabbed health upgrade indices are added back before
                // ParseData and LoadData run and the scene reloads without the title.
                ProgressManager.instance.ClearData(true);

                ProgressManager.instance.LocalStorage.playerWeaponReceiveUniqueID = playerPickedWeaponData.uniqueID.ToString();
                ProgressManager.instance.LocalStorage.playerWeaponReceiveLevelString = playerPickedWeaponData.level.ToString();
                ProgressManager.instance.LocalStorage.playerWeaponReceiveDamageString = playerPickedWeaponData.damage.ToString();
                ProgressManager.instance.LocalStorage.playerWeaponReceiveSpeedString = playerPickedWeaponData.speed.ToString();
                ProgressManager.instance.LocalStorage.playerWeaponReceiveTypeIndex = ((int)playerPickedWeaponData.myWeaponType).ToString();
                ProgressManager.instance.LocalStorage.playerWeaponReceiveClassIndex = ((int)playerPickedWeaponData.myWeaponClass).ToString();
                ProgressManager.instance.LocalStorage.playerWeaponReceiveDurabilityString = playerPickedWeaponData.durability.ToString();
                ProgressManager.instance.LocalStorage.playerWeaponReceiveNameString = playerPickedWeaponData.nameString;

                //add stored health ups
                if(SetupManager.instance.healthUpgradeGrabbedIndex != null && SetupManager.instance.healthUpgradeGrabbedIndex.Count > 0)
                {
                    // Each grabbed health upgrade index is stored again as a string.
                    for(int i = 0; i < SetupManager.instance.healthUpgradeGrabbedIndex.Count; i++)
                    {
                        ProgressManager.instance.LocalStorage.healthUpgradesIndexGrabbed.Add(SetupManager.instance.healthUpgradeGrabbedIndex[i].ToString());
                    }
                }

                ProgressManager.instance.ParseData(true);
                SetupManager.instance.LoadData(false, false);

                SetupManager.instance.doSkipTitle = true;

                // The restarted run gets a graphics index different from the previous one.
                GenerateNewGraphicsIndex();

                SceneManager.LoadScene("Main");
            }
        }

        if (playerDeadImageEffect != null)
        {
            //do player dead screen
            float ttt = 0f;
            // Full strength while dead; otherwise 0.375 during a hit flash and 0 after.
            if(playerDead)
            {
                ttt = 1f;
            }
            else
            {
                ttt = playerHitCounter < playerHitDur ? 0.375f : 0f;
            }

            float slatttt = 20f;
            // Eases at 20 per second, so the flash and the death darkening settle within a few
            // frames.
            playerDeadImageEffect.Strength = Mathf.Lerp(playerDeadImageEffect.Strength, ttt, slatttt * Time.deltaTime);
        }

        //show player dead info
        if (playerDead)
        {
            // The pick countdown starts only after the defeat text countdown has finished.
            if(showPlayerDeadInfoCounter < showPlayerDeadInfoDur)
            {
                showPlayerDeadInfoCounter++;
            }
            else
            {
                if(showPickWeaponCounter < showPickWeaponDur)
                {
                    showPickWeaponCounter++;
                }
            }
        }

        //pick weapon menu
        UpdatePickWeaponMenu();

        //menu
        UpdateMenu();

        //update menu cam
        if (!inMenu)
        {
            // The camera offset eases toward the monologue target at 2.5 per second and holds its
            // value while the menu is open.
            float camOffXTarget = playerInMonologue ? camMonologueOffXTarget : 0;
            float camOffXLerpSpd = 2.5f;
            camMonologueOffXCur = Mathf.Lerp(camMonologueOffXCur, camOffXTarget, camOffXLerpSpd * Time.deltaTime);
        }

        //doors open up to another area
        float screenOverlayColorAlphaTarget = goingToOtherArea ? 1 : 0;

        //ginseng sent back
        if(playerGrabbedGinseng && !ginsengSentBack)
        {
            // Ginseng sequence: 90 frames after the grab the overlay target becomes 1, and the
            // player is frozen every frame meanwhile.
            if(ginsengFadeWaitCounter < ginsengFadeWaitDur)
            {
                ginsengFadeWaitCounter++;
            }
            else
            {
                screenOverlayColorAlphaTarget = 1;
            }

            if(playerCharacter != null)
            {
                playerCharacter.Freeze(1);
            }

            // At nearly black (alpha 0.975) it waits 120 frames, then spends one frame resetting
            // the typewriter before the lines start.
            if(screenOverlayColor.a >= 0.975f)
            {
                if (showGinsengTextWaitCounter < showGinsengTextWaitDur)
                {
                    showGinsengTextWaitCounter++;
                }
                else
                {
                    //player is going home
                    if(!showGinsengText)
                    {
                        narrateVisCharIndex = 0;
                        narrateVisCharCounter = 0;

                        showGinsengText = true;
                        narrateText.maxVisibleCharacters = narrateVisCharIndex;
                    }
                    else
                    {
                        // Progress index 3 (set by the O key) matches no case, giving an empty
                        // line.
                        string ginsengNarrateString = "";
                        switch (ginsengNarrateProgressIndex)
                        {
                            case 0:
                                ginsengNarrateString = "a ginseng root!";
                                break;
                            case 1:
                                ginsengNarrateString = "it can be used to brew a nice tea!";
                                break;
                            case 2:
                                ginsengNarrateString = "let's go home!";
                                break;
                        }
                        int ginsengNarrateStringLength = ginsengNarrateString.Length;

                        // maxVisibleCharacters holds last frame's index. At one character per 5
                        // frames, 'a ginseng root!' has 15 characters and types in 75 frames, each
                        // step with a talk sound.
                        if(narrateText.maxVisibleCharacters < ginsengNarrateStringLength)
                        {
                            if(narrateVisCharCounter < narrateVisCharRate)
                            {
                                narrateVisCharCounter++;
                            }
                            else
                            {
                                narrateVisCharCounter = 0;
                                narrateVisCharIndex++;

                                //play bug talk
                                AudioManager.instance.PlaySound(instance.globalAudioSource2, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterTalkClips0), 0.7f, 0.9f, 0.725f, 0.75f, 0);
                            }
                        }
                        else
                        {
                            // After typing, the line holds for 180 frames; then the next line
                            // starts from character 0, and after the third the player is sent to
                            // ginsengGoHomeArea.
                            if(ginsengGoHomeCounter < ginsengGoHomeDur)
                            {
                                ginsengGoHomeCounter++;
                            }
                            else
                            {
                                if(ginsengNarrateProgressIndex < 2)
                                {
                                    ginsengNarrateProgressIndex++;
                                    narrateVisCharIndex = 0;
                                    ginsengGoHomeCounter = 0;
                                }
                                else
                                {
                                    InitGoToArea(ginsengGoHomeArea, AreaEnterType.Front, false);
                                    // Ends this block for good, since it requires ginsengSentBack
                                    // to be false.
                                    ginsengSentBack = true;
                                }
                            }
                        }

                        narrateText.maxVisibleCharacters = narrateVisCharIndex;

                        string ginsengNarrateString1 = ginsengNarrateString;
                        // The last line vanishes after half its hold (90 frames) and every line
                        // after about 82% of it, so the screen is empty before the move.
                        if(ginsengNarrateProgressIndex == 2 && ginsengGoHomeCounter > Mathf.RoundToInt(ginsengGoHomeDur * 0.5f))
                        {
                            ginsengNarrateString1 = "";
                        }

                        if (ginsengGoHomeCounter >= Mathf.RoundToInt(ginsengGoHomeDur * 0.825f))
                        {
                            ginsengNarrateString1 = "";
                        }

                        SetNarrateText(ginsengNarrateString1);
                    }


                }
            }
        }

        //goto other area stuff
        if (inAreaTransitionCounter >= inAreaTransitionDur)
        {
            // The overlay moves only after GoToArea's 60-frame hold. During the outro it may rise
            // at any time but may fall only after the outro fade, and then at 0.25 per second
            // instead of 7.5.
            bool canCHangeScreenOverlayColor = true;
            if(playerInOutro)
            {
                canCHangeScreenOverlayColor = false;
                if(playerOutroFadeCounter >= playerOutroFadeDur)
                {
                    canCHangeScreenOverlayColor = true;
                }

                if(screenOverlayColorAlphaTarget > 0)
                {
                    canCHangeScreenOverlayColor = true;
                }
            }

            if (canCHangeScreenOverlayColor)
            {
                float slatttt = 7.5f;

                if(playerInOutro && screenOverlayColorAlphaTarget < 1)
                {
                    slatttt = 0.25f;
                }

                // At 7.5 per second and 60 fps each frame closes 12.5% of the gap, so going from 0
                // to 0.975 takes about 28 frames, within the 30 frames of a change.
                screenOverlayColor.a = Mathf.Lerp(screenOverlayColor.a, screenOverlayColorAlphaTarget, slatttt * Time.deltaTime);
            }
        }

        //screen overlay if quitting
        if(tryingToQuit)
        {
            // Quitting overrides every fade with opaque black.
            screenOverlayColor = Color.black;
        }

        // Applied once per frame; checks above this line read last frame's alpha from the
        // material.
        screenOverlayMeshRenderer.material.color = screenOverlayColor;

        if (goingToOtherArea)
        {
            // The area swap and the player move happen once the screen is nearly black (alpha
            // 0.975), or at the latest when the transition's frames run out. readiedCamera stops
            // them repeating.
            if (!readiedCamera && (screenOverlayColor.a >= 0.975f || areaGoToCounter >= areaGoToDur))
            {
                mainCameraScript.EnterArea();
                UpdateToNewArea();
                readiedCamera = true;
            }

            // GoToArea runs after 30 frames whether or not the overlay has reached black.
            if (areaGoToCounter < areaGoToDur)
            {
                areaGoToCounter++;
            }
            else
            {
                GoToArea();
            }

            // The player stays frozen until GoToArea clears goingToOtherArea.
            if(playerCharacter != null)
            {
                playerCharacter.Freeze(1);
            }
        }

        // The 60-frame hold counts only once the change has finished.
        if (!goingToOtherArea && inAreaTransitionCounter < inAreaTransitionDur)
        {
            inAreaTransitionCounter++;

        }

        //update area exit:
        bool leavingAreaTemp = false;
        // leavingAreaTemp marks the 2-unit warning zone and leavingAreaForceGo the 4-unit zone
        // that shrinks the screen frame. With maxDstLeft = -20, x = -17 shrinks the frame, x =
        // -18.5 also shows '< LEAVING AREA', and x = -20 starts the change.
        bool leavingAreaForceGo = false;
        if (playerCharacter != null)
        {
            string leavingAreaString = "";

            // Positions are read from the player's first joint, in world space.
            float playerCharXTemp = playerCharacter.inputJointMotors[0].myTransform.position.x;
            float playerCharZTemp = playerCharacter.inputJointMotors[0].myTransform.position.z;

            float leavingAreaDistanceTemp = 4;
            float leavingAreaNearDistanceTemp = 2f;
            // Only sides with a neighbouring area count. When several apply, the last matching
            // check sets the text.
            if (curPlayerArea.areaLeft != null && playerCharXTemp <= curPlayerArea.maxDstLeft + leavingAreaNearDistanceTemp)
            {
                leavingAreaTemp = true;
                leavingAreaString = "< LEAVING AREA";
            }
            if (curPlayerArea.areaRight != null && playerCharXTemp >= curPlayerArea.maxDstRight - leavingAreaNearDistanceTemp)
            {
                leavingAreaTemp = true;
                leavingAreaString = "LEAVING AREA >";
            }
            // A front exit under a north limit gets no warning here, but the force zone below
            // still shrinks the frame.
            if (curPlayerArea.areaFront != null && !curPlayerArea.limitNorth && playerCharZTemp >= curPlayerArea.maxDstFront - leavingAreaNearDistanceTemp)
            {
                leavingAreaTemp = true;
                leavingAreaString = "LEAVING AREA ^";
            }
            if (curPlayerArea.areaBack != null &&  playerCharZTemp <= curPlayerArea.maxDstBack + leavingAreaNearDistanceTemp)
            {
                leavingAreaTemp = true;
                leavingAreaString = "LEAVING AREA v";
            }

            //force area leave:
            bool leavingAreaIsLeavingAreaForward = false;
            bool leavingAreaPlayerGrabbedGinseng = false;
            if (playerGrabbedGinseng)
            {
                leavingAreaPlayerGrabbedGinseng = true;
            }
            // Force zones use the wider 4-unit margin; only the front one records that the player
            // is heading forward.
            if (curPlayerArea.areaLeft != null && playerCharXTemp <= curPlayerArea.maxDstLeft + leavingAreaDistanceTemp)
            {
                leavingAreaForceGo = true;
            }
            if (curPlayerArea.areaRight != null && playerCharXTemp >= curPlayerArea.maxDstRight - leavingAreaDistanceTemp)
            {
                leavingAreaForceGo = true;
            }
            if (curPlayerArea.areaFront != null && playerCharZTemp >= curPlayerArea.maxDstFront - leavingAreaDistanceTemp)
            {
                leavingAreaForceGo = true;
                leavingAreaIsLeavingAreaForward = true;
            }
            if (curPlayerArea.areaBack != null && playerCharZTemp <= curPlayerArea.maxDstBack + leavingAreaDistanceTemp)
            {
                leavingAreaForceGo = true;
            }

            // A north limit shows a refusal once z reaches 12, a fixed value independent of the
            // area's bounds.
            if(playerCharZTemp >= 12f && curPlayerArea.limitNorth)
            {
                leavingAreaTemp = true;
                leavingAreaString = "CAN'T GO THAT WAY!";
            }

            // The texts below override in order, so the last matching rule wins.
            if(leavingAreaTemp && playerCanGrabStartWeapon && !SetupManager.instance.playerGrabbedWoundedBugWeapon)
            {
                leavingAreaString = "I SHOULD GRAB THAT WEAPON!";
            }

            if (leavingAreaTemp && SetupManager.instance.bossesDefeatedCount >= 3 && !SetupManager.instance.playerGrabbedGinseng)
            {
                leavingAreaString = "I SHOULD GRAB THE GINSENG!";
            }

            // With the ginseng, every side except the front tells the player to go home.
            if (leavingAreaTemp && leavingAreaPlayerGrabbedGinseng)
            {
                if (!leavingAreaIsLeavingAreaForward)
                {
                    leavingAreaString = "YOU SHOULD GO HOME!";
                }
            }

            // The force flag is cleared just below while under attack, and the text shows only
            // where the 2-unit warning also applies, since an empty warning clears it further
            // down.
            if (leavingAreaForceGo && playerUnderAttack)
            {
                leavingAreaString = "CAN'T LEAVE WHILE UNDER ATTACK!";
            }

            // A monologue clears the warning but keeps the frame shrunk.
            if (playerInMonologue)
            {
                leavingAreaTemp = false;
                leavingAreaString = "";
                leavingAreaForceGo = true;
            }

            if(playerInIntro || playerInOutro)
            {
                leavingAreaTemp = false;
                leavingAreaString = "";
            }

            // Death clears both the warning and the frame shrink.
            if(playerDead)
            {
                leavingAreaForceGo = false;
                leavingAreaTemp = false;
            }

            if(playerUnderAttack)
            {
                leavingAreaForceGo = false;
            }

            //leaving areas
            bool leavingAreaCanGoElsewhere = true;
            // All exits close after 3 boss defeats until the ginseng is grabbed.
            if(SetupManager.instance.bossesDefeatedCount >= 3 && !SetupManager.instance.playerGrabbedGinseng)
            {
                leavingAreaCanGoElsewhere = false;
            }

            if(leavingAreaCanGoElsewhere && !playerUnderAttack && !playerInMonologue)
            {
                // Exits need the wounded bug's weapon when the start weapon can be grabbed.
                if (!playerCanGrabStartWeapon || playerCanGrabStartWeapon && SetupManager.instance.playerGrabbedWoundedBugWeapon)
                {
                    // With the ginseng, only the forward exit is allowed.
                    if(!leavingAreaPlayerGrabbedGinseng || (leavingAreaPlayerGrabbedGinseng && leavingAreaIsLeavingAreaForward))
                    {
                        if (!goingToOtherArea)
                        {
                            // Each crossed edge calls InitGoToArea, which ignores a missing
                            // neighbour. If two edges are crossed in one frame, the later call's
                            // destination and side stand.
                            if (playerCharXTemp <= curPlayerArea.maxDstLeft)
                            {
                                InitGoToArea(curPlayerArea.areaLeft, AreaEnterType.Left, true);
                            }
                            if (playerCharXTemp >= curPlayerArea.maxDstRight)
                            {
                                InitGoToArea(curPlayerArea.areaRight, AreaEnterType.Right, true);
                            }
                            if (!curPlayerArea.limitNorth && playerCharZTemp >= curPlayerArea.maxDstFront)
                            {
                                InitGoToArea(curPlayerArea.areaFront, AreaEnterType.Front, true);
                            }
                            if (playerCharZTemp <= curPlayerArea.maxDstBack)
                            {
                                InitGoToArea(curPlayerArea.areaBack, AreaEnterType.Back, true);
                            }
                        }
                        else
                        {
                            // While a change is under way the frame stays shrunk and the warning
                            // hidden.
                            leavingAreaTemp = false;
                            leavingAreaForceGo = true;
                        }
                    }
                }
            }

            // Any visible fade hides the warning.
            if (screenOverlayColor.a >= 0.025f)
            {
                leavingAreaTemp = false;
            }

            //leaving area text
            if (leavingAreaText != null)
            {
                if(!leavingAreaTemp)
                {
                    leavingAreaString = "";
                }

                //other ui
                if (!inMenu && !inPopup && !playerInIntro && curPlayerArea.isStartingArea && !playerInOutro && screenOverlayColor.a <= 0.25f && !leavingAreaForceGo)
                {
                    // In a starting area, with nothing else going on and the fade at most 0.25,
                    // the top line reads HOME in place of any warning; the menu page name below
                    // replaces it in turn.
                    leavingAreaString = "HOME";
                }

                //on menu
                if (inMenu && !playerInOutro)
                {
                    // While the menu is open the top line names the page; the Main state has no
                    // label.
                    switch (curMenuState)
                    {
                        case MenuState.Paused:
                            leavingAreaString = "PAUSED";
                            break;
                        case MenuState.Weapons:
                            leavingAreaString = "WEAPONS";
                            break;
                        case MenuState.Settings:
                            leavingAreaString = "SETTINGS";
                            break;
                    }
                }

                leavingAreaText.text = leavingAreaString;
                // The top text moves down by a fifth of the frame's lost height, opposite to the
                // prompt and player UI, and bobs with a 0.005 sine at 4 radians per second. It is
                // set directly, not eased.
                leavingAreaTextPosTarget = leavingAreaTextPosOriginal;

                //do left/right/top/bottom positioning
                leavingAreaTextPosTarget.y -= (screenFrameScaleOriginal.y - screenFrameScaleCur.y) * 0.2f;

                //update pos
                float movPlayerCharX = Time.time * 4f;
                float movPlayerCharYMax = 0.005f;
                float movPlayerCharY = Mathf.Sin(movPlayerCharX) * movPlayerCharYMax;
                leavingAreaTextPosTarget.y += movPlayerCharY;

                leavingAreaTextPosCur = leavingAreaTextPosTarget;
                leavingAreaTextTransform.localPosition = leavingAreaTextPosCur;
            }

            //update screen frame
            bool showPlayerUi = !goingToOtherArea && !mainCameraScript.areaEnterEffect && !playerInMonologue && !playerDead;
            // The player UI is lowered during fades, the start delay, popups, a dropped ginseng,
            // and until the wounded bug's weapon has been grabbed, besides the changes, camera
            // effect, monologue and death above.
            if (screenOverlayColor.a >= 0.025f)
            {
                showPlayerUi = false;
            }

            if(showPlayerUICounter < showPlayerUIDur)
            {
                showPlayerUi = false;
            }

            if(inPopup)
            {
                showPlayerUi = false;
            }

            if(ginsengDropped)
            {
                showPlayerUi = false;
            }

            if (!SetupManager.instance.playerGrabbedWoundedBugWeapon)
            {
                showPlayerUi = false;
            }

            // Apart from the slide, the whole UI object is turned off while the menu is open.
            playerUIObject.SetActive(!inMenu);

            playerUILocalPosTarget = playerUILocalPosOriginal;

            //do left/right/top/bottom positioning
            playerUILocalPosTarget.y += (screenFrameScaleOriginal.y - screenFrameScaleCur.y) * 0.2f;

            float movPlayerCharTime = 10f;
            // A hidden UI slides down 0.25 at 5 per second; a shown UI returns at 10 per second.
            if(!showPlayerUi)
            {
                playerUILocalPosTarget.y -= 0.25f;
                movPlayerCharTime = 5f;
            }

            playerUILocalPosCur = Vector3.Lerp(playerUILocalPosCur, playerUILocalPosTarget, movPlayerCharTime * Time.deltaTime);
            playerUITransform.localPosition = playerUILocalPosCur;

            if (screenFrameTransform != null)
            {
                screenFrameScaleTarget = screenFrameScaleOriginal;
                // Shrinks to 75% height while the force flag is set, eased at 2 per second.
                if (leavingAreaForceGo)
                {
                    screenFrameScaleTarget.y *= 0.75f;
                }

                float slatttt0 = 2f;
                screenFrameScaleCur = Vector3.Lerp(screenFrameScaleCur, screenFrameScaleTarget, slatttt0 * Time.deltaTime);
                screenFrameTransform.localScale = screenFrameScaleCur;

                // While pinned, the eased scale snaps to its goal after this frame's scale has
                // been written, so the snap shows on the next frame.
                if (playerCharacter.beingPinned)
                {
                    screenFrameScaleCur = screenFrameScaleTarget;
                }
            }
        }

        //break weapon hack
        if (!disabledDebug)
        {
            if (Input.GetKeyDown(KeyCode.K))
            {
                // Debug shortcut K breaks the player's current sword.
                playerCharacter.swordWeaponScript.Break();
            }
        }

        //restart hack
        if (!disabledDebug)
        {
            if (Input.GetKeyDown(KeyCode.R))
            {
                // Debug shortcut R loads the Setup scene, not Main.
                mainCameraCam.enabled = false;
                SceneManager.LoadScene("Setup");
            }
        }

        //no menu while dead
        if (playerDead)
        {
            // A menu that was open at death is closed.
            inMenu = false;
        }

        //menu input
        #region menu input
        if (!playerInTitle)
        {
            //enter/exit menu
            if (PlayerInput.instance.pausePressed)
            {
                // Pause toggles the menu only with the fade nearly clear (alpha at most 0.1, this
                // frame's value), while alive, after the UI delay and outside popups.
                if (screenOverlayMeshRenderer.material.color.a <= 0.1f && !playerDead && showPlayerUICounter >= showPlayerUIDur && !inPopup)
                {
                    ToggleMenu();
                }
            }
        }
        else
        {
            if(PlayerInput.instance.pausePressed)
            {
                // On the title screen the pause button quits.
                Quit();
            }
        }
        #endregion

        //update player under attack
        playerUnderAttack = false;
        // Refreshed here, after every check above has used last frame's value.
        if (charactersTargetingPlayer > 0)
        {
            playerUnderAttack = true;
        }

        //update mouse
        LockCursor();

        //hittables update
        if (hittables != null && hittables.Count > 0)
        {
            // Entries are updated in list order; null entries are skipped and left in the list.
            for (int i = 0; i < hittables.Count; i++)
            {
                Hittable h = hittables[i];
                if (h != null)
                {
                    h.CustomUpdate();
                }
            }
        }

        //update target marker
        if (targetMarkerScript != null)
        {
            if(playerCharacter != null)
            {
                // The marker is active and follows the focus character only while the player has
                // one.
                targetMarkerScript.active = playerCharacter.focusCharacter != null ? true : false;
                targetMarkerScript.characterFollow = playerCharacter.focusCharacter;
            }
        }
        else
        {
            // Spawned when missing; it starts following from the next frame.
            targetMarkerObject = PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.targetMarkerPrefabs[0], Vector3.zero, Quaternion.identity, 1f);

            if (targetMarkerObject != null)
            {
                targetMarkerScript = targetMarkerObject.GetComponent<TargetMarker>();
            }
        }
    }

    /// <summary>
    /// Drives the death pick list. Navigation and confirmation run only after the pick countdown
    /// and until a weapon is picked, while the row display below runs every frame and keeps the
    /// rows hidden until the countdown ends.
    /// </summary>
    void UpdatePickWeaponMenu()
    {
        bool doPickWeaponMenu = showPickWeaponCounter >= showPickWeaponDur;

        //navigate
        if (!playerPickedWeapon && doPickWeaponMenu)
        {
            float inputHTemp = PlayerInput.instance.inputH;
            float inputVTemp = PlayerInput.instance.inputV;
            // Keyboard input uses Unity's raw Horizontal and Vertical axes instead of
            // PlayerInput's values.
            if (PlayerInput.instance.latestInputType == PlayerInput.InputType.Keyboard)
            {
                inputHTemp = Input.GetAxisRaw("Horizontal");
                inputVTemp = Input.GetAxisRaw("Vertical");
            }

            float inputAmntTemp = 0.5f;
            if (weaponPickMenuCanNavigate)
            {
                // Up moves toward row 0, down toward the last weapon; each step needs both axes
                // back within 0.5 first.
                if (inputVTemp > inputAmntTemp)
                {
                    if (weaponPickIndex > 0)
                    {
                        weaponPickIndex--;
                        weaponPickMenuCanNavigate = false;

                        AudioManager.instance.PlaySound(globalAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.blockImpactClips0), 1f, 1.5f, 0.0875f, 0.1f, 0);
                    }
                }

                if (inputVTemp < -inputAmntTemp)
                {
                    if (weaponPickIndex < playerCharacter.myWeapons.Count - 1)
                    {
                        weaponPickIndex++;
                        weaponPickMenuCanNavigate = false;

                        AudioManager.instance.PlaySound(globalAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.blockImpactClips0), 1f, 1.5f, 0.0875f, 0.1f, 0);
                    }
                }
            }
            else
            {
                if (Mathf.Abs(inputHTemp) <= inputAmntTemp && Mathf.Abs(inputVTemp) <= inputAmntTemp)
                {
                    weaponPickMenuCanNavigate = true;
                }
            }

            // Confirming stores the selected WeaponData on SetupManager and here. It indexes
            // myWeapons at weaponPickIndex, so a weapon must exist at that row.
            if (PlayerInput.instance.activatePressed)
            {
                WeaponData wtttt = playerCharacter.myWeapons[weaponPickIndex];
                SetupManager.instance.playerKeptWeapon = true;
                SetupManager.instance.playerWeaponReceiveData = wtttt;
                playerPickedWeaponData = wtttt;
                playerPickedWeapon = true;

                AudioManager.instance.PlaySound(instance.globalAudioSource2, AudioManager.instance.intro0[1], 0.3f, 0.375f, 0.075f, 0.0875f, 0);
            }
        }

        //update
        for (int i = 0; i < pickWeaponBackObjects.Count; i++)
        {
            bool isSelected = i == weaponPickIndex;
            // Rows beyond the weapon count stay hidden. After a pick only the chosen row remains,
            // and the stats row shows only for the selected one.
            bool isValid = i < playerCharacter.myWeapons.Count;

            bool alt = true;
            if(playerPickedWeapon)
            {
                alt = isSelected;
            }

            pickWeaponBackObjects[i].SetActive(doPickWeaponMenu && isValid && alt);
            pickWeaponStatsBackObjects[i].SetActive(doPickWeaponMenu && isValid && isSelected && alt);

            pickWeaponTextMeshes[i].enabled = doPickWeaponMenu && isValid && alt;
            pickWeaponStatsTextMeshes[i].enabled = doPickWeaponMenu && isValid && isSelected && alt;

            //update colour back
            if (doPickWeaponMenu && isValid)
            {
                WeaponData wtttt = playerCharacter.myWeapons[i];
                
                // The selected row takes the selected back colour and the unselected text colour,
                // other rows the reverse.
                pickWeaponBackMeshRenderers[i].material.color = isSelected ? pickWeaponBackColSelected : pickWeaponBackColUnselected;

                //text colour
                pickWeaponTextMeshes[i].color = isSelected ? pickWeaponBackColUnselected : pickWeaponBackColSelected;

                //update lif text back
                string firstString = wtttt.nameString;

                // Name plus the colour word for green, blue and red types; other types add
                // nothing.
                switch(wtttt.myWeaponType)
                {
                    case (WeaponData.WeaponType.Green):
                        firstString += " (green)";
                        break;
                    case (WeaponData.WeaponType.Blue):
                        firstString += " (blue)";
                        break;
                    case (WeaponData.WeaponType.Red):
                        firstString += " (red)";
                        break;
                }

                // An improvement level of 1 appends ' +1'; 0 appends nothing.
                if (wtttt.improveIndex > 0)
                {
                    firstString += " +" + wtttt.improveIndex.ToString();
                }

                pickWeaponTextMeshes[i].text = firstString;

                //update stats text back
                string secondString = "";
                // Damage 6, speed 5 and durability 4 give 'DMG 6  SPD 5  DUR 4'.
                secondString += "DMG " + wtttt.damage.ToString();
                secondString += "  ";
                secondString += "SPD " + wtttt.speed.ToString();
                secondString += "  ";
                secondString += "DUR " + wtttt.durability.ToString();
                pickWeaponStatsTextMeshes[i].text = secondString;
            }
        }
    }

    /// <summary>
    /// Opens or closes the pause menu on its current page, then redraws rows and colours at once
    /// rather than waiting for the next UpdateMenu.
    /// </summary>
    void ToggleMenu()
    {
        inMenu = !inMenu;
        ActivateMenu();
        UpdateMenuColors();

        AudioManager.instance.PlaySound(globalAudioSource, AudioManager.instance.popup0[0], 0.3f, 0.4f, 0.025f, 0.05f, 0);
    }

    /// <summary>
    /// Sets meshes and colours for the current page; called only on changes, not every frame.
    /// Sub-pages also paint the paused page behind them as disabled, keeping the row that opened
    /// them (1 for Weapons, 2 for Settings) on the selected mesh.
    /// </summary>
    void UpdateMenuColors()
    {
        switch(curMenuState)
        {
            case (MenuState.Main):
                #region main
                if (inMenu)
                {
                    for (int i = 0; i < mainMenuOptionBackMeshRenderers.Count; i++)
                    {
                        // Selected rows get the selected mesh and colour, others the unselected
                        // ones; the text colours follow the same cursor.
                        bool isSelected = i == menuOptionCur;
                        MeshFilter mfttt = mainMenuOptionBackMeshFilters[i];
                        if (mfttt != null)
                        {
                            mfttt.mesh = isSelected ? menuBackMeshSelected : menuBackMeshUnselected;
                        }

                        MeshRenderer mrttt = mainMenuOptionBackMeshRenderers[i];
                        if(mrttt != null)
                        {
                            mrttt.material.color = isSelected ? menuBackColSelected : menuBackColUnselected;
                        }
                    }

                    for (int i = 0; i < mainMenuVertexColorDuals.Count; i++)
                    {
                        VertexColorDual vttt = mainMenuVertexColorDuals[i];
                        VertexColorDual.ColType cttt = i == menuOptionCur ? VertexColorDual.ColType.Selected : VertexColorDual.ColType.Unselected;
                        vttt.UpdateColours(cttt);
                        vttt.SetVertexColours();
                    }
                }
                #endregion
                break;
            case (MenuState.Paused):
                #region paused
                if (inMenu)
                {
                    for (int i = 0; i < pausedMenuOptionBackMeshRenderers.Count; i++)
                    {
                        bool isSelected = i == menuOptionCur;
                        MeshFilter mfttt = pausedMenuOptionBackMeshFilters[i];
                        if(mfttt != null)
                        {
                            mfttt.mesh = isSelected ? menuBackMeshSelected : menuBackMeshUnselected;
                        }

                        MeshRenderer mrttt = pausedMenuOptionBackMeshRenderers[i];
                        if (mrttt != null)
                        {
                            mrttt.material.color = isSelected ? menuBackColSelected : menuBackColUnselected;
                        }
                    }

                    for(int i = 0; i < pausedMenuVertexColorDuals.Count; i++)
                    {
                        VertexColorDual vttt = pausedMenuVertexColorDuals[i];
                        VertexColorDual.ColType cttt = i == menuOptionCur ? VertexColorDual.ColType.Selected : VertexColorDual.ColType.Unselected;
                        vttt.UpdateColours(cttt);
                        vttt.SetVertexColours();
                    }
                }
                #endregion
                break;
            case (MenuState.Settings):
                #region settings
                if (inMenu)
                {
                    //pausd menu
                    for (int i = 0; i < pausedMenuOptionBackMeshRenderers.Count; i++)
                    {
                        // Row 2 of the paused page opened Settings, so it keeps the selected mesh
                        // while every paused row takes the disabled colour.
                        bool isSelected = i == 2;
                        MeshFilter mfttt = pausedMenuOptionBackMeshFilters[i];
                        if (mfttt != null)
                        {
                            mfttt.mesh = isSelected ? menuBackMeshSelected : menuBackMeshUnselected;
                        }

                        MeshRenderer mrttt = pausedMenuOptionBackMeshRenderers[i];
                        if (mrttt != null)
                        {
                            mrttt.material.color = menuBackColDisabled;
                        }
                    }

                    for (int i = 0; i < pausedMenuVertexColorDuals.Count; i++)
                    {
                        VertexColorDual vttt = pausedMenuVertexColorDuals[i];
                        VertexColorDual.ColType cttt = VertexColorDual.ColType.Disabled;
                        vttt.UpdateColours(cttt);
                        vttt.SetVertexColours();
                    }

                    //settings menu
                    for (int i = 0; i < settingsMenuOptionBackMeshRenderers.Count; i++)
                    {
                        bool isSelected = i == menuOptionCur;
                        MeshFilter mfttt = settingsMenuOptionBackMeshFilters[i];
                        if (mfttt != null)
                        {
                            mfttt.mesh = isSelected ? settingsMenuBackMeshSelected : settingsMenuBackMeshUnselected;
                        }

                        MeshRenderer mrttt = settingsMenuOptionBackMeshRenderers[i];
                        if (mrttt != null)
                        {
                            mrttt.material.color = isSelected ? menuBackColSelected : menuBackColUnselected;
                        }
                    }

                    for (int i = 0; i < settingsMenuVertexColorDuals.Count; i++)
                    {
                        VertexColorDual vttt = settingsMenuVertexColorDuals[i];
                        VertexColorDual.ColType cttt = i == menuOptionCur ? VertexColorDual.ColType.Selected : VertexColorDual.ColType.Unselected;
                        vttt.UpdateColours(cttt);
                        vttt.SetVertexColours();
                    }
                }
                #endregion
                break;
            case (MenuState.Weapons):
                #region weapons
                if(inMenu)
                {
                    //paused menu
                    for (int i = 0; i < pausedMenuOptionBackMeshRenderers.Count; i++)
                    {
                        // Row 1 of the paused page opened Weapons and keeps the selected mesh.
                        bool isSelected = i == 1;
                        MeshFilter mfttt = pausedMenuOptionBackMeshFilters[i];
                        if (mfttt != null)
                        {
                            mfttt.mesh = isSelected ? menuBackMeshSelected : menuBackMeshUnselected;
                        }

                        MeshRenderer mrttt = pausedMenuOptionBackMeshRenderers[i];
                        if (mrttt != null)
                        {
                            mrttt.material.color = menuBackColDisabled;
                        }
                    }

                    for (int i = 0; i < pausedMenuVertexColorDuals.Count; i++)
                    {
                        VertexColorDual vttt = pausedMenuVertexColorDuals[i];
                        VertexColorDual.ColType cttt = VertexColorDual.ColType.Disabled;
                        vttt.UpdateColours(cttt);
                        vttt.SetVertexColours();
                    }

                    for (int i = 0; i < weaponsMenuOptionBackMeshRenderers.Count; i++)
                    {
                        bool isSelected = i == menuOptionCur;
                        // A row counts as equipped only while the player holds at least one
                        // weapon.
                        bool isEquipped = i == playerCharacter.weaponEquippedIndex && playerCharacter.myWeapons.Count > 0;

                        MeshFilter mfttt = weaponsMenuOptionBackMeshFilters[i];
                        if (mfttt != null)
                        {
                            mfttt.mesh = isSelected ? weaponsMenuBackMeshSelected : weaponsMenuBackMeshUnselected;
                            // The equipped mesh overrides the selection mesh; row 3 is the back
                            // button and uses the plain menu meshes.
                            if (isEquipped)
                            {
                                mfttt.mesh = weaponsMenuBackMeshEquipped;
                            }

                            if (i == 3)
                            {
                                mfttt.mesh = isSelected ? menuBackMeshSelected : menuBackMeshUnselected;
                            }
                        }

                        //update the bar mats
                        MeshRenderer mrttt = weaponsMenuOptionBackMeshRenderers[i];
                        if (mrttt != null)
                        {
                            // Renderer.materials takes the two-material arrays built in Start:
                            // base plus edge for the equipped row, base twice otherwise.
                            mrttt.materials = isEquipped ? weaponsMenuBarMatSelected : weaponsMenuBarMatUnselected;
                        }
                    }

                    for (int i = 0; i < weaponsMenuVertexColorDuals.Count; i++)
                    {
                        VertexColorDual vttt = weaponsMenuVertexColorDuals[i];
                        VertexColorDual.ColType cttt = i == menuOptionCur ? VertexColorDual.ColType.Selected : VertexColorDual.ColType.Unselected;
                        vttt.UpdateColours(cttt);
                        vttt.SetVertexColours();
                    }

                    // Level and stats texts highlight by the same row index as the options.
                    for (int i = 0; i < weaponsMenuLevelVertexColorDuals.Count; i++)
                    {
                        VertexColorDual vttt = weaponsMenuLevelVertexColorDuals[i];
                        VertexColorDual.ColType cttt = i == menuOptionCur ? VertexColorDual.ColType.Selected : VertexColorDual.ColType.Unselected;
                        vttt.UpdateColours(cttt);
                        vttt.SetVertexColours();
                    }

                    for (int i = 0; i < weaponsMenuStatsVertexColorDuals.Count; i++)
                    {
                        VertexColorDual vttt = weaponsMenuStatsVertexColorDuals[i];
                        VertexColorDual.ColType cttt = i == menuOptionCur ? VertexColorDual.ColType.Selected : VertexColorDual.ColType.Unselected;
                        vttt.UpdateColours(cttt);
                        vttt.SetVertexColours();
                    }
                }
                #endregion
                break;
        }
    }

    /// <summary>
    /// Shows the rows of the open page, eases their positions and writes their texts. Called every
    /// frame from UpdateMenu and again right after changes, so rows hide as soon as the menu
    /// closes.
    /// </summary>
    void ActivateMenu()
    {
        #region main
        // Main rows show only in the Main state.
        bool mainMenu = false;
        if (curMenuState == MenuState.Main)
        {
            if (inMenu)
            {
                mainMenu = true;
            }
        }

        for (int i = 0; i < mainMenuOptionBackObjects.Count; i++)
        {
            mainMenuOptionBackObjects[i].SetActive(mainMenu);
            mainMenuOptionTexts[i].enabled = mainMenu;
        }
        #endregion

        #region paused
        bool pausedMenu = false;
        // The paused rows stay visible under the Weapons and Settings pages.
        if (curMenuState == MenuState.Paused || curMenuState == MenuState.Settings || curMenuState == MenuState.Weapons)
        {
            if (inMenu)
            {
                pausedMenu = true;
            }
        }

        for (int i = 0; i < pausedMenuOptionBackObjects.Count; i++)
        {
            bool isSelected = i == menuOptionCur;

            pausedMenuOptionBackObjects[i].SetActive(pausedMenu);
            pausedMenuOptionTexts[i].enabled = pausedMenu;

            //position
            if(curMenuState == MenuState.Paused)
            {
                // Paused rows move and get their text only while the paused page itself is active,
                // so under a sub-page they keep their last place and text.
                Vector3 ppospausedmenu = pausedMenuOptionBackPosOriginal[i];

                //do wiggly effect
                float movPlayerCharXPaused = Time.time * 4f;
                float movPlayerCharYMaxPaused = 0.00625f;
                float movPlayerCharXPausedTT = Mathf.Cos(movPlayerCharXPaused) * movPlayerCharYMaxPaused;
                float movPlayerCharYPausedTT = Mathf.Sin(movPlayerCharXPaused) * movPlayerCharYMaxPaused;

                // The selected row circles with radius 0.00625 at 4 radians per second, mirrored
                // on odd rows, shifts 0.05 right and leans up to 0.015 with the stick. All rows
                // ease at 10 per second.
                if (isSelected)
                {
                    float dirMult = BasicFunctions.IsEven(i) ? 1f : -1f;

                    ppospausedmenu.x += (movPlayerCharYPausedTT) * dirMult;
                    ppospausedmenu.y += (movPlayerCharXPausedTT * 0.5f) * dirMult;

                    ppospausedmenu.x += 0.05f;

                    ppospausedmenu.y += PlayerInput.instance.inputV * 0.015f;
                    ppospausedmenu.x += PlayerInput.instance.inputH * 0.015f;
                }

                float ppospausedmenuNew = 10f;
                pausedMenuOptionBackPosCur[i] = Vector3.Lerp(pausedMenuOptionBackPosCur[i], ppospausedmenu, ppospausedmenuNew * Time.deltaTime);

                pausedMenuOptionBackTransforms[i].localPosition = pausedMenuOptionBackPosCur[i];
                pausedMenuOptionTextTransforms[i].localPosition = pausedMenuOptionBackPosCur[i];

                // The selected row gets CurveScale 6, the others 1.
                VertexJitter vjttt = pausedMenuVertexJitters[i];
                if (isSelected)
                {
                    vjttt.CurveScale = 6;
                }
                else
                {
                    vjttt.CurveScale = 1f;
                }
                // VertexJitter is a class, so this write-back changes nothing.
                pausedMenuVertexJitters[i] = vjttt;

                //text
                string pausedmenustring = "";
                switch (i)
                {
                    // Row 1 reads restart once SetupManager.playerSawOutro is set, matching what
                    // UpdateMenu does when it is activated.
                    case (0):
                        pausedmenustring = "resume";
                        break;
                    case (1):
                        pausedmenustring = "weapons";

                        if(SetupManager.instance.playerSawOutro)
                        {
                            pausedmenustring = "restart";
                        }

                        break;
                    case (2):
                        pausedmenustring = "settings";
                        break;
                    case (3):
                        pausedmenustring = "quit";
                        break;
                }
                pausedMenuOptionTexts[i].text = pausedmenustring;
            }
        }

        #endregion

        //settings menu
        #region settings
        bool settingsMenu = false;
        // Settings rows always ease and get their text, but show only on the settings page.
        if (curMenuState == MenuState.Settings && inMenu)
        {
            settingsMenu = true;
        }

        for (int i = 0; i < settingsMenuOptionBackObjects.Count; i++)
        {
            bool isSelected = i == menuOptionCur;

            settingsMenuOptionBackObjects[i].SetActive(settingsMenu);
            settingsMenuOptionTexts[i].enabled = settingsMenu;

            //position
            Vector3 ppossettingsmenu = settingsMenuOptionBackPosOriginal[i];

            //do wiggly effect
            float movPlayerCharXsettings = Time.time * 4f;
            float movPlayerCharYMaxsettings = 0.00625f;
            float movPlayerCharXsettingsTT = Mathf.Cos(movPlayerCharXsettings) * movPlayerCharYMaxsettings;
            float movPlayerCharYsettingsTT = Mathf.Sin(movPlayerCharXsettings) * movPlayerCharYMaxsettings;

            if (isSelected)
            {
                float dirMult = BasicFunctions.IsEven(i) ? 1f : -1f;

                ppossettingsmenu.x += (movPlayerCharYsettingsTT) * dirMult;
                ppossettingsmenu.y += (movPlayerCharXsettingsTT * 0.5f) * dirMult;

                ppossettingsmenu.y += PlayerInput.instance.inputV * 0.015f;
                ppossettingsmenu.x += PlayerInput.instance.inputH * 0.015f;
            }

            float ppossettingsmenuNew = 10f;
            settingsMenuOptionBackPosCur[i] = Vector3.Lerp(settingsMenuOptionBackPosCur[i], ppossettingsmenu, ppossettingsmenuNew * Time.deltaTime);

            settingsMenuOptionBackTransforms[i].localPosition = settingsMenuOptionBackPosCur[i];
            settingsMenuOptionTextTransforms[i].localPosition = settingsMenuOptionBackPosCur[i];

            VertexJitter vjttt = settingsMenuVertexJitters[i];
            if (isSelected)
            {
                vjttt.CurveScale = 6;
            }
            else
            {
                vjttt.CurveScale = 1f;
            }
            settingsMenuVertexJitters[i] = vjttt;

            //text
            string settingsmenustring = "";
            switch (i)
            {
                case (0):
                    settingsmenustring = "resolution   ";

                    // Arrows appear only where a further step exists; the value is the width x
                    // height of the current resolution entry.
                    if (SetupManager.instance.resolutionIndex > 0)
                    {
                        settingsmenustring += "< ";
                    }

                    Resolution rtttt = supportedResolutions[SetupManager.instance.resolutionIndex];
                    settingsmenustring += rtttt.width.ToString();
                    settingsmenustring += "x";
                    settingsmenustring += rtttt.height.ToString();

                    if (SetupManager.instance.resolutionIndex < supportedResolutions.Length - 1)
                    {
                        settingsmenustring += " >";
                    }
                    break;
                case (1):
                    settingsmenustring = "v-sync   ";

                    // Left turns v-sync off and right turns it on, so only one arrow shows at a
                    // time.
                    if (SetupManager.instance.vSync)
                    {
                        settingsmenustring += "< ";
                    }

                    settingsmenustring += SetupManager.instance.vSync ? "on" : "off";

                    if (!SetupManager.instance.vSync)
                    {
                        settingsmenustring += " >";
                    }
                    break;
                case (2):
                    settingsmenustring = "audio volume   ";

                    // Volume runs from 0 to 2 in steps of 0.1; the text comes from
                    // UpdateAudioVolume and UpdateMusicVolume.
                    if (SetupManager.instance.audioVolume > 0)
                    {
                        settingsmenustring += "< ";
                    }

                    settingsmenustring += audioVolumeString;

                    if (SetupManager.instance.audioVolume < 2f)
                    {
                        settingsmenustring += " >";
                    }
                    break;
                case (3):
                    settingsmenustring = "music volume   ";

                    if (SetupManager.instance.musicVolume > 0)
                    {
                        settingsmenustring += "< ";
                    }

                    settingsmenustring += musicVolumeString;

                    if (SetupManager.instance.musicVolume < 2)
                    {
                        settingsmenustring += " >";
                    }
                    break;
                case (4):
                    settingsmenustring = "back";
                    break;
            }
            settingsMenuOptionTexts[i].text = settingsmenustring;
        }
        #endregion

        //weapons menu
        #region weapons
        bool weaponsMenu = false;
        if (curMenuState == MenuState.Weapons && inMenu)
        {
            weaponsMenu = true;
        }

        for (int i = 0; i < weaponsMenuOptionBackObjects.Count; i++)
        {
            bool isSelected = i == menuOptionCur;

            weaponsMenuOptionBackObjects[i].SetActive(weaponsMenu);
            weaponsMenuOptionTexts[i].enabled = weaponsMenu;

            //position
            Vector3 ppossettingsmenu = weaponsMenuOptionBackPosOriginal[i];

            //do wiggly effect
            float movPlayerCharXsettings = Time.time * 4f;
            float movPlayerCharYMaxsettings = 0.00625f;
            float movPlayerCharXsettingsTT = Mathf.Cos(movPlayerCharXsettings) * movPlayerCharYMaxsettings;
            float movPlayerCharYsettingsTT = Mathf.Sin(movPlayerCharXsettings) * movPlayerCharYMaxsettings;

            //update selected

            if (isSelected)
            {
                float dirMult = BasicFunctions.IsEven(i) ? 1f : -1f;

                ppossettingsmenu.x += (movPlayerCharYsettingsTT) * dirMult;
                ppossettingsmenu.y += (movPlayerCharXsettingsTT * 0.5f) * dirMult;

                ppossettingsmenu.y += PlayerInput.instance.inputV * 0.015f;
                ppossettingsmenu.x += PlayerInput.instance.inputH * 0.015f;
            }

            // While the cursor is on a weapon row (0 to 2), rows with an index up to the cursor
            // rise by 0.0725: with the cursor on row 1, rows 0 and 1 rise and rows 2 and 3 stay.
            if (menuOptionCur >= i && menuOptionCur < 3)
            {
                ppossettingsmenu.y += 0.0725f;
            }

            float ppossettingsmenuNew = 10f;
            weaponsMenuOptionBackPosCur[i] = Vector3.Lerp(weaponsMenuOptionBackPosCur[i], ppossettingsmenu, ppossettingsmenuNew * Time.deltaTime);

            weaponsMenuOptionBackTransforms[i].localPosition = weaponsMenuOptionBackPosCur[i];
            weaponsMenuOptionTextTransforms[i].localPosition = weaponsMenuOptionBackPosCur[i];

            VertexJitter vjttt = weaponsMenuVertexJitters[i];
            if (isSelected)
            {
                vjttt.CurveScale = 6;
            }
            else
            {
                vjttt.CurveScale = 1f;
            }
            weaponsMenuVertexJitters[i] = vjttt;

            //text
            string settingsmenustring = "";
            // Weapon rows show name, colour and improvement; empty slots show --- and row 3 always
            // reads back.
            if (playerCharacter.myWeapons.Count > i)
            {
                settingsmenustring += playerCharacter.myWeapons[i].nameString;
                settingsmenustring += " (";
                switch (playerCharacter.myWeapons[i].myWeaponType)
                {
                    case (WeaponData.WeaponType.Green):
                        settingsmenustring += "green";
                        break;
                    case (WeaponData.WeaponType.Blue):
                        settingsmenustring += "blue";
                        break;
                    case (WeaponData.WeaponType.Red):
                        settingsmenustring += "red";
                        break;
                    case (WeaponData.WeaponType.Purple):
                        settingsmenustring += "purple";
                        break;
                    case (WeaponData.WeaponType.Dull):
                        settingsmenustring += "dull";
                        break;
                }
                settingsmenustring += ")";

                if (playerCharacter.myWeapons[i].improveIndex > 0)
                {
                    settingsmenustring += " +" + playerCharacter.myWeapons[i].improveIndex.ToString();
                }
            }
            else
            {
                settingsmenustring = "---";
            }

            if(i == 3)
            {
                settingsmenustring = "back";
            }

            weaponsMenuOptionTexts[i].text = settingsmenustring;
        }

        //update level back
        for (int i = 0; i < weaponsMenuLevelBackObjects.Count; i++)
        {
            // Level bars read weaponsMenuOptionBackPosCur[i], so this page needs at least as many
            // option rows as level rows. A bar shows only for the selected row holding a weapon.
            bool isSelected = i == menuOptionCur;

            if(playerCharacter.myWeapons.Count <= i)
            {
                isSelected = false;
            }

            // Equipped bars take the equipped colour, and unequipped bars sit 0.0125 higher.
            weaponsMenuLevelBackMeshRenderers[i].material.color = playerCharacter.weaponEquippedIndex == i ? menuWeaponStatBarColEquipped : menuWeaponStatBarColUnequipped;
            weaponsMenuLevelBackObjects[i].SetActive(weaponsMenu && isSelected);
            weaponsMenuLevelTexts[i].enabled = weaponsMenu;

            //position
            Vector3 ppossettingsmenu = weaponsMenuOptionBackPosCur[i];
            // Offset (-0.3675, -0.0875) from the eased option row, set directly each frame.
            ppossettingsmenu.x -= 0.3675f;
            ppossettingsmenu.y -= 0.0875f;

            if(playerCharacter.weaponEquippedIndex != i)
            {
                ppossettingsmenu.y += 0.0125f;
            }

            weaponsMenuLevelBackPosCur[i] = ppossettingsmenu;
            weaponsMenuLevelBackTransforms[i].localPosition = weaponsMenuLevelBackPosCur[i];
            weaponsMenuLevelTextTransforms[i].localPosition = weaponsMenuLevelBackPosCur[i];
            VertexJitter vjttt = weaponsMenuLevelVertexJitters[i];
            if (isSelected)
            {
                vjttt.CurveScale = 6;
            }
            else
            {
                vjttt.CurveScale = 1f;
            }
            weaponsMenuLevelVertexJitters[i] = vjttt;

            //text
            string weaponstring = "";
            if (playerCharacter.myWeapons.Count > i)
            {
                weaponstring += "LVL " + playerCharacter.myWeapons[i].level.ToString();
            }
            weaponsMenuLevelTexts[i].text = weaponstring;
        }

        //update stats back
        for (int i = 0; i < weaponsMenuStatsBackObjects.Count; i++)
        {
            bool isSelected = i == menuOptionCur;

            if (playerCharacter.myWeapons.Count <= i)
            {
                isSelected = false;
            }

            weaponsMenuStatsBackMeshRenderers[i].material.color = playerCharacter.weaponEquippedIndex == i ? menuWeaponStatBarColEquipped : menuWeaponStatBarColUnequipped;
            weaponsMenuStatsBackObjects[i].SetActive(weaponsMenu && isSelected);
            weaponsMenuStatsTexts[i].enabled = weaponsMenu;

            //position
            Vector3 ppossettingsmenu = weaponsMenuOptionBackPosCur[i];
            // Offset (0.125, -0.0875) from the eased option row, with the same equipped rules as
            // the level bars.
            ppossettingsmenu.x += 0.125f;
            ppossettingsmenu.y -= 0.0875f;

            if (playerCharacter.weaponEquippedIndex != i)
            {
                ppossettingsmenu.y += 0.0125f;
            }

            weaponsMenuStatsBackPosCur[i] = ppossettingsmenu;
            weaponsMenuStatsBackTransforms[i].localPosition = weaponsMenuStatsBackPosCur[i];
            weaponsMenuStatsTextTransforms[i].localPosition = weaponsMenuStatsBackPosCur[i];
            VertexJitter vjttt = weaponsMenuStatsVertexJitters[i];
            if (isSelected)
            {
                vjttt.CurveScale = 6;
            }
            else
            {
                vjttt.CurveScale = 1f;
            }
            weaponsMenuStatsVertexJitters[i] = vjttt;

            //text
            string weaponstring = "";
            if (playerCharacter.myWeapons.Count > i)
            {
                weaponstring += "DMG ";
                weaponstring += playerCharacter.myWeapons[i].damage.ToString();
                weaponstring += "  SPD ";
                weaponstring += playerCharacter.myWeapons[i].speed.ToString();
                weaponstring += "  DUR ";
                weaponstring += playerCharacter.myWeapons[i].durability.ToString();
            }
            weaponsMenuStatsTexts[i].text = weaponstring;
        }
        #endregion
    }

    /// <summary>
    /// Runs every frame: prompt text, navigation, settings changes and activation for the open
    /// page, then the menu effect and ActivateMenu. Activation resets the cursor to 0, except when
    /// equipping or quitting.
    /// </summary>
    void UpdateMenu()
    {
        //update bottom text bar
        if(inMenu && (curMenuState == MenuState.Paused || (curMenuState == MenuState.Weapons && menuOptionCur == 3)))
        {
            // SELECT shows on the paused page and on the weapons back row.
            string whatToDoString = "E - SELECT";

            if (PlayerInput.instance.latestInputType == PlayerInput.InputType.Gamepad)
            {
                whatToDoString = "A - SELECT";
            }

            SetInteractionText(whatToDoString, 10);
        }

        // EQUIP shows on a weapon row holding an unequipped weapon; both prompts write the same
        // line.
        if (inMenu && (curMenuState == MenuState.Weapons && menuOptionCur < playerCharacter.myWeapons.Count && menuOptionCur != playerCharacter.weaponEquippedIndex))
        {
            string whatToDoString = "E - EQUIP";

            if (PlayerInput.instance.latestInputType == PlayerInput.InputType.Gamepad)
            {
                whatToDoString = "A - EQUIP";
            }
                
            SetInteractionText(whatToDoString, 10);
        }

        //update menu options
        switch (curMenuState)
        {
            // The bound is refreshed every frame from the page's back row count.
            case (MenuState.Main):
                menuOptionMax = mainMenuOptionBackObjects.Count - 1;
                break;
            case (MenuState.Paused):
                menuOptionMax = pausedMenuOptionBackObjects.Count - 1;
                break;
            case (MenuState.Settings):
                menuOptionMax = settingsMenuOptionBackObjects.Count - 1;
                break;
            case (MenuState.Weapons):
                menuOptionMax = weaponsMenuOptionBackObjects.Count - 1;
                break;
        }

        // A closed menu disarms navigation, so the first move after opening waits for centred
        // input.
        if (!inMenu)
        {
            canNavigateMenu = false;
        }

        float menuInputHTemp = PlayerInput.instance.inputH;
        float menuInputVTemp = PlayerInput.instance.inputV;
        // Keyboard input uses the raw axes, as in the pick list.
        if (PlayerInput.instance.latestInputType == PlayerInput.InputType.Keyboard)
        {
            menuInputHTemp = Input.GetAxisRaw("Horizontal");
            menuInputVTemp = Input.GetAxisRaw("Vertical");
        }

        float inputAmntTemp = 0.25f;
        if (canNavigateMenu)
        {
            // Down raises the row and up lowers it, bounded by 0 and menuOptionMax; a step clears
            // the latch, so each push moves one row.
            if (menuOptionCur < menuOptionMax)
            {
                if (menuInputVTemp <= -inputAmntTemp)
                {
                    menuOptionCur++;
                    canNavigateMenu = false;
                    UpdateMenuColors();

                    AudioManager.instance.PlaySound(globalAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.blockImpactClips0), 1f, 1.5f, 0.0875f, 0.1f, 0);
                }
            }
            if (menuOptionCur > 0)
            {
                if (menuInputVTemp >= inputAmntTemp)
                {
                    menuOptionCur--;
                    canNavigateMenu = false;
                    UpdateMenuColors();

                    AudioManager.instance.PlaySound(globalAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.blockImpactClips0), 1f, 1.5f, 0.0875f, 0.1f, 0);
                }
            }

            bool changeSettingsLeft = false;
            bool changeSettingsRight = false;
            // On the settings page, left and right change the selected row's value; the latch is
            // cleared even when the value is already at its limit.
            if (curMenuState == MenuState.Settings)
            {
                if (menuInputHTemp <= -inputAmntTemp)
                {
                    changeSettingsLeft = true;
                    canNavigateMenu = false;

                    AudioManager.instance.PlaySound(globalAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.blockImpactClips0), 0.6f, 1f, 0.0875f, 0.1f, 0);
                }

                if (menuInputHTemp >= inputAmntTemp)
                {
                    changeSettingsRight = true;
                    canNavigateMenu = false;

                    AudioManager.instance.PlaySound(globalAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.blockImpactClips0), 0.6f, 1f, 0.0875f, 0.1f, 0);
                }
                
                switch (menuOptionCur)
                {
                    case (0):
                        if(changeSettingsLeft)
                        {
                            // resolutionIndex stays between 0 and the last supported resolution,
                            // and UpdateResolution applies it immediately.
                            if(SetupManager.instance.resolutionIndex > 0)
                            {
                                SetupManager.instance.resolutionIndex--;
                                UpdateResolution();

                                //update
                                ActivateMenu();
                                UpdateMenuColors();
                            }
                        }

                        if(changeSettingsRight)
                        {
                            if (SetupManager.instance.resolutionIndex < supportedResolutions.Length - 1)
                            {
                                SetupManager.instance.resolutionIndex++;
                                UpdateResolution();

                                //update
                                ActivateMenu();
                                UpdateMenuColors();
                            }
                        }
                        break;
                    case (1):
                        if (changeSettingsLeft)
                        {
                            // Each change reapplies the setting and redraws the rows so the arrows
                            // and values update at once.
                            if (SetupManager.instance.vSync)
                            {
                                SetupManager.instance.vSync = false;
                                UpdateVsync();

                                //update
                                ActivateMenu();
                                UpdateMenuColors();
                            }
                        }

                        if (changeSettingsRight)
                        {
                            if (!SetupManager.instance.vSync)
                            {
                                SetupManager.instance.vSync = true;
                                UpdateVsync();

                                //update
                                ActivateMenu();
                                UpdateMenuColors();
                            }
                        }
                        break;
                    case (2):
                        if (changeSettingsLeft)
                        {
                            // Steps of 0.1 between 0 and 2: 1.0 pressed left twice becomes about
                            // 0.8 and shows 0.8.
                            if (SetupManager.instance.audioVolume > 0)
                            {
                                SetupManager.instance.audioVolume -= 0.1f;
                                UpdateAudioVolume();

                                //update
                                ActivateMenu();
                                UpdateMenuColors();
                            }
                        }

                        if (changeSettingsRight)
                        {
                            if (SetupManager.instance.audioVolume < 2f)
                            {
                                SetupManager.instance.audioVolume += 0.1f;
                                UpdateAudioVolume();

                                //update
                                ActivateMenu();
                                UpdateMenuColors();
                            }
                        }
                        break;
                    case (3):
                        if (changeSettingsLeft)
                        {
                            if (SetupManager.instance.musicVolume > 0)
                            {
                                SetupManager.instance.musicVolume -= 0.1f;
                                UpdateMusicVolume();

                                //update
                                ActivateMenu();
                                UpdateMenuColors();
                            }
                        }

                        if (changeSettingsRight)
                        {
                            if (SetupManager.instance.musicVolume < 2f)
                            {
                                SetupManager.instance.musicVolume += 0.1f;
                                UpdateMusicVolume();

                                //update
                                ActivateMenu();
                                UpdateMenuColors();
                            }
                        }
                        break;
                }
            }
        }
        else
        {
            if(Mathf.Abs(menuInputVTemp) <= inputAmntTemp && Mathf.Abs(menuInputHTemp) <= inputAmntTemp)
            {
                canNavigateMenu = true;
            }
        }

        //update paused menu
        bool activatePressed = false;
        // Any activation while the menu is open plays a talk sound, whether or not the row does
        // anything.
        if (inMenu && PlayerInput.instance.activatePressed)
        {
            activatePressed = true;

            AudioManager.instance.PlaySound(globalAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterTalkClips0), 0.6f, 1f, 0.0875f, 0.1f, 0);
        }
        if (activatePressed)
        {
            bool resetMenuCur = true;
            switch (curMenuState)
            {
                case (MenuState.Paused):
                    switch (menuOptionCur)
                    {
                        case (0):
                            ToggleMenu();
                            break;
                        case (1):
                            // Row 1 opens Weapons, or after the outro wipes progress and reloads
                            // the scene as a new game without the title.
                            if(!SetupManager.instance.playerSawOutro)
                            {
                                curMenuState = MenuState.Weapons;
                            }
                            else
                            {
                                //erase progress manager
                                ProgressManager.instance.ClearData(false);
                                ProgressManager.instance.ParseData(true);
                                SetupManager.instance.playerSawIntro = false;
                                SetupManager.instance.playerSawOutro = false;
                                SetupManager.instance.ProcessData();
                                SetupManager.instance.loadedSaveFile = false;

                                SetupManager.instance.doSkipTitle = true;

                                mainCameraCam.enabled = false;
                                SceneManager.LoadScene("Main");
                            }
                            break;
                        case (2):
                            curMenuState = MenuState.Settings;
                            break;
                        case (3):
                            // Quitting keeps the cursor, and Quit itself closes the menu.
                            resetMenuCur = false;
                            Quit();
                            break;
                    }
                    break;
                case (MenuState.Settings):
                    switch (menuOptionCur)
                    {
                        // Settings rows 0 to 3 do nothing on activate; only row 4 returns to the
                        // paused page.
                        case (0):
                            break;
                        case (1):
                            break;
                        case (2):
                            break;
                        case (3):
                            break;
                        case (4):
                            curMenuState = MenuState.Paused;
                            break;
                    }
                    break;
                case (MenuState.Weapons):
                    // Activating a weapon row that holds an unequipped weapon equips and spawns it
                    // and keeps the cursor there.
                    if(menuOptionCur < 3 && menuOptionCur != playerCharacter.weaponEquippedIndex && playerCharacter.myWeapons.Count >= menuOptionCur + 1)
                    {
                        resetMenuCur = false;
                        playerCharacter.weaponEquippedIndex = menuOptionCur;
                        playerCharacter.SpawnWeapon(playerCharacter.myWeapons[menuOptionCur]);
                    }

                    // Row 3 is the back button and returns to the paused page.
                    switch (menuOptionCur)
                    {
                        case 3:
                            curMenuState = MenuState.Paused;
                            break;
                    }
                    break;
                case (MenuState.Main):
                    break;

            }

            if (resetMenuCur)
            {
                menuOptionCur = 0;
            }

            //update
            ActivateMenu();
            UpdateMenuColors();
        }

        //menu stuff done
        menuImageEffect.enabled = inMenu;
        // Calling ActivateMenu every frame keeps the row motion going and hides the rows once the
        // menu closes.
        ActivateMenu();
    }

    /// <summary>
    /// Hides and locks the cursor; Update calls it every frame.
    /// </summary>
    public void LockCursor()
    {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    /// <summary>
    /// Clears every registered RenderTextureCanvas, then reloads the Main scene with the camera
    /// off.
    /// </summary>
    public void Restart()
    {
        if (renderTextureCanvasScripts != null && renderTextureCanvasScripts.Count > 0)
        {
            for (int i = 0; i < renderTextureCanvasScripts.Count; i++)
            {
                RenderTextureCanvas rttttttt = renderTextureCanvasScripts[i];
                if(rttttttt != null)
                {
                    rttttttt.Clear();
                }
            }
        }

        mainCameraCam.enabled = false;
        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// Activates only curPlayerArea's object and gives each area its list index; the two lists
    /// share indices because Awake builds them together.
    /// </summary>
    public void UpdateVisibleArea()
    {
        if (allAreaScripts != null && allAreaScripts.Count > 0)
        {
            for (int i = 0; i < allAreaScripts.Count; i++)
            {
                AreaScript a = allAreaScripts[i];
                if (a != null)
                {
                    a.myIndex = i;

                    bool shouldShowTTT = false;
                    if (a == curPlayerArea)
                    {
                        shouldShowTTT = true;
                    }

                    if (shouldShowTTT)
                    {
                        allAreaGameObjects[i].SetActive(true);
                    }
                    else
                    {
                        allAreaGameObjects[i].SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts a change to _area: restarts the 30-frame counter, clears the swap flag, sets
    /// goingToOtherArea so Update fades to black, swaps and finishes, and sets the boss, fly and
    /// rain flags for the destination. A null area does nothing, so crossing an edge without a
    /// neighbour is ignored.
    /// </summary>
    public void InitGoToArea(AreaScript _area, AreaEnterType _enterType, bool _moveCamera)
    {
        if (_area != null)
        {
            moveCamera = _moveCamera;

            areaGoTo = _area;
            // The side left through is kept for UpdateToNewArea, which spawns on the opposite
            // side.
            curPlayerAreaEnterType = _enterType;

            areaGoToCounter = 0;
            areaGoToDur = 30;
            goingToOtherArea = true;
            readiedCamera = false;

            playerInBossArea = false;
            if (bossAreaScripts != null && bossAreaScripts.Count > 0)
            {
                if (bossAreaScripts.Contains(_area))
                {
                    playerInBossArea = true;
                }
            }

            playerInFlyArea = false;
            if (flyAreaScripts != null && flyAreaScripts.Count > 0)
            {
                if (flyAreaScripts.Contains(_area))
                {
                    playerInFlyArea = true;
                }
            }

            playerInRainArea = false;
            if (rainAreaScripts != null && rainAreaScripts.Count > 0)
            {
                if (rainAreaScripts.Contains(_area))
                {
                    playerInRainArea = true;
                }
            }

            //enter leaving area
            if(_area.isStartingArea)
            {
                // Entering a starting area with the ginseng marks the way to the outro.
                if(playerGrabbedGinseng)
                {
                    playerGointToOutro = true;
                }
            }

            // Invoke finds PlayAreaEffectSound by name, so renaming it silently stops the sound.
            Invoke("PlayAreaEffectSound", 0.175f);
        }
    }

    /// <summary>
    /// Plays a random swing clip shortly after a change starts.
    /// </summary>
    void PlayAreaEffectSound()
    {
        AudioManager.instance.PlaySound(globalAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.weaponSwingClips0), 0.1f, 0.2f, 0.05f, 0.0625f, 0);
    }

    /// <summary>
    /// Called from Update once the screen is nearly black: makes areaGoTo current, shows only it,
    /// and pins the player to the new area's spawn on the side opposite the one left. Leaving Right
    /// spawns at spawnTransformLeft, and leaving Front spawns at spawnTransformBack.
    /// </summary>
    public void UpdateToNewArea()
    {
        //move area to area goto
        curPlayerArea = areaGoTo;
        UpdateVisibleArea();

        //update player pos
        AreaEnterType gotTemp = curPlayerAreaEnterType;
        // Maps the side left through to its opposite.
        switch (curPlayerAreaEnterType)
        {
            case (AreaEnterType.Left):
                gotTemp = AreaEnterType.Right;
                break;
            case (AreaEnterType.Right):
                gotTemp = AreaEnterType.Left;
                break;
            case (AreaEnterType.Front):
                gotTemp = AreaEnterType.Back;
                break;
            case (AreaEnterType.Back):
                gotTemp = AreaEnterType.Front;
                break;
        }

        Transform transformTemp = null;
        switch (gotTemp)
        {
            case (AreaEnterType.Left):
                transformTemp = areaGoTo.spawnTransformLeft;
                break;
            case (AreaEnterType.Right):
                transformTemp = areaGoTo.spawnTransformRight;
                break;
            case (AreaEnterType.Front):
                transformTemp = areaGoTo.spawnTransformFront;
                break;
            case (AreaEnterType.Back):
                transformTemp = areaGoTo.spawnTransformBack;
                break;
        }

        if(playerCharacter != null)
        {
            playerCharacter.PinToTransform(transformTemp);
        }
    }

    /// <summary>
    /// Ends the change after its 30 frames: starts the 60-frame hold before the fade clears, lets
    /// the player move again and asks ProgressManager to save, so every finished area change is
    /// saved.
    /// </summary>
    public void GoToArea()
    {
        inAreaTransitionDur = 60;
        inAreaTransitionCounter = 0;
        goingToOtherArea = false;

        if(ProgressManager.instance != null)
        {
            ProgressManager.instance.UpdateSaveData();
        }
    }

    /// <summary>
    /// Turns the camera off, closes the menu and quits 0.25 seconds later; repeated calls only turn
    /// the camera off again.
    /// </summary>
    public void Quit()
    {
        DisableMainCam();

        if(!tryingToQuit)
        {
            inMenu = false;
            tryingToQuit = true;
            // Invoke by name, like the other delayed calls here.
            Invoke("RealQuit", 0.25f);
        }
    }

    public void RealQuit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Appends a motor to the shared characters list when that list exists.
    /// </summary>
    public void StoreCharacter(CharacterMotor _instance)
    {
        if (characters != null)
        {
            characters.Add(_instance);
        }
        else
        {
            characters = new List<CharacterMotor>();
        }
    }

    /// <summary>
    /// Applies the SetupManager resolution in full screen; does nothing before Start fills
    /// supportedResolutions or when the platform lists none.
    /// </summary>
    public void UpdateResolution()
    {
        if (supportedResolutions != null && supportedResolutions.Length > 0)
        {
            int wtt = supportedResolutions[SetupManager.instance.resolutionIndex].width;
            int htt = supportedResolutions[SetupManager.instance.resolutionIndex].height;

            Screen.SetResolution(wtt, htt, true);
        }
    }

    /// <summary>
    /// v-sync on means one vertical blank per frame; off means none.
    /// </summary>
    public void UpdateVsync()
    {
        QualitySettings.vSyncCount = SetupManager.instance.vSync ? 1 : 0;
    }

    /// <summary>
    /// Builds the settings text from the float volume. Values within 0.05 of 0, 1 or 2 print as
    /// 0.0, 1.0 or 2.0; the rest are rounded to two places, so 0.70000005 prints as 0.7.
    /// </summary>
    public void UpdateAudioVolume()
    {
        float fttt = SetupManager.instance.audioVolume;
        double nttt = System.Math.Round(fttt, 2);
        audioVolumeString = nttt.ToString();
        float blim = 0.05f;
        if (fttt > 1f - blim && fttt < 1f + blim)
        {
            audioVolumeString = "1.0";
        }
        if (fttt < blim)
        {
            audioVolumeString = "0.0";
        }
        if (fttt > 2f - blim)
        {
            audioVolumeString = "2.0";
        }
    }

    /// <summary>
    /// Same text rules as UpdateAudioVolume, for music volume.
    /// </summary>
    public void UpdateMusicVolume()
    {
        float fttt = SetupManager.instance.musicVolume;
        double nttt = System.Math.Round(fttt, 2);
        musicVolumeString = nttt.ToString();
        float blim = 0.05f;
        if (fttt > 1f - blim && fttt < 1f + blim)
        {
            musicVolumeString = "1.0";
        }
        if (fttt < blim)
        {
            musicVolumeString = "0.0";
        }
        if (fttt > 2f - blim)
        {
            musicVolumeString = "2.0";
        }
    }

    /// <summary>
    /// Adds the weapon and equips it by pointing weaponEquippedIndex at the new last entry; creates
    /// the list when it is missing.
    /// </summary>
    public void AddWeapon(WeaponData _weaponData, ref CharacterMotor _to)
    {
        if(_to.myWeapons == null)
        {
            _to.myWeapons = new List<WeaponData>();
        }

        _to.myWeapons.Add(_weaponData);
        _to.weaponEquippedIndex = _to.myWeapons.Count - 1;
    }

    /// <summary>
    /// Removes the first weapon whose uniqueID matches, comparing IDs rather than references;
    /// weaponEquippedIndex is left unchanged.
    /// </summary>
    public void RemoveWeapon(WeaponData _weaponData, ref CharacterMotor _to)
    {
        if (_to.myWeapons != null && _to.myWeapons.Count > 0)
        {
            bool removedThing = false;

            for (int i = 0; i < _to.myWeapons.Count; i++)
            {
                WeaponData w = _to.myWeapons[i];
                if(!removedThing && w.uniqueID == _weaponData.uniqueID)
                {
                    //remove weapon from list
                    _to.myWeapons.Remove(w);

                    removedThing = true;
                }
            }
        }
    }

    /// <summary>
    /// Shows a popup: picks its message, using gamepad wording where one exists, sets the
    /// SetupManager flag that stops its trigger in Update, shows the parts, sets inPopup and resets
    /// the shared wait counter.
    /// </summary>
    public void InitPopup(PopupType _popupType)
    {
        string popupTextString = "";

        curPopupType = _popupType;

        switch (_popupType)
        {
            case(PopupType.Attack):
                popupTextString = "you found a weapon! use the MOUSE BUTTONS to attack & block!";
                if (PlayerInput.instance.latestInputType == PlayerInput.InputType.Gamepad)
                {
                    popupTextString = "you found a weapon! use the TRIGGERS to attack & block!";
                }

                SetupManager.instance.playerSawAttackPopup = true;
                break;
            case (PopupType.Focus):
                popupTextString = "press [Q] to focus on enemies!";
                if (PlayerInput.instance.latestInputType == PlayerInput.InputType.Gamepad)
                {
                    popupTextString = "press the BUMPERS to focus on enemies!";
                }

                SetupManager.instance.playerSawFocusPopup = true;
                break;
            case (PopupType.Kick):
                popupTextString = "some bugs are good blockers! press [F] to kick & stun them!";
                if (PlayerInput.instance.latestInputType == PlayerInput.InputType.Gamepad)
                {
                    popupTextString = "some bugs are good blockers! press [X] to kick & stun them!";
                }

                SetupManager.instance.playerSawKickPopup = true;
                break;
            // The health upgrade popup has no seen flag; Update clears playerFoundHealthUpgrade
            // instead, so each upgrade can show it again.
            case (PopupType.HealthUpgrade):
                popupTextString = "you found a nice flower!\nMAX HEALTH increased by 2!";
                break;
            case (PopupType.Dodge):
                popupTextString = "you got some wings! press [SPACE BAR] to jump!";
                if (PlayerInput.instance.latestInputType == PlayerInput.InputType.Gamepad)
                {
                    popupTextString = "you got some wings! press [B] to jump!";
                }

                SetupManager.instance.playerSawDodgePopup = true;
                break;
            case (PopupType.WeaponBreak):
                popupTextString = "a piece of your weapon fell off! try put some time between attacks!";

                SetupManager.instance.playerSawWeaponBreakPopup = true;
                break;
            case (PopupType.FrogKilled):
                popupTextString = "you defeated the frog!";
                
                SetupManager.instance.playerSawFrogKilledPopup = true;
                break;
            case (PopupType.WaspKilled):
                popupTextString = "you defeated the wasp!";

                SetupManager.instance.playerSawWaspKilledPopup = true;
                break;
            case (PopupType.HourglassBeetleKilled):
                popupTextString = "you defeated the tiger beetle!";

                SetupManager.instance.playerSawTigerBeetleKilledPopup = true;
                break;
            // Marks only a field on this object, not SetupManager.
            case (PopupType.Ginseng):
                popupTextString = "a ginseng root! you can use this to heal your child!";

                playerSawGinsengPopup = true;
                break;
            case (PopupType.Movement):
                popupTextString = "use the WASD keys to move!";

                SetupManager.instance.playerSawMovementPopup = true;
                break;
        }

        popupText.text = popupTextString;
        popupBackMeshRenderer.enabled = true;
        popupContainerObject.SetActive(true);

        inPopup = true;
        // Resetting the shared counter makes every other pending popup wait its full delay again
        // after this one closes.
        waitForPopupCounter = 0;

        AudioManager.instance.PlaySound(globalAudioSource, AudioManager.instance.popup0[0], 0.7f, 1.1f, 0.175f, 0.2f, 0);
    }

    /// <summary>
    /// Writes the prompt and restarts its two-frame window; callers that want a steady prompt call
    /// it every frame, as the popup and menu code do.
    /// </summary>
    public void SetInteractionText(string _string, int _duration)
    {
        showInteractionTextCounter = 0;
        showInteractionTextDur = 2;

        interactionText.text = _string;
    }

    /// <summary>
    /// Sets the narration text; the typewriter in Update reveals it through maxVisibleCharacters.
    /// </summary>
    public void SetNarrateText(string _string)
    {
        narrateText.text = _string;
    }
}
