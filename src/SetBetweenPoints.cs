/*
 * Each physics step moves this object to a point computed from pointA and pointB and marks it;
 * FixedUpdate uses the transform cached in Start.
 */
using UnityEngine;

public class SetBetweenPoints : MonoBehaviour
{
    [HideInInspector]
    public Transform myTransform;
    [Header("points")]
    public Transform pointA;
    public Transform pointB;

    // Start is called before the first frame update
    void Start()
    {
        myTransform = transform;
    }

    private void FixedUpdate()
    {
        var a = pointA.position;
        var b = pointB.position;
        var midPoint = BasicFunctions.LerpByDistance(a, b, Vector3.Distance(a, b) * 0.5f);
        myTransform.position = midPoint;
        // Draws a half-unit cyan line upward from that point, visible only in the Scene view.
        Debug.DrawLine(midPoint, midPoint + Vector3.up * 0.5f, Color.cyan);
    }

}
