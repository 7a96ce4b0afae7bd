/*
 * Holds a loaded texture asset directly in resObj without cloning anything. The texture property
 * reads and writes resObj, preparation only checks that it is a Texture, and release drops the
 * reference by setting the property to null without calling Destroy on the asset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cymevel.Mercenary2.Entity.Internal
{
    public abstract class LJEntityTexture : LJEntityAsset
    {
        #region lifecircle
        /// <summary>
        /// 构造函数
        /// </summary>
        protected LJEntityTexture()
        {
        }
        #endregion
        /// <summary>
        /// 贴图属性
        /// </summary>
        public Texture texture
        {
            get { return resObj as Texture; }
            set { resObj = value; }

        }

        /// <summary>
        /// 资源准备
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        protected override bool PreparedRes(string strName)
        {
            return resObj is Texture;
        }

        #region List<T>改动
        /// <summary>
        /// 释放资源
        /// </summary>
        protected override void DestroyRes()
        {
            texture = null;
        }
        #endregion
    }
}
