using UnityEngine;

namespace Cymevel.Mercenary2.Behaviour
{
    /// <summary>
    /// Marks the ground shadow child of a character model, so a screen that shows the model on
    /// its own can find the shadow and hide it.
    /// </summary>
    public class LJBhvShadow : MonoBehaviour
    {
    }
}
