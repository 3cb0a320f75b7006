using UnityEngine;

/// <summary>
/// Text effect that waves the characters of the TextMeshPro beside it. Menus only look it up; no
/// member is used, and nothing is drawn.
/// </summary>
public class VertexWaveExtended : MonoBehaviour
{
}
