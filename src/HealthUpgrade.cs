/*
 * Makes a pickup that raises the player's maximum health; it hovers and spins like the ginseng
 * item but does no collision probing. Init, run from Start, caches the content child and positions
 * and then calls Store. Store gives the pickup an index equal to its registration order in
 * GameManager.healthUpgrades and marks it grabbed if SetupManager already lists that index. Update
 * hides a grabbed pickup or one outside the player's area, and otherwise bobs, drifts and spins
 * it. Grab works once: it counts the upgrade, recomputes and refills the player's health, records
 * the index and may unlock an achievement.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class HealthUpgrade : MonoBehaviour
{
    /// <summary>
    /// Position in GameManager.healthUpgrades at registration; a saved index marks whichever pickup
    /// registers at that position as collected.
    /// </summary>
    private int myIndex;

    [HideInInspector]
    public Transform myTransform;
    [HideInInspector]
    public GameObject myGameObject;

    [HideInInspector]
    public Transform myContentTransform;
    [HideInInspector]
    public GameObject myContentObject;

    [Header("area")]
    public AreaScript myAreaScript;

    [HideInInspector]
    public Vector3 posOriginal;
    [HideInInspector]
    public Vector3 posTarget;
    [HideInInspector]
    public Vector3 posCur;
    [HideInInspector]
    public Vector3 forceAddTarget;
    [HideInInspector]
    public Vector3 forceAddCur;

    [HideInInspector]
    public Quaternion rotOriginal;
    [HideInInspector]
    public Quaternion rotTarget;
    [HideInInspector]
    public Quaternion rotCur;

    [Header("status")]
    public bool isActive;
    public bool grabbed;

    [HideInInspector]
    public int canBeGrabbedDur;
    [HideInInspector]
    public int canBeGrabbedCounter;
    
    /// <summary>
    /// Basic is the only value, so Grab's switch has one case.
    /// </summary>
    public enum CurrencyType { Basic };

    [Header("type")]
    public CurrencyType myCurrencyType;

    void Start()
    {
        Init();
    }

    public void Init()
    {
        myTransform = transform;
        myGameObject = gameObject;

        myContentTransform = myTransform.Find("content");
        myContentObject = myContentTransform.gameObject;

        posOriginal = myTransform.position;
        posTarget = posOriginal;
        posCur = posTarget;

        rotOriginal = myContentTransform.localRotation;
        rotTarget = rotOriginal;
        rotCur = rotTarget;

        canBeGrabbedDur = 40;
        canBeGrabbedCounter = 0;

        // Must be reset before Store, because Store may set it to true for a pickup that was
        // already collected.
        grabbed = false;

        Store();
    }

    void Update()
    {
        isActive = !grabbed && myAreaScript == GameManager.instance.curPlayerArea;

        if (myContentObject != null)
        {
            myContentObject.SetActive(isActive);
        }

        if (!GameManager.instance.inMenu && isActive)
        {
            if(canBeGrabbedCounter < canBeGrabbedDur)
            {
                canBeGrabbedCounter += 1;
            }

            posTarget = posOriginal;

            // Sine at 5 rad/s, one bob about every 1.26 s, ±0.075 units around the anchor.
            float bobFreq = Time.time * 5;
            float bobAmp = 0.075f;
            float bobDisp = Mathf.Sin(bobFreq) * bobAmp;
            posTarget.y += bobDisp;

            forceAddTarget = Vector3.Lerp(forceAddTarget, Vector3.zero, 5 * Time.deltaTime);
            forceAddCur = Vector3.Lerp(forceAddCur, forceAddTarget, 10 * Time.deltaTime);

            // Nothing in this file makes forceAddTarget non-zero, so the drift stays zero unless
            // other code pushes it.
            posOriginal += forceAddCur * 0.125f;

            float lerpSpeed = 10;

            posCur = Vector3.Lerp(posCur, posTarget, lerpSpeed * Time.deltaTime);
            myTransform.position = posCur;

            // The content spins 80 degrees per second about local Y.
            float rotSpeed = 80 * Time.deltaTime;
            myContentTransform.Rotate(0, rotSpeed, 0);
        }
    }

    public void Grab()
    {
        if(grabbed == false)
        {
            switch(myCurrencyType)
            {
                case CurrencyType.Basic:
                    {
                        SetupManager.instance.playerHealthUpgradeCount += 1; 
                    }
                    break;
            }

            Vector3 pos = myTransform.position;
            pos += Vector3.up * 0.425f;

            PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.whiteOrbPrefabs[0], pos, Quaternion.identity, 0.375f);
            PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.impactParticlesPrefabs[3], pos, Quaternion.identity, 0.25f);

            GameManager.instance.playerFoundHealthUpgrade = true;

            // Maximum health = base + 2 per upgrade collected; for example, a base of 10 with
            // three upgrades gives 16, and current HP is refilled to that maximum.
            GameManager.instance.playerHealthMaxCur = GameManager.instance.playerHealthMaxBase + (SetupManager.instance.playerHealthUpgradeCount * 2);
            GameManager.instance.playerCharacter.myHittableScript.hpMax = GameManager.instance.playerHealthMaxCur;
            GameManager.instance.playerCharacter.myHittableScript.hpCur = GameManager.instance.playerHealthMaxCur;
            
            // The grabbed guard above keeps one pickup from adding its index twice in a session.
            SetupManager.instance.healthUpgradeGrabbedIndex.Add(myIndex);

            // The check runs on every grab once nine or more indices are recorded, so the unlock
            // call repeats after the ninth.
            if(SetupManager.instance.healthUpgradeGrabbedIndex.Count >= 9)
            {
                AchievementHelper.UnlockAchievement("ACHIEVEMENT_FLOWERS");
            }

            AudioManager.instance.PlaySound(GameManager.instance.globalAudioSource, AudioManager.instance.healthUpgradePickUp0[0], 0.7f, 0.9f, 0.5f, 0.525f, 0);

            grabbed = true;
        }
    }

    public void Store()
    {
        if(GameManager.instance != null && GameManager.instance.healthUpgrades != null)
        {
            // The index is read before the Add, so the first pickup to register gets 0.
            myIndex = GameManager.instance.healthUpgrades.Count;

            if(SetupManager.instance.healthUpgradeGrabbedIndex.Count > 0)
            {
                if(SetupManager.instance.healthUpgradeGrabbedIndex.Contains(myIndex))
                {
                    grabbed = true;
                }
            }
            
            GameManager.instance.healthUpgrades.Add(this);
        }
    }
}
