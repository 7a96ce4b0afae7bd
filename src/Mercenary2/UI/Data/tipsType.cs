namespace Cymevel.Mercenary2.UI.Data
{
	/// <summary>
	/// Tips shown in the tips panel, stored as a byte.
	/// </summary>
	public enum tipsType : byte
	{
        None = 0,// 没有
        SignTips = 1, // 签到说明
        WipeOutTips = 2, // 扫荡
		FightTips = 3, //战斗说明
		HeroInfo = 4,
	}
}
