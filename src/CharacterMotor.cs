/*
 * Drives one ragdoll character, player or enemy, whose physics joints sit under a "jointContainer"
 * child. Start sorts those CustomJointMotor children by name into per-limb lists, saves their
 * resting anchors, spawns body, head, sword and audio, and sets per-type health and timings.
 * Update decides whether the character is active and resolves blocks, parries, kicks, tongue and
 * sword hits. It also calls GetInput, which turns player input or enemy AI into moveDir, steps and
 * facing, and UpdateVisuals, which places the meshes on the joints. FixedUpdate steers the pelvis
 * toward rotateTarget and drives the limbs through joint anchors and CharacterControllers, while
 * SetDead ragdolls every joint and settles drops and progress.
 */
#pragma warning disable 649
using System.Collections.Generic;
using UnityEngine;

public class CharacterMotor : MonoBehaviour {
    /// <summary>
    /// Store assigns this as the number of enemies already in
    /// GameManager.instance.enemyCharacterMotors, so it is this enemy's slot in that list and
    /// depends on the order in which enemies run Start. Start and SetDead match it against
    /// SetupManager.instance.enemyDefeatedIndex, so that order must be the same in the session that
    /// saved and the one that loads.
    /// </summary>
    [HideInInspector] public int myIndex;
    [HideInInspector] public Transform myTransform;
    [HideInInspector] public GameObject myGameObject;
    /// <summary>
    /// Start fills this with this same component. It is needed because WeaponScript.Equipped and
    /// Dropped take the character by ref, and C# does not allow passing this by ref inside a class.
    /// </summary>
    [HideInInspector] public CharacterMotor self;
    /// <summary>
    /// ApplyForces rewrites this on every physics step from the character type and isBrother.
    /// Update reuses the last value to hold a dead friendly character's spine anchor, because dead
    /// characters no longer run ApplyForces.
    /// </summary>
    float spineHeight;
    //
    [Header("special settings")]
    public bool isFriendly;
    /// <summary>
    /// Set in the inspector, or by Store for an enemy recorded as defeated in a loaded save. Update
    /// then schedules RagdollOnStart once the player is in this character's area, UpdateVisuals
    /// stops flapping its wings, and SetDead leaves out currency, boss records and most
    /// achievements.
    /// </summary>
    public bool ragdollOnStart;
    public bool noWeapon;
    public bool hasTongue;
    /// <summary>
    /// Compared with Random.value (0 to 1) whenever a sword hit reaches this non-player character
    /// while canBlock holds. At 0 it never blocks; at 1 it blocks every such hit except while it is
    /// attacking or kicking. Player characters ignore it and block only by holding the block input.
    /// </summary>
    public float blockChance;
    public bool doRespawn;
    /// <summary>
    /// Marks a follower. Sword hits and GetClosestCharacter skip it, it never starts attacks in
    /// GetInput, and an ant with this flag walks behind notActiveAttackLeaderFollow instead of
    /// toward its target. SetDead on a leader clears the flag for the promoted follower and sets it
    /// for the others.
    /// </summary>
    public bool notActiveAttack;
    public bool doNotDropCurrency;
    /// <summary>
    /// Keeps the character inactive until GameManager reports the ginseng grabbed. It also doubles
    /// the gap an ant follower keeps behind its leader, from 1 to 2.
    /// </summary>
    public bool isGinsengAmbush;
    public bool isBrother;
    public bool isPlayer;
    public bool isOutro;
    public bool hideSword;
    public bool isDarkFrog;
    public bool isFlying;
    public bool isDigging;
    /// <summary>
    /// The leader this character follows. Start adds this character to the leader's
    /// charactersLeading, and a follower ant becomes alerted and unfriendly once this leader is
    /// alerted.
    /// </summary>
    public CharacterMotor notActiveAttackLeaderFollow;
    /// <summary>
    /// Built in Awake rather than Start because followers append themselves to their leader's list
    /// during their own Start, and all Awake calls of scene objects run before any Start.
    /// </summary>
    [HideInInspector] public List<CharacterMotor> charactersLeading;
    /// <summary>
    /// Lets Update call Respawn only once after this character dies and turns inactive.
    /// </summary>
    [HideInInspector] public bool respawned;
    /// <summary>
    /// Makes UpdateVisuals ease the head toward a point one unit below the player's head, instead
    /// of aligning it with the pelvis-to-spine line.
    /// </summary>
    public bool lookAtPlayer;
    /// <summary>
    /// Spawned only for outro characters and parented to jointContainer; UpdateVisuals keeps it
    /// 0.05 above the first hand.
    /// </summary>
    Transform smallTeaCupTransform;


    //
    [HideInInspector] public bool ragdollOnStartInitiated;

    //
    [HideInInspector] public bool inDigAttack;
    /// <summary>
    /// The hourglass beetle cycle: wait digAttackWaitDur frames with a target, jump with InitDodge,
    /// start digging on landing through InitDigAttack, and stop through StopDigAttack on a wall or
    /// on reaching the target. While digging the beetle cannot be kicked or sword-hit, cannot
    /// block, is neither pushed by others nor pushes them, and its body, head and sword are hidden.
    /// </summary>
    [HideInInspector] public bool digAttackHasLanded;
    /// <summary>
    /// Wait bounds in frames. Being ints, they make Random.Range return 240 to 479, never 480.
    /// </summary>
    [HideInInspector] public int digAttackWaitDurMin;
    [HideInInspector] public int digAttackWaitDurMax;
    [HideInInspector] public int digAttackWaitDur;
    /// <summary>
    /// GetInput counts this up only while the beetle has a focusCharacter and is neither digging
    /// nor jumping; InitDigAttack and StopDigAttack reset it.
    /// </summary>
    [HideInInspector] public int digAttackWaitCounter;

    //
    [Header("dig particles")]
    public Transform digParticlesTransform;
    public Transform digParticlesOrbTransform;
    [HideInInspector] public GameObject digParticlesObject;
    [HideInInspector] public GameObject digParticlesOrbObject;
    /// <summary>
    /// The original scale is read once in Start. During a dig UpdateVisuals jitters the target
    /// around three quarters of it and eases the current value toward that target.
    /// </summary>
    [HideInInspector] public Vector3 digParticlesOrbSclOriginal;
    [HideInInspector] public Vector3 digParticlesOrbSclTarget;
    [HideInInspector] public Vector3 digParticlesOrbSclCur;

    //
    [Header("tongue")]
    public Material tongueMat;
    public Transform tongueTipTransform;
    [HideInInspector] public GameObject tongueTipObject;
    public Transform tongueBaseTransform;
    [HideInInspector] public GameObject tongueBaseObject;
    /// <summary>
    /// Created in Start when hasTongue is set. UpdateVisuals writes its first vertex at the tongue
    /// base and its second at the tip.
    /// </summary>
    [HideInInspector] public TubeRenderer myTongueTubeRenderer;
    /// <summary>
    /// UpdateVisuals rebuilds this every frame from the head, the fading extra offset and, during
    /// the strike, the distance to focusCharacter.
    /// </summary>
    [HideInInspector] public Vector3 tongueTipPosTarget;
    /// <summary>
    /// The tip position actually drawn, and the point the lick hit test measures from. It moves by
    /// tongueTipPosAdd each frame.
    /// </summary>
    [HideInInspector] public Vector3 tongueTipPosCur;
    /// <summary>
    /// The per-frame step returned by BasicFunctions.SpringVector and added to tongueTipPosCur. It
    /// is zeroed while the tongue is stuck to a victim.
    /// </summary>
    [HideInInspector] public Vector3 tongueTipPosAdd;
    /// <summary>
    /// An offset that fades toward zero at rate 10 per second. A countered lick adds four times the
    /// attacker's sword forward plus 4 up, which flings the tip away before it springs back.
    /// </summary>
    [HideInInspector] public Vector3 tongueTipPosExtra;
    /// <summary>
    /// The tip's x scale at Start; the tip is drawn at twice this size during the strike.
    /// </summary>
    [HideInInspector] public float tongueTipScaleOriginal;
    /// <summary>
    /// Limits a tongue attack to one hit. It is reset when the frog lands and starts a tongue
    /// attack.
    /// </summary>
    [HideInInspector] public bool tongueAttackHasLanded;
    /// <summary>
    /// Both counters start at 0, so no pull happens until a lick lands and sets the duration to 30.
    /// While the counter is below the duration, Update drags tongueStickCharacter toward the frog
    /// and UpdateVisuals pins the tip to that victim's spine.
    /// </summary>
    [HideInInspector] public int tongueStickDur;
    [HideInInspector] public int tongueStickCounter;
    /// <summary>
    /// Must be set whenever tongueStickCounter is below tongueStickDur, because Update and
    /// UpdateVisuals then read its joints without a null check.
    /// </summary>
    [HideInInspector] public CharacterMotor tongueStickCharacter;

    //
    [Header("type")]
    public CharacterType myCharacterType;
    /// <summary>
    /// Picked in the inspector through myCharacterType. Start reads it for health, block and attack
    /// waits, voice pitch and jump strength, and the per-frame code branches on it for AI, spine
    /// height and stride. Sword hits never land between two characters of the same type.
    /// </summary>
    public enum CharacterType {
        Generic,
        GenericFast,
        GenericWeak,
        Fly,
        Frog,
        HeavyBug,
        Wasp,
        HourglassBeetle,
        OldBug,
        Ant,
        Player
    }
    [HideInInspector] public HeadScript myHeadScript;
    /// <summary>
    /// Set true in Start for the player. For every other character Update rebuilds it each frame
    /// from myAreaScript matching the player's area, isDisabled, the ginseng ambush and the outro,
    /// and hides or shows the joints and meshes to match. Inactive characters skip the main Update
    /// block and have their foot controllers and audio disabled.
    /// </summary>
    [HideInInspector] public bool isActive;
    [HideInInspector] public bool isDisabled;
    /// <summary>
    /// Start creates this empty and rebuilds it from the loaded save for the player. GetInput
    /// derives attackDur from the entry at weaponEquippedIndex, and a landed sword hit uses that
    /// entry's damage.
    /// </summary>
    [HideInInspector] public List<WeaponData> myWeapons;
    [HideInInspector] public int weaponEquippedIndex;
    [HideInInspector] public int areaEnterDur;
    [HideInInspector] public int areaEnterCounter;
    [HideInInspector] public Transform areaEnterPinToTransform;
    /// <summary>
    /// PinToTransform sets a 10-frame pin. Update counts pinToTransformCounter up and then clears
    /// beingPinned, and FixedUpdate skips steering and limb forces the whole time so the restored
    /// joints settle at the spawn point.
    /// </summary>
    [HideInInspector] public int pinToTransformDur;
    [HideInInspector] public int pinToTransformCounter;
    [HideInInspector] public bool beingPinned;

    //
    [Header("visuals")]
    public int bodyIndex;
    public int headIndex;
    public int swordIndex;
    /// <summary>
    /// Spawned in Start and told to follow this character. GetInput shows it only while the enemy
    /// is alerted but not yet hostile and the player is alive.
    /// </summary>
    [HideInInspector] public StatusMarker myStatusMarker;
    /// <summary>
    /// The number of frames between first noticing the player and targeting them; Start sets 45.
    /// The enemy stands still during this wait.
    /// </summary>
    [HideInInspector] public int alertedDur;
    [HideInInspector] public int alertedCounter;
    [HideInInspector] public bool alerted;

    // flying
    [HideInInspector] public int stopFlyDur;
    [HideInInspector] public int stopFlyCounter;

    //  frog
    [HideInInspector] public int frogJumpDur;
    [HideInInspector] public int frogJumpCounter;
    /// <summary>
    /// Wait bounds: Start sets 120 and 240, or 180 and 300 for the dark frog. The int overload of
    /// Random.Range then yields 120 to 239, or 180 to 299.
    /// </summary>
    [HideInInspector] public int frogJumpWaitDurMin;
    [HideInInspector] public int frogJumpWaitDurMax;
    [HideInInspector] public int frogJumpWaitDur;
    /// <summary>
    /// Starts equal to frogJumpWaitDur, so a frog that gains a target begins its first crouch at
    /// once.
    /// </summary>
    [HideInInspector] public int frogJumpWaitCounter;
    /// <summary>
    /// The frog jump cycle, counted in frames: wait frogJumpWaitDur with a target, crouch for
    /// frogPrepareJumpDur (30), jump with InitDodge(300, true), then on landing run a 70-frame
    /// tongue attack followed by frogLandJumpDur (15) frames of recovery.
    /// </summary>
    [HideInInspector] public bool frogPreparingJump;
    [HideInInspector] public int frogPrepareJumpDur;
    [HideInInspector] public int frogPrepareJumpCounter;
    [HideInInspector] public bool frogLandJump;
    [HideInInspector] public int frogLandJumpDur;
    [HideInInspector] public int frogLandJumpCounter;
    /// <summary>
    /// True from landing until the 70-frame tongue attack ends. The lick hit test in Update runs
    /// only while it holds.
    /// </summary>
    [HideInInspector] public bool frogAttackWithTongue;
    [HideInInspector] public int frogTongueAttackDur;
    [HideInInspector] public int frogTongueAttackCounter;
    /// <summary>
    /// Keeps the strike voice line to one play per tongue attack.
    /// </summary>
    [HideInInspector] public bool frogPlayedTongueAttackSound;

    //
    [Header("area")]
    public AreaScript myAreaScript;
    [HideInInspector] public UIBar myHealthBar;

    //
    [HideInInspector] public Transform jointContainer;
    [HideInInspector] public GameObject jointContainerObject;
    /// <summary>
    /// Every CustomJointMotor child of jointContainer. The per-limb lists below are subsets filled
    /// by name in child order. ApplyForces pairs the same index across the hip, knee, foot, hand,
    /// elbow and shoulder lists, so the children must be ordered so that index 0 is one side and
    /// index 1 the other in all of them.
    /// </summary>
    [HideInInspector] public List<CustomJointMotor> jointMotors;
    [HideInInspector] public List<CustomJointMotor> pelvisJointMotors;
    [HideInInspector] public List<CustomJointMotor> spineJointMotors;
    /// <summary>
    /// Holds the pelvis motor. Entry 0 stands for the character's position and facing throughout,
    /// and Start throws if it is missing.
    /// </summary>
    [HideInInspector] public List<CustomJointMotor> inputJointMotors;
    [HideInInspector] public List<CustomJointMotor> rotateJointMotors;
    [HideInInspector] public List<CustomJointMotor> kneeJointMotors;
    [HideInInspector] public List<CustomJointMotor> hipJointMotors;
    [HideInInspector] public List<CustomJointMotor> shoulderJointMotors;
    [HideInInspector] public List<CustomJointMotor> footJointMotors;
    [HideInInspector] public List<CustomJointMotor> elbowJointMotors;
    [HideInInspector] public List<CustomJointMotor> handJointMotors;
    /// <summary>
    /// The child named tip on each foot; ApplyForces curls it by the foot's height above ground.
    /// </summary>
    [HideInInspector] public List<Transform> footTipTransforms;
    /// <summary>
    /// The world Y of each foot at Start, used as ground level: dodges end when a foot drops to it,
    /// steps snap the foot to it, and the toe curl grows with distance from it. Characters must
    /// therefore start standing on their ground.
    /// </summary>
    [HideInInspector] public List<float> footHeight;
    /// <summary>
    /// True for a foot once it has been snapped to footHeight in the current step; cleared when
    /// that foot becomes the swinging leg again.
    /// </summary>
    [HideInInspector] public List<bool> putFootOnGround;
    /// <summary>
    /// Start adds one entry per joint motor, not per foot, so these lists are longer than the foot
    /// list. GetInput and ApplyForces use only the entries at foot indices 0 and 1, and only the Y
    /// of footForceCur is read.
    /// </summary>
    [HideInInspector] public List<Vector3> footForceTarget;
    [HideInInspector] public List<Vector3> footForceCur;
    /// <summary>
    /// The CharacterController fetched from each foot object. ApplyForces moves a foot through it
    /// only while the controller is enabled.
    /// </summary>
    [HideInInspector] public List<CharacterController> footCharacterControllers;

    //
    [HideInInspector] public List<Vector3> handConnectedAnchorOriginal;
    [HideInInspector] public List<Vector3> elbowConnectedAnchorOriginal;
    [HideInInspector] public List<Vector3> hipConnectedAnchorOriginal;
    [HideInInspector] public List<Vector3> hipAnchorOriginal;
    [HideInInspector] public List<Vector3> kneeConnectedAnchorOriginal;
    [HideInInspector] public List<Vector3> kneeAnchorOriginal;

    //
    [HideInInspector] public List<Transform> wingTransforms;
    [HideInInspector] public List<Quaternion> wingRotOriginal;
    [HideInInspector] public List<Quaternion> wingRotTarget;
    [HideInInspector] public List<Quaternion> wingRotCur;
    [HideInInspector] public List<MeshRenderer> wingMeshRenderers;

    //
    [HideInInspector] public List<AntennaScript> antennaScripts;

    //
    [HideInInspector] public List<HingeJointData> kneeHingeJointBackup;
    [HideInInspector] public List<ConfigurableJoint> elbowConfigurableJointBackup;
    /// <summary>
    /// A copy of each hand's ConfigurableJoint settings from Start. CopyConfigurableJointData uses
    /// it to rebuild a hand joint after the sword hand's joint has been destroyed.
    /// </summary>
    [HideInInspector] public List<ConfigurableJointData> handConfigurableJointBackup;
    /// <summary>
    /// Hip positions frozen when a dodge starts (flies and wasps refresh them every physics step).
    /// While airborne the feet are placed under these horizontally, so ground walkers rise straight
    /// up and then drift by dodgeDir.
    /// </summary>
    [HideInInspector] public List<Vector3> hipPosOnDodge;

    //
    [HideInInspector] public bool hostile;

    //
    [Header("override weapon data")]
    public bool overrideWeaponData;
    public int overrideLevel;
    public int overrideDamage;
    public int overrideSpeed;
    public int overrideDurability;
    public int overrideImproveIndex;
    public WeaponData.WeaponType overrideWeaponType;
    public WeaponData.WeaponClass overrideWeaponClass;
    public string overrideNameString;

    //
    [Header("settings")]
    public bool playerControlled;
    [HideInInspector] public bool canFollow;
    /// <summary>
    /// Both flags use the threshold 0.1. inputGiven is set when either input axis exceeds it and
    /// switches limb drag from 20 to 0.5. moving is set when moveDir or the slow external force
    /// exceeds it and enables stepping, stride forces and arm swing.
    /// </summary>
    [HideInInspector] public bool inputGiven;
    [HideInInspector] public bool moving;
    [HideInInspector] public float hInput;
    [HideInInspector] public float vInput;
    /// <summary>
    /// Camera-relative input plus the external push, built in GetInput. moveDirPrevious is the copy
    /// ApplyForces uses. moveDirLate is copied in LateUpdate, so GetInput and InitDodge see it one
    /// frame late. moveDirFly is the smoothed flight direction of flies and wasps.
    /// </summary>
    [HideInInspector] public Vector3 moveDir;
    [HideInInspector] public Vector3 moveDirPrevious;
    [HideInInspector] public Vector3 moveDirLate;
    [HideInInspector] public Vector3 moveDirFly;

    //
    [HideInInspector] public Vector3 externalForceTarget;
    [HideInInspector] public Vector3 externalForceCur;
    [HideInInspector] public Vector3 externalForceSlowTarget;
    [HideInInspector] public Vector3 externalForceSlowCur;

    //
    [HideInInspector] public Vector3 roamPosOriginal;
    [HideInInspector] public Vector3 roamPosTarget;
    [HideInInspector] public int roamWaitDurMin;
    [HideInInspector] public int roamWaitDurMax;
    /// <summary>
    /// Frames to stand at a reached roam target, drawn from the int range 90 to 299.
    /// </summary>
    [HideInInspector] public int roamWaitDur;
    [HideInInspector] public int roamWaitCounter;

    //
    [HideInInspector] public Transform rotateTarget;
    /// <summary>
    /// The absolute dot product of the pelvis forward with the flat direction to rotateTarget: 1
    /// when the target is straight ahead or behind, 0 when it is to the side. It scales the step
    /// rate, stride push, shoulder drag and turning torque.
    /// </summary>
    [HideInInspector] public float dotProductToRotate;
    /// <summary>
    /// The angle between the pelvis right vector and the target direction, minus 90. It is 0 when
    /// the target is ahead, -90 when it is fully to the right and +90 to the left. ApplyForces
    /// turns it into spine lean.
    /// </summary>
    [HideInInspector] public float angleToDesiredDirection;
    [HideInInspector] public float dotToDesiredDirection;
    /// <summary>
    /// Used by ApplyRotation. The first controller turns the negated angular velocity into a
    /// damping torque; the second turns the heading-error cross product into a steering torque that
    /// is then scaled by the turning force.
    /// </summary>
    readonly VectorPid angularVelocityController = new VectorPid(33.7766f, 0, 0.2553191f);
    readonly VectorPid headingController = new VectorPid(9.244681f, 0, 0.06382979f);
    
    //
    [Header("layerMasks")]
    public LayerMask groundLayerMask;
    public LayerMask hourglassBeetleCollideLayerMask;

    //
    int stepRate;
    int stepCounter;
    /// <summary>
    /// Index, 0 or 1, of the swinging foot. It flips after each completed step, except during a
    /// kick.
    /// </summary>
    int legTurn;
    /// <summary>
    /// Sideways spine lean. The target comes from angleToDesiredDirection, and the current value
    /// eases toward it at rate 5.
    /// </summary>
    float spineAngleTarget;
    float spineAngleCur;

    //
    int footstepRate;
    int footstepCounter;

    //
    [HideInInspector] public Transform focusTransform;
    [HideInInspector] public CharacterMotor focusCharacter;

    //
    [HideInInspector] public GameObject bodyGameObject;
    [HideInInspector] public Transform bodyTransform;
    [HideInInspector] public GameObject headGameObject;
    [HideInInspector] public Transform headTransform;

    //
    [HideInInspector] public GameObject swordGameObject;
    [HideInInspector] public Transform swordTransform;
    [HideInInspector] public Rigidbody swordRigidbody;
    [HideInInspector] public WeaponScript swordWeaponScript;
    [HideInInspector] public MeshCollider swordMeshCollider;
    /// <summary>
    /// The last sword rotation from UpdateVisuals. SpawnWeapon uses it so a swapped sword appears
    /// at the old sword's angle.
    /// </summary>
    [HideInInspector] public Quaternion swordRotPrev;
    public MeleeWeaponTrail meleeWeaponTrailScript;

    //
    [HideInInspector] public bool weaponDrawn;
    /// <summary>
    /// InitAttack sets inAttack and a negative attackCounter for the wind-up. Update counts the
    /// counter up to attackDur and clears inAttack at the end, and the hit test runs once the
    /// counter passes 42.5% of attackDur. attackStopCounter then counts 4 recovery frames, during
    /// which no attack starts and blocking is not allowed.
    /// </summary>
    [HideInInspector] public bool inAttack;
    /// <summary>
    /// Player only: true while the attack input is held with a weapon. Holding pins attackCounter
    /// at 0 and releasing starts the swing, because the attack starts only when the counter is at
    /// or below 0. After a finished, stunned or clashed attack the counter sits at attackDur, so a
    /// new hold is always needed.
    /// </summary>
    [HideInInspector] public bool tryToAttack;
    /// <summary>
    /// The enemy's pause between attacks while in range, in frames. It is redrawn after each attack
    /// from the per-type int range, e.g. 40 to 89 for Generic.
    /// </summary>
    [HideInInspector] public int waitAfterAttackDurMin;
    [HideInInspector] public int waitAfterAttackDurMax;
    [HideInInspector] public int waitAfterAttackDur;
    [HideInInspector] public int waitAfterAttackCounter;
    /// <summary>
    /// 22 frames. GetInput shortens attackDur from this by the equipped weapon's speed, down to a
    /// minimum of 8.
    /// </summary>
    [HideInInspector] public int attackDurBase;
    [HideInInspector] public int attackDur;
    [HideInInspector] public int attackCounter;
    [HideInInspector] public int attackStopDur;
    [HideInInspector] public int attackStopCounter;
    /// <summary>
    /// The side of the next swing. InitAttack turns 1 into attackDirHor +1 and 0 into -1 and then
    /// flips this value, so swings alternate, starting with -1. During a swing it therefore already
    /// names the following one.
    /// </summary>
    [HideInInspector] public int attackDirHorInt;
    [HideInInspector] public float attackDirHor;
    /// <summary>
    /// Sword pitch during a swing: the target comes from attack progress, and the current value
    /// eases toward it at rate 20 in UpdateVisuals.
    /// </summary>
    [HideInInspector] public float swingFacTarget;
    [HideInInspector] public float swingFacCur;
    /// <summary>
    /// Limits a swing to one hit; InitAttack clears it.
    /// </summary>
    [HideInInspector] public bool attackHasLanded;
    /// <summary>
    /// Vertical wobble of the swing arc: a random value within ±0.125 for each attack, or 0.375 for
    /// a player attacking mid-dodge.
    /// </summary>
    [HideInInspector] public float attackOffsetY;

    //
    [HideInInspector] public bool inClash;
    [HideInInspector] public CharacterMotor clashedWith;
    [HideInInspector] public int clashCounter;
    [HideInInspector] public int clashDur;

    //
    [HideInInspector] public bool inDodge;
    [HideInInspector] public int dodgeDur;
    [HideInInspector] public int dodgeCounter;
    [HideInInspector] public float jumpForceTarget;
    [HideInInspector] public float jumpForceCur;
    [HideInInspector] public float jumpGrav;
    [HideInInspector] public Vector3 dodgeDir;

    // wasp
    [HideInInspector] public bool waspInSting;
    [HideInInspector] public int waspInStingDur;
    [HideInInspector] public int waspInStingCounter;
    [HideInInspector] public int waspStingWaitDurMin;
    [HideInInspector] public int waspStingWaitDurMax;
    [HideInInspector] public int waspStingWaitDur;
    [HideInInspector] public int waspStingWaitCounter;
    [HideInInspector] public int stingStopDur;
    [HideInInspector] public int stingStopCounter;
    /// <summary>
    /// The sting pivot under the body's base. UpdateVisuals tilts it 20 degrees at rest, 45 during
    /// the rise and -45 during the dive.
    /// </summary>
    [HideInInspector] public Transform waspStingTransform;
    [HideInInspector] public Quaternion waspStingLocalRotOriginal;
    [HideInInspector] public Quaternion waspStingLocalRotTarget;
    [HideInInspector] public Quaternion waspStingLocalRotCur;
    [HideInInspector] public Vector3 waspStingTargetPos;
    [HideInInspector] public Vector3 waspStingDir;
    [HideInInspector] public bool waspStingHasLanded;

    //
    [HideInInspector] public bool inParry;
    [HideInInspector] public float parryForceTarget;
    [HideInInspector] public float parryForceCur;
    [HideInInspector] public bool stunned;
    [HideInInspector] public int stunnedDur;
    [HideInInspector] public int stunnedCounter;

    //
    [HideInInspector] public bool canBlock;
    [HideInInspector] public int canBlockCounter;
    [HideInInspector] public int canBlockDur;
    [HideInInspector] public bool blocking;
    [HideInInspector] public int blockDur;
    [HideInInspector] public int blockCounter;
    [HideInInspector] public Vector3 impactDirTarget;
    [HideInInspector] public Vector3 impactDirCur;

    //
    [HideInInspector] public bool inKick;
    [HideInInspector] public int kickDur;
    [HideInInspector] public int kickCounter;
    [HideInInspector] public int canKickDur;
    [HideInInspector] public int canKickCounter;
    [HideInInspector] public bool kickHasLanded;

    //
    [HideInInspector] public bool freeze;
    [HideInInspector] public int freezeDur;
    [HideInInspector] public int freezeCounter;

    //
    [HideInInspector] public Hittable myHittableScript;
    [HideInInspector] public bool dead;
    [HideInInspector] public int hpRegenRate;
    [HideInInspector] public int hpRegenCounter;

    //
    [Header("layerMasks")]
    public LayerMask collideLayerMask;

    //
    [HideInInspector] public AudioSource myGeneralAudioSource;
    [HideInInspector] public AudioSource myCombatAudioSource;
    [HideInInspector] public AudioSource myStatusAudioSource;
    [HideInInspector] public AudioSource myFootstepAudioSource;
    [HideInInspector] public AudioSource myFlyAudioSource;
    [HideInInspector] public AudioSource myDigAudioSource;
    [HideInInspector] public float pitchAdd;

    //
    void Awake() {
        charactersLeading = new List<CharacterMotor>();
    }

    //
    void Start() {
        //
        respawned = false;

        // dig attack
        inDigAttack = false;
        digAttackHasLanded = false;
        digAttackWaitDurMin = 240;
        digAttackWaitDurMax = 480;
        digAttackWaitDur = Mathf.RoundToInt(Random.Range(digAttackWaitDurMin, digAttackWaitDurMax));
        digAttackWaitCounter = 0;
        if (digParticlesTransform != null) {
            digParticlesObject = digParticlesTransform.gameObject;
        }
        if (digParticlesOrbTransform != null) {
            digParticlesOrbSclOriginal = digParticlesOrbTransform.localScale;
            digParticlesOrbSclTarget = digParticlesOrbSclOriginal;
            digParticlesOrbSclCur = digParticlesOrbSclTarget;
            digParticlesOrbObject = digParticlesOrbTransform.gameObject;
        }

        //
        waspStingWaitDurMin = 180;
        waspStingWaitDurMax = 300;
        waspStingWaitDur = Mathf.RoundToInt(Random.Range(waspStingWaitDurMin, waspStingWaitDurMax));
        waspStingWaitCounter = 0;

        //
        if (notActiveAttackLeaderFollow != null) {
            notActiveAttackLeaderFollow.charactersLeading.Add(this);
        }

        //
        myTransform = transform;
        myGameObject = gameObject;
        self = this.GetComponent<CharacterMotor>();

        //
        myWeapons = new List<WeaponData>();

        //
        rotateTarget = myTransform.Find("rotateTarget");

        //
        if (myTransform != null) {
            jointContainer = myTransform.Find("jointContainer");
            if (jointContainer != null) {
                jointContainerObject = jointContainer.gameObject;
                jointMotors = new List<CustomJointMotor>();
                inputJointMotors = new List<CustomJointMotor>();
                rotateJointMotors = new List<CustomJointMotor>();
                hipJointMotors = new List<CustomJointMotor>();
                shoulderJointMotors = new List<CustomJointMotor>();
                footJointMotors = new List<CustomJointMotor>();
                kneeJointMotors = new List<CustomJointMotor>();
                handJointMotors = new List<CustomJointMotor>();
                elbowJointMotors = new List<CustomJointMotor>();
                pelvisJointMotors = new List<CustomJointMotor>();
                spineJointMotors = new List<CustomJointMotor>();
                footHeight = new List<float>();
                footForceTarget = new List<Vector3>();
                footForceCur = new List<Vector3>();
                footTipTransforms = new List<Transform>();
                handConnectedAnchorOriginal = new List<Vector3>();
                kneeConnectedAnchorOriginal = new List<Vector3>();
                kneeAnchorOriginal = new List<Vector3>();
                hipConnectedAnchorOriginal = new List<Vector3>();
                hipAnchorOriginal = new List<Vector3>();
                elbowConnectedAnchorOriginal = new List<Vector3>();
                elbowConfigurableJointBackup = new List<ConfigurableJoint>();
                handConfigurableJointBackup = new List<ConfigurableJointData>();
                kneeHingeJointBackup = new List<HingeJointData>();
                putFootOnGround = new List<bool>();
                footCharacterControllers = new List<CharacterController>();

                //
                foreach (Transform childJointTransform in jointContainer) {
                    if (childJointTransform != null) {
                        if (childJointTransform.GetComponent<CustomJointMotor>() != null) {
                            CustomJointMotor childJointMotor = childJointTransform.GetComponent<CustomJointMotor>();
                            childJointMotor.applyInputForce = false;
                            childJointMotor.myCharacterMotor = this;
                            jointMotors.Add(childJointMotor);

                            //
                            if (childJointTransform.name.Contains("pelvis")) {
                                inputJointMotors.Add(childJointMotor);
                                rotateJointMotors.Add(childJointMotor);
                                childJointMotor.GetComponent<Rigidbody>().maxAngularVelocity = 10f;
                                pelvisJointMotors.Add(childJointMotor);
                            }
                            if (childJointTransform.name.Contains("spine")) {
                                spineJointMotors.Add(childJointMotor);
                            }
                            if (childJointTransform.name.Contains("Hip")) {
                                hipJointMotors.Add(childJointMotor);
                                HingeJoint hip = childJointTransform.GetComponent<HingeJoint>();
                                hipConnectedAnchorOriginal.Add(hip.connectedAnchor);
                                hipAnchorOriginal.Add(hip.anchor);
                            }
                            if (childJointTransform.name.Contains("Shoulder")) {
                                shoulderJointMotors.Add(childJointMotor);
                            }
                            if (childJointTransform.name.Contains("Knee")) {
                                kneeJointMotors.Add(childJointMotor);
                                HingeJoint k = childJointTransform.GetComponent<HingeJoint>();
                                HingeJointData kData = new HingeJointData();
                                kData.connectedBody = k.connectedBody;
                                kData.anchor = k.anchor;
                                kData.axis = k.axis;
                                kData.autoConfigureConnectedAnchor = k.autoConfigureConnectedAnchor;
                                kData.connectedAnchor = k.connectedAnchor;
                                kData.useSpring = k.useSpring;
                                kData.jointSpring = k.spring;
                                kData.enablePreprocessing = k.enablePreprocessing;
                                kneeHingeJointBackup.Add(kData);
                                kneeConnectedAnchorOriginal.Add(k.connectedAnchor);
                                kneeAnchorOriginal.Add(k.anchor);
                            }
                            if (childJointTransform.name.Contains("Elbow")) {
                                elbowJointMotors.Add(childJointMotor);
                                ConfigurableJoint conf = childJointTransform.GetComponent<ConfigurableJoint>();
                                elbowConnectedAnchorOriginal.Add(conf.connectedAnchor);
                            }
                            if (childJointTransform.name.Contains("Foot")) {
                                footJointMotors.Add(childJointMotor);
                                footHeight.Add(childJointTransform.position.y);
                                footTipTransforms.Add(childJointTransform.Find("tip"));
                                footCharacterControllers.Add(childJointTransform.GetComponent<CharacterController>());
                                putFootOnGround.Add(false);
                            }
                            if (childJointTransform.name.Contains("Hand")) {
                                ConfigurableJoint conf = childJointTransform.GetComponent<ConfigurableJoint>();
                                handJointMotors.Add(childJointMotor);
                                ConfigurableJointData confData = new ConfigurableJointData();
                                confData.connectedBody = conf.connectedBody;
                                confData.anchor = conf.anchor;
                                confData.axis = conf.axis;
                                confData.autoConfigureConnectedAnchor = conf.autoConfigureConnectedAnchor;
                                confData.connectedAnchor = conf.connectedAnchor;
                                confData.secondaryAxis = conf.secondaryAxis;
                                confData.angularXMotion = conf.angularXMotion;
                                confData.angularYMotion = conf.angularYMotion;
                                confData.angularZMotion = conf.angularZMotion;
                                confData.xDrive = conf.xDrive;
                                confData.yDrive = conf.yDrive;
                                confData.zDrive = conf.zDrive;
                                confData.angularXDrive = conf.angularXDrive;
                                confData.enablePreprocessing = conf.enablePreprocessing;
                                handConfigurableJointBackup.Add(confData);
                                handConnectedAnchorOriginal.Add(conf.connectedAnchor);
                            }

                            //
                            footForceTarget.Add(Vector3.zero);
                            footForceCur.Add(Vector3.zero);
                        }
                    }
                }
            }
        }

        //
        GameObject[] bodyPrefabsCur = PrefabManager.instance.bodyPrefabs;
        GameObject[] headPrefabsCur = PrefabManager.instance.headPrefabs;
        if (playerControlled ||
            isPlayer) {
            bodyIndex = SetupManager.instance.playerGraphicsIndex;
            headIndex = SetupManager.instance.playerGraphicsIndex;
            bodyPrefabsCur = PrefabManager.instance.playerBodyPrefabs;
            headPrefabsCur = PrefabManager.instance.playerHeadPrefabs;
        }

        //
        if (isFriendly && GameManager.instance.woundedBugCharacter == this) {
            bodyIndex = SetupManager.instance.playerGraphicsIndexPrevious;
            headIndex = SetupManager.instance.playerGraphicsIndexPrevious;
            bodyPrefabsCur = PrefabManager.instance.playerBodyPrefabs;
            headPrefabsCur = PrefabManager.instance.playerHeadPrefabs;
        }

        //
        if (isBrother) {
            bodyIndex = SetupManager.instance.playerGraphicsIndex;
            headIndex = SetupManager.instance.playerGraphicsIndex;
            bodyPrefabsCur = PrefabManager.instance.brotherBodyPrefabs;
            headPrefabsCur = PrefabManager.instance.brotherHeadPrefabs;
        }

        // visuals
        bodyGameObject = PrefabManager.instance.SpawnPrefabAsGameObject(bodyPrefabsCur[bodyIndex], myTransform.position, Quaternion.identity, 0.15f);
        bodyTransform = bodyGameObject.transform;

        //
        if (myCharacterType == CharacterType.Wasp) {
            waspStingTransform = bodyTransform.Find("base").Find("stingPivot");
            waspStingLocalRotOriginal = waspStingTransform.localRotation;
            waspStingLocalRotTarget = waspStingLocalRotOriginal;
            waspStingLocalRotCur = waspStingLocalRotTarget;
        }

        //
        float headScaleCur = 0.1375f;
        if (isBrother) {
            headScaleCur = 0.1f;
        }

        //
        headGameObject = PrefabManager.instance.SpawnPrefabAsGameObject(headPrefabsCur[headIndex], myTransform.position, Quaternion.identity, headScaleCur);
        headTransform = headGameObject.transform;
        if (headTransform.GetComponent<HeadScript>() != null) {
            HeadScript headScriptCur = headTransform.GetComponent<HeadScript>();
            if (headScriptCur != null) {
                headScriptCur.myCharacter = this;
            }
        }

        //
        GameObject statusMarkerGoCur = PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.statusMarkerPrefabs[0], Vector3.zero, Quaternion.identity, 1f);
        myStatusMarker = statusMarkerGoCur.GetComponent<StatusMarker>();
        myStatusMarker.characterFollow = this;

        //
        alerted = false;
        alertedDur = 45;
        alertedCounter = 0;

        // flying
        stopFlyDur = 180;
        stopFlyCounter = stopFlyDur;


        // frog
        frogJumpWaitDurMin = 120;
        frogJumpWaitDurMax = 240;
        if (isDarkFrog) {
            frogJumpWaitDurMin = 180;
            frogJumpWaitDurMax = 300;
        }
        frogJumpWaitDur = Mathf.RoundToInt(Random.Range(frogJumpWaitDurMin, frogJumpWaitDurMax));
        frogJumpWaitCounter = frogJumpWaitDur;

        // roam
        roamWaitDurMin = 90;
        roamWaitDurMax = 300;
        roamWaitDur = Mathf.RoundToInt(Random.Range(roamWaitDurMin, roamWaitDurMax));
        roamWaitCounter = 0;
        roamPosOriginal = inputJointMotors[0].transform.position;
        roamPosTarget = roamPosOriginal;

        //
        if (swordTransform != null) {
            Transform trailTransformCur = swordTransform.Find("content").Find("rotatePart").Find("trail");
            if (trailTransformCur != null) {
                meleeWeaponTrailScript = trailTransformCur.GetComponent<MeleeWeaponTrail>();
                if (meleeWeaponTrailScript != null) {
                    meleeWeaponTrailScript.myCharacterMotor = this;
                }
            }
        }

        // wings
        if (bodyTransform != null) {
            Transform wingContainerCur = bodyTransform.Find("wingContainer");
            if (wingContainerCur != null) {
                wingTransforms = new List<Transform>();
                wingRotOriginal = new List<Quaternion>();
                wingRotTarget = new List<Quaternion>();
                wingRotCur = new List<Quaternion>();
                wingMeshRenderers = new List<MeshRenderer>();
                foreach (Transform wingTransformCur in wingContainerCur) {
                    if (wingTransformCur != null) {
                        wingTransforms.Add(wingTransformCur);
                        wingRotOriginal.Add(wingTransformCur.localRotation);
                        wingRotTarget.Add(wingTransformCur.localRotation);
                        wingRotCur.Add(wingTransformCur.localRotation);
                        wingMeshRenderers.Add(wingTransformCur.GetComponent<MeshRenderer>());
                    }
                }
            }
        }

        // antennas
        if (headTransform != null) {
            Transform antennaContainerCur = headTransform.Find("base").Find("face").Find("antennaContainer");
            if (antennaContainerCur != null) {
                antennaScripts = new List<AntennaScript>();
                foreach (Transform antennaTransformCur in antennaContainerCur) {
                    if (antennaTransformCur != null) {
                        if (antennaTransformCur.name.Contains("antenna")) {
                            AntennaScript antennaScriptCur = antennaTransformCur.GetComponent<AntennaScript>();
                            antennaScriptCur.myCharacterMotor = this;
                            antennaScripts.Add(antennaScriptCur);
                        }
                    }
                }
            }
        }

        //
        inputGiven = false;
        moving = false;
        legTurn = 0;
        dead = false;

        //
        weaponDrawn = noWeapon == false;
        hostile = false;
        if (hideSword) {
            weaponDrawn = false;
        }

        //
        if (meleeWeaponTrailScript != null) {
            meleeWeaponTrailScript.Emit = false;
        }

        //
        hipPosOnDodge = new List<Vector3>();
        for (int i = 0; i < hipJointMotors.Count; i++) {
            hipPosOnDodge.Add(hipJointMotors[i].transform.position);
        }

        //
        inDodge = false;
        dodgeDur = 0;
        dodgeCounter = dodgeDur;

        //
        inClash = false;
        clashDur = 90;
        clashCounter = clashDur;

        //
        inParry = false;
        parryForceTarget = 0f;
        parryForceCur = parryForceTarget;

        //
        canBlock = true;
        canBlockDur = 90;
        canBlockCounter = canBlockDur;
        blocking = false;
        blockDur = 60;
        blockCounter = blockDur;

        //
        inAttack = false;
        tryToAttack = false;
        attackHasLanded = false;
        attackDurBase = 22;
        attackDur = attackDurBase;
        attackCounter = attackDurBase;
        swingFacTarget = 0f;
        swingFacCur = 0f;
        attackDirHorInt = 0;
        attackStopDur = 4;
        attackStopCounter = attackStopDur;

        //
        waitAfterAttackDurMin = 40;
        waitAfterAttackDurMax = 90;

        // extra
        switch (myCharacterType) {
            case CharacterType.Generic:
                waitAfterAttackDurMin = 40;
                waitAfterAttackDurMax = 90;
                blockDur = 30;
                canBlockDur = 60;
                break;
            case CharacterType.GenericFast:
                waitAfterAttackDurMin = 20;
                waitAfterAttackDurMax = 40;
                blockDur = 60;
                canBlockDur = 90;
                break;
            case CharacterType.GenericWeak:
                waitAfterAttackDurMin = 60;
                waitAfterAttackDurMax = 120;
                blockDur = 60;
                canBlockDur = 90;
                break;
            case CharacterType.Fly:
                waitAfterAttackDurMin = 60;
                waitAfterAttackDurMax = 100;
                blockDur = 60;
                canBlockDur = 90;
                break;
            case CharacterType.Frog:
                if (!isDarkFrog) {
                    waitAfterAttackDurMin = 50;
                    waitAfterAttackDurMax = 80;
                    blockDur = 40;
                    canBlockDur = 90;
                }
                else {
                    waitAfterAttackDurMin = 30;
                    waitAfterAttackDurMax = 50;
                    blockDur = 30;
                    canBlockDur = 45;
                }
                break;
            case CharacterType.Ant:
                waitAfterAttackDurMin = 50;
                waitAfterAttackDurMax = 70;
                blockDur = 45;
                canBlockDur = 60;
                break;
            case CharacterType.Wasp:
                waitAfterAttackDurMin = 35;
                waitAfterAttackDurMax = 60;
                blockDur = 45;
                canBlockDur = 45;
                break;
            case CharacterType.HourglassBeetle:
                waitAfterAttackDurMin = 40;
                waitAfterAttackDurMax = 60;
                blockDur = 30;
                canBlockDur = 45;
                break;
        }

        // personal
        waitAfterAttackDur = Mathf.RoundToInt(Random.Range(waitAfterAttackDurMin, waitAfterAttackDurMax));
        waitAfterAttackCounter = 0;

        //
        inKick = false;
        kickDur = 12;
        kickCounter = kickDur;
        canKickDur = 32;
        canKickCounter = canKickDur;
        kickHasLanded = false;

        //
        canFollow = false;
        freeze = false;
        freezeDur = 10;
        freezeCounter = freezeDur;

        //
        Hittable hittableScriptCur = gameObject.AddComponent<Hittable>();
        hittableScriptCur.myHittableType = Hittable.HittableType.Character;
        hittableScriptCur.myCharacterMotor = this;
        myHittableScript = hittableScriptCur;
        int hpCur = GameManager.instance.playerHealthMaxCur;
        if (!playerControlled) {
            switch (myCharacterType) {
                case CharacterType.Generic:
                    hpCur = 12;
                    break;
                case CharacterType.GenericFast:
                    hpCur = 12;
                    break;
                case CharacterType.GenericWeak:
                    hpCur = 9;
                    break;
                case CharacterType.Fly:
                    hpCur = 18;
                    break;
                case CharacterType.Frog:
                    hpCur = isDarkFrog ? 42 : 32;
                    break;
                case CharacterType.Ant:
                    hpCur = 12;
                    break;
                case CharacterType.Wasp:
                    hpCur = 38;
                    break;
                case CharacterType.HourglassBeetle:
                    hpCur = 44;
                    break;
            }
        }
        myHittableScript.hpMax = hpCur;
        myHittableScript.hpCur = myHittableScript.hpMax;
        myHittableScript.Store();

        // health regen
        hpRegenRate = 45;
        hpRegenCounter = 0;

        //
        if (hasTongue) {
            GameObject tongueGoCur = new GameObject("tongueTubeO");
            tongueGoCur.transform.position = Vector3.zero;
            TubeRenderer tubeRendererCur = tongueGoCur.AddComponent<TubeRenderer>();
            tubeRendererCur.material = tongueMat;
            tubeRendererCur.radius = tongueBaseTransform.localScale.x;
            tubeRendererCur.crossSegments = 6;
            tubeRendererCur.receiveShadows = false;
            tubeRendererCur.castShadows = true;
            myTongueTubeRenderer = tubeRendererCur;
            if (tongueTipTransform != null) {
                tongueTipTransform.parent = null;
                tongueTipScaleOriginal = tongueTipTransform.localScale.x;
            }
            if (tongueBaseTransform != null) {
                tongueBaseObject = tongueBaseTransform.gameObject;
            }
            if (tongueTipTransform != null) {
                tongueTipObject = tongueTipTransform.gameObject;
            }
        }

        //
        myGeneralAudioSource = AudioManager.instance.CreateAudioSource(true, false, false, inputJointMotors[0].myTransform, 4f, 10f);
        myGeneralAudioSource.enabled = false;
        myCombatAudioSource = AudioManager.instance.CreateAudioSource(true, false, false, inputJointMotors[0].myTransform, 4f, 10f);
        myCombatAudioSource.enabled = false;
        myStatusAudioSource = AudioManager.instance.CreateAudioSource(true, false, false, inputJointMotors[0].myTransform, 4f, 10f);
        myStatusAudioSource.enabled = false;
        myFootstepAudioSource = AudioManager.instance.CreateAudioSource(true, false, false, inputJointMotors[0].myTransform, 4f, 6f);
        myFootstepAudioSource.enabled = false;

        //
        if (isFlying) {
            myFlyAudioSource = AudioManager.instance.CreateAudioSource(false, true, true, inputJointMotors[0].myTransform, 12f, 30f);
            myFlyAudioSource.clip = AudioManager.instance.flyLoopClips0[0];
            myFlyAudioSource.pitch = myCharacterType == CharacterType.Wasp ? 1.4f : 0.625f;
            myFlyAudioSource.Play();
            myFlyAudioSource.enabled = false;
        }

        //
        if (isDigging) {
            myDigAudioSource = AudioManager.instance.CreateAudioSource(false, true, true, inputJointMotors[0].myTransform, 12f, 30f);
            myDigAudioSource.clip = AudioManager.instance.digLoopClips0[0];
            myDigAudioSource.pitch = 0.75f;
            myDigAudioSource.Play();
            myDigAudioSource.enabled = false;
        }

        // pitch
        switch (myCharacterType) {
            default:
                pitchAdd = 0f;
                break;
            case CharacterType.GenericFast:
                pitchAdd = 0.125f;
                break;
            case CharacterType.GenericWeak:
                pitchAdd = 0.325f;
                break;
            case CharacterType.Fly:
                pitchAdd = 0.325f;
                break;
            case CharacterType.Frog:
                pitchAdd = -0.175f;
                break;
            case CharacterType.HeavyBug:
                pitchAdd = -0.2f;
                break;
            case CharacterType.OldBug:
                pitchAdd = -0.1f;
                break;
            case CharacterType.Ant:
                pitchAdd = 0.25f;
                break;
            case CharacterType.Wasp:
                pitchAdd = -0.25f;
                break;
            case CharacterType.HourglassBeetle:
                pitchAdd = -0.375f;
                break;
        }

        //
        if (playerControlled) {
            // The side opposite the edge last left by: Left/Right and Front/Back are pairs in the enum.
            EnterArea(GameManager.instance.curPlayerArea, (GameManager.AreaEnterType)((int)GameManager.instance.curPlayerAreaEnterType ^ 1));
            isActive = true;
        }

        //
        if (isOutro) {
            GameObject smallTeaCupGoCur = PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.smallTeaCupPrefabs[0], Vector3.zero, Quaternion.identity, 0.1f);
            smallTeaCupTransform = smallTeaCupGoCur.transform;
            smallTeaCupTransform.parent = jointContainer;
        }

        //
        if (playerControlled) {
            if (SetupManager.instance.loadedSaveFile) {
                if (ProgressManager.instance.curLoadedData.playerWeaponsUniqueID != null &&
                    ProgressManager.instance.curLoadedData.playerWeaponsUniqueID.Count > 0) {
                    for (int i = 0; i < ProgressManager.instance.curLoadedData.playerWeaponsUniqueID.Count; i++) {
                        WeaponData wData = new WeaponData();
                        wData.uniqueID = ProgressManager.instance.curLoadedData.playerWeaponsUniqueID[i];
                        wData.nameString = ProgressManager.instance.curLoadedData.playerWeaponsNameString[i];
                        wData.level = ProgressManager.instance.curLoadedData.playerWeaponsLevelString[i];
                        wData.damage = ProgressManager.instance.curLoadedData.playerWeaponsDamageString[i];
                        wData.speed = ProgressManager.instance.curLoadedData.playerWeaponsSpeedString[i];
                        wData.durability = ProgressManager.instance.curLoadedData.playerWeaponsDurabilityString[i];
                        wData.myWeaponType = (WeaponData.WeaponType)ProgressManager.instance.curLoadedData.playerWeaponsTypeIndex[i];
                        wData.myWeaponClass = (WeaponData.WeaponClass)ProgressManager.instance.curLoadedData.playerWeaponsClassIndex[i];
                        myWeapons.Add(wData);
                    }
                    weaponEquippedIndex = ProgressManager.instance.curLoadedData.playerWeaponEquippedIndex;
                    SpawnWeapon(myWeapons[weaponEquippedIndex]);
                }
            }
        }

        //
        if (GameManager.instance != null) {
            GameManager.instance.StoreCharacter(this);
            if (!playerControlled) {
                Store();
            }
        }

        // 
        bool spawnWeaponDo = true;
        if (SetupManager.instance.loadedSaveFile) {
            if (SetupManager.instance.enemyDefeatedIndex != null &&
                SetupManager.instance.enemyDefeatedIndex.Count > 0) {
                if (SetupManager.instance.enemyDefeatedIndex.Contains(myIndex)) {
                    if (myCharacterType != CharacterType.GenericWeak) { // generic weak are unique in a way
                        spawnWeaponDo = false;
                    }
                }
            }
        }

        //
        if (!noWeapon & spawnWeaponDo) {
            swordGameObject = PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.swordPrefabs[swordIndex], myTransform.position, Quaternion.identity, 0.0775f);
            swordTransform = swordGameObject.transform;
            swordWeaponScript = swordTransform.GetComponent<WeaponScript>();
            swordWeaponScript.myAreaScript = myAreaScript;
            if (overrideWeaponData) {
                swordWeaponScript.myWeaponData.level = overrideLevel;
                swordWeaponScript.myWeaponData.damage = overrideDamage;
                swordWeaponScript.myWeaponData.speed = overrideSpeed;
                swordWeaponScript.myWeaponData.durability = overrideDurability;
                swordWeaponScript.myWeaponData.improveIndex = overrideImproveIndex;
                swordWeaponScript.myWeaponData.nameString = overrideNameString;
                swordWeaponScript.myWeaponData.myWeaponType = overrideWeaponType;
                swordWeaponScript.myWeaponData.myWeaponClass = overrideWeaponClass;
                swordWeaponScript.level = overrideLevel;
                swordWeaponScript.damage = overrideDamage;
                swordWeaponScript.speed = overrideSpeed;
                swordWeaponScript.durability = overrideDurability;
                swordWeaponScript.improveIndex = overrideImproveIndex;
                swordWeaponScript.nameString = overrideNameString;
                swordWeaponScript.myWeaponType = overrideWeaponType;
                swordWeaponScript.myWeaponClass = overrideWeaponClass;
                swordWeaponScript.Init(true, playerControlled);
            }
            swordWeaponScript.Equipped(ref self, false, true);
            swordMeshCollider = swordGameObject.GetComponent<MeshCollider>();
            swordRigidbody = swordGameObject.GetComponent<Rigidbody>();
        }

        //
        ragdollOnStartInitiated = false;
    }
    void RagdollOnStart() {
        Vector3 forceCur = Vector3.zero;
        Vector3 torqueCur = Vector3.zero;
        SetDead(null, false, false, forceCur, torqueCur, false);
    }
    public void SpawnWeapon(WeaponData _weaponData) {

        //
        if (swordGameObject != null) {
            Destroy(swordGameObject);
        }

        //
        Vector3 position = handJointMotors[0].myTransform != null ? handJointMotors[0].myTransform.position : handJointMotors[0].transform.position;
        Quaternion rotation = swordRotPrev;
        swordGameObject = PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.swordPrefabs[0], position, rotation, 0.0775f);
        swordTransform = swordGameObject.transform;
        swordWeaponScript = swordTransform.GetComponent<WeaponScript>();
        swordWeaponScript.myOwner = this;
        swordWeaponScript.level = _weaponData.level;
        swordWeaponScript.damage = _weaponData.damage;
        swordWeaponScript.speed = _weaponData.speed;
        swordWeaponScript.durability = _weaponData.durability;
        swordWeaponScript.expNeeded = _weaponData.expNeeded;
        swordWeaponScript.expCur = _weaponData.expCur;
        swordWeaponScript.myWeaponType = _weaponData.myWeaponType;
        swordWeaponScript.myWeaponClass = _weaponData.myWeaponClass;
        swordWeaponScript.uniqueID = _weaponData.uniqueID;
        swordWeaponScript.improveIndex = _weaponData.improveIndex;
        swordWeaponScript.nameString = _weaponData.nameString;
        swordWeaponScript.Init(false, playerControlled);
        swordMeshCollider = swordGameObject.GetComponent<MeshCollider>();
        swordRigidbody = swordGameObject.GetComponent<Rigidbody>();
        if (swordTransform != null) {
            if (meleeWeaponTrailScript != null) {
                meleeWeaponTrailScript.Clear();
            }
            Transform trailTransformCur = swordTransform.Find("content").Find("rotatePart").Find("trail");
            if (trailTransformCur != null) {
                meleeWeaponTrailScript = trailTransformCur.GetComponent<MeleeWeaponTrail>();
                if (meleeWeaponTrailScript != null) {
                    meleeWeaponTrailScript.myCharacterMotor = this;
                }
            }
        }

        //
        if (meleeWeaponTrailScript != null) {
            meleeWeaponTrailScript.Emit = false;
        }

        //
        attackCounter = 60;

        //
        weaponDrawn = true;
    }
    void Update() {

        // focus
        if (focusCharacter != null) {
            if (focusCharacter.dead ||
                dead ||
                !isActive) {
                ResetCombatTarget();
            }
        }

        //
        if (myGeneralAudioSource != null) {
            myGeneralAudioSource.enabled = isActive;
        }
        if (myCombatAudioSource != null) {
            myCombatAudioSource.enabled = isActive;
        }
        if (myFootstepAudioSource != null) {
            myFootstepAudioSource.enabled = isActive;
        }
        if (myStatusAudioSource != null) {
            myStatusAudioSource.enabled = isActive;
        }
        if (myFlyAudioSource != null) {
            myFlyAudioSource.enabled = isActive;
        }
        if (myDigAudioSource != null) {
            myDigAudioSource.enabled = isActive;
        }

        // debug
        if (isActive) {

            //
            if (!playerControlled &&
                !GameManager.instance.disabledDebug) {
                if (Input.GetKeyDown(KeyCode.L)) {
                    SetDead(GameManager.instance.playerCharacter, true, false, Vector3.zero, Vector3.zero, false);
                }
            }

            //
            if (isFlying) {
                float targetVol = !dead && inDodge ? 0.0275f : 0f;
                if (GameManager.instance.inMenu) {
                    targetVol = 0f;
                }
                if (myFlyAudioSource != null) {
                    myFlyAudioSource.volume = Mathf.Lerp(myFlyAudioSource.volume, targetVol, 5f * Time.deltaTime);
                }
            }

            //
            if (isDigging) {
                float targetVol = !dead && inDigAttack ? 0.2f : 0f;
                if (GameManager.instance.inMenu) {
                    targetVol = 0f;
                }
                if (myDigAudioSource != null) {
                    myDigAudioSource.volume = Mathf.Lerp(myDigAudioSource.volume, targetVol, 5f * Time.deltaTime);
                    if (!inDigAttack) {
                        myDigAudioSource.volume = 0f;
                    }
                }
            }
        }

        // particles
        if (myCharacterType == CharacterType.HourglassBeetle && !isActive) {
            if (digParticlesObject != null) {
                digParticlesObject.SetActive(false);
            }
            if (digParticlesOrbObject != null) {
                digParticlesOrbObject.SetActive(false);
            }
        }

        //
        if (playerControlled) {
            if (meleeWeaponTrailScript != null) {
                meleeWeaponTrailScript.Emit = false;
            }
        }

        //
        if (footJointMotors != null && footJointMotors.Count > 0) {
            for (int i = 0; i < footJointMotors.Count; i++) {
                CharacterController cc = footJointMotors[i].myCharacterController;
                if (cc != null) {
                    cc.enabled = isActive;
                }
            }
        }

        //
        if (!isActive &&
            dead) {
            if (doRespawn &&
                !respawned) {
                Respawn();
                respawned = true;
            }
        }

        //
        if (hasTongue &&
            myCharacterType == CharacterType.Frog) {
            if (tongueBaseTransform != null) {
                if (tongueBaseObject != null) {
                    tongueBaseObject.SetActive(isActive);
                }
            }
            if (tongueTipTransform != null) {
                if (tongueTipObject != null) {
                    tongueTipObject.SetActive(isActive);
                }
            }
        }

        //
        if (ragdollOnStart &&
            !ragdollOnStartInitiated &&
            GameManager.instance != null &&
            GameManager.instance.curPlayerArea == myAreaScript) {
            Invoke("RagdollOnStart", 0.01f);
            ragdollOnStartInitiated = true;
        }

        //
        if (isFriendly) {
            if (dead) {
                spineJointMotors[0].myHingeJoint.connectedAnchor = new Vector3(0f, spineHeight, 0f);
            }
        }

        // temp kill
        if (!GameManager.instance.disabledDebug &&
            playerControlled) {
            if (Input.GetKeyDown(KeyCode.U)) {
                SetDead(GameManager.instance.playerCharacter, true, false, Vector3.zero, Vector3.zero, false);
            }
        }

        //
        if (GameManager.instance.inMenu ||
            GameManager.instance.inPopup) {
            Freeze(1);
        }

        // enemy active
        if (!playerControlled) {
            isActive = false;
            if (GameManager.instance.curPlayerArea == myAreaScript) {
                isActive = true;
            }
            if (isDisabled) {
                isActive = false;
            }
            if (isGinsengAmbush) {
                if (!GameManager.instance.playerGrabbedGinseng) {
                    isActive = false;
                }
            }
            if (isOutro) {
                isActive = GameManager.instance.playerInOutro;
            }

            //
            if (jointContainerObject != null) {
                jointContainerObject.SetActive(isActive);
            }

            //
            if (headGameObject != null) {
                headGameObject.SetActive(isActive);
            }

            //
            if (bodyGameObject != null) {
                bodyGameObject.SetActive(isActive);
            }

            //
            if (swordGameObject != null) {
                swordGameObject.SetActive(isActive);
            }

            // HourglassBeetle weirdness
            if (isActive && myCharacterType == CharacterType.HourglassBeetle) {
                bool activeCur = inDigAttack == false;
                if (swordGameObject != null) {
                    swordGameObject.SetActive(activeCur);
                }
                if (bodyGameObject != null) {
                    bodyGameObject.SetActive(activeCur);
                }
                if (headGameObject != null) {
                    headGameObject.SetActive(activeCur);
                }
            }
        }

        //
        if (beingPinned) {
            if (pinToTransformCounter < pinToTransformDur) {
                pinToTransformCounter++;
            }
            else {
                beingPinned = false;
            }
        }

        //
        if (!GameManager.instance.inMenu &&
            !GameManager.instance.inPopup) {
            if (!GameManager.instance.playerUnderAttack &&
                myHittableScript != null) {
                if (myHittableScript.hpCur < myHittableScript.hpMax) {
                    if (hpRegenCounter < hpRegenRate) {
                        hpRegenCounter++;
                    }
                    else {
                        hpRegenCounter = 0;
                        myHittableScript.hpCur += 1;
                    }
                }
            }
            else {
                hpRegenCounter = 0;
            }
        }

        // toggle target
        if (playerControlled) {
            if (PlayerInput.instance.toggleTargetPressed) {
                if (focusTransform == null) {
                    CharacterMotor closestCharacter = GetClosestCharacter(8f);
                    if (closestCharacter != null) {
                        SetCombatTarget(closestCharacter);
                        AudioManager.instance.PlaySound(GameManager.instance.globalAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.blockImpactClips0), 0.8f, 1.2f, 0.0875f, 0.1f);
                    }
                }
                else {
                    ResetCombatTarget();
                }
            }
        }

        // main update
        if (!freeze && isActive && !GameManager.instance.inMenu && !GameManager.instance.inPopup) {

            // leaf currency
            if (playerControlled) {
                if (GameManager.instance.leafCurrencies != null &&
                    GameManager.instance.leafCurrencies.Count > 0) {
                    for (int i = 0; i < GameManager.instance.leafCurrencies.Count; i++) {
                        LeafCurrency leafCurrencyCur = GameManager.instance.leafCurrencies[i];
                        if (leafCurrencyCur != null) {
                            if (leafCurrencyCur.isActive) {
                                if (leafCurrencyCur.canBeGrabbedCounter >= leafCurrencyCur.canBeGrabbedDur) {
                                    Vector3 leafCurrencyPos = leafCurrencyCur.myTransform.position;
                                    Vector3 playerCharacterSpine = GameManager.instance.playerCharacter.inputJointMotors[0].myTransform.position;
                                    playerCharacterSpine.y = leafCurrencyPos.y;
                                    float dist = 0.675f;
                                    if (Vector3.Distance(leafCurrencyPos, playerCharacterSpine) <= dist) {
                                        leafCurrencyCur.Grab();
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // healthupgrade
            if (playerControlled) {
                if (GameManager.instance.healthUpgrades != null &&
                    GameManager.instance.healthUpgrades.Count > 0) {
                    for (int i = 0; i < GameManager.instance.healthUpgrades.Count; i++) {
                        HealthUpgrade healthUpgradeCur = GameManager.instance.healthUpgrades[i];
                        if (healthUpgradeCur != null) {
                            if (healthUpgradeCur.isActive) {
                                if (healthUpgradeCur.canBeGrabbedCounter >= healthUpgradeCur.canBeGrabbedDur) {
                                    Vector3 healthUpgradePos = healthUpgradeCur.myTransform.position;
                                    Vector3 playerCharacterSpine = GameManager.instance.playerCharacter.inputJointMotors[0].myTransform.position;
                                    playerCharacterSpine.y = healthUpgradePos.y;
                                    float dist = 0.675f;
                                    if (Vector3.Distance(healthUpgradePos, playerCharacterSpine) <= dist) {
                                        healthUpgradeCur.Grab();
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // ginseng
            if (playerControlled) {
                if (GameManager.instance.ginsengScripts != null &&
                    GameManager.instance.ginsengScripts.Count > 0) {
                    for (int i = 0; i < GameManager.instance.ginsengScripts.Count; i++) {
                        GinsengScript ginsengScriptCur = GameManager.instance.ginsengScripts[i];
                        if (ginsengScriptCur != null) {
                            if (ginsengScriptCur.isActive) {
                                if (ginsengScriptCur.canBeGrabbedCounter >= ginsengScriptCur.canBeGrabbedDur) {
                                    Vector3 ginsengPos = ginsengScriptCur.myTransform.position;
                                    Vector3 playerCharacterSpine = GameManager.instance.playerCharacter.inputJointMotors[0].myTransform.position;
                                    playerCharacterSpine.y = ginsengPos.y;
                                    float dist = 0.675f;
                                    if (Vector3.Distance(ginsengPos, playerCharacterSpine) <= dist) {
                                        ginsengScriptCur.Grab();
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //
            if (myCharacterType == CharacterType.Frog) {
                if (tongueStickCounter < tongueStickDur) {
                    tongueStickCounter++;
                    Vector3 from = tongueStickCharacter.inputJointMotors[0].myTransform.position;
                    Vector3 to = inputJointMotors[0].myTransform.position;
                    from.y = 0f;
                    to.y = 0f;
                    Vector3 dir = (to - from).normalized;
                    float forceAmount = 1f;
                    tongueStickCharacter.ApplyExternalForce(dir, forceAmount);
                }
            }

            //
            impactDirTarget = Vector3.Lerp(impactDirTarget, Vector3.zero, 5f * Time.deltaTime);
            impactDirCur = Vector3.Lerp(impactDirCur, impactDirTarget, 10f * Time.deltaTime);

            //
            if (stunned) {
                if (stunnedCounter < stunnedDur) {
                    stunnedCounter++;
                }
                else {
                    stunned = false;
                }
            }

            //
            if (!dead) {
                GetInput();
            }

            //
            UpdateVisuals();

            // clashing
            if (inClash) {
                if (clashCounter < clashDur) {
                    clashCounter++;
                }
                else {
                    float extraForce = 40f;
                    if (myCharacterType == CharacterType.Fly ||
                        myCharacterType == CharacterType.Wasp) {
                        if (inDodge) {
                            extraForce = 3.25f;
                        }
                    }
                    Vector3 pushBack = -inputJointMotors[0].myTransform.forward;
                    pushBack.y = 0f;
                    ApplyExternalForce(pushBack, extraForce);
                    inClash = false;
                    for (int i = 0; i < handJointMotors.Count; i++) {
                        CustomJointMotor curMot = handJointMotors[i];
                        if (curMot != null) {
                            Rigidbody curRb = curMot.myRigidbody;
                            if (curRb != null) {
                                curRb.isKinematic = false;
                            }
                        }
                    }
                }
            }

            // block
            if (!canBlock) {
                if (canBlockCounter < canBlockDur) {
                    canBlockCounter++;
                }
                else {
                    canBlock = true;
                }
            }
            blocking = false;
            bool blockingDoPressListen = false;
            if (playerControlled) {
                if (PlayerInput.instance.blockHold) {
                    if (myWeapons != null && myWeapons.Count > 0) {
                        if (!GameManager.instance.playerInTitle &&
                            !GameManager.instance.playerInIntro &&
                            !GameManager.instance.playerInOutro) {
                            blockingDoPressListen = true;
                        }
                    }
                }
            }
            else {
                if (blockCounter < blockDur) {
                    blockingDoPressListen = true;
                }

                // frog
                if (myCharacterType == CharacterType.Frog) {
                    if (frogPreparingJump) { // this is so the block is reset on that exact first frame
                        blockCounter = 0;
                    }
                    if (frogLandJump ||
                        frogTongueAttackCounter < frogTongueAttackDur) {
                        blockingDoPressListen = false;
                    }
                    if (myCharacterType == CharacterType.HourglassBeetle) {
                        if (inDigAttack) {
                            blockingDoPressListen = false;
                        }
                    }
                }

                // wasp
                if (myCharacterType == CharacterType.Wasp) {
                    if (waspInSting) {
                        blockCounter = 0;
                    }
                }

                //
                if (blockCounter < blockDur) {
                    blockCounter++;
                }
            }
            if (blockingDoPressListen) {
                if (canBlock) {
                    if (!inKick &&
                       !inAttack &&
                       attackStopCounter >= attackStopDur &&
                       !stunned &&
                       !inClash &&
                       !inDodge &&
                       !frogLandJump &&
                       !waspInSting &&
                       !inDigAttack) {
                        blocking = true;
                    }
                }
            }

            // parry
            parryForceTarget = Mathf.Lerp(parryForceTarget, 0f, 10f * Time.deltaTime);
            parryForceCur = Mathf.Lerp(parryForceCur, parryForceTarget, 40f * Time.deltaTime);
            if (playerControlled) {
                if (blocking) {
                    if (!inParry) {
                        if (PlayerInput.instance.attackPressed) {
                            inParry = true;
                            parryForceTarget = 1.5f;
                            AudioManager.instance.PlaySound(myGeneralAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterBlockClips0), 0.9f, 1.2f, 0.25f, 0.275f, pitchAdd);
                        }
                    }
                    else if (parryForceCur <= 0.1f) {
                        inParry = false;
                    }
                }
            }

            // dodge
            if (playerControlled) {
                if (SetupManager.instance.playerGotWings) {
                    if (!GameManager.instance.playerInTitle &&
                        !GameManager.instance.playerInIntro &&
                        !GameManager.instance.playerInOutro) {
                        if (!inDodge) {
                            if (PlayerInput.instance.rollPressed) {
                                int dodgeDurCur = 90;
                                InitDodge(dodgeDurCur, false);
                            }
                        }
                    }
                }
            }

            // kick
            if (canKickCounter < canKickDur) {
                canKickCounter++;
            }
            if (!blocking &&
                !inAttack &&
                !stunned &&
                !inDodge &&
                !frogPreparingJump &&
                !frogLandJump &&
                !waspInSting) {
                if (!GameManager.instance.playerInTitle &&
                    !GameManager.instance.playerInIntro &&
                    !GameManager.instance.playerInOutro) {
                    if (playerControlled) {
                        if (PlayerInput.instance.kickPressed) {
                            if (!(canKickCounter < canKickDur)) {
                                if (!inKick) {
                                    InitKick();
                                }
                            }
                        }
                    }
                }
            }
            if (inKick) {
                if (kickCounter < kickDur) {
                    kickCounter++;
                }
                else {
                    inKick = false;
                }
                if (!kickHasLanded) {
                    if (kickCounter >= Mathf.RoundToInt(kickDur * 0.675f)) {
                        if (GameManager.instance != null &&
                            GameManager.instance.hittables != null &&
                            GameManager.instance.hittables.Count > 0) {
                            bool breakCur = false;
                            for (int i = 0; i < GameManager.instance.hittables.Count; i++) {
                                if (!breakCur) {
                                    Hittable h = GameManager.instance.hittables[i];
                                    if (h != myHittableScript &&
                                        h.myCharacterMotor.isActive &&
                                        !h.myCharacterMotor.dead) {
                                        Vector3 hitPt = h.myHitCenter;
                                        Vector3 source = footJointMotors[legTurn].myTransform.position;
                                        source.y = hitPt.y;
                                        float dist = 0.875f;
                                        if (Vector3.Distance(hitPt, source) <= dist) {
                                            if (!h.myCharacterMotor.inDigAttack) {

                                                //
                                                if (!h.myCharacterMotor.inDodge ||
                                                    h.myCharacterMotor.myCharacterType == CharacterType.Fly ||
                                                    h.myCharacterMotor.myCharacterType == CharacterType.Wasp) {
                                                    //
                                                    Freeze(GameManager.instance.freezeOnHitDur);

                                                    //
                                                    Vector3 dirCur = inputJointMotors[0].myTransform.forward;
                                                    dirCur.y = 0f;
                                                    h.myHitDir = dirCur;
                                                    int blockPointCur = Mathf.RoundToInt(h.myCharacterMotor.attackDur * 0.5f);
                                                    bool enemyCanBlock = h.myCharacterMotor.attackCounter <= blockPointCur || h.myCharacterMotor.inParry;

                                                    //
                                                    if (h.myCharacterMotor.waspInSting) {
                                                        enemyCanBlock = true;
                                                        h.myCharacterMotor.stopFlyCounter = 0;
                                                        h.myCharacterMotor.waspInSting = false;
                                                        h.myCharacterMotor.waspInStingCounter = h.myCharacterMotor.waspInStingDur;
                                                        h.myCharacterMotor.waspStingHasLanded = true;
                                                        Debug.Log("kick wasp out of sting || " + Time.time.ToString());
                                                    }

                                                    //
                                                    if (h.myCharacterMotor.myCharacterType == CharacterType.Fly) {
                                                        if (h.myCharacterMotor.inDodge) {
                                                            if (h.myCharacterMotor.attackCounter < h.myCharacterMotor.attackDur) {
                                                                h.myCharacterMotor.stopFlyCounter = 0;
                                                                enemyCanBlock = true;
                                                            }
                                                        }
                                                    }

                                                    //
                                                    if (h.myCharacterMotor.myCharacterType == CharacterType.HourglassBeetle) {
                                                        enemyCanBlock = false;
                                                    }

                                                    //
                                                    int hitDamageFinalCur = enemyCanBlock ? 1 : 0;
                                                    h.Hit(inputJointMotors[0].myTransform, hitDamageFinalCur, enemyCanBlock, this, true, true);

                                                    //
                                                    if (hitDamageFinalCur <= 0) {
                                                        AudioManager.instance.PlaySound(myCombatAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.blockImpactClips0), 0.4f, 0.7f, 0.55f, 0.575f);
                                                        AudioManager.instance.PlaySound(h.myCharacterMotor.myCombatAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterBlockClips0), 0.9f, 1.2f, 0.525f, 0.575f, h.myCharacterMotor.pitchAdd);
                                                    }

                                                    //
                                                    breakCur = true;
                                                    kickHasLanded = true;
                                                }



                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // frog tongue
            if (frogAttackWithTongue) {
                if (!tongueAttackHasLanded) {
                    if (frogTongueAttackCounter >= Mathf.RoundToInt(frogTongueAttackDur * 0.75f)) {
                        if (GameManager.instance != null &&
                            GameManager.instance.hittables != null &&
                            GameManager.instance.hittables.Count > 0) {
                            //
                            bool breakCur = false;
                            for (int i = 0; i < GameManager.instance.hittables.Count; i++) {
                                if (!breakCur) {
                                    //
                                    Hittable h = GameManager.instance.hittables[i];
                                    if (h != myHittableScript &&
                                        h.myCharacterMotor.isActive &&
                                        !h.myCharacterMotor.dead &&
                                        !h.myCharacterMotor.isFriendly) {
                                        //
                                        Vector3 hitPt = h.myHitCenter;
                                        Vector3 tPos = tongueTipPosCur;
                                        tPos.y = hitPt.y;
                                        float dist = 0.875f;
                                        if (Vector3.Distance(hitPt, tPos) <= dist) {

                                            //
                                            if (!h.myCharacterMotor.inDodge ||
                                                h.myCharacterMotor.myCharacterType == CharacterType.Fly) {

                                                //
                                                bool isParryStun = false;

                                                //
                                                Freeze(GameManager.instance.freezeOnHitDur);

                                                //
                                                Vector3 dirCur = inputJointMotors[0].myTransform.forward;
                                                dirCur.y = 0f;
                                                h.myHitDir = dirCur;

                                                //
                                                if (h.myCharacterMotor.inAttack) {
                                                    if (h.myCharacterMotor.attackCounter >= Mathf.RoundToInt(h.myCharacterMotor.attackDur * 0.25f)) {
                                                        frogTongueAttackCounter = frogTongueAttackDur;
                                                        frogAttackWithTongue = false;
                                                        myHittableScript.Hit(h.myCharacterMotor.swordTransform, h.myCharacterMotor.myWeapons[h.myCharacterMotor.weaponEquippedIndex].damage + 1, true, h.myCharacterMotor, false, false);
                                                        isParryStun = true;
                                                        float scl = 0.75f;
                                                        PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.whiteOrbPrefabs[0], tongueTipPosCur, Quaternion.identity, scl);
                                                        float scl2 = 0.425f;
                                                        PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.impactParticlesPrefabs[0], tongueTipPosCur, Quaternion.LookRotation(Vector3.up), scl2);
                                                        tongueTipPosExtra += h.myCharacterMotor.swordTransform.forward * 4f;
                                                        tongueTipPosExtra.y += 4f;
                                                    }
                                                }

                                                //
                                                if (!isParryStun) {
                                                    tongueStickDur = 30;
                                                    tongueStickCounter = 0;
                                                    tongueStickCharacter = h.myCharacterMotor;
                                                    int hitDamageCur = 3;
                                                    if (isDarkFrog) {
                                                        hitDamageCur = 5;
                                                    }
                                                    h.Hit(inputJointMotors[0].myTransform, hitDamageCur, true, this, true, true);
                                                }

                                                //
                                                breakCur = true;
                                                tongueAttackHasLanded = true;
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // attack
            if (!blocking &&
                !inKick &&
                !stunned &&
                !inClash) {
                if (!inAttack) {
                    if (attackStopCounter < attackStopDur) {
                        attackStopCounter++;
                    }
                    else {
                        tryToAttack = playerControlled && PlayerInput.instance.attackHold && myWeapons != null && myWeapons.Count > 0 && !GameManager.instance.playerInTitle && !GameManager.instance.playerInIntro && !GameManager.instance.playerInOutro;

                        // attack
                        if (tryToAttack) {
                            attackCounter = 0;
                        }
                        else if (attackCounter <= 0) {
                            InitAttack();
                        }
                    }
                }
                else {
                    if (attackCounter < attackDur) {
                        attackCounter++;
                    }
                    else {
                        inAttack = false;
                    }
                    if (!attackHasLanded) {
                        if (attackCounter >= Mathf.RoundToInt(attackDur * 0.425f)) {
                            if (GameManager.instance != null &&
                                GameManager.instance.hittables != null &&
                                GameManager.instance.hittables.Count > 0) {
                                bool breakCur = false;
                                for (int i = 0; i < GameManager.instance.hittables.Count; i++) {
                                    if (!breakCur) {
                                        Hittable h = GameManager.instance.hittables[i];
                                        if (h != myHittableScript &&
                                            h.myCharacterMotor.isActive &&
                                            myCharacterType != h.myCharacterMotor.myCharacterType &&
                                            !h.myCharacterMotor.notActiveAttack &&
                                            !h.myCharacterMotor.inDigAttack) {
                                            Vector3 hitPt = h.myHitCenter;
                                            Vector3 source = swordTransform.position + (swordTransform.up * 0.5f);
                                            source.y = hitPt.y;
                                            float dist = 0.5f;
                                            if (swordWeaponScript.myWeaponClass == WeaponData.WeaponClass.Spear) {
                                                dist *= 2f;
                                            }
                                            float distCur = Vector3.Distance(hitPt, source);

                                            Vector3 sourceA = inputJointMotors[0].myTransform.position;
                                            Vector3 sourceB = h.myCharacterMotor.inputJointMotors[0].myTransform.position;
                                            sourceB.y = sourceA.y;
                                            float distB = Vector3.Distance(sourceA, sourceB);
                                            float fakeDistEnhancerCur = (swordWeaponScript.durabilityMax - swordWeaponScript.durabilityCur) * 0.1375f;
                                            if (distCur <= dist || distB <= 0.75f - fakeDistEnhancerCur) {

                                                //
                                                if (!h.myCharacterMotor.inDodge ||
                                                    h.myCharacterMotor.myCharacterType == CharacterType.Fly ||
                                                    h.myCharacterMotor.myCharacterType == CharacterType.Wasp) {
                                                    //
                                                    bool enemyBlocks = false;

                                                    // hit
                                                    int dmgCur = myWeapons[weaponEquippedIndex].damage;
                                                    if (swordWeaponScript.durabilityCur <= 0) {
                                                        dmgCur = 1;
                                                    }
                                                    if (playerControlled) {
                                                        if (GameManager.instance.playerStrong) {
                                                            dmgCur = 1000;
                                                        }
                                                    }
                                                    //		
                                                    Vector3 impactDirCurrent = swordTransform.forward;
                                                    float impactStrength = 2f;
                                                    h.myCharacterMotor.impactDirTarget += impactDirCurrent * impactStrength;
                                                    impactDirTarget += impactDirCurrent * -impactStrength;

                                                    // blocking
                                                    if (!h.myCharacterMotor.playerControlled) {
                                                        if (h.myCharacterMotor.canBlock) {
                                                            if (Random.value <= h.myCharacterMotor.blockChance) {
                                                                enemyBlocks = true;
                                                            }
                                                        }
                                                    }
                                                    else if (h.myCharacterMotor.blocking) {
                                                        enemyBlocks = true;
                                                    }

                                                    //
                                                    if (h.myCharacterMotor.inAttack || h.myCharacterMotor.inKick) {
                                                        enemyBlocks = false;
                                                    }

                                                    //
                                                    if (enemyBlocks) {
                                                        h.myCharacterMotor.blockCounter = 0;
                                                        h.myCharacterMotor.blocking = true;
                                                    }

                                                    //
                                                    bool isParryStun = false;
                                                    if (h.myCharacterMotor.parryForceCur > 0.2625f &&
                                                        myCharacterType != CharacterType.HourglassBeetle) {
                                                        enemyBlocks = true;
                                                        GetStunned(70);
                                                        Freeze(GameManager.instance.freezeOnParryDur);
                                                        h.myCharacterMotor.Freeze(GameManager.instance.freezeOnParryDur);
                                                        isParryStun = true;
                                                    }
                                                    else if (h.myCharacterMotor.parryForceCur > 0.025f) {
                                                        enemyBlocks = true;
                                                        h.myCharacterMotor.GetStunned(70);
                                                        waitAfterAttackCounter = waitAfterAttackDur;
                                                        blockCounter = blockDur;
                                                    }
                                                    //
                                                    if (isParryStun) {
                                                        AudioManager.instance.PlaySound(myCombatAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.weaponClashClips0), 0.3f, 0.6f, 0.275f, 0.325f);
                                                    }

                                                    //
                                                    if (inAttack && h.myCharacterMotor.inAttack) {
                                                        enemyBlocks = true;
                                                        int inClashDurCur = 8;
                                                        InitClash(inClashDurCur, h.myCharacterMotor);
                                                        h.myCharacterMotor.InitClash(inClashDurCur, this);
                                                    }

                                                    //
                                                    Vector3 swordHitDir = swordTransform.forward;
                                                    swordHitDir.y = 0f;
                                                    h.myHitDir = swordHitDir;
                                                    if (!inClash) {
                                                        if (!enemyBlocks) {
                                                            h.Hit(swordTransform, dmgCur, false, this, false, true);
                                                        }
                                                        else {
                                                            h.BlockedHit(swordTransform, dmgCur);


                                                            //
                                                            if (h.myCharacterMotor.myCharacterType == CharacterType.Fly) {
                                                                if (!h.myCharacterMotor.inDodge) {
                                                                    //
                                                                    h.myCharacterMotor.GetStunned(90);
                                                                }
                                                            }

                                                            //
                                                            if (!inClash) {
                                                                Vector3 dirDir = h.myCharacterMotor.inputJointMotors[0].myTransform.forward;
                                                                dirDir.y = 0f;
                                                                float forceCur = 0.875f;
                                                                if (h.myCharacterMotor.myCharacterType == CharacterType.Fly ||
                                                                    h.myCharacterMotor.myCharacterType == CharacterType.Wasp) {
                                                                    if (h.myCharacterMotor.inDodge) {
                                                                        h.myCharacterMotor.ApplyExternalForce(-dirDir, 5f);
                                                                    }
                                                                }
                                                                ApplyExternalForce(dirDir, forceCur);
                                                            }
                                                        }
                                                    }

                                                    //
                                                    if (enemyBlocks) {
                                                        if (inDodge) {
                                                            if (jumpGrav < -0.5125f) {
                                                                h.myCharacterMotor.GetStunned(60);
                                                            }
                                                        }
                                                    }

                                                    //
                                                    if (enemyBlocks) {
                                                        //
                                                        float sharpnessFadeAway = 0.1125f;

                                                        //
                                                        float sharpnessFadeAwayIncome = 0.825f;
                                                        if (inClash) {
                                                            sharpnessFadeAwayIncome = 1f;
                                                        }
                                                        if (isParryStun) {
                                                            sharpnessFadeAwayIncome = 0.125f;
                                                        }
                                                        // A sword that has lost more durability passes less
                                                        // pressure to the blocker. With a maximum of 4 and 2 points
                                                        // lost, the incoming factor 0.825 becomes 0.825 * (1
                                                        // - 2/4) = 0.4125.
                                                        float reduceFadeAway = swordWeaponScript.durabilityMax - swordWeaponScript.durabilityCur;
                                                        sharpnessFadeAwayIncome *= 1f - reduceFadeAway / swordWeaponScript.durabilityMax;

                                                        //
                                                        swordWeaponScript.AddPressure(sharpnessFadeAway);
                                                        h.myCharacterMotor.swordWeaponScript.AddPressure(sharpnessFadeAway * sharpnessFadeAwayIncome);

                                                        //
                                                        AudioManager.instance.PlaySound(myCombatAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.blockImpactClips0), 0.7f, 1.2f, 0.55f, 0.575f);
                                                        AudioManager.instance.PlaySound(h.myCharacterMotor.myCombatAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterBlockClips0), 0.9f, 1.2f, 0.525f, 0.575f, h.myCharacterMotor.pitchAdd);
                                                    }

                                                    //
                                                    breakCur = true;
                                                    attackHasLanded = true;
                                                }



                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        //
        if (freeze) {
            if (freezeCounter < freezeDur) {
                freezeCounter++;
            }
            else {
                UnFreeze();
            }
        }

        //
        if (meleeWeaponTrailScript != null) {
            if (playerControlled) {
                bool active = false;
                active = attackCounter < attackDur && attackCounter > Mathf.RoundToInt(attackDur * 0.25f);

                //
                meleeWeaponTrailScript.Emit = active;
            }
        }

    }
    void LateUpdate() {
        moveDirLate = moveDir;
    }
    void FixedUpdate() {
        if (!freeze && !dead && !beingPinned && !GameManager.instance.inMenu && !GameManager.instance.inPopup) {
            if (myCharacterType != CharacterType.HeavyBug) {
                ApplyRotation();
                ApplyForces();
            }
        }
    }
    public void Respawn() {
        Vector3 position = myTransform.position;
        Quaternion rotation = myTransform.rotation;
        GameObject respawnerCur = PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.weakGenericEnemyPrefabs[0], position, rotation, 1f);
        CharacterMotor characterMotorCur = respawnerCur.GetComponent<CharacterMotor>();
        characterMotorCur.myAreaScript = myAreaScript;

        //
        if (swordWeaponScript != null) {
            swordWeaponScript.Clear();
        }

        //
        if (myGameObject != null) {
            Destroy(myGameObject);
        }
    }
    void GetInput() {

        //
        if (myWeapons != null && myWeapons.Count > 0 &&
            myWeapons.Count >= weaponEquippedIndex + 1) {
            attackDur = attackDurBase - Mathf.RoundToInt(myWeapons[weaponEquippedIndex].speed * 1.5f);
            if (attackDur <= 8) {
                attackDur = 8;
            }
        }
        else {
            attackDur = attackDurBase;
        }

        // fake collisions
        if (GameManager.instance != null &&
            GameManager.instance.characters != null &&
            GameManager.instance.characters.Count > 0) {
            for (int i = 0; i < GameManager.instance.characters.Count; i++) {
                CharacterMotor charCur = GameManager.instance.characters[i];
                if (charCur != null) {
                    if (charCur != this) {
                        if (!isFriendly) {
                            if (!charCur.dead && charCur.isActive) {
                                if (!inDigAttack) {
                                    if (!charCur.inDigAttack) {
                                        if (!GameManager.instance.playerInIntro) {
                                            Vector3 from = inputJointMotors[0].myTransform.position;
                                            Vector3 to = charCur.inputJointMotors[0].myTransform.position;
                                            to.y = from.y;
                                            Vector3 diff = to - from;
                                            float axisDist = 1.25f;
                                            float pushPower = 0.25f;
                                            if (myCharacterType == CharacterType.Fly ||
                                                myCharacterType == CharacterType.Wasp) {
                                                if (inDodge) {
                                                    axisDist = 1.5f;
                                                    pushPower = 0.25f;
                                                }
                                            }
                                            float overlapFac = BasicFunctions.ConvertRange(diff.sqrMagnitude, 0f, axisDist, axisDist, 0f);
                                            Vector3 applyForce = (from - to).normalized;
                                            applyForce.x *= overlapFac * pushPower;
                                            applyForce.y *= overlapFac * pushPower;
                                            applyForce.z *= overlapFac * pushPower;
                                            ApplyExternalForce(applyForce, 1f);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // dodge
        if (inDodge) {
            jumpForceCur = Mathf.Lerp(jumpForceCur, jumpForceTarget, 2.5f * Time.deltaTime);
            bool canMoveUp = true;
            if (myCharacterType == CharacterType.Fly ||
                myCharacterType == CharacterType.Wasp) {
                canMoveUp = false;
            }
            if (stopFlyCounter < stopFlyDur) {
                canMoveUp = true;
            }
            if (canMoveUp) {
                float gravityMod = 0.05f;
                switch (myCharacterType) {
                    case CharacterType.Frog:
                        gravityMod = 0.0625f;
                        break;
                    case CharacterType.HourglassBeetle:
                        gravityMod = 0.0625f;
                        break;
                }
                jumpGrav -= gravityMod * jumpForceCur;
                if (jumpForceCur >= jumpForceTarget * 0.5f) {
                    for (int i = 0; i < footJointMotors.Count; i++) {
                        Transform footPosCur = footJointMotors[i].myTransform;
                        if (footPosCur != null) {
                            float footHCur = footHeight[i];
                            if (footPosCur.position.y <= footHCur) {
                                inDodge = false;
                                if (myCharacterType == CharacterType.Frog) {
                                    frogLandJump = true;
                                    frogLandJumpDur = 15;
                                    frogLandJumpCounter = 0;
                                    tongueAttackHasLanded = false;
                                    frogAttackWithTongue = true;
                                    frogTongueAttackDur = 70;
                                    frogTongueAttackCounter = 0;
                                    frogPlayedTongueAttackSound = false;
                                }
                                if (myCharacterType == CharacterType.HourglassBeetle) {
                                    InitDigAttack();
                                }
                            }
                        }
                    }
                }
            }
        }

        //
        if (playerControlled) {
            if (GameManager.instance.mainCameraScript.areaEnterAllowInput) {
                if (stunned == false) {
                    hInput = PlayerInput.instance.inputH;
                    vInput = PlayerInput.instance.inputV;
                }
                else {
                    hInput = 0f;
                    vInput = 0f;
                }
            }
            else {
                hInput = 0f;
                vInput = 0f;
            }

            //
            if (GameManager.instance.playerInIntro) {
                hInput = 0f;
                vInput = 0f;
            }
        }
        else {
            if (myStatusMarker != null) {
                bool active = !hostile && alerted && !GameManager.instance.playerCharacter.dead;
                myStatusMarker.active = active;
            }

            hInput = 0f;
            vInput = 0f;

            // flying
            if (myCharacterType == CharacterType.Fly ||
                myCharacterType == CharacterType.Wasp) {
                if (!inDodge) {
                    if (stopFlyCounter < stopFlyDur) {
                        stopFlyCounter++;
                    }
                    else { // on landing
                        int dodgeDurCur = 300;
                        InitDodge(dodgeDurCur, false);
                    }
                }
            }

            // frog
            if (myCharacterType == CharacterType.Frog) {
                //
                if (!frogLandJump) {
                    if (!inDodge) {
                        if (focusCharacter != null) {
                            if (!frogPreparingJump) {
                                if (frogJumpWaitCounter < frogJumpWaitDur) {
                                    frogJumpWaitCounter++;
                                }
                                else { // initiate
                                    frogJumpWaitCounter = 0;
                                    frogJumpWaitDur = Mathf.RoundToInt(Random.Range(frogJumpWaitDurMin, frogJumpWaitDurMax));
                                    frogPreparingJump = true;
                                    frogPrepareJumpDur = 30;
                                    frogPrepareJumpCounter = 0;
                                }
                            }
                            else {
                                if (frogPrepareJumpCounter < frogPrepareJumpDur) {
                                    frogPrepareJumpCounter++;
                                }
                                else {
                                    int dodgeDurCur = 300;
                                    InitDodge(dodgeDurCur, true);
                                    frogPreparingJump = false;
                                    frogPrepareJumpCounter = 0;
                                }
                            }
                        }
                    }
                }
                else { // on landing
                    if (frogTongueAttackCounter >= frogTongueAttackDur) {
                        frogAttackWithTongue = false;
                        if (frogLandJumpCounter < frogLandJumpDur) {
                            frogLandJumpCounter++;
                        }
                        else {
                            frogLandJump = false;
                        }
                    }
                    else {
                        if (frogTongueAttackCounter < frogTongueAttackDur) {
                            frogTongueAttackCounter++;
                        }
                    }
                }
            }

            // wasp
            if (myCharacterType == CharacterType.Wasp) {
                if (!waspInSting) {
                    if (waspStingWaitCounter < waspStingWaitDur) {
                        waspStingWaitCounter++;
                    }
                    else {
                        if (inDodge) {
                            if (focusCharacter != null) {
                                InitWaspSting();
                            }
                        }
                    }
                }
                else { // in sting
                    if (waspInStingCounter < waspInStingDur) {
                        waspInStingCounter++;
                    }
                    if (!waspStingHasLanded) {
                        if (focusCharacter != null) {
                            Vector3 source = inputJointMotors[0].myTransform.position;
                            Vector3 target = focusCharacter.inputJointMotors[0].myTransform.position;
                            target.y = source.y;
                            float diff = Vector3.Distance(source, target);
                            float comp = 0.5f;
                            if (diff <= comp) {
                                bool hitNow = true;
                                if (focusCharacter.inDodge) {
                                    hitNow = false;
                                }
                                if (focusCharacter.blocking) {
                                    focusCharacter.myHittableScript.BlockedHit(inputJointMotors[0].myTransform, 0);
                                    hitNow = false;
                                    AudioManager.instance.PlaySound(myCombatAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.blockImpactClips0), 0.7f, 1.2f, 0.55f, 0.575f);
                                    AudioManager.instance.PlaySound(focusCharacter.myCombatAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterBlockClips0), 0.9f, 1.2f, 0.525f, 0.575f, focusCharacter.pitchAdd);
                                }
                                if (hitNow) {
                                    focusCharacter.myHittableScript.Hit(inputJointMotors[0].myTransform, 3, true, this, false, true);
                                }
                                Vector3 force = inputJointMotors[0].myTransform.forward;
                                force.y = 0f;
                                ApplyExternalForce(force, -2.5f);
                                waspStingHasLanded = true;
                                waspInSting = false;
                                waitAfterAttackCounter = 0;
                            }
                        }
                    }
                }
            }

            // HourglassBeetle
            if (myCharacterType == CharacterType.HourglassBeetle) {
                if (!inDigAttack && !inDodge) {
                    if (focusCharacter != null) {
                        if (digAttackWaitCounter < digAttackWaitDur) {
                            digAttackWaitCounter++;
                        }
                        else {
                            int dodgeDurCur = 60;
                            InitDodge(dodgeDurCur, true);
                        }
                    }
                }
                else {
                    if (!digAttackHasLanded) {
                        if (focusCharacter != null) {

                            //
                            bool canLand = true;

                            // collide against wall
                            Vector3 startCur = inputJointMotors[0].myTransform.position;
                            Vector3 endCur = startCur + (inputJointMotors[0].myTransform.forward * 0.5f);
                            endCur.y = startCur.y;
                            RaycastHit hitCur;
                            if (Physics.Linecast(startCur, endCur, out hitCur, hourglassBeetleCollideLayerMask)) {
                                StopDigAttack();
                                Vector3 dirDir = inputJointMotors[0].myTransform.forward;
                                dirDir.y = 0f;
                                float forceCur = -4f;
                                ApplyExternalForce(dirDir, forceCur);
                                GetStunned(90);
                                myHittableScript.Hit(null, 1, true, null, false, true);
                                AudioManager.instance.PlaySound(myStatusAudioSource, AudioManager.instance.rockHit0[0], 0.575f, 0.825f, 0.2f, 0.225f);
                                canLand = false;
                            }

                            //
                            if (canLand) {
                                Vector3 source = inputJointMotors[0].myTransform.position;
                                Vector3 target = focusCharacter.inputJointMotors[0].myTransform.position;
                                target.y = source.y;
                                float diff = Vector3.Distance(source, target);
                                float comp = 0.625f;
                                if (diff <= comp) {
                                    if (!focusCharacter.inDodge) {
                                        focusCharacter.myHittableScript.Hit(inputJointMotors[0].myTransform, 3, true, this, false, true);
                                    }
                                    Vector3 force = inputJointMotors[0].myTransform.forward;
                                    force.y = 0f;
                                    ApplyExternalForce(force, -1.75f);
                                    StopDigAttack();
                                }
                            }
                        }
                    }
                }
            }

            //
            if (!isFriendly) {
                if (hostile) {
                    if (focusTransform != null) {
                        if (!stunned && !frogPreparingJump && !frogLandJump) {
                            Vector3 hP = inputJointMotors[0].myTransform.position;
                            Vector3 fP = focusTransform.position;
                            if (myCharacterType == CharacterType.Ant && notActiveAttack && notActiveAttackLeaderFollow != null) {
                                fP = notActiveAttackLeaderFollow.inputJointMotors[0].myTransform.position;
                                float distMove = 1f;
                                if (isGinsengAmbush) {
                                    distMove = 2f;
                                }
                                fP += notActiveAttackLeaderFollow.inputJointMotors[0].myTransform.forward * -distMove;
                            }
                            fP.y = hP.y;

                            //
                            Vector3 diff = fP - hP;

                            //
                            float mag = 1f;
                            if (inDigAttack) {
                                mag = 1.5f;
                            }
                            diff = Vector3.ClampMagnitude(diff, mag);

                            //
                            float dist = Vector3.Distance(hP, fP);

                            //
                            float distComp = 1f;
                            if (myCharacterType == CharacterType.Fly ||
                                myCharacterType == CharacterType.Wasp) {
                                if (inDodge) {
                                    distComp = 2f;
                                }
                                else {
                                    distComp = 1f;
                                }
                            }
                            if (myCharacterType == CharacterType.Ant) {
                                if (notActiveAttack) {
                                    distComp = 0.5f;
                                }
                                else {
                                    distComp = 2f;
                                }
                            }
                            if (myCharacterType == CharacterType.HourglassBeetle) {
                                distComp = 1.5f;
                                if (inDigAttack) {
                                    distComp = 0.25f;
                                }
                            }

                            //
                            float minDistCur = Mathf.Clamp(dist - distComp, 0f, 0.5f);

                            //
                            float inputHCur = diff.x * minDistCur;
                            float inputVCur = diff.z * minDistCur;

                            //
                            if (dist >= distComp) {
                                hInput = inputHCur;
                                vInput = inputVCur;
                            }

                            //
                            if (!GameManager.instance.playerCharacter.dead) {
                                if (!notActiveAttack) {
                                    if (dist <= distComp * 1.5f) {
                                        //
                                        bool doAttack = false;
                                        if (!inAttack &&
                                            !inKick &&
                                            !blocking &&
                                            !inClash) {
                                            doAttack = true;
                                        }
                                        if (myCharacterType == CharacterType.Frog) {
                                            if (inDodge) {
                                                doAttack = false;
                                            }
                                        }
                                        if (frogAttackWithTongue) {
                                            doAttack = false;
                                        }
                                        if (waspInSting) {
                                            doAttack = false;
                                        }
                                        if (inDigAttack) {
                                            doAttack = false;
                                        }

                                        //
                                        if (doAttack) {
                                            if (waitAfterAttackCounter < waitAfterAttackDur) {
                                                waitAfterAttackCounter++;
                                            }
                                            else {
                                                InitAttack();
                                                waitAfterAttackDur = Mathf.RoundToInt(Random.Range(waitAfterAttackDurMin, waitAfterAttackDurMax));
                                                waitAfterAttackCounter = 0;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else { // roam
                    Vector3 hP = inputJointMotors[0].myTransform.position;
                    Vector3 fP = roamPosTarget;
                    fP.y = hP.y;

                    //
                    float dist = Vector3.Distance(hP, fP);

                    //
                    float distComp = 0.25f;

                    //
                    if (dist <= distComp) {
                        roamPosTarget = hP;
                        if (roamWaitCounter < roamWaitDur) {
                            roamWaitCounter++;
                        }
                        else {
                            float xRange = 2f;
                            //
                            if (myCharacterType == CharacterType.Ant) {
                                xRange = 0.875f;
                            }
                            //
                            float fluctX = (Mathf.Sign(Random.Range(-1f, 1f)) * Random.Range(xRange * 0.25f, xRange));
                            float fluctZ = (Mathf.Sign(Random.Range(-1f, 1f)) * Random.Range(xRange * 0.25f, xRange));
                            roamPosTarget = roamPosOriginal;
                            roamPosTarget.x += fluctX;
                            roamPosTarget.z += fluctZ;
                            roamWaitCounter = 0;
                            roamWaitDur = Mathf.RoundToInt(Random.Range(roamWaitDurMin, roamWaitDurMax));
                        }
                    }
                    else {
                        //
                        Vector3 diff = fP - hP;

                        //
                        diff = Vector3.ClampMagnitude(diff, 1f);

                        //
                        float minDistCur = 0.5f;

                        //
                        float inputHCur = diff.x * minDistCur;
                        float inputVCur = diff.z * minDistCur;

                        //
                        hInput = inputHCur;
                        vInput = inputVCur;
                    }

                    // engage
                    if (!GameManager.instance.playerCharacter.dead) {

                        if (alerted) {
                            hInput = 0f;
                            vInput = 0f;
                        }

                        if (!hostile) {
                            if (!alerted) {
                                Vector3 hPCur = inputJointMotors[0].myTransform.position;
                                Vector3 fPCur = GameManager.instance.playerCharacter.inputJointMotors[0].myTransform.position;
                                fPCur.y = hPCur.y;
                                float distCur = Vector3.Distance(hPCur, fPCur);
                                float distCompCur = 2.5f;
                                if (myCharacterType == CharacterType.Frog ||
                                    myCharacterType == CharacterType.HourglassBeetle) {
                                    distCompCur = 4.75f;
                                }
                                if (myCharacterType == CharacterType.Wasp) {
                                    distCompCur = 3f;
                                }

                                //
                                if (distCur <= distCompCur) {
                                    alerted = true;
                                    AudioManager.instance.PlaySound(myGeneralAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterTalkClips0), 0.9f, 0.975f, 0.325f, 0.35f, pitchAdd);
                                }

                                // ant looking
                                if (myCharacterType == CharacterType.Ant) {
                                    if (!notActiveAttack) {
                                        if (charactersLeading != null &&
                                            charactersLeading.Count > 0) {
                                            for (int i = 0; i < charactersLeading.Count; i++) {
                                                CharacterMotor charCur = charactersLeading[i];
                                                if (charCur != null) {
                                                    if (charCur.alerted) {
                                                        AudioManager.instance.PlaySound(myGeneralAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterTalkClips0), 0.9f, 0.975f, 0.325f, 0.35f, pitchAdd);
                                                        alerted = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                //
                                if (myCharacterType == CharacterType.Ant) {
                                    if (notActiveAttack) {
                                        if (notActiveAttackLeaderFollow != null) {
                                            if (notActiveAttackLeaderFollow.alerted) {
                                                alerted = true;
                                                isFriendly = false;
                                            }
                                        }
                                    }
                                }
                            }
                            else {
                                if (alertedCounter < alertedDur) {
                                    alertedCounter++;
                                }
                                else {
                                    SetCombatTarget(GameManager.instance.playerCharacter);
                                }
                            }
                        }
                    }
                }
            }
        }

        // externalForceTarget
        float externalForceTargetFadeAwaySpeed = 20f;
        if (inDodge) {
            externalForceTargetFadeAwaySpeed = 7.5f;
        }
        externalForceTarget = Vector3.Lerp(externalForceTarget, Vector3.zero, externalForceTargetFadeAwaySpeed * Time.deltaTime);
        externalForceCur = Vector3.Lerp(externalForceCur, externalForceTarget, 20f * Time.deltaTime);

        //
        externalForceSlowTarget = Vector3.Lerp(externalForceSlowTarget, Vector3.zero, 10f * Time.deltaTime);
        externalForceSlowCur = Vector3.Lerp(externalForceSlowCur, externalForceSlowTarget, 20f * Time.deltaTime);

        // input dir
        moveDir.x = hInput;
        moveDir.z = vInput;

        // relative to camera
        moveDir = GameManager.instance.mainCameraScript.inputRefTransform.TransformDirection(moveDir);
        moveDir += externalForceCur;

        // monologue
        if (playerControlled) {
            if (GameManager.instance.playerInMonologue) {
                if (GameManager.instance.playerMonologueFocusTransform != null) {
                    Vector3 from = inputJointMotors[0].myTransform.position;
                    Vector3 to = GameManager.instance.playerMonologueFocusTransform.position;
                    to.y = from.y;
                    float dist = Vector3.Distance(from, to);
                    float comp = 6f;
                    if (dist >= comp) {
                        Vector3 forceDir = (to - from).normalized;
                        float forceAmount = 1f;
                        moveDir += forceDir * forceAmount;
                    }
                }
            }
        }

        // move
        float compCur = 0.1f;
        inputGiven = Mathf.Abs(hInput) > compCur || Mathf.Abs(vInput) > compCur;

        moving = moveDir.magnitude > compCur || externalForceSlowCur.magnitude > compCur;

        moveDirPrevious = moveDir;

        // stepping
        stepRate = Mathf.RoundToInt(10f + dotProductToRotate * 4f);
        if (inAttack) {
            stepRate += 8;
        }
        if (blocking) {
            stepRate += 6;
        }
        if (stunned) {
            stepRate += 12;
        }
        if (myCharacterType == CharacterType.Fly) {
            stepRate -= 3;
        }
        if (myCharacterType == CharacterType.GenericWeak) {
            stepRate -= 3;
        }
        if (myCharacterType == CharacterType.Ant) {
            stepRate -= 3;
        }
        if (myCharacterType == CharacterType.HourglassBeetle) {
            stepRate -= 2;
        }
        if (moving) {
            if (stepCounter < stepRate) {
                stepCounter++;
            }
        }
        else {
            stepCounter = 0;
        }
        float steppingCur = BasicFunctions.ConvertRange(stepCounter, 0f, stepRate * 1f, 0f, 1f);

        //
        if (stepCounter >= stepRate || moving == false) {
            if (!inDodge && !frogPreparingJump) {
                float raycastLenUp = 4f;
                Vector3 feetPosCur = footJointMotors[legTurn].myTransform.position;
                Vector3 startCur = feetPosCur + Vector3.up * raycastLenUp;
                Vector3 endCur = feetPosCur + Vector3.up * -raycastLenUp;
                RaycastHit hitCur;
                if (Physics.Linecast(startCur, endCur, out hitCur, groundLayerMask)) {

                    if (!inKick &&
                        !putFootOnGround[legTurn]) {
                        Vector3 put = footJointMotors[legTurn].myTransform.position;
                        put.y = footHeight[legTurn];
                        footJointMotors[legTurn].myTransform.position = put;
                        footForceTarget[legTurn] = Vector3.zero;
                        footForceCur[legTurn] = footForceTarget[legTurn];
                        putFootOnGround[legTurn] = true;
                    }

                    //
                    if (moving) {
                        Vector3 posCur = footJointMotors[legTurn].myTransform.position;
                        posCur += inputJointMotors[0].myTransform.forward * -0.05f;
                        Quaternion rotCur = Quaternion.LookRotation(Vector3.up + (inputJointMotors[0].myTransform.forward * -1.25f));
                        PrefabManager.instance.SpawnPrefab(PrefabManager.instance.stepParticlesPrefabs[0], posCur, rotCur, 0.225f);
                    }

                    //
                    if (!inKick) {
                        legTurn = legTurn != 0 ? 0 : 1;
                        putFootOnGround[legTurn] = false;
                    }

                    //
                    stepCounter = 0;
                }
            }
        }

        // foot
        for (int i = 0; i < 2; i++) {
            //
            Vector3 footPosCur = footJointMotors[i].myTransform.position;
            Vector3 heightPos = footPosCur;
            heightPos.y = footHeight[i];
            if (!inKick && moving && i == legTurn) {
                float heightAddCur = Mathf.Cos(steppingCur * 2f) * 2f;
                heightAddCur *= Mathf.Clamp(moveDir.magnitude, 0f, 1f);
                if (inAttack) {
                    heightAddCur *= 0.75f;
                }
                if (blocking) {
                    heightAddCur *= 0.25f;
                }
                if (stunned) {
                    heightAddCur *= 0.75f;
                    heightAddCur += 0.25f;
                }
                heightPos.y += heightAddCur;
            }
            footForceTarget[i] = heightPos - footPosCur;
            footForceCur[i] = footForceTarget[i];
        }

        // rotated joints
        if (inputJointMotors != null && inputJointMotors.Count > 0) {

            //
            if (!playerControlled ||
                (playerControlled && !GameManager.instance.playerInMonologue) ||
                (playerControlled && GameManager.instance.playerInMonologue && GameManager.instance.playerMonologueFocusTransform == null)) {
                if (focusTransform == null) {
                    rotateTarget.position = inputJointMotors[0].myTransform.position + moveDirLate.normalized;
                }
                else {
                    Vector3 myPos = inputJointMotors[0].myTransform.position;
                    Vector3 focusPos = focusTransform.position;
                    focusPos.y = myPos.y;
                    Vector3 focusDir = (focusPos - myPos).normalized;
                    rotateTarget.position = inputJointMotors[0].myTransform.position + focusDir * 1f;
                }
            }
            else if (playerControlled && GameManager.instance.playerInMonologue && GameManager.instance.playerMonologueFocusTransform != null) {
                Vector3 myPos = inputJointMotors[0].myTransform.position;
                Vector3 focusPos = GameManager.instance.playerMonologueFocusTransform.position;
                focusPos.y = myPos.y;
                Vector3 focusDir = (focusPos - myPos).normalized;
                rotateTarget.position = inputJointMotors[0].myTransform.position + focusDir * 1f;
            }

            //
            Vector3 a = inputJointMotors[0].myTransform.forward;
            Vector3 b = rotateTarget.position - inputJointMotors[0].myTransform.position;
            b = b.normalized;
            b.y = a.y;
            float dotProductCur = Vector3.Dot(a, b);
            dotProductCur = Mathf.Abs(dotProductCur);
            dotProductToRotate = dotProductCur;

            Vector3 rotForwardCur = inputJointMotors[0].myTransform.right;
            rotForwardCur.y = b.y;
            angleToDesiredDirection = Vector3.Angle(rotForwardCur, b) - 90f;
        }

    }
    public CharacterMotor GetClosestCharacter(float _range) {
        CharacterMotor characterMotorCur = null;
        if (GameManager.instance != null &&
            GameManager.instance.characters != null &&
            GameManager.instance.characters.Count > 0) {
            float minDist = _range;
            for (int i = 0; i < GameManager.instance.characters.Count; i++) {
                CharacterMotor cAt = GameManager.instance.characters[i];
                if (cAt != this) {
                    if (!cAt.dead) {
                        if (cAt.myAreaScript == GameManager.instance.curPlayerArea) {
                            if (!cAt.notActiveAttack) {
                                if (cAt.isActive &&
                                    !cAt.isFriendly) {
                                    Vector3 a = cAt.inputJointMotors[0].myTransform.position;
                                    Vector3 b = inputJointMotors[0].myTransform.position;
                                    b.y = a.y;
                                    float dist = Vector3.Distance(a, b);
                                    if (dist <= minDist) {
                                        minDist = dist;
                                        characterMotorCur = cAt;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return characterMotorCur;
    }
    public void SetCombatTarget(CharacterMotor _target) {
        if (_target != null) {
            focusTransform = _target.inputJointMotors[0].myTransform;
            focusCharacter = _target;
            if (focusCharacter.playerControlled) {
                GameManager.instance.charactersTargetingPlayer++;
                if (GameManager.instance.charactersTargetingPlayer == 1) {
                    MusicManager.instance.combatSource0.Stop();
                    MusicManager.instance.combatSource0.Play();
                    MusicManager.instance.combatSource1.Stop();
                    MusicManager.instance.combatSource1.Play();
                }
            }
        }
        hostile = true;
    }
    public void ResetCombatTarget() {
        if (focusCharacter != null) {
            if (focusCharacter.playerControlled) {
                GameManager.instance.charactersTargetingPlayer--;
            }
        }
        focusTransform = null;
        focusCharacter = null;
        waspInSting = false;
        hostile = false;
    }
    public void ApplyExternalForce(Vector3 _dir, float _force) {
        externalForceTarget += (_dir * _force);
        externalForceTarget.y = 0f;
    }
    public void ApplyExternalForceSlow(Vector3 _dir, float _force) {
        externalForceSlowTarget += (_dir * _force);
        externalForceSlowTarget.y = 0f;
    }
    public void Freeze(int _duration) {
        if (jointMotors != null && jointMotors.Count > 0) {
            for (int i = 0; i < jointMotors.Count; i++) {
                CustomJointMotor curMot = jointMotors[i];
                if (curMot != null) {
                    curMot.Freeze(true);
                }
            }
        }
        freezeCounter = 0;
        freezeDur = _duration;
        freeze = true;
    }
    public void UnFreeze() {
        if (jointMotors != null && jointMotors.Count > 0) {
            for (int i = 0; i < jointMotors.Count; i++) {
                CustomJointMotor curMot = jointMotors[i];
                if (curMot != null) {
                    curMot.UnFreeze(true);
                }
            }
        }
        freeze = false;
    }
    void ApplyRotation() {
        if (rotateJointMotors != null && rotateJointMotors.Count > 0) {
            for (int i = 0; i < rotateJointMotors.Count; i++) {
                CustomJointMotor curMot = rotateJointMotors[i];
                if (curMot != null) {
                    if (!curMot.ragdollMode) {
                        float comp = Mathf.Clamp(dotProductToRotate, 0.1f, 1f);
                        float force = focusTransform == null ? 30f : 100f;
                        if (inAttack) {
                            force = 40f;
                        }
                        if (myCharacterType == CharacterType.Frog) {
                            if (inDodge) {
                                force = 200f;
                            }
                        }
                        if (myCharacterType == CharacterType.HourglassBeetle) {
                            if (inDodge) {
                                force = 200f;
                            }
                        }
                        if (myCharacterType == CharacterType.Wasp) {
                            if (waspInSting) {
                                force = 200f;
                            }
                        }
                        float divideAmount = force / comp;
                        Transform curTransform = curMot.myTransform;
                        Rigidbody curRigidBody = curMot.myRigidbody;
                        Vector3 counterForce = curRigidBody.angularVelocity * -1f;
                        Vector3 finalForce = angularVelocityController.Update(counterForce, Time.deltaTime);
                        curRigidBody.AddTorque(finalForce);
                        Vector3 a = rotateTarget.position - curTransform.position;
                        Vector3 b = curTransform.forward;
                        b.y = a.y;
                        Vector3 headingErrorTorque = Vector3.Cross(b, a);
                        Vector3 finalForceCur = headingController.Update(headingErrorTorque, Time.deltaTime);
                        curRigidBody.AddTorque(finalForceCur * divideAmount);
                    }
                }
            }
        }
        if (!dead) {
            float inputGiveForce = 0.5f;
            float noInputGiveForce = 20f;
            float forceCur = inputGiven ? inputGiveForce : noInputGiveForce;
            for (int i = 0; i < footJointMotors.Count; i++) {
                footJointMotors[i].myRigidbody.drag = forceCur;
                footJointMotors[i].myRigidbody.angularDrag = forceCur;
            }
            for (int i = 0; i < kneeJointMotors.Count; i++) {
                kneeJointMotors[i].myRigidbody.drag = forceCur;
                kneeJointMotors[i].myRigidbody.angularDrag = forceCur;
            }
            rotateJointMotors[0].myRigidbody.drag = forceCur;
            rotateJointMotors[0].myRigidbody.angularDrag = forceCur;
        }
    }
    void ApplyForces() {

        Vector3 moveDirCur = moveDirPrevious;
        moveDirCur = Vector3.ClampMagnitude(moveDirCur, 1f);

        // parameters
        float hipSpringDefault = 600f;
        float hipSpringWeapon = 300f;
        float hipSpringBlock = 1000f;
        float hipSpringStunned = 600f;
        float hipSpringClash = 10000f;
        float handOffsetMag = 1.5f;

        // elbow anchor
        for (int i = 0; i < elbowJointMotors.Count; i++) {
            int sideSign = i == 0 ? 1 : -1;
            //
            Vector3 connectedAnchor = elbowConnectedAnchorOriginal[i];
            if (elbowJointMotors[i].myConfigurableJoint != null) {
                if (weaponDrawn) {
                    float offsetY = 0f;
                    if (i == 0) {
                        offsetY = 0.5f;
                    }
                    if (!stunned) {
                        connectedAnchor.x += handOffsetMag * offsetY;
                        connectedAnchor.y += handOffsetMag * 0.5f;
                        connectedAnchor.z = handOffsetMag;
                    }
                    //
                    if (stunned) {
                        connectedAnchor.x += 1.5f * -sideSign;
                        connectedAnchor.z -= 1.5f;
                        connectedAnchor.y += 1.25f;
                        float mFactor = Time.time * 10f;
                        float mFactorMag = 1f;
                        float add = Mathf.Sin(mFactor) * mFactorMag;
                        float add2 = Mathf.Cos(mFactor) * mFactorMag * sideSign;
                        Vector3 addTotal = new Vector3(0f, add2, add) * Mathf.Clamp(1f + externalForceCur.magnitude * 5f, 1f, 2f);
                        connectedAnchor.x += addTotal.x;
                        connectedAnchor.y += addTotal.y;
                        connectedAnchor.z += addTotal.z;
                    }
                }

                //
                float defaultC = weaponDrawn ? hipSpringWeapon : hipSpringDefault;
                if (blocking) {
                    defaultC = hipSpringBlock;
                }
                if (stunned) {
                    defaultC = hipSpringStunned;
                }
                if (parryForceCur > 0.05f) {
                    defaultC = hipSpringDefault;
                }
                if (inClash) {
                    defaultC = hipSpringClash;
                }
                defaultC = hipSpringDefault;
                JointDrive drive = elbowJointMotors[i].myConfigurableJoint.xDrive;
                JointDrive driveY = elbowJointMotors[i].myConfigurableJoint.yDrive;
                JointDrive driveZ = elbowJointMotors[i].myConfigurableJoint.zDrive;
                drive.positionSpring = defaultC;
                driveY.positionSpring = defaultC;
                driveZ.positionSpring = defaultC;
                elbowJointMotors[i].myConfigurableJoint.xDrive = drive;
                elbowJointMotors[i].myConfigurableJoint.yDrive = driveY;
                elbowJointMotors[i].myConfigurableJoint.zDrive = driveZ;
                elbowJointMotors[i].myConfigurableJoint.connectedAnchor = connectedAnchor;
            }
        }

        // hand anchor
        for (int i = 0; i < handJointMotors.Count; i++) {
            int sideSign = i == 0 ? 1 : -1;
            //
            Vector3 connectedAnchor = handConnectedAnchorOriginal[i];
            if (handJointMotors[i].myConfigurableJoint != null) {
                if (weaponDrawn) {
                    float offsetY = 0f;
                    if (i == 0) {
                        offsetY = 1f;
                    }
                    float offsetHorDir = -(4f * attackDirHor);
                    if (attackDirHorInt == 0) {
                        offsetHorDir *= 0.5f;
                    }
                    if (!stunned) {
                        connectedAnchor.x += handOffsetMag * offsetY + offsetHorDir;
                        connectedAnchor.y += handOffsetMag * 1.75f;
                        connectedAnchor.z = handOffsetMag * 2f;
                    }

                    //
                    if (!stunned) {
                        Vector3 impactDirLocal = inputJointMotors[0].myTransform.InverseTransformDirection(impactDirCur);
                        float impactPushMag = 4f;
                        connectedAnchor.x += impactDirLocal.x * impactPushMag;
                        connectedAnchor.z += impactDirLocal.z * impactPushMag;
                    }

                    //
                    if (stunned) {
                        connectedAnchor.x += 1.5f * -sideSign;
                        connectedAnchor.z -= 1.5f;
                        connectedAnchor.y += 1.25f;
                        float mFactor = Time.time * 10f;
                        float mFactorMag = 1f;
                        float add = Mathf.Sin(mFactor) * mFactorMag;
                        float add2 = Mathf.Cos(mFactor) * mFactorMag * sideSign;
                        Vector3 addTotal = new Vector3(0f, add2, add) * Mathf.Clamp(1f + externalForceCur.magnitude * 5f, 1f, 2f);
                        connectedAnchor.x += addTotal.x;
                        connectedAnchor.y += addTotal.y;
                        connectedAnchor.z += addTotal.z;
                    }
                }

                //
                if (i == 0) {
                    float yAdd = 0f;

                    //
                    if (inAttack || tryToAttack) {

                        //
                        int hInt = attackDirHorInt == 0 ? 0 : 1;
                        if (tryToAttack) {
                            hInt = attackDirHorInt == 0 ? 1 : 0;
                        }

                        // charging
                        if (attackCounter <= Mathf.RoundToInt(attackDur * 0.25f)) {
                            connectedAnchor.x = hInt == 0 ? 12f : -6f;
                            connectedAnchor.y = 2f;
                            connectedAnchor.z = 0.5f;
                        }
                        else {
                            //
                            float mAdd = 5f;
                            float mAdd2 = 2.5f;
                            float mPercent = BasicFunctions.ConvertRange(attackCounter, 0f, attackDur, -1f, 1f);
                            float hPos = (mAdd * 0.25f) * attackDirHor + Mathf.Sin(mPercent * mAdd2) * -(mAdd * 1.25f);
                            if (hInt == 1) {
                                hPos -= mAdd * 0.5f;
                            }
                            hPos *= attackDirHor;
                            connectedAnchor.x = hPos;
                            yAdd = Mathf.Cos(mPercent * 2.5f) * attackOffsetY;
                            float zAmount = (mAdd * 0.25f) + Mathf.Cos(mPercent * mAdd2) * (mAdd * 1.5f);
                            connectedAnchor.z = zAmount;
                        }
                    }

                    //
                    if (blocking) {
                        connectedAnchor.x = 7f;
                        connectedAnchor.z = 2f;
                        connectedAnchor.y = 2f;
                        if (!stunned) {
                            Vector3 impactDirLocal = inputJointMotors[0].myTransform.InverseTransformDirection(impactDirCur);
                            float impactPushMag = 4f;
                            connectedAnchor.x += impactDirLocal.x * impactPushMag;
                            connectedAnchor.z += impactDirLocal.z * impactPushMag;
                        }
                    }

                    //
                    if (!dead) {
                        float parryAct = parryForceCur * 10f;
                        connectedAnchor.z += parryAct;
                        connectedAnchor.y += parryAct * 0.5f;
                    }

                    //
                    Vector3 handPosFinal = handJointMotors[i].myTransform.position;
                    handPosFinal.y = shoulderJointMotors[i].myTransform.position.y;
                    handPosFinal.y += yAdd;

                    //
                    if (inClash) {
                        Vector3 posA = inputJointMotors[0].myTransform.position;
                        Vector3 posB = clashedWith.inputJointMotors[0].myTransform.position;
                        posB.y = posA.y;
                        //
                        Vector3 posMid = BasicFunctions.LerpByDistance(posA, posB, Vector3.Distance(posA, posB) * 0.275f);
                        posMid += Vector3.up * 0.125f;
                        //
                        handPosFinal = posMid;
                        handJointMotors[i].myRigidbody.isKinematic = true;
                    }

                    //
                    if (blocking) {
                        if (!inClash) {
                            handPosFinal.y -= 0.125f;
                        }
                    }

                    //
                    handJointMotors[i].myTransform.position = handPosFinal;
                }

                //
                float defaultC = weaponDrawn ? hipSpringWeapon : hipSpringDefault;
                if (blocking) {
                    defaultC = hipSpringBlock;
                }
                if (stunned) {
                    defaultC = hipSpringStunned;
                }
                if (parryForceCur > 0.05f) {
                    defaultC = hipSpringDefault;
                }
                if (inClash) {
                    defaultC = hipSpringClash;
                }
                JointDrive drive = handJointMotors[i].myConfigurableJoint.xDrive;
                JointDrive driveY = handJointMotors[i].myConfigurableJoint.yDrive;
                JointDrive driveZ = handJointMotors[i].myConfigurableJoint.zDrive;
                drive.positionSpring = defaultC;
                driveY.positionSpring = defaultC;
                driveZ.positionSpring = defaultC;
                handJointMotors[i].myConfigurableJoint.xDrive = drive;
                handJointMotors[i].myConfigurableJoint.yDrive = driveY;
                handJointMotors[i].myConfigurableJoint.zDrive = driveZ;
                handJointMotors[i].myConfigurableJoint.connectedAnchor = connectedAnchor;
            }
        }

        //
        if (moving) {
            for (int i = 0; i < shoulderJointMotors.Count; i++) {
                shoulderJointMotors[i].myRigidbody.AddForce(shoulderJointMotors[i].myTransform.forward * (dotProductToRotate - 1.25f), ForceMode.Acceleration);
            }
        }

        //
        float multi = 0.0375f;
        float angleToCur = angleToDesiredDirection * -multi;
        spineAngleTarget = angleToCur;
        spineAngleCur = Mathf.Lerp(spineAngleCur, spineAngleTarget, 5f * Time.deltaTime);

        // height
        Vector3 impactDirCurLocal = inputJointMotors[0].myTransform.InverseTransformDirection(impactDirCur);
        float clampCur = 2f;
        float spineYAngleToAdd = Mathf.Clamp(externalForceCur.magnitude, -clampCur, clampCur);

        //
        spineHeight = 3.75f;
        switch (myCharacterType) {
            case CharacterType.Fly:
                spineHeight = 2.5f;
                break;
            case CharacterType.GenericWeak:
                spineHeight = 3f;
                break;
            case CharacterType.Frog:
                spineHeight = 3.25f;
                break;
            case CharacterType.HeavyBug:
                spineHeight = 4f;
                break;
            case CharacterType.Ant:
                spineHeight = 3f;
                break;
            case CharacterType.Wasp:
                spineHeight = 3.75f;
                break;
        }


        if (isBrother) {
            spineHeight = 1.875f;
        }

        //
        if (frogAttackWithTongue) {
            float add = 4f;
            bool isAttack = frogTongueAttackCounter >= Mathf.RoundToInt(frogTongueAttackDur * 0.75f);
            spineYAngleToAdd = isAttack ? add : -add;
            if (isAttack) {
                if (!frogPlayedTongueAttackSound) {
                    AudioManager.instance.PlaySound(myGeneralAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterTalkClips0), 0.6f, 0.8f, 0.625f, 0.675f, pitchAdd);
                    frogPlayedTongueAttackSound = true;
                }
            }
        }

        //
        if (waspInSting) {
            float mag = 3f;
            spineYAngleToAdd = waspInStingCounter >= Mathf.RoundToInt(waspInStingDur * 0.5f) ? -mag : mag;
        }


        //
        spineJointMotors[0].myHingeJoint.connectedAnchor = new Vector3(
            spineAngleCur + (impactDirCurLocal.x * 2f),
            spineHeight,
            spineYAngleToAdd
        );


        // feet curve
        if (footJointMotors != null && footJointMotors.Count > 0) {
            for (int i = 0; i < footJointMotors.Count; i++) {
                //
                bool isMe = i == legTurn;
                int otherFootIndex = i != 0 ? 0 : 1;
                float axisMulti = i == 0 ? 1f : -1f;
                //
                float footKickPercentCur = BasicFunctions.ConvertRange(kickCounter, 0f, kickDur * 1f, -1f, 1f);
                //
                float dotAdd = 5f * dotProductToRotate;
                float distComp = inAttack ? 0.25f : 0.75f;
                if (blocking) {
                    distComp = 0.25f;
                }
                if (inKick) {
                    distComp = 0.5f;
                }
                if (stunned) {
                    distComp = 0.75f;
                }
                if (inClash) {
                    distComp = 1f;
                }
                if (playerControlled) {
                    if (GameManager.instance.playerInMonologue) {
                        distComp = 0.25f;
                    }
                }
                if (myCharacterType == CharacterType.Fly) {
                    distComp *= 0.75f;
                }
                if (myCharacterType == CharacterType.GenericWeak) {
                    distComp = 0.25f;
                }
                if (myCharacterType == CharacterType.Ant) {
                    if (notActiveAttack) {
                        distComp *= 2f;
                    }
                }
                if (isDarkFrog) {
                    distComp *= 1.5f;
                }
                if (myCharacterType == CharacterType.HourglassBeetle) {

                    //
                    distComp *= 0.675f;
                    if (inDigAttack) {
                        distComp *= 0.925f;
                    }
                }

                // sinistarral
                Vector3 hipCur = hipJointMotors[i].myTransform.position;

                //
                if (isMe && !inDodge) {
                    hipCur += moveDirCur * distComp;
                }
                Vector3 futureHeadPosForce = (hipCur - footJointMotors[i].myTransform.position).normalized * dotAdd;
                futureHeadPosForce.y = footForceCur[i].y;

                //
                if (!moving) {
                    futureHeadPosForce.x = 0f;
                    futureHeadPosForce.z = 0f;
                }

                //
                Vector3 kneeAnc = kneeAnchorOriginal[i];
                Vector3 kneeConAnc = kneeConnectedAnchorOriginal[i];
                Vector3 hipAnc = hipAnchorOriginal[i];
                Vector3 hipConAnc = hipConnectedAnchorOriginal[i];
                if (myCharacterType == CharacterType.Frog) {
                    if (frogPreparingJump || frogLandJump) {
                        kneeAnc.y = -0.75f;
                        hipAnc.y = -0.75f;
                        hipAnc.x = axisMulti * -2.5f;
                    }
                    if (inDodge) {
                        kneeAnc.y = -1.75f;
                        hipAnc.y = -1.75f;
                        hipAnc.x = axisMulti * -1.25f;
                    }
                }
                if (myCharacterType == CharacterType.Wasp) {
                    if (waspInSting) {
                        kneeAnc.y = -0.75f;
                        hipAnc.y = -0.75f;
                        hipAnc.x = axisMulti * -2.5f;
                    }
                    else if (inDodge) {
                        kneeAnc.y = -1.75f;
                        hipAnc.y = -1.75f;
                        hipAnc.x = -1.25f * axisMulti;
                    }
                }
                if (myCharacterType == CharacterType.HourglassBeetle) {
                    if (inDodge) {
                        kneeAnc.y = -1.75f;
                        hipAnc.y = -1.75f;
                        hipAnc.x = axisMulti * -1.25f;
                    }
                }

                //
                if (isMe && inKick) {
                    futureHeadPosForce.y = 2.5f;
                    Vector3 inputD = inputJointMotors[0].myTransform.forward;
                    inputD.y = 0f;
                    float kickForcePower = 12f;
                    float kickAmount = Mathf.Sin(Mathf.Pow(footKickPercentCur, 1f) * 2f) * kickForcePower;
                    futureHeadPosForce += inputD * kickAmount;
                }

                //
                if (isMe) {
                    if (footJointMotors[otherFootIndex].myTransform.position.y <= footHeight[otherFootIndex]) {
                        float slow = 1f;
                        futureHeadPosForce.x *= slow;
                        futureHeadPosForce.z *= slow;
                        Vector3 posMyi = footJointMotors[i].myTransform.position;
                        Vector3 posOther = footJointMotors[otherFootIndex].myTransform.position;
                        posOther.y = posMyi.y;
                        float dotCur = Vector3.Dot((posOther - posMyi).normalized, footJointMotors[i].myTransform.forward);
                        if (!inKick) {
                            if (moving) {
                                if (dotCur > 0f) {
                                    futureHeadPosForce += footJointMotors[i].myTransform.forward * (Vector3.Distance(posMyi, posOther) * 6f);
                                }
                            }
                        }

                        //
                        if (footCharacterControllers[i].enabled) {
                            if (!inDodge &&
                                !frogPreparingJump) {

                                // hourglass beetle dig shake
                                if (myCharacterType == CharacterType.HourglassBeetle) {
                                    if (inDigAttack) {
                                        float tMod = Time.time * 6f;
                                        float mMod = 2f;
                                        float addMod = Mathf.Sin(tMod) * mMod;
                                        futureHeadPosForce += inputJointMotors[0].myTransform.right * addMod;
                                    }
                                }

                                //
                                footCharacterControllers[i].Move(futureHeadPosForce * Time.deltaTime);
                            }
                        }

                        //
                        if (!inKick &&
                            !inDodge) {

                            //
                            Vector3 axisUpCur = moveDirCur * 17.5f;
                            kneeJointMotors[i].myRigidbody.AddForce(axisUpCur, ForceMode.Acceleration);
                            hipJointMotors[i].myRigidbody.AddForce(axisUpCur * -0.75f, ForceMode.Acceleration);
                            shoulderJointMotors[i].myRigidbody.AddForce(axisUpCur * 0.125f, ForceMode.Acceleration);

                        }
                    }
                }

                //
                Vector3 footPos = footJointMotors[i].myTransform.position;
                if (myCharacterType == CharacterType.Fly ||
                    myCharacterType == CharacterType.Wasp) {
                    Vector3 hipPosCur = hipJointMotors[i].myTransform.position;
                    hipPosOnDodge[i] = hipPosCur;
                }

                //
                if (inDodge) {

                    //
                    Vector3 hipPos = hipPosOnDodge[i];
                    footPos.x = hipPos.x;
                    footPos.z = hipPos.z;

                    //
                    float heightCompCur = 1.425f;

                    //
                    if (myCharacterType == CharacterType.Wasp) {
                        if (waspInSting) {
                            if (waspInStingCounter < Mathf.RoundToInt(waspInStingDur * 0.5f)) {
                                heightCompCur += 2f;
                            }
                            else {
                                heightCompCur += 0.5f;
                            }
                        }
                    }

                    //
                    footPos.y = footHeight[i] + heightCompCur * jumpForceCur;
                    footPos.y += jumpGrav;

                    //
                    float kickHMin = 8f;
                    footPos.y = Mathf.Clamp(footPos.y, -kickHMin, kickHMin);

                    // add force in direction
                    if (myCharacterType != CharacterType.Fly &&
                        myCharacterType != CharacterType.Wasp) {

                        //
                        Vector3 dodgeDirCur = dodgeDir;
                        dodgeDirCur.y = 0f;
                        //
                        float addCur = 3.25f;
                        if (myCharacterType == CharacterType.Frog) {
                            addCur = 1.25f;
                        }
                        if (myCharacterType == CharacterType.HourglassBeetle) {
                            addCur = 1.25f;
                        }
                        //
                        footPos += dodgeDirCur * addCur * jumpForceCur;
                    }

                    //
                    if (playerControlled &&
                        focusTransform != null) {
                        Vector3 currentPosCur = footPos;
                        Vector3 targetPosCur = focusTransform.position;
                        targetPosCur.y = currentPosCur.y;
                        Vector3 diffCur = (targetPosCur - currentPosCur).normalized;
                        footPos += diffCur * jumpForceCur * 0.25f;
                    }

                    //
                    Vector3 moveToCur = footPos - footJointMotors[i].myTransform.position;
                    if (footCharacterControllers[i].enabled) {
                        footCharacterControllers[i].Move(moveToCur);
                    }

                    // fly movedir add
                    if (myCharacterType == CharacterType.Fly ||
                        myCharacterType == CharacterType.Wasp) {
                        //
                        Vector3 dirCurrentlyA = moveDirLate;
                        dirCurrentlyA += (Vector3.ClampMagnitude(externalForceCur, 1f) * 0.25f);
                        if (attackCounter < Mathf.RoundToInt(attackDur * 0.325f)) {
                            Vector3 attackForward = inputJointMotors[0].myTransform.forward;
                            float factorPow = 2.25f;
                            if (myCharacterType == CharacterType.Wasp) {
                                factorPow = 2.25f;
                            }
                            dirCurrentlyA.x += attackForward.x * factorPow;
                            dirCurrentlyA.z += attackForward.z * factorPow;
                        }
                        //
                        moveDirFly = Vector3.Lerp(moveDirFly, dirCurrentlyA, 5f * Time.deltaTime);
                        Vector3 finDirCur = moveDirFly;

                        //
                        float factorCur = 0.125f;
                        if (myCharacterType == CharacterType.Wasp) {
                            factorCur = 0.15f;
                        }
                        //
                        if (myCharacterType == CharacterType.Wasp) {
                            if (waspInSting) {

                                //
                                float spFactor = -0.1f;
                                if (waspInStingCounter >= Mathf.RoundToInt(waspInStingDur * 0.5f)) {
                                    spFactor = 1f;
                                }

                                //
                                Vector3 startCur = inputJointMotors[0].myTransform.position;
                                Vector3 endCur = focusCharacter.inputJointMotors[0].myTransform.position;
                                endCur.y = startCur.y;
                                Vector3 dirCur = (endCur - startCur).normalized;
                                float pow = 3f * spFactor;
                                finDirCur.x = dirCur.x * pow;
                                finDirCur.y = dirCur.y * pow * 1f;
                                finDirCur.z = dirCur.z * pow;
                            }
                        }

                        //
                        if (!waspInSting) {
                            float tFactor = Time.time * 10f;
                            float tFactorPow = 0.0875f;
                            if (myCharacterType == CharacterType.Wasp) {
                                tFactorPow = 0.1f;
                            }

                            //
                            finDirCur.y = Mathf.Sin(tFactor) * tFactorPow;
                        }

                        //
                        float t3Factor = Time.time * 2f;
                        float t3Factor2 = Time.time * 4f;
                        float t3FactorPow = 0.375f;
                        float t3FactorPow2 = 0.225f;
                        float compXCur = Mathf.Sin(t3Factor) * t3FactorPow;
                        float compZCur = Mathf.Cos(t3Factor2) * t3FactorPow2;
                        finDirCur += (inputJointMotors[0].myTransform.forward * compXCur);
                        finDirCur += (inputJointMotors[0].myTransform.right * compZCur);

                        //
                        finDirCur.x *= factorCur;
                        finDirCur.z *= factorCur;

                        //
                        if (footCharacterControllers[i].enabled) {
                            footCharacterControllers[i].Move(finDirCur);
                        }

                        //
                        Debug.DrawLine(inputJointMotors[0].myTransform.position, inputJointMotors[0].myTransform.position + finDirCur, Color.black);

                    }

                }
                else {
                    moveDirFly = Vector3.zero;
                }

                //
                kneeJointMotors[i].myHingeJoint.anchor = kneeAnc;
                kneeJointMotors[i].myHingeJoint.connectedAnchor = kneeConAnc;
                hipJointMotors[i].myHingeJoint.anchor = hipAnc;
                hipJointMotors[i].myHingeJoint.connectedAnchor = hipConAnc;

                //
                if (!weaponDrawn || swordTransform == null) {
                    if (elbowJointMotors[i].myConfigurableJoint == null) {
                        ConfigurableJoint conf = GameObjectExtension.AddComponent<ConfigurableJoint>(elbowJointMotors[i].gameObject, elbowConfigurableJointBackup[i]);
                        elbowJointMotors[i].myConfigurableJoint = conf;
                    }
                    if (moving) {
                        if (handJointMotors.Count >= i + 1) {
                            if (handJointMotors[i] != null) {
                                if (handJointMotors[i].myRigidbody != null) {
                                    //
                                    float comp = 0.675f;
                                    //
                                    Vector3 axisVelX = moveDirCur * 0.75f * comp;
                                    axisVelX += Vector3.up * 0.25f * comp;
                                    Vector3 axisVelZ = moveDirCur * 0.25f * comp;
                                    if (!isMe) {
                                        handJointMotors[i].myRigidbody.AddForce(axisVelX * 1f, ForceMode.Acceleration);
                                        elbowJointMotors[i].myRigidbody.AddForce(axisVelZ * -1f, ForceMode.Acceleration);
                                    }
                                    else {
                                        handJointMotors[i].myRigidbody.AddForce(axisVelX * -1f, ForceMode.Acceleration);
                                        elbowJointMotors[i].myRigidbody.AddForce(axisVelZ * -1f, ForceMode.Acceleration);
                                    }
                                }
                            }
                        }
                    }
                }
                else if (!stunned) {
                    // parent to sword, moves the elbow to sword hand position
                    Vector3 elbow = elbowJointMotors[i].myTransform.position;
                    Vector3 sword = swordTransform.position;
                    Vector3 posToLerpTo = BasicFunctions.LerpByDistance(elbow, sword, Vector3.Distance(elbow, sword) * 0.5f);
                    elbowJointMotors[1].myTransform.position = posToLerpTo;

                    //
                    if (handJointMotors[1].myConfigurableJoint != null) {
                        Destroy(handJointMotors[1].myConfigurableJoint);
                    }
                    handJointMotors[1].myTransform.position = swordTransform.position;
                    handJointMotors[1].myRigidbody.isKinematic = true;
                }
                else if (handJointMotors[1].myConfigurableJoint == null) {
                    ConfigurableJoint conf = handJointMotors[1].myGameObject.AddComponent<ConfigurableJoint>();
                    CopyConfigurableJointData(1, ref conf);
                    handJointMotors[1].myConfigurableJoint = conf;
                    handJointMotors[1].myRigidbody.isKinematic = false;
                }

                // foot tips
                float curvatureConstMultiplier = 150f;
                float extraForceMax = 30f;
                float fCurvatureAngle = Mathf.Clamp(Mathf.Abs(footJointMotors[i].myTransform.position.y - footHeight[i]) * curvatureConstMultiplier, 0f, extraForceMax);
                if (isMe) {
                    if (inKick) {
                        fCurvatureAngle = 90f;
                    }
                }
                footTipTransforms[i].localRotation = Quaternion.Euler(fCurvatureAngle, 0f, 0f);
            }
        }

    }
    void UpdateVisuals() {

        // body
        if (bodyTransform != null) {
            Vector3 pos = pelvisJointMotors[0].myTransform.position;
            Vector3 dir = (spineJointMotors[0].myTransform.position - pos).normalized;
            pos += dir * -0.1f;
            bodyTransform.position = pos;
            Quaternion rot = Quaternion.LookRotation(dir, pelvisJointMotors[0].myTransform.forward);
            rot *= Quaternion.Euler(-90f, 180f, 0f);
            bodyTransform.rotation = rot;
            if (myCharacterType == CharacterType.Wasp) {
                if (waspStingTransform != null) {
                    waspStingLocalRotTarget = waspStingLocalRotOriginal;
                    if (waspInSting) {
                        if (waspInStingCounter >= Mathf.RoundToInt(waspInStingDur * 0.5f)) {
                            waspStingLocalRotTarget *= Quaternion.Euler(-45f, 0f, 0f);
                        }
                        else {
                            waspStingLocalRotTarget *= Quaternion.Euler(45f, 0f, 0f);
                        }
                    }
                    else {
                        waspStingLocalRotTarget *= Quaternion.Euler(20f, 0f, 0f);
                    }
                    waspStingLocalRotCur = Quaternion.Lerp(waspStingLocalRotCur, waspStingLocalRotTarget, 20f * Time.deltaTime);
                    waspStingTransform.localRotation = waspStingLocalRotCur;
                }
            }
        }

        // head
        if (headTransform != null) {
            Vector3 posA = pelvisJointMotors[0].myTransform.position;
            Vector3 posB = spineJointMotors[0].myTransform.position;
            Vector3 dir = (posB - posA).normalized;
            headTransform.position = posB;
            if (!lookAtPlayer) {
                Quaternion rot = Quaternion.LookRotation(dir, pelvisJointMotors[0].myTransform.forward);
                rot *= Quaternion.Euler(-90f, 180f, 0f);
                headTransform.rotation = rot;
            }
            else {
                Vector3 s = myTransform.position;
                Vector3 v = GameManager.instance.playerCharacter.headTransform.position;
                v.y -= 1f;
                Quaternion rot = Quaternion.LookRotation((v - s).normalized);
                headTransform.rotation = Quaternion.Lerp(headTransform.rotation, rot, 5f * Time.deltaTime);
            }
        }

        // sword
        if (!dead) {
            if (swordGameObject != null) {
                Vector3 handPos = handJointMotors[0].myTransform.position;
                swordTransform.position = handPos;

                //
                Vector3 swordPos = swordTransform.position;
                Vector3 dirForHit = (shoulderJointMotors[1].myTransform.position - swordPos).normalized;

                //
                float attackPercentCur = BasicFunctions.ConvertRange(attackCounter, 0f, attackDur, -0.5f, 1f);
                swingFacTarget = Mathf.Sin(attackPercentCur * 2f) * 90f;
                if (attackDirHorInt == 1) {
                    swingFacTarget += 45f;
                }
                swingFacCur = Mathf.Lerp(swingFacCur, swingFacTarget, 20f * Time.deltaTime);

                //
                float rotVel = 90f;

                //
                Quaternion rotFacCur = Quaternion.LookRotation(-dirForHit);
                if (!blocking) {
                    if (attackStopCounter < attackStopDur) {
                        rotFacCur *= Quaternion.Euler(0f, 0f, -90f * attackDirHor) * Quaternion.Euler(swingFacCur, 0f, 0f);
                    }
                    else {
                        rotFacCur *= Quaternion.Euler(20f, 0f, 0f);
                        rotVel = 7.5f;
                    }
                }
                if (blocking) {
                    rotFacCur *= Quaternion.Euler(0f, 0f, 70f);
                    rotFacCur *= Quaternion.Euler(-30f, 0f, 0f);
                    rotVel = 40f;
                }

                //
                if (inClash) {
                    rotVel = 90f;
                    Vector3 posA = inputJointMotors[0].myTransform.position;
                    rotFacCur = Quaternion.LookRotation((clashedWith.inputJointMotors[0].myTransform.position - posA).normalized);
                    rotFacCur *= Quaternion.Euler(45f, 0f, 0f);
                }

                //
                swordTransform.rotation = Quaternion.Lerp(swordTransform.rotation, rotFacCur, rotVel * Time.deltaTime);

                //
                swordRotPrev = swordTransform.rotation;
            }
        }

        //
        if (!dead &&
            !ragdollOnStart) {
            if (wingTransforms != null && wingTransforms.Count > 0) {
                for (int i = 0; i < wingTransforms.Count; i++) {
                    float mFactor = Time.time * 20f;
                    float mFactorMag = 12.5f;
                    if (stunned) {
                        mFactorMag *= 1.25f;
                    }
                    float wingDir = i == 0 ? 1f : -1f;
                    float add = Mathf.Sin(mFactor) * mFactorMag;
                    if (!inDodge) {
                        if (moving) {
                            wingRotTarget[i] = Quaternion.Euler(moveDirPrevious.magnitude * (-(mFactorMag * 0.5f * wingDir) + (add * wingDir)), 0f, 0f);
                        }
                        else {
                            wingRotTarget[i] = Quaternion.identity;
                        }
                    }
                    else {
                        float mFactor2 = Time.time * 40f;
                        float mFactorMag2 = 120f;
                        float add2 = Mathf.Sin(mFactor2) * mFactorMag2;
                        wingRotTarget[i] = Quaternion.Euler((0.25f + jumpForceCur) * (-(mFactorMag2 * 0.675f * wingDir) + (add2 * wingDir)), 0f, 0f);
                    }

                    //
                    wingRotCur[i] = Quaternion.Lerp(wingRotCur[i], wingRotTarget[i], 10f * Time.deltaTime);
                    wingTransforms[i].localRotation = wingRotOriginal[i] * wingRotCur[i];

                    //
                    if (playerControlled) {
                        wingMeshRenderers[i].enabled = SetupManager.instance.playerGotWings;
                    }
                    else {
                        if (myCharacterType == CharacterType.HeavyBug ||
                            (GameManager.instance.woundedBugCharacter == this && SetupManager.instance.playerGetsWingsFromWoundedBug)) {
                            wingMeshRenderers[i].enabled = !SetupManager.instance.playerGotWings;
                        }
                    }
                }
            }
        }

        // tongue
        if (hasTongue) {
            Vector3 tongueBasePos = headTransform.position;
            tongueBasePos += headTransform.forward * 0.175f;
            tongueBasePos += headTransform.up * 0.15f;

            //
            if (tongueStickCounter >= tongueStickDur) {
                tongueTipPosTarget = tongueBasePos;
                tongueTipPosTarget += headTransform.forward * 0.075f;
                tongueTipPosTarget += Vector3.up * -0.125f;
                tongueTipPosExtra = Vector3.Lerp(tongueTipPosExtra, Vector3.zero, 10f * Time.deltaTime);
                tongueTipPosTarget += tongueTipPosExtra;
                if (frogTongueAttackCounter >= Mathf.RoundToInt(frogTongueAttackDur * 0.75f) &&
                    frogAttackWithTongue &&
                    focusCharacter != null) {
                    Vector3 posA = tongueBasePos;
                    Vector3 posB = focusCharacter.inputJointMotors[0].myTransform.position;
                    posB.y = posA.y;
                    Vector3 conAdd = (posB - posA).normalized;
                    float yDiv = Vector3.Distance(posA, posB) * 0.675f;
                    tongueTipPosTarget += new Vector3(
                        conAdd.x * yDiv,
                        0.25f + conAdd.y * yDiv,
                        conAdd.z * yDiv
                    );
                    tongueTipTransform.localScale = Vector3.one * (tongueTipScaleOriginal * 2f);
                }
                else {
                    tongueTipTransform.localScale = Vector3.one * tongueTipScaleOriginal;
                }

                //
                float factorMulti = frogAttackWithTongue ? 0.875f : 0.925f;
                tongueTipPosAdd = BasicFunctions.SpringVector(tongueTipPosAdd, tongueTipPosCur, tongueTipPosTarget, 0.01f, 0.05f, 0.5f, factorMulti);
                tongueTipPosCur += tongueTipPosAdd;

            }
            else { // froze
                Vector3 estTarget = tongueStickCharacter.spineJointMotors[0].myTransform.position;
                estTarget += tongueStickCharacter.spineJointMotors[0].myTransform.forward * 0.175f;
                tongueTipPosTarget = estTarget;
                tongueTipPosCur = tongueTipPosTarget;
                tongueTipPosAdd = Vector3.zero;
            }

            //
            myTongueTubeRenderer.doDraw = isActive;

            //
            if (myTongueTubeRenderer.doDraw &&
                myTongueTubeRenderer != null &&
                myTongueTubeRenderer.vertices != null &&
                myTongueTubeRenderer.vertices.Length > 0) {
                myTongueTubeRenderer.vertices[0].point = tongueBasePos;
                myTongueTubeRenderer.vertices[1].point = tongueTipPosCur;
            }

            //
            if (myCharacterType == CharacterType.Frog) {
                if (tongueBaseTransform != null) {
                    tongueBaseTransform.position = tongueBasePos;
                }
                if (tongueTipTransform != null) {
                    tongueTipTransform.position = tongueTipPosCur;
                }
            }
        }

        // hourglass beetle
        if (myCharacterType == CharacterType.HourglassBeetle) {

            //
            bool active = false;

            //
            if (inDigAttack) {
                active = true;
            }

            //
            if (active) {
                if (digParticlesOrbTransform != null) {
                    digParticlesOrbSclTarget = digParticlesOrbSclOriginal;
                    digParticlesOrbSclTarget *= 0.75f;
                    float vary = 0.25f;
                    float signX = Mathf.Sign(Random.Range(-1f, 1f));
                    float signY = Mathf.Sign(Random.Range(-1f, 1f));
                    float signZ = Mathf.Sign(Random.Range(-1f, 1f));
                    digParticlesOrbSclTarget.x += Random.Range(vary * 0.25f, vary) * signX;
                    digParticlesOrbSclTarget.y += Random.Range(vary * 0.25f, vary) * signY;
                    digParticlesOrbSclTarget.z += Random.Range(vary * 0.25f, vary) * signZ;
                    digParticlesOrbSclCur = Vector3.Lerp(digParticlesOrbSclCur, digParticlesOrbSclTarget, 7.5f * Time.deltaTime);
                    digParticlesOrbTransform.localScale = digParticlesOrbSclCur;
                    Vector3 posCurrentA = inputJointMotors[0].myTransform.position;
                    posCurrentA.y = 0.5f;
                    digParticlesOrbTransform.position = posCurrentA;
                }
                if (digParticlesTransform != null) {
                    Vector3 posCurrentA = inputJointMotors[0].myTransform.position;
                    posCurrentA.y = 0.5f;
                    digParticlesTransform.position = posCurrentA;
                }
            }

            //
            if (digParticlesOrbObject != null) {
                digParticlesOrbObject.SetActive(active);
            }

            //
            if (digParticlesObject != null) {
                digParticlesObject.SetActive(active);
            }
        }

        //
        if (isOutro) {
            if (smallTeaCupTransform != null) {
                Vector3 posCurrentA = handJointMotors[0].myTransform.position;
                posCurrentA += Vector3.up * 0.05f;
                smallTeaCupTransform.position = posCurrentA;
            }
        }
    }
    public void GetStunned(int _duration) {
        canBlockCounter = 0;
        canBlockDur = _duration;
        canBlock = false;
        blockCounter = blockDur;
        stunnedCounter = 0;
        stunnedDur = _duration;
        stunned = true;
        inAttack = false;
        attackCounter = attackDur;
        attackStopCounter = attackStopDur;
        waspStingWaitCounter = 0;
        waspInSting = false;
        waspInStingCounter = waspInStingDur;
        waspStingHasLanded = true;
        AudioManager.instance.PlaySound(myGeneralAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterStunnedClips0), 0.9f, 1.2f, 0.35f, 0.375f, pitchAdd);
    }
    public void InitClash(int _duration, CharacterMotor _with) {
        clashCounter = 0;
        clashDur = _duration;
        clashedWith = _with;
        inClash = true;
        canBlock = false;
        canBlockCounter = 0;
        canBlockDur = _duration;
        inAttack = false;
        attackCounter = attackDur;
        attackStopCounter = attackStopDur;
        inKick = false;
        kickCounter = kickDur;
        canKickCounter = canKickDur;
        Vector3 posA = inputJointMotors[0].myTransform.position;
        Vector3 posB = _with.inputJointMotors[0].myTransform.position;
        Vector3 posMid = BasicFunctions.LerpByDistance(posA, posB, Vector3.Distance(posA, posB) * 0.5f);
        posMid += Vector3.up * 0.125f;
        float scl = 0.5f;
        PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.whiteOrbPrefabs[0], posMid, Quaternion.identity, scl);
        float scl2 = 0.25f;
        PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.impactParticlesPrefabs[0], posMid, Quaternion.LookRotation(Vector3.up), scl2);
        AudioManager.instance.PlaySound(myGeneralAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.weaponClashClips0), 0.7f, 1.2f, 0.4f, 0.425f);
    }
    public void SetDead(CharacterMotor _characterKilledBy, bool _applyForce, bool _applySpecialForce, Vector3 _specialForceAdd, Vector3 _specialTorqueAdd, bool _fromData) {
        if (!dead) {

            //
            if (charactersLeading != null &&
                charactersLeading.Count > 0) {
                int highestID = 0;
                CharacterMotor newLeader = null;
                List<CharacterMotor> lastQueue = new List<CharacterMotor>();
                for (int i = 0; i < charactersLeading.Count; i++) {
                    CharacterMotor cAt = charactersLeading[i];
                    if (charactersLeading.Count > 0) {
                        int curID = Mathf.Abs(cAt.myGameObject.GetInstanceID());
                        if (curID > highestID &&
                            cAt.myAreaScript == myAreaScript) {
                            highestID = curID;
                            newLeader = cAt;
                        }
                        lastQueue.Add(cAt);
                    }
                    else if (cAt != this) {
                        newLeader = cAt;
                    }
                }
                if (newLeader != null) {
                    GameManager.instance.playerCharacter.SetCombatTarget(newLeader);
                    newLeader.notActiveAttackLeaderFollow = null;
                    newLeader.notActiveAttack = false;
                    newLeader.charactersLeading = new List<CharacterMotor>();
                    for (int i = 0; i < lastQueue.Count; i++) {
                        CharacterMotor cAt = lastQueue[i];
                        if (cAt != newLeader) {
                            if (cAt.myAreaScript == newLeader.myAreaScript) {
                                if (cAt != this) {
                                    cAt.notActiveAttack = true;
                                    cAt.notActiveAttackLeaderFollow = newLeader;
                                    newLeader.charactersLeading.Add(cAt);
                                }
                            }
                        }
                    }
                }
            }

            //
            for (int i = 0; i < handJointMotors.Count; i++) {
                if (handJointMotors[i].myConfigurableJoint == null) {
                    ConfigurableJoint conf = handJointMotors[i].myGameObject.AddComponent<ConfigurableJoint>();
                    CopyConfigurableJointData(i, ref conf);
                    handJointMotors[i].myConfigurableJoint = conf;
                }
            }

            //
            if (jointMotors != null && jointMotors.Count > 0) {
                for (int i = 0; i < jointMotors.Count; i++) {
                    CustomJointMotor curMot = jointMotors[i];
                    if (curMot != null) {
                        curMot.EnterRagdollMode();
                    }
                }
            }

            //
            for (int i = 0; i < elbowJointMotors.Count; i++) {
                elbowJointMotors[i].myConfigurableJoint.connectedAnchor = elbowConnectedAnchorOriginal[i];
            }
            for (int i = 0; i < handJointMotors.Count; i++) {
                handJointMotors[i].myConfigurableJoint.connectedAnchor = handConnectedAnchorOriginal[i];
            }
            for (int i = 0; i < kneeJointMotors.Count; i++) {
                kneeJointMotors[i].myHingeJoint.connectedAnchor = kneeConnectedAnchorOriginal[i];
            }

            //
            if (_applyForce) {
                Vector3 force = myHittableScript.myHitDir;
                force += (Vector3.up * 1f);
                float mt = 40f;
                spineJointMotors[0].myRigidbody.AddForce(force * mt, ForceMode.Impulse);
                if (_characterKilledBy != null) {
                    Vector3 dir = spineJointMotors[0].myTransform.forward;
                    Vector3 from = inputJointMotors[0].myTransform.position;
                    Vector3 to = _characterKilledBy.inputJointMotors[0].myTransform.position;
                    to.y = from.y;
                    dir = (to - from).normalized;
                    spineJointMotors[0].myRigidbody.AddTorque(dir * 40f, ForceMode.Impulse);
                }
            }
            else {
                for (int i = 0; i < jointMotors.Count; i++) {
                    CustomJointMotor curMot = jointMotors[i];
                    if (curMot != null) {
                        if (curMot.myRigidbody != null) {
                            curMot.myRigidbody.velocity = Vector3.zero;
                            curMot.myRigidbody.angularVelocity = Vector3.zero;
                        }
                    }
                }
            }

            //
            if (_applySpecialForce) {
                spineJointMotors[0].myRigidbody.AddForce(_specialForceAdd, ForceMode.Impulse);
                spineJointMotors[0].myRigidbody.AddTorque(_specialTorqueAdd, ForceMode.Impulse);
            }

            //
            if (!_fromData) {
                if (swordWeaponScript != null) {
                    bool sendToQueue = true;
                    if (playerControlled) {
                        sendToQueue = false;
                    }
                    swordWeaponScript.Dropped(ref self, true, sendToQueue, true);
                    if (meleeWeaponTrailScript != null) {
                        meleeWeaponTrailScript.Emit = false;
                    }
                }
            }
            else {
                if (swordWeaponScript != null) {
                    swordWeaponScript.Clear();
                }
            }

            //
            if (myHittableScript != null) {
                if (GameManager.instance != null &&
                    GameManager.instance.hittables != null &&
                    GameManager.instance.hittables.Count > 0) {
                    if (GameManager.instance.hittables.Contains(myHittableScript)) {
                        GameManager.instance.hittables.Remove(myHittableScript);
                    }
                    Destroy(myHittableScript);
                }
            }

            //
            ResetCombatTarget();

            //
            if (myStatusMarker != null) {
                myStatusMarker.active = false;
            }

            //
            if (!isFriendly) {
                if (!playerControlled) {
                    if (!ragdollOnStart) {
                        List<LeafCurrency> channeledInto = new List<LeafCurrency>();
                        Vector3 posDrop = inputJointMotors[0].myTransform.position;
                        posDrop.y = 0.875f;
                        switch (myCharacterType) {
                            case CharacterType.Fly:
                                {
                                    int howManyGreen = Mathf.RoundToInt(Random.Range(1f, 2f));
                                    for (int i = 0; i < howManyGreen; i++) {
                                        LeafCurrency curCurr = PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.leafCurrencyPrefabs[0], posDrop, Quaternion.identity, 1f).GetComponent<LeafCurrency>();
                                        curCurr.myCurrencyType = LeafCurrency.CurrencyType.Green;
                                        channeledInto.Add(curCurr);
                                    }
                                }
                                //
                                {
                                    int howManyBlue = 0;
                                    if (Random.value <= 0.01f) {
                                        howManyBlue = 1;
                                    }
                                    for (int i = 0; i < howManyBlue; i++) {
                                        LeafCurrency curCurr = PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.leafCurrencyPrefabs[0], posDrop, Quaternion.identity, 1f).GetComponent<LeafCurrency>();
                                        curCurr.myCurrencyType = LeafCurrency.CurrencyType.Blue;
                                        channeledInto.Add(curCurr);
                                    }
                                }
                                break;
                            default: {
                                    int howManyGreen = Mathf.RoundToInt(Random.Range(1f, 2f));
                                    for (int i = 0; i < howManyGreen; i++) {
                                        LeafCurrency curCurr = PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.leafCurrencyPrefabs[0], posDrop, Quaternion.identity, 1f).GetComponent<LeafCurrency>();
                                        curCurr.myCurrencyType = LeafCurrency.CurrencyType.Green;
                                        channeledInto.Add(curCurr);
                                    }
                                }
                                break;
                            case CharacterType.Frog: {
                                    //
                                    {
                                        int howManyGreen = Mathf.RoundToInt(Random.Range(2f, 3f));
                                        for (int i = 0; i < howManyGreen; i++) {
                                            LeafCurrency curCurr = PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.leafCurrencyPrefabs[0], posDrop, Quaternion.identity, 1f).GetComponent<LeafCurrency>();
                                            curCurr.myCurrencyType = LeafCurrency.CurrencyType.Green;
                                            channeledInto.Add(curCurr);
                                        }
                                    }
                                    //
                                    {
                                        int howManyBlue = 1;
                                        for (int i = 0; i < howManyBlue; i++) {
                                            LeafCurrency curCurr = PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.leafCurrencyPrefabs[0], posDrop, Quaternion.identity, 1f).GetComponent<LeafCurrency>();
                                            curCurr.myCurrencyType = LeafCurrency.CurrencyType.Blue;
                                            channeledInto.Add(curCurr);
                                        }
                                    }
                                }
                                break;
                        }

                        //
                        if (myCharacterType == CharacterType.Wasp ||
                            (myCharacterType == CharacterType.Frog && !isDarkFrog) ||
                            myCharacterType == CharacterType.HourglassBeetle) {
                            if (SetupManager.instance.bossesDefeatedCount >= 2) {
                                doNotDropCurrency = true;
                            }
                        }
                        //
                        if (!doNotDropCurrency) {
                            if (!ragdollOnStart) {
                                if (channeledInto != null &&
                                    channeledInto.Count > 0) {
                                    for (int i = 0; i < channeledInto.Count; i++) {
                                        LeafCurrency curCurr = channeledInto[i];
                                        if (curCurr != null) {
                                            curCurr.isActive = true;
                                            curCurr.myAreaScript = GameManager.instance.curPlayerArea;
                                            float forceAmounnCur = 0.5f;
                                            float signX = Mathf.Sign(Random.Range(-1f, 1f));
                                            float signY = Mathf.Sign(Random.Range(-1f, 1f));
                                            float addX = Random.Range(forceAmounnCur * 0.5f, forceAmounnCur) * signX;
                                            float addY = Random.Range(forceAmounnCur * 0.5f, forceAmounnCur) * signY;
                                            curCurr.forceAddTarget += GameManager.instance.playerCharacter.inputJointMotors[0].myTransform.forward * Random.Range(0.25f, 0.5f);
                                            curCurr.forceAddTarget.x += addX;
                                            curCurr.forceAddTarget.z += addY;
                                            curCurr.droppedByNpc = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //
            if (!ragdollOnStart) {
                if (!playerControlled) {
                    if (myCharacterType == CharacterType.Frog &&
                        isDarkFrog) {
                        AchievementHelper.UnlockAchievement("ACHIEVEMENT_DARKFROGKILLED");
                    }
                }
            }

            //
            if (playerControlled) {
                GameManager.instance.playerDead = true;
                SetupManager.instance.playerGraphicsIndexPrevious = SetupManager.instance.playerGraphicsIndex;
                if (SetupManager.instance.playerGotWings) {
                    SetupManager.instance.playerGetsWingsFromWoundedBug = true;
                }
                SetupManager.instance.canSkipIntro = true;
            }

            //
            if (!_fromData && !ragdollOnStart) {
                if (myCharacterType == CharacterType.Frog) {
                    if (!isDarkFrog) {
                        SetupManager.instance.playerDefeatedFrog = true;
                        SetupManager.instance.bossesDefeatedCount++;
                        AchievementHelper.UnlockAchievement("ACHIEVEMENT_FROGKILLED");
                    }
                }
                if (myCharacterType == CharacterType.Wasp) {
                    SetupManager.instance.playerDefeatedWasp = true;
                    SetupManager.instance.bossesDefeatedCount++;
                    AchievementHelper.UnlockAchievement("ACHIEVEMENT_WASPKILLED");
                }
                if (myCharacterType == CharacterType.HourglassBeetle) {
                    SetupManager.instance.playerDefeatedTigerBeetle = true;
                    SetupManager.instance.bossesDefeatedCount++;
                    AchievementHelper.UnlockAchievement("ACHIEVEMENT_TIGERBEETLEKILLED");
                }

                //
                if (SetupManager.instance.bossesDefeatedCount >= 3) {
                    if ((myCharacterType == CharacterType.Frog && !isDarkFrog) ||
                        myCharacterType == CharacterType.Wasp || myCharacterType == CharacterType.HourglassBeetle) {
                        Vector3 posDrop = inputJointMotors[0].myTransform != null ? inputJointMotors[0].myTransform.position : inputJointMotors[0].transform.position;
                        posDrop.y = 0.925f;
                        GinsengScript ginsengScriptCur = PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.ginsengPrefabs[0], posDrop, Quaternion.identity, 1f).GetComponent<GinsengScript>();
                        if (ginsengScriptCur != null) {
                            ginsengScriptCur.isActive = true;
                            ginsengScriptCur.myAreaScript = GameManager.instance.curPlayerArea;
                            float forceAmounnCur = 1.25f;
                            float signX = Mathf.Sign(Random.Range(-1f, 1f));
                            float signY = Mathf.Sign(Random.Range(-1f, 1f));
                            float addX = Random.Range(forceAmounnCur * 0.75f, forceAmounnCur) * signX;
                            float addY = Random.Range(forceAmounnCur * 0.75f, forceAmounnCur) * signY;
                            Transform characterLookAt = GameManager.instance.playerCharacter != null && GameManager.instance.playerCharacter.inputJointMotors != null && GameManager.instance.playerCharacter.inputJointMotors[0].myTransform != null ? GameManager.instance.playerCharacter.inputJointMotors[0].myTransform : GameManager.instance.playerCharacter.inputJointMotors[0].transform;
                            ginsengScriptCur.forceAddTarget += characterLookAt.forward * Random.Range(0.25f, 0.5f);
                            ginsengScriptCur.forceAddTarget.x += addX;
                            ginsengScriptCur.forceAddTarget.z += addY;
                        }
                    }
                }

                //
                if (!ragdollOnStart) {
                    if ((myCharacterType == CharacterType.Frog && !isDarkFrog) ||
                        myCharacterType == CharacterType.Wasp || myCharacterType == CharacterType.HourglassBeetle) {
                        AudioManager.instance.PlaySound(GameManager.instance.globalAudioSource2, AudioManager.instance.intro0[0], 0.6f, 0.975f, 0.0625f, 0.075f);
                    }
                }

                //
                if (playerControlled) {
                    AudioManager.instance.PlaySound(GameManager.instance.globalAudioSource2, AudioManager.instance.intro0[1], 0.2f, 0.275f, 0.0625f, 0.075f);
                }

                //
                if (!playerControlled) {
                    SetupManager.instance.enemyDefeatedIndex.Add(myIndex);
                }
            }

            //
            if (SetupManager.instance.loadedSaveFile) {
                if (ragdollOnStart) {
                    if (SetupManager.instance.playerGrabbedGinseng == false) {
                        if (SetupManager.instance.bossesDefeatedCount >= 3) {
                            if ((myCharacterType == CharacterType.Frog && !isDarkFrog) ||
                                myCharacterType == CharacterType.Wasp || myCharacterType == CharacterType.HourglassBeetle) {
                                Vector3 posDrop = inputJointMotors[0].myTransform != null ? inputJointMotors[0].myTransform.position : inputJointMotors[0].transform.position;
                                posDrop.y = 0.925f;
                                GinsengScript ginsengScriptCur = PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.ginsengPrefabs[0], posDrop, Quaternion.identity, 1f).GetComponent<GinsengScript>();
                                if (ginsengScriptCur != null) {
                                    ginsengScriptCur.isActive = true;
                                    ginsengScriptCur.myAreaScript = GameManager.instance.curPlayerArea;
                                    float forceAmounnCur = 1.25f;
                                    float signX = Mathf.Sign(Random.Range(-1f, 1f));
                                    float signY = Mathf.Sign(Random.Range(-1f, 1f));
                                    float addX = Random.Range(forceAmounnCur * 0.75f, forceAmounnCur) * signX;
                                    float addY = Random.Range(forceAmounnCur * 0.75f, forceAmounnCur) * signY;
                                    Transform characterLookAt = GameManager.instance.playerCharacter != null && GameManager.instance.playerCharacter.inputJointMotors != null && GameManager.instance.playerCharacter.inputJointMotors[0].myTransform != null ? GameManager.instance.playerCharacter.inputJointMotors[0].myTransform : GameManager.instance.playerCharacter.inputJointMotors[0].transform;
                                    ginsengScriptCur.forceAddTarget += characterLookAt.forward * Random.Range(0.25f, 0.5f);
                                    ginsengScriptCur.forceAddTarget.x += addX;
                                    ginsengScriptCur.forceAddTarget.z += addY;
                                }
                            }
                        }
                    }
                }
            }

            //
            dead = true;
        }
    }
    public void EquipWeapon() {
        if (swordRigidbody != null) {
            swordRigidbody.isKinematic = true;
            swordRigidbody.useGravity = false;
            swordRigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX;
        }
        if (swordMeshCollider != null) {
            swordMeshCollider.enabled = false;
        }
    }
    public void DropWeapon() {
        if (swordRigidbody != null) {
            swordRigidbody.isKinematic = false;
            swordRigidbody.useGravity = true;
            swordRigidbody.constraints = RigidbodyConstraints.None;
        }
        if (swordMeshCollider != null) {
            swordMeshCollider.enabled = true;
        }

        //
        if (swordRigidbody != null) {
            Vector3 forceAmountCur = Vector3.up * 1f;
            float forcePowerCur = 4f;
            swordRigidbody.maxAngularVelocity = 20f;
            swordRigidbody.AddForce(forceAmountCur * forcePowerCur, ForceMode.Impulse);
            swordRigidbody.AddTorque(swordTransform.right * 4f, ForceMode.Impulse);
        }

    }
    public void InitAttack() {
        float fluct = 0.125f;
        attackOffsetY = inDodge && playerControlled ? 0.375f : Random.Range(-fluct, fluct);
        attackHasLanded = false;
        inAttack = true;
        float counterBack = playerControlled ? 0.175f : 1f;
        if (inDodge && playerControlled) {
            counterBack = 0.375f;
        }
        int atCounterCur = Mathf.RoundToInt(attackDur * counterBack);
        attackCounter = -atCounterCur;
        attackStopCounter = 0;
        attackDirHor = attackDirHorInt == 1 ? 1f : -1f;
        attackDirHorInt = attackDirHorInt == 1 ? 0 : 1;

        //
        Invoke("PlayAttackSound", atCounterCur * 0.02f);
    }
    void PlayAttackSound() {
        if (!GameManager.instance.inMenu) {
            AudioManager.instance.PlaySound(myCombatAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.weaponSwingClips0), 0.7f, 1.2f, 0.05f, 0.075f);
            //
            if (inDodge) {
                AudioManager.instance.PlaySound(myGeneralAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterKickClips0), 0.9f, 1.2f, 0.425f, 0.475f, pitchAdd);
            }
        }
    }
    void PlayKickSound() {
        if (!GameManager.instance.inMenu) {
            AudioManager.instance.PlaySound(myCombatAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.weaponSwingClips0), 1.1f, 1.3f, 0.05f, 0.075f);
            //
            AudioManager.instance.PlaySound(myGeneralAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterKickClips0), 0.9f, 1.2f, 0.425f, 0.475f, pitchAdd);
        }
    }
    public void InitKick() {
        kickCounter = 0;
        canKickCounter = 0;
        inKick = true;
        kickHasLanded = false;
        Vector3 forceDir = inputJointMotors[0].myTransform.forward;
        forceDir.y = 0f;
        float forceCur = 1f;
        ApplyExternalForce(forceDir, forceCur);
        Invoke("PlayKickSound", kickDur * 0.0125f);
    }
    public void InitWaspSting() {
        waspInStingDur = 90;
        waspInStingCounter = 0;
        waspStingHasLanded = false;
        if (focusCharacter != null) {
            waspStingTargetPos = focusCharacter.inputJointMotors[0].myTransform.position;
            waspStingTargetPos.y = 0.5f;
            waspStingDir = (waspStingTargetPos - inputJointMotors[0].myTransform.position).normalized;
        }
        waspStingWaitDurMin = 180;
        waspStingWaitDurMax = 300;
        waspStingWaitDur = Mathf.RoundToInt(Random.Range(waspStingWaitDurMin, waspStingWaitDurMax));
        waspStingWaitCounter = 0;
        waspInSting = true;

        //
        Invoke("PlayWaspStingAudio", 1f);

        //
        Debug.Log("wasp wants to sting! || " + Time.time.ToString());

    }
    void PlayWaspStingAudio() {
        AudioManager.instance.PlaySound(myFootstepAudioSource, AudioManager.instance.buzzClips0[0], 1.1f, 1.4f, 0.1f, 0.125f);
    }
    public void InitDigAttack() {
        digAttackWaitDur = Mathf.RoundToInt(Random.Range(digAttackWaitDurMin, digAttackWaitDurMax));
        digAttackWaitCounter = 0;
        inDigAttack = true;
        digAttackHasLanded = false;

        //
        AudioManager.instance.PlaySound(myStatusAudioSource, AudioManager.instance.rockHit0[0], 0.325f, 0.425f, 0.025f, 0.0325f);
    }
    public void StopDigAttack() {
        inDigAttack = false;
        digAttackHasLanded = true;
        digAttackWaitCounter = 0;

        //
        PrefabManager.instance.SpawnPrefab(PrefabManager.instance.whiteOrbPrefabs[0], inputJointMotors[0].myTransform.position, Quaternion.identity, 1.125f);
    }
    public void InitDodge(int _duration, bool _randomDirection) {
        if (playerControlled) {
            AudioManager.instance.PlaySound(myFootstepAudioSource, AudioManager.instance.buzzClips0[0], 0.4f, 0.7f, 0.1f, 0.125f);
        }

        //
        if (myCharacterType != CharacterType.Fly &&
            myCharacterType != CharacterType.Wasp) {
            for (int i = 0; i < hipJointMotors.Count; i++) {
                CustomJointMotor hCur = hipJointMotors[i];
                if (hCur != null) {
                    hipPosOnDodge[i] = hCur.myTransform.position;
                }
            }
        }

        //
        float jumpAmount = 1f;
        switch (myCharacterType) {
            case CharacterType.Fly:
                jumpAmount = 0.275f;
                break;
            case CharacterType.Frog:
                jumpAmount = 3.75f;
                break;
            case CharacterType.Wasp:
                jumpAmount = 0.325f;
                break;
            case CharacterType.HourglassBeetle:
                jumpAmount = 2.25f;
                break;
        }
        jumpForceTarget = jumpAmount;

        //
        jumpForceCur = 0f;
        jumpGrav = 0f;
        if (_randomDirection == false) {
            dodgeDir = moveDirLate;
        }
        else { // enemy frog
            Vector3 curPos = inputJointMotors[0].myTransform.position;
            Vector3 dirPos = roamPosOriginal;
            curPos.y = 0f;
            dirPos.y = 0f;
            if (focusCharacter != null) {
                float xRange = 1f;
                float comp = 1f;
                if (myCharacterType == CharacterType.HourglassBeetle) {
                    comp = -2.75f;
                }
                float mComp = comp * xRange;
                dirPos = focusCharacter.inputJointMotors[0].myTransform.position + focusCharacter.inputJointMotors[0].myTransform.forward * -mComp;
                dirPos.y = 0f;
            }
            else {
                float xRange = 1f;
                float fluctX = (Mathf.Sign(Random.Range(-1f, 1f)) * Random.Range(xRange * 0.5f, xRange));
                float fluctZ = (Mathf.Sign(Random.Range(-1f, 1f)) * Random.Range(xRange * 0.5f, xRange));
                dirPos.x += fluctX;
                dirPos.z += fluctZ;
            }
            Vector3 diff = dirPos - curPos;
            dodgeDir.x = diff.x;
            dodgeDir.z = diff.z;
        }
        dodgeDir = Vector3.ClampMagnitude(dodgeDir, 1f);
        externalForceTarget = Vector3.zero;
        externalForceCur = externalForceTarget;
        externalForceSlowTarget = Vector3.zero;
        externalForceSlowCur = externalForceSlowTarget;
        dodgeCounter = 0;
        dodgeDur = _duration;
        inDodge = true;
        hInput = 0f;
        vInput = 0f;
        moveDir = Vector3.zero;
        moveDirLate = Vector3.zero;
        moveDirPrevious = Vector3.zero;
        moveDirFly = Vector3.zero;

        //
        if (myCharacterType == CharacterType.Frog) {
            AudioManager.instance.PlaySound(myGeneralAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterKickClips0), 1.1f, 1.4f, 0.2f, 0.25f, pitchAdd);
        }

    }
    public void EnterArea(AreaScript _area, GameManager.AreaEnterType _enterType) {
        //
        Transform pinToTransformCur = null;
        if (_area != null) {
            switch (_enterType) {
                case GameManager.AreaEnterType.Left:
                    pinToTransformCur = _area.spawnTransformLeft;
                    break;
                case GameManager.AreaEnterType.Right:
                    pinToTransformCur = _area.spawnTransformRight;
                    break;
                case GameManager.AreaEnterType.Front:
                    pinToTransformCur = _area.spawnTransformFront;
                    break;
                case GameManager.AreaEnterType.Back:
                    pinToTransformCur = _area.spawnTransformBack;
                    break;
            }
        }
        PinToTransform(pinToTransformCur);
        areaEnterPinToTransform = pinToTransformCur;
        areaEnterDur = 10;
        areaEnterCounter = 0;
    }
    public void PinToTransform(Transform _to) {
        if (_to != null) {

            //
            externalForceTarget = Vector3.zero;
            externalForceCur = externalForceTarget;
            externalForceSlowTarget = Vector3.zero;
            externalForceSlowCur = externalForceSlowTarget;
            dodgeCounter = dodgeDur;
            kickCounter = kickDur;
            blockCounter = blockDur;
            attackCounter = attackDur;
            attackStopCounter = attackStopDur;
            stepCounter = 0;
            inDodge = false;
            inAttack = false;
            blocking = false;
            inKick = false;
            pinToTransformDur = 10;
            pinToTransformCounter = 0;
            beingPinned = true;

            //
            if (jointMotors != null && jointMotors.Count > 0) {
                for (int i = 0; i < jointMotors.Count; i++) {
                    CustomJointMotor curMot = jointMotors[i];
                    if (curMot != null) {
                        bool freeze = curMot != rotateJointMotors[0];
                        curMot.RestoreToOriginal(freeze);
                    }
                }
            }

            //
            Vector3 posCur = _to.position;
            Quaternion rotCur = _to.rotation;
            jointContainer.position = posCur;
            jointContainer.rotation = rotCur;
        }
    }
    public void Store() {
        if (GameManager.instance != null &&
            GameManager.instance.enemyCharacterMotors != null) {
            myIndex = GameManager.instance.enemyCharacterMotors.Count;
            if (SetupManager.instance.enemyDefeatedIndex != null &&
                SetupManager.instance.enemyDefeatedIndex.Count > 0) {
                if (SetupManager.instance.enemyDefeatedIndex.Contains(myIndex)) {
                    if (myCharacterType != CharacterType.GenericWeak) { // generic weak are unique in a way
                        ragdollOnStart = true;
                    }
                }
            }
            GameManager.instance.enemyCharacterMotors.Add(this);
        }
    }
    public void CopyHingeJointData(int _index, ref HingeJoint _joint) {
        HingeJointData HingeJointDataCur = kneeHingeJointBackup[_index];
        _joint.connectedBody = HingeJointDataCur.connectedBody;
        _joint.anchor = HingeJointDataCur.anchor;
        _joint.axis = HingeJointDataCur.axis;
        _joint.autoConfigureConnectedAnchor = HingeJointDataCur.autoConfigureConnectedAnchor;
        _joint.connectedAnchor = HingeJointDataCur.connectedAnchor;
        _joint.useSpring = HingeJointDataCur.useSpring;
        _joint.spring = HingeJointDataCur.jointSpring;
        _joint.enablePreprocessing = HingeJointDataCur.enablePreprocessing;
    }
    public void CopyConfigurableJointData(int _index, ref ConfigurableJoint _joint) {
        ConfigurableJointData ConfigurableJointDataCur = handConfigurableJointBackup[_index];
        _joint.connectedBody = ConfigurableJointDataCur.connectedBody;
        _joint.anchor = ConfigurableJointDataCur.anchor;
        _joint.axis = ConfigurableJointDataCur.axis;
        _joint.autoConfigureConnectedAnchor = ConfigurableJointDataCur.autoConfigureConnectedAnchor;
        _joint.connectedAnchor = ConfigurableJointDataCur.connectedAnchor;
        _joint.secondaryAxis = ConfigurableJointDataCur.secondaryAxis;
        _joint.angularXMotion = ConfigurableJointDataCur.angularXMotion;
        _joint.angularYMotion = ConfigurableJointDataCur.angularYMotion;
        _joint.angularZMotion = ConfigurableJointDataCur.angularZMotion;
        _joint.xDrive = ConfigurableJointDataCur.xDrive;
        _joint.yDrive = ConfigurableJointDataCur.yDrive;
        _joint.zDrive = ConfigurableJointDataCur.zDrive;
        _joint.angularXDrive = ConfigurableJointDataCur.angularXDrive;
        _joint.enablePreprocessing = ConfigurableJointDataCur.enablePreprocessing;
    }

    public struct ConfigurableJointData {
        public Rigidbody connectedBody;
        public Vector3 anchor;
        public Vector3 axis;
        public bool autoConfigureConnectedAnchor;
        public Vector3 connectedAnchor;
        public Vector3 secondaryAxis;
        public ConfigurableJointMotion angularXMotion;
        public ConfigurableJointMotion angularYMotion;
        public ConfigurableJointMotion angularZMotion;
        public JointDrive xDrive;
        public JointDrive yDrive;
        public JointDrive zDrive;
        public JointDrive angularXDrive;
        public bool enablePreprocessing;
    }

    public struct HingeJointData {
        public Rigidbody connectedBody;
        public Vector3 anchor;
        public Vector3 axis;
        public bool autoConfigureConnectedAnchor;
        public Vector3 connectedAnchor;
        public bool useSpring;
        public JointSpring jointSpring;
        public bool enablePreprocessing;
    }
}
