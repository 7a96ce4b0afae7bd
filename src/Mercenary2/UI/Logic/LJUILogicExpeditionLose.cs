/*
 * Runs the expedition defeat panel by turning its panel events into game actions. Each time the
 * panel is shown, it sends a hide message for the expedition main panel. The string button events
 * map to three actions: retrying through the fight helper, opening the expedition result panel
 * non-modally, or, when the current battle is an expedition battle, returning to fighter
 * selection.
 */
using Cymevel.Mercenary2.Logic.Battle;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// 远征失败
    /// </summary>
    public class LJUILogicExpeditionLose : LJUILogic
    {
        public LJUILogicExpeditionLose(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                // The handler is registered only after base initialisation succeeds, so a failed
                // Initial leaves the panel without a listener.
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }

        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)//基础事件
            {
                var e = (LJUIDefine.PanelBaseMessage)obj;
                // Only PanelShow is acted on; other base panel messages fall through with no
                // effect.
                if (e == LJUIDefine.PanelBaseMessage.PanelShow)
                {
                    var ge = new LJMsgUIHide((byte)LJUIDefine.PanelId.ExpeditionMain);
                    LJGame.Instance.SendMessage(this, MsgTarget.UI, ge);
                }
            }
            else if (obj is string)//自定义事件
            {
                switch ((string)obj)
                {
                    case "BackBtnEvent":
                        OnBackBtnClick();//征兵
                        break;
                    case "FightDataBtnEvent":
                        OnFightDataBtnClick();//查看详情
                        break;
                    case "GoNextBtnEvent":
                        OnGoNextBtnClick();//继续远征
                        break;
                }
            }
        }

        private void OnBackBtnClick()
        {
            LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.FightAgain);
        }

        private void OnFightDataBtnClick()
        {
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.ExpeditionResult, isModel: false);//显示远征详情
        }

        private void OnGoNextBtnClick()
        {
            // The as-cast gives null when the current battle is not an expedition battle, and then
            // the button does nothing.
            var battle = LJBattle.Instance as LJExpeditionBattle;
            if (battle != null)
            {
                // Fighter selection is started before the panel is hidden.
                battle.BattleSelectFighter();
                LJUIUtils.Instance.HidePanel(64);
            }
        }
    }

}
