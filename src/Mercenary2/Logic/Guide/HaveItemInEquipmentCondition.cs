/*
 * Passes when any hero has an equipment slot holding an item whose id equals the configured value.
 * Null slots are skipped instead of being dereferenced.
 */
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 有英雄装备着物品value
	/// </summary>
	public class HaveItemInEquipmentCondition : LJGuidePlayerCondition
	{
		public HaveItemInEquipmentCondition(LJDtPlayerMe playerMe, int value) : base(playerMe, value)
		{
		}

		protected override bool IsPassed()
		{
			return HasHero(hero => System.Linq.Enumerable.Any(hero.Eqipments.Values, equip => equip != null && equip.Id == value));
		}
	}
}
