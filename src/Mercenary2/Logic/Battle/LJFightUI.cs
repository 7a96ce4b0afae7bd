using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.Logic.Battle
{
    /// <summary>
    /// The panels a battle shows: the fight panel during the battle, the treasure (win) panel and
    /// the defeat panel after it.
    /// </summary>
    public enum LJFightUI
    {
        UIFight = (int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelBattle,
        UITreasure = (int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelFightWin,
        UIDefeat = (int)Cymevel.Mercenary2.UI.LJUIDefine.PanelId.PanelFightLose
    }
}
