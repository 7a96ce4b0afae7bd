/*
 * Passes when the player owns at least the configured number of heroes, so a value of 0 passes for
 * any non-null player.
 */
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 拥有的英雄数不少于value
	/// </summary>
	public class LJHaveHeroNumCondition : LJGuidePlayerCondition
	{
		public LJHaveHeroNumCondition(LJDtPlayerMe playerMe, int value) : base(playerMe, value)
		{
		}

		protected override bool IsPassed()
		{
			return playerMe != null && playerMe.Heros.Count >= value;
		}
	}
}
