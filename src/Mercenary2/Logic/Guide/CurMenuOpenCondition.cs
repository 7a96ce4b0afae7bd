/*
 * Compares the main UI menu's open flag with the configured value, treating any nonzero value as
 * open, so a value of 2 behaves like 1.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 主界面菜单的开关状态为value(0关1开)
	/// </summary>
	public class CurMenuOpenCondition : LJGuidePlayerCondition
	{
		public CurMenuOpenCondition(LJDtPlayerMe playerMe, int value) : base(playerMe, value)
		{
		}

		protected override bool IsPassed()
		{
			return LJUIDataUIMain.Instance.IsCurMenuOpen == (value != 0);
		}
	}
}
