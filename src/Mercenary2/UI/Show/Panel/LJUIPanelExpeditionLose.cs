/*
 * Turns each of its three button clicks into a string event sent through the panel's SendMessage
 * for its logic to act on. The panel itself holds no state.
 */
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// 远征失败界面: its buttons, named as the victory screen's, send the events that
    /// LJUILogicExpeditionLose handles.
    /// </summary>
    public class LJUIPanelExpeditionLose : LJUIPanel
    {
        /// <summary>
        /// The logic compares the messages it receives with these strings, and each string equals
        /// its constant's name.
        /// </summary>
        public const string BackBtnEvent = "BackBtnEvent";
        public const string FightDataBtnEvent = "FightDataBtnEvent";
        public const string GoNextBtnEvent = "GoNextBtnEvent";

        public LJUIPanelExpeditionLose(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            FindWidget<LJUIButton>("LJUIButtonBack").AddMsgHandler(OnBackBtnClick);
            // The button widget names do not match the events they send: "LJUIButtonData" sends
            // FightDataBtnEvent and "LJUIButtonFight" sends GoNextBtnEvent.
            FindWidget<LJUIButton>("LJUIButtonData").AddMsgHandler(OnFightDataBtnClick);
            FindWidget<LJUIButton>("LJUIButtonFight").AddMsgHandler(OnGoNextBtnClick);
        }

        private void OnBackBtnClick(object obj)
        {
            SendMessage(BackBtnEvent);
        }

        private void OnFightDataBtnClick(object obj)
        {
            SendMessage(FightDataBtnEvent);
        }

        private void OnGoNextBtnClick(object obj)
        {
            SendMessage(GoNextBtnEvent);
        }
    }
}
