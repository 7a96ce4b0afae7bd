using System.Linq;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Manager;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The city and its common screens, from the city against the server stand-in.
	/// </summary>
	public class CityTests
	{
		private const byte Main = (byte)LJUIDefine.PanelId.Main;
		private const byte Hud = (byte)LJUIDefine.PanelId.Hud;
		private const byte Setting = (byte)LJUIDefine.PanelId.Setting;
		private const byte Photo = (byte)LJUIDefine.PanelId.Photo;
		private const byte GameSetting = (byte)LJUIDefine.PanelId.GameSetting;
		private const byte Vip = (byte)LJUIDefine.PanelId.Vip;
		private const byte CityBox = (byte)LJUIDefine.PanelId.CityBox;
		private const byte TeamLevelUp = (byte)LJUIDefine.PanelId.TeamLevelUp;
		private const byte CrossPlatform = (byte)LJUIDefine.PanelId.CrossPlatform;
		private const byte GameNotice = (byte)LJUIDefine.PanelId.GameNotice;
		private const byte Story = (byte)LJUIDefine.PanelId.Story;
		private const byte FirstMovie = (byte)LJUIDefine.PanelId.FirstMovie;
		private const byte DialogTitle = (byte)LJUIDefine.PanelId.DialogTitle;
		private const byte DialogEx = (byte)LJUIDefine.PanelId.DialogEx;
		private const byte Connect = (byte)LJUIDefine.PanelId.Connect;

		private static void Open(byte from, string button, byte panel)
		{
			FlowTests.Click(from, button);
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(panel)), "panel " + panel + " did not open");
		}

		/// <summary>
		/// A label's text; a path names a label under a row of a list.
		/// </summary>
		private static string Text(byte panel, string label)
		{
			string[] path = label.Split('/');
			GameObject found = FlowTests.Widget(panel, path[0]);
			return (path.Length > 1 ? found.transform.Find(path[1]).gameObject : found).GetComponent<UILabel>().text;
		}

		/// <summary>
		/// Logs in from the login screen after a log-out: the account screen still holds the last
		/// account, which is cleared before typing.
		/// </summary>
		private static void LogInAgain(string account)
		{
			byte loginAccount = (byte)LJUIDefine.PanelId.LoginAccount;
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown((byte)LJUIDefine.PanelId.LoginMain), 20), "no login screen");
			Open((byte)LJUIDefine.PanelId.LoginMain, "LJUIButtonStart", loginAccount);
			FlowTests.Widget(loginAccount, "LJUIInputAccount").GetComponent<UIInput>().value = string.Empty;
			FlowTests.Widget(loginAccount, "LJUIInputPassword").GetComponent<UIInput>().value = string.Empty;
			FlowTests.Type(loginAccount, "LJUIInputAccount", account);
			FlowTests.Type(loginAccount, "LJUIInputPassword", "secret");
			FlowTests.Click(loginAccount, "LJUIButtonSignIn");
			Assert.True(NetRun.FramesUntil(() => !FlowTests.Shown(loginAccount)), "the account screen stays");
			FlowTests.Click((byte)LJUIDefine.PanelId.LoginMain, "LJUIButtonStart");
		}

		/// <summary>
		/// The account switch from the city: the head, the game settings, the device button, as a
		/// player signed in with a platform account (as the platform's sign-in leaves the game).
		/// </summary>
		private static void ToCrossPlatform()
		{
			LJGlobal.notLoginAccount = false;
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Hud)), "no head bar");
			Open(Hud, "LJUIButtonHeadInfo", Setting);
			Open(Setting, "LJUIButtonSystemSetting", GameSetting);
			Open(GameSetting, "LJUIButtonDevice", CrossPlatform);
		}

		private static LJDtPlayerMe Me()
		{
			return NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayer.QPBase());
		}

		/// <summary>
		/// The main screen's toggle opens its menu; the head bar's head opens the player screen with
		/// the character's name and id; its icon button lists the heroes' portraits, and picking
		/// one makes the hero's icon (Hero table, 150007 for the summoned knight 20001) the head icon; its name
		/// button renames the character.
		/// </summary>
		[Fact]
		public void TheHeadBarOpensThePlayerScreenWhosePortraitBecomesTheHeadIcon()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "header", "Header");
					// the knight, summoned from its pieces, is the second hero of the portraits
					byte heroList = (byte)LJUIDefine.PanelId.HeroList, gainNewHero = (byte)LJUIDefine.PanelId.GainNewHero;
					Open(Main, "LJUIButtonHero", heroList);
					Assert.True(NetRun.FramesUntil(() => LJUIDataHeroList.Instance.cateCanSummonHeros.Count == 1), "no hero to summon");
					Open(heroList, "LJUIButtonHeroList00", gainNewHero);
					FlowTests.Click(gainNewHero, "LJUIButtonOk");
					FlowTests.Click(Main, "LJUIButtonMainControl");
					Assert.True(LJUIDataUIMain.Instance.IsCurMenuOpen);

					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Hud)), "no head bar");
					Open(Hud, "LJUIButtonHeadInfo", Setting);
					Assert.Equal("Header", Text(Setting, "LJUILabelPeopleName"));
					Assert.Equal(Me().CharId, Text(Setting, "LJUILabelGameIdInfo"));

					Open(Setting, "LJUIButtonChangeIcon", Photo);
					// the second portrait of the list, once the heroes are in: the knight's
					Assert.Equal(150001, Me().HeadIconResId);
					Assert.True(NetRun.FramesUntil(() => GameObject.Find("LJUIHerosIcon1") != null), "no portraits");
					UICamera.Notify(GameObject.Find("LJUIHerosIcon1").transform.Find("LJUIButtonHeros").gameObject, "OnClick", null);
					Assert.True(NetRun.FramesUntil(() => Me().HeadIconResId == 150007), "the icon did not change");
					Assert.False(FlowTests.Shown(Photo));

					// its name button renames the character on the name screen
					byte name = (byte)LJUIDefine.PanelId.Name;
					Open(Setting, "LJUIButtonChangeName", name);
					FlowTests.Widget(name, "LJUIInputSignName").GetComponent<UIInput>().value = string.Empty;
					FlowTests.Type(name, "LJUIInputSignName", "Renamed");
					FlowTests.Click(name, "LJUIButtonOk");
					Assert.True(NetRun.FramesUntil(() => Text(Setting, "LJUILabelPeopleName") == "Renamed"), "no new name");
					Assert.Equal("Renamed", Text(Hud, "LJUILabelName"));
				}
				finally
				{
					LJGame.Instance.ReLogin();
				}
			}
		}
		/// <summary>
		/// The city shows a box for each one the player has left (one a place of the game master's
		/// CityBoxPositions); a touched box opens its lid for a second, then the server gives its
		/// drop bag (DropBag 17001: 500 gold and 100 team experience), the reward screen lists it,
		/// and the experience raises the team to level 2, which the level-up screen shows.
		/// </summary>
		[Fact]
		public void APickedCityBoxGivesItsDropBagAndRaisesTheTeamLevel()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "boxer", "Boxer");
					Assert.True(NetRun.FramesUntil(() => GameObject.Find("CityBox(Clone)") != null), "no city box");
					int gold = Me().Gold;
					UICamera.Notify(GameObject.Find("CityBox(Clone)"), "OnClick", null);

					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(CityBox) && Text(CityBox, "LJUILabelAwardNum1") != ""), "no reward screen");
					Assert.Equal("Gold x500", Text(CityBox, "LJUILabelAwardNum1"));
					Assert.Equal("Team experience x100", Text(CityBox, "LJUILabelAwardNum2"));
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(TeamLevelUp) && Text(TeamLevelUp, "LJUILabelAfter1") != ""), "no level-up screen");
					Assert.Equal("2", Text(TeamLevelUp, "LJUILabelAfter1"));
					LJDtPlayerMe me = Me();
					Assert.Equal(gold + 500, me.Gold);
					Assert.Equal(2, me.Level);
					Assert.Equal((gold + 500).ToString(), Text(Main, "LJUILabelGold"));
				}
				finally
				{
					LJGame.Instance.ReLogin();
				}
			}
		}

		/// <summary>
		/// A player has as many boxes as the game master's positions (3); a pick past them is
		/// refused and gives nothing.
		/// </summary>
		[Fact]
		public void TheServerRefusesACityBoxWhenNoneIsLeft()
		{
			using (GameServerProcess server = new GameServerProcess())
			using (RawClient player = new RawClient(server.Port, "picker", "Picker"))
			{
				for (int i = 0; i < 3; i++)
				{
					player.Send(LJProtocolCode.LJCharPickCityBoxCmd, new LJCharPickCityBoxProtocol());
					Assert.Equal(2, player.Receive<LJCharPickCityBoxResultProtocol>(LJProtocolCode.LJCharPickCityBoxResultCmd).CityBoxes.Count);
				}
				player.Send(LJProtocolCode.LJCharPickCityBoxCmd, new LJCharPickCityBoxProtocol());
				player.Receive<object>(LJProtocolCode.LJProcessErrorCmd);
				player.Send(LJProtocolCode.LJCharInfoCmd, new LJEmptyProtocol());
				LJCharInfoResultProtocol info = player.Receive<LJCharInfoResultProtocol>(LJProtocolCode.LJCharInfoResultCmd);
				Assert.Equal(1000 + 3 * 500, info.Gold);
				Assert.Equal(0, info.CityBoxCount);
			}
		}
		/// <summary>
		/// The main screen's diamond button opens the VIP screen: the player's level (0), the
		/// experience to the next (Vip table: 100 for level 1) and the recharge offers (VipPay); its
		/// privilege button shows the privileges of level 1, and the arrow those of the next level.
		/// </summary>
		[Fact]
		public void TheVipScreenShowsTheLevelsAndTheirPrivileges()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "patron", "Patron");
					Open(Main, "LJUIButtonJewel", Vip);
					Assert.True(NetRun.FramesUntil(() => Text(Vip, "LJUILabelVipValue") == "0/100"), "no VIP level");
					Assert.Equal("0", Text(Vip, "LJUILabelVipLevel1"));
					Assert.Equal("100", Text(Vip, "LJUILabelVipLead1Info"));
					string[] offers = { Text(Vip, "LJUIButtonSelect0/LJUILabelAmount"), Text(Vip, "LJUIButtonSelect1/LJUILabelAmount"), Text(Vip, "LJUIButtonSelect2/LJUILabelAmount") };
					Assert.Equal(new[] { "$25", "$30", "$6" }, offers.OrderBy(o => o));

					FlowTests.Click(Vip, "LJUIButtonPrivilege");
					Assert.Equal("1", Text(Vip, "LJUILabelPrivilegeVip"));
					Assert.Equal("Auto fight", Text(Vip, "LJUILabelVipFunction"));
					FlowTests.Click(Vip, "LJUIButtonRight");
					Assert.Equal("2", Text(Vip, "LJUILabelPrivilegeVip"));
					Assert.Equal("Auto fight, quick activities", Text(Vip, "LJUILabelVipFunction"));
				}
				finally
				{
					LJGame.Instance.ReLogin();
				}
			}
		}
		/// <summary>
		/// A recharge offer of the VIP screen (60 diamonds for $6) makes an order for a player that
		/// the platform signed in (the login platform and account settings), which the platform
		/// claims paid (its pay call-back, this test's own call); the server's billing answers it
		/// unpaid, and neither diamonds nor VIP experience are credited.
		/// </summary>
		[Fact]
		public void ARechargeOfferOfTheVipScreenStaysUnpaid()
		{
			using (GameServerProcess server = new GameServerProcess(true))
			{
				try
				{
					FlowTests.NewMfacePlayerToCity(server, "spender", "Spender");
					Open(Main, "LJUIButtonJewel", Vip);
					Assert.True(NetRun.FramesUntil(() => Text(Vip, "LJUILabelVipValue") == "0/100"), "no VIP level");

					string row = new[] { "LJUIButtonSelect0", "LJUIButtonSelect1", "LJUIButtonSelect2" }.First(r => Text(Vip, r + "/LJUILabelAmount") == "$6");
					FlowTests.Click(Vip, row);
					string orderId = MfaceLoginMgr.Instance.mOriderID;
					Assert.False(string.IsNullOrEmpty(orderId), "no order");
					MfaceLoginMgr.Instance.SDKPaySuccessCallBack("paid");
					LJDtVipPay pay = (LJDtVipPay)FlowTests.DataManager().GetData(LJDataGlobal.IdDtVipPay);
					Assert.True(NetRun.FramesUntil(() => pay.rechargeVaildNotice.Data.StartsWith(orderId)), "the order was not checked");
					Assert.Equal(0, pay.rechargeVaildNotice.result);
					NetRun.FramesUntil(() => false, 1);
					LJDtPlayerMe me = Me();
					Assert.Equal(200, me.Diamond);
					Assert.Equal(0, me.VipExp);
					Assert.Equal("0/100", Text(Vip, "LJUILabelVipValue"));
				}
				finally
				{
					FlowTests.ClearPlatformSettings();
					LJGame.Instance.ReLogin();
				}
			}
		}
		/// <summary>
		/// An order the platform took but the server never confirmed is polled each day; past three
		/// days of polls it is given up: the failed-recharge log goes to the server, whose answer
		/// names the order, and the order leaves the player's order file.
		/// </summary>
		[Fact]
		public void AnOrderUnconfirmedForDaysIsLoggedAsFailed()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.StartToLoginScreen(server.Port);
					// the order file of the server's first character (10001): an order polled for
					// three days, the last yesterday
					string orders = System.IO.Path.Combine(Application.persistentDataPath, LJGlobal.SaveServerId + "_10001.dat");
					string yesterday = System.DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
					System.IO.File.WriteAllText(orders, string.Join("\t", "order17", 3, yesterday, 0, yesterday, 1, "1", "receipt") + "\n");
					FlowTests.LogIn("waiter", "secret");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown((byte)LJUIDefine.PanelId.Name), 20), "no role creation");
					FlowTests.Type((byte)LJUIDefine.PanelId.Name, "LJUIInputSignName", "Waiter");
					FlowTests.Click((byte)LJUIDefine.PanelId.Name, "LJUIButtonOk");

					LJDtVipPay pay = (LJDtVipPay)FlowTests.DataManager().GetData(LJDataGlobal.IdDtVipPay);
					Assert.True(NetRun.FramesUntil(() => pay.rechargeFaildLog != null && pay.rechargeFaildLog.FaildOrderId == "order17", 20), "no failed-recharge log");
					Assert.True(NetRun.FramesUntil(() => !System.IO.File.Exists(orders)), "the order is still kept");
				}
				finally
				{
					LJGame.Instance.ReLogin();
				}
			}
		}
		/// <summary>
		/// The player screen's setting button opens the game settings, whose sound toggle turns the
		/// sound off (kept in the player's settings and applied at once) and on again; closing
		/// returns to the player screen.
		/// </summary>
		[Fact]
		public void TheGameSettingsTurnTheSoundOffAndOn()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "listener", "Listener");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Hud)), "no head bar");
					Open(Hud, "LJUIButtonHeadInfo", Setting);
					Open(Setting, "LJUIButtonSystemSetting", GameSetting);
					Assert.False(FlowTests.Shown(Setting));
					Assert.True(LJPlayerSetting.Instance.ToggleVoice);

					FlowTests.Click(GameSetting, "LJUIToggleVoice");
					Assert.False(LJPlayerSetting.Instance.ToggleVoice);
					Assert.False(Cymevel.Mercenary2.Sound.LJSound.SoundOn);
					FlowTests.Click(GameSetting, "LJUIToggleVoice");
					Assert.True(LJPlayerSetting.Instance.ToggleVoice);
					Assert.True(Cymevel.Mercenary2.Sound.LJSound.SoundOn);

					Open(GameSetting, "LJUIButtonClose", Setting);
				}
				finally
				{
					LJGame.Instance.ReLogin();
				}
			}
		}

		/// <summary>
		/// A push hint turned off in the game settings is kept for the character: after logging out
		/// and in again it is still off.
		/// </summary>
		[Fact]
		public void APushHintTurnedOffStaysOffAfterLoggingInAgain()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "reminded", "Reminded");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Hud)), "no head bar");
					Open(Hud, "LJUIButtonHeadInfo", Setting);
					Open(Setting, "LJUIButtonSystemSetting", GameSetting);
					Assert.True(LJPlayerSetting.Instance.ToggleGetStren1Hint);
					FlowTests.Click(GameSetting, "LJUIToggleGetStrength1");
					Assert.False(LJPlayerSetting.Instance.ToggleGetStren1Hint);

					LJGame.Instance.ReLogin();
					LogInAgain("reminded");
					Assert.True(NetRun.FramesUntil(() => GameRun.State is Cymevel.Mercenary2.Main.Internal.LJMSCity, 30), "no city");
					Assert.False(LJPlayerSetting.Instance.ToggleGetStren1Hint);
				}
				finally
				{
					LJGame.Instance.ReLogin();
				}
			}
		}

		/// <summary>
		/// A first login sends the language the game took from the system (here English, 1) and the
		/// server keeps it; a later login with another local language offers to switch back, and
		/// its yes sets the server's language and logs in again.
		/// </summary>
		[Fact]
		public void TheServerKeepsTheLanguageAndALoginWithAnotherOffersIt()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "speaker", "Speaker");
					int language = LJLanguageSetting.Instance.GetLanguage();
					Assert.Equal((int)LJLanguageSetting.Language.English, language);
					LJGame.Instance.ReLogin();
					Assert.True(NetRun.FramesUntil(() => GameRun.State is Cymevel.Mercenary2.Main.Internal.LJMSLogin), "no login");

					LJLanguageSetting.Instance.SetLanguage(LJLanguageSetting.Language.Chinese);
					LogInAgain("speaker");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown((byte)LJUIDefine.PanelId.Dialog), 20), "no language dialog");
					Assert.Equal(LJUIUtils.Instance.GetString("ChangeLanguageTips"), LJUIDataDialog.Instance.info);
					FlowTests.Click((byte)LJUIDefine.PanelId.Dialog, "LJUIButtonOk");
					Assert.Equal(language, LJLanguageSetting.Instance.GetLanguage());
				}
				finally
				{
					LJGame.Instance.ReLogin();
				}
			}
		}

		/// <summary>
		/// The player screen's language button lists the game master's languages with the saved
		/// one (English, the system's) marked, which changes nothing when touched; Chinese is saved,
		/// sent to the server and logged in with again, after which the texts come from its table
		/// (Language.txt): the main screen's energy dialog and the player screen's language "CN";
		/// the server's language is the same, so the login offers no switch.
		/// </summary>
		[Fact]
		public void TheLanguageScreenSwitchesTheTextsToTheChosenLanguage()
		{
			byte language = (byte)LJUIDefine.PanelId.Language;
			byte dialog = (byte)LJUIDefine.PanelId.Dialog;
			using (GameServerProcess server = new GameServerProcess())
			{
				// the intro battle is over, so that the login again goes to the city
				using (RawClient earlier = new RawClient(server.Port, "linguist", "Linguist"))
				{
					earlier.Send(LJProtocolCode.LJCharGuideFinishCmd, new LJCharGuideFinishProtocol { GuideIds = "10000" });
					earlier.Receive<object>(LJProtocolCode.LJCharGuideFinishResultCmd);
				}
				try
				{
					FlowTests.StartToLoginScreen(server.Port);
					FlowTests.LogIn("linguist", "secret");
					Assert.True(NetRun.FramesUntil(() => GameRun.State is Cymevel.Mercenary2.Main.Internal.LJMSCity && FlowTests.Shown(Hud), 30), "no city");
					Open(Hud, "LJUIButtonHeadInfo", Setting);
					Assert.Equal("EN", Text(Setting, "LJUILabelLanguageInfo"));
					Open(Setting, "LJUIButtonChangeLanguage", language);
					Assert.True(NetRun.FramesUntil(() => GameObject.Find("LJUILanguageItem1") != null), "no languages");
					Assert.Equal("CN", Text(language, "LJUILanguageItem0/LJUILabelLanguageName"));
					Assert.Equal("EN", Text(language, "LJUILanguageItem1/LJUILabelLanguageName"));
					Assert.True(FlowTests.Widget(language, "LJUILanguageItem1").transform.Find("LJUIImageSelected").gameObject.activeSelf);
					Assert.False(FlowTests.Widget(language, "LJUILanguageItem0").transform.Find("LJUIImageSelected").gameObject.activeSelf);

					UICamera.Notify(FlowTests.Widget(language, "LJUILanguageItem1").transform.Find("LJUIButtonLanguage").gameObject, "OnClick", null);
					Assert.True(FlowTests.Shown(language));
					Assert.True(GameRun.State is Cymevel.Mercenary2.Main.Internal.LJMSCity);

					UICamera.Notify(FlowTests.Widget(language, "LJUILanguageItem0").transform.Find("LJUIButtonLanguage").gameObject, "OnClick", null);
					Assert.True(NetRun.FramesUntil(() => GameRun.State is Cymevel.Mercenary2.Main.Internal.LJMSLogin), "no login");
					Assert.Equal((int)LJLanguageSetting.Language.Chinese, LJLanguageSetting.Instance.GetLanguage());
					Assert.False(FlowTests.Shown(language));
					Assert.False(FlowTests.Shown(Setting));
					LogInAgain("linguist");
					Assert.True(NetRun.FramesUntil(() => GameRun.State is Cymevel.Mercenary2.Main.Internal.LJMSCity && FlowTests.Shown(Hud), 30), "no city");
					Assert.False(FlowTests.Shown(dialog));

					Open(Main, "LJUIButtonEnergy", dialog);
					Assert.True(NetRun.FramesUntil(() => Text(dialog, "LJUILabelInfo") == "花费50钻石购买60体力？（今日已购买0/1次）"), "no Chinese text");
					Assert.Equal("确定", Text(dialog, "LJUIButtonOk"));
					FlowTests.Click(dialog, "LJUIButtonClose");
					Open(Hud, "LJUIButtonHeadInfo", Setting);
					Assert.Equal("CN", Text(Setting, "LJUILabelLanguageInfo"));
				}
				finally
				{
					LJGame.Instance.ReLogin();
				}
			}
		}
		/// <summary>
		/// The game settings' device button opens the account switch for a player signed in with a
		/// platform account; the old device's way gives a switch code from the server, shown with
		/// its time, and a second account that sends the code before its login plays the code's
		/// character from then on.
		/// </summary>
		[Fact]
		public void ASwitchCodeMovesTheCharacterToTheAccountThatUsesIt()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "olddevice", "Keeper");
					ToCrossPlatform();
					FlowTests.Click(CrossPlatform, "LJUIButtonOldDevice");
					FlowTests.Click(CrossPlatform, "LJUIButtonLinkDifTypeDevice");
					Assert.True(NetRun.FramesUntil(() => Text(CrossPlatform, "LabelShowCode") != ""), "no switch code");
					Assert.True(LJUIDataCrossPlatform.Instance.expireTime > LJTime.ServerTime);

					using (RawClient other = new RawClient(server.Port, "newdevice", "Other"))
					{
						other.Send(LJProtocolCode.LJPlatformSwitchCmd, new LJPlatformSwitchProtocol { Code = Text(CrossPlatform, "LabelShowCode"), LoginKey = "newdevice" });
						Assert.Equal(0, other.Receive<LJPlatformSwitchResultProtocol>(LJProtocolCode.LJPlatformSwitchResultCmd).ErrorCode);
					}
					using (RawClient moved = new RawClient(server.Port, "newdevice", "Keeper"))
					{
						Assert.Equal(Me().CharId, moved.CharId);
					}
				}
				finally
				{
					LJGlobal.notLoginAccount = true;
					LJGame.Instance.ReLogin();
				}
			}
		}

		/// <summary>
		/// On the new device's way the entered code goes to the account server (the server
		/// stand-in's http): an empty code and a wrong one show the code's error; a good one logs in
		/// again, the device's own character is named in a dialog, and its yes moves the code's
		/// character to this account, which the game then plays.
		/// </summary>
		[Fact]
		public void AnEnteredSwitchCodeLogsInToItsCharacterAndAWrongOneIsRefused()
		{
			string tip = null;
			DataChangeHandler onError = (data, changes) =>
			{
				foreach (LJDtOperationParam change in changes)
				{
					if (change is LJDtError.OPErrorNotice)
					{
						tip = ((LJDtError.OPErrorNotice)change).Content;
					}
				}
			};
			using (GameServerProcess server = new GameServerProcess(true))
			using (RawClient old = new RawClient(server.Port, "tablet", "Tablet"))
			{
				try
				{
					old.Send(LJProtocolCode.LJGeneratePlatformSwitchCodeCmd, new LJEmptyProtocol());
					string code = old.Receive<LJGeneratePlatformSwitchCodeResultProtocol>(LJProtocolCode.LJGeneratePlatformSwitchCodeResultCmd).Code;
					FlowTests.NewAccountToCity(server.Port, "phone", "Phone");
					LJGlobal.CaldaLioGetSwitchCodeUrl = "http://127.0.0.1:" + server.HttpPort + "/SwitchCode";
					LJGame.Instance.SendMessage(LJGame.Instance, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtError, onError));
					ToCrossPlatform();
					FlowTests.Click(CrossPlatform, "LJUIButtonNewDevice");

					FlowTests.Click(CrossPlatform, "LJUIButtonEnterCodeConfirm");
					Assert.Equal("The switch code is wrong", tip);
					tip = null;
					FlowTests.Type(CrossPlatform, "LJUIInputSignName", "123");
					FlowTests.Click(CrossPlatform, "LJUIButtonEnterCodeConfirm");
					Assert.True(NetRun.FramesUntil(() => tip != null), "no error for a wrong code");
					Assert.Equal("Phone", Me().Name);

					FlowTests.Widget(CrossPlatform, "LJUIInputSignName").GetComponent<UIInput>().value = code;
					FlowTests.Click(CrossPlatform, "LJUIButtonEnterCodeConfirm");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown((byte)LJUIDefine.PanelId.Dialog), 20), "no switch dialog");
					Assert.Equal(LJUIUtils.Instance.GetString("NoChargeSameServer"), LJUIDataDialog.Instance.info);
					FlowTests.Click((byte)LJUIDefine.PanelId.Dialog, "LJUIButtonOk");
					Assert.True(NetRun.FramesUntil(() => GameRun.State is Cymevel.Mercenary2.Main.Internal.LJMSCity, 20), "no city");
					Assert.Equal(old.CharId, Me().CharId);
					Assert.Equal("Tablet", Me().Name);
				}
				finally
				{
					LJGame.Instance.SendMessage(LJGame.Instance, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtError, onError));
					LJGlobal.notLoginAccount = true;
					LJGlobal.SwitchPlatform = false;
					LJGame.Instance.ReLogin();
				}
			}
		}
		/// <summary>
		/// The player screen's notice button opens the game notice (NoticeState 3 of the game
		/// configuration: shown when asked for), whose web view loads the notice address with the
		/// language and the server; its button closes it.
		/// </summary>
		[Fact]
		public void TheNoticeButtonShowsTheGameNotice()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "reader", "Reader");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Hud)), "no head bar");
					Open(Hud, "LJUIButtonHeadInfo", Setting);
					Open(Setting, "LJUIButtonNotice", GameNotice);
					Assert.Equal("Notice", Text(GameNotice, "LJUILabelNotice"));
					Assert.Equal("http://127.0.0.1:8081/Notice.htm?l=1&pt=0&sid=" + LJGlobal.SaveServerId, GameObject.Find("UniWebView").GetComponent<UniWebView>().url);
					Assert.True(NetRun.FramesUntil(() => !FlowTests.Widget(GameNotice, "LJUILabelLoading").activeSelf), "the notice did not load");

					FlowTests.Click(GameNotice, "LJUIButtonNotice");
					Assert.False(FlowTests.Shown(GameNotice));
					Assert.True(LJUIDataGameNotice.Instance.alreadyStart);
				}
				finally
				{
					LJUIDataGameNotice.Instance.alreadyStart = false;
					LJGame.Instance.ReLogin();
				}
			}
		}

		/// <summary>
		/// The story table's story of mission 901 starts when its battle is entered by a player who
		/// has won it once today (its condition): the story screen stops the battle's time and shows
		/// its talk; its button first ends the typing, then closes the screen and lets the battle go
		/// on; the finished story is kept for the player.
		/// </summary>
		[Fact]
		public void TheStoryOfAMissionShowsWhenItsBattleIsEntered()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					// the intro battle is over; the win of the day, recorded by the server as a battle's end is
					using (RawClient earlier = new RawClient(server.Port, "storied", "Storied"))
					{
						earlier.Send(LJProtocolCode.LJCharGuideFinishCmd, new LJCharGuideFinishProtocol { GuideIds = "10000" });
						earlier.Send(LJProtocolCode.LJPVEFighteEndCmd, new LJPVEFighteEndProtocol { MapId = 9, MissionId = 901, WarRank = LJWarRankEnum.Three });
						earlier.Receive<object>(LJProtocolCode.LJPVEFighteEndResultCmd);
					}
					FlowTests.StartToLoginScreen(server.Port);
					FlowTests.LogIn("storied", "secret");
					Assert.True(NetRun.FramesUntil(() => GameRun.State is Cymevel.Mercenary2.Main.Internal.LJMSCity, 30), "no city");
					LJPlayerSetting.Instance.SaveFightHeroId(1001, -1, -1, -1, -1);
					LJUIHelperFight.Instance.FightType = LJFightType.PveFight;
					LJMapManager.Instance.SetMissionId(901);
					LJUIHelperFight.Instance.OnFightBegin();

					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Story) && Time.timeScale == 0, 30), "no story");
					Assert.Equal("Captain", Text(Story, "LJUILabelNameLeft"));
					// the first touch ends the typing, the second goes on
					FlowTests.Click(Story, "LJUIButtonOk");
					Assert.Equal("Goblins ahead. Hold the line and strike when they come.", Text(Story, "LJUILabelInfoLeft"));
					FlowTests.Click(Story, "LJUIButtonOk");

					Assert.True(NetRun.FramesUntil(() => !FlowTests.Shown(Story) && Time.timeScale == 1), "the story stays");
					Assert.Equal("1", LJPlayerSetting.Instance.GetField<string>(Cymevel.Mercenary2.Story.LJStoryManager.OverStoryIDs, true));
				}
				finally
				{
					Time.timeScale = 1;
					LJGame.Instance.ReLogin();
					LJUIDataFight.Instance.Reset();
				}
			}
		}

		/// <summary>
		/// The login screen's play button (which the login screen hides) shows the opening movie
		/// screen, which goes back to the login screen when no video plays.
		/// </summary>
		[Fact]
		public void TheOpeningMovieGoesBackToTheLoginScreen()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				byte login = (byte)LJUIDefine.PanelId.LoginMain;
				FlowTests.StartToLoginScreen(server.Port);
				// as the play button does, which the login screen keeps hidden
				LJUIUtils.isPlayedVideo = false;
				LJUIUtils.Instance.HidePanel(login);
				LJUIUtils.Instance.ShowPanel(FirstMovie);
				Assert.True(FlowTests.Shown(FirstMovie));
				Assert.Equal("The opening movie", Text(FirstMovie, "TipsLabel"));
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(login) && !FlowTests.Shown(FirstMovie)), "no way back to the login");
			}
		}

		/// <summary>
		/// The dialogs other screens raise: the yes/no dialog whose words are on its art (188)
		/// answers its caller's callback, the dialog with a "don't remind me" toggle (130) keeps the
		/// toggle and answers its callback, and the reconnect screen (58) opens.
		/// </summary>
		[Fact]
		public void TheCommonDialogsAnswerTheirCallers()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "asker", "Asker");
					OperateType answer = OperateType.Close;
					LJUIUtils.Instance.ShowUIDialogTileYesNo(data => answer = LJUIDataDialog.Instance.operate);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(DialogTitle)), "no titled dialog");
					FlowTests.Click(DialogTitle, "LJUIButtonAffirm");
					Assert.Equal(OperateType.Ok, answer);
					Assert.False(FlowTests.Shown(DialogTitle));

					LJUIUtils.Instance.ShowPanel(DialogEx, true, false);
					LJUIPanelDialogEx.SetCallBack(() => answer = LJUIPanelDialogEx.Operate);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(DialogEx)), "no dialog with a toggle");
					FlowTests.Click(DialogEx, "LJUIToggleNotice");
					FlowTests.Click(DialogEx, "LJUIButtonClose");
					Assert.Equal(OperateType.Close, answer);
					Assert.True(LJUIPanelDialogEx.ToggleState);

					LJUIUtils.Instance.ShowPanel(Connect, true, false);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Connect)), "no reconnect screen");
					Assert.True(LJUIDataRelogin.Instance.bshow);
				}
				finally
				{
					LJUIPanelDialogEx.ToggleState = false;
					LJUIDataRelogin.Instance.bshow = false;
					LJGame.Instance.ReLogin();
				}
			}
		}
	}
}
