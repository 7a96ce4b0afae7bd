namespace Cymevel.Mercenary2.UI.Guide
{
	/// <summary>
	/// Conditions that end a guide. End is 3 and is a bound.
	/// </summary>
	public enum GuideOverType
	{
		// 空
		Null = 0,
		// 前置引导结束
		PreGuideIsFinish,
		// 战斗结束
		OnFightEnd,
		End
	}
}
