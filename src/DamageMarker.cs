/*
 * A floating damage number that spawns at zero scale and drifts by a decaying push from AddForce.
 * It faces the main camera and scales with its distance so it stays a steady on-screen size,
 * wiggles its text while moving, and destroys itself after a fixed number of unpaused frames.
 * myDamage must be set before Start, which writes it into the text.
 */
using UnityEngine;

public class DamageMarker : MonoBehaviour{
	[HideInInspector] public Transform myTransform;
	[HideInInspector] public GameObject myGameObject;
	[HideInInspector] public Transform camToFocus;
	
	[HideInInspector] public Transform myTextTransform;
	[HideInInspector] public TextMesh myTextMesh;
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
	
	[HideInInspector] public int myDamage;
	
	int removeDur;
	int removeCounter;
	
	void Start(){
		myTransform = transform;
		myGameObject = gameObject;
	
		camToFocus = GameManager.instance.mainCameraTransform;
		
		// if we have a marker text...
		if(myTransform.Find("text") != null){
			myTextTransform = myTransform.Find("text");
			if(myTextTransform != null){
				myTextMesh = myTextTransform.GetComponent<TextMesh>();
				myTextMesh.text = myDamage.ToString();
				textRotOriginal = myTextTransform.localRotation;
				textRotTarget = textRotOriginal;
				textRotCur = textRotTarget;
			}
		}
		
		posTarget = myTransform.position;
		posCur = posTarget;
		
		initialScale = myTransform.localScale;
		
		objectScaleUse = objectScale;
		
		// The marker stays hidden until the first Update with a camera sets the distance-based
		// scale.
		myTransform.localScale = Vector3.zero;
		
		removeDur = 45;
		removeCounter = 0;
	}
	
	void Update(){
		
		if(!GameManager.instance.inMenu){
			
			// This is two-stage smoothing: the target decays toward zero while the current push
			// eases toward it, so an AddForce kick rises and then fades.
			forceAddTarget = Vector3.Lerp(forceAddTarget, Vector3.zero, 11.25f * Time.deltaTime);
			forceAddCur = Vector3.Lerp(forceAddCur, forceAddTarget, 10f * Time.deltaTime);
			posCur += forceAddCur;
			myTransform.position = posCur;
			
			// rotate towards cam
			if(camToFocus != null){
				
				Vector3 posUse = myTransform.position;
				
				Quaternion rotNew = Quaternion.LookRotation((camToFocus.position - posUse).normalized);
				myTransform.rotation = rotNew;
				
				// dynamic scaling
				// get distance to maingame cam
				Plane pl = new Plane(camToFocus.forward, camToFocus.position);
				// This is the distance along the camera's forward axis, not the straight-line
				// distance; points behind the camera give a negative value.
				float distance = pl.GetDistanceToPoint(myTransform.position);
			
				myTransform.localScale = initialScale * distance * objectScaleUse;
			}
			
			if(myTextTransform != null){
				
				// wiggle text
				float freq = Time.time * 20f;
				// The amplitude in degrees grows with the push speed, so the text stops wiggling
				// as the push fades.
				float wiggle = 900f * forceAddCur.magnitude;
				float wiggleAngle = Mathf.Sin(freq) * wiggle;
				
				myTextTransform.localRotation = textRotOriginal * Quaternion.Euler(0f, 0f, wiggleAngle);
				
			}
			
			// remove marker if...
			if(removeCounter < removeDur)
				removeCounter++;
			else
				Destroy(myGameObject);
		}
		
	}
	
	public void AddForce(Vector3 _dir, float _fac){
		
		forceAddTarget += _dir * _fac;
		
	}
	
}
