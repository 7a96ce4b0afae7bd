using UnityEngine;

namespace Cymevel.Mercenary2
{
    /// <summary>
    /// Keeps an interface object over a point of the 3D scene: each frame the target's place as
    /// gameCamera sees it is turned into the same place on uiCamera's screen.
    /// </summary>
    public class LJUIFollowTarget : MonoBehaviour
    {
        public Transform target;
        public Camera gameCamera;
        public Camera uiCamera;

        private void LateUpdate()
        {
            if (target == null || gameCamera == null || uiCamera == null)
            {
                return;
            }
            Vector3 viewport = gameCamera.WorldToViewportPoint(target.position);
            Vector3 position = uiCamera.ViewportToWorldPoint(viewport);
            position.z = transform.position.z;
            transform.position = position;
        }
    }
}
