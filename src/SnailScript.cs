/*
 * Animates a one-tube body for a creature that crawls toward payedTransform once the player has
 * paid. Start caches the "content" child and its "head", records the starting pose and builds the
 * tube. Each Update outside menus and popups, while the player is in its area, stretches the tube
 * from a point in front of the content up to the head and turns the head toward the player's head.
 * It then moves the root and content by posCur and rotCur.
 */
using UnityEngine;

public class SnailScript : MonoBehaviour {

	[HideInInspector]
	public Transform myTransform;
	[HideInInspector]
	public Transform myContent;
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

	TubeRenderer myBodyTubeRenderer;
	
	[HideInInspector]
	public bool isActive;

	[Header("area")]
	public AreaScript myAreaScript;

	[Header("materials")]
	public Material bodyMat;

	[Header("movement")]
	public Transform payedTransform;

	//audio
	[HideInInspector]
	public AudioSource myGeneralAudioSource;

	
	// Use this for initialization
	void Start () {
		//get
		myTransform = this.transform;
		myContent = myTransform.Find("content");
		myContentObject = myContent.gameObject;
		myHead = myContent.Find("head");
		posTarget = myTransform.position;
		posCur = posTarget;
		rotTarget = myContent.localRotation;
		rotCur = rotTarget;


		//body tube
		GameObject newTubeO = new GameObject("bodyTubeO");
		BasicFunctions.ResetTransform(newTubeO.transform);
		TubeRenderer newTubeRend = newTubeO.AddComponent<TubeRenderer>();
		newTubeRend.material = bodyMat;
		float useRad = 0.25f + 0.01f;
		newTubeRend.radius = useRad;
		newTubeRend.receiveShadows = false;
		newTubeRend.castShadows = true;
		newTubeRend.doDraw = true;
		newTubeRend.crossSegments = 6;
		myBodyTubeRenderer = newTubeRend;
		myBodyTubeRenderer.mySnailScript = this;


		//initiate
		isActive = true;


		//audio
		myGeneralAudioSource = AudioManager.instance.CreateAudioSource(true, false, false, myTransform, 4f, 10f);


		//special drop
		if(SetupManager.instance.loadedSaveFile && SetupManager.instance.playerPayedSnail){
			// When a loaded save already records payment, the creature starts on payedTransform,
			// including its height, instead of crawling there again.
			posCur = payedTransform.position;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!GameManager.instance.inMenu && !GameManager.instance.inPopup){
			isActive = (myAreaScript == GameManager.instance.curPlayerArea);
			if(myContentObject != null){
				myContentObject.SetActive(isActive);
			}
			
			//update
			if(isActive){
				Vector3 anchorPos = myContent.position;
				anchorPos += myContent.forward * 1f;
				anchorPos += myContent.up * 0.325f;

				Vector3 bodyPos1 = anchorPos;
				bodyPos1 += Vector3.up * 1f;
				bodyPos1 += myContent.forward * 0.375f;

				// The head sways along the content's right axis by up to 0.025 units at 2 radians
				// per second.
				float timeFac = Time.time * 2f;
				float sinFac = 0.025f;
				float sinVal = Mathf.Sin(timeFac) * sinFac;
				bodyPos1 += myContent.right * sinVal;


				if(myBodyTubeRenderer.vertices != null && myBodyTubeRenderer.vertices.Length > 0){
					myBodyTubeRenderer.vertices[0].point = anchorPos;
					myBodyTubeRenderer.vertices[1].point = bodyPos1;
				}

				//rig
				myHead.position = bodyPos1;
				
				Vector3 targetLookPos = myHead.position;
				Vector3 lookVec = (GameManager.instance.playerCharacter.headTransform.position-targetLookPos).normalized;
				
				float useRotSpeed = 2.5f;
				
				Quaternion targetLookRot = Quaternion.LookRotation(lookVec);
				
				myHead.rotation = Quaternion.Lerp(myHead.rotation, targetLookRot, useRotSpeed * Time.deltaTime);


				//check to move
				if(SetupManager.instance.playerPayedSnail){
					// The crawl runs only inside this active branch, so the creature does not
					// advance while the player is in another area or while a menu or popup is
					// open.
					Vector3 currentPos = posCur;
					Vector3 targetPos = payedTransform.position;
					// Copying the current height into the target keeps both the step and the
					// measured distance on the horizontal plane.
					targetPos.y = currentPos.y;

					// Clamping to length 1 gives full speed, 0.125 units per second, from 1 unit
					// away or more, and slows the approach inside that range: at 0.5 units away
					// the step is 0.0625 per second, so the creature eases onto the target.
					Vector3 dirVec = Vector3.ClampMagnitude(targetPos-currentPos, 1f);

					float move = 0.125f * Time.deltaTime;
					posCur.x += dirVec.x * move;
					posCur.z += dirVec.z * move;

					// The content is turned to look against the travel direction; on the target
					// dirVec is zero and the facing is kept.
					if(dirVec != Vector3.zero){
						Quaternion targetRot = Quaternion.LookRotation(-dirVec);
						rotCur = Quaternion.Lerp(rotCur, targetRot, 0.75f * Time.deltaTime);
					}
				}


				myTransform.position = posCur;
				myContent.localRotation = rotCur;
			}
		}
	}
}
