using UnityEngine;

/// <summary>
/// Crossfades the day, low-combat and boss-combat tracks by easing each volume toward a target
/// every frame.
/// </summary>
public class MusicManager : MonoBehaviour
{
    public static MusicManager instance;

    [Header("audioSources")]
    public AudioSource daySource0;
    public AudioSource combatSource0;
    public AudioSource combatSource1;

    float dayVolTarget;
    float dayVolCur;

    float combatVolTarget0;
    float combatVolCur0;

    float combatVolTarget1;
    float combatVolCur1;

    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        dayVolTarget = 0f;
        dayVolCur = dayVolTarget;

        combatVolTarget0 = 0f;
        combatVolCur0 = combatVolTarget0;

        combatVolTarget1 = 0f;
        combatVolCur1 = combatVolTarget1;
    }

    // Update is called once per frame
    void Update()
    {
        float mulVolMax = 5f;

        float volumeVal = 1f;
        float volumeVal_half = volumeVal * 0.5f;

        //day
        if (daySource0 != null)
        {
            //setup
            float songVol = volumeVal * 1f;
            float mulVol = mulVolMax;

            // Fading out the day track under attack uses a slower rate (0.25 per second) than
            // fading it back in (0.625 per second).
            if (GameManager.instance.playerUnderAttack)
            {
                mulVol *= 0.05f;
            }
            else
            {
                mulVol *= 0.125f;
            }

            //set target based on whether the player is in combat or not
            dayVolTarget = (GameManager.instance.playerUnderAttack) ? 0f : songVol;

            //if in intro, outro, title, safe area, or didn't grab the wounded bug weapon, set target to 0
            if
            (
                GameManager.instance.playerInIntro ||
                GameManager.instance.playerInOutro ||
                GameManager.instance.playerInTitle ||
                GameManager.instance.curPlayerArea.isStartingArea ||
                !SetupManager.instance.playerGrabbedWoundedBugWeapon
            )
            {
                dayVolTarget = 0f;
            }

            //move towards target, set source's volume
            dayVolCur = Mathf.Lerp(dayVolCur, dayVolTarget, mulVol * Time.deltaTime);
            // The eased value is scaled by the player's music setting before being applied.
            daySource0.volume = (dayVolCur * SetupManager.instance.musicVolume);

            //if in pause menu, pitch down, and make volume a bit lower
            bool pitchState = GameManager.instance.inMenu || GameManager.instance.playerDead;
            if (pitchState)
            {
                // Subtracting after the scaling means a music setting of 0.375 or lower reaches
                // zero volume in menus or on death; Unity clamps the negative result.
                daySource0.volume -= 0.375f;
            }
            // Half pitch in menus or on death slows the track to half speed.
            daySource0.pitch = pitchState ? volumeVal_half : volumeVal;
        }
        // combatState is true outside the boss area: the low-combat track plays there, and the
        // boss track is silenced.
        bool combatState = true;
        if (GameManager.instance.playerInBossArea)
        {
            combatState = false;
        }

        //low combat
        if (combatSource0 != null)
        {
            //setup
            float songVol = volumeVal * 0.275f;
            float mulVol = mulVolMax;

            if (GameManager.instance.playerUnderAttack)
            {
                // Combat tracks fade at 0.125 per second under attack, so they rise slowly rather
                // than cutting in.
                mulVol *= 0.025f;
            }
            else
            {
                mulVol *= 0.125f;
            }

            //set target based on whether the player is in combat or not
            combatVolTarget0 = (GameManager.instance.playerUnderAttack) ? songVol : 0f;

            //if in the boss area, set the low combat volume to 0
            if (!combatState)
            {
                combatVolTarget0 = 0f;
            }

            //move towards target, set source's volume
            combatVolCur0 = Mathf.Lerp(combatVolCur0, combatVolTarget0, mulVol * Time.deltaTime);
            combatSource0.volume = (combatVolCur0 * SetupManager.instance.musicVolume);

            //if in pause menu, pitch down, and make volume a bit lower
            bool pitchState = GameManager.instance.inMenu || GameManager.instance.playerDead;
            if (pitchState)
            {
                combatSource0.volume -= 0.375f;
            }
            combatSource0.pitch = pitchState ? volumeVal_half : volumeVal;
        }

        //combat
        if (combatSource1 != null)
        {
            //setup
            float songVol = volumeVal * 0.375f;
            float mulVol = mulVolMax;

            // Outside the boss area the boss track's target is zero even under attack.
            if (combatState)
            {
                songVol = 0f;
            }

            if (GameManager.instance.playerUnderAttack)
            {
                mulVol *= 0.025f;
            }
            else
            {
                mulVol *= 0.125f;
            }

            //set target based on whether the player is in combat or not
            combatVolTarget1 = (GameManager.instance.playerUnderAttack) ? songVol : 0f;

            //if not in the boss area, set the combat volume to 0
            if (combatState)
            {
                combatVolTarget1 = 0f;
            }

            //move towards target, set source's volume
            combatVolCur1 = Mathf.Lerp(combatVolCur1, combatVolTarget1, mulVol * Time.deltaTime);
            combatSource1.volume = (combatVolCur1 * SetupManager.instance.musicVolume);

            //if in pause menu, pitch down, and make volume a bit lower
            bool pitchState = GameManager.instance.inMenu || GameManager.instance.playerDead;
            if (pitchState)
            {
                combatSource1.volume -= 0.375f;
            }
            combatSource1.pitch = pitchState ? volumeVal_half : volumeVal;
        }
    }
}
