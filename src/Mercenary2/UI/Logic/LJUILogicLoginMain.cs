/*
 * Runs the login main screen, from showing the server list through connecting and logging in to
 * entering the game or a virtual fight. When the panel is shown, it asks the data layer for game
 * info to build the server list, reloads stored credentials and starts a login through the current
 * platform's SDK. The login button acts on LJUIDataLoginMain.AccountBtnIsUse: when it is set, the
 * button starts an account or SDK login; when it is clear, the button connects to the address held
 * in the LJGlobal Save fields. After a connection, a chain of callbacks runs: OnConnected, an
 * optional guid login, SendLoginAccountToServer, OnLogined, OnGetServerTime and OnGetCharInfo, and
 * OnGetCharInfo hides the panel and picks the next game state. A second path, for switching
 * platforms, reconnects to the saved address and confirms the switch through OnDataChange. State
 * moves between these steps through LJGlobal static fields and the LJUIDataLoginMain,
 * LJUIDataLoginAccount and LJUIDataLoginServer singletons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using JsonFx.Json;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.Mercenary2.Data.ProtectedData;
using Cymevel.Mercenary2.Logic.Guide;
using Cymevel.Mercenary2.Main;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.TalkingDataShareSdk;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;
using LJUIUtils = Cymevel.Mercenary2.UI.Utils.LJUIUtils;

namespace Cymevel.Mercenary2.UI.Logic
{
    /// <summary>
    ///     登录主界面逻辑类
    /// </summary>
    public class LJUILogicLoginMain : LJUILogic
    {
        /// <summary>
        /// PlayerPrefs key that GetChangeFlag reads.
        /// </summary>
        private const string GameFlagChangeID = "FlagChangeidPrefs";
        /// <summary>
        /// Set by the cast in Initial; every panel update in this class goes through it, so Initial
        /// must run before any panel message or SDK callback arrives.
        /// </summary>
        private LJUIPanelLoginMain loginPanel;
        /// <summary>
        /// Stays null until the game-info query answers in OnDataQueried; while it is null,
        /// UpdateGame returns false. SetDefaultServer indexes its GameServerInfos list with the
        /// selected server index.
        /// </summary>
        private LJDtGameInfo gameInfo;
        private LJJoyoShareSDK joyoSDK;
        /// <summary>
        /// Static and shared by all instances; GetChangeFlag overwrites it on each call.
        /// </summary>
        public static string FlagChangeID;
        /// <summary>
        /// Time at which the identity-server request started; GetServerInfoFromIdServer compares it
        /// with the time after the response to enforce its 7-second limit.
        /// </summary>
        private DateTime beginTime = DateTime.MinValue;
        /// <summary>
        ///     构造方法
        /// </summary>
        public LJUILogicLoginMain(byte id, LJUIPanel panel)
            : base(id, panel)
        {

        }

        /// <summary>
        /// Reads the stored flag from PlayerPrefs, caches it in the static FlagChangeID and returns
        /// it; Unity's GetString gives an empty string when the key has never been saved.
        /// </summary>
        public string GetChangeFlag()
        {
            FlagChangeID = string.Empty;
            FlagChangeID = PlayerPrefs.GetString(GameFlagChangeID);
            return FlagChangeID;
        }

        /// <summary>
        ///     逻辑类的初始化方法
        /// </summary>
        /// <returns></returns>
        protected override bool Initial()
        {
            // If the base class fails, no handler or callback gets registered and the logic stays
            // inactive.
            if (!base.Initial())
            {
                return false;
            }

            // Lifecycle events arrive as PanelBaseMessage values and button clicks arrive as
            // strings; OnPanelMsgHandler tells the two apart.
            Panel.AddMsgHandler(OnPanelMsgHandler);

            // The cast throws InvalidCastException if the panel given to the constructor is not an
            // LJUIPanelLoginMain.
            loginPanel = (LJUIPanelLoginMain) Panel;
            //隔离数据与界面
            LJUIDataLoginMain data = LJUIDataLoginMain.Instance;
            // OnSelServer runs when a server is picked in the server window, and OnAccountCloseCB
            // runs when the account window closes; both turn the main panel's controls back on.
            data.selServerCallBack += OnSelServer;
            data.accountCloseCallBack += OnAccountCloseCB;
            // Analytics event that records that the login page was entered.
            LJTalkingDataShareSdkScript.Instance.OnEvent("300001-进入登录页面",null);
            if (LJGlobal.PlatformType == GameLoginPlatform.GLP_JOYO)
            {
                // The SDK component is looked up on the UI camera; if it is not there, the success
                // and logout callbacks are not registered and an SDK login result never reaches
                // UILoginResultSuccess.
                joyoSDK = UICamera.mainCamera.transform.GetComponent<LJJoyoShareSDK>();
                if (null!=joyoSDK)
                {
                    joyoSDK.setOnLoginSuccessCallBack(UILoginResultSuccess);
                    joyoSDK.setOnLogoutCallBack(UILogoutResult);
                }
            }
            if (LJGlobal.PlatformType == GameLoginPlatform.GLP_MFACE360)
            {
                // The GLP_MFACE360 login manager reports success through the same
                // UILoginResultSuccess used by the GLP_JOYO SDK.
                MfaceLoginMgr.Instance.SetOnLoginSuccessCallBack(UILoginResultSuccess);
            }
            // Queries the switch-platform data once at start-up; its results, and later operation
            // results, come back through OnDataChange, which the next line registers.
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtSwitchPlatform, null, new LJDtSwitchPlatform.QPBase()));
            // This handler is removed again on PanelDestory in ProcessPanelBaseMessage; the method
            // group gives an equal delegate, so the removal matches.
            LJGame.Instance.SendMessage(this, MsgTarget.Data,new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtSwitchPlatform,OnDataChange));
            return true;
        }
       

        /// <summary>
        /// Routes panel messages by their runtime type; any other type is ignored.
        /// </summary>
        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                // The boxed enum is unboxed as int and then cast back, which works only while
                // PanelBaseMessage has int as its underlying type.
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage) (int) obj);
            }
            else if (obj is string)
            {
                ProcessPanelMessage((string) obj);
            }
        }

        /// <summary>
        /// SDK success callback: it stores the account name as the player setting, the account data
        /// and the current account. It clears AccountBtnIsUse so the next login click connects
        /// instead of starting another login. It then fetches the server address from the identity
        /// server, which connects on its own once it succeeds.
        /// </summary>
        public void UILoginResultSuccess(string name)
        {
            // OnConnected reads this flag when it decides whether to send a guid login before the
            // account login.
            LJGlobal.notLoginAccount = false;
            LJPlayerSetting.Instance.AccountId = name;
            LJUIDataLoginAccount.Instance.account = name;
            // With this cleared, OnLoginBtnClick takes its connect branch.
            LJUIDataLoginMain.Instance.AccountBtnIsUse = false;
            loginPanel.SetAccountButtonVisible(true);
            //设置可点击
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(false, false));
            loginPanel.SetData(LJUIDataLoginMain.Instance);
            Debug.Log("UILoginResultSuccess");
            // Starts the identity-server request with server id -1.
            OnAccountLoginRes();
        }

        /// <summary>
        /// Failure counterpart of UILoginResultSuccess: it hides the account button and makes the
        /// UI clickable again without changing any login data.
        /// </summary>
        public void UILoginResultFalse()
        {
            loginPanel.SetAccountButtonVisible(false);
            //设置可点击
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(false, false));
        }

        /// <summary>
        /// SDK logout callback that only makes the UI clickable again.
        /// </summary>
        public void UILogoutResult()
        {
            //设置可点击
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(false, false));
        }

        /// <summary>
        /// PanelShow reloads the server list and stored credentials and starts the SDK login. It
        /// then handles at most one of two one-shot LJGlobal flags, and each flag is cleared so the
        /// next show does not repeat it. PanelHide does nothing, and PanelDestory removes the
        /// data-change handler.
        /// </summary>
        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            switch (message)
            {
                case LJUIDefine.PanelBaseMessage.PanelShow:
                    // This runs before SwitchPlatform is cleared below, so if the game-info answer
                    // comes back during this call, SetDefaultServer still sees the flag set and
                    // leaves the saved address alone.
                    OnGetServerInfo();

                    if (LJGlobal.PlatformType == GameLoginPlatform.GLP_JOYO)
                    {
                        LJJoyoShareSDK.Login();
                    }
                    else if (LJGlobal.PlatformType == GameLoginPlatform.GLP_ANDROID)
                    {
                        // On GLP_ANDROID the result comes back through AndroidloginResultCallBack.
                        SDKScript.login(AndroidloginResultCallBack);
                    }

                    // Auto-login path: the start button is disabled and the stored server id is
                    // fetched again from the identity server. A successful parse there ends in
                    // OnMfaceAutoLogin, so the player connects without clicking.
                    if (LJGlobal.DonotClickLoginBtn)
                    {
                        Debug.Log("LJGlobal.DonotClickLoginBtn");

                        loginPanel.EnalbeStartButton(false);
                        LJGlobal.DonotClickLoginBtn = false;
                        LJUIDataLoginMain.Instance.AccountBtnIsUse = false;
                        LJCoroutiner.StartCoroutine(GetServerInfoFromIdServer(LJGlobal.SaveServerId));
                    }
                    else if (LJGlobal.SwitchPlatform)
                    {
                        LJGlobal.SwitchPlatform = false;
                        // Reconnects to the address saved in LJGlobal; the confirmation dialog
                        // then comes from OnDataChange.
                        OnSwitchPlatform();
                    }
                    break;
                case LJUIDefine.PanelBaseMessage.PanelHide:
                    break;
                case LJUIDefine.PanelBaseMessage.PanelDestory:
                    // Undoes the registration made in Initial so the destroyed logic no longer
                    // receives switch-platform changes.
                    LJGame.Instance.SendMessage(this, MsgTarget.Data,
                        new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtSwitchPlatform, OnDataChange));
                    break;
            }
        }

        /// <summary>
        /// Button events are the string constants defined on the panel; unknown strings are
        /// ignored.
        /// </summary>
        private void ProcessPanelMessage(string message)
        {
            switch (message)
            {
                case LJUIPanelLoginMain.LoginBtnClickEvent:
                    OnLoginBtnClick();
                    break;
                case LJUIPanelLoginMain.AccountBtnClickEvent:
                    OnAccountBtnClick();
                    break;
                case LJUIPanelLoginMain.ServerBtnClickEvent:
                    OnServerBtnClick();
                    break;
            }
        }

        /// <summary>
        /// Static dictionary that is not referenced in this class.
        /// </summary>
        private static Dictionary<string, int> lr;
        /// <summary>
        /// Handles switch-platform changes, and ignores data of any other type. A query result
        /// without AccountInfo sends the switch operation right away with the saved code. With
        /// AccountInfo, it asks first: for example, the same server with no charge gives the
        /// NoChargeSameServer text, and a different server gives DifferentServer whatever the
        /// charge. An operation result finishes the switch by running the normal OnConnected path
        /// on the login data saved earlier.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            LJDtSwitchPlatform switchData = data as LJDtSwitchPlatform;
            if (switchData != null)
            {
                LJDtOperationParam tempDtOperationParam = null;
                for (int i = 0; i < changeParams.Count; i++)
                {
                    tempDtOperationParam = changeParams[i];
                    if (tempDtOperationParam is LJDtSwitchPlatform.OPSwitchPlatformQueryRes)
                    {
                        LJDtSwitchPlatform.OPSwitchPlatformQueryRes res =
                            tempDtOperationParam as LJDtSwitchPlatform.OPSwitchPlatformQueryRes;
                        // No account exists on the target, so there is nothing to warn about and
                        // the switch goes ahead without a dialog.
                        if (res.Res.AccountInfo == null)
                        {
                            LJDtSwitchPlatform.OPSwitchPlatform op = new LJDtSwitchPlatform.OPSwitchPlatform();
                            op.code = LJGlobal.SaveSwitchPlatformCode;
                            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                                new LJMsgDtOperation(LJDataGlobal.IdDtSwitchPlatform, op));
                        }
                        else
                        {
                            bool charged = res.Res.AccountInfo.IsCharge;
                            bool sameServer = LJGlobal.SameServer;
                            string msgKey = string.Empty;
                            // The three conditions cover all four combinations of sameServer and
                            // charged, so exactly one key is assigned.
                            if (sameServer && !charged)
                            {
                                msgKey = LJUIUtils.Instance.GetString("NoChargeSameServer");
                            }
                            if (sameServer && charged)
                            {
                                msgKey = LJUIUtils.Instance.GetString("ChargedSameServer");
                            }
                            if (!sameServer)
                            {
                                msgKey = LJUIUtils.Instance.GetString("DifferentServer");
                            }
                            LJUIUtils.Instance.ShowUIDialog(msgKey, LJUIUtils.Instance.GetString("Yes"),
                                                            LJUIUtils.Instance.GetString("No"), DialogStyle.OK_CLOSE,
                                                            OnSwitchPlatformConfirm,false);
                        }
                    }
                    else if (tempDtOperationParam is LJDtSwitchPlatform.OPSwitchPlatformRes)
                    {
                        // connectData is set in OnSwitchPlatformConnected; if it is still null,
                        // OnConnected only sets AccountBtnIsUse and returns.
                        OnConnected(connectData);
                    }
                }
            }
        }

        /// <summary>
        /// Dialog callback: it sends the switch operation only when the player chose Ok; any other
        /// choice leaves the platform unchanged.
        /// </summary>
        private void OnSwitchPlatformConfirm(object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                LJDtSwitchPlatform.OPSwitchPlatform op = new LJDtSwitchPlatform.OPSwitchPlatform();
                op.code = LJGlobal.SaveSwitchPlatformCode;
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                        new LJMsgDtOperation(LJDataGlobal.IdDtSwitchPlatform, op));
            }
        }

        /// <summary>
        /// Works like SendConnect but sends no analytics event and does not update the SDK server
        /// fields. Its callback goes on to query the switch-platform state instead of logging in.
        /// </summary>
        private void OnSwitchPlatform()
        {
            // The disconnect query is sent before the connect query so that the login data
            // receives them in that order.
            LJDtLogin.QPDisConnect disConnect = new LJDtLogin.QPDisConnect();
            disConnect.Refresh = true;
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                                        new LJMsgDtQuery(LJDataGlobal.IdDtLogin, null, disConnect));
            LJDtLogin.QPConnectState param = new LJDtLogin.QPConnectState();
            param.ServerIp = LJGlobal.SaveServerIp;
            param.ServerPort = LJGlobal.SaveServerPort;
            param.ServerId = LJGlobal.SaveServerId;
            param.Refresh = true;
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                                        new LJMsgDtQuery(LJDataGlobal.IdDtLogin, OnSwitchPlatformConnected, param));
        }

        /// <summary>
        /// Login data returned by the switch-platform connection, kept until the switch operation
        /// result comes back in OnDataChange.
        /// </summary>
        private LJData connectData;

        /// <summary>
        /// Stores the connection data and then queries the switch-platform state; the answer comes
        /// back to OnDataChange as OPSwitchPlatformQueryRes.
        /// </summary>
        private void OnSwitchPlatformConnected(LJData data)
        {
            connectData = data;
            LJDtSwitchPlatform.OPSwitchPlatformQuery op = new LJDtSwitchPlatform.OPSwitchPlatformQuery();
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                                        new LJMsgDtOperation(LJDataGlobal.IdDtSwitchPlatform, op));
        }

        /// <summary>
        /// A pending forced update blocks everything else. After that, AccountBtnIsUse chooses
        /// between the account step, which opens a login window or starts an SDK login, and the
        /// connect step, which validates credentials for the platform and connects.
        /// </summary>
        private void OnLoginBtnClick()
        {
            if (UpdateGame())
                return;
            if (LJUIDataLoginMain.Instance.AccountBtnIsUse)
            {
                loginPanel.SetAccountButtonVisible(false);

                if (LJGlobal.PlatformType == GameLoginPlatform.GLP_LocolJoy)
                {
                    // The account window is modal and does not close by itself; opCtrlVisible
                    // stays false until OnAccountCloseCB or OnSelServer sets it back to true.
                    LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                    arg.IsModel = true;
                    arg.IsCloseAuto = false;
                    LJMsgUIShow msg = new LJMsgUIShow((byte) LJUIDefine.PanelId.Win_Login_Account, arg);
                    LJUIDataLoginMain data = LJUIDataLoginMain.Instance;
                    data.opCtrlVisible = false;
                    loginPanel.SetData(data);
                    LJGame.Instance.SendMessage(this, MsgTarget.UI, msg);
                }
                else if (LJGlobal.PlatformType == GameLoginPlatform.GLP_JOYO)
                {
                    // The result comes back through UILoginResultSuccess, which was registered in
                    // Initial.
                    LJJoyoShareSDK.Login();
                }
                else if (LJGlobal.PlatformType == GameLoginPlatform.GLP_GOOGLEPLAY)
                {
                    LJUIDataLoginMain.Instance.AccountBtnIsUse = false;
                    loginPanel.EnalbeStartButton(false);
                    loginPanel.SetAccountButtonVisible(false);
                    // On success, OnAccountLoginRes fetches the server address from the identity
                    // server, and that request connects automatically.
                    LJLoginManager.Instance.Login(OnAccountLoginRes);
                }
                else if (LJGlobal.PlatformType == GameLoginPlatform.GLP_GAMECENTER)
                {
                    LJUIDataLoginMain.Instance.AccountBtnIsUse = false;
                    loginPanel.EnalbeStartButton(false);
                    loginPanel.SetAccountButtonVisible(false);
                    LJLoginManager.Instance.Login(OnAccountLoginRes);
                }
                else if (LJGlobal.PlatformType == GameLoginPlatform.GLP_APP)
                {
                }
                else if (LJGlobal.PlatformType == GameLoginPlatform.GLP_MFACE360)
                {
                    LJUIDataLoginMain.Instance.AccountBtnIsUse = false;
                    loginPanel.EnalbeStartButton(false);
                    loginPanel.SetAccountButtonVisible(false);
                    // Success comes through the MfaceLoginMgr callback registered in Initial,
                    // which is UILoginResultSuccess.
                    MfaceLoginMgr.StartLogin();
                }
            }
            else
            {
                //设置登陆按钮不可点击
                loginPanel.EnalbeStartButton(false);
                // The start button is already disabled; every validation failure below must turn
                // it back on before it returns.
                if (LJGlobal.PlatformType == GameLoginPlatform.GLP_LocolJoy)
                {
                    LJUIDataLoginAccount account = LJUIDataLoginAccount.Instance;
                    string accountId = account.account;
                    string accountPassword = account.password;
                    // GLP_LocolJoy needs both fields: for example, account "a" with an empty
                    // password shows the dialog and no connection is made.
                    if (string.IsNullOrEmpty(accountId) || string.IsNullOrEmpty(accountPassword))
                    {
                        LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("PasswordCannotNull"),
                            string.Empty, string.Empty, DialogStyle.OK, null);
                        loginPanel.EnalbeStartButton(true);
                        return;
                    }

                    // The index is saved under "serverindex", but the connection itself uses the
                    // address in the LJGlobal Save fields.
                    LJStateStorage.SaveData("serverindex", LJUIDataLoginMain.Instance.selServerIndex);
                    SendConnect(LJUIDataLoginMain.Instance.selServerIndex);
                }
                else if (LJGlobal.PlatformType == GameLoginPlatform.GLP_JOYO)
                {
                    // GLP_JOYO checks only the account, because the SDK supplies no password.
                    if (string.IsNullOrEmpty(LJUIDataLoginAccount.Instance.account))
                    {
                        LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("accountCannotNull"), string.Empty,
                           string.Empty, DialogStyle.OK, null);
                        loginPanel.EnalbeStartButton(true);
                        return;
                    }
                    LJStateStorage.SaveData("serverindex",
                            LJUIDataLoginMain.Instance.selServerIndex);
                    SendConnect(LJUIDataLoginMain.Instance.selServerIndex);
                }
                else if (LJGlobal.PlatformType == GameLoginPlatform.GLP_GAMECENTER)
                {
                    // GLP_GAMECENTER and GLP_GOOGLEPLAY make no credential check at this step.
                    LJStateStorage.SaveData("serverindex",
                            LJUIDataLoginMain.Instance.selServerIndex);
                    SendConnect(LJUIDataLoginMain.Instance.selServerIndex);
                }
                else if (LJGlobal.PlatformType == GameLoginPlatform.GLP_APP)
                {
                }
                else if (LJGlobal.PlatformType == GameLoginPlatform.GLP_GOOGLEPLAY)
                {
                    LJStateStorage.SaveData("serverindex",
                            LJUIDataLoginMain.Instance.selServerIndex);
                    SendConnect(LJUIDataLoginMain.Instance.selServerIndex);
                }
            }
        }

        /// <summary>
        /// Saves the selected index and connects. GetServerInfo calls it after storing a parsed
        /// server address, which is how the automatic logins reach SendConnect.
        /// </summary>
        public void OnMfaceAutoLogin()
        {
            LJStateStorage.SaveData("serverindex",
                    LJUIDataLoginMain.Instance.selServerIndex);
            SendConnect(LJUIDataLoginMain.Instance.selServerIndex);
        }

        /// <summary>
        /// Passes -1 as the server id to the identity-server request.
        /// </summary>
        private void OnAccountLoginRes()
        {
            LJCoroutiner.StartCoroutine(GetServerInfoFromIdServer(-1));
        }

        /// <summary>
        /// Logs the player out of the current account. It clears the credentials in memory and in
        /// storage so OnGetServerInfo will not reload them, logs out of the platform SDK and drops
        /// the server connection.
        /// </summary>
        private void OnAccountBtnClick()
        {
            loginPanel.SetAccountButtonVisible(false);

            LJUIDataLoginAccount account = LJUIDataLoginAccount.Instance;
            account.account = string.Empty;
            account.password = string.Empty;
            LJPlayerSetting.Instance.DeleteFiled("userName", false);
            LJPlayerSetting.Instance.DeleteFiled("userPassword", false);
            loginPanel.SetData(LJUIDataLoginMain.Instance);

            //退出界面退出
            if (LJGlobal.PlatformType == GameLoginPlatform.GLP_JOYO)
            {
                LJJoyoShareSDK.logout();
            }
            else if (LJGlobal.PlatformType == GameLoginPlatform.GLP_ANDROID)
            {
                SDKScript.logout();
            }

            LJDtLogin.QPDisConnect disConnect = new LJDtLogin.QPDisConnect();
            disConnect.Refresh = true;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtLogin, null, disConnect));
        }
        /// <summary>
        /// Android SDK login callback: it stores channel, platform id and session on SDKScript and
        /// uses the session as the account name, which SendLoginAccountToServer later sends. Unlike
        /// UILoginResultSuccess, it does not change AccountBtnIsUse or fetch server info.
        /// </summary>
        private void AndroidloginResultCallBack(string channel,String platformId, string Session)
        {
            SDKScript.Channel = channel;
            SDKScript.PlatformId = platformId;
            SDKScript.Session = Session;
            SDKScript.isLogin = true;
	
		    LJUIDataLoginAccount.Instance.account = Session;
	        //设置可点击
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDisable(false, false));
            loginPanel.SetData(LJUIDataLoginMain.Instance);
        }
        /// <summary>
        /// Opens the server selection window as a modal that closes by itself; a pick comes back
        /// through selServerCallBack to OnSelServer.
        /// </summary>
        private void OnServerBtnClick()
        {
            LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
            arg.IsModel = true;
            arg.IsCloseAuto = true;
            LJMsgUIShow msg = new LJMsgUIShow((byte) LJUIDefine.PanelId.Win_Login_Server, arg);
            LJGame.Instance.SendMessage(this, MsgTarget.UI, msg);
        }

        /// <summary>
        /// Requests all game info, which OnDataQueried handles, and fills the account data and the
        /// panel with the saved user name and password.
        /// </summary>
        private void OnGetServerInfo()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                                        new LJMsgDtQuery(LJDataGlobal.IdDtGameInfo, OnDataQueried, new LJData.QPAll()));
            string account = LJPlayerSetting.Instance.GetField<string>("userName", false);
            string password = LJPlayerSetting.Instance.GetField<string>("userPassword", false);
            LJUIDataLoginAccount data = LJUIDataLoginAccount.Instance;
            data.account = account;
            data.password = password;
            loginPanel.SetData(data);
        }

        /// <summary>
        /// Rebuilds the server list from the game info. The list is cleared first so that showing
        /// the panel again does not add duplicates, and its order follows GameServerInfos, which
        /// SetDefaultServer relies on.
        /// </summary>
        private void OnDataQueried(LJData data)
        {
            gameInfo = data as LJDtGameInfo;
            if (gameInfo == null)
            {
                return;
            }

            LJUIDataLoginServer dataLoginServer = LJUIDataLoginServer.Instance;
            dataLoginServer.serversData.Clear();
            dataLoginServer.NoticeState = gameInfo.NoticeState;
            dataLoginServer.NoticeUrl = gameInfo.NoticeUrl;
            for (int i = 0; i < gameInfo.GameServerInfos.Count; i++)
            {
                ServerData serverData = new ServerData();
                serverData.name = gameInfo.GameServerInfos[i].GameServerName;
                serverData.state = (byte) gameInfo.GameServerInfos[i].Status;
                serverData.Id = gameInfo.GameServerInfos[i].GameServerId;
                serverData.NoticeState = gameInfo.GameServerInfos[i].NoticeState;
                serverData.NoticeUrl = gameInfo.GameServerInfos[i].NoticeUrl;
                dataLoginServer.serversData.Add(serverData);
            }

            SetDefaultServer();
        }

        /// <summary>
        /// Picks the selected server from the stored "ServerSelIndex" and keeps it only when it is
        /// in range. For example, with 3 servers a stored "2" selects index 2, while "5" or an
        /// empty value falls back to index 0. A non-numeric value makes int.Parse throw
        /// FormatException.
        /// </summary>
        private void SetDefaultServer()
        {
            var dataLoginMain = LJUIDataLoginMain.Instance;
            var dataLoginServer = LJUIDataLoginServer.Instance;
            if (dataLoginServer.serversData.Count > 0)
            {
                string selIndex = LJPlayerSetting.Instance.GetField<string>("ServerSelIndex", false);

                int curIndex = 0;
                if (!string.IsNullOrEmpty(selIndex))
                {
                    curIndex = int.Parse(selIndex);
                }

                if (curIndex >= 0 && curIndex < dataLoginServer.serversData.Count)
                {
                    dataLoginMain.selData = dataLoginServer.serversData[curIndex];
                    dataLoginMain.selServerIndex = curIndex;
                }
                else
                {
                    dataLoginMain.selData = dataLoginServer.serversData[0];
                    dataLoginMain.selServerIndex = 0;
                }
                // 本地帐号登录连接选中服务器的地址; a platform switch keeps the address its code named
                if (!LJGlobal.SwitchPlatform)
                {
                    // serversData was built from GameServerInfos in the same order, so the
                    // selected index addresses the same server in both lists.
                    GameServerInfo info = gameInfo.GameServerInfos[dataLoginMain.selServerIndex];
                    LJGlobal.SaveServerId = info.GameServerId;
                    LJGlobal.SaveServerIp = info.GameServerIp;
                    LJGlobal.SaveServerPort = info.Port;
                    LJGlobal.SaveserverName = info.GameServerName;
                    LJGlobal.SaveServerState = info.Status;
                }
            }
            else
            {
                // With no servers, a placeholder marked as repairing is shown; the selected index
                // and the saved address are left unchanged.
                ServerData serverData = new ServerData();
                serverData.name = "No Found";
                serverData.state = (byte) ServerState.Repairing;
                dataLoginMain.selData = serverData;
            }
            dataLoginMain.opCtrlVisible = true;
            loginPanel.SetData(dataLoginMain);

            // Shows the update dialog if one is required; the result is not used here, and the
            // login button checks it again.
            UpdateGame();
        }

        /// <summary>
        /// The server window has already stored the selection; this only shows the main panel's
        /// controls again and refreshes the panel.
        /// </summary>
        private void OnSelServer(object obj)
        {
            LJUIDataLoginMain data = LJUIDataLoginMain.Instance;
            data.opCtrlVisible = true;
            loginPanel.SetData(data);
        }

        /// <summary>
        /// Saves the credentials entered in the account window so the next OnGetServerInfo reloads
        /// them, then refreshes the panel with both the main data and the account data.
        /// </summary>
        private void OnAccountCloseCB(object obj)
        {
            LJPlayerSetting.Instance.SaveField("userName", LJUIDataLoginAccount.Instance.account, false);
            LJPlayerSetting.Instance.SaveField("userPassword", LJUIDataLoginAccount.Instance.password, false);

            LJUIDataLoginMain data = LJUIDataLoginMain.Instance;
            data.opCtrlVisible = true;
            loginPanel.SetData(data);
            LJUIDataLoginAccount accountData = LJUIDataLoginAccount.Instance;
            loginPanel.SetData(accountData);
        }

        /// <summary>
        /// Drops any existing connection and then connects to the address in the LJGlobal Save
        /// fields; OnConnected continues the login.
        /// </summary>
        private void SendConnect(int index)
        {
            LJDtLogin.QPDisConnect disconnect = new LJDtLogin.QPDisConnect();
            disconnect.Refresh = true;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtLogin, null, disconnect));
            LJTalkingDataShareSdkScript.Instance.OnEvent("300002-点击进入游戏",null);
            LJDtLogin.QPConnectState param = new LJDtLogin.QPConnectState();
            param.ServerIp = LJGlobal.SaveServerIp;
            param.ServerPort = LJGlobal.SaveServerPort;
            param.ServerId = LJGlobal.SaveServerId;
            param.Refresh = true;
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                                        new LJMsgDtQuery(LJDataGlobal.IdDtLogin, OnConnected, param));
            // The SDK receives the chosen server's id and name as strings.
            SDKScript.serverId = param.ServerId.ToString();
            SDKScript.serverName = LJGlobal.SaveserverName;
        }

        /// <summary>
        /// Sets AccountBtnIsUse first, so that after any result, including a failure, the next
        /// click goes back to the account step. A network manager that reports Disconnected
        /// overrides the stored ConnectState. On success, the login is sent in the way that suits
        /// the platform; otherwise a dialog offers a retry.
        /// </summary>
        private void OnConnected(LJData data)
        {
            LJUIDataLoginMain.Instance.AccountBtnIsUse = true;
            LJPDtLogin login = data as LJPDtLogin;
            if (login == null)
            {
                return;
            }

            if (login.netMgr.state == LJNetManager.StateEnum.Disconnected)
            {
                login.ConnectState = ConnectStateEnum.DisConnected;
            }
            if (login.ConnectState == ConnectStateEnum.Connected)
            {
                if (LJGlobal.PlatformType == GameLoginPlatform.GLP_GAMECENTER ||
                    LJGlobal.PlatformType == GameLoginPlatform.GLP_GOOGLEPLAY)
                {
                    // A guid login is sent first when no login guid is stored or when
                    // notLoginAccount is false. The account login goes out directly only when a
                    // guid exists and notLoginAccount is true.
                    if (string.IsNullOrEmpty(LJPlayerSetting.Instance.LoginGuid) || !LJGlobal.notLoginAccount)
                    {
                        LJDtLogin.QPGusoLogin caldalioLogin = new LJDtLogin.QPGusoLogin();
                        caldalioLogin.LoginKey = LJLoginManager.Instance.GetCaldaLioGuidLoginKey();
                        caldalioLogin.ChannelId = LJLoginManager.Instance.channelId;
                        caldalioLogin.Refresh = true;
                        LJGame.Instance.SendMessage(this, MsgTarget.Data,
                                                    new LJMsgDtQuery(LJDataGlobal.IdDtLogin, OnCaldalioConnectCallBack,
                                                                     caldalioLogin));
                    }
                    else
                    {
                        SendLoginAccountToServer();
                    }
                }
                else if (LJGlobal.PlatformType == GameLoginPlatform.GLP_LocolJoy)
                {
                    SendLoginAccountToServer();
                }
                else if (LJGlobal.PlatformType == GameLoginPlatform.GLP_MFACE360)
                {
                    SendLoginAccountToServer();
                }
            }
            else
            {
                LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("ConnectServersFail"),
                                                LJUIUtils.Instance.GetString("Tautology"), string.Empty,
                                                DialogStyle.OK, OnRetryConnect);
            }
        }

        /// <summary>
        /// Goes on to the account login whenever the data is an LJDtLogin; the guid login's own
        /// result is not checked here.
        /// </summary>
        private void OnCaldalioConnectCallBack(LJData data)
        {
            LJDtLogin login = data as LJDtLogin;
            if (login != null)
            {
                SendLoginAccountToServer();
            }
        }
        /// <summary>
        /// Sends the account and password held in LJUIDataLoginAccount; OnLogined handles the
        /// reply.
        /// </summary>
        private void SendLoginAccountToServer()
        {
            LJUIDataLoginAccount account = LJUIDataLoginAccount.Instance;

            LJDtLogin.QPLoginResult login = new LJDtLogin.QPLoginResult();
            login.Account = account.account;
            login.Password = account.password;
            login.Refresh = true;
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                                        new LJMsgDtQuery(LJDataGlobal.IdDtLogin, OnLogined, login));
        }

        private void OnRetryConnect(object obj)
        {
        }

        /// <summary>
        /// ServerTime holds a DateTime in the DateTime.ToBinary format, so FromBinary turns it back
        /// into the server clock before the character info is requested.
        /// </summary>
        private void OnGetServerTime(LJData data)
        {
            LJDtLogin dtLogin = data as LJDtLogin;
            if (dtLogin == null)
            {
                return;
            }
            LJTime.SetServerTime(DateTime.FromBinary(dtLogin.ServerTime));
            // Read again at every login: after a relogin the character may be another one.
            LJDtPlayer.QPBase charInfo = new LJDtPlayer.QPBase();
            charInfo.Refresh = true;
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                                        new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnGetCharInfo, charInfo));
        }

        /// <summary>
        /// After a successful login, it syncs the time and sets up analytics. The analytics account
        /// id joins the server id and the character id, so server 12 and character 3456 give
        /// "12:3456". A server index with no ServerData skips the parts that need the server id.
        /// </summary>
        private void OnLogined(LJData data)
        {
            LJDtLogin dtLogin = data as LJDtLogin;
            if (dtLogin == null)
            {
                return;
            }
            LJDtLogin.QPCheckServerTime serverTime = new LJDtLogin.QPCheckServerTime();
            serverTime.Refresh = true;
            // The local clock's ticks are sent so that the server can answer with its own time.
            serverTime.ClientTime = DateTime.Now.Ticks;
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                                        new LJMsgDtQuery(LJDataGlobal.IdDtLogin, OnGetServerTime, serverTime));
            ServerData serverInfo = LJUIDataLoginServer.Instance.GetServerData(LJUIDataLoginMain.Instance.selServerIndex);
            if (serverInfo != null)
            {
				LJTalkingDataShareSdkScript.Instance.InitTDAccount(serverInfo.Id + ":" + dtLogin.CharId);
            }
			LJTalkingDataShareSdkScript.Instance.SetAccountName(dtLogin.CharId);
            if (serverInfo != null)
            {
			    LJTalkingDataShareSdkScript.Instance.SetGameServer(serverInfo.Id.ToString());
            }
        }

        /// <summary>
        /// Hides the login panel and decides where the player goes next. A virtual fight is chosen
        /// only for a level-1 character with the virtual-battle switch on whose guide finish list
        /// lacks 10000. For example, list "3|7" goes to the fight and "3|10000" does not. The
        /// follow-up data queries are sent on either path.
        /// </summary>
        private void OnGetCharInfo(LJData data)
        {
            bool isVirBattle = true;
            bool hasChangeFlag = false;
            // 关闭登陆界面
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte) LJUIDefine.PanelId.Win_Login_Main));
            loginPanel.OnLoginSuccess();
            LJDtPlayerMe dtPlayerMe;

            if (data is LJDtPlayerMe)
            {
                dtPlayerMe = data as LJDtPlayerMe;

                // (a && b) == false has the same meaning as !(a && b).
                if (dtPlayerMe == null || (dtPlayerMe.Level == 1 && dtPlayerMe.virtualBattleSwitch) == false)
                {
                    isVirBattle = false;
                }

                string guideFinishlist = dtPlayerMe.GuideFinishList;
                // The finish list is a '|'-separated string of integer ids.
                List<int> finishlist = LJStringConverter.StringToList<int>(guideFinishlist, '|');
                if (finishlist.Count>0)
                {
                    foreach (var i in finishlist)
                    {
                        if (i == 10000)
                        {
                            isVirBattle = false;
                            break;
                        }
                    }
                }
            }

            // The choice is stored globally so that other code can read it after the state
            // changes.
            LJGlobal.IsVirBattle = isVirBattle;

            if (false == isVirBattle || hasChangeFlag == true)
            {
               // A character the server has just made has no name yet: it is named first.
               bool unnamed = data is LJDtPlayerMe && string.IsNullOrEmpty(((LJDtPlayerMe)data).Name);
               LJGame.Instance.SendMessage(this, MsgTarget.Main,
                                           new LJMsgMainChangeState {NextState = unnamed ? MainStateEnum.CreateRole : MainStateEnum.City});
            }
            else
            {
                // Null messages are sent to the guide and story targets before the virtual fight
                // starts.
                LJGame.Instance.SendMessage(this, MsgTarget.Guide, null);
                LJGame.Instance.SendMessage(this, MsgTarget.Story, null);
                LJUIHelperFight.Instance.GoToFight(LJFightType.VirtualFight,string.Empty);
            }
            
            // Hero, bag, chat and plunder-material-bag data are requested after the state change
            // has been sent.
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                                        new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnPlayerDataQueryOk,
                                                         new LJDtPlayer.QPHero()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                            new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnPlayerDataQueryOk,
                                             new LJDtPlayerMe.QPBag()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnPlayerDataQueryOk,
                                 new LJDtPlayerMe.QPChatInfo()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnPlayerDataQueryOk,
                                 new LJDtPlayerMe.QPPlunderMaterialBag()));
            // The PVE map is requested with no callback.
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe,null,
                                 new LJDtPlayerMe.QPPVEMap()));

            // Guide login data is set up after all the queries above have been sent.
            Singleton<LJGuideEventManager>.GetSingleton.InitLoginData();
        }

        private void OnPlayerDataQueryOk(LJData data)
        {
        }

        /// <summary>
        /// Returns true, and shows a dialog whose button opens UpdateUrl, only when game info has
        /// arrived and its UpdateState equals 2. OnLoginBtnClick stops on true; SetDefaultServer
        /// ignores the result.
        /// </summary>
        private bool UpdateGame()
        {
            if (null != gameInfo && gameInfo.UpdateState == 2)
            {
                LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("UpdateGame"),
                                                LJUIUtils.Instance.GetString("Yes"), string.Empty,
                                                DialogStyle.OK,
                                                obje =>
                                                Application.OpenURL(gameInfo.UpdateUrl));
                return true;
            }
            return false;
        }

        //请求区服地址
        private IEnumerator GetServerInfoFromIdServer(int serverId)
        {
            // The elapsed time is measured on LJTime.ServerTime, the clock that OnGetServerTime
            // sets.
            beginTime = LJTime.ServerTime;
            WWWForm form = new WWWForm();
            form.AddField( "token", LJPlayerSetting.Instance.CaldaLioIdentityServerToken );
            form.AddField( "pt", 0 );

            WWW www = new WWW( LJGlobal.CaldaLioIdentifyServerUrl, form );

            yield return www;

            if ( www.isDone && string.IsNullOrEmpty(www.error) )
            {
                // For example, a successful reply after 5 seconds is used, while one after 9
                // seconds is dropped in favor of the cached reply.
                if((LJTime.ServerTime-beginTime).TotalSeconds<=7)
                {
                    GetServerInfo( www.text );
                    www.Dispose();
                    www = null;
                    yield break;
                }
            }
            //失败了，取出上次的服务器ip
            GetServerInfo( LJPlayerSetting.Instance.LastLoginServerInfo ,true);
            www = null;
        }

        /// <summary>
        /// Parses the identity-server JSON into IdentityServerReturn. If there is no ServerInfos,
        /// SaveServerId becomes -1 and no connection is made. Otherwise it stores the address
        /// globally, caches the raw text for the fallback path and, when login is true, connects.
        /// </summary>
        private void GetServerInfo( string text,bool login=true)
        {
            try
            {
                var reader = new JsonReader(text,new JsonReaderSettings{AllowNullValueTypes = true,AllowUnquotedObjectKeys = false});
                var b = reader.Deserialize( typeof( IdentityServerReturn ) );
                IdentityServerReturn re = b as IdentityServerReturn;
                if ( null == re ||re.ServerInfos==null)
                {
                    LJGlobal.SaveServerId = -1;
                    return;
                }
                LJGlobal.SaveServerId = re.ServerInfos.ServerId;
                LJGlobal.SaveServerIp = re.ServerInfos.ServerIp;
                LJGlobal.SaveServerPort = re.ServerInfos.Port;
                LJGlobal.SaveserverName = re.ServerInfos.ServerName;
                LJGlobal.SaveServerState = re.ServerInfos.ServerState;
                // Caching the raw text is what lets GetServerInfoFromIdServer fall back to the
                // last good answer when a later request fails or is slow.
                LJPlayerSetting.Instance.LastLoginServerInfo = text;
                if (login)
                {
                    OnMfaceAutoLogin();
                }
            }
            catch ( Exception e )
            {
                // Any parse or connect exception is rethrown wrapped: it reuses the inner
                // exception's message when there is one, and uses "Error " otherwise.
                if ( e.InnerException != null )
                {
                    throw new Exception( e.InnerException.Message, e.InnerException );
                }
                throw new Exception( "Error ", e );
            }
        }
    }
}
