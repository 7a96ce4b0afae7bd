/*
 * Handles the expedition fighter-selection panel, reacting only to its two button string events
 * and ignoring base panel messages. Back hides the selection panel, reopens the expedition main
 * panel non-modally, sets the helper's expedition-again flag and ends the fight with FightAgain.
 * Next sets the fight type to expedition and starts the fight through the same helper.
 */
using Cymevel.Mercenary2.Logic.Battle;
using Cymevel.Mercenary2.Main;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// 远征选择武将界面
    /// </summary>
    public class LJUILogicExpeditionSelect : LJUILogic
    {
        public LJUILogicExpeditionSelect(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }
            return false;
        }

        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)//基础事件
            {
            }
            else if (obj is string)//自定义事件
            {
                switch ((string)obj)
                {
                    case "BackBtnEvent":
                        OnBackBtnClick();//回退
                        break;
                    case "NextBtnEvent":
                        OnNextBtnClick();//下一步
                        break;
                }
            }
        }

        private void OnBackBtnClick()
        {
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.ExpeditionSelectFighter);
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.ExpeditionMain, isModel: false);
            // The flag is set before OnFightEnd runs, so the helper already sees it when the
            // fight-again flow starts.
            LJUIHelperFight.Instance.IsExpeditionAgainOnCityLoad = true;//有点麻烦，多一次进入常规战斗的切换
            LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.FightAgain);//再次发起战斗
        }

        private void OnNextBtnClick()
        {
            // The fight type must be set before OnFightBegin, because the helper begins whichever
            // fight type is set at that moment.
            LJUIHelperFight.Instance.FightType = LJFightType.ExpeditionFight;
            LJUIHelperFight.Instance.OnFightBegin();//发起战斗
        }
    }


}
