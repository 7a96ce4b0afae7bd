/*
 * Drives the fight select panel. Initial registers one handler: enum messages need no work, and
 * string messages go to the two button actions. "NextBtnEvent" starts the fight through
 * LJUIHelperFight.OnFightBegin. When LJUIDataFight.IsBackToAlliance is set (LJUILogicFightMap sets
 * it for alliance chapter clicks), the current mission must first check as Pass, or tip E_C144 is
 * shown and no fight starts. "BackBtnEvent" hides panel 15.
 */
using Cymevel.Mercenary2.Logic.Map;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicFightSelect : LJUILogic
    {
        public LJUILogicFightSelect(byte id, Show.Panel.LJUIPanel panel)
            : base(id, panel)
        {
        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                #region 添加面板消息处理

                // 添加自身消息处理
                Panel.AddMsgHandler(OnPanelMsgHandler);

                #endregion

                return true;
            }
            return false;
        }

        #region 面板消息处理

        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)(int)obj);
            }
            else if (obj is string)
            {
                string msg = obj as string;
                ProcessPanelMessage(msg);
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            // No show or hide work is needed; other base messages are ignored.
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    break;
            }
        }

        private void ProcessPanelMessage(string message)
        {
            switch (message)
            {
                case "NextBtnEvent":
                    OnClickNextBtn();
                    break;
                case "BackBtnEvent":
                    OnClickBackBtn();
                    break;
            }
        }

        #endregion

        private void OnClickNextBtn()
        {
            // The pass check applies only to fights started from an alliance chapter.
            if (LJUIDataFight.Instance.IsBackToAlliance)
            {
                ushort mapId = (ushort)LJMapManager.Instance.GetCurMapId();
                // The mission id is narrowed to ushort before the check.
                ushort missionId = (ushort)LJMapManager.Instance.GetCurMissionId();
                LJMapPassError Result = LJMapManager.Instance.CheckMissionNotPassPrompt(missionId);
                if (Result != LJMapPassError.Pass)
                {
                    LJUIUtils.Instance.ShowTipInfo(LJUIUtils.Instance.GetString("E_C144"));
                    return;
                }
            }

            // Reached directly for normal map fights, or after a Pass result for alliance fights.
            LJUIHelperFight.Instance.OnFightBegin();
        }

        private void OnClickBackBtn()
        {
            LJUIUtils.Instance.HidePanel(15);
        }
    }
}
