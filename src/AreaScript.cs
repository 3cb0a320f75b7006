/*
 * Unity component that only stores one area's settings: special-role flags, distance limits, a
 * spawn transform per side and neighbouring areas per side.
 */
using UnityEngine;

public class AreaScript : MonoBehaviour
{
    [HideInInspector]
    public int myIndex;

    [Header("special settings")]
    public bool isStartingArea;
    public bool isWayHomeArea;
    public bool limitNorth;

    [Header("dimensions")]
    public float maxDstLeft;
    public float maxDstRight;
    public float maxDstFront;
    public float maxDstBack;
    public float camFollowDstMax;

    [Header("spawn positions")]
    public Transform spawnTransformLeft;
    public Transform spawnTransformRight;
    public Transform spawnTransformFront;
    public Transform spawnTransformBack;

    [Header("areas")]
    public AreaScript areaLeft;
    public AreaScript areaRight;
    public AreaScript areaFront;
    public AreaScript areaBack;
}
