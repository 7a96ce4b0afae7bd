/*
 * Drives the login screen. IntialValues looks up widgets by name, wires the buttons and sets
 * starting texts; it hides the account and server buttons, and it also hides the start button
 * unless fetching information has succeeded. Button clicks only raise string events through
 * SendMessage for listeners to handle. SetData routes login-main data to the server label and
 * account data to the account label, then rebuilds the account area for the current platform in
 * InitialUI. While a connection is pending, EnalbeStartButton, OnLoginSuccess and the timeout
 * callback OnTimeStart share appTimer to switch the start button, UI input and the connect tip.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.Mercenary2.Main;
using Cymevel.Mercenary2.Main.Internal;
using Cymevel.Mercenary2.Resource.Internal;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelLoginMain : LJUIPanel
    {
        /// <summary>
        /// These strings are the payloads passed to SendMessage, so listeners must compare against
        /// exactly these values.
        /// </summary>
        public const string LoginBtnClickEvent = "LoginBtnClickEvent";
        public const string ServerBtnClickEvent = "ServerBtnClickEvent";
        public const string AccountBtnClickEvent = "AccountBtnClickEvent";

        private LJUILabel userAccount;
        private LJUIButton gameStartBtn;
        private LJUILabel gameStartLabel;
        private LJUILabel versionLabel;
        private LJUIButton accountBtn;
        private LJUIButton serverBtn;
        private LJUILabel selSerName;
        private LJUIImage backImage;
        private LJUIImage imageIdBg;
        private LJUIButton replayBtn;
        private Transform ConnectTipsTran;
        /// <summary>
        /// -1 means no connect timeout is pending. Any other value is a timer id from SetTimer that
        /// must be cancelled before it is replaced.
        /// </summary>
        private int appTimer = -1;

        public LJUIPanelLoginMain(int id)
            : base(id)
        {
            // Sets the shared flag before any widget exists; InitialUI later overwrites it
            // according to the platform and saved login.
            LJUIDataLoginMain.Instance.AccountBtnIsUse = true;
        }

        public override void IntialValues()
        {
            userAccount = FindWidget<LJUILabel>("LJUILabelTopLoginNumber");
            gameStartBtn = FindWidget<LJUIButton>("LJUIButtonStart");
            gameStartLabel = FindWidget<LJUILabel>("LJUIImageStartBackground");
            versionLabel = FindWidget<LJUILabel>("LJUILabelGameNumber");
            accountBtn = FindWidget<LJUIButton>("LJUIButtonLoginControl");
            serverBtn = FindWidget<LJUIButton>("LJUIButtonSelect");
            selSerName = FindWidget<LJUILabel>("LJUILabelServers");
            backImage = FindWidget<LJUIImage>("LJUIImageBg");
            imageIdBg = FindWidget<LJUIImage>("LJUIImageIdBg");
            replayBtn = FindWidget<LJUIButton>("LJUIPanelButtonPlay");
            // The replay button is wired but starts hidden, and nothing in this class makes it
            // visible again.
            replayBtn.AddMsgHandler(OnReplayBtnClick);
            replayBtn.Visible = false;

            gameStartBtn.AddMsgHandler(OnGameStartBtnClick);
            accountBtn.AddMsgHandler(OnAccountBtnClick);
            serverBtn.AddMsgHandler(OnServerBtnClick);

            if (accountBtn != null)
            {
                accountBtn.SetText("LoginAccountNumber", string.Empty, string.Empty);
            }
            ScaleBackImage();

            userAccount.SetText(string.Empty);
            selSerName.SetText(string.Empty);
            // ConnectTipsTran is used without a null check by EnalbeStartButton,
            // StartConnectButton, OnLoginSuccess and OnTimeStart, so IntialValues must run before
            // any of them.
            ConnectTipsTran = FindChild("LJUIConnect", cachedTransform);
            if (gameStartLabel != null)
            {
                gameStartLabel.SetTextByKeyWord("EnterTheGame", string.Empty,string.Empty);
            }
            // The account button starts hidden; InitialUI ends by hiding it as well, whatever the
            // platform.
            accountBtn.Visible = false;
            if (versionLabel != null)
            {
                versionLabel.SetText(LJResGameUrl.urlInfo.ShowVersion);
            }

            // The start button appears only after the information fetch has succeeded;
            // OnGameStartBtnClick checks the same state again, so a click before success does
            // nothing.
            if (LJGame.Instance.GetInformationState != EGetInformation.Success)
            {
                gameStartBtn.Visible = false;
            }
            serverBtn.Visible = false;
        }

        private void OnReplayBtnClick(object obj)
        {
            // The video flag is reset before the panel swap, and panel 1 is hidden before panel
            // 141 is shown.
            LJUIUtils.isPlayedVideo = false;
            LJUIUtils.Instance.HidePanel(1);
            LJUIUtils.Instance.ShowPanel(141);
        }

        public void SetStartBtnVisible(bool visible)
        {
            gameStartBtn.Visible = visible;
        }

        /// <summary>
        /// Hiding the start button also disables UI input and shows the connect tip. Each call
        /// restarts the 8-second timeout, so repeated calls never stack timers; showing it again
        /// clears the timeout.
        /// </summary>
        public void EnalbeStartButton(bool bStart)
        {
            gameStartBtn.Visible = bStart;
            if (bStart)
            {
                LJUIUtils.Instance.EnableUI();
                // appTimer goes back to -1 after the cancel, so a later call with false takes the
                // fresh-timer branch instead of cancelling a stale id.
                CancelTimer(appTimer);
                appTimer = -1;
            }
            else
            {
                LJUIUtils.Instance.DisableUI();
            }
            ConnectTipsTran.gameObject.SetActive(!bStart);
            if (!bStart)
            {
                // Example: a first call with false finds -1 and arms an 8-second timer. A second
                // false call 3 seconds later cancels it and arms a new one, so OnTimeStart fires
                // 11 seconds after the first call.
                if (appTimer == -1)
                {
                    appTimer = SetTimer(8.0f, OnTimeStart);
                }
                else
                {
                    CancelTimer(appTimer);
                    appTimer = -1;
                    appTimer = SetTimer(8.0f, OnTimeStart);
                }
            }
        }

        /// <summary>
        /// Toggles the button, UI input and connect tip like EnalbeStartButton, but leaves appTimer
        /// alone, so it neither starts nor stops the timeout.
        /// </summary>
        public void StartConnectButton(bool bStart)
        {
            gameStartBtn.Visible = bStart;
            if(bStart)
            {
                LJUIUtils.Instance.EnableUI();
            }
            else
            {
                LJUIUtils.Instance.DisableUI();
            }
            ConnectTipsTran.gameObject.SetActive(!bStart);
        }

        public void SetAccountButtonVisible(bool bStart)
        {
            accountBtn.Visible = bStart;
        }

        /// <summary>
        /// Cancelling the timer here stops OnTimeStart from later showing a connect error after a
        /// successful login. Start button visibility is left as it is.
        /// </summary>
        public void OnLoginSuccess()
        {
            CancelTimer(appTimer);
            appTimer = -1;
            ConnectTipsTran.gameObject.SetActive(false);
            LJUIUtils.Instance.EnableUI();
        }

        /// <summary>
        /// Timeout path: it restores the start button and input, hides the tip and clears the
        /// timer. It then picks the error id from LJGlobal.SaveServerState: 4, the state that
        /// SetSelServerInfo labels "Repairing", gives error 137; any other value gives error 149.
        /// </summary>
        private void OnTimeStart(object obj)
        {
            gameStartBtn.Visible = true;
            ConnectTipsTran.gameObject.SetActive(false);
            LJUIUtils.Instance.EnableUI();
            // Resetting appTimer to -1 means the next EnalbeStartButton(false) arms a new timer
            // through its first branch.
            CancelTimer(appTimer);
            appTimer = -1;
            if (LJGlobal.SaveServerState == 4)
            {
                LJUIUtils.Instance.ShowUIErrorInfo(137);
            }
            else
            {
                LJUIUtils.Instance.ShowUIErrorInfo(149);
            }
        }

        private void OnLoginBtnClick(object obj)
        {
            SendMessage(LoginBtnClickEvent);
        }

        /// <summary>
        /// Nothing changes unless base.SetData accepts the data. InitialUI runs for every accepted
        /// type, so on most platforms it overwrites the account label that UpdateAccountInfo has
        /// just set.
        /// </summary>
        public override bool SetData(LJUIData data)
        {
            if (base.SetData(data))
            {
                if (data is LJUIDataLoginMain)
                {
                    UpdateUIData((LJUIDataLoginMain)data);
                }
                else if (data is LJUIDataLoginAccount)
                {
                    UpdateAccountInfo((LJUIDataLoginAccount)data);
                }
                InitialUI();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Two gates run before the login event is raised: the information fetch must have
        /// succeeded, and the selected server in LJUIDataLoginMain must not be in state 4.
        /// Otherwise error 137 is shown and no event is sent.
        /// </summary>
        private void OnGameStartBtnClick(object obj)
        {
            if (LJGame.Instance.GetInformationState != EGetInformation.Success)
            {
                return;
            }
            // This check reads LJUIDataLoginMain.Instance.selData, while the timeout path reads
            // LJGlobal.SaveServerState; the two can differ.
            if (LJUIDataLoginMain.Instance.selData.state == 4)
            {
                LJUIUtils.Instance.ShowUIErrorInfo(137);
                return;
            }
            SendMessage(LoginBtnClickEvent);
        }

        private void OnAccountBtnClick(object obj)
        {
            SendMessage(AccountBtnClickEvent);
        }

        private void OnServerBtnClick(object obj)
        {
            if (LJGame.Instance.GetInformationState != EGetInformation.Success)
            {
                return;
            }
            SendMessage(ServerBtnClickEvent);
        }

        private void SetOperateCtrlVisble(bool isVisible)
        {
            // The background group is switched by child name through SetTranVisible, not through a
            // cached widget.
            SetTranVisible("LJLoginBg", isVisible);
        }

        private void UpdateUIData(LJUIDataLoginMain data)
        {
            SetOperateCtrlVisble(data.opCtrlVisible);
            SetSelServerInfo(data.selData);
        }

        private void SetSelServerInfo(ServerData data)
        {
            // Until the information fetch succeeds, the server label is blanked and the server
            // data is ignored.
            if (LJGame.Instance.GetInformationState != EGetInformation.Success)
            {
                selSerName.SetText(string.Empty);
                return;
            }
            if (selSerName != null)
            {
                string strState = string.Empty;
                // Only states 1 to 4 map to a status string key; any other value leaves the status
                // empty.
                if (data.state == 1)
                {
                    strState = LJUIUtils.Instance.GetString("Busy");
                }
                else if (data.state == 2)
                {
                    strState = LJUIUtils.Instance.GetString("Introduce");
                }
                else if (data.state == 3)
                {
                    strState = LJUIUtils.Instance.GetString("Full");
                }
                else if (data.state == 4)
                {
                    strState = LJUIUtils.Instance.GetString("Repairing");
                }
                // Example: name "S1" with state 3 gives "S1 " followed by the localized "Full"
                // text. An unmapped state gives "S1 " with a trailing space. The composed text is
                // then passed as the keyword argument of SetTextByKeyWord.
                strState = string.Format("{0} {1}", data.name, strState);
                selSerName.SetTextByKeyWord(strState, string.Empty, string.Empty);
            }
        }

        private void UpdateAccountInfo(LJUIDataLoginAccount data)
        {
            userAccount.SetText(data.account);
        }

        public override bool Show(Message.LJMsgUIShow.MsgArg arg)
        {
            if (base.Show(arg))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the account area for LJGlobal.PlatformType, choosing the account button text,
        /// the label and id background visibility, and LJUIDataLoginMain.AccountBtnIsUse. The
        /// GameCenter, GooglePlay and App branches are identical, and the JOYO branch changes
        /// nothing.
        /// </summary>
        private void InitialUI()
        {
            if (LJGlobal.PlatformType == GameLoginPlatform.GLP_LocolJoy)
            {
                string userName = LJPlayerSetting.Instance.GetField<string>("userName", false);
                string userPassword = LJPlayerSetting.Instance.GetField<string>("userPassword", false);

                // A saved name without a password, or a password without a name, counts as logged
                // out.
                if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(userPassword))
                {
                    accountBtn.SetText("LoginAccountNumber", string.Empty, string.Empty);
                    userAccount.SetText(string.Empty);
                    userAccount.SetVisible(false);
                    imageIdBg.SetVisible(false);
                    LJUIDataLoginMain.Instance.AccountBtnIsUse = true;
                }
                else
                {
                    accountBtn.SetText("LogoutAccountNumber", string.Empty, string.Empty);
                    userAccount.SetText(userName);
                    userAccount.SetVisible(true);
                    imageIdBg.SetVisible(true);
                    LJUIDataLoginMain.Instance.AccountBtnIsUse = false;
                }
            }
            else if (LJGlobal.PlatformType == GameLoginPlatform.GLP_JOYO)
            {

            }
            else if (LJGlobal.PlatformType == GameLoginPlatform.GLP_ANDROID)
            {
                if (SDKScript.isLogin)
                {
                    // On Android the SDK session is copied into the shared account data while the
                    // label stays hidden, so the session is never shown on screen.
                    LJUIDataLoginAccount.Instance.account = SDKScript.Session;

                    accountBtn.SetText("LogoutAccountNumber", string.Empty, string.Empty);
                    userAccount.SetVisible(false);
                    imageIdBg.SetVisible(false);
                    LJUIDataLoginMain.Instance.AccountBtnIsUse = false;
                }
                else
                {
                    accountBtn.SetText("LoginAccountNumber", string.Empty, string.Empty);
                    userAccount.SetText(string.Empty);
                    userAccount.SetVisible(false);
                    imageIdBg.SetVisible(false);
                    LJUIDataLoginMain.Instance.AccountBtnIsUse = true;
                }
            }
            else if (LJGlobal.PlatformType == GameLoginPlatform.GLP_GAMECENTER)
            {
                LJUIDataLoginMain.Instance.AccountBtnIsUse = true;
                accountBtn.SetText("LoginAccountNumber", string.Empty, string.Empty);
                userAccount.SetText(string.Empty);
                userAccount.SetVisible(false);
                imageIdBg.SetVisible(false);
                SetAccountButtonVisible(false);
            }
            else if (LJGlobal.PlatformType == GameLoginPlatform.GLP_GOOGLEPLAY)
            {
                LJUIDataLoginMain.Instance.AccountBtnIsUse = true;
                accountBtn.SetText("LoginAccountNumber", string.Empty, string.Empty);
                userAccount.SetText(string.Empty);
                userAccount.SetVisible(false);
                imageIdBg.SetVisible(false);
                SetAccountButtonVisible(false);
            }
            else if (LJGlobal.PlatformType == GameLoginPlatform.GLP_APP)
            {
                LJUIDataLoginMain.Instance.AccountBtnIsUse = true;
                accountBtn.SetText("LoginAccountNumber", string.Empty, string.Empty);
                userAccount.SetText(string.Empty);
                userAccount.SetVisible(false);
                imageIdBg.SetVisible(false);
                SetAccountButtonVisible(false);
            }
            // Whatever the branch, the account button ends hidden. Its text only matters if
            // something later calls SetAccountButtonVisible(true).
            SetAccountButtonVisible(false);
        }

        private void ScaleBackImage()
        {
            LJUIUtils.Instance.MakeFullBackImage(backImage);
        }

        /// <summary>
        /// If scaling has not finished, destruction is deferred by setting delayDestroy, and every
        /// widget reference is kept. Otherwise all references are dropped before base.Destroy runs.
        /// </summary>
        public override void Destroy()
        {
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            userAccount = null;
            gameStartBtn = null;
            gameStartLabel = null;
            versionLabel = null;
            accountBtn = null;
            serverBtn = null;
            selSerName = null;
            backImage = null;
            imageIdBg = null;
            ConnectTipsTran = null;
            replayBtn = null;
            base.Destroy();
        }
    }
}
