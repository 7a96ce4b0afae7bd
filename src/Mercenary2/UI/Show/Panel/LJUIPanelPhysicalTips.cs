using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// 体力提示. Placed at the energy icon (LJUIDataPhysicalTip.tipsLocation), it shows what the main
    /// logic prepared before showing it: the energy bought today of the VIP level's daily count, the
    /// time of the coming reset, and the recovery that LJUICDPhysicalTime counts (physicalRecoverNum
    /// energy every physicalRecoverTime minutes). physicalTipShow is set while it shows, so that the
    /// main screen's button hides it on its next touch.
    /// </summary>
    public class LJUIPanelPhysicalTips : LJUIPanel
    {
        private LJUILabel labelBuyTimes;
        private LJUILabel labelRefreshTime;
        private LJUILabel labelRecoverTime;
        private LJUILabel labelRecoverNum;

        public LJUIPanelPhysicalTips(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            labelBuyTimes = FindWidget<LJUILabel>("LJUILabelBuyTimes");
            labelRefreshTime = FindWidget<LJUILabel>("LJUILabelRefreshTime");
            labelRecoverTime = FindWidget<LJUILabel>("LJUILabelRecoverTime");
            labelRecoverNum = FindWidget<LJUILabel>("LJUILabelRecoverNum");
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }
            LJUIDataPhysicalTip.Instance.physicalTipShow = true;
            cachedTransform.position = LJUIDataPhysicalTip.Instance.tipsLocation;

            // "bought/allowed", as the energy purchase's dialog shows it, e.g. "0/1".
            labelBuyTimes.SetText(LJUIDataExchangeGold.Instance.buyPhysicalTime + "/" + LJUIDataBuyPhysical.Instance.NowVipBuyPhysicalTimes());
            labelRefreshTime.SetText(LJUIDataExchangeGold.Instance.refreshTime.Value.ToString("HH:mm"));
            labelRecoverTime.SetText(LJUIDataMain.Instance.physicalRecoverTime.ToString());
            labelRecoverNum.SetText(LJUIDataMain.Instance.physicalRecoverNumPerTime.ToString());
            return true;
        }

        public override void Hide()
        {
            LJUIDataPhysicalTip.Instance.physicalTipShow = false;
            base.Hide();
        }
    }
}
