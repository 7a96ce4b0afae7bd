/*
 * Passes when any of the player's heroes has a quality above white. Null player data fails through
 * the base HasHero helper.
 */
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 有进阶过(品质高于白色)的英雄
	/// </summary>
	public class HaveAdvancedHeroCondition : LJGuidePlayerCondition
	{
		public HaveAdvancedHeroCondition(LJDtPlayerMe playerMe, int value) : base(playerMe, value)
		{
		}

		protected override bool IsPassed()
		{
			return HasHero(hero => hero.Quality > QualityEnum.White);
		}
	}
}
