/*
 * Passes while the player's level is strictly below the configured value; for example, level 9
 * passes for 10. A null player fails.
 */
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 玩家等级低于value
	/// </summary>
	public class LJPlayerLessThenCondition : LJGuidePlayerCondition
	{
		public LJPlayerLessThenCondition(LJDtPlayerMe playerMe, int value) : base(playerMe, value)
		{
		}

		protected override bool IsPassed()
		{
			return playerMe != null && playerMe.Level < value;
		}
	}
}
