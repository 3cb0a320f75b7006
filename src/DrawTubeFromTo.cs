/*
 * Draws a tube between two transforms by creating a separate, unparented object with a
 * TubeRenderer and copying the tube settings and any character references to it. It then writes
 * both endpoints into the renderer's first two vertices every frame. Without both endpoints the
 * component removes itself at start.
 */
using UnityEngine;

// this script can be used to draw a tube from A to B

public class DrawTubeFromTo : MonoBehaviour {

	Transform myTransform;
	TubeRenderer myTubeRenderer;
	
	public Transform fromTransform;
	public Transform toTransform;
	
	[Header("character")]
	public CharacterMotor myCharacterMotor;
	public SnailScript mySnailScript;
	public SlugScript mySlugScript;
	public WalkingStickScript myWalkingStickScript;
	
	[Header("tube settings")]
	public Material tubeMaterial;
	public float tubeRadius;
	public int tubeCrossSegments; // IMPORTANT
	
	[Header("shadows")]
	public bool castShadows;
	public bool receiveShadows;
	
	void Start(){
		
		if(fromTransform != null && toTransform != null){
			
			myTransform = transform;
			
			GameObject tubeObject = new GameObject("lineFromToObject");
			Transform tubeTransform = tubeObject.transform;
			BasicFunctions.ResetTransform(tubeTransform);
			tubeTransform.parent = null;
			
			if(tubeObject != null){
				
				myTubeRenderer = tubeObject.AddComponent<TubeRenderer>();
				myTubeRenderer.material = tubeMaterial;
				myTubeRenderer.crossSegments = tubeCrossSegments;
				myTubeRenderer.radius = tubeRadius;
				myTubeRenderer.castShadows = castShadows;
				myTubeRenderer.receiveShadows = receiveShadows;
				
				if(myCharacterMotor != null)
					myTubeRenderer.myCharacterMotor = myCharacterMotor;
				if(mySnailScript != null)
					myTubeRenderer.mySnailScript = mySnailScript;
				if(mySlugScript != null)
					myTubeRenderer.mySlugScript = mySlugScript;
				if(myWalkingStickScript != null)
					myTubeRenderer.myWalkingStickScript = myWalkingStickScript;
				
			}
		}else{
			// Only this component is destroyed; the game object stays.
			Destroy(this);
		}
		
	}
	
	void Update(){
		
		// Endpoints are written only while the renderer is drawing and has vertices, so nothing is
		// updated before its vertex array exists.
		if(myTubeRenderer != null && myTubeRenderer.doDraw && fromTransform != null && toTransform != null && myTubeRenderer.vertices != null && myTubeRenderer.vertices.Length > 0){
			myTubeRenderer.vertices[0].point = fromTransform.position;
			myTubeRenderer.vertices[1].point = toTransform.position;
		}
		
	}
	
}
