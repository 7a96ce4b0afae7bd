/*
 * Declares an abstract LJDtConfig subtype for the mail-content table that only derived classes can
 * construct.
 */
namespace Cymevel.Mercenary2.Data
{
	/// <summary>
    /// 邮件内容类型数据表.
	/// </summary>
	public abstract class LJDtMailCfg : LJDtConfig
	{
		protected LJDtMailCfg()
		{

		}
	}
}
