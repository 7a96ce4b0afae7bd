/*
 * Finds the OK and close buttons by name and turns each click into a string message,
 * CloseBtnClickEvent or OkBtnClickEvent. LJUILogicEvaluate compares these strings to decide what
 * to do.
 */
using System;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelEvaluate : LJUIPanel
    {
        /// <summary>
        /// These string values are the contract with LJUILogicEvaluate; changing one here without
        /// changing the comparison there breaks the button.
        /// </summary>
        public const string CloseBtnClickEvent = "CloseBtnClickEvent";
        public const string OkBtnClickEvent = "OkBtnClickEvent";

        LJUIButton okBtn;
        LJUIButton closeBtn;

        public LJUIPanelEvaluate(int id)
            : base(id)
        {

        }

        /// <summary>
        /// 初值处理
        /// </summary>
        public override void IntialValues()
        {
            base.IntialValues();
            // The names must match the widget names in the panel's hierarchy.
            okBtn = FindWidget<LJUIButton>("LJUIButtonOk");
            closeBtn = FindWidget<LJUIButton>("LJUIButtonClose");

            okBtn.AddMsgHandler(OnOkBtnClick);
            closeBtn.AddMsgHandler(OnCloseBtnClick);
        }

        private void OnCloseBtnClick(System.Object obj)
        {
            SendMessage(CloseBtnClickEvent);
        }

        private void OnOkBtnClick(System.Object obj)
        {
            SendMessage(OkBtnClickEvent);
        }
    }
}
