namespace Cymevel.Mercenary2.UI
{
    /// <summary>
    /// 界面全局: the groups of panels that a part of the game releases when it ends.
    /// </summary>
    public static class LJUIGlobal
    {
        /// <summary>
        /// 登录界面: released when the login scene unloads.
        /// </summary>
        public static readonly byte[] LoginPanels =
        {
            (byte)LJUIDefine.PanelId.LoginMain,
            (byte)LJUIDefine.PanelId.LoginServer,
            (byte)LJUIDefine.PanelId.LoginAccount,
            (byte)LJUIDefine.PanelId.FirstMovie,
        };

        /// <summary>
        /// 战斗界面: released when a battle ends.
        /// </summary>
        public static readonly byte[] FightPanels =
        {
            (byte)LJUIDefine.PanelId.FightField,
            (byte)LJUIDefine.PanelId.FightPause,
            (byte)LJUIDefine.PanelId.FightData,
            (byte)LJUIDefine.PanelId.FightDrop,
            (byte)LJUIDefine.PanelId.FightWin,
            (byte)LJUIDefine.PanelId.FightLose,
            (byte)LJUIDefine.PanelId.ArenaFight,
            (byte)LJUIDefine.PanelId.ArenaFightResult,
            (byte)LJUIDefine.PanelId.ArenaHistoryRank,
            (byte)LJUIDefine.PanelId.VirtualFight,
        };
    }
}
