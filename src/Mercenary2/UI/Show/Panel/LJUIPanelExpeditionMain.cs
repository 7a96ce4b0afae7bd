/*
 * Shows the expedition state from the LJUIDataExpedition given to SetData in five labels, and
 * turns five button clicks into string events for its logic. IntialValues must have run before
 * SetData, since SetData writes to the labels found there. The panel only displays data; it never
 * changes it.
 */
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// 远征主界面: the current stage, the resets left, the enemy alliance and the player's gold
    /// and expedition coins; its buttons send the events that LJUILogicExpeditionMain handles.
    /// </summary>
    public class LJUIPanelExpeditionMain : LJUIPanel
    {
        /// <summary>
        /// The logic matches incoming messages against these strings.
        /// </summary>
        public const string StartFightEvent = "StartFightEvent";
        public const string ResetBtnEvent = "ResetBtnEvent";
        public const string RuleBtnEvent = "RuleBtnEvent";
        public const string ExchangeBtnEvent = "ExchangeBtnEvent";
        public const string CloseBtnEvent = "CloseBtnEvent";

        /// <summary>
        /// These fields are set in IntialValues and used only by SetData.
        /// </summary>
        private LJUILabel levelLabel;
        private LJUILabel leftTimesLabel;
        private LJUILabel allianceLabel;
        private LJUILabel goldLabel;
        private LJUILabel coinLabel;

        public LJUIPanelExpeditionMain(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            levelLabel = FindWidget<LJUILabel>("LJUILabelLevel");
            leftTimesLabel = FindWidget<LJUILabel>("LJUILabelLeftTimes");
            allianceLabel = FindWidget<LJUILabel>("LJUILabelAlliance");
            // The widget named "Money" shows gold and the one named "Exped" shows expedition
            // coins.
            goldLabel = FindWidget<LJUILabel>("LJUILabelMoney");
            coinLabel = FindWidget<LJUILabel>("LJUILabelExped");

            FindWidget<LJUIButton>("LJUIButtonFight").AddMsgHandler(OnStartBtnClick);
            FindWidget<LJUIButton>("LJUIButtonReset").AddMsgHandler(OnResetBtnClick);
            FindWidget<LJUIButton>("LJUIButtonRule").AddMsgHandler(OnRuleBtnClick);
            FindWidget<LJUIButton>("LJUIButtonExchange").AddMsgHandler(OnExchangeBtnClick);
            FindWidget<LJUIButton>("LJUIButtonClose").AddMsgHandler(OnCloseBtnClick);
        }

        public override bool SetData(LJUIData data)
        {
            // If the base rejects the data, the labels keep their old text and false is returned.
            if (!base.SetData(data))
            {
                return false;
            }
            LJUIDataExpedition expedition = data as LJUIDataExpedition;
            // Data of any other type also returns false, leaving the labels unchanged.
            if (expedition == null)
            {
                return false;
            }
            // LevelIndex is zero-based but shown one-based: LevelIndex 0 shows "1".
            levelLabel.SetText((expedition.LevelIndex + 1).ToString());
            leftTimesLabel.SetText(expedition.LeftTimes.ToString());
            // A null alliance name shows as empty text.
            allianceLabel.SetText(expedition.EnemyAlliance ?? string.Empty);
            goldLabel.SetText(expedition.Gold.ToString());
            coinLabel.SetText(expedition.ExpeditionCoin.ToString());
            return true;
        }

        private void OnStartBtnClick(object obj)
        {
            SendMessage(StartFightEvent);
        }

        private void OnResetBtnClick(object obj)
        {
            SendMessage(ResetBtnEvent);
        }

        private void OnRuleBtnClick(object obj)
        {
            SendMessage(RuleBtnEvent);
        }

        private void OnExchangeBtnClick(object obj)
        {
            SendMessage(ExchangeBtnEvent);
        }

        private void OnCloseBtnClick(object obj)
        {
            SendMessage(CloseBtnEvent);
        }
    }
}
