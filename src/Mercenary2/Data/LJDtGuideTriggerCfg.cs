/*
 * Declares an abstract config base that only derived classes can construct.
 */
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// 新手引导触发点配置基类
    /// </summary>
    public abstract class LJDtGuideTriggerCfg : LJDtConfig
    {
        protected LJDtGuideTriggerCfg()
        { }
    }
}
