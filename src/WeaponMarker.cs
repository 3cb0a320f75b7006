/*
 * Floats a stat label over the weapon in weaponFollow, bobbing it, turning it toward the main
 * camera and scaling it with distance from the camera plane. Start finds the "content" and "text"
 * children, hides the marker by zeroing its scale, builds a two-point line and registers itself on
 * the weapon. Each Update, while the weapon is initialized and no popup, monologue or menu is
 * open, it decides whether the player stands close enough to pick the weapon up. It then shows a
 * grab prompt, handles the activate press that equips the weapon, and writes either the raw stats
 * or their difference from the equipped weapon. The back mesh and the line are shown and hidden
 * together with the text.
 */
using UnityEngine;
using TMPro;

public class WeaponMarker : MonoBehaviour
{
    [HideInInspector] public Transform myTransform;
    [HideInInspector] public GameObject myGameObject;

    [HideInInspector] public GameObject myContentObject;
    [HideInInspector] public Transform camToFocus;
    [HideInInspector] public Transform myTextTransform;
    [HideInInspector] public TextMeshPro myTextMesh;
    [HideInInspector] public MeshRenderer myTextMeshRenderer;
    Quaternion textRotOriginal;
    Quaternion textRotTarget;
    Quaternion textRotCur;

    public bool dynamicScaling = false;
    Vector3 initialScale;
    /// <summary>
    /// Copied into objectScaleUse in Start; the final scale is initialScale times camera-plane
    /// distance times this value.
    /// </summary>
    public float objectScale;
    float objectScaleUse;

    [HideInInspector] public WeaponScript weaponFollow;
    [HideInInspector] public bool active = false;
    /// <summary>
    /// Update sets posCur equal to posTarget every frame, so the marker follows the weapon without
    /// smoothing.
    /// </summary>
    Vector3 posTarget;
    Vector3 posCur;

    [Header("back")]
    public MeshRenderer backMeshRenderer;
    public MeshFilter backMeshFilter;

    [Header("line")]
    public Material lineMat;
    [HideInInspector] public LineRenderer myLineRenderer;

    /// <summary>
    /// World-space line endpoints, rewritten each frame: the marker's position and a point 0.75
    /// above the weapon.
    /// </summary>
    [HideInInspector] public Vector3 lineStart;
    [HideInInspector] public Vector3 lineEnd;

    // Start is called before the first frame update
    void Start()
    {
        myTransform = this.transform;
        myGameObject = this.gameObject;

        // Start needs a child "content" holding a child "text" with TextMeshPro and MeshRenderer;
        // Find returns null otherwise and the following member access throws.
        myContentObject = myTransform.Find("content").gameObject;

        myTextTransform = myContentObject.transform.Find("text");
        textRotOriginal = myTextTransform.localRotation;
        textRotTarget = textRotOriginal;
        textRotCur = textRotTarget;
        myTextMesh = myTextTransform.GetComponent<TextMeshPro>();
        myTextMeshRenderer = myTextTransform.GetComponent<MeshRenderer>();

        // GameManager.instance must already exist when Start runs.
        camToFocus = GameManager.instance.mainCameraTransform;
        active = false;

        posTarget = myTransform.position;
        posCur = posTarget;

        initialScale = myTransform.localScale;
        objectScaleUse = objectScale;
        // Zero scale keeps the marker invisible until distance scaling in Update runs, which only
        // happens inside the weapon/popup/menu gate.
        myTransform.localScale = Vector3.zero;

        // The line object is a child of the marker, but with useWorldSpace its points stay in
        // world coordinates, so the marker's rotation and scale don't move them.
        GameObject lineGO = new GameObject("lineO");
        lineGO.transform.parent = myTransform;
        LineRenderer newLine = lineGO.AddComponent<LineRenderer>();
        newLine.material = lineMat;
        newLine.useWorldSpace = true;
        newLine.numCapVertices = 6;
        newLine.positionCount = 2;
        float size = 0.1f;
        newLine.startWidth = size;
        newLine.endWidth = size;
        myLineRenderer = newLine;
        // Starts hidden; Update enables it only when showAll ends up true.
        myLineRenderer.enabled = false;

        // weaponFollow has to be assigned before Start for the weapon to get this back reference.
        if (weaponFollow != null)
        {
            weaponFollow.myWeaponMarker = this;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (myTransform == null)
        {
            myTransform = this.transform;
        }

        // Outside this gate nothing moves, rescales or updates the text, so the marker freezes in
        // its last state.
        if (weaponFollow != null && weaponFollow.initialized && !GameManager.instance.inPopup && !GameManager.instance.playerInMonologue && !GameManager.instance.inMenu)
        {
            if (weaponFollow != null)
            {
                posTarget = weaponFollow.myTransform.position;
                posTarget += Vector3.up * 1.5f;

                // Sine of 4 times the time gives one bob about every 1.57 seconds, swinging 0.0375
                // above and below the point 1.5 over the weapon.
                float curSine = (Time.time * 4f);
                float bounce = 0.0375f;
                posTarget.y += Mathf.Sin(curSine) * bounce;

                posCur = posTarget;
            }
            myTransform.position = posCur;

            if (myContentObject != null)
            {
                bool showAll = false;
                if (weaponFollow != null)
                {
                    if (weaponFollow.landed)
                    {
                        if (!GameManager.instance.playerCharacter.dead)
                        {
                            if (!GameManager.instance.playerInMonologue)
                            {
                                if (GameManager.instance.curPlayerArea == weaponFollow.myAreaScript)
                                {
                                    if (!GameManager.instance.inMenu)
                                    {
                                        if (!GameManager.instance.ginsengDropped)
                                        {
                                            // The marker's height is replaced by the player's so
                                            // only horizontal distance counts; with the player at
                                            // (0,1,0) and the marker at (0.6,3,0.45) the flattened
                                            // distance is exactly 0.75, still in range.
                                            Vector3 playerPos = GameManager.instance.playerCharacter.inputJointMotors[0].myTransform.position;
                                            Vector3 myPosUse = myTransform.position;
                                            myPosUse.y = playerPos.y;
                                            float distance = Vector3.Distance(playerPos, myPosUse);
                                            float distMax = 0.75f;
                                            if (distance <= distMax)
                                            {
                                                showAll = true;

                                                bool canGrab = true;

                                                // Unpaid special swords and weapons whose owner is
                                                // disabled block both the prompt and the pickup.
                                                if (weaponFollow.isOldBugSword &&
                                                    !SetupManager.instance.playerPayedOldBug)
                                                {
                                                    canGrab = false;
                                                    showAll = false;
                                                }

                                                if (weaponFollow.isDarkFrogSword &&
                                                    !SetupManager.instance.playerPayedDarkFrog)
                                                {
                                                    canGrab = false;
                                                    showAll = false;
                                                }

                                                if (weaponFollow != null)
                                                {
                                                    if (weaponFollow.myOwner != null)
                                                    {
                                                        if (weaponFollow.myOwner.isDisabled)
                                                        {
                                                            canGrab = false;
                                                            showAll = false;
                                                        }
                                                    }
                                                }

                                                // Being under attack hides the label only; canGrab
                                                // stays true, so pressing activate still equips the
                                                // weapon.
                                                if(GameManager.instance.playerUnderAttack)
                                                {
                                                    showAll = false;
                                                }

                                                if (canGrab)
                                                {
                                                    if (showAll)
                                                    {
                                                        // The prompt follows the latest input type, gamepad
                                                        // or otherwise.
                                                        string grabString = "E - GRAB";
                                                        if (PlayerInput.instance.latestInputType == PlayerInput.InputType.Gamepad)
                                                        {
                                                            grabString = "A - GRAB";
                                                        }
                                                        GameManager.instance.SetInteractionText(grabString, 10);
                                                    }

                                                    // Equipping, spawning the weapon for the player and
                                                    // setting the grab flags all read weaponFollow, so
                                                    // Clear runs last, after every such read.
                                                    if (PlayerInput.instance.activatePressed)
                                                    {
                                                        weaponFollow.Equipped(ref GameManager.instance.playerCharacter, false, true);
                                                        GameManager.instance.playerCharacter.SpawnWeapon(weaponFollow.myWeaponData);

                                                        showAll = false;

                                                        // While the start weapon is grabbable, any pickup
                                                        // here records the wounded bug weapon as grabbed.
                                                        if(GameManager.instance.playerCanGrabStartWeapon)
                                                        {
                                                            SetupManager.instance.playerGrabbedWoundedBugWeapon = true;
                                                        }

                                                        if (weaponFollow.isOldBugSword)
                                                        {
                                                            SetupManager.instance.playerGrabbedOldBugWeapon = true;
                                                        }

                                                        if (weaponFollow.isDarkFrogSword)
                                                        {
                                                            SetupManager.instance.playerGrabbedDarkFrogWeapon = true;
                                                        }

                                                        weaponFollow.Clear();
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

                // An empty string is how the label is hidden; the text object stays active.
                if (!showAll)
                {
                    myTextMesh.text = "";
                }
                else
                {
                    // With no weapon held there is nothing to compare, so absolute values are
                    // listed, e.g. "LVL 3", "DMG 12", "SPD 5", "DUR 40" on four lines.
                    if (GameManager.instance.playerCharacter.myWeapons.Count <= 0)
                    {
                        string content = "LVL " + weaponFollow.myWeaponData.level.ToString();
                        content += "\n";
                        content += "DMG " + weaponFollow.myWeaponData.damage.ToString();
                        content += "\n";
                        content += "SPD " + weaponFollow.myWeaponData.speed.ToString();
                        content += "\n";
                        content += "DUR " + weaponFollow.myWeaponData.durability.ToString();
                        myTextMesh.text = content;
                    }
                    else
                    {
                        // weaponEquippedIndex has to be a valid index into myWeapons here, since
                        // the list is known to be non-empty.
                        WeaponData curEquipped = GameManager.instance.playerCharacter.myWeapons[GameManager.instance.playerCharacter.weaponEquippedIndex];
                        WeaponData targetWeapon = weaponFollow.myWeaponData;

                        // Each stat is ground weapon minus equipped; damage 7 against an equipped
                        // 10 gives -3 and prints "DMG -3".
                        int lvlDiff = targetWeapon.level - curEquipped.level;
                        int dmgDiff = targetWeapon.damage - curEquipped.damage;
                        int spdDiff = targetWeapon.speed - curEquipped.speed;
                        int durDiff = targetWeapon.durability - curEquipped.durability;

                        bool nonZeroLvlDiff = true;
                        // Positive gives "+", negative "-", and an equal stat is replaced by "~"
                        // with no number, e.g. "SPD ~".
                        string lvlSign = lvlDiff > 0 ? "+" : "-";
                        if (lvlDiff == 0)
                        {
                            lvlSign = "~";
                            nonZeroLvlDiff = false;
                        }

                        bool nonZeroDmgDiff = true;
                        string dmgSign = dmgDiff > 0 ? "+" : "-";
                        if (dmgDiff == 0)
                        {
                            dmgSign = "~";
                            nonZeroDmgDiff = false;
                        }

                        bool nonZeroSpdDiff = true;
                        string spdSign = spdDiff > 0 ? "+" : "-";
                        if (spdDiff == 0)
                        {
                            spdSign = "~";
                            nonZeroSpdDiff = false;
                        }

                        bool nonZeroDurDiff = true;
                        string durSign = durDiff > 0 ? "+" : "-";
                        if (durDiff == 0)
                        {
                            durSign = "~";
                            nonZeroDurDiff = false;
                        }

                        string content = "LVL " + lvlSign;
                        // The flag is true for any non-zero difference, negative ones included,
                        // and only controls whether the number is appended.
                        if (nonZeroLvlDiff)
                        {
                            content += Mathf.Abs(lvlDiff).ToString();
                        }

                        content += "\n";
                        content += "DMG " + dmgSign;
                        if (nonZeroDmgDiff)
                        {
                            content += Mathf.Abs(dmgDiff).ToString();
                        }

                        content += "\n";
                        content += "SPD " + spdSign;
                        if (nonZeroSpdDiff)
                        {
                            content += Mathf.Abs(spdDiff).ToString();
                        }

                        content += "\n";
                        content += "DUR " + durSign;
                        if (nonZeroDurDiff)
                        {
                            content += Mathf.Abs(durDiff).ToString();
                        }

                        myTextMesh.text = content;
                    }
                }

                // The back plate and the tether line share showAll with the text, so all three
                // appear and vanish together.
                if (backMeshRenderer != null)
                {
                    backMeshRenderer.enabled = showAll;
                }
                if (myLineRenderer != null)
                {
                    myLineRenderer.enabled = showAll;
                }

                myLineRenderer.enabled = showAll;
            }

            // The line runs from the bobbing marker down to 0.75 above the weapon, so its length
            // changes with the bob.
            if (myLineRenderer != null && myTransform != null && weaponFollow != null)
            {
                lineStart = myTransform.position;
                lineEnd = weaponFollow.myTransform.position;
                lineEnd += Vector3.up * 0.75f;
                myLineRenderer.SetPosition(0, lineStart);
                myLineRenderer.SetPosition(1, lineEnd);
            }

            if (camToFocus != null)
            {
                Vector3 myPos = myTransform.position;

                // The marker's forward axis points at the camera each frame.
                Quaternion toCamRot = Quaternion.LookRotation((camToFocus.position - myPos).normalized);
                myTransform.rotation = toCamRot;

                // Distance Scaling
                {
                    // Signed distance along the camera's view direction, not straight-line
                    // distance; scaling by it keeps on-screen size roughly constant, e.g. distance
                    // 10 with objectScale 0.05 and unit initial scale gives scale 0.5.
                    Plane camPlane = new Plane(camToFocus.forward, camToFocus.position);
                    float dist = camPlane.GetDistanceToPoint(myTransform.position);
                    myTransform.localScale = initialScale * dist * objectScaleUse;
                }
            }
        }
    }
}
