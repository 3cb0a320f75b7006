using UnityEngine;

/// <summary>
/// Acts only as a tag component; it has no behaviour of its own.
/// </summary>
public class Targetable : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
