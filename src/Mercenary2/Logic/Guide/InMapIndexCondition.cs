/*
 * Passes when the map manager's current map id equals the configured value. The player data is
 * stored but not read.
 */
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 当前地图为value
	/// </summary>
	public class InMapIndexCondition : LJGuidePlayerCondition
	{
		public InMapIndexCondition(LJDtPlayerMe playerMe, int value) : base(playerMe, value)
		{
		}

		protected override bool IsPassed()
		{
			return LJMapManager.Instance.GetCurMapId() == value;
		}
	}
}
