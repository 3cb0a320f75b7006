/*
 * Shows a blinking, wobbling marker above a followed character and keeps it facing the camera at a
 * steady on-screen size. Start caches the "content" child and its "text" child and shrinks the
 * marker to zero scale; other code sets characterFollow and active. Each Update outside the menu
 * moves the marker, blinks the text and shows the content according to active. It also faces and
 * scales the marker to the camera and rocks the text.
 */
using UnityEngine;

public class StatusMarker : MonoBehaviour {

	[HideInInspector]
	public Transform myTransform;
	[HideInInspector]
	public GameObject myGameObject;
	
	[HideInInspector]
	public GameObject myContentObject;
	[HideInInspector]
	public Transform camToFocus;
	[HideInInspector]
	public Transform myTextTransform;
	[HideInInspector]
	public GameObject myTextGameObject;
	[HideInInspector]
	public TextMesh myTextMesh;
	[HideInInspector]
	public MeshRenderer myTextMeshRenderer;
	
	Quaternion textRotOriginal;
	Quaternion textRotTarget;
	Quaternion textRotCur;

	public bool dynamicScaling;
	Vector3 initialScale;
	public float objectScale;
	float objectScaleUse;
	
	[HideInInspector]
	public CharacterMotor characterFollow;
	[HideInInspector]
	public bool active;
	
	Vector3 posTarget;
	Vector3 posCur;

	int blinkIndex;
	int blinkRate;
	int blinkCounter;

	[Header("colors")]
	public Material[] iconMaterials;
	
	// Use this for initialization
	void Start () {
		myTransform = this.transform;
		myGameObject = this.gameObject;
		myContentObject = myTransform.Find("content").gameObject;
		myTextTransform = myContentObject.transform.Find("text");
		myTextGameObject = myTextTransform.gameObject;
		textRotOriginal = myTextTransform.localRotation;
		textRotTarget = textRotOriginal;
		textRotCur = textRotTarget;
		myTextMesh = myTextTransform.GetComponent<TextMesh>();
		myTextMeshRenderer = myTextTransform.GetComponent<MeshRenderer>();
		camToFocus = GameManager.instance.mainCameraTransform;
		active = false;
		posTarget = myTransform.position;
		posCur = posTarget;
		blinkIndex = 0;
		blinkRate = 6;
		blinkCounter = 0;
		initialScale = myTransform.localScale;
		objectScaleUse = objectScale;
		// Zero scale keeps the marker invisible until the camera branch in Update gives it a real
		// size.
		myTransform.localScale = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () {
		if(!GameManager.instance.inMenu){
			if(characterFollow != null){
				//position
				posTarget = characterFollow.inputJointMotors[0].myTransform.position;
				// The anchor is the first input joint motor of the followed character; without a
				// character the marker stays where it was.
				posTarget += Vector3.up * 1f;
				
				//add water-like float effect
				float timeFac = Time.time * 4f;
				float sinFac = 0.075f;
				posTarget.y += Mathf.Sin(timeFac) * sinFac;
				
				posCur = posTarget;

			}
			
			myTransform.position = posCur;
			
			//check text blinking
			if(myTextGameObject != null){
				// Blinking counts frames: the counter climbs from 0 to 6 over six frames and the
				// seventh flips blinkIndex, so the text is shown and hidden in alternating 7-frame
				// spans, faster at higher frame rates.
				if(blinkCounter >= blinkRate){
					blinkIndex = ((blinkIndex == 0) ? 1 : 0);
					blinkCounter = 0;
				} else {
					blinkCounter++;
				}
				
				//set active if blinking
				myTextGameObject.SetActive((blinkIndex == 1));
			}
			
			if(myContentObject != null){
				myContentObject.SetActive(active);
			}
			
			//look towards camera positions
			if(camToFocus != null){
				//look direction to camera
				Vector3 myPos = myTransform.position;
				Vector3 qTargetVec = (camToFocus.position-myPos).normalized;
				Quaternion targetRot = Quaternion.LookRotation(qTargetVec);
				myTransform.rotation = targetRot;
				
				//get distance from camera
				Plane currentCamP = new Plane(camToFocus.forward, camToFocus.position);
				// Scale grows linearly with distance from the camera's plane, so a marker twice as
				// far is scaled twice as large and its size on screen stays about the same.
				float camDist = currentCamP.GetDistanceToPoint(myTransform.position);
				//apply to scaling
				myTransform.localScale = initialScale * camDist * objectScaleUse;
			}
			
			
			if(myTextTransform != null){
				float timeFac = Time.time * 20f;
				float fac = 10f;
				// The text rocks about its z axis by up to 10 degrees from its original rotation.
				float sinEffect = Mathf.Sin(timeFac) * fac;
				myTextTransform.localRotation = textRotOriginal * Quaternion.Euler(0f, 0f, sinEffect);
			}
		}
	}
}
