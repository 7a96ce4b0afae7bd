using UnityEngine;
using Cymevel.Mercenary2.Entity;
using Cymevel.Mercenary2.Entity.Internal;

namespace Cymevel.Mercenary2.Entity.DemageTexture
{
    /// <summary>
    /// 伤害贴图
    /// </summary>
    public class LJEntityDemageTexture : LJEntityTexture
    {
        /// <summary>
        /// 无参构造函数
        /// </summary>
        public LJEntityDemageTexture()
        {
        }
    }
}
