/*
 * Holds the camera at its starting position and turns it partly toward the followed character,
 * sliding it across area edges during area changes. Each physics step, posTarget is rebuilt,
 * posCur is eased toward it, and rotation is eased toward a look point built from the character's
 * first spine joint. EnterArea moves the camera to an offset start and sets areaEnterEffect.
 * FixedUpdate clears that flag once x settles back at posOriginal. During the outro, or while X is
 * held, the camera copies outroRefTransform instead.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour 
{
	
	[HideInInspector]
	public Transform myTransform;
	
	[HideInInspector]
	public Vector3 posTarget; 
	
	[HideInInspector]
	public Vector3 posCur; 
	
	[HideInInspector]
	public Vector3 posOriginal; 
	
	[Header ("follow")]
	public CharacterMotor characterFollow;
	/// <summary>
	/// Rate for easing rotation. The target is set to 5 or 0 each step, and the current value eases
	/// toward it so the turning fades in and out rather than stopping.
	/// </summary>
	private float rotLerpieTarget;
	private float rotLerpieCur;
	
	/// <summary>
	/// Leave offset grows by 0.375 per step while moveCamera is set, and stops once it passes 4.
	/// EnterArea quarters it rather than zeroing it.
	/// </summary>
	private float areaLeaveSpd;
	
	// enter area effect
	[HideInInspector]
	public bool areaEnterEffect;
	[HideInInspector]
	public bool areaEnterAllowInput;
	/// <summary>
	/// Offset start position computed by EnterArea.
	/// </summary>
	private Vector3 areaEnterPos;
	
	[Header ("outro")]
	public Transform outroRefTransform;
	
	[Header ("input ref")]
	public Transform inputRefTransform;
	
	// use this for initialization
	void Start () 
	{
		myTransform = transform;
		
		// The scene placement is the home position every target is measured from.
		posOriginal = myTransform.position;
		posTarget = posOriginal;
		posCur = posTarget;
		
		rotLerpieTarget = 5.0f;
		rotLerpieCur = rotLerpieTarget;
	}
	
	// update is called once per frame
	void FixedUpdate () 
	{
		// Holding X takes the same branch as the outro.
		if (!GameManager.instance.playerInOutro && !Input.GetKey ("x"))
		{
			if (characterFollow != null && !GameManager.instance.inMenu)
			{
				
				// Resetting each step makes the leave offset below equal to areaLeaveSpd itself,
				// not a running sum. For example, areaLeaveSpd 1.5 when leaving Right gives target
				// x = original + 1.5.
				if (!areaEnterEffect)
				{
					posTarget = posOriginal;
				}
				
				// move forward
				float camMoveSpd = 0.375f / 1.0f;
				
				// Right gives +x and any other type gives -x. Front gives +z and any other gives
				// -z. The axis not used by the entry side is zeroed, so Left gives (-1, 0) and
				// Back gives (0, -1).
				float camDirRightVal = GameManager.instance.curPlayerAreaEnterType == GameManager.AreaEnterType.Right ? 1.0f : -1.0f;
				float camDirForwardVal = GameManager.instance.curPlayerAreaEnterType == GameManager.AreaEnterType.Front ? 1.0f : -1.0f;
				
				if (GameManager.instance.curPlayerAreaEnterType == GameManager.AreaEnterType.Left || GameManager.instance.curPlayerAreaEnterType == GameManager.AreaEnterType.Right)
				{
					camDirForwardVal = 0.0f;
				}
				if (GameManager.instance.curPlayerAreaEnterType == GameManager.AreaEnterType.Front || GameManager.instance.curPlayerAreaEnterType == GameManager.AreaEnterType.Back)	
				{
					camDirRightVal = 0.0f;
				}
				
				if (GameManager.instance.goingToOtherArea)
				{
					if (!areaEnterEffect)
					{
						if (GameManager.instance.moveCamera && areaLeaveSpd <= 4.0f)
						{
							areaLeaveSpd += camMoveSpd;
						}
						posTarget.x += areaLeaveSpd * camDirRightVal;
						posTarget.z += areaLeaveSpd * camDirForwardVal;
					}
				}
				else
				{
					// Only x returns home here, so an entrance z offset stays until
					// areaEnterEffect clears. Input unlocks within 0.75, before the 0.025 settle
					// that ends the effect.
					if (GameManager.instance.inAreaTransitionCounter >= GameManager.instance.inAreaTransitionDur)
					{
						posTarget.x = posOriginal.x;
						if (BasicFunctions.IsApproximately (posCur.x, posTarget.x, 0.025f))
						{
							areaEnterEffect = false;
						}
						if (!areaEnterAllowInput && BasicFunctions.IsApproximately (posCur.x, posTarget.x, 0.75f))
						{
							areaEnterAllowInput = true;
						}
					}
				}
				
				// lerp
				float lerpSpd = 2.5f;
				// A slower glide is used during the entrance slide. Inside FixedUpdate, deltaTime
				// is the fixed step.
				if (areaEnterEffect)
				{
					lerpSpd = 1.5f;
				}
				posCur = Vector3.Lerp (posCur, posTarget, lerpSpd * Time.deltaTime);
				myTransform.position = posCur;
				
				// rotation
				Vector3 lookRotRef = posOriginal;
				
				// spineJointMotors must hold at least one entry.
				Vector3 lookPosTarget = characterFollow.spineJointMotors[0].myTransform.position;
				
				// While a dropped item is loose, aim midway between it and the spine, at the
				// spine's height.
				if (GameManager.instance.ginsengDropped && !GameManager.instance.playerGrabbedGinseng && GameManager.instance.ginsengScriptMain != null)
				{
					Vector3 lookPosTargetOld = characterFollow.spineJointMotors[0].myTransform.position;
					
					Vector3 lookPosTargetNew = GameManager.instance.ginsengScriptMain.myTransform.position;
					
					lookPosTargetNew.y = lookPosTargetOld.y;
					
					lookPosTarget = (lookPosTargetNew + lookPosTargetOld) / 2.0f;
					
					
				}
				
				// The look point's height is fixed at 2, whatever the subject's height.
				lookPosTarget.y = 2.0f;
				
				
				// Averaging with forward weighted 1.125 turns the camera only partly. A subject
				// due right gives (1, 0, 1.125)/2, about 42° of yaw. The result is then pitched
				// down 20°.
				Quaternion rotTarget = Quaternion.LookRotation ((((lookPosTarget - lookRotRef).normalized + Vector3.forward * 1.125f) / 2.0f)) * Quaternion.Euler (20.0f, 0.0f, 0.0f);
				
				rotTarget *= Quaternion.Euler (GameManager.instance.camMonologueOffXCur, 0.0f, 0.0f);
				
				rotLerpieTarget = 5.0f;
				// Past camFollowDstMax in x, the rate eases to 0 and the view freezes.
				if (GameManager.instance.inAreaTransitionCounter >= GameManager.instance.inAreaTransitionDur && Mathf.Abs (characterFollow.spineJointMotors[0].myTransform.position.x) > GameManager.instance.curPlayerArea.camFollowDstMax)
				{
					rotLerpieTarget = 0.0f;
				}
				rotLerpieCur = Mathf.Lerp (rotLerpieCur, rotLerpieTarget, 5.0f * Time.deltaTime);
				// During the entrance slide, rotation snaps instead of easing.
				if (!areaEnterEffect)
				{
					myTransform.rotation = Quaternion.Lerp (myTransform.rotation, rotTarget, rotLerpieCur * Time.deltaTime);
				} else
				{
					myTransform.rotation = rotTarget;
				}
				
				if (inputRefTransform != null)
				{
					// The reference is turned to the camera's forward, flattened to its own
					// height, so only yaw is copied.
					Vector3 inputRefPos = inputRefTransform.position;
					Vector3 inputTarget = inputRefPos + myTransform.forward;
					inputTarget.y = inputRefPos.y;
					inputRefTransform.rotation = Quaternion.LookRotation ((inputTarget - inputRefPos).normalized);	
				}
				
			}
		}
		else
		{
			if (outroRefTransform != null)
			{
				myTransform.position = outroRefTransform.position;
				myTransform.rotation = outroRefTransform.rotation;
			}
		}
	}
	
	public void EnterArea () 
	{	
		// Signs are the reverse of FixedUpdate's leave direction, so the camera starts on the far
		// side and slides back home. Entering Left uses |maxDstLeft| × 0.25 in +x. For example,
		// maxDstLeft -8 gives original x + 2.
		float camDirRightVal = GameManager.instance.curPlayerAreaEnterType == GameManager.AreaEnterType.Right ? -1.0f : 1.0f;
		float camDirForwardVal = GameManager.instance.curPlayerAreaEnterType == GameManager.AreaEnterType.Front ? -1.0f : 1.0f;	

		if (GameManager.instance.curPlayerAreaEnterType == GameManager.AreaEnterType.Right || GameManager.instance.curPlayerAreaEnterType == GameManager.AreaEnterType.Left)
		{
			camDirForwardVal = 0.0f;
		}
		if (GameManager.instance.curPlayerAreaEnterType == GameManager.AreaEnterType.Front || GameManager.instance.curPlayerAreaEnterType == GameManager.AreaEnterType.Back)	
		{
			camDirRightVal = 0.0f;
		}
		
		areaLeaveSpd *= 0.25f;
		
		areaEnterPos = posOriginal;
		
		float camDist = 0.25f;
		
		float camOffsetLeftRight = camDirRightVal > 0.0f ? Mathf.Abs (GameManager.instance.curPlayerArea.maxDstLeft * camDist) : Mathf.Abs (GameManager.instance.curPlayerArea.maxDstRight * camDist);
		
		float camOffsetFrontback = camDirForwardVal > 0.0f ? Mathf.Abs (GameManager.instance.curPlayerArea.maxDstFront * camDist) : Mathf.Abs (GameManager.instance.curPlayerArea.maxDstBack * camDist);
		
		areaEnterPos.x += camOffsetLeftRight * camDirRightVal;
		areaEnterPos.z += camOffsetFrontback * camDirForwardVal;
		
		posTarget = areaEnterPos;
		// Setting posCur too makes the camera jump to the start instead of easing there.
		posCur = areaEnterPos;
		
		areaEnterEffect = true;
		areaEnterAllowInput = false;
		
		if (GameManager.instance.playerGointToOutro)
		{
			GameManager.instance.playerInOutro = true;
		}
	}
	
	void AreaEnterAudio ()
	{
		
	}
}
