/*
 * Drives the game-settings panel: it routes each button event string from the panel to a handler
 * and reaches data and other panels only through LJGame messages and LJUIUtils. Initial subscribes
 * to login data changes and requests all game info. The subscription is removed again when the
 * panel reports PanelDestory, so the two calls must stay paired. Account-binding results arrive in
 * OnDataChange. It either confirms the bind, or offers through a dialog to switch to the account
 * already tied to those credentials. That account's Guid waits in tempGuid until the dialog is
 * answered.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using System.Collections.Generic;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    /// Logic half of the game-settings screen; its panel is cast to LJUIPanelGameSetting in
    /// Initial, and every button reaches this class as a string event.
    /// </summary>
    public class LJUILogicGameSetting : LJUILogic
    {
        /// <summary>
        /// Typed view of Panel, set in Initial; OnDataChange uses it to refresh the link button, so
        /// it is null until Initial has succeeded.
        /// </summary>
        private LJUIPanelGameSetting thisPanel;
        /// <summary>
        /// Guid of the account offered in the reload dialog; OnDataChange writes it before the
        /// dialog opens and OnCallBackDialogLoad reads it when the player answers.
        /// </summary>
        private string tempGuid = string.Empty;
        /// <summary>
        /// Filled from the game-info query reply and stays empty until that reply arrives.
        /// </summary>
        private string FeedbackUrl = string.Empty;

        public LJUILogicGameSetting(byte id, LJUIPanel panel)
            : base(id, panel)
        {
        }

        /// <summary>
        /// Returns false without registering anything when base initialization fails; otherwise
        /// hooks panel messages, subscribes to login changes and requests game info.
        /// </summary>
        protected override bool Initial()
        {
            bool result = false;

            if (base.Initial())
            {
                thisPanel = (LJUIPanelGameSetting)Panel;

                //面板通讯
                Panel.AddMsgHandler(OnPanelMsgHandler);

                // The same OnDataChange method is unsubscribed on PanelDestory, so the handler
                // passed here and there must match.
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtLogin, OnDataChange));
                // The reply comes back asynchronously to OnDataQuery; QPAll asks for the whole
                // game-info record.
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtGameInfo, OnDataQuery,
                        new LJDtQueryParam[] { new LJDtGameInfo.QPAll() }));

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Replies that are not LJDtGameInfo are ignored, leaving FeedbackUrl unchanged.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtGameInfo)
            {
                LJDtGameInfo showInfo = data as LJDtGameInfo;
                FeedbackUrl = showInfo.FeedbackUrl;
            }
        }

        /// <summary>
        /// Lifecycle enums go to ProcessPanelBaseMessage and strings are matched against the
        /// panel's event constants; a string that matches none of them is ignored.
        /// </summary>
        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is string)
            {
                string message = (string)obj;

                if (message.CompareTo(LJUIPanelGameSetting.CloseBtnClickEvent)
                     == 0)
                {
                    // Closing does not just hide this panel; HidePanel also reopens the Setting
                    // panel.
                    HidePanel();
                }
                else if (message.CompareTo(LJUIPanelGameSetting.ActivateBtnEvent)
                        == 0)
                {
                    OnClickActiveBtn();
                }
                else if (message.CompareTo(LJUIPanelGameSetting.BlackBtnClickEvent)
                        == 0)
                {
                    OnBlackBtnClick();
                }
                else if (message.CompareTo(LJUIPanelGameSetting.BackBtnClickEvent)
                        == 0)
                {
                    OnBackBtnClick();
                }
                else if (message.CompareTo(LJUIPanelGameSetting.ChangeIdBtnClickEvent)
                        == 0)
                {
                    OnChangeIdBtnClick();
                }
                else if (message.CompareTo(LJUIPanelGameSetting.LinkDeviceBtnClickEvent)
                        == 0)
                {
                    OnLinkDeviceBtnClick();
                }
                else if (message.CompareTo(LJUIPanelGameSetting.SwitchServerBtnClickEvent)
                        == 0)
                {
                    OnSwitchServerBtnClick();
                }
                else if (message.CompareTo(LJUIPanelGameSetting.ForumBtnClickEvent)
                        == 0)
                {
                    OnFormBtnClick();
                }
                else if (message.CompareTo(LJUIPanelGameSetting.TribuneBtnClickEvent)
                        == 0)
                {
                    OnTribuneBtnClick();
                }
            }
        }

        /// <summary>
        /// Only PanelDestory is handled: it removes the login change handler added in Initial, so
        /// no login callbacks reach this logic after its panel is gone.
        /// </summary>
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            if (message == LJUIDefine.PanelBaseMessage.PanelDestory)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtLogin, OnDataChange));
            }
        }

        /// <summary>
        /// 隐藏界面
        /// </summary>
        private void HidePanel()
        {
            // Hide first, then reopen Setting; LJUILogicSetting.OnGameSettingBtnClick performs the
            // reverse pair, so the two panels swap in place.
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.GameSetting);
            // 显示设置界面
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.Setting, true, false, true);
        }

        /// <summary>
        /// Only LJDtLogin changes are handled; each OPBindAccountRes in changeParams is processed
        /// in order, and any other operation params are skipped.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            LJDtLogin dataLogin = data as LJDtLogin;

            if (dataLogin != null)
            {
                LJDtOperationParam paramInfo = null;

                for (int i = 0; i < changeParams.Count; i++)
                {
                    paramInfo = changeParams[i];

                    if (paramInfo is LJDtLogin.OPBindAccountRes)
                    {
                        //账号关联响应
                        LJDtLogin.OPBindAccountRes res = paramInfo as LJDtLogin.OPBindAccountRes;

                        // On success the tip is shown, the guest flag is cleared and the panel's
                        // link button is refreshed.
                        if (res.Res.ErrorCode == (short)LJAccountErrorEnum.Succeed)//成功
                        {
                            LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.BindAccountSucceed, string.Empty);
                            // With this flag cleared, OnLinkDeviceBtnClick opens the bind panel
                            // instead of showing a tip.
                            LJGlobal.notLoginAccount = false;

                            //发送新账号信息到账号服务器
                            SendNewInfoToIdServer();
                            thisPanel.SetLinkBtn();
                        }
                        else
                        {
                            // A failure that carries NewInfo means the credentials already belong
                            // to another account and a dialog is offered; a failure without
                            // NewInfo shows nothing.
                            if (res.Res.NewInfo != null)
                            {
                                // Kept for OnCallBackDialogLoad, which runs later, once the dialog
                                // closes.
                                tempGuid = res.Res.NewInfo.Guid;

                                //弹出提示界面，是否重新加载账号，由oldinfo换成newinfo,如果点击否，则弹出账户登录界面
                                string tips = string.Format(LJUIUtils.Instance.GetString("LoadingWarning"), res.Res.NewInfo.Level);

                                LJUIUtils.Instance.ShowUIDialog(tips, LJUIUtils.Instance.GetString("Yes"),
                                                                             LJUIUtils.Instance.GetString("No"), DialogStyle.OK_CLOSE,
                                                                             OnCallBackDialogLoad, false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 点击重新加载回话框，点击OK选项，会有之前帐号信息切换到新账号信息
        /// </summary>
        /// <param name="obj"></param>
        private void OnCallBackDialogLoad(object obj)
        {
            // OK stores tempGuid as the login Guid and relogs, so the next login uses the other
            // account; any other answer clears AccountId.
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                LJPlayerSetting.Instance.LoginGuid = tempGuid;
                LJGlobal.notLoginAccount = false;
                // ReLogin runs after LoginGuid is written, so the new session picks up the other
                // account.
                LJGame.Instance.ReLogin();
            }
            else
            {
                //UI上Login会有出战界面的接口，角色帐号为空和绑定帐号设置也为空后登录的时候就通过这个判断当前是否是游客账号
                LJPlayerSetting.Instance.AccountId = null;
            }
        }

        private void SendNewInfoToIdServer()
        {
        }

        /// <summary>
        /// 点击了激活礼包按钮
        /// </summary>
        private void OnClickActiveBtn()
        {
            // The gift-code panel opens non-modal and auto-closing; LJUIPanelActive handles its
            // input.
            LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
            arg.IsModel = false;
            arg.IsCloseAuto = true;
            LJGame.Instance.SendMessage(this, MsgTarget.UI,
                new LJMsgUIShow((byte)LJUIDefine.PanelId.Active, arg));
        }

        /// <summary>
        /// 点击了黑市按钮
        /// </summary>
        private void OnBlackBtnClick()
        {
            LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
            // Unlike the gift-code panel, the Dealer panel opens modal.
            arg.IsModel = true;
            arg.IsCloseAuto = true;
            LJGame.Instance.SendMessage(this, MsgTarget.UI,
                new LJMsgUIShow((byte)LJUIDefine.PanelId.Dealer, arg));
        }

        /// <summary>
        /// 点击了后退按钮
        /// 切换账号
        /// </summary>
        private void OnBackBtnClick()
        {
            // Logout needs confirmation; only an OK answer in OnCallBackDialogBackToLogin relogs.
            LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("WhetherLogout"),
                                                LJUIUtils.Instance.GetString("Yes"),
                                                LJUIUtils.Instance.GetString("No"), DialogStyle.OK_CLOSE,
                                                OnCallBackDialogBackToLogin, false);
        }

        /// <summary>
        /// 零食方法
        /// </summary>
        private void OnChangeIdBtnClick()
        {
        }

        private void OnGPLoginRes(bool success)
        {
            if (success && Social.localUser != null)
            {
                LJPlayerSetting.Instance.AccountId = Social.localUser.id;
                //账号关联
                LJDtLogin.OPBindAccount bindAccountParam = new LJDtLogin.OPBindAccount();
                bindAccountParam.Account = Social.localUser.id;
                bindAccountParam.AccountType = LJAccountTypeEnum.Google;
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtLogin, bindAccountParam));
            }
            else
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.GameServeBindYouSelf, string.Empty);
            }
        }

        /// <summary>
        /// 点击登出的回调事件
        /// </summary>
        /// <param name="obj"></param>
        private void OnCallBackDialogBackToLogin(object obj)
        {
            // Any answer other than OK leaves the current session untouched.
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                LJGame.Instance.ReLogin();
            }
        }

        /// <summary>
        /// 点击了账号关联按钮
        /// </summary>
        private void OnLinkDeviceBtnClick()
        {
            // While notLoginAccount is set the player gets a tip instead of the bind panel;
            // OnDataChange and OnCallBackDialogLoad clear the flag.
            if (LJGlobal.notLoginAccount)
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.NoLoginAccountTip, string.Empty);
            }
            else
            {
                //显示设备关联界面
                LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.BindAccount, true, false, false);
            }
        }

        /// <summary>
        /// 点击了切换服务器按钮
        /// </summary>
        private void OnSwitchServerBtnClick()
        {
            //显示服务器选择页面
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.BgLogin, true, true, false);
        }

        private void OnFormBtnClick()
        {
        }

        private void OnTribuneBtnClick()
        {
            // The link is read from the localized strings, and nothing opens when the lookup
            // yields null or empty.
            string url = LJUIUtils.Instance.GetString("MfaceFeedBackUrl");

            if (!string.IsNullOrEmpty(url))
            {
                Application.OpenURL(url);
            }
        }
    }
}
