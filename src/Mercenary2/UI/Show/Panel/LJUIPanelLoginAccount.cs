/*
 * Login form panel. It finds its buttons and the account and password inputs, and its button
 * handlers send string events (LoginBtnEvent, SigninBtnEvent, ForgetBtnEvent, CloseBtnEvent) to
 * the panel's message handlers. Logic reads the typed credentials through GetData. Each Show
 * refills the inputs from the userName and userPassword saved in LJPlayerSetting, or clears both
 * inputs when either value is missing. The login event is sent only when both inputs hold text;
 * otherwise a dialog with the PasswordCannotNull string is shown.
 */
using UnityEngine;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
	public class LJUIPanelLoginAccount : LJUIPanel
	{
		public LJUIPanelLoginAccount(int id)
			:
			base(id)
		{
		}

		#region Members and Properties
		public const string LoginBtnEvent = "LoginBtnEvent";
		public const string SigninBtnEvent = "SigninBtnEvent";
		public const string ForgetBtnEvent = "ForgetBtnEvent";
        public const string CloseBtnEvent = "CloseBtnEvent";

		private LJUIButton loginBtn;
		private LJUIButton signinBtn;
		private LJUIButton forgetBtn;
		private LJUIInput accountInput;
		private LJUIInput passwordInput;
		private LJUIButton closeBtn;
		#endregion


		public override void IntialValues()
		{
			this.loginBtn = this.FindWidget<LJUIButton>("LJUIButtonLogin", (UnityEngine.Transform)null, true);
			this.signinBtn = this.FindWidget<LJUIButton>("LJUIButtonSignIn", (UnityEngine.Transform)null, true);
			this.forgetBtn = this.FindWidget<LJUIButton>("LJUIButtonForgotPassword", (UnityEngine.Transform)null, true);
			this.accountInput = this.FindWidget<LJUIInput>("LJUIInputAccount", (UnityEngine.Transform)null, true);
			this.passwordInput = this.FindWidget<LJUIInput>("LJUIInputPassword", (UnityEngine.Transform)null, true);
			this.closeBtn = this.FindWidget<LJUIButton>("LJUIButtonClose", (UnityEngine.Transform)null, true);

            this.loginBtn.AddMsgHandler(this.OnSigninBtnClick);
			this.signinBtn.AddMsgHandler(this.OnLoginBtnClick);
			this.forgetBtn.AddMsgHandler(this.OnForgetPBtnClick);
			this.closeBtn.AddMsgHandler(this.OnCloseBtnClick);
		}

		private void OnLoginBtnClick(object obj)
		{
			// string.IsNullOrEmpty rejects null and empty text only, so a value made only of
			// spaces counts as present.
			if (string.IsNullOrEmpty(this.accountInput.GetText()) || string.IsNullOrEmpty(this.passwordInput.GetText()))
			{
				LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("PasswordCannotNull"), string.Empty, string.Empty,
					DialogStyle.OK, null, false);
				return;
			}
			SendMessage(LJUIPanelLoginAccount.LoginBtnEvent);
		}

		private void OnSigninBtnClick(object obj)
		{
			SendMessage(LJUIPanelLoginAccount.SigninBtnEvent);
		}

		private void OnForgetPBtnClick(object obj)
		{
			SendMessage(LJUIPanelLoginAccount.ForgetBtnEvent);
		}

		private void OnCloseBtnClick(object obj)
		{
			SendMessage(LJUIPanelLoginAccount.CloseBtnEvent);
		}

		#region Methods 
		public override object GetData(System.Type type)
		{
			// Returns a fresh snapshot of both inputs when asked for LJUIDataLoginAccount. Any
			// other type gives null, so callers must request this exact type.
			if (type.Equals(typeof(LJUIDataLoginAccount)))
			{
				return new LJUIDataLoginAccount()
				{
					account = this.accountInput.GetText(),
					password = this.passwordInput.GetText()
				};
			}
			return null;
		}

		public override bool Show(LJMsgUIShow.MsgArg arg)
		{
			if (base.Show(arg))
			{
				this.InitialUI();
				return true;
			}
			return false;
		}

		private void InitialUI()
		{
			string userName = LJPlayerSetting.Instance.GetField<string>("userName", false);
			string userPassword = LJPlayerSetting.Instance.GetField<string>("userPassword", false);

			// Both fields must be saved for either to be used. For example, a stored name with no
			// stored password leaves both inputs blank.
			if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(userPassword))
			{
				this.accountInput.SetText(string.Empty);
				this.passwordInput.SetText(string.Empty);
			}
			else
			{
				this.accountInput.SetText(userName);
				this.passwordInput.SetText(userPassword);
			}
            
		}


		public override void Destroy()
		{
            // While the scale animation is unfinished, destruction is deferred by setting
            // delayDestroy, and the widget references are kept.
            if (!this.isScaleDone)
            {
                this.delayDestroy = true;
                return;
            }
			this.loginBtn = null;
			this.signinBtn = null;
			this.forgetBtn = null;
			this.accountInput = null;
			this.passwordInput = null;

			base.Destroy();
		}
		#endregion
	}
}
