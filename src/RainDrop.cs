/*
 * Animates one rain drop as it falls from a fixed height, splashes, then flattens out and destroys
 * itself. Start records the spawn position with its height forced to 20, the scale, and a random
 * gravity factor, pitch and volume for this drop. Update runs the fall only while the drop's
 * content is visible, which needs the player to be in the same area, and it pauses while a menu or
 * popup is open. When the smoothed height reaches 0.5 or below, Land spawns effects, pushes nearby
 * characters and plays a sound. After that, Update squashes the scale until Clear destroys the
 * object.
 */
using UnityEngine;

public class RainDrop : MonoBehaviour
{
	[HideInInspector]
	public Transform myTransform;
	[HideInInspector]
	public GameObject myGameObject;

	[Header("audioSource")]
	public AudioSource myAudioSource;

	public GameObject myAudioSourceObject;
	public Transform myAudioSourceTransform;

	[HideInInspector]
	public Transform myContentTransform;
	[HideInInspector]
	public GameObject myContentObject;

	[HideInInspector]
	public Vector3 posOriginal, posTarget, posCur;

	/// <summary>
	/// grav is the fall step taken off posTarget.y each frame. It grows by a fixed amount per
	/// frame, so fall speed follows the frame count and not elapsed time.
	/// </summary>
	float grav;
	/// <summary>
	/// Each drop gets its own factor between 0.95 and 1.05, so drops spawned together do not fall
	/// in lockstep.
	/// </summary>
	float gravFac;

	/// <summary>
	/// landed is set once, in Land, and switches Update from falling to squashing, which also keeps
	/// Land from running a second time.
	/// </summary>
	[HideInInspector]
	public bool landed;

	[HideInInspector]
	public Vector3 sclOriginal, sclTarget, sclCur;



	[Header("shadow")]
	public Transform myShadowTransform;
	[HideInInspector]
	public MeshRenderer myShadowMeshRenderer;

	[HideInInspector]
	public Vector3 shadowScaleTarget, shadowScaleCur;

	[Header("area")]
	public AreaScript myAreaScript;

	void Start()
    {
		myTransform = gameObject.transform;
		myGameObject = gameObject;

		myContentTransform = myTransform.Find("content");
		myContentObject = myContentTransform.gameObject;

		posOriginal = myTransform.position;
		// The height is always reset to 20, so every drop falls the same distance wherever its
		// spawner sits.
		posOriginal.y = 20;

		posTarget = posOriginal;
		posCur = posTarget;

		// The shadow starts at zero size and grows toward full size while the drop falls.
		shadowScaleTarget = Vector3.zero;
		shadowScaleCur = Vector3.zero;

		myShadowMeshRenderer = myShadowTransform.GetComponent<MeshRenderer>();

		sclOriginal = myTransform.localScale;
		sclTarget = sclOriginal;
		sclCur = sclTarget;

		grav = 0;
		gravFac = Random.Range(0.95f, 1.05f);

		if (myAudioSource != null)
		{
			myAudioSource.pitch = Random.Range(0.5f, 0.8f);
			myAudioSource.volume = Random.Range(0.0125f, 0.05f);
		}

		landed = false;
	}

	void Update()
    {

		if (myContentObject != null)
		{
			bool vis = false;
			// The content, and with it the whole fall, runs only while the player is in the area
			// this drop was given by its spawner.
			if (GameManager.instance.curPlayerArea == myAreaScript)
			{
				vis = true;
			}
			myContentObject.SetActive(vis);
		}

		if (!GameManager.instance.inMenu && !GameManager.instance.inPopup && myContentObject.activeSelf)
        {
			grav += 0.00225f;

			if (!landed)
            {
				if (posCur.y > 0.5f)
				{
					posTarget.y -= (grav * gravFac);
				}
                else
                {
					// Land runs on the first frame the smoothed height is 0.5 or below.
					Land();
				}

			}
            else
            {
				sclTarget = sclOriginal;
				sclTarget.y = 0;
				// Applying 1.375 twice widens x and z by 1.890625, so an original scale of 1 gives
				// a flat target of (1.890625, 0, 1.890625).
				sclTarget *= 1.375f;
				sclTarget *= 1.375f;
				sclCur = Vector3.Lerp(sclCur, sclTarget, 5f * Time.deltaTime);
				// The lerp only approaches y = 0 and never reaches it, so this 0.0125 threshold is
				// what ends the squash and removes the drop.
				if (sclCur.y <= 0.0125f)
                {
					Clear();
                }
			}

			float lerpFac = 40f;
			// A factor of 40 times deltaTime closes about two thirds of the remaining gap per
			// frame at 60 fps.
			posCur = Vector3.Lerp(posCur, posTarget, lerpFac * Time.deltaTime);
			myTransform.position = posCur;
			myTransform.localScale = sclCur;

			//shadow
			shadowScaleTarget = Vector3.one * 1;
			float shadowFac = 2.5f;
			shadowScaleCur = Vector3.Lerp(shadowScaleCur, shadowScaleTarget, shadowFac * Time.deltaTime);
			Vector3 shadowPos = posCur;
			// The shadow stays at a fixed height just above the ground and follows the drop only
			// in x and z.
			shadowPos.y = 0.50675f;
			myShadowTransform.position = shadowPos;
			myShadowTransform.localScale = shadowScaleCur;


		}
	}

	public void Land()
    {
		// Three effects spawn at the impact point, raised by 0.5 or 0.25.
		PrefabManager.instance.SpawnPrefab(PrefabManager.instance.raindropParticlesPrefabs[0], posCur + (Vector3.up * 0.5f), Quaternion.Euler(-90,0,0), 0.1f);
		PrefabManager.instance.SpawnPrefab(PrefabManager.instance.impactParticlesPrefabs[4], posCur + (Vector3.up * 0.25f), Quaternion.Euler(-90, 0, 0), 0.25f);
		PrefabManager.instance.SpawnPrefab(PrefabManager.instance.whiteOrbPrefabs[0], posCur + (Vector3.up * 0.25f), Quaternion.identity, 1);

		if (GameManager.instance != null && GameManager.instance.characters != null && GameManager.instance.characters.Count > 0)
        {
            for (int i = 0; i < GameManager.instance.characters.Count; i++)
            {
				CharacterMotor curChara = GameManager.instance.characters[i];
				if (curChara != null && curChara.isActive && !curChara.dead)
                {
					float maxDist = 1;
					Vector3 pos = posCur;
					Vector3 posChara = curChara.inputJointMotors[0].myTransform.position;
					// Copying the drop's height onto the character's position makes the 1-unit
					// reach a purely horizontal distance check.
					posChara.y = pos.y;

					if (Vector3.Distance(pos, posChara) <= maxDist)
                    {
						// Characters are pushed straight away from the impact. A character exactly
						// at that point gets a zero direction, because normalizing a zero vector
						// yields zero.
						Vector3 dir = (posChara - pos).normalized;

						float strg = 4;
						curChara.ApplyExternalForce(dir, strg);
						curChara.myHittableScript.Hit(myTransform, 2, true, null, false, true);
                    }

                }
            }

        }

		landed = true;

		if (myShadowMeshRenderer != null)
		{
			myShadowMeshRenderer.enabled = false;
		}

		// The landing sound plays on the drop's own audio source, and that audio object is then
		// scheduled for destruction one second later.
		if (myAudioSourceTransform != null)
        {
			myAudioSource.Stop();
			AudioManager.instance.PlaySound(myAudioSource, AudioManager.instance.rainDropLand0[0], 0.5f, 0.8f, 0.9f, 0.925f, 0);
			Destroy(myAudioSourceObject, 1);
		}

	}

	public void Clear()
    {

        // Update calls this once the squash finishes. Destroying the drop's object also removes
        // the content child found in Start.
        if (myGameObject != null)
        {
			Destroy(myGameObject);
        }
    }

}
