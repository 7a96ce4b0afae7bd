using System;
using System.Collections.Generic;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.ProtectedData;
using Cymevel.Mercenary2.Logic.Battle;
using Cymevel.Mercenary2.Main.Internal;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using LogicBattleTool;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The PVE campaign from the city against the server stand-in. Nothing on the main screen opens
	/// the world map (a city building would); the tests open it as the daily tasks' go button does.
	/// Chapter 1 holds mission 901 (one goblin, 3 energy, drops 10 sweep tickets and 100 gold) and
	/// boss mission 18002 after it (3 wins a day); its star awards open at 2, 4 and 6 stars.
	/// </summary>
	public class PveTests
	{
		private const byte Map = (byte)LJUIDefine.PanelId.FightMap;
		private const byte Info = (byte)LJUIDefine.PanelId.MissionInfo;
		private const byte Select = (byte)LJUIDefine.PanelId.FightSelect;
		private const byte Field = (byte)LJUIDefine.PanelId.FightField;
		private const byte Win = (byte)LJUIDefine.PanelId.FightWin;
		private const byte Dialog = (byte)LJUIDefine.PanelId.Dialog;
		private const byte NewMapHint = (byte)LJUIDefine.PanelId.NewMapHint;
		private const int Ticket = 18100;

		private static void InTheCampaign(Action job)
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "campaigner", "Campaigner");
					LJMapManager.Instance.ShortcutMap(LJMapType.General);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Map) && GameObject.Find("Mission901") != null), "no map");
					job();
				}
				finally
				{
					// the account's state in the game's singletons goes, as at a log-out, and the
					// battle's screen handlers with it
					LJGame.Instance.ReLogin();
					LJUIDataFight.Instance.Reset();
				}
			}
		}

		private static string Label(byte panel, string name)
		{
			return FlowTests.Widget(panel, name).GetComponent<UILabel>().text;
		}

		private static LJDtPlayerMe Me()
		{
			return NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayerMe.QPPVEMap());
		}

		/// <summary>
		/// The mission's 3D figure on the map opens its info; its start button the fight select,
		/// where the first hero is seated on a new player's first fight; its start the battle.
		/// </summary>
		private static void StartFromTheMap(string mission, bool seatHero)
		{
			UICamera.Notify(GameObject.Find(mission), "OnClick", null);
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Info)), "no mission info");
			FlowTests.Click(Info, "LJUIButtonStart");
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Select)), "no fight select");
			if (seatHero)
			{
				FlowTests.Click(Select, "LJUIButtonSelectHero0");
			}
			FlowTests.Click(Select, "LJUIButtonStart");
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Field), 20), "no battle");
		}

		/// <summary>
		/// The warrior with a splash of half its damage over a range of 3.
		/// </summary>
		private class SplashHero : LJPDtHero
		{
			public SplashHero()
			{
				Tab = LJBattle.Instance.GetHeroTab(1001);
				attrs[(ushort)AttrEnum.SpurtRatioTotal] = 0.5f;
				attrs[(ushort)AttrEnum.SpurtRangeTotal] = 3f;
			}
		}

		/// <summary>
		/// A won battle's result screen, whose quit button leaves for the city and the map.
		/// </summary>
		private static void WinFromTheMap(string mission, bool seatHero)
		{
			StartFromTheMap(mission, seatHero);
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Win), 120), "no win");
			FlowTests.Click(Win, "LJUIButtonQuit");
			Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSCity && FlowTests.Shown(Map) && GameObject.Find(mission) != null, 30), "not back on the map");
		}

		private static void OpenInfo(string mission)
		{
			UICamera.Notify(GameObject.Find(mission), "OnClick", null);
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Info)), "no mission info");
		}

		/// <summary>
		/// Map, mission info, fight select, battle, the win screen with the mission's drops and
		/// stars, and back to the map: the server took the energy, gave the drops and recorded the
		/// three stars, which the map counts.
		/// </summary>
		[Fact]
		public void AMissionFoughtFromTheMapGivesItsDropsAndStarsAndLeadsBackToTheMap()
		{
			InTheCampaign(() =>
			{
				OpenInfo("Mission901");
				Assert.Equal("Goblin Camp", Label(Info, "LJUILabelFightTitle"));
				Assert.Equal("3", Label(Info, "LJUILabelSpendInfo"));
				FlowTests.Click(Info, "LJUIButtonClose");
				StartFromTheMap("Mission901", true);
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Win), 120), "no win");
				Assert.Equal("+100", Label(Win, "LJUILabelMoney"));
				Assert.Equal("10", Label(Win, "LJUILabelEquipSum1"));

				FlowTests.Click(Win, "LJUIButtonQuit");
				Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSCity && FlowTests.Shown(Map) && Label(Map, "LJUILabelStarValue") == "3/6", 30), "not back on the map");
				LJDtPlayerMe me = Me();
				LJDtMission mission = me.GetMission(1, 901);
				Assert.True(mission.IsPass);
				Assert.Equal(3, mission.StarCount);
				Assert.Equal(1100, me.Gold);
				Assert.Equal(57, me.CurStrength);
				Assert.Equal(10, me.GetBagItem(Ticket).Number);
			});
		}

		/// <summary>
		/// A hero's splash share and range reach its fighter in the battle, each in its own slot.
		/// </summary>
		[Fact]
		public void AHerosSplashShareAndRangeReachItsFighter()
		{
			InTheCampaign(() =>
			{
				StartFromTheMap("Mission901", true);
				LogicFighter fighter = LJBattle.Instance.LoadFighter(new SplashHero());
				Assert.Equal(0.5f, fighter.AttributeBase[(int)FighterAttribute.SputteringRatio]);
				Assert.Equal(3f, fighter.AttributeBase[(int)FighterAttribute.SputteringRange]);
			});
		}

		/// <summary>
		/// Energy spent after hours at full is not given back at once for the hours at full.
		/// </summary>
		[Fact]
		public void EnergySpentAfterHoursAtFullIsNotRefilledAtOnce()
		{
			InTheCampaign(() =>
			{
				LJDtPlayerMe me = (LJDtPlayerMe)FlowTests.DataManager().GetData(LJDataGlobal.IdDtPlayerMe);
				Assert.Equal(me.MaxStrength, me.CurStrength);
				LJTime.SetServerTime(LJTime.ServerTime.AddHours(10));
				GameRun.Frames(200);
				WinFromTheMap("Mission901", true);
				Assert.Equal(57, me.CurStrength);
				LJTime.SetServerTime(LJTime.ServerTime.AddMinutes(1));
				GameRun.Frames(200);
				Assert.Equal(57, me.CurStrength);
			});
		}

		/// <summary>
		/// A mission won with three stars is swept once, then ten times: each sweep takes its 3
		/// energy and a ticket and gives its drops. Ten more sweeps want 30 energy of the 24 left:
		/// the low-energy dialog shows and nothing is sent.
		/// </summary>
		[Fact]
		public void AMissionWonWithThreeStarsIsSweptOnceAndTenTimesWhileTheEnergyLasts()
		{
			InTheCampaign(() =>
			{
				WinFromTheMap("Mission901", true);
				OpenInfo("Mission901");
				FlowTests.Click(Info, "LJUIButtonWipeOut1");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown((byte)LJUIDefine.PanelId.WipeOutOnce) && Label((byte)LJUIDefine.PanelId.WipeOutOnce, "LJUILabelGain2") == "+100"), "no sweep");
				Assert.Equal(1200, Me().Gold);
				Assert.Equal(54, Me().CurStrength);
				Assert.Equal(19, Me().GetBagItem(Ticket).Number);

				FlowTests.Click(Info, "LJUIButtonWipeOut10");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown((byte)LJUIDefine.PanelId.WipeOutTenth) && Me().Gold == 2200), "no ten sweeps");
				Assert.Equal(24, Me().CurStrength);
				Assert.Equal(109, Me().GetBagItem(Ticket).Number);
				Assert.Equal("109", Label(Info, "LJUILabelQuantity"));

				FlowTests.Click(Info, "LJUIButtonWipeOut10");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Dialog) && Label(Dialog, "LJUILabelInfo") == LJUIUtils.Instance.GetString("LowPhysical")), "no low-energy dialog");
				NetRun.FramesUntil(() => false, 1);
				Assert.Equal(24, Me().CurStrength);
				Assert.Equal(2200, Me().Gold);
			});
		}

		/// <summary>
		/// The map's star box shows the chapter's three awards; the first (2 stars, 20 diamonds)
		/// opens with the 3 stars of mission 901 and is taken once, the second (4 stars) stays shut.
		/// </summary>
		[Fact]
		public void AChaptersStarAwardOpensWithItsStarsAndIsTakenOnce()
		{
			InTheCampaign(() =>
			{
				WinFromTheMap("Mission901", true);
				FlowTests.Click(Map, "LJUIButtonCase");
				byte box = (byte)LJUIDefine.PanelId.FightMapBoxGift;
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(box) && Label(box, "LJUILabelAwardNum1") == "x20"), "no star box");
				Assert.False(FlowTests.Widget(box, "LJUIButtonGet2").activeSelf);
				FlowTests.Click(box, "LJUIButtonGet1");
				Assert.True(NetRun.FramesUntil(() => !FlowTests.Widget(box, "LJUIButtonGet1").activeSelf), "no award");
				Assert.Equal(200 + 20, Me().Diamond);
				Assert.Contains(1, Me().GetMap(1).AlreadyGetedGift);
			});
		}

		/// <summary>
		/// Boss mission 18002 opens once 901 is passed. Won once and swept for its 2 chances left,
		/// it has none: its reset button asks for the first reset's 10 diamonds (of the star
		/// award's 20), and the reset gives the day's 3 wins again.
		/// </summary>
		[Fact]
		public void AMissionsDailyCountIsResetForDiamonds()
		{
			InTheCampaign(() =>
			{
				WinFromTheMap("Mission901", true);
				FlowTests.Click(Map, "LJUIButtonCase");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown((byte)LJUIDefine.PanelId.FightMapBoxGift)), "no star box");
				FlowTests.Click((byte)LJUIDefine.PanelId.FightMapBoxGift, "LJUIButtonGet1");
				WinFromTheMap("Mission18002", false);
				OpenInfo("Mission18002");
				FlowTests.Click(Info, "LJUIButtonWipeOut10");
				Assert.True(NetRun.FramesUntil(() => Label(Info, "LJUILabelSurplusInfo") == "0 / 3" && FlowTests.Widget(Info, "LJUIButtonBuy").activeSelf), "chances left");

				FlowTests.Click(Info, "LJUIButtonBuy");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Dialog) && Label(Dialog, "LJUILabelInfo") == LJUIUtils.Instance.GetString("ResetMission", "10", "1", "1")), "no reset dialog");
				FlowTests.Click(Dialog, "LJUIButtonOk");
				Assert.True(NetRun.FramesUntil(() => Label(Info, "LJUILabelSurplusInfo") == "3 / 3"), "not reset");
				Assert.Equal(200 + 20 - 10, Me().Diamond);
				Assert.Equal(1, Me().GetMission(1, 18002).ResetNumber);
			});
		}

		/// <summary>
		/// Winning chapter 1's last mission opens chapter 2 (mission 903, for team level 1): back
		/// on the map, the new map hint names it.
		/// </summary>
		[Fact]
		public void PassingAChapterShowsTheNextOnTheNewMapHint()
		{
			InTheCampaign(() =>
			{
				WinFromTheMap("Mission901", true);
				Assert.False(FlowTests.Shown(NewMapHint));
				WinFromTheMap("Mission18002", false);
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(NewMapHint) && Label(NewMapHint, "LJUILabelName") == LJUIUtils.Instance.GetString("MapChapter2")), "no new map hint");
			});
		}

		/// <summary>
		/// The battle's stop button pauses it (the game's time stands) under the pause screen; its
		/// continue goes on, its quit leaves for the city and the map with the mission not won and
		/// only the fight's entry cost taken.
		/// </summary>
		[Fact]
		public void ABattleIsPausedAndQuitBackToTheMap()
		{
			InTheCampaign(() =>
			{
				StartFromTheMap("Mission901", true);
				byte pause = (byte)LJUIDefine.PanelId.FightPause;
				FlowTests.Click(Field, "LJUIButtonFightStop");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(pause) && Time.timeScale == 0f), "no pause");
				FlowTests.Click(pause, "LJUIButtonContinue");
				Assert.Equal(1f, Time.timeScale);
				FlowTests.Click(Field, "LJUIButtonFightStop");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(pause)), "no pause");
				FlowTests.Click(pause, "LJUIButtonBack");
				Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSCity && FlowTests.Shown(Map), 30), "not back on the map");
				Assert.Equal(1f, Time.timeScale);
				Assert.Null(Me().GetMission(1, 901));
				Assert.Equal(59, Me().CurStrength);
			});
		}

		/// <summary>
		/// The server keeps the campaign's rules and changes nothing where they forbid: boss
		/// mission 18002 is locked before 901 is passed; 901 won with two stars is not swept; its
		/// two stars open the first award (20 diamonds) once and not the second (4 stars); a
		/// mission with its chances left is not reset.
		/// </summary>
		[Fact]
		public void TheServerRefusesWhatTheCampaignsRulesForbid()
		{
			using (GameServerProcess server = new GameServerProcess())
			using (RawClient player = new RawClient(server.Port, "ruler", "Ruler"))
			{
				List<int> lineup = new List<int>() { 1001 };
				player.Send(LJProtocolCode.LJPVEFightePrepareCmd, new LJPVEFightePrepareProtocol { MapId = 1, MissionId = 18002, LineupHeroIds = lineup });
				player.Receive<object>(LJProtocolCode.LJProcessErrorCmd);
				player.Send(LJProtocolCode.LJPVEFightePrepareCmd, new LJPVEFightePrepareProtocol { MapId = 1, MissionId = 901, LineupHeroIds = lineup });
				player.Receive<LJPVEFightePrepareResultProtocol>(LJProtocolCode.LJPVEFightePrepareResultCmd);
				player.Send(LJProtocolCode.LJPVEFighteEndCmd, new LJPVEFighteEndProtocol { MapId = 1, MissionId = 901, WarRank = LJWarRankEnum.Two });
				player.Receive<LJPVEFighteEndResultProtocol>(LJProtocolCode.LJPVEFighteEndResultCmd);

				player.Send(LJProtocolCode.LJSweepCmd, new LJSweepProtocol { MissionId = 901, SweepType = LJSweepType.One });
				player.Receive<object>(LJProtocolCode.LJProcessErrorCmd);
				player.Send(LJProtocolCode.LJPVEGetMapStarAwardCmd, new LJPVEGetMapStarAwardProtocol { MapId = 1, Index = 1 });
				Assert.Equal(1, player.Receive<LJPVEGetMapStarAwardResultProtocol>(LJProtocolCode.LJPVEGetMapStarAwardResultCmd).Index);
				foreach (int index in new int[] { 1, 2 })
				{
					player.Send(LJProtocolCode.LJPVEGetMapStarAwardCmd, new LJPVEGetMapStarAwardProtocol { MapId = 1, Index = index });
					player.Receive<object>(LJProtocolCode.LJProcessErrorCmd);
				}
				player.Send(LJProtocolCode.LJPVEResetMissionCmd, new LJPVEResetMissionProtocol { MissionId = 901 });
				player.Receive<object>(LJProtocolCode.LJProcessErrorCmd);

				player.Send(LJProtocolCode.LJCharInfoCmd, new object());
				LJCharInfoResultProtocol me = player.Receive<LJCharInfoResultProtocol>(LJProtocolCode.LJCharInfoResultCmd);
				Assert.Equal(200 + 20, me.Diamond);
				Assert.Equal(1100, me.Gold);
				Assert.Equal(57, me.CurStrength);
			}
		}
	}
}
