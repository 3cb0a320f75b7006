using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Weapon that can be held, stored in a character's list or lie on the ground. Pressure builds up
/// on it, and each time pressure reaches the threshold for the current durability, one durability
/// step breaks.
/// </summary>
public class WeaponScript : MonoBehaviour
{
    // unique id (generated from the instance id, then syncronized with the player's weapon list)
    public int uniqueID;

    // our local component references
    [HideInInspector] public Transform myTransform;
    [HideInInspector] public GameObject myGameObject;
    [HideInInspector] public WeaponScript self;
    [HideInInspector] public CharacterMotor myOwner;

    // stats
    [Header("stats")]
    public bool isReceiveWeapon;
    [HideInInspector] public WeaponData myWeaponData;
    public int level;
    public int damage;
    public int speed;
    public int durability;
    public int improveIndex;
    public float expNeeded;
    public float expCur;
    public string nameString;
    public WeaponData.WeaponType myWeaponType;
    public WeaponData.WeaponClass myWeaponClass;

    // visuals
    [HideInInspector] public Transform myContentTransform;
    [HideInInspector] public GameObject myContentGameObject;
    [HideInInspector] public Transform rotatePartTransform;
    [HideInInspector] public Vector3 rotatePartLocalPosTarget;
    [HideInInspector] public Vector3 rotatePartLocalPosCur;
    /// <summary>
    /// Nested as class, then type, then item. UpdateGraphics shows the first two levels by class
    /// and type index and the innermost by remaining durability.
    /// </summary>
    public List<List<List<GameObject>>> baseGameObjects;
    [HideInInspector] public List<MeshRenderer> baseMeshRenderers;

    // trail
    [HideInInspector] public Transform trailEndTransform;
    [HideInInspector] public Vector3 trailEndLocalPos;

    // settings
    [Header("settings")]
    public bool droppedOnStart;
    public bool landedOnStart;
    public bool isOldBugSword;
    public bool isDarkFrogSword;

    // layer masks
    [Header("layerMasks")]
    public LayerMask groundLayerMask;

    // area
    [Header("area")]
    public AreaScript myAreaScript;

    // vars for physics
    [HideInInspector] public float grav;
    [HideInInspector] public Vector3 posTarget;
    [HideInInspector] public Vector3 posCur;
    [HideInInspector] public Quaternion rotTarget;
    [HideInInspector] public Quaternion rotCur;
    [HideInInspector] public Vector3 forceAddTarget;
    [HideInInspector] public Vector3 forceAddCur;

    // vars for durability and pressures
    [HideInInspector] public float durabilitySteps;
    /// <summary>
    /// Recomputed every frame by UpdateDurability from durabilityMax and durabilityCur; never set
    /// directly.
    /// </summary>
    [HideInInspector] public float durabilityThreshold;
    [HideInInspector] public int durabilityMax;
    [HideInInspector] public int durabilityCur;

    // pressure
    [HideInInspector] public float pressureMax;
    [HideInInspector] public float pressureCur;
    /// <summary>
    /// Counted in frames, not seconds, so the drop speed depends on the frame rate.
    /// </summary>
    [HideInInspector] public int pressureDropRate;
    [HideInInspector] public int pressureDropCounter;
    /// <summary>
    /// Frames after the last AddPressure during which pressure is held before it starts to drop.
    /// </summary>
    [HideInInspector] public int addedPressureDur;
    [HideInInspector] public int addedPressureCounter;

    // status
    [HideInInspector] public bool dropped;
    [HideInInspector] public bool landed;

    // weapon marker
    [HideInInspector] public WeaponMarker myWeaponMarker;

    // just initiated or not
    [HideInInspector] public bool initialized;

    ////////////////////////////////////////
    ////////////////////////////////////////
    ////////////////////////////////////////

    // @monoBehaviour:
    // Awake() - called once on scene load

    private void Awake ()
    {
        // reset vars
        initialized = false;

        // get components
        self = GetComponent<WeaponScript>();

        // do we have to init?
        if (droppedOnStart)
        {
            // Scene-placed dropped weapons initialize here with a fresh id, so their fields are
            // ready before Start calls Dropped.
            Init(true, false);
        }
    }

    // own:
    // Init() - initialize

    public void Init (bool _getNewID, bool _passDataToPlayerList)
    {
        // override our current unique id if it's a new instance
        if (_getNewID)
        {
            // GetInstanceID is unique among loaded objects but is not kept across sessions.
            uniqueID = GetInstanceID();
        }

        // set empty vars
        myTransform = transform;
        myGameObject = gameObject;

        // global transforms and vectors for visuals
        if (myTransform.Find("content") != null)
        {
            // "content" is optional; without it the visibility switch in Update is skipped.
            myContentTransform = myTransform.Find("content");
            myContentGameObject = myContentTransform.gameObject;

            rotatePartTransform = myContentTransform.Find("rotatePart");
            rotatePartLocalPosTarget = Vector3.zero;
            rotatePartLocalPosCur = rotatePartLocalPosTarget;
        }

        // set stats based on data from us
        myWeaponData = new WeaponData();

        myWeaponData.level = level;

        myWeaponData.damage = damage;
        myWeaponData.speed = speed;
        myWeaponData.durability = durability;
        myWeaponData.improveIndex = improveIndex;
        myWeaponData.expNeeded = expNeeded;
        myWeaponData.expCur = expCur;

        myWeaponData.nameString = nameString;
        myWeaponData.myWeaponType = myWeaponType;
        myWeaponData.myWeaponClass = myWeaponClass;

        // set stats based on savefile
        if (isReceiveWeapon)
        {
            // Saved values are used only when a save was loaded and the player kept the weapon;
            // otherwise the starter values below apply.
            if (SetupManager.instance.loadedSaveFile && SetupManager.instance.playerKeptWeapon)
            {
                myWeaponData.level = SetupManager.instance.playerWeaponReceiveLevel;

                myWeaponData.damage = SetupManager.instance.playerWeaponReceiveDamage;
                myWeaponData.speed = SetupManager.instance.playerWeaponReceiveSpeed;
                myWeaponData.durability = SetupManager.instance.playerWeaponReceiveDurability;
                myWeaponData.improveIndex = SetupManager.instance.playerWeaponReceiveData.improveIndex;
                myWeaponData.expNeeded = SetupManager.instance.playerWeaponReceiveData.expNeeded;
                myWeaponData.expCur = SetupManager.instance.playerWeaponReceiveData.expCur;

                myWeaponData.nameString = SetupManager.instance.playerWeaponReceiveNameString;
                myWeaponData.myWeaponType = (WeaponData.WeaponType)SetupManager.instance.playerWeaponReceiveTypeIndex;
                myWeaponData.myWeaponClass = (WeaponData.WeaponClass)SetupManager.instance.playerWeaponReceiveClassIndex;
            }
            else
            {
                myWeaponData.level = 1;

                myWeaponData.damage = 3;
                myWeaponData.speed = 1;
                myWeaponData.durability = 4;
                myWeaponData.improveIndex = 0;

                myWeaponData.nameString = "bamboo blade";
                myWeaponData.expNeeded = 0;
                myWeaponData.expCur = 0f;
                myWeaponData.myWeaponType = WeaponData.WeaponType.Green;
                myWeaponData.myWeaponClass = WeaponData.WeaponClass.Sword;
            }

            // update all vars for consistency
            level = myWeaponData.level;

            // Copy the chosen data back into the public fields so later reads (UpdateGraphics uses
            // myWeaponClass and myWeaponType) match myWeaponData.
            damage = myWeaponData.damage;
            speed = myWeaponData.speed;
            durability = myWeaponData.durability;
            improveIndex = myWeaponData.improveIndex;
            expNeeded = myWeaponData.expNeeded;
            expCur = myWeaponData.expCur;

            nameString = myWeaponData.nameString;
            myWeaponType = myWeaponData.myWeaponType;
            myWeaponClass = myWeaponData.myWeaponClass;
        }

        // set unique id in data
        myWeaponData.uniqueID = uniqueID;

        // pass stats to the current player's list
        if (_passDataToPlayerList && myOwner != null && myOwner.playerControlled)
        {
            // Only the equipped slot gets this id. The slot has to exist, so weaponEquippedIndex
            // must be within the player's list.
            WeaponData weaponDataSelectedFromPlayerList = GameManager.instance.playerCharacter.myWeapons[GameManager.instance.playerCharacter.weaponEquippedIndex];

            weaponDataSelectedFromPlayerList.uniqueID = uniqueID;

            // Read-modify-write: the entry is stored back into the list, which is needed when
            // WeaponData is a value type.
            GameManager.instance.playerCharacter.myWeapons[GameManager.instance.playerCharacter.weaponEquippedIndex] = weaponDataSelectedFromPlayerList;
        }

        // fill in
        durabilityMax = myWeaponData.durability;
        durabilityCur = durabilityMax;

        // fill in
        if (rotatePartTransform != null)
        {
            trailEndTransform = rotatePartTransform.Find("trailEnd");
        }
        trailEndLocalPos = Vector3.zero;

        // fill in
        pressureMax = 1f;
        pressureCur = 0;
        pressureDropRate = 4;
        pressureDropCounter = 0;

        // force
        forceAddTarget = Vector3.zero;
        forceAddCur = forceAddTarget;

        // get all bases
        if (rotatePartTransform != null)
        {
            // get all game objects in our transforms
            baseGameObjects = new List<List<List<GameObject>>>();

            // bases
            int i = 0;
            // Expected hierarchy: rotatePart/bases/<class>/<type>/<item>.
            foreach (Transform t0 in rotatePartTransform.Find("bases"))
            {
                if (t0 != null)
                {
                    // class
                    baseGameObjects.Add(new List<List<GameObject>>());

                    // type
                    int j = 0;
                    foreach (Transform t1 in t0)
                    {
                        if (t1 != null)
                        {
                            // state
                            baseGameObjects[i].Add(new List<GameObject>());

                            // item
                            int k = 0;
                            foreach (Transform t2 in t1)
                            {
                                if (t2 != null)
                                {
                                    baseGameObjects[i][j].Add(t2.gameObject);

                                    k++;
                                }
                            }

                            j++;
                        }
                    }

                    i++;
                }
            }
        }

        // graphics:
        UpdateGraphics();

        // false if we have killed it once via gamemanager (we spawn a lot of weapons!)
        if (SetupManager.instance.loadedSaveFile)
        {
            // W B S
            if (isReceiveWeapon && SetupManager.instance.playerGrabbedWoundedBugWeapon)
            {
                // Destroy is deferred to the end of the frame, so the rest of Init still runs and
                // initialized is still set.
                Clear();
            }

            if (isOldBugSword && SetupManager.instance.playerGrabbedOldBugWeapon)
            {
                Clear();
            }

            if (isDarkFrogSword && SetupManager.instance.playerGrabbedDarkFrogWeapon)
            {
                Clear();
            }
        }

        // fill in
        initialized = true;
    }

    // @monoBehaviour:
    // Start() - called at start of runtime

    private void Start ()
    {
        // spawn weapon marker
        Vector3 posSpawn = transform.position;

        // The marker tracks this weapon through weaponFollow.
        WeaponMarker weaponMarker = PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.weaponMarkerPrefabs[0], posSpawn, Quaternion.identity, 1f).GetComponent<WeaponMarker>();

        if (weaponMarker != null)
        {
            weaponMarker.weaponFollow = this;
        }

        // set current status
        if (droppedOnStart)
        {
            // Passes no force, no list removal and no owner change; this only puts the weapon into
            // the falling state.
            Dropped(ref GameManager.instance.playerCharacter, false, false, false);
        }

        // do we have to initiate as landed?
        if (landedOnStart)
        {
            // Starts already on the ground, so Update skips the fall and the ground check.
            landed = true;
        }
    }

    // own:
    // PassStatsToPlayerList() - pass the current stats to the player's list

    public void PassStatsToPlayerList ()
    {
        // if we're autonomously controlled by the player...
        if (myOwner != null && myOwner.playerControlled && GameManager.instance != null && GameManager.instance.playerCharacter != null && GameManager.instance.playerCharacter.myWeapons.Count > 0)
        {
            // for every element in his list...
            for (int i = 0; i < GameManager.instance.playerCharacter.myWeapons.Count; i++)
            {
                // set buffer
                WeaponData weaponDataSelectedFromPlayerList = GameManager.instance.playerCharacter.myWeapons[i];

                // we found our id: override it with the current stats
                if (weaponDataSelectedFromPlayerList.uniqueID == myWeaponData.uniqueID)
                {
                    // Only entries with a matching uniqueID are overwritten; all others stay as
                    // they are.
                    weaponDataSelectedFromPlayerList.damage = myWeaponData.damage;
                    weaponDataSelectedFromPlayerList.speed = myWeaponData.speed;
                    weaponDataSelectedFromPlayerList.durability = myWeaponData.durability;
                    weaponDataSelectedFromPlayerList.improveIndex = myWeaponData.improveIndex;
                    weaponDataSelectedFromPlayerList.expNeeded = myWeaponData.expNeeded;
                    weaponDataSelectedFromPlayerList.expCur = myWeaponData.expCur;
                    weaponDataSelectedFromPlayerList.myWeaponType = myWeaponData.myWeaponType;
                    weaponDataSelectedFromPlayerList.myWeaponClass = myWeaponData.myWeaponClass;

                    // Written back for the same value-type reason as in Init.
                    GameManager.instance.playerCharacter.myWeapons[i] = weaponDataSelectedFromPlayerList;
                }
            }
        }
    }

    // graphical:
    // UpdateGraphics() - update graphics

    public void UpdateGraphics ()
    {
        // class //

        #region o

        int classIndex = 0;

        // Any class other than Sword or Spear keeps index 0 and shows the sword bases.
        switch (myWeaponClass)
        {
            case WeaponData.WeaponClass.Sword:
            classIndex = 0;
            break;

            case WeaponData.WeaponClass.Spear:
            classIndex = 1;
            break;
        }

        #endregion

        // classes //

        for (int i = 0; baseGameObjects != null && i < baseGameObjects.Count; i++)
        {
            // determine
            bool isValidClass = false;

            // determine
            if (i == classIndex)
            {
                isValidClass = true;
            }

            // classes [INVALID]
            if (isValidClass == false)
            {
                for (int j = 0; j < baseGameObjects[i].Count; j++)
                {
                    for (int k = 0; k < baseGameObjects[i][j].Count; k++)
                    {
                        // Every object of a class that isn't the current one is hidden.
                        baseGameObjects[i][j][k].SetActive(false);
                    }
                }
            }

            // classes [VALID]
            else if (isValidClass == true)
            {
                // types
                for (int j = 0; j < baseGameObjects[i].Count; j++)
                {
                    bool isValidType = false;
                    // The type's enum value is used directly as the child index under the class.
                    int typeIndex = (int)myWeaponType;

                    // determine
                    if (j == typeIndex)
                    {
                        isValidType = true;
                    }

                    // show only the valid type
                    for (int k = 0; k < baseGameObjects[i][j].Count; k++)
                    {
                        baseGameObjects[i][j][k].SetActive(isValidType);
                    }

                    // spawn the valid one
                    if (isValidType == true)
                    {
                        // items
                        for (int k = 0; k < baseGameObjects[i][j].Count; k++)
                        {
                            // determine which item is valid (from 4 (it shows all entire bases) to 0 (it shows just a single piece))
                            int itemIndex = 4 - durabilityCur;

                            // Example: durabilityCur 4 selects item 0, and 1 selects item 3. Above
                            // 4 the index goes negative, no item matches, and all items are
                            // hidden.
                            bool isValidItem = false;

                            // determine
                            if (k == itemIndex)
                            {
                                isValidItem = true;
                            }

                            baseGameObjects[i][j][k].SetActive(isValidItem);
                        }
                    }
                }
            }
        }
    }

    // @monoBehaviour:
    // Update() - called every frame

    private void Update ()
    {
        // manage clearance
        if (myOwner != null && myOwner.doRespawn == true && myOwner.dead == true && myOwner.isActive == false)
        {
            // Remove the weapon while its owner is dead and waiting to respawn.
            Clear();
        }

        // continue
        if (initialized && !GameManager.instance.inMenu)
        {
            // pass stats to list
            if (myOwner != null && myOwner.playerControlled)
            {
                PassStatsToPlayerList();
            }

            // visuals: what do we want to see or not
            if (myContentGameObject != null)
            {
                // default
                bool activeWhenInArea = GameManager.instance.curPlayerArea == myAreaScript;
                // A player-owned weapon is shown in any area. hideSword overrides both this and
                // the area check.
                if (myOwner != null && myOwner.playerControlled)
                {
                    activeWhenInArea = true;
                }

                // resolve
                if (myOwner != null && myOwner.hideSword)
                {
                    activeWhenInArea = false;
                }

                // set active
                myContentGameObject.SetActive(activeWhenInArea);
            }

            // fill in
            UpdateDurability();

            // update position and other vars by our durability
            if (trailEndTransform != null)
            {
                // Trail length shrinks with durability: 4 gives y 10, 2 gives y 6, 0 gives y 2.
                float yTarget = 10 - ((4 - durabilityCur) * 2);

                trailEndLocalPos.y = yTarget;
                trailEndTransform.localPosition = trailEndLocalPos;
            }

            // reset check
            if (durabilityCur <= 0)
            {
                // A weapon with no durability left can't build pressure.
                pressureCur = 0;
            }

            // pressure drop per step
            float pressureDropVal = 0.00675f;

            // manage pressure buffer
            if (pressureCur > 0f)
            {
                // add pressure over time, as a buffer
                if (addedPressureCounter < addedPressureDur)
                {
                    // Hold phase: after each AddPressure, pressure stays put for addedPressureDur
                    // frames (20).
                    addedPressureCounter++;
                }

                // regular drop
                else
                {
                    // With pressureDropRate 4, the counter runs 0..4, so pressure drops once every
                    // 5 frames.
                    if (pressureDropCounter < pressureDropRate)
                    {
                        pressureDropCounter++;
                    }

                    else
                    {
                        // Each drop removes 0.00675; a full 1.0 buffer needs about 148 drops, or
                        // roughly 740 frames after the hold.
                        pressureCur -= pressureDropVal;
                        pressureDropCounter = 0;
                    }
                }

                // pressure threshold: pass to and break our weapon's durability if exceeded
                if (pressureCur >= durabilityThreshold)
                {
                    // only pass it if we actually have durability to break
                    if (durabilityCur > 0)
                    {
                        // Break resets pressure and lowers the threshold, so the next step breaks
                        // with less pressure.
                        Break();
                    }
                }
            }

            // reach bottom
            else
            {
                // Pressure that drops below zero is clamped back to 0 here.
                pressureCur = 0;
            }

            // update grav and pos etc...
            if (dropped)
            {
                // unlanded
                if (!landed)
                {
                    // update force add
                    forceAddTarget = Vector3.Lerp(forceAddTarget, Vector3.zero, 7.5f * Time.deltaTime);
                    // Two-stage smoothing: the target decays toward zero while the current force
                    // follows it. Gravity then adds 0.00125 per frame, also frame-based.
                    forceAddCur = Vector3.Lerp(forceAddCur, forceAddTarget, 10f * Time.deltaTime);

                    // set and add on global pos target
                    posTarget += forceAddCur * 0.5f;

                    // update grav
                    grav += 0.00125f;

                    // add grav to target
                    posTarget.y -= grav;

                    // add rotation to rotation target
                    rotTarget *= Quaternion.Euler(50, 0, 0);

                    // ground detect
                    Vector3 startPos;
                    Vector3 endPos;

                    // Cast from 2 units above the weapon to 0.375 below it, so a fast fall that
                    // passes the surface within that span still lands.
                    startPos = myTransform.position + (Vector3.up * 2f);
                    endPos = myTransform.position;
                    endPos += Vector3.up * -0.375f;

                    RaycastHit landHit;

                    // Only colliders on groundLayerMask count as ground.
                    if (Physics.Linecast(startPos, endPos, out landHit, groundLayerMask))
                    {
                        // reset
                        grav = 0;

                        // snap to surface
                        posTarget = landHit.point + (Vector3.up * durabilityCur * 0.025f);
                        // Setting posCur too skips the smoothing so the weapon sits on the surface
                        // at once. It rests durabilityCur * 0.025 above the hit point, e.g. 0.1 at
                        // durability 4.
                        posCur = posTarget;

                        // reset target
                        rotTarget = Quaternion.Euler(160, 90, 0);

                        // spawn effect
                        PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.whiteOrbPrefabs[0], landHit.point, Quaternion.identity, 0.5f);

                        // spawn effect
                        PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.impactParticlesPrefabs[2], landHit.point, Quaternion.LookRotation(Vector3.up), 0.25f);

                        // fill in
                        landed = true;

                        // audio
                        if (GameManager.instance.screenOverlayMeshRenderer.material.color.a <= 0.025f && GameManager.instance.showPlayerUICounter >= GameManager.instance.showPlayerUIDur)
                        {
                            // Play only while the screen overlay is nearly transparent and the
                            // player UI counter has reached its duration.
                            AudioManager.instance.PlaySound(GameManager.instance.globalAudioSource, AudioManager.instance.weaponPartLand0[0], 0.4f, 0.5f, 0.325f, 0.375f);
                        }
                    }
                }

                // udpate local pos
                if (rotatePartTransform != null)
                {
                    rotatePartLocalPosCur = Vector3.Lerp(rotatePartLocalPosCur, rotatePartLocalPosTarget, 20 * Time.deltaTime);
                    rotatePartTransform.localPosition = rotatePartLocalPosCur;
                }

                // update global pos
                posCur = Vector3.Lerp(posCur, posTarget, 50 * Time.deltaTime);
                // Vector3.Lerp clamps t to 1, so below 50 fps (deltaTime > 0.02) the position
                // snaps straight to the target.
                myTransform.position = posCur;

                // update rot
                rotCur = Quaternion.Lerp(rotCur, rotTarget, 50 * Time.deltaTime);
                // Rotation goes to the content, not the root, so this requires "content" to exist.
                myContentTransform.rotation = rotCur;
            }
        }
    }

    // own:
    // Break() - break one step of durability

    public void Break ()
    {
        // durability down one counter
        durabilityCur--;

        // reset pressure buf
        pressureCur = 0f;

        // update graphics
        UpdateGraphics();

        // spawn break particles
        Vector3 pos = myTransform.position;
        // One durability step is lost per call and pressure is reset. Update calls this only while
        // durabilityCur > 0, so that path never takes durability below 0.
        Quaternion rot = Quaternion.LookRotation(myTransform.up);

        // spawn effects
        PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.whiteOrbPrefabs[0], pos, rot, 0.675f);
        // The scale arguments differ per effect.
        PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.impactParticlesPrefabs[0], pos, rot, 0.325f);

        // disable owner for amount of time
        myOwner.Freeze(GameManager.instance.freezeOnWeaponBreakDur);

        // spawn particle object
        Vector3 posSpawn = pos;
        Quaternion rotSpawn = Quaternion.identity;

        // The broken piece gets the current player area and this weapon's type so it can match its
        // looks.
        WeaponPart weaponPart = PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.weaponPartPrefabs[0], posSpawn, rotSpawn, 0.0775f).GetComponent<WeaponPart>();

        if (weaponPart != null)
        {
            weaponPart.myAreaScript = GameManager.instance.curPlayerArea;

            weaponPart.myWeaponType = this.myWeaponType;
            weaponPart.myWeaponScript = this;
        }

        // spawn break marker for marker rendering (looks cooler than spawning all particles as individual gameobjects in the main object)
        Vector3 posSpawnMarker = myTransform.position;
        Quaternion rotSpawnMarker = Quaternion.identity;

        SwordBreakMarker swordBreakMarker = PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.weaponBreakMarkerPrefabs[0], posSpawnMarker, rotSpawnMarker, 1f).GetComponent<SwordBreakMarker>();

        if (swordBreakMarker != null)
        {
            Vector3 force = Vector3.up * 0.5f;

            float forceValDev = 0.25f;
            // Random sideways spread of ±0.25 along the weapon's forward axis, on top of the fixed
            // 0.5 upward push.
            force += myTransform.forward * Random.Range(-forceValDev, forceValDev);

            swordBreakMarker.AddForce(force, 0.75f);
        }

        // update pull state for global broke state
        if (myOwner != null && myOwner.playerControlled)
        {
            // Set only for player-owned weapons.
            GameManager.instance.playerWeaponBroke = true;
        }

        // audio
        if (GameManager.instance.screenOverlayMeshRenderer.material.color.a <= 0.025f)
        {
            // Played on the owner's status source, only while the screen overlay is nearly
            // transparent.
            AudioManager.instance.PlaySound(myOwner.myStatusAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.weaponBreakClips0), 0.7f, 1.2f, 0.4f, 0.425f);
        }
    }

    // own:
    // AddPressure() - add pressure on us

    public void AddPressure (float _amount)
    {
        // pressure buf
        pressureCur += _amount;

        // pressure drop
        addedPressureDur = 20;
        // Each hit adds to the buffer and restarts both the 20-frame hold and the drop counter, so
        // rapid hits keep pressure from falling.
        addedPressureCounter = 0;
        pressureDropCounter = 0;
    }

    // own:
    // UpdateDurability() - update durability thresholds and inherit new data if it changes

    public void UpdateDurability ()
    {
        // update thresholds
        float durTotal0 = durabilityMax;
        // Example with max 4: step 0.2, and the threshold is 1.0 at 4, 0.8 at 3, 0.4 at 1 and 0.2
        // at 0.
        float durCur = durabilityCur;

        // steps
        durabilitySteps = 1f / (1f + durTotal0);

        // threshold
        durabilityThreshold = 1f - ((durTotal0 - durCur) * durabilitySteps);

        // set new stats
        myWeaponData.durability = durabilityCur;
    }

    // own:
    // Equipped() - called once when we're "equipped" as main weapon [GLOBAL]

    public void Equipped (ref CharacterMotor _by, bool _spawn, bool _store)
    {
        // if we have 3 weapons, already...
        if (_by.myWeapons.Count == 3)
        {
            // drop our (old) weapon party and the weapon instance that corresponds to their id
            int lowestStat = 100;

            // Runs only when the list is exactly full at 3. One weapon other than the equipped one
            // is removed and put back on the map as a new dropped instance.
            WeaponData oldWeaponData = new WeaponData();

            // determine the weapon with the lowest stat
            for (int i = 0; i < _by.myWeapons.Count; i++)
            {
                // set buffer for check
                WeaponData weaponDataSelectedFromPlayerList = _by.myWeapons[i];

                // determine
                int statSum = 0;
                // Replacement score is level + damage + speed + durability + improveIndex.
                statSum += _by.myWeapons[i].level;
                statSum += _by.myWeapons[i].damage;
                statSum += _by.myWeapons[i].speed;
                statSum += _by.myWeapons[i].durability;
                statSum += _by.myWeapons[i].improveIndex;

                // determine the lowest one that we can replace
                // replace this one since it's new, and we have 3 weapons already
                if (statSum < lowestStat && i != _by.weaponEquippedIndex)
                {
                    // The comparison is strict and starts from 100, so only sums below 100 qualify
                    // and a tie keeps the earlier entry.
                    lowestStat = statSum;

                    oldWeaponData.uniqueID = weaponDataSelectedFromPlayerList.uniqueID;
                    oldWeaponData.level = weaponDataSelectedFromPlayerList.level;
                    oldWeaponData.damage = weaponDataSelectedFromPlayerList.damage;
                    oldWeaponData.speed = weaponDataSelectedFromPlayerList.speed;
                    oldWeaponData.durability = weaponDataSelectedFromPlayerList.durability;
                    oldWeaponData.improveIndex = weaponDataSelectedFromPlayerList.improveIndex;
                    oldWeaponData.expNeeded = weaponDataSelectedFromPlayerList.expNeeded;
                    oldWeaponData.expCur = weaponDataSelectedFromPlayerList.expCur;
                    oldWeaponData.nameString = weaponDataSelectedFromPlayerList.nameString;
                    oldWeaponData.myWeaponType = weaponDataSelectedFromPlayerList.myWeaponType;
                    oldWeaponData.myWeaponClass = weaponDataSelectedFromPlayerList.myWeaponClass;
                }
            }

            // free item (do not destroy!!! we put it back on the map for the player, heheh)
            WeaponData buff;

            // Copied before RemoveWeapon so the values survive the removal.
            buff = new WeaponData();

            buff.level = oldWeaponData.level;

            buff.damage = oldWeaponData.damage;
            buff.speed = oldWeaponData.speed;
            buff.durability = oldWeaponData.durability;
            buff.improveIndex = oldWeaponData.improveIndex;
            buff.expNeeded = oldWeaponData.expNeeded;
            buff.expCur = oldWeaponData.expCur;

            buff.myWeaponType = oldWeaponData.myWeaponType;
            buff.myWeaponClass = oldWeaponData.myWeaponClass;

            buff.nameString = oldWeaponData.nameString;

            // remove from list
            GameManager.instance.RemoveWeapon(oldWeaponData, ref _by);

            // spawn new one on the map
            Vector3 posSpawn = _by.handJointMotors[0].myTransform.position;
            // Spawned at the owner's first hand joint with the last sword rotation.
            Quaternion rotSpawn = _by.swordRotPrev;

            WeaponScript weaponScript = PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.swordPrefabs[0], posSpawn, rotSpawn, 0.0775f).GetComponent<WeaponScript>();

            if (weaponScript != null)
            {
                // This id is overwritten by Init(true, ...) below, which gives the copy a new id
                // from its own instance.
                weaponScript.uniqueID = buff.uniqueID;
                weaponScript.level = buff.level;

                weaponScript.damage = buff.damage;
                weaponScript.speed = buff.speed;
                weaponScript.durability = buff.durability;
                weaponScript.improveIndex = buff.improveIndex;
                weaponScript.expNeeded = buff.expNeeded;
                weaponScript.expCur = buff.expCur;

                weaponScript.nameString = buff.nameString;
                weaponScript.myWeaponType = buff.myWeaponType;
                weaponScript.myWeaponClass = buff.myWeaponClass;

                // Set after Awake has already run on spawn, so Start (which runs later) picks this
                // up and puts the copy into the falling state.
                weaponScript.droppedOnStart = true;
                weaponScript.myAreaScript = GameManager.instance.curPlayerArea;

                // Doesn't touch the player's list; the old entry was already removed above.
                weaponScript.Init(true, false);
            }
        }

        // disable vars
        grav = 0;

        // set new owner
        if (_by != null)
        {
            // A null _by keeps the previous owner.
            myOwner = _by;
        }

        // local pos
        rotatePartLocalPosTarget.y = 0;

        // store in the owner's list
        if (_store)
        {
            // Adds this weapon's current data to the owner's list.
            GameManager.instance.AddWeapon(myWeaponData, ref myOwner);
        }

        // audio
        if (GameManager.instance.screenOverlayMeshRenderer.material.color.a <= 0.025f)
        {
            AudioManager.instance.PlaySound(GameManager.instance.globalAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.weaponClashClips0), 0.4f, 0.8f, 0.2f, 0.225f);
        }

        // set flag
        dropped = false;
        // Clearing these stops the falling and ground-check branch in Update.
        landed = false;
    }

    // own:
    // Dropped() - called once when we're dropped by player

    public void Dropped (ref CharacterMotor _by, bool _addForce, bool _removeFromList, bool _playSound)
    {
        // Can run before Init (from Start), so the transform may not be cached yet.
        if (myTransform == null)
        {
            myTransform = transform;
        }

        // disable vars
        grav = 0;

        // local pos
        rotatePartLocalPosTarget.y = -4f;

        // lerp vars
        posTarget = myTransform.position;
        posCur = posTarget;

        // Needs rotatePartTransform; the fall starts from the blade's current world rotation.
        rotTarget = rotatePartTransform.rotation;
        rotCur = rotTarget;

        // add upward force
        if (_addForce)
        {
            // Added to any force already pending, so repeated drops add up.
            forceAddTarget += Vector3.up * 0.5f;
        }

        // remove from list
        if (_removeFromList)
        {
            // Removes by this weapon's data from the current owner's list before the flags change.
            GameManager.instance.RemoveWeapon(myWeaponData, ref myOwner);
        }

        // set flag
        dropped = true;
        // landed false makes Update run the fall and the ground check again.
        landed = false;

        // audio
        if (GameManager.instance.showPlayerUICounter >= GameManager.instance.showPlayerUIDur && _playSound && GameManager.instance.screenOverlayMeshRenderer.material.color.a <= 0.025f)
        {
            AudioManager.instance.PlaySound(GameManager.instance.globalAudioSource, AudioManager.instance.weaponPartSpin0[0], 0.7f, 1.2f, 0.7f, 0.75f);
        }
    }

    // main:
    // Clear() - clear instance completely

    public void Clear ()
    {
        // destroy weapon marker object
        if (myWeaponMarker != null)
        {
            // The marker is destroyed first, then the weapon object itself.
            Destroy(myWeaponMarker.myGameObject);
        }

        // and clear instance
        if (myGameObject != null)
        {
            Destroy(myGameObject);
        }
    }
}
