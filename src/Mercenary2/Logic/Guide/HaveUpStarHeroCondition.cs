/*
 * Passes when some hero's current fragment count reaches its total. Heroes whose total is zero are
 * excluded, so they never count as ready.
 */
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 有碎片足够升星的英雄
	/// </summary>
	public class HaveUpStarHeroCondition : LJGuidePlayerCondition
	{
		public HaveUpStarHeroCondition(LJDtPlayerMe playerMe, int value) : base(playerMe, value)
		{
		}

		protected override bool IsPassed()
		{
			return HasHero(hero => hero.TotalFragmentCount > 0 && hero.CurFragmentCount >= hero.TotalFragmentCount);
		}
	}
}
