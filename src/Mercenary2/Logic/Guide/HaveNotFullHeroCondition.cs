/*
 * Passes when any hero's star rating is below the five-star enum value. Null player data fails
 * through HasHero.
 */
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 有未满星的英雄
	/// </summary>
	public class HaveNotFullHeroCondition : LJGuidePlayerCondition
	{
		public HaveNotFullHeroCondition(LJDtPlayerMe playerMe, int value) : base(playerMe, value)
		{
		}

		protected override bool IsPassed()
		{
			return HasHero(hero => hero.Star < StarEnum.Five);
		}
	}
}
