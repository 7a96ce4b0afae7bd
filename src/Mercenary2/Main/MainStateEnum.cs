namespace Cymevel.Mercenary2.Main
{
	/// <summary>
	/// Main flow states, stored as a byte. The values are explicit and are not in declaration
	/// order.
	/// </summary>
	public enum MainStateEnum : byte
	{
		None = 0,
		// 获取网络信息
		GetInfomation = 1,
		// 获取所有资源配置
		CheckVersion = 2,
		// 检查资源
		CheckResource = 3,
		// 用户登陆
		Login = 4,
		// 创建角色
		CreateRole = 5,
		// 城市场景
		City = 6,
		// PvE战斗场景
		PveBattle = 7,
		// PvP战斗场景
		PvpBattle = 8,
		// 探险
		ExpeditionBattle = 9,
		// 虚拟战斗
		VirtualBattle = 10,
		// 迷宫探险战斗
		DungeonsBattle = 11,
        //掠夺
        PlunderBattle = 15,

		// 跳转场景，加载极速加载config
		StartLoading = 12,
		// 加载页面扫描进度
		DownLoadRes = 13,
		// 重新下载
		Quit = 14
	}
}
