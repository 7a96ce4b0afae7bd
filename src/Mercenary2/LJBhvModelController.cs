using UnityEngine;

namespace Cymevel.Mercenary2
{
    /// <summary>
    /// Lets the player turn a shown model by dragging on the object this sits on (the interface
    /// kit sends it OnPress and OnDrag). ControlChangeEvent tells when a drag starts (true) and
    /// ends (false).
    /// </summary>
    public class LJBhvModelController : MonoBehaviour
    {
        public delegate void OnControlStateChange(bool isControl);

        public event OnControlStateChange ControlChangeEvent;

        /// <summary>
        /// Degrees the model turns per pixel dragged.
        /// </summary>
        public float RotateSpeed = 0.5f;

        private Transform controlObject;

        public void SetControlObject(Transform target)
        {
            controlObject = target;
        }

        private void OnPress(bool isPressed)
        {
            if (ControlChangeEvent != null)
            {
                ControlChangeEvent(isPressed);
            }
        }

        private void OnDrag(Vector2 delta)
        {
            if (controlObject == null)
            {
                return;
            }
            controlObject.Rotate(0f, -delta.x * RotateSpeed, 0f);
        }
    }
}
