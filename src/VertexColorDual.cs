using UnityEngine;
using TMPro;

/// <summary>
/// Colours the TextMeshPro beside it by menu state. UpdateColours picks the colour for a state and
/// remembers the state in curColType; SetVertexColours applies the picked colour to the text, so
/// the highlighted row of a menu can be read back from either.
/// </summary>
public class VertexColorDual : MonoBehaviour
{
    public enum ColType
    {
        Selected,
        Unselected,
        Disabled
    }

    [Header("colours")]
    public Color colSelected = Color.white;
    public Color colUnselected = new Color(0.5f, 0.5f, 0.5f, 1f);
    public Color colDisabled = new Color(0.25f, 0.25f, 0.25f, 1f);

    [HideInInspector]
    public ColType curColType = ColType.Unselected;
    [HideInInspector]
    public Color curCol = new Color(0.5f, 0.5f, 0.5f, 1f);

    /// <summary>
    /// Picks the colour for the given state and remembers the state; SetVertexColours applies it.
    /// </summary>
    public void UpdateColours(ColType type)
    {
        curColType = type;
        switch (type)
        {
            case ColType.Selected:
                curCol = colSelected;
                break;
            case ColType.Disabled:
                curCol = colDisabled;
                break;
            default:
                curCol = colUnselected;
                break;
        }
    }

    /// <summary>
    /// Applies the picked colour to the TextMeshPro on this object; without one nothing changes.
    /// </summary>
    public void SetVertexColours()
    {
        TextMeshPro textCur = GetComponent<TextMeshPro>();
        if (textCur != null)
        {
            textCur.color = curCol;
        }
    }
}
