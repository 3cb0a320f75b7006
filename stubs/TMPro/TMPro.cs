// Stand-in for TextMesh Pro (TMPro): text components that keep their text, colour and visible
// character count (nothing is drawn), the input validator base class, and the VertexJitter text
// effect from TMPro.Examples with the field the game sets.
using UnityEngine;

namespace TMPro
{
    /// <summary>Base of TextMesh Pro's text components: keeps what is set.</summary>
    public class TMP_Text : MonoBehaviour
    {
        // Serialized, as in TextMesh Pro, so Instantiate copies them.
        [SerializeField] protected string m_text = "";
        [SerializeField] protected Color m_fontColor = Color.white;
        [SerializeField] protected int m_maxVisibleCharacters = 99999;

        public virtual string text
        {
            get => m_text;
            set => m_text = value;
        }

        public virtual Color color
        {
            get => m_fontColor;
            set => m_fontColor = value;
        }

        /// <summary>How many characters are shown, counted from the start (99999 by default).</summary>
        public int maxVisibleCharacters
        {
            get => m_maxVisibleCharacters;
            set => m_maxVisibleCharacters = value;
        }
    }

    /// <summary>A TextMesh Pro text placed in the 3D world.</summary>
    public class TextMeshPro : TMP_Text
    {
    }

    /// <summary>Base of input-field validators: returns the accepted character, or (char)0 to reject it.</summary>
    public abstract class TMP_InputValidator
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}

namespace TMPro.Examples
{
    /// <summary>Text effect that jitters characters; CurveScale sets how far they move. Nothing is drawn.</summary>
    public class VertexJitter : MonoBehaviour
    {
        public float CurveScale = 1f;
    }
}
