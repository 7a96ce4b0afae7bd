/*
 * Passes when any bag item's item id equals the configured value. A null player fails before the
 * bag list is read.
 */
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 背包里有物品value
	/// </summary>
	public class HaveItemInBagCondition : LJGuidePlayerCondition
	{
		public HaveItemInBagCondition(LJDtPlayerMe playerMe, int value) : base(playerMe, value)
		{
		}

		protected override bool IsPassed()
		{
			return playerMe != null && playerMe.BagItems.Exists(item => item.ItemId == value);
		}
	}
}
