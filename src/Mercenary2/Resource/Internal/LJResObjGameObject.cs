using UnityEngine;

namespace Cymevel.Mercenary2.Resource.Internal
{
    /// <summary>
    /// Prefab resource; users clone the prefab, so the prefab itself stays untouched.
    /// </summary>
    public sealed class LJResObjGameObject : LJResObject
    {
        private GameObject gameObject;

        public LJResObjGameObject(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public override object GetObj()
        {
            return gameObject;
        }

        protected override void Release()
        {
            gameObject = null;
        }
    }
}
