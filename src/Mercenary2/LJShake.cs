using UnityEngine;

namespace Cymevel.Mercenary2
{
    /// <summary>
    /// Shakes the object it sits on (a camera): Shake moves it around its place by up to
    /// intensity/100 units, to a new random offset every interval seconds, for duration seconds.
    /// </summary>
    public class LJShake : MonoBehaviour
    {
        public enum LJShakeMode
        {
            NORMAL,
            DECREASE
        }

        private float intensity;
        private float duration;
        private float interval;
        private LJShakeMode mode;
        private float elapsed;
        private float nextOffsetTime;
        private Vector3 offset = Vector3.zero;
        private bool shaking;

        public void Shake(float intensity, float duration, float interval, LJShakeMode mode)
        {
            this.intensity = intensity;
            this.duration = duration;
            this.interval = interval;
            this.mode = mode;
            elapsed = 0f;
            nextOffsetTime = 0f;
            shaking = true;
        }

        /// <summary>
        /// The offset the shake has moved the object by this frame.
        /// </summary>
        public Vector3 GetCameraShakeOffset()
        {
            return offset;
        }

        private void LateUpdate()
        {
            if (!shaking)
            {
                return;
            }
            transform.localPosition = transform.localPosition - offset;
            elapsed += Time.deltaTime;
            if (elapsed >= duration)
            {
                offset = Vector3.zero;
                shaking = false;
                return;
            }
            if (elapsed >= nextOffsetTime)
            {
                nextOffsetTime = elapsed + interval;
                float power = intensity / 100f;
                if (mode == LJShakeMode.DECREASE)
                {
                    power *= 1f - elapsed / duration;
                }
                offset = new Vector3(Random.Range(-power, power), Random.Range(-power, power), 0f);
            }
            transform.localPosition = transform.localPosition + offset;
        }

        private void OnDisable()
        {
            if (shaking)
            {
                transform.localPosition = transform.localPosition - offset;
                offset = Vector3.zero;
                shaking = false;
            }
        }
    }
}
