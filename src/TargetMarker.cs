/*
 * Floats a health-colored marker above a followed character, facing the camera at a steady
 * on-screen size. Start caches the "content" child and its "text" child and shrinks the marker to
 * zero scale until the first camera-facing Update; other code sets characterFollow and active.
 * Each Update outside the menu places the marker above the character and picks one of three
 * materials from the character's health. It then shows the content according to active and rocks
 * the text by up to 10 degrees.
 */
using UnityEngine;

public class TargetMarker : MonoBehaviour {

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

	[Header("colors")]
	public Material[] iconMaterials;
	
	// Use this for initialization
	void Start () {
		myTransform = this.transform;
		myGameObject = this.gameObject;
		myContentObject = myTransform.Find("content").gameObject;
		myTextTransform = myContentObject.transform.Find("text");
		textRotOriginal = myTextTransform.localRotation;
		textRotTarget = textRotOriginal;
		textRotCur = textRotTarget;
		myTextMesh = myTextTransform.GetComponent<TextMesh>();
		myTextMeshRenderer = myTextTransform.GetComponent<MeshRenderer>();
		camToFocus = GameManager.instance.mainCameraTransform;
		active = false;
		posTarget = myTransform.position;
		posCur = posTarget;
		initialScale = myTransform.localScale;
		objectScaleUse = objectScale;
		myTransform.localScale = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () {
		if(!GameManager.instance.inMenu){
			if(characterFollow != null){
				//position
				posTarget = characterFollow.inputJointMotors[0].myTransform.position;
				// The marker sits 1.375 units above the first input joint motor and bobs by up to
				// 0.075 units at 4 radians per second.
				posTarget += Vector3.up * 1.375f;
				
				//add water-like float effect
				float timeFac = Time.time * 4f;
				float sinFac = 0.075f;
				posTarget.y += Mathf.Sin(timeFac) * sinFac;
				
				posCur = posTarget;

				//behaviours
				if(myTextMesh != null){
					//material
					Material usedMat = iconMaterials[0];

					int hpMax = characterFollow.myHittableScript.hpMax;
					int hpCur = characterFollow.myHittableScript.hpCur;

					// Thresholds are rounded fractions of max health: with hpMax 10 they are 7 and
					// 3, so hpCur 8 keeps iconMaterials[0], 7 to 4 use iconMaterials[1], and 3 or
					// less use iconMaterials[2].
					float fracFirst = Mathf.RoundToInt(hpMax * 0.66f);
					float fracSecond = Mathf.RoundToInt(hpMax * 0.33f);

					if(hpCur <= fracFirst){
						usedMat = iconMaterials[1];
					}

					// This test runs after the first so the lower band overrides it; iconMaterials
					// needs at least three entries.
					if(hpCur <= fracSecond){
						usedMat = iconMaterials[2];
					}

					myTextMeshRenderer.material = usedMat;
				}
			}
			
			myTransform.position = posCur;
			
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
				// Distance to the camera plane multiplies the start scale, so nearer markers
				// shrink and farther ones grow.
				float camDist = currentCamP.GetDistanceToPoint(myTransform.position);
				//apply to scaling
				myTransform.localScale = initialScale * camDist * objectScaleUse;
			}
			
			
			if(myTextTransform != null){
				float timeFac = Time.time * 20f;
				float fac = 10f;
				float sinEffect = Mathf.Sin(timeFac) * fac;
				myTextTransform.localRotation = textRotOriginal * Quaternion.Euler(0f, 0f, sinEffect);
			}
		}
	}
}
