using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Main.Internal;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Logic;
using Cymevel.Mercenary2.UI.Manager;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The game's flow around the screens: login, role creation, the city.
	/// </summary>
	public class FlowTests
	{
		private const byte LoginMain = (byte)LJUIDefine.PanelId.LoginMain;
		private const byte LoginAccount = (byte)LJUIDefine.PanelId.LoginAccount;
		private const byte NamePanel = (byte)LJUIDefine.PanelId.Name;
		private const byte Dialog = (byte)LJUIDefine.PanelId.Dialog;
		private const byte GuidePanel = 75;
		private const byte Assist = (byte)LJUIDefine.PanelId.Assist;
		private const byte Vip = (byte)LJUIDefine.PanelId.Vip;

		/// <summary>
		/// A widget of a shown panel, by name, anywhere under the panel.
		/// </summary>
		internal static GameObject Widget(byte panelId, string name)
		{
			object manager = typeof(LJUIManager).GetField("panelManager", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			IDictionary logics = (IDictionary)manager.GetType().GetField("logics", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
			GameObject found = Find(((LJUILogic)logics[panelId]).Panel.cachedTransform, name);
			Assert.True(found != null, name + " not on panel " + panelId);
			return found;
		}

		private static GameObject Find(Transform t, string name)
		{
			if (t.name == name)
			{
				return t.gameObject;
			}
			for (int i = 0; i < t.childCount; i++)
			{
				GameObject found = Find(t.GetChild(i), name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		internal static void Type(byte panelId, string input, string text)
		{
			UICamera.Notify(Widget(panelId, input), "OnInput", text + "\n");
		}

		internal static void Click(byte panelId, string button)
		{
			UICamera.Notify(Widget(panelId, button), "OnClick", null);
		}

		internal static LJDataManager DataManager()
		{
			return (LJDataManager)typeof(LJGame).GetField("dataMgr", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(LJGame.Instance);
		}

		internal static bool Shown(byte panelId)
		{
			return LJUIManager.IsPanelShow(panelId);
		}

		/// <summary>
		/// Starts to the login screen; the server list (the game config) names the server to use,
		/// and the player's choice is pointed at this test's port.
		/// </summary>
		internal static void StartToLoginScreen(int port)
		{
			LJGlobal.SaveServerIp = string.Empty;
			NetRun.StartToLogin();
			Assert.True(NetRun.FramesUntil(() => Shown(LoginMain) && LJGlobal.SaveServerIp != string.Empty), "no login screen");
			Assert.Equal("127.0.0.1", LJGlobal.SaveServerIp);
			LJGlobal.SaveServerPort = port;
		}

		/// <summary>
		/// Types the account into the account screen that the start button opens, then starts.
		/// </summary>
		internal static void LogIn(string account, string password)
		{
			Click(LoginMain, "LJUIButtonStart");
			Assert.True(NetRun.FramesUntil(() => Shown(LoginAccount)), "no account screen");
			Type(LoginAccount, "LJUIInputAccount", account);
			Type(LoginAccount, "LJUIInputPassword", password);
			Click(LoginAccount, "LJUIButtonSignIn");
			Assert.True(NetRun.FramesUntil(() => !Shown(LoginAccount)), "the account screen stays");
			Click(LoginMain, "LJUIButtonStart");
		}

		/// <summary>
		/// A new account logs in, names its character on the name screen and enters the city.
		/// </summary>
		internal static void NewAccountToCity(int port, string account, string name)
		{
			StartToLoginScreen(port);
			LogIn(account, "secret");

			Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSCreateRole && Shown(NamePanel), 20), "no role creation");
			Type(NamePanel, "LJUIInputSignName", name);
			Click(NamePanel, "LJUIButtonOk");

			Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSCity, 30), "no city");
		}

		/// <summary>
		/// A new player of the Mface platform, as on a device: the game configuration from the
		/// server, the login platform and the platform's account from the settings (cleared by
		/// ClearPlatformSettings); the start button signs the account in, and its character is
		/// named and enters the city.
		/// </summary>
		internal static void NewMfacePlayerToCity(GameServerProcess server, string account, string name)
		{
			System.Environment.SetEnvironmentVariable("GAME_CONFIG_URL", "http://127.0.0.1:" + server.HttpPort + "/GameConfig.txt");
			System.Environment.SetEnvironmentVariable("GAME_LOGIN_PLATFORM", "GLP_MFACE360");
			System.Environment.SetEnvironmentVariable("MFACE_ACCOUNT", account);
			LJGlobal.SaveServerIp = string.Empty;
			GameRun.Start(editor: false);
			Assert.True(NetRun.FramesUntil(() => Shown(LoginMain) && LJGlobal.SaveServerIp != string.Empty, 30), "no login screen");
			Click(LoginMain, "LJUIButtonStart");

			Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSCreateRole && Shown(NamePanel), 20), "no role creation");
			Type(NamePanel, "LJUIInputSignName", name);
			Click(NamePanel, "LJUIButtonOk");
			Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSCity, 30), "no city");
		}

		internal static void ClearPlatformSettings()
		{
			foreach (string setting in new[] { "GAME_CONFIG_URL", "GAME_LOGIN_PLATFORM", "MFACE_ACCOUNT" })
			{
				System.Environment.SetEnvironmentVariable(setting, null);
			}
		}

		[Fact]
		public void ANewAccountTypedAtLoginNamesItsCharacterAndReachesTheCity()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				NewAccountToCity(server.Port, "flowtester", "FlowHero");
				LJDtPlayerMe me = NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayer.QPBase());
				Assert.Equal("FlowHero", me.Name);
				Assert.Equal("flowtester", LJUIDataLoginAccount.Instance.account);
			}
		}

		/// <summary>
		/// A mistake that the client checks shows its message as a sentence: the role's name left
		/// empty is not sent, and the tip says so.
		/// </summary>
		[Fact]
		public void ARoleNameLeftEmptyShowsItsMessage()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				StartToLoginScreen(server.Port);
				LogIn("nameless", "secret");
				Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSCreateRole && Shown(NamePanel), 20), "no role creation");
				Click(NamePanel, "LJUIButtonOk");
				byte err = (byte)LJUIDefine.PanelId.Err;
				Assert.True(NetRun.FramesUntil(() => Shown(err) &&
					Widget(err, "LJUITips1").GetComponentInChildren<UILabel>().text == "Please enter a name"), "no message shown");
				Assert.IsType<LJMSCreateRole>(GameRun.State);
			}
		}

		/// <summary>
		/// Entering the city triggers the guides of that trigger; the first whose conditions hold
		/// (guide 2: player level 1 or more; guide 1 wants level 99) starts and shows the guide
		/// screen with its step.
		/// </summary>
		[Fact]
		public void EnteringTheCityStartsTheGuideWhoseConditionsHold()
		{
			int started = -1;
			DataChangeHandler onGuide = (data, changes) =>
			{
				foreach (LJDtOperationParam change in changes)
				{
					if (change is LJDtGuide.OPGuideNotice)
					{
						started = ((LJDtGuide.OPGuideNotice)change).guideId;
					}
				}
			};
			using (GameServerProcess server = new GameServerProcess())
			{
				StartToLoginScreen(server.Port);
				LJGame.Instance.SendMessage(LJGame.Instance, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtGuide, onGuide));
				LogIn("guided", "secret");
				Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSCreateRole && Shown(NamePanel), 20), "no role creation");
				Type(NamePanel, "LJUIInputSignName", "Guided");
				Click(NamePanel, "LJUIButtonOk");

				Assert.True(NetRun.FramesUntil(() => started != -1, 30), "no guide started");
				Assert.Equal(2, started);
				Assert.True(NetRun.FramesUntil(() => Shown(GuidePanel)), "no guide screen");
			}
		}

		/// <summary>
		/// A player that the platform signed in from the start (the login platform and account
		/// settings) buys an offer of the recharge list that the assist bar opens: the platform
		/// answers the order unpaid, and neither diamonds nor VIP experience are credited.
		/// </summary>
		[Fact]
		public void APurchaseThePlatformAnswersUnpaidIsNotCredited()
		{
			using (GameServerProcess server = new GameServerProcess(true))
			{
				try
				{
					NewMfacePlayerToCity(server, "buyer", "Buyer");
					Assert.Equal("buyer", LJUIDataLoginMain.Instance.mfaceAcount.data.MemberIDN);

					Click(Assist, "LJUIButtonBuy");
					Assert.True(NetRun.FramesUntil(() => Shown(Vip)), "no recharge list");
					Click(Vip, "LJUIButtonSelect0");
					Assert.False(string.IsNullOrEmpty(MfaceLoginMgr.Instance.mOriderID), "no order");
					// a second more, for any credit that would follow
					NetRun.FramesUntil(() => false, 1);

					LJDtPlayerMe me = NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayer.QPBase());
					Assert.Equal(200, me.Diamond);
					Assert.Equal(0, me.VipExp);
				}
				finally
				{
					ClearPlatformSettings();
				}
			}
		}

		[Fact]
		public void LoggingInToAServerThatIsNotThereShowsTheConnectFailedDialog()
		{
			TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
			closed.Start();
			int port = ((IPEndPoint)closed.LocalEndpoint).Port;
			closed.Stop();

			StartToLoginScreen(port);
			LogIn("nobody", "secret");

			Assert.True(NetRun.FramesUntil(() => Shown(Dialog), 20), "no dialog");
			Assert.Equal(LJUIUtils.Instance.GetString("ConnectServersFail"), LJUIDataDialog.Instance.info);
			Assert.IsType<LJMSLogin>(GameRun.State);
		}
	

		/// <summary>
		/// The error notices that the client shows from now on, as their text.
		/// </summary>
		internal static List<string> Errors()
		{
			List<string> shown = new List<string>();
			// the error data answers at once
			LJGame.Instance.SendMessage(LJGame.Instance, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtError, null, new LJData.QPAll()));
			DataChangeHandler onError = (data, changes) =>
			{
				foreach (LJDtOperationParam change in changes)
				{
					if (change is LJDtError.OPErrorNotice)
					{
						shown.Add(((LJDtError.OPErrorNotice)change).Content);
					}
				}
			};
			LJGame.Instance.SendMessage(LJGame.Instance, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtError, onError));
			return shown;
		}
}
}
