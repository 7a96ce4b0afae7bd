/*
 * Clones a UI panel prefab and exposes the clone's GameObject and Transform publicly. Preparation
 * repeats the base cloning but names the clone after the requested strName rather than after the
 * asset, so the clone carries the requested name.
 */
using UnityEngine;
using Cymevel.Mercenary2.Entity;
using Cymevel.Mercenary2.Entity.Internal;

namespace Cymevel.Mercenary2.Entity.UI
{
    /// <summary>
    /// 面板类
    /// </summary>
    public class LJEntityUIPanel : LJEntityObject
    {
        /// <summary>
        /// 构造
        /// </summary>
        public LJEntityUIPanel()
        {
        }

        /// <summary>
        /// 图形界面
        /// </summary>
        public GameObject GameObj
        {
            get
            {
                return gameObject;
            }
        }

        /// <summary>
        /// 积累
        /// </summary>
        public Transform Trans
        {
            get
            {
                return transform;
            }
        }

        /// <summary>
        /// 准备资源
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        protected override bool PreparedRes(string strName)
        {
            //预设克隆
            GameObject asset = resObj as GameObject;
            //检查
            if (asset == null)
            {
                return false;
            }
            //预设克隆
            cachedGameObject = Object.Instantiate(asset) as GameObject;
            // The clone is activated even when the prefab was saved inactive; if the asset is not
            // a GameObject, nothing is cloned and preparation fails.
            cachedGameObject.SetActive(true);
            //改名
            cachedGameObject.name = strName;
            //克隆Trans
            cachedTransform = cachedGameObject.transform;

            return true;
        }
    }
}
