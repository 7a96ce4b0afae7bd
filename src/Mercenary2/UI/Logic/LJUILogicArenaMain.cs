/// <summary>
/// 竞技场主界面
/// </summary>

using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;
using System;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// Logic side of the arena main panel. It turns the panel's button event strings into panel
    /// navigation and into writes on the shared arena and shop data.
    /// </summary>
    public class LJUILogicArenaMain : LJUILogic
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="id">自己在字典中的ID</param>
        /// <param name="panel">界面管理类对象句柄</param>
        public LJUILogicArenaMain(byte id, LJUIPanel panel)
            : base(id, panel)
        {

        }
        #endregion

        #region 方法
        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        protected override bool Initial()
        {
            // Button events can only arrive once this handler is attached, which happens only when
            // base initialization succeeds.
            if (base.Initial())
            {
                Panel.AddMsgHandler(OnPanelMsgHandler);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 接收消息处理
        /// </summary>
        /// <param name="obj">消息服务体</param>
        private void OnPanelMsgHandler(System.Object obj)
        {
            // Enum values are base notifications and strings are button events. Null and other
            // types are dropped because neither is test matches.
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is string)
            {
                string stringMessage = (string)obj;
                ProcessPanelMessage(stringMessage);
            }
        }

        /// <summary>
        /// 底板消息处理
        /// </summary>
        /// <param name="message">消息内容</param>
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    {
                        break;
                    }

                case LJUIDefine.PanelBaseMessage.PanelHide:
                    {
                        break;
                    }

                case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// 一般消息处理
        /// </summary>
        /// <param name="message">消息内容</param>
        private void ProcessPanelMessage(string message)
        {
            // Names are compared with string equality, so a match must be exact and
            // case-sensitive. An unlisted name falls through every branch and does nothing.
            if (message == "BtnBackEvent")
            {
                OnBtnBackClick();
            }
            else if (message == "BtnRankingEvent")
            {
                OnBtnRankingClick();
            }
            else if (message == "BtnRecordEvent")
            {
                OnBtnRecordClick();
            }
            else if (message == "BtnRuleEvent")
            {
                OnBtnRuleClick();
            }
            else if (message == "BtnShopEvent")
            {
                OnBtnShopClick();
            }
            else if (message == "BtnSetDefendTeamEvent")
            {
                OnBtnSetDefendTeamClick();
            }
            else if (message == "BtnChallengeEvent")
            {
                OnBtnChallengeClick();
            }
        }

        private void OnBtnBackClick()
        {
            // Back hides the arena panel by its PanelArena id instead of opening anything.
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.PanelArena);
        }
        private void OnBtnRankingClick()
        {
            // Ranking, record and rule are opened with the same flag set (true, true, false). Both
            // team panel routes below pass (true, false, false).
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.PanelArenaRanking, true, true, false);
        }
        private void OnBtnRecordClick()
        {
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.PanelArenaRecord, true, true, false);
        }
        private void OnBtnRuleClick()
        {
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.PanelArenaRule, true, true, false);
        }
        private void OnBtnShopClick()
        {
            // The shop button goes through the shop data singleton with the ShopMatch type instead
            // of showing a panel id directly.
            LJUIDataShop.Instance.GoToShop(LJShopType.ShopMatch);
        }
        private void OnBtnSetDefendTeamClick()
        {
            // The mode flag must be set before ShowPanel so it is already true when the team panel
            // is shown. Per the field's own note, a hero picked in that mode becomes a defend
            // hero.
            LJUIDataArena.Instance.IsChangeDefendHeroMode = true;
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.PanelTeam, true, false, false);
        }
        private void OnBtnChallengeClick()
        {
            // Challenge opens the same team panel but does not write IsChangeDefendHeroMode, so
            // the flag keeps whatever value it last held.
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.PanelTeam, true, false, false);
        }
        #endregion
    }
}
