/*
 * Animates a two-tube body for a character that is shown only while the player is in its area.
 * Start caches the "content" child and its "head", records the starting pose and builds two tube
 * renderers with bodyMat. Each Update outside menus and popups places a front and a rear point
 * around the content and stretches the tubes to them. It also parks the head and the optional rig
 * transforms on those points and eases the head's rotation.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlugScript : MonoBehaviour {

	[HideInInspector]
	public Transform myTransform;
	[HideInInspector]
	public GameObject myGameObject;
	[HideInInspector]
	public Transform myContentTransform;
	[HideInInspector]
	public GameObject myContentObject;
	[HideInInspector]
	public Transform myHead;

	[HideInInspector]
	public Vector3 posTarget;
	[HideInInspector]
	public Vector3 posCur;

	[HideInInspector]
	public Quaternion rotTarget;
	[HideInInspector]
	public Quaternion rotCur;

	[Header("area")]
	public AreaScript myAreaScript;

	[Header("body")]
	public Material bodyMat;
	public Transform bodyMidTransform;
	public Transform bodyTipTransform;
	[HideInInspector]
	public List<TubeRenderer> myBodyTubeRenderers;

	[HideInInspector]
	public bool isActive;

	//audio
	[HideInInspector]
	public AudioSource myGeneralAudioSource;


	// Use this for initialization
	void Start () {
		myTransform = this.transform;
		myGameObject = this.gameObject;
		myContentTransform = myTransform.Find("content");
		myContentObject = myContentTransform.gameObject;
		myHead = myContentTransform.Find("head");
		posTarget = myTransform.position;
		posCur = posTarget;
		rotTarget = myContentTransform.localRotation;
		rotCur = rotTarget;

		
		//body tubes
		myBodyTubeRenderers = new List<TubeRenderer>();
		
		// Index 0 becomes the front tube and index 1 the rear one; Update reads both indices every
		// frame, so the list must keep at least two entries.
		for(int i=0; i<2; i++){
			GameObject newTubeO = new GameObject("bodyTubeO"+i.ToString());
			BasicFunctions.ResetTransform(newTubeO.transform);
			TubeRenderer newTubeRend = newTubeO.AddComponent<TubeRenderer>();
			newTubeRend.material = bodyMat;
			float useRad = 0.175f;
			newTubeRend.radius = useRad;
			newTubeRend.receiveShadows = false;
			newTubeRend.castShadows = true;
			newTubeRend.doDraw = true;
			newTubeRend.crossSegments = 6;
			newTubeRend.mySlugScript = this;
			
			myBodyTubeRenderers.Add(newTubeRend);
		}


		//initiate
		isActive = true;
		

		//audio
		myGeneralAudioSource = AudioManager.instance.CreateAudioSource(true, false, false, myTransform, 4f, 10f);
	}
	
	// Update is called once per frame
	void Update () {
		if(!GameManager.instance.inMenu && !GameManager.instance.inPopup){
			// The body is drawn and animated only in the player's area; elsewhere the content is
			// switched off and the rest of Update is skipped.
			isActive = (myAreaScript == GameManager.instance.curPlayerArea);
			if(myContentObject != null){
				myContentObject.SetActive(isActive);
			}
			
			//update
			if(isActive){
				Vector3 anchorPos = myContentTransform.position;

				Vector3 bodyPos1 = anchorPos;
				bodyPos1 += Vector3.up * 0.275f;
				bodyPos1 += myContentTransform.forward * 0.325f;

				// Front and rear points sway along the content's forward axis out of phase, with
				// amplitude 0.05 at 8 radians per second: when timeFac is 0 the front offset is 0
				// and the rear point sits at -0.675 + 0.05 = -0.625.
				float timeFac = Time.time * 8f;
				float sinFac = 0.05f;
				float sinVal = Mathf.Sin(timeFac) * sinFac;
				float cosVal = Mathf.Cos(timeFac) * sinFac;
				bodyPos1 += myContentTransform.forward * sinVal;

				Vector3 bodyPos2 = anchorPos;
				bodyPos2 += myContentTransform.forward * -0.675f;
				bodyPos2 += myContentTransform.forward * cosVal;


				if(myBodyTubeRenderers[0].vertices != null && myBodyTubeRenderers[0].vertices.Length > 0){
					myBodyTubeRenderers[0].vertices[0].point = anchorPos;
					myBodyTubeRenderers[0].vertices[1].point = bodyPos1;
				}

				if(myBodyTubeRenderers[1].vertices != null && myBodyTubeRenderers[1].vertices.Length > 0){
					myBodyTubeRenderers[1].vertices[0].point = anchorPos;
					myBodyTubeRenderers[1].vertices[1].point = bodyPos2;
				}

				//rig
				myHead.position = bodyPos1;

				if(bodyMidTransform != null){
					bodyMidTransform.position = anchorPos;
				}

				if(bodyTipTransform != null){
					bodyTipTransform.position = bodyPos2;
				}

				Vector3 targetLookPos = myHead.position;
				Vector3 lookVec = (GameManager.instance.playerCharacter.headTransform.position-targetLookPos).normalized;
				
				float useRotSpeed = 2.5f;
				
				Quaternion targetLookRot = Quaternion.identity;

				// During a monologue the head turns toward the player's head; otherwise it faces
				// the content's forward direction.
				if(GameManager.instance.playerInMonologue){
					targetLookRot = Quaternion.LookRotation( lookVec );
				} else {
					targetLookRot = Quaternion.LookRotation( myContentTransform.forward );
				}
				
				// At 60 frames per second t is about 0.04, so the head covers roughly 4% of the
				// remaining turn each frame instead of snapping.
				myHead.rotation = Quaternion.Lerp(myHead.rotation, targetLookRot, useRotSpeed * Time.deltaTime);
				
				// Within this file posCur and rotCur are set only in Start, so these writes hold
				// the root and content at their starting pose.
				myTransform.position = posCur;
				myContentTransform.localRotation = rotCur;
			}
		}
	}
}
