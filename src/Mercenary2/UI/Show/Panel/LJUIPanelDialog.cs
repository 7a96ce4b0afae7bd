/*
 * Shows a shared message dialog with an info label and OK and Close buttons. Button clicks are
 * forwarded as the string events OkBtnClickEvent and CloseBtnClickEvent to whatever handlers are
 * attached to the panel. SetData with an LJUIDataDialog selects which buttons are visible from
 * Style, sets the button captions with localized Yes/No as the fallback, sets the message, and
 * turns auto-close on or off. The panel is drawn in front through depth 207, a render queue
 * starting at 9000, and a z position of -1000 on show.
 */
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Show.Widget;
using UnityEngine;



namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// 公用提示面板-玩家点击一个按钮时
    /// OK(可选）和Close
    /// </summary>
    public class LJUIPanelDialog : LJUIPanel
    {
        LJUILabel infoLabel;//弹出信息

        private LJUIButton okBtn;//确定按钮
        /// <summary>
        /// LJUIPanelDialogTitle uses the same string values for its events, so one handler can
        /// compare against either class.
        /// </summary>
        public const string CloseBtnClickEvent = "CloseBtnClickEvent";
        private LJUIButton closeBtn;//关闭按钮
        public const string OkBtnClickEvent = "OkBtnClickEvent";


        /// <summary>
        /// Fallback captions, loaded in IntialValues from the localized "Yes" and "No" strings and
        /// used when the data gives no caption.
        /// </summary>
        private string defaultOkStr = string.Empty;/// 按钮显示文字
        private string defalutCancelStr = string.Empty;

        public LJUIPanelDialog(int id) : base(id)
        {
        }


        public override void IntialValues()
        {
            infoLabel = FindWidget<LJUILabel>("LJUILabelInfo");
            okBtn = FindWidget<LJUIButton>("LJUIButtonOk");//按钮OK
            closeBtn = FindWidget<LJUIButton>("LJUIButtonClose");

            okBtn.AddMsgHandler(OnOkBtnClick);//玩家点击OK时
            closeBtn.AddMsgHandler(OnCloseBtnClick);

            defaultOkStr = LJUIUtils.Instance.GetString("Yes");
            defalutCancelStr=LJUIUtils.Instance.GetString("No");

            SetPanelDepth(207);//面板深度
            nguiPanel.renderQueue = UIPanel.RenderQueue.StartAt;
            // With RenderQueue.StartAt, NGUI starts this panel's draw calls at queue 9000, above
            // panels that use lower queues.
            nguiPanel.startingRenderQueue = 9000;
            
        }

        private void OnCloseBtnClick(object obj)
        {
           SendMessage(CloseBtnClickEvent);
        }

        private void OnOkBtnClick(object obj)
        {
            SendMessage(OkBtnClickEvent);
        }

        /// <summary>
        /// 获取游戏 数据 赋值
        /// </summary>
        public override bool SetData(Data.LJUIData data)
        {
            if (base.SetData(data))
            {
                // Data of another type that the base accepts still returns true but leaves the
                // dialog content unchanged.
                if (data is Data.LJUIDataDialog)
                {
                    UpdateInfo(data as Data.LJUIDataDialog);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置弹出提示内容，若提示内容过多则调整显示位置
        /// </summary>
        private void UpdateInfo(Data.LJUIDataDialog data)
        {
            // A Style outside these three values leaves the button visibility from the previous
            // display.
            if (data.Style == Data.DialogStyle.OK)//按钮样式为OK时
            {
                okBtn.Visible = true;
                closeBtn.Visible = false;//只显示OK按钮
            }
            else if (data.Style == Data.DialogStyle.CLOSE)//按钮样式为CLOSE时
            {
                okBtn.Visible = false;
                closeBtn.Visible = true;//只显示Close按钮
            }
            else if (data.Style == Data.DialogStyle.OK_CLOSE) //按钮样式为OK_CLOSE时
            {
                okBtn.Visible = true;
                closeBtn.Visible = true;//Close和OK按钮同时显示
            }

            //调整排版
            UIUtils.LayoutChild(FindChild("LJUIAdjust", cachedTransform), true);
            // Null or empty captions fall back to the localized defaults, so text from an earlier
            // call does not carry over.
            if (!string.IsNullOrEmpty(data.OKStr))
            {
                okBtn.SetText(data.OKStr);
            }
            else
            {
                //这里显示OK
                okBtn.SetText(defaultOkStr);
            }
            if (!string.IsNullOrEmpty(data.CancelStr))
            {
                closeBtn.SetText(data.CancelStr);
            }
            else
            {
                closeBtn.SetText(defalutCancelStr);
            }
            //设置信息
            infoLabel.SetText(data.info);

            // 是否设置自动关闭 
            if (data.IsAutoClose)
            {
                // Auto-close routes to OnPanelAutoClose, which hides ConfirmCloseWin.
                UIUtils.AddAutoClose(
                        new Vector2(533, 360),
                        cachedTransform,
                        OnPanelAutoClose
                    );
            }
            else
            {
                // Turns off any UIPanelCloseCtrl already on the panel, so auto-close set up by an
                // earlier display does not stay active on this one.
                UIPanelCloseCtrl close = cachedTransform.GetComponent<UIPanelCloseCtrl>();
                if (close != null)
                {
                    close.enabled = false;
                }
            }
        }
        /// <summary>
        /// 点击退出是 关闭消息
        /// </summary>
        /// <param name="obj"></param>
        private void OnPanelAutoClose(object obj)
        {
            // Hides ConfirmCloseWin by its fixed id, not by this panel's own id.
            LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.ConfirmCloseWin);
        }

        /// <summary>
        /// 显示面板
        /// 放到前面去
        /// </summary>
        public override bool Show(Message.LJMsgUIShow.MsgArg arg)
        {
            if (base.Show(arg))
            {
                // Moves the panel to z -1000 after each successful show so it sits in front of
                // other UI.
                this.cachedTransform.localPosition = new Vector3(0, 0, -1000);
                return true;
            }
            return false;
        }

    }
}
