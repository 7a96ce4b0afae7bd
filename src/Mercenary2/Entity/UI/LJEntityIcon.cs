using UnityEngine;
using Cymevel.Mercenary2.Entity;
using Cymevel.Mercenary2.Entity.Internal;

namespace Cymevel.Mercenary2.Entity.UI
{
    /// <summary>
    /// 图标类
    /// </summary>
    public class LJEntityIcon : LJEntityTexture
    {
        /// <summary>
        /// 构造
        /// </summary>
        public LJEntityIcon()
        {
        }
    }
}
