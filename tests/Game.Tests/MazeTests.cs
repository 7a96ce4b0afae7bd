using System;
using System.Reflection;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.Mercenary2.Logic.Battle;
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
	/// The maze from the city against the server stand-in: the daily maze task's go button opens
	/// the maze main screen, whose chapters are the MysticCastle rows (castle 2, the Goblin Maze,
	/// open at level 1; castle 3 at level 20; castle 4, the Ogre Cave, with an ogre no team beats).
	/// A maze's cells grow from its seed: cell 1 above the start holds goblins, cell 2 above it a
	/// box, cell 3 above it the goblin chief (a boss), cell 4 right of the start nothing. A new
	/// character has one hero; the main team needs five, which the tests give it with the server's
	/// test command (no screen gives heroes), and 10 free steps a day.
	/// </summary>
	public class MazeTests
	{
		private const byte Main = (byte)LJUIDefine.PanelId.Main;
		private const byte TaskDaily = (byte)LJUIDefine.PanelId.TaskDaily;
		private const byte MazeMain = (byte)LJUIDefine.PanelId.MazeMain;
		private const byte Select = (byte)LJUIDefine.PanelId.MazeSelect;
		private const byte Walk = (byte)LJUIDefine.PanelId.MazeWalk;
		private const byte Pause = (byte)LJUIDefine.PanelId.MazeWalkPause;
		private const byte Choice = (byte)LJUIDefine.PanelId.MazeFightChoice;
		private const byte Info = (byte)LJUIDefine.PanelId.MazeInfo;
		private const byte Preview = (byte)LJUIDefine.PanelId.MazePreview;
		private const byte Prepare = (byte)LJUIDefine.PanelId.MazeFightPrepare;
		private const byte Fight = (byte)LJUIDefine.PanelId.MazeFightFiled;
		private const byte Win = (byte)LJUIDefine.PanelId.MazeFightWin;
		private const byte Lose = (byte)LJUIDefine.PanelId.MazeFightLose;
		private const byte Award = (byte)LJUIDefine.PanelId.MazeAward;
		private const byte Dialog = (byte)LJUIDefine.PanelId.Dialog;
		private const byte Tips = (byte)LJUIDefine.PanelId.Tips;
		private const int Ticket = 18100;

		/// <summary>
		/// The server's test command that gives a hero, sent on the game's connection.
		/// </summary>
		private class AddHero : LJTestAddHeroProtocol, LJINetRequest
		{
			public LJProtocolCode ProtocolCode
			{
				get { return LJProtocolCode.LJTestAddHeroCmd; }
			}

			public LJClientSendProtocolBase ToMessage()
			{
				return this;
			}
		}

		/// <summary>
		/// A new character in the city, its maze main screen opened by the daily maze task's go
		/// button (the third daily task).
		/// </summary>
		private static void InTheMaze(Action job)
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "mazer", "Mazer");
					FlowTests.Click(Main, "LJUIButtonDaily");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(TaskDaily) && GameObject.Find("LJUIButtonTask2") != null), "no daily tasks");
					Assert.Equal("Daily maze", Text(Row(TaskDaily, "LJUIButtonTask2", "LJUILabelArmyName")));
					UICamera.Notify(Row(TaskDaily, "LJUIButtonTask2", "LJUIButtonGo"), "OnClick", null);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(MazeMain) && GameObject.Find("LJUIEquip2") != null), "no maze main");
					job();
				}
				finally
				{
					// the account's state in the game's singletons goes, as at a log-out, and the
					// maze screens' data (the lineup the select screen seats again) with it
					LJGame.Instance.ReLogin();
					LJUIDataMaze.Instance.Dispose();
					LJUIDataMazePrepare.Instance.Dispose();
				}
			}
		}

		private static GameObject Row(byte panel, string row, string name)
		{
			return FlowTests.Widget(panel, row).transform.Find(name).gameObject;
		}

		private static string Text(GameObject widget)
		{
			return widget.GetComponent<UILabel>().text;
		}

		private static string Label(byte panel, string name)
		{
			return Text(FlowTests.Widget(panel, name));
		}

		/// <summary>
		/// Whether the tips panel shows the text in one of its slots.
		/// </summary>
		private static bool Tip(string text)
		{
			return NetRun.FramesUntil(() => FlowTests.Shown(Tips) && Array.Exists(new[] { 1, 2, 3 },
				i => FlowTests.Widget(Tips, "LJUITips" + i).GetComponentInChildren<UILabel>().text == text));
		}

		private static LJDtPlayerMe Me()
		{
			return (LJDtPlayerMe)FlowTests.DataManager().GetData(LJDataGlobal.IdDtPlayerMe);
		}

		private static LJDtMazeLogic Maze()
		{
			return (LJDtMazeLogic)FlowTests.DataManager().GetData(LJDataGlobal.IdDtMazeLogic);
		}

		private static int Items(int itemId)
		{
			LJDtBagItem item = Me().BagItems.Find(i => i.ItemId == itemId);
			return item == null ? 0 : item.Number;
		}

		/// <summary>
		/// Clicks a button once the screens' animations have run.
		/// </summary>
		private static void Press(byte panel, string button)
		{
			NetRun.FramesUntil(() => false, 1);
			FlowTests.Click(panel, button);
		}

		/// <summary>
		/// The four heroes more that a full main team needs.
		/// </summary>
		private static void GiveHeroes()
		{
			foreach (int id in new[] { 1002, 1003, 20001, 27001 })
			{
				FlowTests.DataManager().NetManager.SendRequest(new AddHero { HeroId = id });
			}
			Assert.True(NetRun.FramesUntil(() => Me().Heros.Count == 5), "no heroes");
		}

		/// <summary>
		/// A chapter card opens the select screen, where the five heroes are seated; its start
		/// enters the maze, whose walk screen shows the team on its first cell.
		/// </summary>
		private static void Enter(string card)
		{
			UICamera.Notify(Row(MazeMain, card, "LJUIButtonSelectEquip"), "OnClick", null);
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Select) && GameObject.Find("LJUIButtonSelectHero4") != null), "no select screen");
			for (int i = 0; i < 5; i++)
			{
				Press(Select, "LJUIButtonSelectHero" + i);
			}
			Press(Select, "LJUIButtonStart");
			Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSDungeonsBattle && FlowTests.Shown(Walk) && GameObject.Find("DirectionUp") != null &&
				Label(Walk, "LJUILabelStep") != "", 30), "no walk screen");
		}

		/// <summary>
		/// Clicks the standing cell's arrow of a direction.
		/// </summary>
		private static void Step(string direction)
		{
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Walk) && GameObject.Find("Direction" + direction) != null, 20), "no arrow " + direction);
			NetRun.FramesUntil(() => false, 1);
			UICamera.Notify(GameObject.Find("Direction" + direction), "OnClick", null);
		}

		private static int Cell()
		{
			return ((LJDungeonsBattle)LJBattle.Instance).GetMazeLogic().GetCurPoint().CellID;
		}

		/// <summary>
		/// Steps up onto the goblins, starts the fight from the fight choice (the lineup seated)
		/// and waits for its end.
		/// </summary>
		private static void FightGoblins()
		{
			Step("Up");
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Choice) && GameObject.Find("LJUIButtonSelectHero4") != null, 20), "no fight choice");
			Press(Choice, "LJUIButtonStart");
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Win) || FlowTests.Shown(Lose), 120), "no fight end");
		}

		/// <summary>
		/// The maze task's go button opens the maze main screen: the chapters with their monsters
		/// and boxes, the day's free steps and resets. With a main team of one hero the select
		/// screen refuses to start; with five the maze is entered and walked cell by cell: onto the
		/// empty cell on the right and back (the client's alone), then up onto the goblins, which
		/// opens the fight choice.
		/// </summary>
		[Fact]
		public void TheMazeTaskOpensTheMazeWhoseWalkMeetsItsMonsters()
		{
			InTheMaze(() =>
			{
				Assert.Equal("Goblin Maze", Text(Row(MazeMain, "LJUIEquip0", "LJUILabelName")));
				Assert.Equal("2", Text(Row(MazeMain, "LJUIEquip0", "LJUILabelDevil")));
				Assert.Equal("1", Text(Row(MazeMain, "LJUIEquip0", "LJUILabelChest")));
				Assert.Equal("10", Label(MazeMain, "LJUILabelStep"));
				Assert.Equal("(1/1)", Label(MazeMain, "LJUILabelFiqure"));

				UICamera.Notify(Row(MazeMain, "LJUIEquip0", "LJUIButtonSelectEquip"), "OnClick", null);
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Select) && GameObject.Find("LJUIButtonSelectHero0") != null), "no select screen");
				Press(Select, "LJUIButtonSelectHero0");
				Press(Select, "LJUIButtonStart");
				Assert.True(Tip("The main team has too few heroes"), "no team tip");
				Assert.Equal(0, Maze().ConfigID);
				Press(Select, "LJUIButtonClose");

				GiveHeroes();
				Enter("LJUIEquip0");
				Assert.Equal(2, Maze().ConfigID);
				Assert.Equal("0/2", Label(Walk, "LJUILabelMonster"));
				Assert.Equal("0/1", Label(Walk, "LJUILabelCase"));
				Assert.Equal("10", Label(Walk, "LJUILabelStep"));
				Step("Right");
				Assert.True(NetRun.FramesUntil(() => Cell() == 4 && GameObject.Find("DirectionLeft") != null, 20), "not on the right");
				Step("Left");
				Assert.True(NetRun.FramesUntil(() => Cell() == 0 && GameObject.Find("DirectionUp") != null, 20), "not back");
				Step("Up");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Choice) && Cell() == 1, 20), "no fight choice");
			});
		}

		/// <summary>
		/// The fight choice's start fights the goblins: the win screen shows the goblin team's drops
		/// (2 sweep tickets, a hero crystal and 10 maze coins, with 50 gold), which the server gave;
		/// the fight took a step; its continue goes back to the walk, the goblins beaten.
		/// </summary>
		[Fact]
		public void AMonsterFoughtGivesItsDropsOnTheWinScreenForAStep()
		{
			InTheMaze(() =>
			{
				GiveHeroes();
				Enter("LJUIEquip0");
				FightGoblins();
				Assert.True(FlowTests.Shown(Win), "lost");
				Assert.True(NetRun.FramesUntil(() => Label(Win, "LJUILabelMoney") == "10"), "no drops");
				Assert.Equal("2", Label(Win, "LJUILabelSign1"));
				Assert.Equal("1", Label(Win, "LJUILabelSign2"));
				Assert.True(NetRun.FramesUntil(() => Items(Ticket) == 2 && Me().Gold == 1050 && Me().MazeMoney == 10), "the drops were not given");

				Press(Win, "LJUIButtonFight");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Walk) && Label(Walk, "LJUILabelMonster") == "1/2"), "no walk");
				Assert.Equal("9", Label(Walk, "LJUILabelStep"));
				Assert.Contains(1, NetRun.Query<LJDtMazeLogic>(LJDataGlobal.IdDtMazeLogic, new LJDtMazeLogic.QPMazeLogicInfo()).AlreadyPassPoint);
			});
		}

		/// <summary>
		/// The Ogre Cave's ogre beats the team: the lose screen, whose continue loads the maze again
		/// with the team back on the cell it came from and the ogre still there; the fight took a
		/// step.
		/// </summary>
		[Fact]
		public void ALostFightShowsTheLoseScreenAndPutsTheTeamBack()
		{
			InTheMaze(() =>
			{
				GiveHeroes();
				Enter("LJUIEquip2");
				FightGoblins();
				Assert.True(FlowTests.Shown(Lose), "won");
				Press(Lose, "LJUIButtonFight");
				Assert.True(NetRun.FramesUntil(() => !FlowTests.Shown(Lose) && FlowTests.Shown(Walk) && GameObject.Find("DirectionUp") != null, 30), "no walk");
				Assert.Equal(0, Cell());
				Assert.Equal("9", Label(Walk, "LJUILabelStep"));
				LJDtMazeLogic maze = NetRun.Query<LJDtMazeLogic>(LJDataGlobal.IdDtMazeLogic, new LJDtMazeLogic.QPMazeLogicInfo());
				Assert.Equal(0, maze.CurrentPointID);
				Assert.Equal(0, maze.AlreadyFoundMonsterNum);
			});
		}

		/// <summary>
		/// The main screen's buy button buys a step for the NumberSetting row of the day's next buy:
		/// 50 diamonds, then 100; a third (150) is more than the 50 left, and the diamond shortage
		/// dialog shows instead, nothing bought.
		/// </summary>
		[Fact]
		public void AStepIsBoughtForDiamondsUntilTheyAreTooFew()
		{
			InTheMaze(() =>
			{
				Press(MazeMain, "LJUIButtonBuyStep");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Dialog)), "no dialog");
				Assert.Equal("Buy 1 step for 50 diamonds? Bought today: 0", LJUIDataDialog.Instance.info);
				Press(Dialog, "LJUIButtonOk");
				Assert.True(NetRun.FramesUntil(() => Maze().DiammandStepTotal == 1 && Me().Diamond == 150), "no step bought");
				Assert.Contains("1", Label(MazeMain, "LJUILabelBuyStep"));

				Press(MazeMain, "LJUIButtonBuyStep");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Dialog) && LJUIDataDialog.Instance.info.Contains("100 diamonds")), "no second dialog");
				Press(Dialog, "LJUIButtonOk");
				Assert.True(NetRun.FramesUntil(() => Maze().DiammandStepTotal == 2 && Me().Diamond == 50), "no second step");

				Press(MazeMain, "LJUIButtonBuyStep");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Dialog) && LJUIDataDialog.Instance.info == "Not enough diamonds. Recharge now?"), "no shortage");
				Press(Dialog, "LJUIButtonClose");
				NetRun.FramesUntil(() => false, 1);
				Assert.Equal(2, Maze().TodayBuyNum);
				Assert.Equal(50, Me().Diamond);
			});
		}

		/// <summary>
		/// A maze passed: the goblins beaten, the box opened (100 gold and a ticket), the boss met
		/// with its info screen and fought from its prepare screen (the fight screen shows the boss
		/// and its time, and goes at the win); the pass award comes on the award screen (5 tickets,
		/// 2 crystals, 50 maze coins, with 30 diamonds), whose button leaves for the city, where the
		/// maze main screen shows the chapter passed.
		/// </summary>
		[Fact]
		public void AMazePassedGivesItsAwardOnTheAwardScreen()
		{
			InTheMaze(() =>
			{
				GiveHeroes();
				Enter("LJUIEquip0");
				FightGoblins();
				Press(Win, "LJUIButtonFight");
				Step("Up");
				Assert.True(NetRun.FramesUntil(() => Maze().AlreadyFoundBoxNum == 1 && Items(Ticket) == 3), "no box");
				Step("Up");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Info), 20), "no boss info");
				Press(Info, "LJUIButtonStart");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Prepare)), "no prepare screen");
				Press(Prepare, "LJUIButtonStart");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Fight) && Label(Fight, "LJUILabelFightStop") != "", 30), "no fight screen");
				Assert.Equal("Goblin Chief", Label(Fight, "LJUILabelBossName"));
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Win), 120), "no boss beaten");
				Assert.False(FlowTests.Shown(Fight));
				Press(Win, "LJUIButtonFight");

				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Award) && Label(Award, "LJUILabelMoney") == "50", 20), "no award screen");
				Assert.Equal("5", Label(Award, "LJUILabelCount1"));
				Assert.Equal("2", Label(Award, "LJUILabelCount2"));
				Assert.True(NetRun.FramesUntil(() => Me().Diamond == 230 && Items(Ticket) == 11), "no award given");
				Press(Award, "LJUIButtonFight");
				Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSCity && FlowTests.Shown(MazeMain) && GameObject.Find("LJUIEquip0") != null, 30), "not back in the city");
				Assert.True(Row(MazeMain, "LJUIEquip0", "LJUILabelSuccess").activeSelf);
			});
		}

		/// <summary>
		/// A reset with no maze under way is refused by the main screen. The walk's pause screen
		/// leaves the maze for the city, where the maze main screen shows the chapter under way; its
		/// reset, confirmed, leaves the maze (once a day).
		/// </summary>
		[Fact]
		public void AMazeUnderWayIsResetOnceADay()
		{
			InTheMaze(() =>
			{
				Press(MazeMain, "LJUIButtonQive");
				Assert.True(Tip("No maze is under way"), "no reset tip");
				GiveHeroes();
				Enter("LJUIEquip0");
				Press(Walk, "LJUIButtonFightStop");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Pause)), "no pause");
				Press(Pause, "LJUIButtonBack");
				Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSCity && FlowTests.Shown(MazeMain) && GameObject.Find("LJUIEquip0") != null, 30), "not back in the city");
				Assert.True(Row(MazeMain, "LJUIEquip0", "LJUILabelExplore").activeSelf);

				Press(MazeMain, "LJUIButtonQive");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Dialog)), "no dialog");
				Assert.Equal("Leave the maze under way?", LJUIDataDialog.Instance.info);
				Press(Dialog, "LJUIButtonOk");
				Assert.True(NetRun.FramesUntil(() => Maze().ConfigID == 0 && Label(MazeMain, "LJUILabelFiqure") == "(0/1)"), "not reset");
				Assert.Equal(1, Maze().TodayResetNum);
			});
		}

		/// <summary>
		/// The preview screen, which nothing in the city opens, shown over the maze main screen to
		/// close on a touch outside it: a touch there closes the preview and leaves the main screen.
		/// </summary>
		[Fact]
		public void ATouchOutsideThePreviewClosesIt()
		{
			InTheMaze(() =>
			{
				LJUIUtils.Instance.ShowPanel(Preview, true, true);
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Preview)), "no preview");
				// a touch outside the screen runs its back collider's close handler
				UIPanelCloseCtrl outside = FlowTests.Widget(Preview, "backCollider").GetComponent<UIPanelCloseCtrl>();
				((UIWidgetContainer.MessageListener)typeof(UIPanelCloseCtrl).GetField("closeHandler", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(outside))(outside);
				Assert.True(NetRun.FramesUntil(() => !FlowTests.Shown(Preview)), "the preview stays");
				Assert.True(FlowTests.Shown(MazeMain), "the maze main screen closed");
			});
		}

		/// <summary>
		/// The server's refusals, which change nothing: a lineup short of five or with a hero not
		/// owned, a move before entering, onto an empty cell or past a monster, a step bought
		/// without the diamonds, a pass award before the maze is passed, a second reset in a day.
		/// Another account's heroes are the ones that can be lent.
		/// </summary>
		[Fact]
		public void TheServerRefusesWhatTheMazeRulesForbid()
		{
			using (GameServerProcess server = new GameServerProcess())
			using (RawClient client = new RawClient(server.Port, "rules", "Rules"))
			{
				Action<LJProtocolCode, object> refused = (code, body) =>
				{
					client.Send(code, body);
					client.Receive<object>(LJProtocolCode.LJProcessErrorCmd);
				};
				LJCharLabyrinthRemoveProtocol up = new LJCharLabyrinthRemoveProtocol { PointId = 0, RemoveType = LJMazeDirection.Up };
				refused(LJProtocolCode.LJCharLabyrinthRemoveCmd, up);
				refused(LJProtocolCode.LJCharLabyrinthResetCmd, new object());
				foreach (int id in new[] { 1002, 1003, 20001 })
				{
					client.Send(LJProtocolCode.LJTestAddHeroCmd, new LJTestAddHeroProtocol { HeroId = id });
					client.Receive<object>(LJProtocolCode.LJCharChangeResultCmd);
				}
				LJCharLabyrinthEnterProtocol enter = new LJCharLabyrinthEnterProtocol { Quality = (LJQualityEnum)2 };
				enter.Heros = new System.Collections.Generic.List<int> { 1001, 1002, 1003, 20001 };
				refused(LJProtocolCode.LJCharLabyrinthEnterCmd, enter);
				enter.Heros.Add(27001);
				refused(LJProtocolCode.LJCharLabyrinthEnterCmd, enter);

				client.Send(LJProtocolCode.LJTestAddHeroCmd, new LJTestAddHeroProtocol { HeroId = 27001 });
				client.Receive<object>(LJProtocolCode.LJCharChangeResultCmd);
				client.Send(LJProtocolCode.LJCharLabyrinthEnterCmd, enter);
				Assert.Equal(2, client.Receive<LJCharLabyrinthEnterResultProtocol>(LJProtocolCode.LJCharLabyrinthEnterResultCmd).ConfigId);
				refused(LJProtocolCode.LJCharLabyrinthRemoveCmd, new LJCharLabyrinthRemoveProtocol { PointId = 0, RemoveType = LJMazeDirection.Right });
				refused(LJProtocolCode.LJCharLabyrinthRemoveCmd, new LJCharLabyrinthRemoveProtocol { PointId = 1, RemoveType = LJMazeDirection.Up });
				refused(LJProtocolCode.LJCharLabyrinthGetPassAwardCmd, new object());

				for (int i = 1; i <= 2; i++)
				{
					client.Send(LJProtocolCode.LJCharLabyrinthBuyStepCmd, new object());
					Assert.Equal(i, client.Receive<LJCharLabyrinthBuyStepResultProtocol>(LJProtocolCode.LJCharLabyrinthBuyStepResultCmd).TodayBuyNum);
				}
				refused(LJProtocolCode.LJCharLabyrinthBuyStepCmd, new object());

				client.Send(LJProtocolCode.LJCharLabyrinthResetCmd, new object());
				Assert.Equal(1, client.Receive<LJCharLabyrinthResetResultProtocol>(LJProtocolCode.LJCharLabyrinthResetResultCmd).TodayResetNum);
				client.Send(LJProtocolCode.LJCharLabyrinthEnterCmd, enter);
				client.Receive<LJCharLabyrinthEnterResultProtocol>(LJProtocolCode.LJCharLabyrinthEnterResultCmd);
				refused(LJProtocolCode.LJCharLabyrinthResetCmd, new object());

				using (RawClient helper = new RawClient(server.Port, "helper", "Helper"))
				{
					client.Send(LJProtocolCode.LJCharLabyrinthGetFriendFightInfoCmd, new object());
					LJPveFriendHeroInfo lent = Assert.Single(client.Receive<LJFriendFightInfoResultProtocol>(LJProtocolCode.LJCharLabyrinthGetFriendFightInfoResultCmd).FriendHeroInfo);
					Assert.Equal(helper.CharId, lent.CharId);
					Assert.Equal(1001, lent.HeroId);
				}
				client.Send(LJProtocolCode.LJCharLabyrinthGetInfoCmd, new object());
				LJGetCharLabyrinthInfoResultProtocol info = client.Receive<LJGetCharLabyrinthInfoResultProtocol>(LJProtocolCode.LJCharLabyrinthGetInfoResultCmd);
				Assert.Equal(2, info.DiamandStepTotal);
				Assert.Equal(10, info.RemainFreeStepNum);
				Assert.Equal(0, info.CurrentPointId);
			}
		}
	}
}
