/*
 * Passes once the player's level is at least the configured value; for example, level 10 passes
 * for 10. A null player fails.
 */
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 玩家等级达到value
	/// </summary>
	public class LJPlayerLevelMoreThenCondition : LJGuidePlayerCondition
	{
		public LJPlayerLevelMoreThenCondition(LJDtPlayerMe playerMe, int value) : base(playerMe, value)
		{
		}

		protected override bool IsPassed()
		{
			return playerMe != null && playerMe.Level >= value;
		}
	}
}
