/*
 * Exposes the animated character's instantiated GameObject and Transform publicly, so code outside
 * the entity hierarchy, such as the mission map, can parent, position and layer a loaded hero
 * model.
 */
using UnityEngine;
using Cymevel.Mercenary2.Entity;
using Cymevel.Mercenary2.Entity.Internal;

namespace Cymevel.Mercenary2.Entity.Character
{
    /// <summary>
    /// 角色类
    /// </summary>
    public class LJEntityCharacter : LJEntityAnimObject
    {
        #region lifecircle
        /// <summary>
        /// 构造函数
        /// </summary>
        public LJEntityCharacter()
        {
        }
        #endregion

        /// <summary>
        /// 返回GameObject类型的cacheObject
        /// </summary>
        public GameObject GameObj
        {
            get
            {
                return gameObject;
            }
        }
        /// <summary>
        /// 返回Transform类型的cacheObject
        /// </summary>
        public Transform Trans
        {
            get
            {
                // Null while no clone is held, because the base getter checks the GameObject
                // first.
                return transform;
            }
        }
    }
}
