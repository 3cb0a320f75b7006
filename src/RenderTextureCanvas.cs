using UnityEngine;

/// <summary>
/// A canvas that is painted into a render texture. Nothing is drawn here; Clear wipes the canvas,
/// which has nothing to keep.
/// </summary>
public class RenderTextureCanvas : MonoBehaviour
{
    /// <summary>
    /// Wipes what has been painted.
    /// </summary>
    public void Clear()
    {
    }
}
