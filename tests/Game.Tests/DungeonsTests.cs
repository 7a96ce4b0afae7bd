using System;
using System.Collections.Generic;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Main.Internal;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The everyday dungeons and the expedition from the city against the server stand-in: the
	/// daily tasks' go buttons open them (rows 2 and 3 of a new player's list). The gold vault
	/// (mission 25003: 3 energy, 300 gold) can be won once a day by a new player; the expedition's
	/// first stage (a level-1 warrior) pays 37 gold and 10 expedition coins, its second (a level-2
	/// warrior) beats a new player's hero. The virtual battle opens at a named level-1
	/// character's login.
	/// </summary>
	public class DungeonsTests
	{
		private const byte Main = (byte)LJUIDefine.PanelId.Main;
		private const byte Everyday = (byte)LJUIDefine.PanelId.EverydayFight;
		private const byte Level = (byte)LJUIDefine.PanelId.FightLevel;
		private const byte Select = (byte)LJUIDefine.PanelId.FightSelect;
		private const byte Win = (byte)LJUIDefine.PanelId.FightWin;
		private const byte ExpeditionMain = (byte)LJUIDefine.PanelId.ExpeditionMain;
		private const byte ExpeditionSelect = (byte)LJUIDefine.PanelId.ExpeditionSelect;
		private const byte ExpeditionWin = (byte)LJUIDefine.PanelId.ExpeditionWin;
		private const byte Dialog = (byte)LJUIDefine.PanelId.Dialog;
		private const int ReviveToken = 25001;

		private static void InTheCity(int port, string account, Action job)
		{
			try
			{
				FlowTests.NewAccountToCity(port, account, account);
				job();
			}
			finally
			{
				LJGame.Instance.ReLogin();
				LJUIDataFight.Instance.Reset();
			}
		}

		private static string Label(byte panel, string name)
		{
			return FlowTests.Widget(panel, name).GetComponent<UILabel>().text;
		}

		private static GameObject RowChild(byte panel, string row, string child)
		{
			return FlowTests.Widget(panel, row).transform.Find(child).gameObject;
		}

		private static bool Tip(string key)
		{
			return NetRun.FramesUntil(() => FlowTests.Shown((byte)LJUIDefine.PanelId.Err) &&
				FlowTests.Widget((byte)LJUIDefine.PanelId.Err, "LJUITips1").GetComponentInChildren<UILabel>().text == LJUIUtils.Instance.GetString(key));
		}

		private static LJDtPlayerMe Me()
		{
			return NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayerMe.QPBag());
		}

		private static LJDtExpedition Expedition()
		{
			return (LJDtExpedition)FlowTests.DataManager().GetData(LJDataGlobal.IdDtExpediton);
		}

		/// <summary>
		/// A building of the city, touched as the player does.
		/// </summary>
		private static void GoFromCity(string building, byte opens)
		{
			Assert.True(NetRun.FramesUntil(() => GameObject.Find(building) != null), "no " + building);
			UICamera.Notify(GameObject.Find(building), "OnClick", null);
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(opens)), "panel " + opens + " did not open");
		}

		/// <summary>
		/// The gold vault's first difficulty from the dungeon list.
		/// </summary>
		private static void OpenGoldVault()
		{
			Assert.True(NetRun.FramesUntil(() => GameObject.Find("Item1") != null &&
				RowChild(Everyday, "Item1", "LJUILabelTitle").GetComponent<UILabel>().text.Contains(LJUIUtils.Instance.GetString("ActivityGoldName"))), "no gold vault");
			UICamera.Notify(RowChild(Everyday, "Item1", "LJUIButtonSelectActive"), "OnClick", null);
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Level)), "no difficulties");
		}

		/// <summary>
		/// The city's dungeon building, the dungeon list, the gold vault's difficulty, the fight select, the battle,
		/// the win screen and back to the city: the server took the energy, gave the gold and
		/// counted the day's only win, which the list then shows; the difficulty screen says none is
		/// left and its button shows the error instead of starting a fight.
		/// </summary>
		[Fact]
		public void ADungeonWonGivesItsDropsAndCountsItsDailyFight()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				InTheCity(server.Port, "dungeoneer", () =>
				{
					GoFromCity("FightFuBen", Everyday);
					OpenGoldVault();
					Assert.True(NetRun.FramesUntil(() => Label(Level, "LJUILabelSurplus1") == LJUIUtils.Instance.GetString("DailySurplus", "1")), "no fights left");
					FlowTests.Click(Level, "LJUIButton1");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Select)), "no fight select");
					FlowTests.Click(Select, "LJUIButtonSelectHero0");
					FlowTests.Click(Select, "LJUIButtonStart");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Win), 120), "no win");
					FlowTests.Click(Win, "LJUIButtonQuit");
					Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSCity && FlowTests.Shown(Everyday), 30), "not back in the city");
					Assert.Equal(1300, Me().Gold);
					Assert.Equal(57, Me().CurStrength);
					Assert.Equal(1, Me().EveryDayFights.Find(f => f.Type == LJDtEveryDayFight.FightType.GoldFight).UsedTimes);

					// the difficulty screen stayed open under the fight: closed, it opens afresh
					Assert.True(FlowTests.Shown(Level));
					FlowTests.Click(Level, "LJUIButtonClose");
					OpenGoldVault();
					Assert.True(NetRun.FramesUntil(() => Label(Level, "LJUILabelSurplus1") == LJUIUtils.Instance.GetString("NoLeftActivityTimes")), "fights left");
					FlowTests.Click(Level, "LJUIButton1");
					Assert.True(Tip("E_C201"), "no error");
					Assert.False(FlowTests.Shown(Select));
				});
			}
		}

		/// <summary>
		/// The city's expedition building, its main screen at stage 1, its battle's select screen, the
		/// fight, the win screen with the stage's gold and coins, and its next button to the
		/// second stage's select screen; the hero keeps the health it fought with.
		/// </summary>
		[Fact]
		public void AnExpeditionStageWonMovesOnToTheNext()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				InTheCity(server.Port, "expeditioner", () =>
				{
					GoFromCity("FightExpedition", ExpeditionMain);
					Assert.True(NetRun.FramesUntil(() => Label(ExpeditionMain, "LJUILabelLevel") == "1"), "no stage");
					FlowTests.Click(ExpeditionMain, "LJUIButtonFight");
					Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSExpeditionBattle && FlowTests.Shown(ExpeditionSelect) && GameObject.Find("Item0") != null, 30), "no select screen");
					Assert.Equal("Rebel Camp 1", Label(ExpeditionSelect, "LJUILabelName"));
					UICamera.Notify(RowChild(ExpeditionSelect, "Item0", "LJUIButtonSelectHero"), "OnClick", null);
					FlowTests.Click(ExpeditionSelect, "LJUIButtonStart");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(ExpeditionWin) && Label(ExpeditionWin, "LJUILabelMoney") == "37", 120), "no win");
					Assert.Equal("10", Label(ExpeditionWin, "LJUILabelExped"));

					FlowTests.Click(ExpeditionWin, "LJUIButtonFight");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(ExpeditionSelect) && Label(ExpeditionSelect, "LJUILabelProgress") == "2-15"), "not on stage 2");
					Assert.Equal("Rebel Camp 2", Label(ExpeditionSelect, "LJUILabelName"));
					Assert.Equal(1, Expedition().CurrentMission);
					int health = Expedition().MyFightedHeros.Find(h => h.Id == 1001).CurHealth;
					Assert.InRange(health, 1, 495);
					Assert.Equal(1037, Me().Gold);
					Assert.Equal(10, Me().DragonMoney);
				});
			}
		}

		/// <summary>
		/// A player whose hero fell on stage 2 and who holds the daily expedition task's revive
		/// token: the expedition's select screen offers the token for the fallen hero, which comes
		/// back whole; the main screen's reset starts the day's expedition again from stage 1, once
		/// (a new player's VIP level), and a second reset shows the error.
		/// </summary>
		[Fact]
		public void AFallenHeroIsRevivedAndTheExpeditionResetOnce()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				using (RawClient before = new RawClient(server.Port, "reviver", "Reviver"))
				{
					// the intro battle is over; stage 1 won, the task's token taken, stage 2 lost
					before.Send(LJProtocolCode.LJCharGuideFinishCmd, new LJCharGuideFinishProtocol { GuideIds = "10000" });
					before.Send(LJProtocolCode.LJExpeditionFightPrepareCmd, new LJExpeditionFightPrepareProtocol { LineupHeroIds = new List<int>() { 1001 } });
					before.Send(LJProtocolCode.LJExpeditionFightEndCmd, new LJExpeditionFightEndProtocol { WarRank = LJWarRankEnum.Three, Challenger = new List<LJFighterInfo>() { new LJFighterInfo { Id = 1001, CurHealth = 300 } } });
					before.Send(LJProtocolCode.LJGetDailyTaskAwardCmd, new LJGetDailyTaskAwardProtocol { TaskId = 25002 });
					before.Send(LJProtocolCode.LJExpeditionFightPrepareCmd, new LJExpeditionFightPrepareProtocol { LineupHeroIds = new List<int>() { 1001 } });
					before.Send(LJProtocolCode.LJExpeditionFightEndCmd, new LJExpeditionFightEndProtocol { WarRank = LJWarRankEnum.None, Challenger = new List<LJFighterInfo>() { new LJFighterInfo { Id = 1001, CurHealth = 0 } } });
					Assert.Equal(1, before.Receive<LJExpeditionFighteEndResultProtocol>(LJProtocolCode.LJExpeditionFightEndResultCmd).CurrentMission);
					before.Receive<LJExpeditionFighteEndResultProtocol>(LJProtocolCode.LJExpeditionFightEndResultCmd);
				}
				try
				{
					FlowTests.StartToLoginScreen(server.Port);
					FlowTests.LogIn("reviver", "secret");
					Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSCity, 30), "no city");
					// the task's go button went with its award: the expedition opens as it opens
					LJUIHelperFight.Instance.GoToFight(LJFightType.ExpeditionFight);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(ExpeditionMain) && Label(ExpeditionMain, "LJUILabelLevel") == "2"), "no stage 2");
					FlowTests.Click(ExpeditionMain, "LJUIButtonFight");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(ExpeditionSelect) && GameObject.Find("Item0") != null, 30), "no select screen");
					UICamera.Notify(RowChild(ExpeditionSelect, "Item0", "LJUIButtonSelectHero"), "OnClick", null);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Dialog) && Label(Dialog, "LJUILabelInfo") == LJUIUtils.Instance.GetString("confirmReliveHero")), "no revive offer");
					FlowTests.Click(Dialog, "LJUIButtonOk");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Dialog) && Label(Dialog, "LJUILabelInfo") == LJUIUtils.Instance.GetString("SucceedRevive")), "not revived");
					FlowTests.Click(Dialog, "LJUIButtonOk");
					Assert.True(NetRun.FramesUntil(() => Expedition().MyFightedHeros.Find(h => h.Id == 1001).CurHealth == 496), "still fallen");
					Assert.Null(Me().GetBagItem(ReviveToken));

					FlowTests.Click(ExpeditionSelect, "LJUIButtonClose");
					Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSCity && FlowTests.Shown(ExpeditionMain), 30), "not back in the city");
					FlowTests.Click(ExpeditionMain, "LJUIButtonReset");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Dialog) && Label(Dialog, "LJUILabelInfo") == LJUIUtils.Instance.GetString("ExpeditionReset")), "no reset question");
					FlowTests.Click(Dialog, "LJUIButtonOk");
					Assert.True(NetRun.FramesUntil(() => Label(ExpeditionMain, "LJUILabelLevel") == "1" && Label(ExpeditionMain, "LJUILabelLeftTimes") == "0"), "not reset");
					FlowTests.Click(ExpeditionMain, "LJUIButtonReset");
					Assert.True(Tip("E_C55"), "no error");
					Assert.Equal(1, Expedition().ResetTimes);
				}
				finally
				{
					LJGame.Instance.ReLogin();
					LJUIDataFight.Instance.Reset();
				}
			}
		}

		/// <summary>
		/// A named level-1 character that has not fought the virtual battle logs in: the server
		/// opens it, its screen shows while it runs, and its end records its guide and goes on to
		/// the city; the server then opens it no more.
		/// </summary>
		[Fact]
		public void TheVirtualBattleRunsOnceAtLoginAndEndsInTheCity()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				new RawClient(server.Port, "veteran", "Veteran").Dispose();
				try
				{
					FlowTests.StartToLoginScreen(server.Port);
					FlowTests.LogIn("veteran", "secret");
					Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSVirtaulBattle && FlowTests.Shown((byte)LJUIDefine.PanelId.VirtualFight), 30), "no virtual battle");
					Assert.Equal(LJFightType.VirtualFight, LJUIHelperFight.Instance.FightType);
					Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSCity && FlowTests.Shown(Main), 120), "not in the city");
					Assert.False(FlowTests.Shown((byte)LJUIDefine.PanelId.VirtualFight));
				}
				finally
				{
					LJGame.Instance.ReLogin();
					LJUIDataFight.Instance.Reset();
				}
				using (RawClient again = new RawClient(server.Port, "veteran", "Veteran"))
				{
					again.Send(LJProtocolCode.LJCharInfoCmd, new object());
					LJCharInfoResultProtocol me = again.Receive<LJCharInfoResultProtocol>(LJProtocolCode.LJCharInfoResultCmd);
					Assert.Contains("10000", me.GuideFinishList.Split('|'));
					Assert.False(me.IsOpenBogusWar);
				}
			}
		}

		/// <summary>
		/// The server keeps the dungeons' rules and changes nothing where they forbid: a difficulty
		/// above the player's level, the gold vault past its one win of the day, an end without a
		/// fight.
		/// </summary>
		[Fact]
		public void TheServerRefusesWhatTheDungeonsRulesForbid()
		{
			using (GameServerProcess server = new GameServerProcess())
			using (RawClient player = new RawClient(server.Port, "ruler", "Ruler"))
			{
				List<int> lineup = new List<int>() { 1001 };
				player.Send(LJProtocolCode.LJActivityFightPrepareCmd, new LJActivityFightPrepareProtocol { ActivityType = 1, HardLevel = 2, LineupHeroIds = lineup });
				player.Receive<object>(LJProtocolCode.LJProcessErrorCmd);
				player.Send(LJProtocolCode.LJActivityFightPrepareCmd, new LJActivityFightPrepareProtocol { ActivityType = 2, HardLevel = 1, LineupHeroIds = lineup });
				player.Receive<LJActivityFightPrepareResultProtocol>(LJProtocolCode.LJActivityFightPrepareResultCmd);
				player.Send(LJProtocolCode.LJActivityFightEndCmd, new LJActivityFightEndProtocol { ActivityType = 2, HardLevel = 1, WarRank = LJWarRankEnum.Three });
				Assert.Equal(0, player.Receive<LJActivityFightEndResultProtocol>(LJProtocolCode.LJActivityFightEndResultCmd).ActivityInfo.RemainTimes);
				player.Send(LJProtocolCode.LJActivityFightPrepareCmd, new LJActivityFightPrepareProtocol { ActivityType = 2, HardLevel = 1, LineupHeroIds = lineup });
				player.Receive<object>(LJProtocolCode.LJProcessErrorCmd);
				player.Send(LJProtocolCode.LJActivityFightEndCmd, new LJActivityFightEndProtocol { ActivityType = 2, HardLevel = 1, WarRank = LJWarRankEnum.Three });
				player.Receive<object>(LJProtocolCode.LJProcessErrorCmd);

				player.Send(LJProtocolCode.LJCharInfoCmd, new object());
				LJCharInfoResultProtocol me = player.Receive<LJCharInfoResultProtocol>(LJProtocolCode.LJCharInfoResultCmd);
				Assert.Equal(1300, me.Gold);
				Assert.Equal(57, me.CurStrength);
			}
		}

		/// <summary>
		/// The server keeps the expedition's rules: no revive for a living hero or without a token,
		/// no fight with a hero the player lacks, no end without a fight, one reset a day for a new
		/// player; its enemy is the other player on the server, with that player's hero.
		/// </summary>
		[Fact]
		public void TheServerRefusesWhatTheExpeditionsRulesForbid()
		{
			using (GameServerProcess server = new GameServerProcess())
			using (RawClient other = new RawClient(server.Port, "rival", "Rival"))
			using (RawClient player = new RawClient(server.Port, "ruler", "Ruler"))
			{
				player.Send(LJProtocolCode.LJExpeditionInfoCmd, new LJEmptyProtocol());
				LJExpeditionInfoResultProtocol info = player.Receive<LJExpeditionInfoResultProtocol>(LJProtocolCode.LJExpeditionInfoResultCmd);
				Assert.StartsWith("0#1#" + other.CharId + "|Rival|1|", info.EnemyCharInfos[0]);
				player.Send(LJProtocolCode.LJExpeditionReliveCmd, new LJExpeditionReliveProtocol { HeroId = 1001 });
				player.Receive<object>(LJProtocolCode.LJProcessErrorCmd);
				player.Send(LJProtocolCode.LJExpeditionFightPrepareCmd, new LJExpeditionFightPrepareProtocol { LineupHeroIds = new List<int>() { 1002 } });
				player.Receive<object>(LJProtocolCode.LJProcessErrorCmd);
				player.Send(LJProtocolCode.LJExpeditionFightEndCmd, new LJExpeditionFightEndProtocol { WarRank = LJWarRankEnum.Three });
				player.Receive<object>(LJProtocolCode.LJProcessErrorCmd);
				player.Send(LJProtocolCode.LJExpeditionResetCmd, new LJEmptyProtocol());
				player.Receive<LJExpeditionResetResultProtocol>(LJProtocolCode.LJExpeditionResetResultCmd);
				player.Send(LJProtocolCode.LJExpeditionResetCmd, new LJEmptyProtocol());
				player.Receive<object>(LJProtocolCode.LJProcessErrorCmd);

				player.Send(LJProtocolCode.LJExpeditionInfoCmd, new LJEmptyProtocol());
				info = player.Receive<LJExpeditionInfoResultProtocol>(LJProtocolCode.LJExpeditionInfoResultCmd);
				Assert.Equal(0, info.CurrentMission);
				Assert.Equal(1, info.ResetTimes);
			}
		}
	}
}
