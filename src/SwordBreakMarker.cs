/*
 * Shows a short-lived icon that is knocked around by forces, faces the camera at a steady
 * on-screen size and removes itself after 70 frames outside the menu. AddForce adds to a target
 * push that decays each Update, while the current push chases it and moves the marker. The icon
 * shakes in proportion to that push.
 */
using UnityEngine;

public class SwordBreakMarker : MonoBehaviour {

	[HideInInspector]
	public Transform myTransform;
	[HideInInspector]
	public GameObject myGameObject;
	[HideInInspector]
	public Transform camToFocus;
	[HideInInspector]
	public Transform myTextTransform;
	
	Quaternion textRotOriginal;
	Quaternion textRotTarget;
	Quaternion textRotCur;

	public bool dynamicScaling;
	Vector3 initialScale;
	public float objectScale;
	float objectScaleUse;

	Vector3 posTarget;
	Vector3 posCur;

	Vector3 forceAddTarget;
	Vector3 forceAddCur;

	int removeDur;
	int removeCounter;
	
	// Use this for initialization
	void Start () {
		myTransform = this.transform;
		myGameObject = this.gameObject;
		camToFocus = GameManager.instance.mainCameraTransform;
		if(myTransform.Find("icon") != null){
			myTextTransform = myTransform.Find("icon");
			if(myTextTransform != null){
				textRotOriginal = myTextTransform.localRotation;
				textRotTarget = textRotOriginal;
				textRotCur = textRotTarget;
			}
		}
		posTarget = myTransform.position;
		posCur = posTarget;
		initialScale = myTransform.localScale;
		objectScaleUse = objectScale;
		myTransform.localScale = Vector3.zero;

		removeDur = 70;
		removeCounter = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if(!GameManager.instance.inMenu){
			//forces
			forceAddTarget = Vector3.Lerp(forceAddTarget, Vector3.zero, 11.25f * Time.deltaTime);
			// Two chained Lerps make a single AddForce rise smoothly and then fade: the target
			// decays at 11.25 per second while the current value follows at 10, and each frame
			// adds the current value to the position.
			forceAddCur = Vector3.Lerp(forceAddCur, forceAddTarget, 10f * Time.deltaTime);
			posCur += forceAddCur;
			myTransform.position = posCur;
			
			//look towards camera positions
			if(camToFocus != null){
				//look direction to camera
				Vector3 myPos = myTransform.position;
				Vector3 qTargetVec = (camToFocus.position-myPos).normalized;
				Quaternion targetRot = Quaternion.LookRotation(qTargetVec);
				myTransform.rotation = targetRot;
				
				//get distance from camera
				Plane currentCamP = new Plane(camToFocus.forward, camToFocus.position);
				float camDist = currentCamP.GetDistanceToPoint(myTransform.position);
				//apply to scaling
				myTransform.localScale = initialScale * camDist * objectScaleUse;
			}
			
			
			if(myTextTransform != null){
				float timeFac = Time.time * 20f;
				float baseFac = 900f;
				// The shake scales with push size: a current push of 0.01 units gives up to 9
				// degrees, and the icon settles as the push fades.
				float fac = baseFac * forceAddCur.magnitude;
				float sinEffect = Mathf.Sin(timeFac) * fac;
				myTextTransform.localRotation = textRotOriginal * Quaternion.Euler(0f, 0f, sinEffect);
			}

			// Destroy is reached on the frame after the counter hits 70; frames spent in the menu
			// are not counted.
			if(removeCounter < removeDur){
				removeCounter++;
			} else {
				//clean
				Destroy(myGameObject);
			}
		}
	}

	public void AddForce(Vector3 _dir, float _fac){
		forceAddTarget += _dir * _fac;
	}
}
