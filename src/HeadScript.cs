/*
 * Drives a character head's facial expression and some head motion. Start walks the base/face
 * hierarchy and caches four expression variants (normal, combat, defeated, sad) for each eye and
 * for the mouth, and it also collects antenna components. Each frame Update picks an expression
 * from the linked CharacterMotor: a dead friendly character gets Sad, any other dead character
 * gets Defeated, a living one with a focus target gets Combat, and every other case gets Normal.
 * UpdateFaceState then enables only that variant. Update also pins antenna tips during a dig
 * attack, sways UI heads, and in the outro turns heads that are not the brother toward the
 * brother's head. Start only reads myCharacter; in this file it is assigned only by the player
 * lookup in Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeadScript : MonoBehaviour
{
    [HideInInspector]
    public Transform myTransform;
    [HideInInspector]
    public Quaternion originalRotation;

    [Header("settings")]
    public bool isPlayer;
    public bool isUI;

    [HideInInspector]
    public CharacterMotor myCharacter;

    [HideInInspector]
    public Transform myBaseTransform;

    [HideInInspector]
    public Transform myFaceTransform;
    [HideInInspector]
    public Transform mouthTransform;
    [HideInInspector]
    public GameObject mouthGameObject;
    [HideInInspector]
    public GameObject mouthNormalGameObject;
    [HideInInspector]
    public GameObject mouthCombatGameObject;
    [HideInInspector]
    public GameObject mouthDefeatedGameObject;
    [HideInInspector]
    public GameObject mouthSadGameObject;

    /// <summary>
    /// Parallel lists: index i in each one refers to the same eye child, and UpdateFaceState relies
    /// on that.
    /// </summary>
    [HideInInspector]
    public List<Transform> eyeTransforms;
    [HideInInspector]
    public List<GameObject> eyeGameObjects;
    [HideInInspector]
    public List<GameObject> eyeNormalGameObjects;
    [HideInInspector]
    public List<GameObject> eyeCombatGameObjects;
    [HideInInspector]
    public List<GameObject> eyeDefeatedGameObjects;
    [HideInInspector]
    public List<GameObject> eyeSadGameObjects;

    /// <summary>
    /// Optional; when it is null the antenna lists are never created, and the dig-attack code
    /// checks for that.
    /// </summary>
    [Header("antennas")]
    public Transform antennaContainer;

    [HideInInspector]
    public List<DrawTubeFromTo> antennaTubes;
    [HideInInspector]
    public List<AntennaScript> antennaScripts;

    public enum FaceState { Normal, Combat, Defeated, Sad };
    public FaceState curFaceState;

    void Start()
    {
        myTransform = transform;
        myBaseTransform = myTransform.Find("base");
        myFaceTransform = myBaseTransform.Find("face");
        // Captured once, so the UI sway multiplies onto a fixed base instead of building on the
        // previous frame's rotation.
        originalRotation = myTransform.localRotation;

        eyeTransforms = new List<Transform>();
        eyeGameObjects = new List<GameObject>();

        eyeNormalGameObjects = new List<GameObject>();
        eyeCombatGameObjects = new List<GameObject>();
        eyeDefeatedGameObjects = new List<GameObject>();
        eyeSadGameObjects = new List<GameObject>();

        Transform eyeContainer = myFaceTransform.Find("eyes");

        // Every child of "eyes" is treated as an eye and must have all four variant children; if
        // one is missing, Find returns null, the call throws and the lists are left partly filled.
        foreach (Transform child in eyeContainer)
        {
            if (child != null)
            {
                eyeTransforms.Add(child);
                eyeGameObjects.Add(child.gameObject);

                eyeNormalGameObjects.Add(child.Find("eyeNormal").gameObject);
                eyeCombatGameObjects.Add(child.Find("eyeCombat").gameObject);
                eyeDefeatedGameObjects.Add(child.Find("eyeDefeated").gameObject);
                eyeSadGameObjects.Add(child.Find("eyeSad").gameObject);
            }
        }

        mouthTransform = myFaceTransform.Find("mouth");
        mouthGameObject = mouthTransform.gameObject;

        mouthNormalGameObject = mouthTransform.Find("mouthNormal").gameObject;
        mouthCombatGameObject = mouthTransform.Find("mouthCombat").gameObject;
        mouthDefeatedGameObject = mouthTransform.Find("mouthDefeated").gameObject;
        mouthSadGameObject = mouthTransform.Find("mouthSad").gameObject;

        if(antennaContainer != null)
        {
            antennaScripts = new List<AntennaScript>();

            antennaTubes = new List<DrawTubeFromTo>();

            // Each child may supply an AntennaScript, a DrawTubeFromTo, both or neither; only the
            // components that exist are collected.
            foreach (Transform child in antennaContainer)
            {
                if (child != null)
                {
                    if (child.GetComponent<AntennaScript>() != null)
                    {
                        antennaScripts.Add(child.GetComponent<AntennaScript>());
                    }

                    if (child.GetComponent<DrawTubeFromTo>() != null)
                    {
                        DrawTubeFromTo dtft = child.GetComponent<DrawTubeFromTo>();

                        if(dtft != null)
                        {
                            // Tubes get the value myCharacter holds at Start; the later player
                            // lookup in Update does not touch them.
                            dtft.myCharacterMotor = myCharacter;
                            antennaTubes.Add(dtft);
                        }
                    }
                }
            }
        }

        // Only the field is set here; the variant objects stay as authored until the first Update
        // calls UpdateFaceState.
        curFaceState = FaceState.Normal;

        if(myCharacter != null)
        {
            // Back-link so the motor can reach this head.
            myCharacter.myHeadScript = this;
        }
    }
    
    void Update()
    {
        // The expression is reapplied every frame, even when it has not changed.
        if (myCharacter != null) //normal characters
        {
            if (myCharacter.dead == false)
            {
                if (myCharacter.focusCharacter == null)
                {
                    UpdateFaceState(FaceState.Normal);
                }
                else
                {
                    UpdateFaceState(FaceState.Combat);
                }
            }
            else
            {
                // On death a friendly character looks sad and any other character looks defeated.
                if(myCharacter.isFriendly)
                {
                    UpdateFaceState(FaceState.Sad);
                }
                else
                {
                    UpdateFaceState(FaceState.Defeated);
                }
            }

            if (myCharacter.myCharacterType == CharacterMotor.CharacterType.HourglassBeetle)
            {
                // While the beetle digs, each antenna tip is snapped to the head base and its
                // offset is cleared, so the antennas collapse into the head instead of easing
                // there.
                if (myCharacter.inDigAttack)
                {
                    if(antennaScripts != null)
                    {
                        if(antennaScripts.Count > 0)
                        {
                            for(int i = 0; i < antennaScripts.Count; i++)
                            {
                                AntennaScript aS = antennaScripts[i];

                                if(aS != null)
                                {
                                    aS.tipPosTarget = myBaseTransform.position;
                                    aS.tipPosCur = aS.tipPosTarget;
                                    aS.tipPosAdd = Vector3.zero;
                                }
                            }
                        }
                    }
                }
            }
        }

        if(isPlayer)
        {
            // The player head finds its character lazily, and the search stops once one is found;
            // on the frame it is found, the face block above has already been skipped.
            if(myCharacter == null)
            {
                if(GameManager.instance != null)
                {
                    if(GameManager.instance.playerCharacter != null)
                    {
                        myCharacter = GameManager.instance.playerCharacter;
                    }
                }
            }
        }

        if(isUI)
        {
            // Sway angle = sin(0.75 t) * 10 degrees around local Y, one full swing about every 8.4
            // s, applied on top of originalRotation.
            float rotSpeed = 0.75f;

            float swayTime = Time.time;
            swayTime *= rotSpeed;
            
            float swayMax = 10;

            float swayAngle = Mathf.Sin(swayTime) * swayMax;
            myTransform.localRotation = originalRotation * Quaternion.Euler(0, swayAngle, 0);
        }

        if(myCharacter != null)
        {
            // brotherOutroCharacter must be set whenever playerInOutro is true. This overwrites
            // the head's world rotation every frame so it faces a point 0.05 above the brother's
            // head; the brother's own head is left alone.
            if (GameManager.instance.playerInOutro)
            {
                if (!myCharacter.isBrother)
                {
                    Vector3 posA = myTransform.position;

                    Vector3 posB = GameManager.instance.brotherOutroCharacter.headTransform.position;
                    posB += Vector3.up * 0.05f;
                    
                    Quaternion lookRot = Quaternion.LookRotation((posB - posA).normalized);

                    myTransform.rotation = lookRot;
                }
            }
        }
    }

    /// <summary>
    /// Turns on only the chosen mouth variant and the chosen variant for every eye. The loop counts
    /// eyeNormalGameObjects, so the other eye lists must be at least that long. curFaceState is
    /// recorded after the switch.
    /// </summary>
    public void UpdateFaceState(FaceState _to)
    {
        switch (_to)
        {
            case FaceState.Normal:
            {
                mouthNormalGameObject.SetActive(true);
                mouthCombatGameObject.SetActive(false);
                mouthDefeatedGameObject.SetActive(false);
                mouthSadGameObject.SetActive(false);

                for (int i = 0; i < eyeNormalGameObjects.Count; i += 1)
                {
                    eyeNormalGameObjects[i].SetActive(true);
                    eyeCombatGameObjects[i].SetActive(false);
                    eyeDefeatedGameObjects[i].SetActive(false);
                    eyeSadGameObjects[i].SetActive(false);
                }
            }
            break;

            case FaceState.Combat:
            {
                mouthNormalGameObject.SetActive(false);
                mouthCombatGameObject.SetActive(true);
                mouthDefeatedGameObject.SetActive(false);
                mouthSadGameObject.SetActive(false);

                for (int i = 0; i < eyeNormalGameObjects.Count; i += 1)
                {
                    eyeNormalGameObjects[i].SetActive(false);
                    eyeCombatGameObjects[i].SetActive(true);
                    eyeDefeatedGameObjects[i].SetActive(false);
                    eyeSadGameObjects[i].SetActive(false);
                }
            }
            break;

            case FaceState.Defeated:
            {
                mouthNormalGameObject.SetActive(false);
                mouthCombatGameObject.SetActive(false);
                mouthDefeatedGameObject.SetActive(true);
                mouthSadGameObject.SetActive(false);

                for (int i = 0; i < eyeNormalGameObjects.Count; i += 1)
                {
                    eyeNormalGameObjects[i].SetActive(false);
                    eyeCombatGameObjects[i].SetActive(false);
                    eyeDefeatedGameObjects[i].SetActive(true);
                    eyeSadGameObjects[i].SetActive(false);
                }
            }
            break;

            case FaceState.Sad:
            {
                mouthNormalGameObject.SetActive(false);
                mouthCombatGameObject.SetActive(false);
                mouthDefeatedGameObject.SetActive(false);
                mouthSadGameObject.SetActive(true);

                for (int i = 0; i < eyeNormalGameObjects.Count; i += 1)
                {
                    eyeNormalGameObjects[i].SetActive(false);
                    eyeCombatGameObjects[i].SetActive(false);
                    eyeDefeatedGameObjects[i].SetActive(false);
                    eyeSadGameObjects[i].SetActive(true);
                }
            }
            break;
        }        

        curFaceState = _to;
    }
}
