using UnityEngine;

/// <summary>
/// Small maths and helper functions shared by the game's scripts: random clip picking, remapping,
/// distances, and the per-frame spring that drives antennae, tongues and dummies.
/// </summary>
public static class BasicFunctions
{
    /// <summary>
    /// A random entry of the array, or null for a null or empty array (PlaySound skips a null clip).
    /// </summary>
    public static AudioClip PickRandomAudioClipFromArray(AudioClip[] clips)
    {
        if (clips == null || clips.Length == 0)
        {
            return null;
        }
        return clips[Random.Range(0, clips.Length)];
    }

    /// <summary>
    /// The point the given distance from a toward b. When a and b are the same point, a is returned.
    /// </summary>
    public static Vector3 LerpByDistance(Vector3 a, Vector3 b, float distance)
    {
        return a + (b - a).normalized * distance;
    }

    /// <summary>
    /// Local position zero, local rotation identity and local scale one.
    /// </summary>
    public static void ResetTransform(Transform t)
    {
        if (t == null)
        {
            return;
        }
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
    }

    /// <summary>
    /// True when a and b are at most tolerance apart.
    /// </summary>
    public static bool IsApproximately(float a, float b, float tolerance)
    {
        return Mathf.Abs(a - b) <= tolerance;
    }

    /// <summary>
    /// Maps value linearly from oldMin..oldMax onto newMin..newMax and clamps the result to the new
    /// range, whichever way round it runs (newMin may be above newMax). An empty old range gives
    /// newMin for a value at or below it and newMax above it.
    /// </summary>
    public static float ConvertRange(float value, float oldMin, float oldMax, float newMin, float newMax)
    {
        float oldRange = oldMax - oldMin;
        if (oldRange == 0f)
        {
            return value > oldMin ? newMax : newMin;
        }

        float result = newMin + (value - oldMin) / oldRange * (newMax - newMin);

        float low = Mathf.Min(newMin, newMax);
        float high = Mathf.Max(newMin, newMax);
        return Mathf.Clamp(result, low, high);
    }

    /// <summary>
    /// True for even numbers, negative ones included.
    /// </summary>
    public static bool IsEven(int n)
    {
        return n % 2 == 0;
    }

    /// <summary>
    /// The distance from p to the segment a..b. A collapsed segment (a == b) gives the distance to a.
    /// </summary>
    public static float DistanceLineSegmentPoint(Vector3 a, Vector3 b, Vector3 p)
    {
        Vector3 ab = b - a;
        float lengthSq = ab.sqrMagnitude;
        if (lengthSq <= 0f)
        {
            return Vector3.Distance(a, p);
        }

        float t = Mathf.Clamp01(Vector3.Dot(p - a, ab) / lengthSq);
        Vector3 closest = a + ab * t;
        return Vector3.Distance(closest, p);
    }

    /// <summary>
    /// Next frame's velocity of a damped spring pulling current toward target; the caller adds the
    /// result to current every frame. The pull adds stiffness times the offset to the velocity, the
    /// sum is scaled by damping (the part of the velocity kept each frame) and then limited to
    /// maxSpeed per frame. Once both the offset and the new velocity are under restDistance, the
    /// velocity is the remaining offset, so current lands on target and stays there.
    /// For the callers' values (stiffness 0.05 to 0.5, damping 0.75 to 0.925) it overshoots, swings
    /// back a few times and settles.
    /// </summary>
    public static Vector3 SpringVector(Vector3 velocity, Vector3 current, Vector3 target, float restDistance, float stiffness, float maxSpeed, float damping)
    {
        Vector3 offset = target - current;

        Vector3 next = (velocity + offset * stiffness) * damping;

        if (maxSpeed > 0f)
        {
            next = Vector3.ClampMagnitude(next, maxSpeed);
        }

        if (offset.magnitude < restDistance && next.magnitude < restDistance)
        {
            return offset;
        }

        return next;
    }
}
