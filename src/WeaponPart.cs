/*
 * Animates a weapon piece thrown off when it is dropped, from the throw until it lands on the
 * ground. Start finds the "content" and "rotatePart" children, collects one MeshRenderer per child
 * of baseContainer, and calls Dropped to give the piece a random upward and sideways push. Each
 * Update in the player's current area with no menu open, it decays that push, adds growing
 * gravity, spins the content and linecasts down for ground. On a hit it snaps above the hit point,
 * spawns effects, plays a sound and marks itself landed. Once the player's area differs from its
 * own, isDisabled is set and all base meshes are hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class WeaponPart : MonoBehaviour
{
    [HideInInspector] public Transform myTransform;
    [HideInInspector] public GameObject myGameObject;

    [HideInInspector] public Transform myContentTransform;
    [HideInInspector] public GameObject myContentGameObject;

    [HideInInspector] public bool isDisabled;

    [HideInInspector] public WeaponScript myWeaponScript;

    [Header("bases")]
    public Transform baseContainer;
    /// <summary>
    /// Index i is compared with the WeaponType value, so the children of baseContainer must be
    /// ordered like that enum.
    /// </summary>
    [HideInInspector] public List<MeshRenderer> baseMeshRenderers;

    [HideInInspector] public Transform rotatePartTransform;
    [HideInInspector] public Vector3 rotatePartLocalPosTarget;
    [HideInInspector] public Vector3 rotatePartLocalPosCur;

    [Header("layerMasks")]
    public LayerMask groundLayerMask;

    /// <summary>
    /// Per-frame fall step that grows by 0.00125 each frame without deltaTime; after 40 frames the
    /// piece drops 0.05 units per frame.
    /// </summary>
    [HideInInspector] public float grav;
    [HideInInspector] public Vector3 posTarget;
    [HideInInspector] public Vector3 posCur;
    [HideInInspector] public Quaternion rotTarget;
    [HideInInspector] public Quaternion rotCur;
    [HideInInspector] public Vector3 forceAddTarget;
    [HideInInspector] public Vector3 forceAddCur;
    [HideInInspector] public bool landed = false;

    [HideInInspector] public AreaScript myAreaScript;

    [Header("type")]
    public WeaponData.WeaponType myWeaponType;

    private void Start()
    {
        myTransform = this.transform;

        if (myTransform.Find("content") != null)
        {
            myContentTransform = myTransform.Find("content");
            myContentGameObject = myContentTransform.gameObject;

            rotatePartTransform = myContentTransform.Find("rotatePart");
            rotatePartLocalPosTarget = Vector3.zero;
            rotatePartLocalPosCur = rotatePartLocalPosTarget;
        }

        forceAddTarget = Vector3.zero;
        forceAddCur = forceAddTarget;

        baseMeshRenderers = new List<MeshRenderer>();

        isDisabled = false;

        // Dropped reads myTransform and rotatePartTransform, so it has to follow the content
        // lookup above.
        Dropped();

        if (baseContainer != null)
        {
            baseMeshRenderers = new List<MeshRenderer>();
            foreach (Transform gTransform in baseContainer)
            {
                if (gTransform != null)
                {
                    baseMeshRenderers.Add(gTransform.GetComponent<MeshRenderer>());
                }
            }
        }

        UpdateGraphics();
    }

    private void UpdateGraphics()
    {
        for (int i = 0; i < baseMeshRenderers.Count; i++)
        {
            bool show = false;

            // With a type whose value is 2, only the third base renderer is enabled; being
            // disabled hides them all.
            if (i == (int)myWeaponType)
            {
                show = true;
            }

            if (isDisabled)
            {
                show = false;
            }

            baseMeshRenderers[i].enabled = show;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!isDisabled)
        {
            // myAreaScript has to be set before the first Update, or the piece disables itself
            // straight away.
            if (GameManager.instance.curPlayerArea != myAreaScript)
            {
                isDisabled = true;
                UpdateGraphics();
            }
        }

        if (!GameManager.instance.inMenu)
        {
            if (myContentGameObject != null)
            {
                bool activeArea = GameManager.instance.curPlayerArea == myAreaScript;
                // The content is hidden outside the player's area, and the rest of the simulation
                // is skipped while it is inactive.
                myContentGameObject.SetActive(activeArea);
            }

            if (myContentGameObject != null)
            {
                if (myContentGameObject.activeSelf)
                {
                    if (!landed)
                    {
                        // Vertical push decays at rate 10 and horizontal at 2.5, so the upward
                        // kick fades about four times faster than the sideways drift.
                        float forceAddSharpness= 10f;
                        forceAddTarget.y = Mathf.Lerp(forceAddTarget.y, 0f, forceAddSharpness * Time.deltaTime);
                        forceAddTarget.x = Mathf.Lerp(forceAddTarget.x, 0f, forceAddSharpness * 0.25f * Time.deltaTime);
                        forceAddTarget.z = Mathf.Lerp(forceAddTarget.z, 0f, forceAddSharpness * 0.25f * Time.deltaTime);
                        forceAddCur = Vector3.Lerp(forceAddCur, forceAddTarget, 10f * Time.deltaTime);

                        // Half the smoothed push is added to the position every frame, so travel
                        // also depends on frame rate.
                        posTarget += forceAddCur * 0.5f;
                        grav += 0.00125f;
                        posTarget.y -= grav;

                        // Adds 50 degrees of spin about the local x axis per frame.
                        rotTarget *= Quaternion.Euler(50f, 0f, 0f);

                        // The segment runs from 2 above to 0.375 below the current position, so
                        // ground anywhere in that range counts as a landing.
                        Vector3 fromPos = myTransform.position + Vector3.up * 2f;
                        Vector3 toPos = myTransform.position;
                        toPos += Vector3.up * -0.375f;
                        RaycastHit hit;
                        if (Physics.Linecast(fromPos, toPos, out hit, groundLayerMask))
                        {
                            // Hit ground (landed)
                            {
                                grav = 0;

                                // The piece rests 0.25 above the hit point, and posCur is snapped
                                // so the lerp below doesn't slide it there.
                                posTarget = hit.point + (Vector3.up * 0.25f);
                                posCur = posTarget;

                                PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.whiteOrbPrefabs[0], hit.point, Quaternion.identity, 0.5f);
                                PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.impactParticlesPrefabs[2], hit.point, Quaternion.Euler(0f, Random.Range(0f, 360f), 0f), 0.25f);

                                landed = true;

                                // myGameObject is never assigned by any script, so this call
                                // depends on it being set from elsewhere.
                                Destroy(myGameObject);

                                AudioManager.instance.PlaySound(GameManager.instance.globalAudioSource, AudioManager.instance.weaponPartLand0[0], 0.4f, 0.5f, 0.325f, 0.375f, 0f);
                            }
                        }
                    }

                    // The rate is 50 times deltaTime, about 0.83 at 60 fps; Lerp clamps it to 1 at
                    // 0.02 seconds or more per frame.
                    posCur = Vector3.Lerp(posCur, posTarget, 50f * Time.deltaTime);
                    myTransform.position = posCur;
                    rotCur = Quaternion.Lerp(rotCur, rotTarget, 50f * Time.deltaTime);
                    myContentTransform.rotation = rotCur;
                }
            }
        }
    }

    /// <summary>
    /// Restarts the throw; the push is added to forceAddTarget rather than replacing it, so
    /// repeated calls stack.
    /// </summary>
    public void Dropped()
    {
        grav = 0;
        rotatePartLocalPosTarget.y = -4f;

        posTarget = myTransform.position;
        posCur = posTarget;
        // Taken from rotatePart's world rotation but applied to the content transform in Update.
        rotTarget = rotatePartTransform.rotation;
        rotCur = rotTarget;

        forceAddTarget += Vector3.up * 0.625f;
        // Mathf.Sign returns 1 for zero, so each sign is +1 or -1 and each horizontal kick is
        // 0.125 to 0.25 in size.
        float s0 = Mathf.Sign(Random.Range(-1f, 1f));
        float s1 = Mathf.Sign(Random.Range(-1f, 1f));
        float size = 0.25f;
        forceAddTarget.x += s0 * Random.Range(size * 0.5f, size);
        forceAddTarget.z += s1 * Random.Range(size * 0.5f, size);
        landed = false;

        AudioManager.instance.PlaySound(GameManager.instance.globalAudioSource, AudioManager.instance.weaponPartSpin0[0], 0.7f, 1.2f, 0.7f, 0.75f, 0f);
    }
}
