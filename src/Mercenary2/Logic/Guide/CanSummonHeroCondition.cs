/*
 * Passes when the hero list UI data singleton holds at least one summonable hero. It does not read
 * the player data or the configured value.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 有可召唤的英雄
	/// </summary>
	public class CanSummonHeroCondition : LJGuidePlayerCondition
	{
		public CanSummonHeroCondition(LJDtPlayerMe playerMe, int value) : base(playerMe, value)
		{
		}

		protected override bool IsPassed()
		{
			return LJUIDataHeroList.Instance.cateCanSummonHeros.Count > 0;
		}
	}
}
