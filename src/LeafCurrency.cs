/*
 * Runs a collectible leaf pickup that bobs and spins while the player is in its area, drifts when
 * given a push, and adds one to the matching leaf counter when grabbed. Start caches the
 * transforms, records the starting pose, gathers the graphics under "content", shows the one for
 * its currency type, then calls Store. Store registers the pickup in the game manager's list and
 * takes its position there as myIndex. Grab saves that index in the setup manager's grabbed list,
 * and Store reads the same list to start collected pickups as grabbed.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeafCurrency : MonoBehaviour
{
    /// <summary>
    /// Position in GameManager.leafCurrencies at registration; it stays 0 if Store finds no manager
    /// or list.
    /// </summary>
    int myIndex;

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

    /// <summary>
    /// Push applied by Update: this target eases to zero, forceAddCur eases toward it, and each
    /// frame posOriginal moves by an eighth of forceAddCur.
    /// </summary>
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

    /// <summary>
    /// Counts active, unpaused frames, capped at canBeGrabbedDur (40 from Start).
    /// </summary>
    [HideInInspector]
    public int canBeGrabbedCounter;

    [Header("type")]
    public CurrencyType myCurrencyType;

    [HideInInspector]
    public List<GameObject> graphicsObjects;

    [Header("layerMasks")]
    public LayerMask collideLayerMasks;

    /// <summary>
    /// When true, Store skips the saved-grabbed check, so this pickup starts collectible whatever
    /// its index.
    /// </summary>
    [HideInInspector]
    public bool droppedByNpc;

    /// <summary>
    /// UpdateGraphics compares each child's position under content with (int)myCurrencyType, so Red
    /// (2) shows only the third child.
    /// </summary>
    public enum CurrencyType
    {
        //in the same order as what's in the object hierarchy
        Green,
        Blue,
        Red,
    }

    void Start()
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

        //add all content transforms to a list of them
        graphicsObjects = new List<GameObject>();
        // Enumerating a Transform visits its direct children only.
        foreach (Transform iTransform in myContentTransform)
        {
            if (iTransform != null)
            {
                graphicsObjects.Add(iTransform.gameObject);
            }
        }

        canBeGrabbedDur = 40;
        canBeGrabbedCounter = 0;

        UpdateGraphics();

        Store();
    }

    void Update()
    {
        // Hidden content freezes the pickup too, because the motion below only runs while active.
        isActive = !grabbed && myAreaScript == GameManager.instance.curPlayerArea;

        if (myContentObject != null)
        {
            myContentObject.SetActive(isActive);
        }

        if (!GameManager.instance.inMenu && isActive)
        {
            if (canBeGrabbedCounter < canBeGrabbedDur)
            {
                canBeGrabbedCounter++;
            }

            posTarget = posOriginal;
            float bobFreq = Time.time * 10f;
            float bobAmp = 0.1f;
            float bobDisp = Mathf.Sin(bobFreq) * bobAmp;
            // The bob swings y by up to 0.1 either side of posOriginal, with a period of about
            // 0.63 seconds (2π/10).
            posTarget.y += bobDisp;

            forceAddTarget = Vector3.Lerp(forceAddTarget, Vector3.zero, 5f * Time.deltaTime);
            forceAddCur = Vector3.Lerp(forceAddCur, forceAddTarget, 10f * Time.deltaTime);
            // Moving posOriginal rather than posCur makes the push shift the bob centre; a
            // forceAddCur of (1,0,0) moves it 0.125 units per frame.
            posOriginal += forceAddCur * 0.125f;

            float linecastDist = 0.25f;
            Vector3 linecastStart = posCur;
            // Probes 0.25 units ahead along the push, kept level; with zero force the normalized
            // vector is zero and the probe has no length.
            Vector3 linecastEnd = posCur + (forceAddCur.normalized * linecastDist);
            linecastEnd.y = linecastStart.y;
            RaycastHit hit;
            if (Physics.Linecast(linecastStart, linecastEnd, out hit, collideLayerMasks))
            {
                Vector3 targetNormal = hit.normal;
                targetNormal.y = 0f;
                // On a hit, the push becomes the level part of the surface normal times 0.875, set
                // on both fields so it takes effect at once and carries the pickup away from the
                // wall.
                forceAddTarget = targetNormal * 0.875f;
                forceAddCur = forceAddTarget;
            }
            Debug.DrawLine(linecastStart, linecastEnd, Color.red);

            float lerpSpeed = 10f;
            posCur = Vector3.Lerp(posCur, posTarget, lerpSpeed * Time.deltaTime);
            myTransform.position = posCur;

            float rotVel = 150f * Time.deltaTime;
            // Spins the graphics 150 degrees per second about their local y axis.
            myContentTransform.Rotate(0, rotVel, 0);
        }
    }

    void UpdateGraphics()
    {
        for (int iObject = 0; iObject < graphicsObjects.Count; iObject++)
        {
            bool state = iObject == (int)myCurrencyType;
            graphicsObjects[iObject].SetActive(state);
        }
    }

    public void Grab()
    {
        // Guarding on grabbed means repeated calls add to the counter only once.
        if (!grabbed)
        {
            //increase player's money counter
            switch (myCurrencyType)
            {
                case CurrencyType.Green:
                    SetupManager.instance.playerGreenLeafCount += 1;
                    break;
                case CurrencyType.Blue:
                    SetupManager.instance.playerBlueLeafCount += 1;
                    break;
                case CurrencyType.Red:
                    SetupManager.instance.playerRedLeafCount += 1;
                    break;
            }

            //spawn a white orb effect and particles effect
            PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.whiteOrbPrefabs[0], myTransform.position, Quaternion.identity, 0.375f);
            PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.impactParticlesPrefabs[3], myTransform.position, Quaternion.identity, 0.25f);

            //play sound
            AudioManager.instance.PlaySound(GameManager.instance.globalAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.leafCurrencyPickUp0), 0.5f, 0.8f, 0.5f, 0.525f, 0f);

            //store it in the setup manager
            SetupManager.instance.leafCurrencyGrabbedIndex.Add(myIndex);

            //set grabbed state to true
            grabbed = true;
        }
    }

    public void Store()
    {
        // Without a manager or list nothing is registered and myIndex stays 0.
        if (GameManager.instance != null && GameManager.instance.leafCurrencies != null)
        {
            //set index
            myIndex = GameManager.instance.leafCurrencies.Count;

            //set state
            if (!droppedByNpc)
            {
                if (SetupManager.instance.leafCurrencyGrabbedIndex.Count > 0 && SetupManager.instance.leafCurrencyGrabbedIndex.Contains(myIndex))
                {
                    grabbed = true;
                }
            }

            //store
            GameManager.instance.leafCurrencies.Add(this);
        }
    }
}
