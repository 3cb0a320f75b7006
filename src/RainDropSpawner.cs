/*
 * Spawns rain drops at random points in a square around this object on a frame count, pausing
 * while a menu or popup is open. Each drop is tagged with this spawner's area, so it only shows
 * while the player is there.
 */
using UnityEngine;

public class RainDropSpawner : MonoBehaviour
{
	[HideInInspector]
	public Transform myTransform;

    [Header("settings")]
    public float spawnRadius;
    public int spawnRateMin, spawnRateMax;
    int spawnRate, spawnCounter;

	[Header("area")]
	public AreaScript myAreaScript;

	void Start()
    {
		myTransform = gameObject.transform;
		// Both bounds are ints, so the int overload of Random.Range is used and spawnRateMax is
		// exclusive: min 2 and max 5 give a rate of 2 to 4.
		spawnRate = Mathf.RoundToInt(Random.Range(spawnRateMin, spawnRateMax));
		spawnCounter = 0;
	}

	void Update()
    {
		if (!GameManager.instance.inMenu && !GameManager.instance.inPopup)
        {

            // The counter climbs from 0 to spawnRate and spawns on the following frame, so one
            // drop appears every spawnRate + 1 frames.
            if (spawnCounter < spawnRate)
            {
				spawnCounter += 1;
            }
            else
            {
				spawnCounter = 0;
				spawnRate = Mathf.RoundToInt(Random.Range(spawnRateMin, spawnRateMax));

				//spawn drop
				Vector3 pos = myTransform.position;
				pos.x += Random.Range(-spawnRadius, spawnRadius);
				pos.z += Random.Range(-spawnRadius, spawnRadius);

				RainDrop curRaindrop = PrefabManager.instance.SpawnPrefabAsGameObject(PrefabManager.instance.rainDropPrefabs[0], pos, Quaternion.identity, 0.5f).GetComponent<RainDrop>();

                if (curRaindrop != null)
                {
					curRaindrop.myAreaScript = myAreaScript;
                }

			}

		}

	}
}
