using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sword trail on a weapon's content/rotatePart/trail object. While Emit is set it records this
/// object's position each frame and keeps the most recent ones; with Emit off the oldest point
/// fades out each frame. Nothing is drawn. Clear drops every recorded point.
/// </summary>
public class MeleeWeaponTrail : MonoBehaviour
{
    public bool Emit;

    [HideInInspector]
    public CharacterMotor myCharacterMotor;

    // The trail is short: a swing shows at most this many recent positions.
    const int maxPoints = 16;

    readonly List<Vector3> points = new List<Vector3>();

    void LateUpdate()
    {
        if (Emit)
        {
            points.Add(transform.position);
            if (points.Count > maxPoints)
            {
                points.RemoveAt(0);
            }
        }
        else if (points.Count > 0)
        {
            points.RemoveAt(0);
        }
    }

    /// <summary>
    /// Drops every recorded point, so a swapped sword does not trail from its old position.
    /// </summary>
    public void Clear()
    {
        points.Clear();
    }
}
