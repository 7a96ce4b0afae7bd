/*
 * A guide condition that ignores the player data and the configured value and reports success on
 * every check.
 */
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 总是满足
	/// </summary>
	public class ALLTRUECondition : LJGuidePlayerCondition
	{
		public ALLTRUECondition(LJDtPlayerMe playerMe, int value) : base(playerMe, value)
		{
		}

		protected override bool IsPassed()
		{
			return true;
		}
	}
}
