/*
 * Handles the messages of the account screen. On the login button it copies the typed account and
 * password from the panel's own data into the shared LJUIDataLoginAccount instance, then closes.
 * On the close button it only closes. Closing hides the panel and then calls the login main
 * screen's callback.
 */
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    ///     帐号界面逻辑类: 输入的帐号和密码交给帐号数据, 关闭界面后通知登录主界面
    /// </summary>
    public class LJUILogicLoginAccount : LJUILogic
    {
        public LJUILogicLoginAccount(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        protected override bool Initial()
        {
            if (!base.Initial())
            {
                return false;
            }

            // The handler is registered only after the base setup succeeds, so a failed Initial
            // leaves the panel's buttons with no effect.
            Panel.AddMsgHandler(OnPanelMsgHandler);
            return true;
        }

        private void OnPanelMsgHandler(object obj)
        {
            string message = obj as string;
            if (message == LJUIPanelLoginAccount.LoginBtnEvent)
            {
                LJUIDataLoginAccount input = Panel.GetData(typeof(LJUIDataLoginAccount)) as LJUIDataLoginAccount;
                LJUIDataLoginAccount account = LJUIDataLoginAccount.Instance;
                // The values are copied into the singleton before Close, so the callback Close
                // fires already sees the new account and password.
                account.account = input.account;
                account.password = input.password;
                Close();
            }
            else if (message == LJUIPanelLoginAccount.CloseBtnEvent)
            {
                Close();
            }
        }

        /// <summary>
        ///     关闭帐号界面, 登录主界面保存帐号并刷新
        /// </summary>
        private void Close()
        {
            // The panel is hidden first and the callback comes second. The callback is skipped if
            // none is set, and it always gets null.
            LJUIUtils.Instance.HidePanel(ID);
            LJUIDataLoginMain data = LJUIDataLoginMain.Instance;
            if (data.accountCloseCallBack != null)
            {
                data.accountCloseCallBack(null);
            }
        }
    }
}
