using UnityEngine;
using TMPro;
using System.Collections.Generic;
using TMPro.Examples;

/// <summary>
/// Each instance is set up in the inspector with a TextType, the area it belongs to, the character
/// it follows and its back meshes. Only one conversation runs at a time across all instances,
/// because Update starts a new one only while GameManager.playerInMonologue is false.
/// StartMonologue sets that flag and the last line of a conversation clears it.
/// </summary>
public class NpcText : MonoBehaviour
{
    /// <summary>
    /// Selects both the dialogue FillData builds and the trigger rule Update uses. Generic has no
    /// case in either switch, so FillData leaves myTextData as an empty list and Update never
    /// starts a conversation for it. The numeric values only matter where the enum is serialized by
    /// the inspector.
    /// </summary>
    public enum TextType { Generic = 0, WoundedBug = 1, Snail = 2, BorderBug = 3, HeavyBug = 4, OldBug = 5, Slug = 6, WalkingStick = 7, Player = 8, Outro = 9, DarkFrog = 10, Ambush = 11 }

    /// <summary>
    /// Cached in Start so the per-frame code reads a field rather than the transform property;
    /// Update writes position, rotation and scale through it every frame.
    /// </summary>
    [HideInInspector] public Transform myTransform;
    [HideInInspector] public GameObject myGameObject;

    /// <summary>
    /// The "content" child that Start finds by name. Start then looks for its "text" child, which
    /// holds the TextMeshPro, VertexJitter and MeshRenderer. If either child is missing, the Find
    /// call returns null and Start throws before FillData is scheduled.
    /// </summary>
    [HideInInspector] public GameObject myContentObject;
    
    /// <summary>
    /// The main camera transform taken from GameManager in Start. At the end of Update the bubble
    /// is rotated toward it and scaled by its distance from the camera plane; while it is null,
    /// that block is skipped and the scale stays at the zero set in Start.
    /// </summary>
    [HideInInspector] public Transform camToFocus;
    [HideInInspector] public Transform myTextTransform;
    /// <summary>
    /// Receives each line's text in UpdateText. Every frame Update also sets maxVisibleCharacters
    /// from visibleCharCur, blanks the text while the bubble is hidden and restores it from
    /// storedString when shown.
    /// </summary>
    [HideInInspector] public TextMeshPro myTextMesh;
    [HideInInspector] public VertexJitter myTextVertexJitter;
    [HideInInspector] public MeshRenderer myTextMeshRenderer;
    Quaternion textRotOriginal, textRotTarget, textRotCur;
    /// <summary>
    /// Frames a newly loaded line stays hidden. UpdateText copies the line's hideTextDur and resets
    /// the counter to 0, and Update counts up to the duration. While the counter is below it,
    /// showText is forced false, so characters are not revealed and the Time timer cannot start.
    /// For example, the Outro's second line uses 60, leaving the bubble blank for 60 frames before
    /// typing begins.
    /// </summary>
    [HideInInspector] public int hideTextDur, hideTextCounter;
    /// <summary>
    /// A copy of the current line, needed because Update writes an empty string to the text mesh
    /// whenever the bubble is hidden and puts this copy back when it shows again.
    /// </summary>
    [HideInInspector] public string storedString;

    public bool dynamicScaling;
    /// <summary>
    /// The scale captured in Start before the transform is shrunk to zero. Update multiplies it by
    /// the camera-plane distance and objectScaleUse to get the per-frame scale.
    /// </summary>
    Vector3 initialScale;
    /// <summary>
    /// Copied into objectScaleUse once in Start, so editing this field after Start has no effect on
    /// the bubble size.
    /// </summary>
    public float objectScale;
    float objectScaleUse;

    /// <summary>
    /// The character this bubble belongs to. For most types FillData uses its head as
    /// transformFollow, and setHostile lines turn it and, for ants, its led characters against the
    /// player. Its audio source and pitchAdd are used for the default typing and skip sounds. Each
    /// of those steps is skipped when it is null.
    /// </summary>
    public CharacterMotor characterFollow;
    /// <summary>
    /// The point the bubble floats above and the line points to. FillData sets it per type, and a
    /// line's updatedTransformFollow can replace it mid-conversation. While it is null the position
    /// is not recomputed and showText stays false.
    /// </summary>
    public Transform transformFollow;

    /// <summary>
    /// True from StartMonologue until the last line of the current conversation finishes. It keeps
    /// this instance from retriggering and lets the progress block run.
    /// </summary>
    [HideInInspector] public bool active;

    public TextType myTextType;

    /// <summary>
    /// A delay shared by Currency and Choice lines. While the line is still typing, Update resets
    /// the counter and sets the duration to 90 frames for Currency or 10 for Choice. Once typing
    /// ends, the counter must reach that duration before leaves are checked or input is read.
    /// </summary>
    int currencyCheckProceedDur, currencyCheckProceedCounter;

    [Header("settings")]
    public bool hasPlayed;
    /// <summary>
    /// When set, the bubble is pulled toward the player by 47.5% of their horizontal distance, and
    /// the line end by 12.5%.
    /// </summary>
    public bool leanToPlayer;
    /// <summary>
    /// Written to GameManager.camMonologueOffXTarget on every StartMonologue. Characters are
    /// revealed only once the current camera offset is within 0.25 of that target, so typing waits
    /// for the camera to settle.
    /// </summary>
    public float camMonologueOffX;
    /// <summary>
    /// Keeps both the trigger block and the progress block of Update running after hasPlayed
    /// becomes true. Characters with follow-up conversations, such as leaf checks or repeat visits,
    /// need this to be reachable again.
    /// </summary>
    public bool canBeTalkedTo;
    /// <summary>
    /// Picks this character in GameManager.walkingStickCharacters for following, distance checks
    /// and the talk sound. Index 0 gives an x flip of +1 and any other index -1 for the bubble and
    /// line offsets. After a crossing, playerFerryArriveIndex is set to 0 when this is 1, and to 1
    /// otherwise.
    /// </summary>
    public int walkingStickCharacterIndex;
    /// <summary>
    /// Destination area and enter type passed to GameManager.InitGoToArea when the crossing
    /// conversation (index 6) finishes.
    /// </summary>
    public AreaScript walkingStickAreaBringTo;
    public GameManager.AreaEnterType walkingStickAreaEnterType;
    [Header("area")]
    public AreaScript myAreaScript;
    [Header("backs")]
    public MeshRenderer myBackMeshRenderer;
    public MeshFilter myBackMeshFilter;
    /// <summary>
    /// Indexed by each line's backMeshIndex in UpdateText. The lines built in FillData use 0 and 2,
    /// so the array needs at least three entries.
    /// </summary>
    public Mesh[] backMeshes;
    /// <summary>
    /// Position of the current line within myTextData[curConversationIndex]. StartMonologue resets
    /// it to 0 and a proceed adds one until the last line.
    /// </summary>
    int progressIndex;
    /// <summary>
    /// Loaded from the line's timerDur. A Time line waits this many frames after it is fully typed.
    /// The counter is held at 0 while characters are still appearing.
    /// </summary>
    int progressTimerDur, progressTimerCounter;
    /// <summary>
    /// visibleCharMax is the line length and visibleCharCur the number of characters shown through
    /// maxVisibleCharacters. visibleCharRate is the number of frames counted between reveals and
    /// visibleCharCounter counts them. Because the counter climbs to the rate and reveals on the
    /// following frame, a rate of 3 shows one character every 4 frames.
    /// </summary>
    int visibleCharMax;
    int visibleCharCur;
    int visibleCharRate;
    int visibleCharCounter;
    /// <summary>
    /// Where the bubble should be this frame. posCur is copied from it without smoothing and
    /// written to the transform.
    /// </summary>
    Vector3 posTarget;
    Vector3 posCur;

    /// <summary>
    /// Outer index is the conversation number and inner index the line. The branch targets in
    /// NpcTextData (choice and currency indexes) and the literal indexes in Start and Update refer
    /// to these outer positions. Inserting or reordering a conversation in FillData therefore means
    /// renumbering all of them together.
    /// </summary>
    [HideInInspector] public List<List<NpcTextData>> myTextData;
    /// <summary>
    /// Which conversation plays on the next StartMonologue. It is written by the save restore in
    /// Start, by the trigger rules in Update, by Currency and Choice branches and by the routing
    /// after a conversation ends. FillData does not reset it, so the value Start sets before the
    /// delayed FillData survives.
    /// </summary>
    [HideInInspector] public int curConversationIndex;
    [Header("line")]
    public Material lineMat;
    [HideInInspector] public LineRenderer myLineRenderer;
    /// <summary>
    /// World-space endpoints of the connector line, recomputed each frame from the bubble position
    /// and transformFollow.
    /// </summary>
    [HideInInspector] public Vector3 lineStart, lineEnd;

    void Start()
    {
        myTransform = transform;
        myGameObject = gameObject;

        // Both children are required here; a missing child makes Find return null and the
        // following member access throws.
        myContentObject = myTransform.Find("content").gameObject;
        myTextTransform = myContentObject.transform.Find("text");

        textRotOriginal = myTextTransform.localRotation;
        textRotTarget = textRotOriginal;
        textRotCur = textRotTarget;

        myTextMesh = myTextTransform.GetComponent<TextMeshPro>();
        myTextVertexJitter = myTextTransform.GetComponent<VertexJitter>();
        myTextMeshRenderer = myTextTransform.GetComponent<MeshRenderer>();

        // The camera is taken once; if GameManager swaps its camera transform later, this bubble
        // keeps the old one.
        camToFocus = GameManager.instance.mainCameraTransform;
        active = false;

        // Starting with both at 0 means the hide check (counter below duration) is false, so
        // nothing is suppressed until a line sets its own hideTextDur.
        hideTextDur = 0;
        hideTextCounter = hideTextDur;

        posTarget = myTransform.position;
        posCur = posTarget;

        // Scale is zeroed so the bubble is invisible until the first Update computes a
        // camera-based scale. Without camToFocus it stays zero.
        initialScale = myTransform.localScale;
        objectScaleUse = objectScale;
        myTransform.localScale = Vector3.zero;

        progressIndex = 0;
        curConversationIndex = 0;

        // Builds a two-point world-space line as a child of the bubble, 0.1 wide with rounded
        // caps. The local variable shadows the field, and the last assignment stores it in the
        // field that Update positions and toggles.
        GameObject obj = new GameObject("lineO");
        obj.transform.parent = myTransform;
        LineRenderer myLineRenderer = obj.AddComponent<LineRenderer>();
        myLineRenderer.material = lineMat;
        myLineRenderer.useWorldSpace = true;
        myLineRenderer.numCapVertices = 6;
        myLineRenderer.positionCount = 2;
        float width = 0.1f;
        myLineRenderer.startWidth = width;
        myLineRenderer.endWidth = width;
        this.myLineRenderer = myLineRenderer;

        // visibleCharRate is only a default; UpdateText replaces it with each line's charVisRate.
        visibleCharCounter = 0;
        visibleCharRate = 2;

        // Until FillData runs, myTextData is null. UpdateText then does nothing and Update's
        // progress block is skipped. The wounded bug's leaf check inside FillData reads the leaf
        // counts at that moment, not when the conversation starts.
        Invoke("FillData", 0.1f);

        // On a loaded save, each character whose deal or talk already happened is marked played
        // and pointed at its follow-up conversation. For example, a snail already paid resumes at
        // conversation 6 ("hah! my good friend.."). A heavy bug after wings resumes at 4. Types
        // without canBeTalkedTo are silenced by hasPlayed alone.
        if (SetupManager.instance.loadedSaveFile == true)
        {
            if (myTextType == TextType.WoundedBug)
            {
                if (SetupManager.instance.playerGrabbedWoundedBugWeapon == true)
                {
                    hasPlayed = true;
                }
            }
            // OldBug and DarkFrog both jump to conversation 5, the after-purchase scene. For the
            // frog, Update's trigger skips conversation 5, so a loaded save does not replay the
            // scene that ends with it turning hostile.
            if (myTextType == TextType.OldBug)
            {
                if (SetupManager.instance.playerGrabbedOldBugWeapon == true)
                {
                    hasPlayed = true;
                    curConversationIndex = 5;
                }
            }
            if (myTextType == TextType.DarkFrog)
            {
                if (SetupManager.instance.playerGrabbedDarkFrogWeapon == true)
                {
                    hasPlayed = true;
                    curConversationIndex = 5;
                }
            }
            if (myTextType == TextType.HeavyBug)
            {
                if (SetupManager.instance.playerGotWings == true)
                {
                    hasPlayed = true;
                    curConversationIndex = 4;
                }
            }
            if (myTextType == TextType.Snail)
            {
                if (SetupManager.instance.playerPayedSnail == true)
                {
                    hasPlayed = true;
                    curConversationIndex = 6;
                }
            }
            // Index 2 is not kept for long. Once the player talks to the stick, the paid flag
            // makes Update switch to conversation 5, the crossing offer.
            if (myTextType == TextType.WalkingStick)
            {
                if (SetupManager.instance.playerPayedWalkingStick == true)
                {
                    hasPlayed = true;
                    curConversationIndex = 2;
                }
            }
            if (myTextType == TextType.BorderBug)
            {
                if (SetupManager.instance.playerTalkedToBorderBug == true)
                {
                    hasPlayed = true;
                }
            }
            if (myTextType == TextType.Slug)
            {
                if (SetupManager.instance.playerTalkedToSlug == true)
                {
                    hasPlayed = true;
                }
            }
        }
    }

    void FillData()
    {
        // The player's first input joint motor is the start point of the wounded bug's Distance
        // lines, and the end point of the frog's Distance line.
        Transform playerChestBugInputMotorTransform = GameManager.instance.playerCharacter.inputJointMotors[0].myTransform;

        // Time lines wait sleepDur frames after they are fully typed; the literal 45 marks shorter
        // pauses between parts of one sentence.
        int sleepDur = 100;

        // Rebuilt from scratch on each call; a TextType with no case below leaves it empty.
        myTextData = new List<List<NpcTextData>>();

        switch (myTextType)
        {
            // One conversation only. Its first two lines are Distance lines, so the monologue
            // waits until the player walks close enough before it moves on.
            case TextType.WoundedBug:

                Transform woundedInputMotorTransform = GameManager.instance.woundedBugCharacter.inputJointMotors[0].myTransform;

                myTextData.Add(new List<NpcTextData>());
                // Proceeds once the horizontal distance from the player's chest motor to the
                // wounded bug's motor is at most 2.5. The next line tightens that to 1.5. Both
                // still require the line to be fully typed first.
                myTextData[0].Add(new NpcTextData { stringDisplay = "TRAVELER..!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Distance, dstProceed = 2.5f, dstTrFrom = playerChestBugInputMotorTransform, dstTrTo = woundedInputMotorTransform, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "come closer please..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Distance, dstProceed = 1.5f, dstTrFrom = playerChestBugInputMotorTransform, dstTrTo = woundedInputMotorTransform, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "that's better", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "my head hurts!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "i was hunting..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "3 dangerous criminals..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "but they beat me", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "one of them is a frog..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "the other a wasp..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "and there is..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "a tiger beetle..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "please take my sword!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "it's right behind me..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "on the stump!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "finish what i started", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "please..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "i need some rest..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });

                // These lines exist only if the player held at least one leaf of any colour when
                // FillData ran.
                if (SetupManager.instance.playerGreenLeafCount > 0 || SetupManager.instance.playerBlueLeafCount > 0 || SetupManager.instance.playerRedLeafCount > 0)
                {
                    myTextData[0].Add(new NpcTextData { stringDisplay = "oh!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });
                    myTextData[0].Add(new NpcTextData { stringDisplay = "take my money as well..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                }
                if (SetupManager.instance.playerGetsWingsFromWoundedBug == true)
                {
                    myTextData[0].Add(new NpcTextData { stringDisplay = "and..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });
                    // Reaching this line sets playerGotWings. This branch is added only after a death with
                    // wings, when the wounded bug holds them (playerGetsWingsFromWoundedBug).
                    myTextData[0].Add(new NpcTextData { stringDisplay = "take my wings as well..", backMeshIndex = 2, doUnlockWings = true, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });
                }

                myTextData[0].Add(new NpcTextData { stringDisplay = "good luck!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });

                // The bubble follows the character's head when one is assigned; otherwise
                // transformFollow keeps its inspector value.
                if (characterFollow != null && characterFollow.headTransform != null)
                {
                    transformFollow = characterFollow.headTransform;
                }

                break;
            // Snail conversations: 0 greeting and price, 1 leaf check, 2 not enough leaves, 3
            // enough leaves and the deal question, 4 refusal, 5 accepted deal, 6 repeat visit
            // after paying. The routing after each one ends is in Update.
            case TextType.Snail:
                
                Transform snailFollow = GameManager.instance.snailCharacter.myHead;

                // A rate of 3 shows one character every 4 frames, slower than the rate 1 (every 2
                // frames) most characters use.
                int textRate = 3;

                myTextData.Add(new List<NpcTextData>());                                                                  
                myTextData[0].Add(new NpcTextData { stringDisplay = "oh....", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                        
                myTextData[0].Add(new NpcTextData { stringDisplay = "hello!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                       
                myTextData[0].Add(new NpcTextData { stringDisplay = "you want to get past me?", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });   
                myTextData[0].Add(new NpcTextData { stringDisplay = "it will cost you..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });        
                myTextData[0].Add(new NpcTextData { stringDisplay = "1 blue leaf!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });               
                myTextData[0].Add(new NpcTextData { stringDisplay = "mmm yes", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                   
                myTextData[0].Add(new NpcTextData { stringDisplay = "no wait..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                 
                myTextData[0].Add(new NpcTextData { stringDisplay = "make it 2!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });               
                myTextData[0].Add(new NpcTextData { stringDisplay = "2 blue leaves", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });             
                myTextData[0].Add(new NpcTextData { stringDisplay = "mmm yes", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                   

                myTextData.Add(new List<NpcTextData>());
                myTextData[1].Add(new NpcTextData { stringDisplay = "ah!!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                          
                myTextData[1].Add(new NpcTextData { stringDisplay = "uh..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                           
                myTextData[1].Add(new NpcTextData { stringDisplay = "oh yes..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                      
                myTextData[1].Add(new NpcTextData { stringDisplay = "do you have..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                   
                // A Currency line. About 90 frames after it is fully typed, Update compares the
                // blue leaf count with 2. It branches to conversation 3 when the player has at
                // least 2 blue leaves, and to 2 otherwise. Update sets that 90-frame delay, not
                // this data.
                myTextData[1].Add(new NpcTextData { stringDisplay = "them tasty blue leaves?", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Currency, currencyCheckType = NpcTextData.CurrencyCheckType.Blue, currencyCountNeeded = 2, currencyFalseConversationIndex = 2, currencyTrueConversationIndex = 3, charVisRate = 4 });

                myTextData.Add(new List<NpcTextData>());
                myTextData[2].Add(new NpcTextData { stringDisplay = "you don't?", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                           
                myTextData[2].Add(new NpcTextData { stringDisplay = "ok..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                               
                myTextData[2].Add(new NpcTextData { stringDisplay = "well..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                             
                myTextData[2].Add(new NpcTextData { stringDisplay = "it's your problem!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });           
                myTextData[2].Add(new NpcTextData { stringDisplay = "mmm yes", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                         

                myTextData.Add(new List<NpcTextData>());
                myTextData[3].Add(new NpcTextData { stringDisplay = "YOU DO?", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                          
                myTextData[3].Add(new NpcTextData { stringDisplay = "OK!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                             
                myTextData[3].Add(new NpcTextData { stringDisplay = "would you like to..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                   
                // A Choice line. Agreeing restarts at conversation 5, the accepted deal; refusing
                // goes to 4. The leaves are deducted only when conversation 5 finishes.
                myTextData[3].Add(new NpcTextData { stringDisplay = "finish our deal?", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Choice, choiceAgreeConversationIndex = 5, choiceDisagreeConversationIndex = 4, charVisRate = textRate });

                myTextData.Add(new List<NpcTextData>());
                myTextData[4].Add(new NpcTextData { stringDisplay = "oh..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                              
                myTextData[4].Add(new NpcTextData { stringDisplay = "huh??", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                            
                myTextData[4].Add(new NpcTextData { stringDisplay = "ok..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                             
                myTextData[4].Add(new NpcTextData { stringDisplay = "well then..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                      
                myTextData[4].Add(new NpcTextData { stringDisplay = "no passage!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                     
                myTextData[4].Add(new NpcTextData { stringDisplay = "hah!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                           

                myTextData.Add(new List<NpcTextData>());
                myTextData[5].Add(new NpcTextData { stringDisplay = "ah..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                            
                myTextData[5].Add(new NpcTextData { stringDisplay = "splendid..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                       
                myTextData[5].Add(new NpcTextData { stringDisplay = "ok..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                             
                myTextData[5].Add(new NpcTextData { stringDisplay = "well then..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                      
                myTextData[5].Add(new NpcTextData { stringDisplay = "you may pass!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                     
                myTextData[5].Add(new NpcTextData { stringDisplay = "mmm yes", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                          

                myTextData.Add(new List<NpcTextData>());
                myTextData[6].Add(new NpcTextData { stringDisplay = "hah!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                           
                myTextData[6].Add(new NpcTextData { stringDisplay = "my good friend..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });              
                myTextData[6].Add(new NpcTextData { stringDisplay = "you may pass..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                 
                myTextData[6].Add(new NpcTextData { stringDisplay = "haha yes..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate });                     

                // The snail's head transform comes from GameManager, not from characterFollow.
                transformFollow = snailFollow;
            
                break;
            // A single one-off conversation. Update starts it on proximity with no key press, and
            // the finish routing records playerTalkedToBorderBug for the save.
            case TextType.BorderBug:

                Transform borderInputMotorTransform = GameManager.instance.borderBugCharacter.inputJointMotors[0].myTransform;

                myTextData.Add(new List<NpcTextData>());
                myTextData[0].Add(new NpcTextData { stringDisplay = "oh! hey!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "i'd turn back..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "if i were you!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "some bugs say..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "a frog has been spotted..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "further up this road!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "i'm staying here!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });

                if (characterFollow != null && characterFollow.headTransform != null)
                {
                    transformFollow = characterFollow.headTransform;
                }

                break;
            // Heavy bug conversations: 0 offer ending in a choice, 1 handing over wings, 2
            // declined, 3 return visit repeating the choice, 4 after wings. On finishing, 2 routes
            // to 3 and 1 routes to 4.
            case TextType.HeavyBug:

                Transform heavyInputMotorTransform = GameManager.instance.heavyBugCharacter.inputJointMotors[0].myTransform;

                myTextData.Add(new List<NpcTextData>());
                myTextData[0].Add(new NpcTextData { stringDisplay = "ah.. hello..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "i'm trying to jump..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "over this branch!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "but i'm afraid..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "my poor wings..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "are too tiny..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "for my heavy body!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "hmmm..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "would you like..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "to have my wings?", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                // Agreeing jumps to 1, the hand-over, and refusing to 2. The same targets are
                // reused by conversation 3's choice.
                myTextData[0].Add(new NpcTextData { stringDisplay = "they are of no use to me..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Choice, choiceAgreeConversationIndex = 1, choiceDisagreeConversationIndex = 2, charVisRate = 1 });

                myTextData.Add(new List<NpcTextData>());
                myTextData[1].Add(new NpcTextData { stringDisplay = "alright then!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                myTextData[1].Add(new NpcTextData { stringDisplay = "hang on....", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                // doUnlockWings takes effect in UpdateText as soon as this line is shown, before
                // the player has read it.
                myTextData[1].Add(new NpcTextData { stringDisplay = "there you go!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, doUnlockWings=true, timerDur = sleepDur, charVisRate = 1 });
                myTextData[1].Add(new NpcTextData { stringDisplay = "i feel a bit lighter now", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                myTextData[1].Add(new NpcTextData { stringDisplay = "thank you!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });

                myTextData.Add(new List<NpcTextData>());
                myTextData[2].Add(new NpcTextData { stringDisplay = "ah!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                myTextData[2].Add(new NpcTextData { stringDisplay = "i see..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                myTextData[2].Add(new NpcTextData { stringDisplay = "well.. alright!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });

                myTextData.Add(new List<NpcTextData>());
                myTextData[3].Add(new NpcTextData { stringDisplay = "oh!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                myTextData[3].Add(new NpcTextData { stringDisplay = "you are back..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                myTextData[3].Add(new NpcTextData { stringDisplay = "did you.. reconsider?", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Choice, choiceAgreeConversationIndex = 1, choiceDisagreeConversationIndex = 2, charVisRate = 1 });
               
                myTextData.Add(new List<NpcTextData>());
                myTextData[4].Add(new NpcTextData { stringDisplay = "hello!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });
                myTextData[4].Add(new NpcTextData { stringDisplay = "i hope my wings..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });
                myTextData[4].Add(new NpcTextData { stringDisplay = "serve you well!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });

                if (characterFollow != null && characterFollow.headTransform != null)
                {
                    transformFollow = characterFollow.headTransform;
                }

                break;
            // Old bug conversations: 0 sales pitch, 1 not enough green leaves, 2 enough leaves
            // ending in a choice, 3 sale, 4 declined, 5 after the sale. Update picks 1 or 2 from
            // the green leaf count each time the player talks.
            case TextType.OldBug:

                Transform oldInputMotorTransform = GameManager.instance.oldBugCharacter.inputJointMotors[0].myTransform;

                myTextData.Add(new List<NpcTextData>());
                myTextData[0].Add(new NpcTextData { stringDisplay = "oh.. ha!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                          
                myTextData[0].Add(new NpcTextData { stringDisplay = "hello there!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                       
                myTextData[0].Add(new NpcTextData { stringDisplay = "you have a friendly face..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });              
                myTextData[0].Add(new NpcTextData { stringDisplay = "ha!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                             
                myTextData[0].Add(new NpcTextData { stringDisplay = "i'm just sitting here..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });              
                myTextData[0].Add(new NpcTextData { stringDisplay = "here it's safe..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });                    
                myTextData[0].Add(new NpcTextData { stringDisplay = "it's dangerous..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });                    
                myTextData[0].Add(new NpcTextData { stringDisplay = "out there huh?", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                
                myTextData[0].Add(new NpcTextData { stringDisplay = "i'm too old to fight!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                 
                myTextData[0].Add(new NpcTextData { stringDisplay = "so i'm just vibing here..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });             
                myTextData[0].Add(new NpcTextData { stringDisplay = "with my beautiful..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });                    
                myTextData[0].Add(new NpcTextData { stringDisplay = "red bamboo blade!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });              
                myTextData[0].Add(new NpcTextData { stringDisplay = "i'll tell you what!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });           
                myTextData[0].Add(new NpcTextData { stringDisplay = "for 20 green leaves..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });                 
                myTextData[0].Add(new NpcTextData { stringDisplay = "it can be yours!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                 
                myTextData[0].Add(new NpcTextData { stringDisplay = "i'm not too old..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });              
                myTextData[0].Add(new NpcTextData { stringDisplay = "for money!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                          
                myTextData[0].Add(new NpcTextData { stringDisplay = "ha!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                             
                myTextData[0].Add(new NpcTextData { stringDisplay = "let me know..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });                   
                myTextData[0].Add(new NpcTextData { stringDisplay = "what you think!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                

                myTextData.Add(new List<NpcTextData>());
                myTextData[1].Add(new NpcTextData { stringDisplay = "ha!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                             
                myTextData[1].Add(new NpcTextData { stringDisplay = "so..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });                              
                myTextData[1].Add(new NpcTextData { stringDisplay = "oh?", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                             
                myTextData[1].Add(new NpcTextData { stringDisplay = "you don't have..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });                   
                myTextData[1].Add(new NpcTextData { stringDisplay = "20 green leaves?", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                
                myTextData[1].Add(new NpcTextData { stringDisplay = "ha!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                             

                myTextData.Add(new List<NpcTextData>());
                myTextData[2].Add(new NpcTextData { stringDisplay = "ha!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                              
                myTextData[2].Add(new NpcTextData { stringDisplay = "you got the leaves?", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                
                myTextData[2].Add(new NpcTextData { stringDisplay = "so..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                              
                // Choice lines ignore timerDur; the branch waits on input instead. Agree goes to
                // 3, the sale, and refuse to 4.
                myTextData[2].Add(new NpcTextData { stringDisplay = "it's a deal?", backMeshIndex=0, myProgressType = NpcTextData.ProgressType.Choice, choiceAgreeConversationIndex=3, choiceDisagreeConversationIndex=4, timerDur = sleepDur, charVisRate = 1 });
            
                myTextData.Add(new List<NpcTextData>());
                myTextData[3].Add(new NpcTextData { stringDisplay = "ha! hooray!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                           
                myTextData[3].Add(new NpcTextData { stringDisplay = "very well..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                      
                myTextData[3].Add(new NpcTextData { stringDisplay = "there you go..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });                       
                myTextData[3].Add(new NpcTextData { stringDisplay = "you can take it!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                      
                // Shown as the last line of the sale, buyOldBugSword deducts 20 green leaves,
                // marks the old bug paid and unlocks the achievement. Because it is marked paid,
                // the finish routing then picks conversation 5.
                myTextData[3].Add(new NpcTextData { stringDisplay = "ha!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, buyOldBugSword = true, timerDur = sleepDur, charVisRate = 1 });                                

                myTextData.Add(new List<NpcTextData>());
                myTextData[4].Add(new NpcTextData { stringDisplay = "ah!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                              
                myTextData[4].Add(new NpcTextData { stringDisplay = "alright..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                         
                myTextData[4].Add(new NpcTextData { stringDisplay = "well..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                           
                myTextData[4].Add(new NpcTextData { stringDisplay = "that's a pity", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                    

                myTextData.Add(new List<NpcTextData>());
                myTextData[5].Add(new NpcTextData { stringDisplay = "ha! it's you!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                    
                myTextData[5].Add(new NpcTextData { stringDisplay = "thank you..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });                          
                myTextData[5].Add(new NpcTextData { stringDisplay = "for the leaves!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });               
                myTextData[5].Add(new NpcTextData { stringDisplay = "i sure hope you give them..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });            
                myTextData[5].Add(new NpcTextData { stringDisplay = "nasty bugs out there..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });            
                myTextData[5].Add(new NpcTextData { stringDisplay = "a good beating!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });               
                myTextData[5].Add(new NpcTextData { stringDisplay = "ha!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                                

                if (characterFollow != null && characterFollow.headTransform != null)
                {
                    transformFollow = characterFollow.headTransform;
                }

                break;
            // Dark frog conversations: 0 pitch with a Distance line, 1 not enough red leaves, 2
            // enough leaves ending in a choice, 3 sale, 4 refused, 5 after the blade is taken.
            // Conversation 5 ends with the frog turning hostile.
            case TextType.DarkFrog:

                Transform frogInputMotorTransform = GameManager.instance.darkFrogCharacter.inputJointMotors[0].myTransform;

                myTextData.Add(new List<NpcTextData>());
                myTextData[0].Add(new NpcTextData { stringDisplay = "heh! you!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                         
                // Endpoints are frog then player, but the check is a distance, so the order
                // doesn't matter. It proceeds when the two are within 2 units horizontally.
                myTextData[0].Add(new NpcTextData { stringDisplay = "come closer..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Distance, dstTrFrom = frogInputMotorTransform, dstTrTo = playerChestBugInputMotorTransform, dstProceed = 2f, charVisRate = 1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "yess!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                              
                myTextData[0].Add(new NpcTextData { stringDisplay = "you look strong..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                 
                myTextData[0].Add(new NpcTextData { stringDisplay = "o yess..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });                                 
                myTextData[0].Add(new NpcTextData { stringDisplay = "i got something nice here..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });               
                myTextData[0].Add(new NpcTextData { stringDisplay = "it's a purple blade..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                  
                myTextData[0].Add(new NpcTextData { stringDisplay = "one of a kind.. hehe..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });               
                myTextData[0].Add(new NpcTextData { stringDisplay = "i want to sell it..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });                        
                myTextData[0].Add(new NpcTextData { stringDisplay = "for 2 red leaves!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                      
                myTextData[0].Add(new NpcTextData { stringDisplay = "i need those leaves!!!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });               

                myTextData.Add(new List<NpcTextData>());
                myTextData[1].Add(new NpcTextData { stringDisplay = "hehe!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                              
                myTextData[1].Add(new NpcTextData { stringDisplay = "UH!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });                               
                myTextData[1].Add(new NpcTextData { stringDisplay = "you don't have..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });                   
                myTextData[1].Add(new NpcTextData { stringDisplay = "2 red leaves!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                     
                myTextData[1].Add(new NpcTextData { stringDisplay = "fool!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                              

                myTextData.Add(new List<NpcTextData>());
                myTextData[2].Add(new NpcTextData { stringDisplay = "hmm!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                             
                myTextData[2].Add(new NpcTextData { stringDisplay = "you got the leaves?", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                
                myTextData[2].Add(new NpcTextData { stringDisplay = "good.. good..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                      
                myTextData[2].Add(new NpcTextData { stringDisplay = "it's a deal?", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Choice, choiceAgreeConversationIndex = 3, choiceDisagreeConversationIndex = 4, timerDur = sleepDur, charVisRate = 1 });
            
                myTextData.Add(new List<NpcTextData>());
                myTextData[3].Add(new NpcTextData { stringDisplay = "ghehehe..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                         
                myTextData[3].Add(new NpcTextData { stringDisplay = "very good..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                      
                myTextData[3].Add(new NpcTextData { stringDisplay = "there you go..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });                       
                myTextData[3].Add(new NpcTextData { stringDisplay = "take the blade!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                      
                // Showing this line deducts 2 red leaves and sets playerPayedDarkFrog. That flag
                // keeps the finish routing from sending the frog back to conversation 1.
                myTextData[3].Add(new NpcTextData { stringDisplay = "hehe!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, buyDarkFrogSword = true, timerDur = sleepDur, charVisRate = 1 });

                myTextData.Add(new List<NpcTextData>());
                myTextData[4].Add(new NpcTextData { stringDisplay = "WHAT?!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                           
                myTextData[4].Add(new NpcTextData { stringDisplay = "you are a fool..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                    

                myTextData.Add(new List<NpcTextData>());
                myTextData[5].Add(new NpcTextData { stringDisplay = "you got the blade!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });                 
                myTextData[5].Add(new NpcTextData { stringDisplay = "very good..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });                           
                myTextData[5].Add(new NpcTextData { stringDisplay = "i'm very curious..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });               
                myTextData[5].Add(new NpcTextData { stringDisplay = "how strong..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });                        
                myTextData[5].Add(new NpcTextData { stringDisplay = "it really....", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });                       
                // setHostile applies to characterFollow when this line loads, so the frog turns on
                // the player while its last words are still typing.
                myTextData[5].Add(new NpcTextData { stringDisplay = "is......", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, setHostile = true, timerDur = sleepDur, charVisRate = 1 });                                

                if (characterFollow != null && characterFollow.headTransform != null)
                {
                    transformFollow = characterFollow.headTransform;
                }

                break;
            // A one-shot conversation. Update starts it once the player has grabbed the ginseng
            // and comes within 3 units of the ambush leader, and its last line sets the leader and
            // its ants hostile.
            case TextType.Ambush:

                Transform ambushInputMotorTransform = GameManager.instance.ambushLeaderCharacter.inputJointMotors[0].myTransform;
                
                myTextData.Add(new List<NpcTextData>());
                myTextData[0].Add(new NpcTextData { stringDisplay = "THERE THEY ARE!!!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });   
                myTextData[0].Add(new NpcTextData { stringDisplay = "THE ONE WITH THE..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 1 });           
                myTextData[0].Add(new NpcTextData { stringDisplay = "GINSENG ROOT!!!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 1 });               
                myTextData[0].Add(new NpcTextData { stringDisplay = "GET THEM!!!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, setHostile=true, charVisRate = 1 });   

                if (characterFollow != null && characterFollow.headTransform != null)
                {
                    transformFollow = characterFollow.headTransform;
                }

                break;
            // The slug follows its head from GameManager and types one character every 3 frames.
            case TextType.Slug:

                Transform slugFollow = GameManager.instance.slugCharacter.myHead;

                int textRate0 = 2;

                myTextData.Add(new List<NpcTextData>());
                myTextData[0].Add(new NpcTextData { stringDisplay = "argh!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate0 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "out of my way!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate0 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "i'm late for my meeting!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate0 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "and i'm really soaked..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = textRate0 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "because of the rain!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate0 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "pfff!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate0 });

                transformFollow = slugFollow;

                break;
            // Walking stick conversations: 0 offer, 1 not enough blue leaves, 2 enough leaves
            // ending in a choice, 3 paid, 4 declined, 5 the crossing offer for a paying player, 6
            // setting off, 7 arrival. Each stick instance builds its own copy and follows the
            // character at walkingStickCharacterIndex.
            case TextType.WalkingStick:

                Transform walkingStickFollow = GameManager.instance.walkingStickCharacters[walkingStickCharacterIndex].myHeadTransform;

                int textRate1 = 2;

                myTextData.Add(new List<NpcTextData>());
                myTextData[0].Add(new NpcTextData { stringDisplay = "oy!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "hello there!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "i can take you..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = textRate1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "to the other side..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = textRate1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "of the stream!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "i will offer this service..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = textRate1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "to you!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = textRate1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "for only..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = textRate1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "4 blue leaves!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "let me know..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = textRate1 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "what you think!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate1 });

                myTextData.Add(new List<NpcTextData>());
                myTextData[1].Add(new NpcTextData { stringDisplay = "hello!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate1 });
                myTextData[1].Add(new NpcTextData { stringDisplay = "ah..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = textRate1 });
                myTextData[1].Add(new NpcTextData { stringDisplay = "you don't have..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = textRate1 });
                myTextData[1].Add(new NpcTextData { stringDisplay = "the required leaves..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = textRate1 });
                myTextData[1].Add(new NpcTextData { stringDisplay = "come back if you do!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate1 });

                myTextData.Add(new List<NpcTextData>());
                myTextData[2].Add(new NpcTextData { stringDisplay = "ah!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate1 });
                myTextData[2].Add(new NpcTextData { stringDisplay = "so..", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = textRate1 });
                myTextData[2].Add(new NpcTextData { stringDisplay = "you want to make use..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = textRate1 });
                // Agree goes to 3, where finishing deducts 4 blue leaves and chains straight into
                // 5. Refuse goes to 4.
                myTextData[2].Add(new NpcTextData { stringDisplay = "of my services?", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Choice, choiceAgreeConversationIndex = 3, choiceDisagreeConversationIndex = 4, charVisRate = textRate1 });

                myTextData.Add(new List<NpcTextData>());
                myTextData[3].Add(new NpcTextData { stringDisplay = "good!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate1 });
                myTextData[3].Add(new NpcTextData { stringDisplay = "i'm all yours!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate1 });

                myTextData.Add(new List<NpcTextData>());
                myTextData[4].Add(new NpcTextData { stringDisplay = "ah!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate1 });
                myTextData[4].Add(new NpcTextData { stringDisplay = "alright then!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate1 });

                myTextData.Add(new List<NpcTextData>());
                myTextData[5].Add(new NpcTextData { stringDisplay = "would you like..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = textRate1 });
                // Agree goes to 6, whose end moves the player to walkingStickAreaBringTo; refusing
                // reuses conversation 4.
                myTextData[5].Add(new NpcTextData { stringDisplay = "to cross the stream?", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Choice, choiceAgreeConversationIndex = 6, choiceDisagreeConversationIndex = 4, charVisRate = textRate1 });

                myTextData.Add(new List<NpcTextData>());
                myTextData[6].Add(new NpcTextData { stringDisplay = "ok!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate1 });
                myTextData[6].Add(new NpcTextData { stringDisplay = "off we go!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate1 });

                myTextData.Add(new List<NpcTextData>());
                myTextData[7].Add(new NpcTextData { stringDisplay = "there you go!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = textRate1 });

                transformFollow = walkingStickFollow;

                break;
            // The intro monologue spoken by the player character.
            case TextType.Player:

                Transform playerFollow = GameManager.instance.playerCharacter.headTransform;

                myTextData.Add(new List<NpcTextData>());
                myTextData[0].Add(new NpcTextData { stringDisplay = "alright!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 2 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "don't worry!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 2 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "i'm going to..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 2 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "find you a cure!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 2 });
                // The final intro line moves the bubble to the brother's text transform and hides
                // it for 90 frames. It then types at rate 8, one character every 9 frames. The 10
                // characters take about 90 frames before the usual 100-frame wait.
                myTextData[0].Add(new NpcTextData { stringDisplay = "thank you!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, hideTextDur = 90, charVisRate = 8, updatedTransformFollow = GameManager.instance.brotherTextTransform });

                transformFollow = playerFollow;
                break;
            // The outro conversation follows the brother's outro character and is lowered slightly
            // in Update.
            case TextType.Outro:

                Transform outroFollow = GameManager.instance.brotherOutroCharacter.headTransform;

                myTextData.Add(new List<NpcTextData>());
                myTextData[0].Add(new NpcTextData { stringDisplay = "thank you!", backMeshIndex = 0, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 4 });
                // This line stays blank for 60 frames before typing, and with it the timer is
                // delayed too.
                myTextData[0].Add(new NpcTextData { stringDisplay = "i think it's helping..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, hideTextDur = 60, charVisRate = 4 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "i'm already feeling..", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = 45, charVisRate = 4 });
                myTextData[0].Add(new NpcTextData { stringDisplay = "a bit better!", backMeshIndex = 2, myProgressType = NpcTextData.ProgressType.Time, timerDur = sleepDur, charVisRate = 4 });

                transformFollow = outroFollow;

                break;
        }
    }
    
    /// <summary>
    /// Starts or restarts a conversation at its first line. The Currency and Choice branches and
    /// the walking stick's paid chain call it again with GameManager's existing focus transform, so
    /// the camera focus carries over. The Player and Outro triggers pass null.
    /// </summary>
    void StartMonologue(Transform _focusTransform)
    {    
        progressIndex = 0;
        UpdateText();   //this should be the first thing you do

        // The camera offset target set here gates character reveal in Update until the camera
        // offset catches up.
        GameManager.instance.camMonologueOffXTarget = camMonologueOffX;
        
        active = true;
        // Update checks playerInMonologue before starting any bubble's conversation, so setting it
        // here blocks every other instance until this one finishes.
        GameManager.instance.playerMonologueFocusTransform = _focusTransform;
        GameManager.instance.playerInMonologue = true;
    }

    /// <summary>
    /// Loads the line at curConversationIndex and progressIndex into the bubble. It resets the
    /// timer and the typing state, applies the line's gameplay side effects and swaps the back
    /// mesh. It does nothing when the data isn't built yet or progressIndex is past the end. An
    /// out-of-range curConversationIndex would still throw on the list lookup.
    /// </summary>
    void UpdateText()
    {
        if (myTextData != null)
        {
            // An empty conversation or a progressIndex past the last line leaves the previous text
            // and state untouched.
            if (myTextData[curConversationIndex].Count > 0 && progressIndex <= myTextData[curConversationIndex].Count - 1)
            {
                string stringDisplay = myTextData[curConversationIndex][progressIndex].stringDisplay;
                // Throws if the line's backMeshIndex is outside backMeshes.
                Mesh backMesh = backMeshes[myTextData[curConversationIndex][progressIndex].backMeshIndex];
                int timerDur = myTextData[curConversationIndex][progressIndex].timerDur;

                progressTimerDur = timerDur;
                progressTimerCounter = 0;

                storedString = stringDisplay;
                // With visibleCharCur back at 0, the new line starts hidden and Update reveals it
                // one character at a time.
                visibleCharMax = myTextData[curConversationIndex][progressIndex].stringDisplay.Length;
                visibleCharCur = 0;
                visibleCharRate = myTextData[curConversationIndex][progressIndex].charVisRate;
                visibleCharCounter = 0;

                // These effects run when the line is shown, not when it finishes. A skip or an
                // area change after that point does not undo them.
                if (myTextData[curConversationIndex][progressIndex].doUnlockWings == true)
                {
                    SetupManager.instance.playerGotWings = true;
                }
                if (myTextData[curConversationIndex][progressIndex].buyOldBugSword == true)
                {
                    SetupManager.instance.playerPayedOldBug = true;
                    // No balance check happens here; the deduction relies on Update having routed
                    // to conversation 2 only with at least 20 green leaves.
                    SetupManager.instance.playerGreenLeafCount -= 20;

                    AchievementHelper.UnlockAchievement("ACHIEVEMENT_REDBAMBOOBLADE");
                }
                if (myTextData[curConversationIndex][progressIndex].buyDarkFrogSword == true)
                {
                    SetupManager.instance.playerPayedDarkFrog = true;
                    SetupManager.instance.playerRedLeafCount -= 2;
                }
                // Arms the followed character: it becomes unfriendly, hostile and alerted with its
                // weapon drawn, and targets the player. Without a characterFollow this line has no
                // effect.
                if (myTextData[curConversationIndex][progressIndex].setHostile == true)
                {
                    if (characterFollow != null)
                    {
                        characterFollow.isFriendly = false;
                        characterFollow.hideSword = false;
                        characterFollow.weaponDrawn = true;
                        characterFollow.hostile = true;
                        characterFollow.alerted = true;
                        characterFollow.SetCombatTarget(GameManager.instance.playerCharacter);

                        //set ANTS hostile
                        if (characterFollow.myCharacterType == CharacterMotor.CharacterType.Ant)
                        {
                            // For an ant leader, every led ant that is not dead and is active is
                            // made hostile toward the player too; dead or inactive ants keep their
                            // state.
                            if (characterFollow.charactersLeading != null && characterFollow.charactersLeading.Count > 0)
                            {
                                for (int j = 0; j < characterFollow.charactersLeading.Count; j++)
                                {
                                    CharacterMotor antMotor = characterFollow.charactersLeading[j];

                                    if (!antMotor.dead && antMotor.isActive)
                                    {
                                        antMotor.hostile = true;
                                        antMotor.alerted = true;
                                        antMotor.isFriendly = false;
                                        antMotor.SetCombatTarget(GameManager.instance.playerCharacter);
                                    }
                                }
                            }
                        }
                    }
                }

                // Starting the hide counter at 0 keeps the bubble hidden for the line's
                // hideTextDur frames. Lines without a value leave it at 0 and hide nothing.
                hideTextDur = myTextData[curConversationIndex][progressIndex].hideTextDur;
                hideTextCounter = 0;

                // Only a non-null value replaces the follow target, and the replacement persists
                // for later lines and conversations.
                if (myTextData[curConversationIndex][progressIndex].updatedTransformFollow != null)
                {
                    transformFollow = myTextData[curConversationIndex][progressIndex].updatedTransformFollow;
                }

                if (myTextMesh != null)
                {
                    myTextMesh.text = stringDisplay;
                }
                if (myBackMeshFilter != null)
                {
                    myBackMeshFilter.mesh = backMesh;
                }
            }
        }    
    }

    /// <summary>
    /// Per frame, in order: try to start a conversation, advance the running one, place the bubble
    /// and its line, reveal characters, then face and scale toward the camera. The whole body
    /// pauses while a menu or popup is open. All counters here are frame counts.
    /// </summary>
    void Update()
    {
        if (GameManager.instance.inMenu == false)
        {
            if (GameManager.instance.inPopup == false)
            {
                // Counts hidden frames up to the current line's hideTextDur and then stops, so the
                // comparison further down turns false exactly once.
                if (hideTextCounter < hideTextDur)
                {
                    hideTextCounter += 1;
                }

                // The trigger block needs this bubble to be idle, no other monologue running, the
                // player in this bubble's area and the screen overlay alpha at most 0.25. Each
                // type then applies its own proximity or story condition.
                if (hasPlayed == false || canBeTalkedTo == true)
                {
                    if (active == false)
                    {
                        if (GameManager.instance.playerInMonologue == false)
                        {
                            if (GameManager.instance.curPlayerArea == myAreaScript)
                            {
                                if (GameManager.instance.screenOverlayMeshRenderer.material.color.a <= 0.25f)
                                {
                                    switch (myTextType)
                                    {
                                        case TextType.Player:

                                            // The intro starts automatically once, after the
                                            // player is in the intro and GameManager's intro wait
                                            // counter reaches its duration; the outro case below
                                            // mirrors this.
                                            if (SetupManager.instance.playerSawIntro == false)
                                            {
                                                if (GameManager.instance.playerInIntro == true)
                                                {
                                                    if (GameManager.instance.introTextWaitCounter >= GameManager.instance.introTextWaitDur)
                                                    {
                                                        StartMonologue(null);
                                                    }
                                                }
                                            }

                                            break;
                                        case TextType.Outro:

                                            if (SetupManager.instance.playerSawOutro == false)
                                            {
                                                if (GameManager.instance.playerInOutro == true)
                                                {
                                                    if (GameManager.instance.outroTextWaitCounter >= GameManager.instance.outroTextWaitDur)
                                                    {
                                                        StartMonologue(null);
                                                    }
                                                }
                                            }

                                            break;
                                        // Positions are compared with the heights made equal, so
                                        // only horizontal distance counts. The wounded bug starts
                                        // talking within 6.5 units without any key press.
                                        case TextType.WoundedBug:

                                            Vector3 playerPos = GameManager.instance.playerCharacter.inputJointMotors[0].myTransform.position;
                                            Vector3 woundedPos = GameManager.instance.woundedBugCharacter.inputJointMotors[0].myTransform.position;
                                            woundedPos.y = playerPos.y;
                                            float dst = 6.5f;
                                            if (Vector3.Distance(playerPos, woundedPos) <= dst)
                                            {
                                                StartMonologue(GameManager.instance.woundedBugCharacter.inputJointMotors[0].myTransform);
                                            }

                                            break;
                                        // Within 3 units the talk prompt shows, with the label
                                        // switched for gamepad input. Conversation 0 starts as
                                        // soon as the player arrives, while later ones wait for
                                        // the activate input.
                                        case TextType.Snail:

                                            playerPos = GameManager.instance.playerCharacter.inputJointMotors[0].myTransform.position;
                                            Vector3 snailPos = GameManager.instance.snailCharacter.myHead.position;
                                            snailPos.y = playerPos.y;
                                            dst = 3f;
                                            if (Vector3.Distance(playerPos, snailPos) <= dst)
                                            {
                                                string interactString = "E - TALK";

                                                if (PlayerInput.instance.latestInputType == PlayerInput.InputType.Gamepad)
                                                {
                                                    interactString = "A - TALK";
                                                }

                                                GameManager.instance.SetInteractionText(interactString, 10);

                                                if (PlayerInput.instance.activatePressed == true || curConversationIndex == 0)
                                                {
                                                    StartMonologue(GameManager.instance.snailCharacter.myHead);
                                                }
                                            }

                                            break;
                                        // Starts on proximity alone within 3 units. hasPlayed then
                                        // stops it from starting again unless canBeTalkedTo is
                                        // set.
                                        case TextType.BorderBug:

                                            playerPos = GameManager.instance.playerCharacter.inputJointMotors[0].myTransform.position;
                                            Vector3 borderPos = GameManager.instance.borderBugCharacter.inputJointMotors[0].myTransform.position;
                                            borderPos.y = playerPos.y;
                                            dst = 3f;
                                            if (Vector3.Distance(playerPos, borderPos) <= dst)
                                            {
                                                StartMonologue(GameManager.instance.borderBugCharacter.inputJointMotors[0].myTransform);
                                            }

                                            break;
                                        // Fires only once per GameManager session flag: after the
                                        // ginseng is grabbed, the player must be within 3 units of
                                        // the ambush leader and playerSawAmbushText still false.
                                        case TextType.Ambush:

                                            if (GameManager.instance.playerSawAmbushText == false)
                                            {
                                                if (GameManager.instance.playerGrabbedGinseng == true)
                                                {
                                                    playerPos = GameManager.instance.playerCharacter.inputJointMotors[0].myTransform.position;
                                                    Vector3 ambushPos = GameManager.instance.ambushLeaderCharacter.inputJointMotors[0].myTransform.position;
                                                    ambushPos.y = playerPos.y;
                                                    dst = 3f;
                                                    if (Vector3.Distance(playerPos, ambushPos) <= dst)
                                                    {
                                                        StartMonologue(GameManager.instance.ambushLeaderCharacter.inputJointMotors[0].myTransform);
                                                    }
                                                }
                                            }

                                            break;
                                        // Same prompt pattern as the snail but within 2 units; the
                                        // conversation index chosen by the last finish (3 or 4) is
                                        // played as is.
                                        case TextType.HeavyBug:

                                            playerPos = GameManager.instance.playerCharacter.inputJointMotors[0].myTransform.position;
                                            Vector3 heavyPos = GameManager.instance.heavyBugCharacter.inputJointMotors[0].myTransform.position;
                                            heavyPos.y = playerPos.y;
                                            dst = 2f;
                                            if (Vector3.Distance(playerPos, heavyPos) <= dst)
                                            {
                                                string interactString = "E - TALK";

                                                if (PlayerInput.instance.latestInputType == PlayerInput.InputType.Gamepad)
                                                {
                                                    interactString = "A - TALK";
                                                }

                                                GameManager.instance.SetInteractionText(interactString, 10);

                                                if (PlayerInput.instance.activatePressed == true || curConversationIndex == 0)
                                                {
                                                    StartMonologue(GameManager.instance.heavyBugCharacter.inputJointMotors[0].myTransform);
                                                }
                                            }

                                            break;
                                        case TextType.OldBug:

                                            playerPos = GameManager.instance.playerCharacter.inputJointMotors[0].myTransform.position;
                                            Vector3 oldPos = GameManager.instance.oldBugCharacter.inputJointMotors[0].myTransform.position;
                                            oldPos.y = playerPos.y;
                                            dst = 2f;
                                            if (Vector3.Distance(playerPos, oldPos) <= dst)
                                            {
                                                // The prompt is withheld between paying and picking
                                                // up the blade. Talk is allowed before paying, or
                                                // after paying once the weapon has been grabbed.
                                                if (SetupManager.instance.playerPayedOldBug == false || (SetupManager.instance.playerPayedOldBug==true && SetupManager.instance.playerGrabbedOldBugWeapon==true))
                                                {
                                                    string interactString = "E - TALK";

                                                    if (PlayerInput.instance.latestInputType == PlayerInput.InputType.Gamepad)
                                                    {
                                                        interactString = "A - TALK";
                                                    }

                                                    GameManager.instance.SetInteractionText(interactString, 10);

                                                    if (PlayerInput.instance.activatePressed == true || curConversationIndex == 0)
                                                    {
                                                        // Conversations 0 and 5 play as stored. Any other
                                                        // index is re-evaluated from the green leaf count on
                                                        // each talk: 2 with at least 20 leaves, 1 otherwise.
                                                        // For example, 15 leaves gives conversation 1.
                                                        if (curConversationIndex != 0 && curConversationIndex != 5)
                                                        {
                                                            if (SetupManager.instance.playerGreenLeafCount >= 20)
                                                            {
                                                                curConversationIndex = 2;
                                                            }
                                                            else
                                                            {
                                                                curConversationIndex = 1;
                                                            }
                                                        }

                                                        StartMonologue(GameManager.instance.oldBugCharacter.inputJointMotors[0].myTransform);
                                                    }
                                                }
                                            }

                                            break;
                                        // The frog listens within 4.5 units, but only before
                                        // paying or after taking the blade. The check below also
                                        // lets a non-hostile frog talk at any distance once the
                                        // blade is grabbed.
                                        case TextType.DarkFrog:

                                            playerPos = GameManager.instance.playerCharacter.inputJointMotors[0].myTransform.position;
                                            Vector3 frogPos = GameManager.instance.darkFrogCharacter.inputJointMotors[0].myTransform.position;
                                            frogPos.y = playerPos.y;
                                            dst = 4.5f;
                                            bool inConvDist = false;
                                            if (Vector3.Distance(playerPos, frogPos) <= dst)
                                            {
                                                if (SetupManager.instance.playerPayedDarkFrog == false || (SetupManager.instance.playerPayedDarkFrog == true && SetupManager.instance.playerGrabbedDarkFrogWeapon == true))
                                                {
                                                    inConvDist = true;
                                                }
                                            }
                                            //this part is in case the monologue is cancelled to enter an animation between the two
                                            if (SetupManager.instance.playerGrabbedDarkFrogWeapon == true)
                                            {
                                                // Once the blade is grabbed and the frog is not yet
                                                // hostile, this sets inConvDist wherever the player
                                                // is, so conversation 5 is started again if it was
                                                // cut short.
                                                if (characterFollow != null)
                                                {
                                                    if (characterFollow.hostile == false)
                                                    {
                                                        if (GameManager.instance.inMenu == false)
                                                        {
                                                            if (GameManager.instance.inMenu == false)
                                                            {
                                                                inConvDist = true;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            // Conversation 5 is never started from here, so after
                                            // it finishes the frog does not start another
                                            // conversation from this case.
                                            if (inConvDist == true)
                                            {
                                                if (curConversationIndex != 5)
                                                {
                                                    string interactString = "E - TALK";

                                                    if (PlayerInput.instance.latestInputType == PlayerInput.InputType.Gamepad)
                                                    {
                                                        interactString = "A - TALK";
                                                    }

                                                    GameManager.instance.SetInteractionText(interactString, 10);

                                                    // Besides the activate input, conversation 0 and a
                                                    // grabbed blade each start the frog without a press.
                                                    if (PlayerInput.instance.activatePressed == true || curConversationIndex == 0 || SetupManager.instance.playerGrabbedDarkFrogWeapon == true)
                                                    {
                                                        if (curConversationIndex != 0 && curConversationIndex != 5)
                                                        {
                                                            if (SetupManager.instance.playerRedLeafCount >= 2)
                                                            {
                                                                curConversationIndex = 2;
                                                            }
                                                            else
                                                            {
                                                                curConversationIndex = 1;
                                                            }
                                                        }
                                                        // Grabbing the blade overrides the leaf-based
                                                        // choice, so the frog always opens with its hostile
                                                        // after-purchase scene.
                                                        if (SetupManager.instance.playerGrabbedDarkFrogWeapon == true)
                                                        {
                                                            curConversationIndex = 5;
                                                        }

                                                        StartMonologue(GameManager.instance.darkFrogCharacter.inputJointMotors[0].myTransform);
                                                    }
                                                }
                                            }

                                            break;
                                        // Starts on proximity within 3 units; the finish routing
                                        // records playerTalkedToSlug for the save.
                                        case TextType.Slug:

                                            playerPos = GameManager.instance.playerCharacter.inputJointMotors[0].myTransform.position;
                                            Vector3 slugPos = GameManager.instance.slugCharacter.myHead.position;
                                            slugPos.y = playerPos.y;
                                            dst = 3f;
                                            if (Vector3.Distance(playerPos, slugPos) <= dst)
                                            {
                                                StartMonologue(GameManager.instance.slugCharacter.myHead);
                                            }

                                            break;
                                        // Within 4.5 units the prompt shows. Which conversation
                                        // plays depends on payment, the leaf count and whether the
                                        // player just arrived by ferry.
                                        case TextType.WalkingStick:

                                            playerPos = GameManager.instance.playerCharacter.inputJointMotors[0].myTransform.position;
                                            Vector3 stickPos = GameManager.instance.walkingStickCharacters[walkingStickCharacterIndex].myHeadTransform.position;
                                            stickPos.y = playerPos.y;
                                            dst = 4.5f;
                                            if (Vector3.Distance(playerPos, stickPos) <= dst)
                                            {
                                                string interactString = "E - TALK";

                                                if (PlayerInput.instance.latestInputType == PlayerInput.InputType.Gamepad)
                                                {
                                                    interactString = "A - TALK";
                                                }

                                                GameManager.instance.SetInteractionText(interactString, 10);

                                                if (SetupManager.instance.playerPayedWalkingStick == true && curConversationIndex == 0)
                                                {
                                                    curConversationIndex = 7;
                                                }
                                                
                                                // Besides a press or conversation 0, the stick
                                                // starts by itself when the player has just crossed
                                                // and this stick is the arrival one.
                                                if (PlayerInput.instance.activatePressed == true || curConversationIndex == 0 || (GameManager.instance.playerTookFerry==true && walkingStickCharacterIndex==SetupManager.instance.playerFerryArriveIndex))
                                                {
                                                    // Trace for an unpaid player with 4 or more blue
                                                    // leaves pressing at index 1: the index becomes 2,
                                                    // the offer with the choice. With 3 leaves it
                                                    // becomes 1, the refusal.
                                                    if (curConversationIndex != 0)
                                                    {
                                                        if (SetupManager.instance.playerPayedWalkingStick == false)
                                                        {
                                                            if (SetupManager.instance.playerBlueLeafCount >= 4)
                                                            {
                                                                curConversationIndex = 2;
                                                            }
                                                            else
                                                            {
                                                                curConversationIndex = 1;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            curConversationIndex = 5;
                                                        }
                                                    }

                                                    // Payment always leads to conversation 5, the
                                                    // crossing offer, even when the branch above picked
                                                    // something else.
                                                    if (SetupManager.instance.playerPayedWalkingStick == true)
                                                    {
                                                        curConversationIndex = 5;
                                                    }

                                                    if (GameManager.instance.playerTookFerry == true)
                                                    {
                                                        curConversationIndex = 7;
                                                        
                                                        GameManager.instance.playerTookFerry = false;
                                                    }
                                                    
                                                    // Only the stick whose index equals
                                                    // playerFerryArriveIndex actually starts; the other
                                                    // stick still shows the prompt and updates its index
                                                    // without opening a monologue.
                                                    if(SetupManager.instance.playerFerryArriveIndex==walkingStickCharacterIndex)
                                                        StartMonologue(GameManager.instance.walkingStickCharacters[walkingStickCharacterIndex].myHeadTransform);
                                                }
                                            }

                                            break;
                                    }
                                }
                            }
                        }
                    }
                }

                // The progress block requires GameManager, an assigned player area and area for
                // this bubble, and built data; before FillData has run, nothing advances.
                bool goToMonologue = false;
                if (GameManager.instance != null && GameManager.instance.curPlayerArea != null && myAreaScript != null && myTextData != null)
                {
                    goToMonologue = true;
                }
                if (goToMonologue == true)
                {
                    if (active == true)
                    {
                        if (GameManager.instance.playerInMonologue == true)
                        {
                            if (hasPlayed == false || canBeTalkedTo == true)
                            {
                                if (GameManager.instance.curPlayerArea == myAreaScript)
                                {
                                    // A non-empty outer list is checked, but the line lookup still
                                    // assumes curConversationIndex and progressIndex are inside
                                    // that conversation.
                                    if (myTextData.Count > 0)
                                    {
                                        NpcTextData dat = myTextData[curConversationIndex][progressIndex];
                                        bool proceed = false;
                                        switch (dat.myProgressType)
                                        {
                                            // Waits until the line is fully typed, then counts
                                            // frames up to timerDur and proceeds on the next
                                            // frame. A 45-frame line therefore moves on about 46
                                            // frames after its last character appears.
                                            case NpcTextData.ProgressType.Time:

                                                if (visibleCharCur >= visibleCharMax)
                                                {
                                                    if (progressTimerCounter < progressTimerDur)
                                                    {
                                                        progressTimerCounter += 1;
                                                    }
                                                    else
                                                    {
                                                        proceed = true;
                                                    }
                                                }
                                                else
                                                {
                                                    progressTimerCounter = 0;
                                                }

                                                break;
                                            // After typing, proceeds as soon as the two transforms
                                            // are within dstProceed horizontally; standing still
                                            // far away holds the line indefinitely.
                                            case NpcTextData.ProgressType.Distance:

                                                if (visibleCharCur >= visibleCharMax)
                                                {
                                                    Vector3 playBugPos = dat.dstTrFrom.position;
                                                    Vector3 interactBugPos = dat.dstTrTo.position;
                                                    interactBugPos.y = playBugPos.y;
                                                    if (Vector3.Distance(playBugPos, interactBugPos) <= dat.dstProceed)
                                                    {
                                                        proceed = true;
                                                    }
                                                }

                                                break;
                                            // After typing, waits the 90 frames set below, then
                                            // compares the chosen leaf colour with
                                            // currencyCountNeeded. It restarts the monologue at
                                            // the true or false conversation. This reads the count
                                            // without deducting anything.
                                            case NpcTextData.ProgressType.Currency:

                                                if (visibleCharCur >= visibleCharMax)
                                                {
                                                    if (currencyCheckProceedCounter < currencyCheckProceedDur)
                                                    {
                                                        currencyCheckProceedCounter += 1;
                                                    }
                                                    else
                                                    {
                                                        bool hasCurrency = false;
                                                        switch (dat.currencyCheckType)
                                                        {
                                                            case NpcTextData.CurrencyCheckType.Green:

                                                                if (SetupManager.instance.playerGreenLeafCount >= dat.currencyCountNeeded)
                                                                {
                                                                    hasCurrency = true;
                                                                }

                                                                break;
                                                            case NpcTextData.CurrencyCheckType.Blue:

                                                                if (SetupManager.instance.playerBlueLeafCount >= dat.currencyCountNeeded)
                                                                {
                                                                    hasCurrency = true;
                                                                }

                                                                break;
                                                            case NpcTextData.CurrencyCheckType.Red:

                                                                if (SetupManager.instance.playerRedLeafCount >= dat.currencyCountNeeded)
                                                                {
                                                                    hasCurrency = true;
                                                                }

                                                                break;
                                                        }

                                                        // StartMonologue resets progressIndex to 0, so this
                                                        // branch replaces the conversation rather than
                                                        // appending to it.
                                                        if (hasCurrency==true)
                                                        {
                                                            curConversationIndex = dat.currencyTrueConversationIndex;
                                                            StartMonologue(GameManager.instance.playerMonologueFocusTransform);
                                                        }
                                                        else
                                                        {
                                                            curConversationIndex = dat.currencyFalseConversationIndex;
                                                            StartMonologue(GameManager.instance.playerMonologueFocusTransform);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Held at 0 with a 90-frame duration while the line
                                                    // is typing, so the check happens 90 frames after
                                                    // typing ends.
                                                    currencyCheckProceedCounter = 0;
                                                    currencyCheckProceedDur = 90;
                                                }

                                                break;
                                            // After typing plus 10 frames, the Y key or the
                                            // activate input agrees, and the N key or the roll
                                            // input refuses. Agree is tested first, so a frame
                                            // with both counts as agreement. With no input, the
                                            // line waits indefinitely.
                                            case NpcTextData.ProgressType.Choice:

                                                if (visibleCharCur >= visibleCharMax)
                                                {
                                                    if (currencyCheckProceedCounter < currencyCheckProceedDur)
                                                    {
                                                        currencyCheckProceedCounter += 1;
                                                    }
                                                    else
                                                    {
                                                        bool inputActivated = false;
                                                        bool agree = false;

                                                        //keyboard
                                                        if (inputActivated == false)
                                                        {
                                                            if(Input.GetKeyDown(KeyCode.Y) || PlayerInput.instance.activatePressed == true)
                                                            {
                                                                agree = true;
                                                                inputActivated = true;
                                                            }
                                                        }

                                                        //keyboard
                                                        if (inputActivated == false)
                                                        {
                                                            if (Input.GetKeyDown(KeyCode.N) || PlayerInput.instance.rollPressed == true)
                                                            {
                                                                inputActivated = true;
                                                            }
                                                        }

                                                        if (inputActivated == true)
                                                        {
                                                            if (agree == true)
                                                            {
                                                                curConversationIndex = dat.choiceAgreeConversationIndex;
                                                                StartMonologue(GameManager.instance.playerMonologueFocusTransform);
                                                            }
                                                            else
                                                            {
                                                                curConversationIndex = dat.choiceDisagreeConversationIndex;
                                                                StartMonologue(GameManager.instance.playerMonologueFocusTransform);
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    currencyCheckProceedCounter = 0;
                                                    currencyCheckProceedDur = 10;
                                                }

                                                break;
                                        }
                                        // Skipping is offered only on Time and Distance lines, so
                                        // activate on a Choice line answers the question rather
                                        // than also skipping. It is disabled during the intro
                                        // unless canSkipIntro is set, and always during the outro.
                                        if (dat.myProgressType != NpcTextData.ProgressType.Currency && dat.myProgressType != NpcTextData.ProgressType.Choice)
                                        {
                                            bool canSkip = true;
                                            bool skipActivated = false;
                                            if (GameManager.instance.playerInIntro == true && SetupManager.instance.canSkipIntro == false)
                                            {
                                                canSkip = false;
                                            }
                                            if (GameManager.instance.playerInOutro == true)
                                            {
                                                canSkip = false;
                                            }

                                            if (canSkip == true)
                                            {
                                                string interactString = "E - SKIP";
                                                
                                                if (PlayerInput.instance.latestInputType == PlayerInput.InputType.Gamepad)
                                                {
                                                    interactString = "A - SKIP";
                                                }
                                                
                                                GameManager.instance.SetInteractionText(interactString, 10);

                                                if (PlayerInput.instance.activatePressed == true)
                                                {
                                                    skipActivated = true;
                                                }
                                            }

                                            if (skipActivated == true)
                                            {
                                                // The line must show at least one character before
                                                // it can be skipped. When activate starts a
                                                // conversation, this same frame's press finds
                                                // visibleCharCur at 0 and does not skip line one. A
                                                // skip moves on even on a Distance line whose
                                                // distance is not yet met.
                                                if (visibleCharCur > 0)
                                                {
                                                    proceed = true;

                                                    // Each type passes different arguments to PlaySound
                                                    // on the global source for the skip sound; the
                                                    // default case uses characterFollow.pitchAdd minus
                                                    // 0.5 as the last argument and plays nothing without
                                                    // a followed character.
                                                    switch (myTextType)
                                                    {
                                                        case TextType.Snail:

                                                            AudioManager.instance.PlaySound(GameManager.instance.globalAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterTalkClips0), 0.3f, 0.5f, 0.6f, 0.625f, -0.25f);

                                                            break;
                                                        case TextType.Slug:

                                                            AudioManager.instance.PlaySound(GameManager.instance.globalAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterTalkClips0), 0.3f, 0.5f, 0.6f, 0.625f, -0.125f);

                                                            break;
                                                        case TextType.WalkingStick:

                                                            AudioManager.instance.PlaySound(GameManager.instance.globalAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterTalkClips0), 0.3f, 0.5f, 0.6f, 0.625f, 0.25f);

                                                            break;
                                                        default:

                                                            if (characterFollow != null)
                                                            {
                                                                AudioManager.instance.PlaySound(GameManager.instance.globalAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterTalkClips0), 0.9f, 1.3f, 0.6f, 0.625f, characterFollow.pitchAdd - 0.5f);
                                                            }

                                                            break;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Currency lines show no prompt; Choice lines show the
                                            // yes/no prompt once fully typed, labelled for
                                            // keyboard or gamepad.
                                            if (visibleCharCur >= visibleCharMax)
                                            {
                                                if (dat.myProgressType == NpcTextData.ProgressType.Choice)
                                                {
                                                    string interactString = "Y - YES / N - NO";

                                                    if (PlayerInput.instance.latestInputType == PlayerInput.InputType.Gamepad)
                                                    {
                                                        interactString = "A - YES / B - NO";
                                                    }

                                                    GameManager.instance.SetInteractionText(interactString, 10);
                                                }
                                                
                                            }
                                        }

                                        // Moves to the next line, or on the last line ends the
                                        // conversation: active and the global monologue flag are
                                        // cleared, hasPlayed is set and per-type routing picks the
                                        // next conversation index.
                                        if (proceed == true)
                                        {
                                            if (progressIndex < myTextData[curConversationIndex].Count - 1)
                                            {
                                                progressIndex += 1;

                                                UpdateText();
                                            }
                                            else
                                            {
                                                // These two flags are cleared before the routing
                                                // below. That lets the walking stick's paid branch
                                                // call StartMonologue, which sets them again, and
                                                // carry straight on.
                                                active = false;
                                                hasPlayed = true;
                                                GameManager.instance.playerInMonologue = false;

                                                // Finishing the outro records it, writes the save
                                                // through ProgressManager and unlocks the finish
                                                // achievement; finishing the intro records it and
                                                // ends the intro state.
                                                if (myTextType == TextType.Outro)
                                                {
                                                    SetupManager.instance.playerSawOutro = true;
                                                    ProgressManager.instance.UpdateSaveData();

                                                    AchievementHelper.UnlockAchievement("ACHIEVEMENT_FINISH");
                                                }
                                                if (myTextType == TextType.Player)
                                                {
                                                    SetupManager.instance.playerSawIntro = true;
                                                    GameManager.instance.playerInIntro = false;
                                                    if (ProgressManager.instance != null)
                                                    {
                                                        ProgressManager.instance.UpdateSaveData();
                                                    }
                                                }
                                                // After the wounded bug's monologue, the starting
                                                // weapon becomes grabbable and the grabbed flag is
                                                // cleared.
                                                if (myTextType == TextType.WoundedBug)
                                                {
                                                    GameManager.instance.playerCanGrabStartWeapon = true;
                                                    SetupManager.instance.playerGrabbedWoundedBugWeapon = false;
                                                }
                                                // Snail routing after the last line: the opening
                                                // conversation 0, the answer conversation 2 and the
                                                // refusal 4 all lead to conversation 1, the leaf check, on
                                                // the next talk. Conversation 5 is the agreed deal,
                                                // so payment of 2 blue leaves happens only when that
                                                // whole conversation has finished.
                                                if (myTextType == TextType.Snail)
                                                {
                                                    if (curConversationIndex==0)
                                                    {
                                                        curConversationIndex = 1;
                                                    }
                                                    if (curConversationIndex == 2 || curConversationIndex == 4)
                                                    {
                                                        curConversationIndex = 1;
                                                    }
                                                    if (curConversationIndex == 5)
                                                    {
                                                        curConversationIndex = 6;
                                                        SetupManager.instance.playerPayedSnail = true;
                                                        SetupManager.instance.playerBlueLeafCount -= 2;

                                                        AchievementHelper.UnlockAchievement("ACHIEVEMENT_PAYEDSNAIL");
                                                    }
                                                }
                                                // Trace: finishing the declined answer (2) sets 3,
                                                // the reconsider question, and finishing the
                                                // hand-over (1) sets 4. The checks run in this order
                                                // so a new 3 is not matched by the second test.
                                                if (myTextType == TextType.HeavyBug)
                                                {
                                                    if (curConversationIndex == 2)
                                                    {
                                                        curConversationIndex = 3;
                                                    }
                                                    if (curConversationIndex == 1)
                                                    {
                                                        curConversationIndex = 4;
                                                    }
                                                }
                                                // Any finished old bug conversation routes by
                                                // payment alone: to the leaf check 1 before buying,
                                                // to 5 after.
                                                if (myTextType == TextType.OldBug)
                                                {
                                                    if (SetupManager.instance.playerPayedOldBug == false)
                                                    {
                                                        curConversationIndex = 1;
                                                    }
                                                    else
                                                    {
                                                        curConversationIndex = 5;
                                                    }
                                                }
                                                // Before paying, the frog's next talk is the leaf
                                                // check 1. After paying, the index stays where it
                                                // was until grabbing the blade forces 5.
                                                if (myTextType == TextType.DarkFrog)
                                                {
                                                    if (SetupManager.instance.playerPayedDarkFrog == false)
                                                    {
                                                        curConversationIndex = 1;
                                                    }
                                                }
                                                // Setting this GameManager flag stops the ambush
                                                // trigger from firing again.
                                                if (myTextType == TextType.Ambush)
                                                {
                                                    GameManager.instance.playerSawAmbushText = true;
                                                }
                                                // Trace: finishing the offer (0) sets 2 for the next
                                                // talk. Finishing 3 deducts 4 blue leaves, marks
                                                // payment and restarts at 5, the crossing question.
                                                // Finishing 6 sends the player across.
                                                if (myTextType == TextType.WalkingStick)
                                                {
                                                    if (curConversationIndex == 0)
                                                    {
                                                        curConversationIndex = 2;
                                                    }
                                                    if (curConversationIndex == 3)
                                                    {
                                                        SetupManager.instance.playerPayedWalkingStick = true;
                                                        SetupManager.instance.playerBlueLeafCount -= 4;

                                                        curConversationIndex = 5;
                                                        StartMonologue(GameManager.instance.walkingStickCharacters[walkingStickCharacterIndex].myHeadTransform);

                                                        AchievementHelper.UnlockAchievement("ACHIEVEMENT_PAYEDWALKINGSTICK");
                                                    }
                                                    if (curConversationIndex == 6)
                                                    {
                                                        GameManager.instance.InitGoToArea(walkingStickAreaBringTo, walkingStickAreaEnterType, false);
                                                        GameManager.instance.playerTookFerry = true;
                                                        // The arrival stick is the other one: crossing from
                                                        // stick 0 sets 1, and from any other index sets 0.
                                                        SetupManager.instance.playerFerryArriveIndex = walkingStickCharacterIndex == 1 ? 0 : 1;
                                                    }
                                                }
                                                if (myTextType == TextType.BorderBug)
                                                {
                                                    SetupManager.instance.playerTalkedToBorderBug = true;
                                                }
                                                if (myTextType == TextType.Slug)
                                                {
                                                    SetupManager.instance.playerTalkedToSlug = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Placement runs only when there is something to follow; otherwise the transform
                // keeps its last position.
                if (transformFollow != null)
                {
                    // +1 for stick 0 and -1 otherwise, mirroring the sideways offsets so each
                    // stick's bubble sits on its own side.
                    float xFlipAll = walkingStickCharacterIndex == 0 ? 1f : -1f;

                    posTarget = transformFollow.position;
                    if (myTextType != TextType.WalkingStick)
                    {
                        // Most bubbles sit 1.5 units above the followed point. A walking stick's
                        // bubble sits 3 units to the side and 0.75 up.
                        posTarget += Vector3.up * 1.5f;
                    }
                    else
                    {
                        posTarget += Vector3.right * (3f * xFlipAll);
                        posTarget += Vector3.up * 0.75f;
                    }                   

                    Vector3 toFollowPos = posTarget;
                    // The player's height is matched to the bubble's so the lean direction and
                    // distance are horizontal.
                    Vector3 toPlayerPos = GameManager.instance.playerCharacter.inputJointMotors[0].myTransform.position;
                    toPlayerPos.y = toFollowPos.y;
                    Vector3 toPlayerDir = (toPlayerPos - toFollowPos).normalized;
                    float dst = Vector3.Distance(toFollowPos, toPlayerPos);

                    // Example: with the player 4 units away horizontally, the bubble moves 1.9
                    // units toward them.
                    if (leanToPlayer == true)
                    {
                        posTarget += toPlayerDir * (dst * 0.475f);
                    }
                    if (myTextType == TextType.Outro)
                    {
                        posTarget += Vector3.up * -0.75f;
                    }
                    

                    // A vertical bob of 0.0325 units at four radians per second; the outro bobs at
                    // half that speed with 0.0125 units.
                    float sinOffset = Time.time * 4f;
                    float sinAmount = 0.0325f;
                    if (myTextType == TextType.Outro)
                    {
                        sinOffset = Time.time * 2f;
                        sinAmount = 0.0125f;
                    }
                    posTarget.y += Mathf.Sin(sinOffset) * sinAmount;

                    posCur = posTarget;

                    // The line runs from the bubble to a point just above the followed transform.
                    // That point is 0.675 up, or for a walking stick 0.325 up and 0.325 to its
                    // flipped side. It is nudged 12.5% of the player distance toward the player
                    // when leaning, and lowered for the outro.
                    if (myLineRenderer != null)
                    {
                        lineStart = myTransform.position;
                        lineEnd = transformFollow.position;
                        if (myTextType != TextType.WalkingStick)
                        {
                            lineEnd += Vector3.up * 0.675f;
                        }
                        else
                        {
                            lineEnd += Vector3.up * 0.325f;
                            lineEnd += Vector3.right * (0.325f * xFlipAll);
                        }
                        if (leanToPlayer == true)
                        {
                            lineEnd += toPlayerDir * (dst * 0.125f);
                        }
                        if (myTextType == TextType.Outro)
                        {
                            lineEnd += Vector3.up * -0.325f;
                        }

                        myLineRenderer.SetPosition(0, lineStart);
                        myLineRenderer.SetPosition(1, lineEnd);
                    }
                }

                // Written even when nothing is followed, which keeps the last computed position.
                myTransform.position = posCur;

                if (myContentObject != null)
                {
                    if (myTextMesh != null)
                    {
                        // The bubble shows only while following something, active, with the player
                        // alive and in this area, and with no hide countdown left. The same flag
                        // drives the text, back mesh and connector line below.
                        bool showText = false;

                        if (transformFollow != null && active == true)
                        {
                            if (GameManager.instance.playerCharacter.dead == false)
                            {
                                if (GameManager.instance.curPlayerArea == myAreaScript)
                                {
                                    showText = true;
                                }
                            }
                        }
                        if (hideTextCounter < hideTextDur)
                        {
                            showText = false;
                        }

                        // A character is revealed only when BasicFunctions.IsApproximately reports
                        // the camera offset within 0.25 of its target, the line is unfinished and
                        // the bubble is shown. Each reveal plays a talk sound whose source and
                        // arguments depend on the type.
                        if (BasicFunctions.IsApproximately(GameManager.instance.camMonologueOffXCur, GameManager.instance.camMonologueOffXTarget, 0.25f) == true && visibleCharCur < visibleCharMax && showText == true)
                        {
                            if (visibleCharCounter < visibleCharRate)
                            {
                                visibleCharCounter += 1;
                            }
                            else
                            {
                                visibleCharCur += 1;
                                visibleCharCounter = 0;

                                switch (myTextType)
                                {
                                    case TextType.Snail:

                                        AudioManager.instance.PlaySound(GameManager.instance.snailCharacter.myGeneralAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterTalkClips0), 0.3f, 0.5f, 0.3f, 0.325f, 0f);

                                        break;
                                    case TextType.Slug:

                                        AudioManager.instance.PlaySound(GameManager.instance.slugCharacter.myGeneralAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterTalkClips0), 0.3f, 0.5f, 0.3f, 0.325f, 0.15f);

                                        break;
                                    case TextType.WalkingStick:

                                        AudioManager.instance.PlaySound(GameManager.instance.walkingStickCharacters[walkingStickCharacterIndex].myGeneralAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterTalkClips0), 0.3f, 0.5f, 0.3f, 0.325f, 0.25f);

                                        break;
                                    case TextType.Player:

                                        // The player's final intro line uses a different last
                                        // argument (0.5 instead of 0) for its typing sound than
                                        // the earlier lines.
                                        if (progressIndex < myTextData[curConversationIndex].Count - 1)
                                        {
                                            AudioManager.instance.PlaySound(GameManager.instance.globalAudioSource2, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterTalkClips0), 0.7f, 0.9f, 0.725f, 0.75f, 0f);
                                        }
                                        else
                                        {
                                            AudioManager.instance.PlaySound(GameManager.instance.globalAudioSource2, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterTalkClips0), 0.7f, 0.9f, 0.725f, 0.75f, 0.5f);
                                        }

                                        break;
                                    case TextType.Outro:

                                        AudioManager.instance.PlaySound(GameManager.instance.globalAudioSource2, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterTalkClips0), 0.7f, 0.9f, 0.725f, 0.75f, 0.5f);

                                        break;
                                    default:

                                        // Generic, wounded, border, heavy, old, frog and ambush
                                        // bubbles use the followed character's own audio source
                                        // and pitchAdd, and type silently without one.
                                        if (characterFollow != null)
                                        {
                                            AudioManager.instance.PlaySound(characterFollow.myGeneralAudioSource, BasicFunctions.PickRandomAudioClipFromArray(AudioManager.instance.characterTalkClips0), 0.9f, 1.3f, 0.2f, 0.225f, characterFollow.pitchAdd);
                                        }

                                        break;
                                }
                            }
                        }
                        if (myTextMesh != null)
                        {
                            // Exposes only the revealed characters while the full string stays in
                            // the mesh, so the layout does not shift as the line types.
                            myTextMesh.maxVisibleCharacters = visibleCharCur;
                        }
                        myBackMeshRenderer.enabled = showText;
                        // Blanking the text while hidden and restoring it from storedString keeps
                        // the last line from lingering after the conversation ends or the player
                        // leaves the area.
                        if (showText == false)
                        {
                            myTextMesh.text = "";
                        }
                        else
                        {
                            myTextMesh.text = storedString;
                        }
                        myLineRenderer.enabled = showText;
                    }
                }

                // Turns the bubble toward the camera and scales it by its distance from the camera
                // plane, so it keeps a steady on-screen size.
                if (camToFocus != null)
                {
                    //scaling:
                    {
                        Vector3 myPos = myTransform.position;
                        // LookRotation points the bubble's forward axis from the bubble to the
                        // camera.
                        Quaternion idealRot = Quaternion.LookRotation((camToFocus.position - myPos).normalized);
                        myTransform.rotation = idealRot;

                        // Uses the signed distance along the camera's view direction. For example,
                        // 8 units in front with objectScale 0.05 gives initialScale times 0.4; a
                        // point behind the camera gives a negative scale.
                        Plane camPlane = new Plane(camToFocus.forward, camToFocus.position);
                        float dst = camPlane.GetDistanceToPoint(myTransform.position);
                        myTransform.localScale = initialScale * dst * objectScaleUse;
                    }
                }
            }
        }
    }
}
