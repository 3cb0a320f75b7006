// Stand-in for Ibuprogames' Vintage image effects (Ibuprogames.VintageAsset): camera effects that
// keep their Strength; nothing is drawn.
using UnityEngine;

namespace Ibuprogames.VintageAsset
{
    /// <summary>Base of the vintage image effects: Strength (0 to 1) sets how much the effect shows.</summary>
    public abstract class ImageEffectBase : MonoBehaviour
    {
        [SerializeField] float strength = 1f;

        public float Strength
        {
            get => strength;
            set => strength = value;
        }
    }

    public class VintageToaster : ImageEffectBase
    {
    }

    public class VintageAden : ImageEffectBase
    {
    }

    public class VintageNashville : ImageEffectBase
    {
    }
}
