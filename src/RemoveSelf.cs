using UnityEngine;

public class RemoveSelf : MonoBehaviour
{
	[HideInInspector]
	public GameObject myGameObject;

	public float lifeTime;

	// Start is called before the first frame update
	void Start()
	{
		myGameObject = gameObject;
		if (myGameObject != null)
		{
			// lifeTime is in seconds. A value of 0 destroys the object at the end of this frame.
			Destroy(myGameObject, lifeTime);
		}
	}
}
