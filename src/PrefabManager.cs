using UnityEngine;

/// <summary>
/// Holds the prefab templates the game spawns at run time and spawns copies of them. The scene
/// fills the template arrays; the last PrefabManager to wake becomes the shared instance.
/// </summary>
public class PrefabManager : MonoBehaviour
{
    public static PrefabManager instance;

    [Header("characters")]
    public GameObject[] bodyPrefabs;
    public GameObject[] headPrefabs;
    public GameObject[] playerBodyPrefabs;
    public GameObject[] playerHeadPrefabs;
    public GameObject[] brotherBodyPrefabs;
    public GameObject[] brotherHeadPrefabs;
    public GameObject[] weakGenericEnemyPrefabs;

    [Header("weapons")]
    public GameObject[] swordPrefabs;
    public GameObject[] weaponPartPrefabs;

    [Header("markers")]
    public GameObject[] damageMarkerPrefabs;
    public GameObject[] statusMarkerPrefabs;
    public GameObject[] targetMarkerPrefabs;
    public GameObject[] weaponMarkerPrefabs;
    public GameObject[] weaponBreakMarkerPrefabs;

    [Header("pickups")]
    public GameObject[] leafCurrencyPrefabs;
    public GameObject[] ginsengPrefabs;
    public GameObject[] smallTeaCupPrefabs;

    [Header("effects")]
    public GameObject[] impactParticlesPrefabs;
    public GameObject[] whiteOrbPrefabs;
    public GameObject[] stepParticlesPrefabs;
    public GameObject[] rainDropPrefabs;
    public GameObject[] raindropParticlesPrefabs;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Instantiates the template at the given position and rotation with a local scale of one
    /// times scale, and returns the copy.
    /// </summary>
    public GameObject SpawnPrefabAsGameObject(GameObject prefab, Vector3 position, Quaternion rotation, float scale)
    {
        GameObject copy = Instantiate(prefab, position, rotation);
        copy.transform.localScale = Vector3.one * scale;
        return copy;
    }

    /// <summary>
    /// Same as SpawnPrefabAsGameObject, for callers that do not need the copy.
    /// </summary>
    public void SpawnPrefab(GameObject prefab, Vector3 position, Quaternion rotation, float scale)
    {
        SpawnPrefabAsGameObject(prefab, position, rotation, scale);
    }
}
