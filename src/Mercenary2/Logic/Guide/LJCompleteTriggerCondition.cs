/*
 * Splits the player's finished-guide string on '|' into ints and passes when the configured guide
 * id is among them. For example, "3|7" passes for 7; a null player fails.
 */
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.Logic.Guide
{
	/// <summary>
	/// 前置引导(value)已完成
	/// </summary>
	public class LJCompleteTriggerCondition : LJGuidePlayerCondition
	{
		public LJCompleteTriggerCondition(LJDtPlayerMe playerMe, int value) : base(playerMe, value)
		{
		}

		protected override bool IsPassed()
		{
			return playerMe != null && LJStringConverter.StringToList<int>(playerMe.GuideFinishList, '|').Contains(value);
		}
	}
}
