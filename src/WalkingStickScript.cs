/*
 * Builds and animates a procedural stick figure from tube segments. Start looks up the content and
 * head children, then creates one body tube, two two-segment arms and two two-segment legs, each
 * joint marked by a small mesh object parented under content. Each frame outside menus and popups,
 * Update shows the content only while the player is in this figure's area. It then places the body
 * between its tip and a swaying top point and turns the head toward the player's head, after which
 * UpdateArms and UpdateLegs write fresh endpoints into the limb tubes and move the markers. Limb
 * endpoints are rebuilt from the body tip and head every frame; only the head rotation eases over
 * time.
 */
using UnityEngine;
using System.Collections.Generic;

public class WalkingStickScript : MonoBehaviour {

    [HideInInspector]
    public Transform myTransform;
    [HideInInspector]
    public GameObject myGameObject;

    [HideInInspector]
    public Transform myContentTransform;
    [HideInInspector]
    public GameObject myContentGameObject;
    [HideInInspector]
    public Transform myHeadTransform;

    [Header("body tip")]
    public Transform bodyTipTransform;

    [Header("oar")]
    public Transform oarTransform;

    [HideInInspector]
    public Vector3 posTarget;
    [HideInInspector]
    public Vector3 posCur;

    [HideInInspector]
    public Quaternion rotTarget;
    [HideInInspector]
    public Quaternion rotCur;

    [HideInInspector]
    public bool isActive;

    [Header("area")]
    public AreaScript myAreaScript;

    [Header("materials")]
    public Material bodyMat;

    [Header("meshes")]
    public Mesh midMeshUse;

    [HideInInspector]
    public TubeRenderer myBodyTubeRenderer;
    [HideInInspector]
    public List<List<TubeRenderer>> myArmTubeRenderers;
    [HideInInspector]
    public List<List<TubeRenderer>> myLegTubeRenderers;

    [HideInInspector]
    public List<List<Vector3>> myArmPoints;
    [HideInInspector]
    public List<List<Vector3>> myLegPoints;

    [HideInInspector]
    public List<List<Transform>> myArmMidPoints;
    [HideInInspector]
    public List<List<Transform>> myLegMidPoints;

    [HideInInspector]
    public AudioSource myGeneralAudioSource;

    // Use this for initialization
    void Start ()
    {
        //set transform
        myTransform = transform;
        myGameObject = gameObject;

        // Start expects a child named content that holds a child named head, and both lookups are
        // used directly afterwards.
        myContentTransform = myTransform.Find("content");
        myContentGameObject = myContentTransform.gameObject;

        myHeadTransform = myContentTransform.Find("head");

        // posCur and rotCur start at the scene placement and Update writes them back every active
        // frame, so changing them moves or turns the figure.
        posTarget = myTransform.position;
        posCur = posTarget;

        rotTarget = myContentTransform.localRotation;
        rotCur = rotTarget;

        //body
        GameObject newBodyTubeRendX = new GameObject("bodyTubeO");
        BasicFunctions.ResetTransform(newBodyTubeRendX.transform);

        TubeRenderer newBodyTubeRend = newBodyTubeRendX.AddComponent<TubeRenderer>();
        newBodyTubeRend.material = bodyMat;

        // Limb tubes and joint markers are sized from this radius: 0.075 for the body gives 0.0375
        // for every limb tube and a uniform 0.0375 scale for each marker.
        float _radius = 0.075f;
        newBodyTubeRend.radius = _radius;
        newBodyTubeRend.receiveShadows = false;
        newBodyTubeRend.castShadows = true;
        newBodyTubeRend.doDraw = true;
        newBodyTubeRend.crossSegments = 6;
        newBodyTubeRend.myWalkingStickScript = this;

        myBodyTubeRenderer = newBodyTubeRend;

        //arms
        myArmPoints = new List<List<Vector3>>();
        // Only the outer Count of the point lists is read later, where it sets the two loop passes
        // of UpdateArms and UpdateLegs; side 0 is drawn with sign +1 and side 1 with -1.
        for (int i = 0; i < 2; i++)
        {
            myArmPoints.Add(new List<Vector3>());
            for (int j = 0; j < 3; j++)
            {
                myArmPoints[i].Add(new Vector3());
            }
        }

        myArmMidPoints = new List<List<Transform>>();
        myArmTubeRenderers = new List<List<TubeRenderer>>();
        // Each side gets segment 0 running from the body to the joint and segment 1 from the joint
        // to the limb end, with marker 0 placed on the joint and marker 1 on the end.
        for (int i = 0; i < 2; i++) //each side
        {
            myArmMidPoints.Add(new List<Transform>());
            myArmTubeRenderers.Add(new List<TubeRenderer>());
            for (int j = 0; j < 2; j++) //each seg
            {
                GameObject newTubeRendX = new GameObject("armTubeO_" + i + "_" + j);
                BasicFunctions.ResetTransform(newTubeRendX.transform);

                TubeRenderer newTubeRend = newTubeRendX.AddComponent<TubeRenderer>();
                newTubeRend.material = bodyMat;

                float _radiusB = _radius*0.5f;
                newTubeRend.radius = _radiusB;
                newTubeRend.receiveShadows = false;
                newTubeRend.castShadows = true;
                newTubeRend.doDraw = true;
                newTubeRend.crossSegments = 6;
                newTubeRend.myWalkingStickScript = this;

                myArmTubeRenderers[i].Add(newTubeRend);

                //mid
                GameObject newMidX = new GameObject("armMidO_" + i + "_" + j);
                Transform newMidXTransform = newMidX.transform;
                // Markers are parented under content so they hide with it when the figure's area
                // is not the player's.
                newMidXTransform.parent = myContentTransform;
                BasicFunctions.ResetTransform(newMidXTransform);

                float scaleFac = _radius*0.5f;
                newMidXTransform.localScale = Vector3.one * scaleFac;

                MeshRenderer newMidXMeshRenderer = newMidX.AddComponent<MeshRenderer>();
                newMidXMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
                newMidXMeshRenderer.receiveShadows = false;
                newMidXMeshRenderer.material = bodyMat;

                MeshFilter newMidMeshFilt = newMidX.AddComponent<MeshFilter>();
                newMidMeshFilt.mesh = midMeshUse;

                myArmMidPoints[i].Add(newMidXTransform);
            }
        }

        //legs
        myLegPoints = new List<List<Vector3>>();
        for (int i = 0; i < 2; i++)
        {
            myLegPoints.Add(new List<Vector3>());
            for (int j = 0; j < 3; j++)
            {
                myLegPoints[i].Add(new Vector3());
            }
        }

        myLegMidPoints = new List<List<Transform>>();
        myLegTubeRenderers = new List<List<TubeRenderer>>();
        // Legs are built the same way as the arms, with the same radius, names prefixed leg, and
        // the same segment and marker layout.
        for (int i = 0; i < 2; i++) //each side
        {
            myLegMidPoints.Add(new List<Transform>());
            myLegTubeRenderers.Add(new List<TubeRenderer>());
            for (int j = 0; j < 2; j++) //each seg
            {
                GameObject newTubeRendX = new GameObject("legTubeO_" + i + "_" + j);
                BasicFunctions.ResetTransform(newTubeRendX.transform);

                TubeRenderer newTubeRend = newTubeRendX.AddComponent<TubeRenderer>();
                newTubeRend.material = bodyMat;

                float _radiusB = _radius * 0.5f;
                newTubeRend.radius = _radiusB;
                newTubeRend.receiveShadows = false;
                newTubeRend.castShadows = true;
                newTubeRend.doDraw = true;
                newTubeRend.crossSegments = 6;
                newTubeRend.myWalkingStickScript = this;

                myLegTubeRenderers[i].Add(newTubeRend);

                //mid
                GameObject newMidX = new GameObject("legMidO_" + i + "_" + j);
                Transform newMidXTransform = newMidX.transform;
                newMidXTransform.parent = myContentTransform;
                BasicFunctions.ResetTransform(newMidXTransform);

                float scaleFac = _radius * 0.5f;
                newMidXTransform.localScale = Vector3.one * scaleFac;

                MeshRenderer newMidXMeshRenderer = newMidX.AddComponent<MeshRenderer>();
                newMidXMeshRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
                newMidXMeshRenderer.receiveShadows = false;
                newMidXMeshRenderer.material = bodyMat;

                MeshFilter newMidMeshFilt = newMidX.AddComponent<MeshFilter>();
                newMidMeshFilt.mesh = midMeshUse;

                myLegMidPoints[i].Add(newMidXTransform);
            }
        }

        // isActive stays false until the first Update decides it from the player's area.
        isActive = false;

        myGeneralAudioSource = AudioManager.instance.CreateAudioSource(true, false, false, myTransform, 4, 10);
    }

    // Update is called once per frame
    void Update ()
    {
        // While a menu or popup is open nothing here runs, so the content keeps whatever
        // visibility and pose it had.
        if (!GameManager.instance.inMenu && !GameManager.instance.inPopup)
        {
            //set active/move to target
            isActive = myAreaScript == GameManager.instance.curPlayerArea;
            // Visibility follows area equality alone: the content is shown exactly when
            // myAreaScript is the game manager's current player area.
            if (myContentGameObject != null)
            {
                myContentGameObject.SetActive(isActive);
            }

            if (isActive == true)
            {
                //figure points
                Vector3 tipPoint = myContentTransform.position;
                Vector3 topPoint = tipPoint;
                topPoint += Vector3.up * 1.25f;
                // The top of the body sits 1.25 up and 0.325 along content's forward from the tip,
                // about 1.29 units away.
                topPoint += myContentTransform.forward * 0.325f;

                //head bouncing back and forth
                float pingPongAnim = Time.time * 4;
                float pingPongAnimFac = 0.05f;
                // The sway is a sine of four times game time with amplitude 0.05 along content's
                // right axis, giving a full back-and-forth about every 1.57 seconds.
                float pingPongAnimMove = Mathf.Sin(pingPongAnim) * pingPongAnimFac;

                topPoint += myContentTransform.right * pingPongAnimMove;

                // The tube's vertex array is checked for null and empty before its first two
                // points are overwritten with tip and top.
                if (myBodyTubeRenderer.vertices != null && myBodyTubeRenderer.vertices.Length > 0)
                {
                    myBodyTubeRenderer.vertices[0].point = tipPoint;
                    myBodyTubeRenderer.vertices[1].point = topPoint;
                }
                if (bodyTipTransform != null)
                {
                    bodyTipTransform.position = tipPoint;
                }

                // The head is placed on the top point first, so the look direction below is
                // measured from its new position.
                myHeadTransform.position = topPoint;
                Vector3 headPos = myHeadTransform.position;
                Vector3 headLookDir = (GameManager.instance.playerCharacter.headTransform.position - headPos).normalized;

                float headRotLerpSpeed = 2.5f;
                Quaternion headLookRot = Quaternion.LookRotation(headLookDir);
                // At 60 frames per second the factor is about 0.042, so the head turns roughly 4%
                // of the remaining angle toward the player's head each frame.
                myHeadTransform.rotation = Quaternion.Lerp(myHeadTransform.rotation, headLookRot, headRotLerpSpeed * Time.deltaTime);

                // These are applied after tipPoint and topPoint were taken from the previous pose,
                // while UpdateArms and UpdateLegs read the new one.
                myTransform.position = posCur;
                myContentTransform.localRotation = rotCur;

                //figure arm points (move in walking speed)
                UpdateArms();

                //figure leg points (move in walking speed)
                UpdateLegs();
            }
        }
    }

    /// <summary>
    /// Places each leg as two tubes, running from a hip on the body axis, through a raised joint,
    /// to a foot below and out to the side.
    /// </summary>
    private void UpdateLegs()
    {
        for (int i = 0; i < myLegPoints.Count; i++)
        {
            float sign = i == 0 ? 1 : -1;
            //arm start (on body)
            Vector3 armStart = (myHeadTransform.position - bodyTipTransform.position).normalized;
            // The hip sits 0.175 units from the body tip toward the head.
            armStart = bodyTipTransform.position + armStart*0.175f;

            //add side
            Vector3 armStartOrg = armStart;
            Vector3 armEnd = armStart;
            // The foot is 0.25 out along content's right times sign and 0.5 straight down in world
            // space; for example, side 0 ends at hip + 0.25·right − 0.5·up.
            armEnd += myContentTransform.right * (0.25f * sign);

            //add down
            armEnd += Vector3.up * -0.5f;

            //add mid pos
            Vector3 armMidPosOrg = BasicFunctions.LerpByDistance(armStartOrg, armEnd, Vector3.Distance(armStartOrg, armEnd) * 0.5f);
            // The joint starts halfway from hip to foot via LerpByDistance, then rises 0.325,
            // moves 0.325 further out on the same side, and shifts 0.25 along content's negative
            // forward.
            Vector3 armMidPos = armMidPosOrg;

            //above
            armMidPos += Vector3.up * 0.325f;

            //move on side
            armMidPos += myContentTransform.right * (0.325f * sign);

            //move in front
            armMidPos += myContentTransform.forward * -0.25f;

            if (myLegTubeRenderers[i][0].vertices != null && myLegTubeRenderers[i][0].vertices.Length > 0)
            {
                myLegTubeRenderers[i][0].vertices[0].point = armStart;
                myLegTubeRenderers[i][0].vertices[1].point = armMidPos;
            }
            if (myLegTubeRenderers[i][1].vertices != null && myLegTubeRenderers[i][1].vertices.Length > 0)
            {
                myLegTubeRenderers[i][1].vertices[0].point = armMidPos;
                myLegTubeRenderers[i][1].vertices[1].point = armEnd;
            }

            if (myLegMidPoints != null)
            {
                myLegMidPoints[i][0].position = armMidPos;
                myLegMidPoints[i][1].position = armEnd;
            }
        }
    }

    /// <summary>
    /// Places the two arms: side 0 reaches from the shoulder to the oar, and side 1 hangs back
    /// along the body.
    /// </summary>
    private void UpdateArms()
    {
        for (int i = 0; i < myArmPoints.Count; i++)
        {
            float sign = i == 0 ? 1 : -1;
            //arm start (on body)
            Vector3 armStart = (myHeadTransform.position - bodyTipTransform.position).normalized;
            // The shoulder is one unit from the body tip toward the head, just short of the
            // roughly 1.29-unit body length, and both arms share it.
            armStart = bodyTipTransform.position + armStart*1;

            //arm move dir
            Vector3 armMoveDir = (myHeadTransform.position - bodyTipTransform.position).normalized;

            Vector3 armStartOrg = armStart;
            Vector3 armEnd = armStart;
            if (i == 0) //left
            {
                // Side 0's hand follows oarTransform, offset 0.05 along content's right, so the
                // oar has to be assigned.
                armEnd = oarTransform.position;
                armEnd += myContentTransform.right * 0.05f;
            }
            else
            {
                // Side 1's hand is 0.5 units from the shoulder, back down the body axis toward the
                // tip.
                armEnd += armMoveDir * -0.5f;
            }

            //make lerp rather then tip point
            Vector3 armMidPosOrg = BasicFunctions.LerpByDistance(armStartOrg, armEnd, Vector3.Distance(armStartOrg, armEnd) * 0.5f);

            Vector3 armMidPos = armMidPosOrg;

            // Side 0's elbow drops 0.25 and shifts 0.25 along negative forward from the midpoint.
            // Side 1's elbow moves 0.325 along content's right times sign, which is −1, so it
            // bends to content's left.
            if (i == 0) //left
            {
                //down
                armMidPos += Vector3.up * -0.25f;

                //move in front
                armMidPos += myContentTransform.forward * -0.25f;
            }
            else
            {
                //move on side
                armMidPos += myContentTransform.right * (sign * 0.325f);
            }

            // Segment 0 runs shoulder to elbow and segment 1 runs elbow to hand; both share
            // armMidPos, so the two tubes meet at the marker.
            if (myArmTubeRenderers[i][0].vertices != null && myArmTubeRenderers[i][0].vertices.Length > 0)
            {
                myArmTubeRenderers[i][0].vertices[0].point = armStart;
                myArmTubeRenderers[i][0].vertices[1].point = armMidPos;
            }
            if (myArmTubeRenderers[i][1].vertices != null && myArmTubeRenderers[i][1].vertices.Length > 0)
            {
                myArmTubeRenderers[i][1].vertices[0].point = armMidPos;
                myArmTubeRenderers[i][1].vertices[1].point = armEnd;
            }

            if (myArmMidPoints != null)
            {
                myArmMidPoints[i][0].position = armMidPos;
                myArmMidPoints[i][1].position = armEnd;
            }
        }
    }
}
