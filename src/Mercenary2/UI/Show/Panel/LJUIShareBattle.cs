/*
 * Shows the battle share panel. On each successful show it initialises the share SDK, clears the
 * input text and, when a battle exists, shows that battle's screen picture. Each of the two
 * buttons first sends a share operation on 184 and then passes the typed text to a share call: the
 * WeiXin button to ShareWechatMessage and the Web button to ShareSinaMessage. The widgets are
 * found in IntialValues, which must run before Show.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Logic.Battle;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Widget;
using System;

namespace Cymevel.Mercenary2.UI.Show.Panel {
    public class LJUIShareBattle : LJUIPanel {

        LJUIButton wechatBtn;

        LJUIButton weiboBtn;

        LJUIInput shareText;

        LJUIImage shareImg;

        public LJUIShareBattle(int id) : base(id) {
        }
        public override bool Show(LJMsgUIShow.MsgArg arg) {
            if (base.Show(arg)) {
                // The SDK initialisation runs again on every successful show.
                LJShare.Instance.ShareSDKInit();
                this.InitialUI();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs on every show, so text left from an earlier share is cleared.
        /// </summary>
        void InitialUI() {
            //设置Input文字
            shareText.SetText("");
            //设置图片
            if (LJBattle.Instance != null) {
                // When no battle instance exists, this step is skipped and the image keeps
                // whatever it showed before.
                this.shareImg.SetTexture(LJBattle.Instance.ScreenPicture, null);
            }
        }

        public override void IntialValues() {

            this.wechatBtn = base.FindWidget<LJUIButton>("LJUIButtonWeiXin", (UnityEngine.Transform)null, true);
            this.weiboBtn = base.FindWidget<LJUIButton>("LJUIButtonWeb", (UnityEngine.Transform)null, true);
            this.shareText = base.FindWidget<LJUIInput>("LJUIShareInput", (UnityEngine.Transform)null, true);
            this.shareImg = base.FindWidget<LJUIImage>("LJUIImagePhoto", (UnityEngine.Transform)null, true);

            this.wechatBtn.AddMsgHandler(new LJUIEventWidget.MessageListener(OnShareWechat));
            this.weiboBtn.AddMsgHandler(new LJUIEventWidget.MessageListener(OnShareWeixin));
        }
        /// <summary>
        /// 微信分享按钮点击
        /// </summary>
        /// <param name="obj"></param>
        void OnShareWechat(Object obj) {
            // The share operation is sent before the SDK call, so it goes out whatever that call
            // does.
            LJDtPlayerMe.OPCharShare op = new LJDtPlayerMe.OPCharShare();
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(184, new LJDtOperationParam[] { op }));

            LJShare.Instance.ShareWechatMessage(this.shareText.GetText());
        }
        /// <summary>
        /// 微博分享按钮点击
        /// </summary>
        /// <param name="obj"></param>
        void OnShareWeixin(Object obj) {
            // This follows the same order as the other button: the operation on 184 first, then
            // the SDK share.
            LJDtPlayerMe.OPCharShare op = new LJDtPlayerMe.OPCharShare();
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(184, new LJDtOperationParam[] { op }));
            LJShare.Instance.ShareSinaMessage(this.shareText.GetText());
        }
    }
}
