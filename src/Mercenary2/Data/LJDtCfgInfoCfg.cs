/*
 * Declares an abstract LJDtConfig subclass whose protected constructor only chains to the base
 * constructor.
 */
using Cymevel.Mercenary2.Data;


namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// 表格读取.
    /// </summary>
    public abstract class LJDtCfgInfoCfg : LJDtConfig
    {
        #region singleton

        protected LJDtCfgInfoCfg()
            : base()
        {
        }

        #endregion
    }
}
