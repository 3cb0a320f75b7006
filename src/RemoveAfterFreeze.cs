using UnityEngine;

/// <summary>
/// Removes the object once its spawner unfreezes. The character is checked before the dummy. With
/// neither set, it stays.
/// </summary>
public class RemoveAfterFreeze : MonoBehaviour
{

	[HideInInspector]
	public GameObject myGameObject;

	[HideInInspector]
	public CharacterMotor spawnedByCharacter;
	[HideInInspector]
	public DummyScript spawnedByDummy;

	// Start is called before the first frame update
	void Start()
    {
		myGameObject = gameObject;
    }

    // Update is called once per frame
    void Update()
    {

        if (spawnedByCharacter != null)
        {
            if (!spawnedByCharacter.freeze)
            {
				Destroy(myGameObject);
            }
        }
        else if (spawnedByDummy != null)
        {
            if (!spawnedByDummy.freeze)
            {
				Destroy(myGameObject);
            }
        }

	}
}
