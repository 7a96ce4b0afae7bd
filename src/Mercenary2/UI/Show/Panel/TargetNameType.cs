namespace Cymevel.Mercenary2.UI.Show.Panel
{
	/// <summary>
	/// How the target name for a panel is chosen. END is a bound.
	/// </summary>
	public enum TargetNameType
	{
		NONE,			// 没有
		CUSTOM,			// 自定义
		HEROID,			// 英雄ID读取对应英雄名字
		HREOINDEX,		// 上阵英雄序号
		HEROINFO,		// 具体
		BAGITEMID,		// 背包图片从道具表中读取
		END
	}
}
