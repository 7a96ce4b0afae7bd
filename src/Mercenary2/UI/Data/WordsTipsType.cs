/*
 * Byte tip kinds numbered 0 to 7, from None through AllianceRuleTips.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public enum WordsTipsType : byte
	{
        None = 0,
        SignTips = 1,
		ExpeditionMainTips = 2,
		ExchargePan = 3,
		MazeMainTips = 4,
        EveryDayFightTips = 5, //每日英雄
        PlunderTips = 6, // 掠夺
        AllianceRuleTips = 7,   // 公会规则
	}
}
