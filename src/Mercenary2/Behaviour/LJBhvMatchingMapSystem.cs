using UnityEngine;

namespace Cymevel.Mercenary2.Behaviour
{
    /// <summary>
    /// Lays the world maps side by side: map n sits AdjustWidth * (n - 1) along x, and the map
    /// camera moves to that x. The behaviour lives on its own object, made on first use.
    /// </summary>
    public class LJBhvMatchingMapSystem : MonoBehaviour
    {
        private static LJBhvMatchingMapSystem _instance;

        /// <summary>
        /// The distance between the origins of two neighbouring maps.
        /// </summary>
        public float AdjustWidth = 20f;

        public static LJBhvMatchingMapSystem Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject("MatchingMapSystem").AddComponent<LJBhvMatchingMapSystem>();
                }
                return _instance;
            }
        }

        private void Awake()
        {
            _instance = this;
        }

        private void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }
    }
}
