/*
 * Holds a font or a GameObject asset taken straight from resObj, without the base class's cloning.
 */
using UnityEngine;
using Cymevel.Mercenary2.Entity;
using Cymevel.Mercenary2.Entity.Internal;

namespace Cymevel.Mercenary2.Entity.UI
{
    /// <summary>
    /// 字体类
    /// </summary>
    public class LJEntityUIFont : LJEntityObject
    {
        /// <summary>
        /// 字体
        /// </summary>
        public Font font;
        /// <summary>
        /// 游戏对象
        /// </summary>
        public GameObject GameObj;

        /// <summary>
        /// 构造
        /// </summary>
        public LJEntityUIFont()
        {
        }

        /// <summary>
        /// 资源准备
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        protected override bool PreparedRes(string strName)
        {
            font = resObj as Font;
            GameObj = resObj as GameObject;
            // Succeeds for any non-null resObj, even one that is neither a Font nor a GameObject,
            // in which case both fields stay null.
            if (resObj == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        protected override void DestroyRes()
        {
            // Only one field is destroyed, the font if it is set and otherwise the GameObject; the
            // base release then runs on the cached clone, which this class's preparation does not
            // set.
            if (font != null)
            {
                Object.Destroy(font);
                font = null;
            }
            else if (GameObj != null)
            {
                Object.Destroy(GameObj);
                GameObj = null;
            }
            base.DestroyRes();
        }
    }
}
