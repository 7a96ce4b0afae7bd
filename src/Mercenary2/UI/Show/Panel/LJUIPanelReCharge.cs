/*
 * A panel placed at depth 211 when its values are set up. Show and SetData just return the base
 * result. Hide cancels appTimer after the base hide has run, and Destroy is deferred until scaling
 * is done.
 */
using Cymevel.Mercenary2.Data.Net;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// 充值提示界面
    /// </summary>
    public class LJUIPanelReCharge : LJUIPanel
    {
        public const string RetryBtnClickEvent = "RetryBtnClickEvent";

        private Transform ConnectTipsTran;
        private Transform DisConectTipsTran;
        private LJUIButton ReTryBtn;
        private int appTimer = -1;

        public LJUIPanelReCharge(int id) : base(id) { }

        public LJINetRequest Res { get; set; }
        public override void IntialValues()
        {
            SetPanelDepth(211);
        }

        public override bool Show(Message.LJMsgUIShow.MsgArg arg)
        {
            if (base.Show(arg))
            {
                return true;
            }
            return false;
        }

        public override bool SetData(LJUIData data)
        {
            if (base.SetData(data))
            {
                
                return true;
            }
            return false;
        }
        public override void Hide()
        { 
            base.Hide(); 
            CancelTimer(appTimer);
        }

        public override void Destroy()
        {
            // When scaling is not finished, delayDestroy is set and the transform and button
            // references are kept; otherwise they are cleared before base.Destroy runs.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            ConnectTipsTran = null;
            DisConectTipsTran = null;
            ReTryBtn = null;
            base.Destroy();
        }
    }
}
