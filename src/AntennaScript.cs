/*
 * Animates a three-part antenna. The tip springs toward a point offset from the base by directions
 * along the base's right, up and forward axes, and a middle joint sits between base and tip.
 * Update does nothing while the attached motor is frozen. OnEnable restarts the tip at the base
 * with zero velocity.
 */
using UnityEngine;

public class AntennaScript : MonoBehaviour {

	[Header("transforms")]
	public Transform baseTransform;
	public Transform midTransform;
	public Transform tipTransform;
	[HideInInspector]
	public Vector3 tipPosTarget;
	[HideInInspector]
	public Vector3 tipPosCur;
	[HideInInspector]
	public Vector3 tipPosAdd;

	public Vector3 directions;

	[HideInInspector]
	public CharacterMotor myCharacterMotor;

	void Update(){
		if (baseTransform != null && tipTransform != null) {
			if(myCharacterMotor == null || (myCharacterMotor != null && !myCharacterMotor.freeze)){
				tipPosTarget = baseTransform.position;
				tipPosTarget += baseTransform.up * directions.y;
				tipPosTarget += baseTransform.forward * directions.z;
				tipPosTarget += baseTransform.right * directions.x;
				// tipPosAdd persists between frames and is added to tipPosCur, so it acts as the
				// tip's velocity.
				tipPosAdd = BasicFunctions.SpringVector (tipPosAdd, tipPosCur, tipPosTarget, 0.01f, 0.5f, 0.9f, 0.75f);
				tipPosCur += tipPosAdd;

				if(myCharacterMotor != null){
					if(myCharacterMotor.beingPinned || myCharacterMotor.inDigAttack){
						// While pinned or dig-attacking, the spring is bypassed and the tip snaps
						// to its target.
						tipPosCur = tipPosTarget;
					}
				}

				tipTransform.position = tipPosCur;
				UpdateMid ();
			}


		}
	}

	void UpdateMid(){
		Vector3 baseI = baseTransform.position;
		Vector3 endI = tipTransform.position;

		// Halfway along base–tip, pushed back along forward by 0.375 of the forward offset;
		// directions.z 2 moves it 0.75 back.
		midTransform.position = BasicFunctions.LerpByDistance (baseI, endI, Vector3.Distance(baseI, endI) * 0.5f) + baseTransform.forward * -(directions.z * 0.375f);
	}

	void OnEnable(){
		tipPosTarget = baseTransform.position;
		tipPosCur = tipPosTarget;
		tipPosAdd = Vector3.zero;
		tipTransform.position = tipPosCur;
		UpdateMid ();
	}
}
