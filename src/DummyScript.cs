/*
 * Animates a training dummy whose body springs toward a point above its root and whose head
 * follows the body; Start registers it as a Hittable of type Dummy. Hits feed
 * ApplyExternalVelocity, which pushes the body before the spring pulls it back, and every
 * character in GameManager nudges it away when close. Freeze stops all motion for a set number of
 * Update frames, after which UnFreeze runs automatically.
 */
using UnityEngine;

public class DummyScript : MonoBehaviour {
	[Header("components")]
	public Transform rootTransform;
	public Transform bodyTransform;
	public Transform headTransform;
	
	Vector3 bodyPosTarget;
	Vector3 bodyPosCur;
	Vector3 bodyPosAdd;
	
	Vector3 headPosTarget;
	Vector3 headPosCur;
	Vector3 headPosAdd;
	
	[HideInInspector] public bool freeze;
	[HideInInspector] public int freezeDur;
	[HideInInspector] public int freezeCounter;
	
	[HideInInspector] public Hittable myHittableScript;
	
	[HideInInspector] public Vector3 externalVelocityTarget;
	[HideInInspector] public Vector3 externalVelocityCur;
	
	void Start () {
		
		Hittable hitScript = gameObject.AddComponent<Hittable>();
		hitScript.myHittableType = Hittable.HittableType.Dummy;
		hitScript.myDummyScript = this;
		myHittableScript = hitScript;
		
		// Store is called only after the type and back-reference are set on the new Hittable.
		myHittableScript.Store();
		
		externalVelocityTarget = Vector3.zero;
		externalVelocityCur = externalVelocityTarget;
		
	}
	
	void Update () {
		
		if(!freeze){
			
			// lerp to zero over time
			externalVelocityTarget = Vector3.Lerp(externalVelocityTarget, Vector3.zero, 5f * Time.deltaTime);
			externalVelocityCur = Vector3.Lerp(externalVelocityCur, externalVelocityTarget, 10f * Time.deltaTime);
			
			bodyPosTarget = rootTransform.position;
			
			bodyPosTarget += Vector3.up * 0.5f;
			
			bodyPosAdd = BasicFunctions.SpringVector(bodyPosAdd, bodyPosCur, bodyPosTarget, 0.01f, 0.1f, 0.5f, 0.925f);
			
			bodyPosAdd += externalVelocityCur;
			
			// avoid characters
			if(GameManager.instance != null && GameManager.instance.characters != null && GameManager.instance.characters.Count > 0){
				for(int i = 0; i < GameManager.instance.characters.Count; i++){
					
					Transform otherPlayerTransform = GameManager.instance.characters[i].inputJointMotors[0].myTransform;
					
					Vector3 posDif = otherPlayerTransform.position;
					posDif.x -= bodyPosCur.x;
					posDif.y -= bodyPosCur.y;
					posDif.z -= bodyPosCur.z;
					
					float maxDist = 0.75f;
					float maxMove = 0.0125f;
					
					// The factor is computed from the squared distance against maxDist 0.75. It
					// then scales a step of at most maxMove 0.0125 along the direction away from
					// the character.
					float dirFac = BasicFunctions.ConvertRange(posDif.sqrMagnitude, 0f, maxDist, maxDist, 0f);
					
					Vector3 dir = bodyPosCur;
					
					dir.x -= otherPlayerTransform.position.x;
					dir.y -= otherPlayerTransform.position.y;
					dir.z -= otherPlayerTransform.position.z;
					
					Vector3 dirNorm = dir.normalized;
					dirNorm.x *= dirFac * maxMove;
					dirNorm.y *= dirFac * maxMove;
					dirNorm.z *= dirFac * maxMove;
					
					bodyPosAdd.x += dirNorm.x;
					bodyPosAdd.y += dirNorm.y;
					bodyPosAdd.z += dirNorm.z;
					
				}
			}
			
			
			
			bodyPosCur += bodyPosAdd;
			bodyTransform.position = bodyPosCur;
			
			Vector3 dirBody = rootTransform.position;
			Vector3 dirNormBody = (bodyPosCur - dirBody).normalized;
			
			// The body's up axis points from the root to the body, so springing off-centre tilts
			// it while it keeps facing the root's forward.
			Quaternion rotNewBody = Quaternion.LookRotation(rootTransform.forward, dirNormBody);
			
			bodyTransform.rotation = rotNewBody;
			
			// head
			headPosTarget = bodyPosCur;
			headPosTarget += bodyTransform.up * 0.5f;
			
			headPosAdd = BasicFunctions.SpringVector(headPosAdd, headPosCur, headPosTarget, 0.01f, 0.1f, 0.5f, 0.925f);
			
			headPosCur = headPosCur + headPosAdd;
			
			headTransform.position = headPosTarget;
			
			Vector3 dirHead = bodyPosCur;
			Vector3 dirNormHead = (headPosCur - dirHead).normalized;
			
			Quaternion rotNewHead = Quaternion.LookRotation(rootTransform.forward, dirNormHead);
			
			headTransform.rotation = Quaternion.Lerp(headTransform.rotation, rotNewHead, 5f * Time.deltaTime);

		}
		
		if(freeze){
			// Freeze(3) increments the counter on three frozen Updates and calls UnFreeze on the
			// fourth, with motion resuming the frame after. Freeze(0) unfreezes on the first
			// frozen Update.
			if(freezeCounter < freezeDur)
				freezeCounter++;
			else
				UnFreeze();
		}
	}
	
	public void Freeze(int _duration){
		freezeCounter = 0;
		freezeDur = _duration;
		freeze = true;
	}
	
	public void UnFreeze(){
		freeze = false;
	}
	
	public void ApplyExternalVelocity(Vector3 _dir, float _fac){
		externalVelocityTarget += _dir * _fac;
	}
	
}
