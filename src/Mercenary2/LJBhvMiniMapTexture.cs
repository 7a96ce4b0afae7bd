using UnityEngine;

namespace Cymevel.Mercenary2
{
    /// <summary>
    /// The maze's mini map: a camera high above the team that looks down at it and draws into the
    /// map texture of the walk panel. Dragging the map slides the camera away from the team until
    /// the drag ends; the big map shows more ground than the small one.
    /// </summary>
    public class LJBhvMiniMapTexture : MonoBehaviour
    {
        public static LJBhvMiniMapTexture Instance { get; private set; }

        public float Height = 40f;
        public float SmallSize = 12f;
        public float BigSize = 24f;
        public float SlideSpeed = 0.5f;
        public int TextureSize = 256;

        private Transform lookTarget;
        private UITexture showTexture;
        private Vector3 slideOffset = Vector3.zero;
        private bool sliding;

        public Camera MapCamera { get; private set; }

        private void Awake()
        {
            Instance = this;
            MapCamera = GetComponent<Camera>();
            SetCameraParam(false);
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void SetLookTarget(Transform target)
        {
            lookTarget = target;
            slideOffset = Vector3.zero;
        }

        /// <summary>
        /// The texture the map is shown in.
        /// </summary>
        public void SetShowTexture(UITexture texture)
        {
            showTexture = texture;
            if (MapCamera != null && showTexture != null)
            {
                RenderTexture target = new RenderTexture(TextureSize, TextureSize, 16, RenderTextureFormat.ARGB32);
                MapCamera.targetTexture = target;
                showTexture.mainTexture = target;
            }
        }

        /// <summary>
        /// Big (true) or small map: how much ground the camera takes in.
        /// </summary>
        public void SetCameraParam(bool isBig)
        {
            if (MapCamera != null)
            {
                MapCamera.orthographic = true;
                MapCamera.orthographicSize = isBig ? BigSize : SmallSize;
            }
        }

        /// <summary>
        /// While sliding the camera keeps its offset from the team; when a slide ends it goes back
        /// over the team.
        /// </summary>
        public void SetCameraSlide(bool slide)
        {
            sliding = slide;
            if (!slide)
            {
                slideOffset = Vector3.zero;
            }
        }

        public void SetCameraSlideValue(float x, float y)
        {
            if (!sliding)
            {
                return;
            }
            slideOffset -= new Vector3(x, 0f, y) * SlideSpeed;
        }

        private void LateUpdate()
        {
            if (lookTarget == null)
            {
                return;
            }
            Vector3 center = lookTarget.position + slideOffset;
            transform.position = new Vector3(center.x, center.y + Height, center.z);
            transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        }
    }
}
