/*
 * Prepares the NGUI root. It clones the root prefab through the base class, names it after
 * strName, raises its child UICamera above the main camera, keeps the root alive across scene
 * loads, and sets its layout height and layer. PanelRootTran is null until preparation succeeds.
 */
using System;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Entity;
using Cymevel.Mercenary2.Entity.Internal;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Cymevel.Mercenary2.Entity.UI
{
    /// <summary>
    /// UI根节点
    /// </summary>
    public class LJEntityUIRoot : LJEntityObject
    {
        private Transform rootTran;
        private Transform cameraTran;
        /// <summary>
        /// 构造
        /// </summary>
        public LJEntityUIRoot()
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
        /// Trans
        /// </summary>
        private Transform Trans
        {
            get
            {
                return transform;
            }
        }

        public Transform PanelRootTran
        {
            get
            {
                return rootTran;
            }
        }
		
        /// <summary>
        /// 资源准备
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        protected override bool PreparedRes(string strName)
        {
            // After the base clone, its direct child "UICamera" gets the main camera's depth plus
            // 2, so it renders later and draws over the scene; e.g. a main depth of -1 gives 1.
            if (!base.PreparedRes(strName))
            {
                return false;
            }
            //改名
            cachedGameObject.name = strName;
            //查找UI摄像机
            cameraTran = gameObject.transform.Find("UICamera");
            //更改摄像机优先级
            cameraTran.gameObject.camera.depth = Camera.main.depth + 2;

            //设置自适应
            UIRoot root = gameObject.GetComponent<UIRoot>();
            // rootTran is the clone's own root Transform, so DontDestroyOnLoad keeps the whole UI
            // tree, cameras included, across scene loads.
            rootTran = root.transform;
            //设置不销毁
            Object.DontDestroyOnLoad(rootTran);

            //更改UIRoot缩放高度参考为iphone4屏幕高度(640)
            root.manualHeight = 640;

            // NGUITools.SetLayer applies layer 8 to the root and to every child.
            NGUITools.SetLayer(GameObj, 8);

            return true;
        }
    }
}
