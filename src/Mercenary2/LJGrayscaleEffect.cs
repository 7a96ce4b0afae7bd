using UnityEngine;

namespace Cymevel.Mercenary2
{
    /// <summary>
    /// Put on a camera, it draws the picture in grey (a lost battle); removing the component
    /// brings the colours back. Amount is how grey, 0 to 1.
    /// </summary>
    public class LJGrayscaleEffect : MonoBehaviour
    {
        public float Amount = 1f;
    }
}
