/*
 * Drives one rigidbody body part of a character: Start caches components and the local pose, and
 * FixedUpdate applies optional ground snapping, a lift force, keyboard input force, outro pinning
 * for hand and elbow parts, and dig-attack hiding. Freeze and UnFreeze suspend the body by making
 * it kinematic, optionally carrying its velocity across. EnterRagdollMode hands the part over to
 * free physics and switches off the FixedUpdate forces, and RestoreToOriginal returns it to the
 * pose captured in Start. Other scripts reach it through the public cached references such as
 * myTransform and myRigidbody.
 */
using UnityEngine;

public class CustomJointMotor : MonoBehaviour{
	[HideInInspector] public Transform myTransform;
	[HideInInspector] public GameObject myGameObject;
	[HideInInspector] public Rigidbody myRigidbody;
	[HideInInspector] public MeshRenderer myMeshRenderer;
	[HideInInspector] public HingeJoint myHingeJoint;
	[HideInInspector] public ConfigurableJoint myConfigurableJoint;
	[HideInInspector] public SphereCollider mySphereCollider;
	[HideInInspector] public CharacterController myCharacterController;

	[Header("foot")]
	public MeshRenderer myFootMeshRenderer;
	
	/// <summary>
	/// Captured once in Start, this is the local pose RestoreToOriginal returns to.
	/// </summary>
	Vector3 localPosOriginal;
	Quaternion localRotOriginal;
	
	Vector3 upwardForceAdd;
	Vector3 inputForceAdd;
	
	[Header("settings")]
	public bool applyUpwardsForce;
	public bool applyInputForce;
	
	public bool hideGraphics;
	public bool enableCollider;
	
	public bool invertForce;
	
	public bool applyRagdollForce;
	public bool checkForGround;
	public bool loseSpringOnRagdoll;
	public bool alwaysKinematic;
	
	public bool isRagdollTest;
	
	public bool isElbow;
	public int elbowIndex;
	public bool isHand;
	
	[HideInInspector] public CharacterMotor myCharacterMotor;
	
	[Header("physicsMaterials")]
	public PhysicMaterial physicsMaterialNormal;
	public PhysicMaterial physicsMaterialRagdoll;
	
	[Header("layerMasks")]
	public LayerMask groundLayerMask;
	
	[HideInInspector] public bool ragdollMode;

	[HideInInspector] public bool freeze;
	
	[HideInInspector] public Vector3 rigidbodyVelocityStored;
	[HideInInspector] public Vector3 rigidbodyAngularVelocityStored;
	
	void Start(){
		myTransform = transform;
		myGameObject = gameObject;
		myRigidbody = GetComponent<Rigidbody>();
		if(GetComponent<MeshRenderer>() != null){
			myMeshRenderer = GetComponent<MeshRenderer>();
			if(hideGraphics)
				myMeshRenderer.enabled = false;
		}
		localPosOriginal = myTransform.localPosition;
		localRotOriginal = myTransform.localRotation;
		if(GetComponent<HingeJoint>() != null){
			myHingeJoint = GetComponent<HingeJoint>();
			// The joints' enableCollision follows enableCollider, so collision between connected
			// bodies is switched by the same setting as the sphere collider.
			myHingeJoint.enableCollision = enableCollider;
		}
		if(GetComponent<ConfigurableJoint>() != null){
			myConfigurableJoint = GetComponent<ConfigurableJoint>();
			myConfigurableJoint.enableCollision = enableCollider;
		}
		if(GetComponent<SphereCollider>() != null){
			mySphereCollider = GetComponent<SphereCollider>();
			if(mySphereCollider != null)
				mySphereCollider.enabled = enableCollider;
		}
		if(GetComponent<CharacterController>() != null){
			myCharacterController = GetComponent<CharacterController>();
		}
		
		freeze = false;
		
		// This runs last so that EnterRagdollMode finds myGameObject, myRigidbody and the collider
		// references already cached.
		if(isRagdollTest)
			EnterRagdollMode();
	}
	
	void Update(){
		// This is reapplied every frame: gravity stays on and X and Z position stay locked, which
		// leaves only vertical movement. The outro branch in FixedUpdate clears alwaysKinematic so
		// this does not overwrite its FreezeAll.
		if(alwaysKinematic && myRigidbody != null){
			myRigidbody.useGravity = true;
			myRigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
		}
	}
	
	void FixedUpdate(){
		
		if(isHand || isElbow){
			
			if(GameManager.instance != null && GameManager.instance.playerInOutro && myCharacterMotor != null && myCharacterMotor.isOutro){
				
				// The hand is placed at a fixed offset from the first input joint's transform, for
				// example 0.325 forward and 0.075 up, or 0.25 forward and 0.025 down when
				// isBrother. It is then pinned with gravity off and all constraints set.
				if(isHand){
					Vector3 posUse = myCharacterMotor.inputJointMotors[0].myTransform.position;
					if(!myCharacterMotor.isBrother){
						posUse += myCharacterMotor.inputJointMotors[0].myTransform.forward * 0.325f;
						posUse += Vector3.up * 0.075f;
					}else{
						posUse += myCharacterMotor.inputJointMotors[0].myTransform.forward * 0.25f;
						posUse += Vector3.up * -0.025f;
					}
					myTransform.position = posUse;
					alwaysKinematic = false;
					myRigidbody.useGravity = false;
					myRigidbody.constraints = RigidbodyConstraints.FreezeAll;
				}
				
				if(isElbow){
					// An elbowIndex of 1 puts the elbow on the right of the first input joint, and
					// any other value puts it on the left, with the offset mirrored along the
					// joint's right axis.
					float sideMult = (elbowIndex == 1) ? 1f : -1f;
					Vector3 posUse = myCharacterMotor.inputJointMotors[0].myTransform.position;
					if(!myCharacterMotor.isBrother){
						posUse += myCharacterMotor.inputJointMotors[0].myTransform.forward * 0.125f;
						posUse += myCharacterMotor.inputJointMotors[0].myTransform.right * (0.125f * sideMult);
						posUse += Vector3.up * 0.05f;
					}else{
						posUse += myCharacterMotor.inputJointMotors[0].myTransform.forward * 0.1f;
						posUse += myCharacterMotor.inputJointMotors[0].myTransform.right * (0.1f * sideMult);
						posUse += Vector3.up * -0.05f;
					}
					myTransform.position = posUse;
					alwaysKinematic = false;
					myRigidbody.useGravity = false;
					myRigidbody.constraints = RigidbodyConstraints.FreezeAll;
				}
				
			}
			
		}
		
		// Casts from 2 units above down to halfHeight below the part. If the part's bottom sits
		// below the hit point plus halfHeight, it is lifted and its vertical velocity is zeroed.
		// For example, a part at y 0.1 over ground at y 0 gives 0.025 < 0.075, so it is lifted to
		// y 0.075.
		if(checkForGround){
			float halfHeight = 0.075f;
			Vector3 pointStart = myTransform.position + Vector3.up * 2f;
			Vector3 pointEnd = myTransform.position + Vector3.up * -halfHeight;
			RaycastHit hit;
			if(Physics.Linecast(pointStart, pointEnd, out hit, groundLayerMask)){
				Vector3 hitLoc = hit.point;
				
				Vector3 spherePos = myTransform.position;
				
				
				if(spherePos.y - halfHeight < hitLoc.y + halfHeight){
						
						spherePos.y = hitLoc.y + halfHeight;
						myTransform.position = spherePos;
						// Both the transform and rigidbody positions are written so the correction
						// holds within this physics step.
						myRigidbody.position = spherePos;
						
						Vector3 velocityNew = myRigidbody.velocity;
						velocityNew.y = 0f;
						myRigidbody.velocity = velocityNew;
						
				}
				
			}
		}
		
		if(applyUpwardsForce){
			float gravity = Physics.gravity.y;
			// This is a force of 2.5 times gravity's magnitude, pointing against it: with gravity
			// at -9.81 it is 24.525 upward.
			upwardForceAdd.y = -(gravity * 2.5f);
			
			myRigidbody.AddForce(upwardForceAdd);
			
			Debug.DrawLine(myTransform.position, myTransform.position + upwardForceAdd.normalized * 0.1f, Color.black);
		}
		
		if(applyInputForce){
			
			float hor = Input.GetAxis("Horizontal");
			float ver = Input.GetAxis("Vertical");
			float step = Input.GetKey(KeyCode.U) ? 1f : 0f;
			float forceMult = 4f;
			// The axes are negated unless invertForce is set: with invertForce false and
			// Horizontal at 1, x becomes -4. Holding U adds 4 upward regardless of invertForce.
			float invertInt = invertForce ? 1f : -1f;
			
			inputForceAdd.x = hor * (forceMult * invertInt);
			inputForceAdd.z = ver * (forceMult * invertInt);
			inputForceAdd.y = step * forceMult;
			
			myRigidbody.AddForce(inputForceAdd);
			Debug.DrawLine(myTransform.position, myTransform.position + inputForceAdd.normalized, Color.yellow);
			
		}
		
		if(myCharacterMotor != null && myMeshRenderer != null && !hideGraphics
			&&	myCharacterMotor.myCharacterType == CharacterMotor.CharacterType.HourglassBeetle){
			
			// hide body parts during a dig attack
			bool doHideInTinyMode = false;
				
			if(myCharacterMotor.inDigAttack)
				doHideInTinyMode = true;
			
			// Because enabled is written every step, this also restores visibility once the dig
			// attack ends.
			myMeshRenderer.enabled = !doHideInTinyMode;
			
			if(myFootMeshRenderer != null)
				myFootMeshRenderer.enabled = !doHideInTinyMode;
		}
	}
	
	/// <summary>
	/// When _storeVelocity is true, the current velocities are kept for a later UnFreeze(true);
	/// otherwise the stored values keep whatever they held before.
	/// </summary>
	public void Freeze(bool _storeVelocity){
		if(myRigidbody != null){
			if(_storeVelocity){
				rigidbodyVelocityStored = myRigidbody.velocity;
				rigidbodyAngularVelocityStored = myRigidbody.angularVelocity;
			}
			myRigidbody.isKinematic = true;
			freeze = true;
		}
	}
	
	public void UnFreeze(bool _storeVelocity){
		if(myRigidbody != null){
			// The body is made dynamic first so the restored velocities act on a non-kinematic
			// body.
			myRigidbody.isKinematic = false;
			if(_storeVelocity){
				myRigidbody.velocity = rigidbodyVelocityStored;
				myRigidbody.angularVelocity = rigidbodyAngularVelocityStored;
			}
			freeze = false;
		}
	}
	
	public void EnterRagdollMode(){
		myGameObject.layer = 9; // ragdoll object
		
		myRigidbody.isKinematic = false;
		myRigidbody.useGravity = true;
		myRigidbody.constraints = RigidbodyConstraints.None;
		
		// Clearing these flags stops the lift, input and ground-snapping steps in FixedUpdate, and
		// nothing here sets them back.
		applyUpwardsForce = false;
		applyInputForce = false;
		invertForce = false;
		checkForGround = false;
		
		if(mySphereCollider != null){
			mySphereCollider.enabled = true;
			mySphereCollider.material = physicsMaterialRagdoll;
		}
		if(myCharacterController != null)
			myCharacterController.enabled = false;
		if(loseSpringOnRagdoll && myHingeJoint != null)
			myHingeJoint.useSpring = false;
		
		myRigidbody.drag = 0.1f;
		myRigidbody.angularDrag = 0.1f;
		myRigidbody.maxAngularVelocity = 20f;
		
		ragdollMode = true;
	}
	
	public void RestoreToOriginal(bool _rotation){
		
		// If Start has not run yet, the current local pose is taken as the original, so position
		// and rotation are left as they are and only the velocities are cleared.
		if(myTransform == null){
			myTransform = transform;
			localPosOriginal = myTransform.localPosition;
			localRotOriginal = myTransform.localRotation;
		}
		if(myRigidbody == null){
			myRigidbody = GetComponent<Rigidbody>();
		}
		
		myTransform.localPosition = localPosOriginal;
		if(_rotation)
			myTransform.localRotation = localRotOriginal;
		myRigidbody.velocity = Vector3.zero;
		myRigidbody.angularVelocity = Vector3.zero;
	}
	
}
