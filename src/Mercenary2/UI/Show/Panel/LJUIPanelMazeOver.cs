/*
 * Handles the buttons on the maze fight result panel: close hides both the stage-result and
 * immediate-fight panels and ends the fight staying in the city, while Ok only hides the
 * immediate-fight panel.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Load;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    //迷宫结束结果面板
    public class LJUIPanelMazeOver : LJUIPanel
    {
        public LJUIPanelMazeOver(int id)
            : base(id)
        {

        }

        public override void IntialValues()
        {
            LJUIButton buttonClose = FindWidget<LJUIButton>("LJUIButtonClose", (UnityEngine.Transform)null, true);
            LJUIButton buttonOk = FindWidget<LJUIButton>("LJUIButtonOk", (UnityEngine.Transform)null, true);
            buttonClose.AddMsgHandler(OnClickBtnQuit);
            buttonOk.AddMsgHandler(OnClickBtnGoOn);
        }

        public override void OnPanelShow()
        {
        }

        /// <summary>
        /// While the scale animation is unfinished, only delayDestroy is set and base.Destroy is
        /// not called.
        /// </summary>
        public override void Destroy()
        {
            if (isScaleDone == false)
            {
                delayDestroy = true;
                return;
            }

            base.Destroy();
        }

        void OnDataQuery(LJData data)
        {

        }

        void FillData()
        {

        }

        /// <summary>
        /// Both fight panels are hidden before OnFightEnd is called with StayCity.
        /// </summary>
        void OnClickBtnQuit(object obj)
        {
            LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.LJUIPanelMazeStageResult);
            LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.ImmediatelyFightPanel);
            LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.StayCity);
        }

        void OnClickBtnGoOn(object obj)
        {
            LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.ImmediatelyFightPanel);
        }

    }
}
