/*
 * Loads an atlas prefab by cloning it through the base class and keeps the UIAtlas component found
 * on the clone's root.
 */
using UnityEngine;
using Cymevel.Mercenary2.Entity;
using Cymevel.Mercenary2.Entity.Internal;

namespace Cymevel.Mercenary2.Entity.UI
{
    /// <summary>
    /// 图集
    /// </summary>
    public class LJEntityUIAtlas : LJEntityObject
    {
        /// <summary>
        /// 构造
        /// </summary>
        public LJEntityUIAtlas()
        {
        }

        /// <summary>
        /// Atlas属性
        /// </summary>
        public UIAtlas Atlas { get; protected set; }

        /// <summary>
        /// 资源准备
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        protected override bool PreparedRes(string strName)
        {
            if (!base.PreparedRes(strName))
            {
                return false;
            }
            Atlas = gameObject.GetComponent<UIAtlas>();
            // Preparation fails when the root has no UIAtlas, even though the clone has already
            // been made.
            return Atlas != null;
        }
    }
}
