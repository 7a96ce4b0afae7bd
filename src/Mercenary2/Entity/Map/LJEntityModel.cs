/*
 * Plain cloned-prefab entity, used here for mission portraits and effects, that adds reparenting
 * and public access to the cached GameObject and Transform.
 */
using UnityEngine;
using Cymevel.Mercenary2.Entity;
using Cymevel.Mercenary2.Entity.Internal;


namespace Cymevel.Mercenary2.Entity.Map
{
    /// <summary>
    /// 模型类
    /// </summary>
    public class LJEntityModel : LJEntityObject
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public LJEntityModel()
        {
        }
        /// <summary>
        /// 设置父节点
        /// </summary>
        /// <param name="parent">父节点GameObject</param>
        public void SetParent(GameObject parent)
        {
            //检查
            if (this.transform == null || parent == null || parent.transform == null)
            {
                return;
            }

            Vector3 localPos = transform.localPosition;
            Vector3 localScale = transform.localScale;
            Vector3 localRot = transform.localEulerAngles;

            // Unity keeps the world pose when reparenting, so the local position, rotation and
            // scale read beforehand are written back; the model keeps its prefab offsets relative
            // to the new parent instead of its old world placement.
            this.transform.parent = parent.transform;
            this.transform.localPosition = localPos;
            this.transform.localEulerAngles = localRot;
            this.transform.localScale = localScale;
        }

        /// <summary>
        /// 返回GameObject
        /// </summary>
        /// <returns></returns>
        public GameObject GetGameObject()
        {
            return this.gameObject;
        }

        /// <summary>
        /// 返回Transform
        /// </summary>
        /// <returns></returns>
        public Transform GetTransform()
        {
            // Null when nothing is loaded or after release, because the base getter checks the
            // GameObject first.
            return this.transform;
        }
    }
}
