/*
 * Sways this object's local rotation around its starting rotation, using a separate sine wave on
 * each axis.
 */
using UnityEngine;

public class RotateSelf : MonoBehaviour
{
	Transform myTransform;

	Quaternion localRotOriginal;

	[Header("settings")]
	public Vector3 time;
	public Vector3 fac;

	// Start is called before the first frame update
	void Start()
    {
		myTransform = this.transform;

		if (myTransform != null)
		{
			localRotOriginal = myTransform.localRotation;
		}
		else
		{
			Destroy(this);
		}
	}

	// Update is called once per frame
	void Update()
    {

		if (myTransform != null)
		{

			float t = Time.time;
			float timeX, timeY, timeZ;

			timeX = t * time.x;
			timeY = t * time.y;
			timeZ = t * time.z;

			float facX, facY, facZ;
			facX = fac.x;
			facY = fac.y;
			facZ = fac.z;

			float rotX, rotY, rotZ;

			rotX = Mathf.Sin(timeX) * facX;
			rotY = Mathf.Sin(timeY) * facY;
			rotZ = Mathf.Sin(timeZ) * facZ;

			// Multiplying onto the stored starting rotation keeps the sway centred there instead
			// of letting it accumulate.
			myTransform.localRotation = localRotOriginal * Quaternion.Euler(rotX, rotY, rotZ);
		}

	}
}
