using System.Collections.Generic;
using UnityEngine;

namespace Cymevel.Mercenary2.Entity.Internal
{
    public abstract class LJEntityText : LJEntityAsset
    {
        /// <summary>
        /// 字符串类型
        /// </summary>
        protected string str;

        /// <summary>
        /// 字节类型
        /// </summary>
        protected byte[] bytes;

        #region lifecircle
        /// <summary>
        /// 构造函数
        /// </summary>
        protected LJEntityText()
        {
        }
        #endregion

        /// <summary>
        /// 请求资源
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        protected override bool PreparedRes(string strName)
        {
            // A string asset fills str and a byte[] asset fills bytes; any other type leaves both
            // as they are.
            if (resObj is string)
            {
                str = resObj as string;
            }

            else if (resObj is byte[])
            {
                bytes = (byte[])resObj;
            }

            // Fails only when neither form has been set.
            return str != null || bytes != null;
        }

        #region List<T>改动
        /// <summary>
        /// 释放资源
        /// </summary>
        protected override void DestroyRes()
        {
            // Both forms are cleared, so neither survives a release.
            str = null;
            bytes = null;
        }
        #endregion

        /// <summary>
        /// 字符型数据
        /// </summary>
        /// <returns></returns>
        public string GetText()
        {
            return str;
        }

        /// <summary>
        /// 字节型数据
        /// </summary>
        /// <returns></returns>
        public byte[] GetBytes()
        {
            return bytes;
        }
    }
}
