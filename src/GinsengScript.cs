/*
 * Makes a ginseng pickup that hovers in place, registers itself with GameManager when it starts
 * and is collected through Grab. Update shows the "content" child only while the item is not
 * grabbed and the player's current area is myAreaScript. While shown and outside a menu, the item
 * bobs around posOriginal, and a decaying push vector moves that anchor; a short horizontal
 * linecast turns the push back off colliders. The root then eases toward the bobbed target and the
 * content spins. Grab spawns effects, plays a sound and sets the ginseng flags on GameManager and
 * SetupManager, and it does this only once.
 */
using UnityEngine;

public class GinsengScript : MonoBehaviour
{
    [HideInInspector]
    public Transform myTransform;
    [HideInInspector]
    public GameObject myGameObject;

    /// <summary>
    /// Child named "content": it is hidden, shown and spun, while the root transform is the part
    /// that moves.
    /// </summary>
    [HideInInspector]
    public Transform myContentTransform;
    [HideInInspector]
    public GameObject myContentObject;

    [Header("area")]
    public AreaScript myAreaScript;    
    
    /// <summary>
    /// Anchor of the bob; it is not fixed, because forceAddCur moves it on every active frame.
    /// </summary>
    [HideInInspector]
    public Vector3 posOriginal;
    [HideInInspector]
    public Vector3 posTarget;
    [HideInInspector]
    public Vector3 posCur;
    /// <summary>
    /// In this file the push is made non-zero only by a linecast hit, and it then decays back to
    /// zero.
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

    /// <summary>
    /// Frame count the counter climbs to while the item is active; Grab in this file does not read
    /// either value.
    /// </summary>
    [HideInInspector]
    public int canBeGrabbedDur;
    [HideInInspector]
    public int canBeGrabbedCounter;

    [Header("layerMasks")]
    public LayerMask collideLayerMasks;
    
    void Start()
    {
        myTransform = transform;
        myGameObject = gameObject;

        // The prefab needs a child named "content"; without it, Find returns null and the next
        // line throws.
        myContentTransform = myTransform.Find("content");
        myContentObject = myContentTransform.gameObject;

        posOriginal = myTransform.position;
        posTarget = posOriginal;
        posCur = posTarget;

        rotOriginal = myContentTransform.localRotation;
        rotTarget = rotOriginal;
        rotCur = rotTarget;


        canBeGrabbedDur = 60;
        canBeGrabbedCounter = 0;

        grabbed = false;

        Store();

        AudioManager.instance.PlaySound(GameManager.instance.globalAudioSource2, AudioManager.instance.intro0[0], 0.9f, 0.975f, 0.075f, 0.0875f, 0);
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
            // Frames spent in a menu or in another area do not count, because the counter only
            // advances inside this block.
            if(canBeGrabbedCounter < canBeGrabbedDur)
            {
                canBeGrabbedCounter += 1;
            }

            posTarget = posOriginal;

            // Sine at 6 rad/s with amplitude 0.075 gives about one full bob every 1.05 s, peaking
            // 0.075 above and below the anchor.
            float bobFreq = Time.time * 6;
            float bobAmp = 0.075f;
            float bobDisp = Mathf.Sin(bobFreq) * bobAmp;
            posTarget.y += bobDisp;

            // Two-stage smoothing: the target decays toward zero at 5*dt and the current value
            // chases the target at 10*dt, so at 60 fps the target loses about 8% each frame.
            forceAddTarget = Vector3.Lerp(forceAddTarget, Vector3.zero, 5 * Time.deltaTime);
            forceAddCur = Vector3.Lerp(forceAddCur, forceAddTarget, 10 * Time.deltaTime);

            // Adds one eighth of the push every frame, so how far the item drifts depends on frame
            // rate.
            posOriginal += forceAddCur * 0.125f;

            float linecastDist = 0.25f;
            Vector3 pLC0 = posCur;
            // Probes 0.25 units ahead in the push direction, kept at the same height; with zero
            // push the normalized vector is zero and the line has no length.
            Vector3 pLC1 = posCur + forceAddCur.normalized * linecastDist;
            pLC1.y = pLC0.y;

            if (Physics.Linecast(pLC0, pLC1, out RaycastHit rLC, collideLayerMasks))
            {
                Vector3 dirLC = rLC.normal;
                dirLC.y = 0;

                // Both values are set to the flattened surface normal times 0.875, so the bounce
                // away from the wall starts this frame without lerping in.
                forceAddTarget = dirLC * 0.875f;
                forceAddCur = forceAddTarget;
            }

            Debug.DrawLine(pLC0, pLC1, Color.red);

            float lerpSpeed = 10;

            posCur = Vector3.Lerp(posCur, posTarget, lerpSpeed * Time.deltaTime);
            myTransform.position = posCur;

            float rotSpeed = 120 * Time.deltaTime;
            myContentTransform.Rotate(0, rotSpeed, 0);
        }
    }

    public void Grab()
    {
        if(grabbed == false)
        {
            Vector3 pos = myTransform.position;
            pos += Vector3.up * 0.425f;

            PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.whiteOrbPrefabs[0], pos, Quaternion.identity, 0.375f);
            PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.impactParticlesPrefabs[3], pos, Quaternion.identity, 0.25f);

            GameManager.instance.playerGrabbedGinseng = true;

            AudioManager.instance.PlaySound(GameManager.instance.globalAudioSource2, AudioManager.instance.intro0[1], 0.4f, 0.475f, 0.075f, 0.0875f, 0);

            SetupManager.instance.playerGrabbedGinseng = true;

            grabbed = true;
        }
    }

    public void Store()
    {
        // Skips registration without a GameManager; ginsengScriptMain is overwritten by whichever
        // instance calls Store last.
        if(GameManager.instance != null)
        {
            if(GameManager.instance.ginsengScripts != null)
            {
                GameManager.instance.ginsengScripts.Add(this);
            }

            GameManager.instance.ginsengScriptMain = this;
            GameManager.instance.ginsengDropped = true;
        }
    }
}
