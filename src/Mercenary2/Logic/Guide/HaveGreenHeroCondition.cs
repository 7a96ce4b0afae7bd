/*
 * Passes when some hero's quality falls in the half-open enum range from green up to, but not
 * including, blue. Null player data fails.
 */
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 有绿色品质的英雄
	/// </summary>
	public class HaveGreenHeroCondition : LJGuidePlayerCondition
	{
		public HaveGreenHeroCondition(LJDtPlayerMe playerMe, int value) : base(playerMe, value)
		{
		}

		protected override bool IsPassed()
		{
			return HasHero(hero => hero.Quality >= QualityEnum.Green && hero.Quality < QualityEnum.Blue);
		}
	}
}
