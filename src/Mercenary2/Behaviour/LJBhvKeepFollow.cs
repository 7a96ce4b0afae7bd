using UnityEngine;

namespace Cymevel.Mercenary2.Behaviour
{
    /// <summary>
    /// The battle camera: keeps its object looking at a target point from a distance and height
    /// behind it, turned by the camera angle around the point. The target is set at once
    /// (InitTarget), followed with a spring (SpringLerp) or eased toward along a curve (CurveLerp).
    /// </summary>
    public class LJBhvKeepFollow : MonoBehaviour
    {
        public enum ControlAction
        {
            InitTarget,
            SpringLerp,
            CurveLerp
        }

        /// <summary>
        /// Whether hits may shake the battle camera.
        /// </summary>
        public static bool IsEnableBattleCameraShake = true;

        /// <summary>
        /// Whether the player may turn the camera around the battle by dragging.
        /// </summary>
        public static bool IsCanFreeRotateCamera = false;

        public float DefaultDistance = 12f;
        public float DefaultHeight = 8f;
        public float DefaultAngle = 0f;
        public float SpringSpeed = 4f;
        public float CurveTime = 1f;

        private float distance;
        private float height;
        private float angle;
        private float distanceMin;
        private float distanceMax;
        private float heightMin;
        private float heightMax;

        private ControlAction action = ControlAction.InitTarget;
        private Vector3 targetPosition;
        private Quaternion targetRotation = Quaternion.identity;
        private Vector3 curPosition;
        private Quaternion curRotation = Quaternion.identity;
        private Vector3 curveStartPosition;
        private Quaternion curveStartRotation;
        private float curveTime;
        private bool hasTarget;

        private void Awake()
        {
            SetCameraDefaultParam();
        }

        /// <summary>
        /// Back to the default distance, height, angle and limits.
        /// </summary>
        public void SetCameraDefaultParam()
        {
            distance = DefaultDistance;
            height = DefaultHeight;
            angle = DefaultAngle;
            distanceMin = distanceMax = 0f;
            heightMin = heightMax = 0f;
        }

        /// <summary>
        /// Limits for the distance and height (0 and 0: no limit).
        /// </summary>
        public void SetCameraParam(float disMin, float disMax, float heightMin, float heightMax)
        {
            distanceMin = disMin;
            distanceMax = disMax;
            SetCameraParamHeight(heightMin, heightMax);
        }

        public void SetCameraParamHeight(float heightMin, float heightMax)
        {
            this.heightMin = heightMin;
            this.heightMax = heightMax;
        }

        public void SetCameraDistance(float distance)
        {
            this.distance = Limit(distance, distanceMin, distanceMax);
        }

        public void SetCameraHeight(float height)
        {
            this.height = Limit(height, heightMin, heightMax);
        }

        public void SetCameraAngle(float angle)
        {
            this.angle = angle;
        }

        private static float Limit(float value, float min, float max)
        {
            if (max > min)
            {
                return Mathf.Clamp(value, min, max);
            }
            return value;
        }

        /// <summary>
        /// Sets the point and facing the camera keeps to, and how it gets there.
        /// </summary>
        public void SetTargetControl(ControlAction action, Vector3 position, Quaternion rotation)
        {
            this.action = action;
            targetPosition = position;
            targetRotation = rotation;
            if (action == ControlAction.InitTarget || !hasTarget)
            {
                curPosition = position;
                curRotation = rotation;
                hasTarget = true;
                Place();
            }
            else if (action == ControlAction.CurveLerp)
            {
                curveStartPosition = curPosition;
                curveStartRotation = curRotation;
                curveTime = 0f;
            }
        }

        /// <summary>
        /// Starts from where the camera object stands now: its target becomes the point it looks at
        /// at its current distance.
        /// </summary>
        public void InitAction()
        {
            Vector3 position = transform.TransformPoint(Vector3.forward * distance);
            SetTargetControl(ControlAction.InitTarget, position, Quaternion.Euler(0f, transform.rotation.eulerAngles.y, 0f));
            enabled = true;
        }

        /// <summary>
        /// A boss appears: the camera is eased from where it looks now to the battle view.
        /// </summary>
        public void InitForPveBoss(Vector3 position, Quaternion rotation)
        {
            StartFrom(position, rotation);
        }

        /// <summary>
        /// An arena battle: the camera is taken over from the scene's own camera animation at the
        /// point it looks at.
        /// </summary>
        public void InitForArena(Vector3 position, Quaternion rotation)
        {
            StartFrom(position, rotation);
        }

        private void StartFrom(Vector3 position, Quaternion rotation)
        {
            enabled = true;
            hasTarget = false;
            SetTargetControl(ControlAction.InitTarget, position, Quaternion.Euler(0f, rotation.eulerAngles.y, 0f));
        }

        private void LateUpdate()
        {
            if (!hasTarget)
            {
                return;
            }
            if (action == ControlAction.SpringLerp)
            {
                float t = Mathf.Clamp01(SpringSpeed * Time.deltaTime);
                curPosition = Vector3.Lerp(curPosition, targetPosition, t);
                curRotation = Quaternion.Slerp(curRotation, targetRotation, t);
            }
            else if (action == ControlAction.CurveLerp)
            {
                curveTime += Time.deltaTime;
                float t = CurveTime > 0f ? Mathf.Clamp01(curveTime / CurveTime) : 1f;
                // Ease in and out.
                t = t * t * (3f - 2f * t);
                curPosition = Vector3.Lerp(curveStartPosition, targetPosition, t);
                curRotation = Quaternion.Slerp(curveStartRotation, targetRotation, t);
            }
            else
            {
                curPosition = targetPosition;
                curRotation = targetRotation;
            }
            Place();
        }

        /// <summary>
        /// Puts the camera behind the current point by distance, up by height, turned by angle,
        /// looking at the point.
        /// </summary>
        private void Place()
        {
            Quaternion view = curRotation * Quaternion.Euler(0f, angle, 0f);
            Vector3 back = view * Vector3.back;
            transform.position = curPosition + back * distance + Vector3.up * height;
            transform.LookAt(curPosition);
        }
    }
}
