/*
 * Attaches to a game object but does nothing, since both Start and Update are empty.
 */
using UnityEngine;

public class Pushable : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
