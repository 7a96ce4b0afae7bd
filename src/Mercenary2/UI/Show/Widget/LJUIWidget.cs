/*
 * Base wrapper that pairs a name with a Unity Transform and provides visibility, destruction and
 * world position, each of which tolerates a missing transform. Both constructors call the virtual
 * Initial, which subclasses extend to look up their own components.
 */
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Widget
{
    public class LJUIWidget
    {
        public Transform cachedTransform;
        protected bool isInital = false;
        protected string name = string.Empty;
        public string userData = string.Empty;

        public LJUIWidget()
        {
            Initial();
        }

        public LJUIWidget(string name, Transform tran)
        {
            this.name = name;
            this.cachedTransform = tran;
            Initial();
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Reads activeInHierarchy but writes the object's own active flag, so after setting true
        /// it still reads false while a parent is inactive.
        /// </summary>
        public bool Visible
        {
            get
            {
                return IsVisible();
            }
            set
            {
                if (cachedTransform != null)
                    NGUITools.SetActive(cachedTransform.gameObject, value);
            }
        }

        /// <summary>
        /// Returns true only on the first call. Overrides call base.Initial() first and skip their
        /// own setup when it returns false.
        /// </summary>
        protected virtual bool Initial()
        {
            if (isInital)
                return false;
            isInital = true;
            SetMaskLayer(0);
            return true;
        }

        protected bool IsVisible()
        {
            if (cachedTransform != null)
                return cachedTransform.gameObject.activeInHierarchy;
            return false;
        }

        private void SetMaskLayer(int layer)
        {
        }

        public virtual void Destroy()
        {
            if (cachedTransform != null)
                UnityEngine.GameObject.Destroy(cachedTransform.gameObject);
        }

        /// <summary>
        /// Returns Vector3.zero when no transform is attached.
        /// </summary>
        public Vector3 GetWorldPos()
        {
            if (cachedTransform != null)
            {
                return cachedTransform.position;
            }
            return Vector3.zero;
        }
    }
}
