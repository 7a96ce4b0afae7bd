/*
 * Shows one fixed block of help text, chosen by the kind of tips the shared sign data asks for.
 * The panel finds its label once in IntialValues, and on each Show fills it with a localized
 * string picked by wordsTipsType.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// Registers the panel with the resource loader under its NGUI prefab name.
    /// </summary>
    [LJUIPanel(LJUIResLoader.PathType.NGUIPrefab, "LJUIPanelTipsInfo", true)]
    public class LJUIPanelTipsInfo : LJUIPanel
    {
        private LJUILabel labelTipsInfo = null;

        public LJUIPanelTipsInfo(int id) : base(id)
        {

        }

        public override void IntialValues()
        {
            // UpdateTips writes through this label, so it must be found before the panel is shown.
            this.labelTipsInfo = FindWidget<LJUILabel>("LJUILabelAttribute2");
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }
            UpdateTips();
            return true;
        }

        public override void Destroy()
        {
            // While the scale animation is still running, the destroy is only noted in
            // delayDestroy and nothing is released yet.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            this.labelTipsInfo = null;
            base.Destroy();
        }

        private void UpdateTips()
        {
            // Each tips kind maps to one string key. A kind that is not listed leaves the label
            // with whatever text it already had.
            if (LJUIDataSign.Instance.wordsTipsType == WordsTipsType.SignTips)
            {
                this.labelTipsInfo.SetText(LJUIUtils.Instance.GetString("SignInfo"));
            }
            else if (LJUIDataSign.Instance.wordsTipsType == WordsTipsType.ExpeditionMainTips)
            {
                this.labelTipsInfo.SetText(LJUIUtils.Instance.GetString("ExpeditionRules"));
            }
            else if (LJUIDataSign.Instance.wordsTipsType == WordsTipsType.ExchargePan)
            {
                this.labelTipsInfo.SetText(LJUIUtils.Instance.GetString("ExchangePanInfo"));
            }
            else if (LJUIDataSign.Instance.wordsTipsType == WordsTipsType.MazeMainTips)
            {
                this.labelTipsInfo.SetText(LJUIUtils.Instance.GetString("MazeRules"));
            }
            else if (LJUIDataSign.Instance.wordsTipsType == WordsTipsType.EveryDayFightTips)
            {
                this.labelTipsInfo.SetText(LJUIUtils.Instance.GetString("EveryDayFightInfo"));
            }
            else if (LJUIDataSign.Instance.wordsTipsType == WordsTipsType.AllianceRuleTips)
            {
                this.labelTipsInfo.SetText(LJUIUtils.Instance.GetString("GuildRule"));
            }
            else if (LJUIDataSign.Instance.wordsTipsType == WordsTipsType.PlunderTips)
            {
                this.labelTipsInfo.SetText(LJUIUtils.Instance.GetString("PlunderInfo"));
            }
        }

    }
}
