/*
 * Passes while the fight helper reports the virtual fight type. Neither the player data nor the
 * configured value affects the result.
 */
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 在虚拟战斗中
	/// </summary>
	public class InVirBattleCondition : LJGuidePlayerCondition
	{
		public InVirBattleCondition(LJDtPlayerMe playerMe, int value) : base(playerMe, value)
		{
		}

		protected override bool IsPassed()
		{
			return LJUIHelperFight.Instance.FightType == LJFightType.VirtualFight;
		}
	}
}
