/*
 * Passes when some hero's quality falls in the half-open enum range from blue up to, but not
 * including, purple. Null player data fails.
 */
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 有蓝色品质的英雄
	/// </summary>
	public class HaveBlueHeroCondition : LJGuidePlayerCondition
	{
		public HaveBlueHeroCondition(LJDtPlayerMe playerMe, int value) : base(playerMe, value)
		{
		}

		protected override bool IsPassed()
		{
			return HasHero(hero => hero.Quality >= QualityEnum.Blue && hero.Quality < QualityEnum.Purple);
		}
	}
}
