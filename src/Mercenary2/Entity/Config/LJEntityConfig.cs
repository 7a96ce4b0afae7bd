using UnityEngine;
using Cymevel.Mercenary2.Entity;
using Cymevel.Mercenary2.Entity.Internal;
namespace Cymevel.Mercenary2.Entity.Config
{
    /// <summary>
    /// 配置文件
    /// </summary>
    public class LJEntityConfig : LJEntityText
    {
        /// <summary>
        /// 无参构造
        /// </summary>
        public LJEntityConfig()
        {
        }
    }
}
