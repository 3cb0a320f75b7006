using UnityEngine;

public class ObstacleScript : MonoBehaviour
{
    // components
    [HideInInspector]
    public Transform myTransform;

    [Header("area")]
    public AreaScript myAreaScript;
    [HideInInspector]
    public BoxCollider myBoxCollider;


    // Use this for initialization
    void Start()
    {
        myTransform = transform;
        myBoxCollider = GetComponent<BoxCollider>();
    }


    // Update is called once per frame
    void Update()
    {
        bool enableBoxCollider = true;

        //determine if we are in my area
        if (myAreaScript == GameManager.instance.curPlayerArea)
        {
            //turn off collision while the player is dodging
            if (GameManager.instance.playerCharacter.inDodge)
            {
                // Dodging only matters while the player is in this obstacle's area.
                enableBoxCollider = false;
            }

            float raycastDist = 10;
            Vector3 raycastStart = myTransform.position + myTransform.up * raycastDist;
            Vector3 raycastEnd = myTransform.position + myTransform.up * -raycastDist;
            // Flattening both ends and the player point to one height makes the check a horizontal
            // distance, so the player's height does not matter.
            raycastEnd.y = raycastStart.y;

            //get the position of the object were checking agains relative to the object
            Vector3 checkPos = GameManager.instance.playerCharacter.inputJointMotors[0].myTransform.position;
            checkPos.y = raycastStart.y;

            float checkDist = BasicFunctions.DistanceLineSegmentPoint(raycastStart, raycastEnd, checkPos);

            // Within 0.425 units of the line the collider switches off, letting the player pass.
            if (Mathf.Abs(checkDist) <= .425f)
            {
                enableBoxCollider = false;
            }
        }

        myBoxCollider.enabled = enableBoxCollider;
    }
}
