/*
 * Checks that the game's message routing reaches the right handler. Each test first runs the game
 * to the login screen, then sends query, panel and state-change messages to a chosen target
 * through LJGame.Instance.SendMessage and checks what the handler did. Data queries and operations
 * are answered before SendMessage returns, so their results are asserted at once. UI and
 * main-state messages take effect only after a frame runs. Tests that need the server start a
 * GameServerProcess, log in with a fresh account name, and dispose the server when the using block
 * ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.ProtectedData;
using Cymevel.Mercenary2.Main;
using Cymevel.Mercenary2.Main.Internal;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Guide;
using Cymevel.Mercenary2.UI.Manager;
using Cymevel.MercenarySoldier2.Protocols;
using Xunit;

namespace Game.Tests
{
	public class MsgDataTests
	{
		/// <summary>
		/// The game itself is passed as the sender for every message sent through this helper.
		/// </summary>
		private static void Send(MsgTarget target, LJMsgArgs arg)
		{
			LJGame.Instance.SendMessage(LJGame.Instance, target, arg);
		}

		[Fact]
		public void EachKindOfMessageReachesItsHandler()
		{
			NetRun.StartToLogin();

			LJData answer = null;
			Send(MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtGameInfo, d => answer = d, new LJData.QPAll()));
			Assert.Equal("Game", Assert.IsAssignableFrom<LJDtGameInfo>(answer).GameName);

			Send(MsgTarget.UI, new LJMsgUIShow((int)LJUIDefine.PanelId.LoginServer, new LJMsgUIShow.MsgArg()));
			// The panel is not shown until a frame has been processed.
			GameRun.Frames(1);
			Assert.True(LJUIManager.IsPanelShow((int)LJUIDefine.PanelId.LoginServer));

			Send(MsgTarget.Main, new LJMsgMainChangeState { NextState = MainStateEnum.CreateRole });
			GameRun.Frames(1);
			Assert.IsType<LJMSCreateRole>(GameRun.State);
		}

		[Fact]
		public void AMessageReachesTheHandlersOfItsTargetValueOnly()
		{
			NetRun.StartToLogin();
			using (GameServerProcess server = new GameServerProcess())
			{
				// The GUID in N format is 32 hex digits with no hyphens, so each run logs in with
				// a different account name.
				NetRun.Login(server, "guide-" + Guid.NewGuid().ToString("N"));

				// Guide (5) is not Data (1) and UI (4), Story (6) not Main (2) and UI.
				bool answered = false;
				Send(MsgTarget.Guide, new LJMsgDtQuery(LJDataGlobal.IdDtCfgHero, d => answered = true, new LJData.QPAll()));
				Send(MsgTarget.Guide, new LJMsgUIShow((int)LJUIDefine.PanelId.LoginServer, new LJMsgUIShow.MsgArg()));
				Send(MsgTarget.Story, new LJMsgMainChangeState { NextState = MainStateEnum.CreateRole });
				// Two frames are run, one more than the panel and state change in the first test
				// need.
				GameRun.Frames(2);
				Assert.False(answered);
				Assert.False(LJUIManager.IsPanelShow((int)LJUIDefine.PanelId.LoginServer));
				Assert.IsType<LJMSLogin>(GameRun.State);

				// The login screen's message to the guide handler starts its loading.
				LJUIGuideManager.Instance.Relogin();
				Send(MsgTarget.Guide, null);
				// Loading runs over real time, so frames keep running until inited is set or the
				// default 10 seconds pass.
				Assert.True(NetRun.FramesUntil(() => LJUIGuideManager.Instance.inited));
			}
		}

		[Fact]
		public void AScreenQueriesAConfigTableAndGetsTheRowsOfTheShippedFile()
		{
			NetRun.StartToLogin();

			LJData answer = null;
			Send(MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgHero, d => answer = d, new LJData.QPAll()));
			LJDtHeroCfg heroes = Assert.IsAssignableFrom<LJDtHeroCfg>(answer);

			string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Config", "Hero.txt"));
			// The first two lines of the file are not counted as rows: a file of 52 lines must
			// give 50 tabs, and lines[2] is the first row.
			Assert.Equal(lines.Length - 2, heroes.GetTabCount());
			string[] row = lines[2].Split('\t');
			LJDtHeroTab tab = Assert.IsType<LJDtHeroTab>(heroes.GetTab(int.Parse(row[0])));
			Assert.Equal(row[3], tab.Name);
			// Columns 0, 3 and 13 of the row hold the id, name and strength that the tab must
			// match.
			Assert.Equal(float.Parse(row[13]), tab.Strength);
		}

		[Fact]
		public void AnOperationReachesTheChangeHandlersUntilTheyAreRemoved()
		{
			NetRun.StartToLogin();

			List<LJDtOperationParam> changes = null;
			// The handler keeps only the last list it is given, so one operation must produce
			// exactly one change entry.
			DataChangeHandler onChange = (d, p) => changes = p;
			Send(MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtFunctionTips, onChange));
			Send(MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtFunctionTips, null, new LJData.QPAll()));
			LJDtFunctionTips.OPFunctionTips tips = new LJDtFunctionTips.OPFunctionTips();
			tips.keyWord = "Arena";
			Send(MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtFunctionTips, tips));
			Assert.Equal("Arena", Assert.IsType<LJDtFunctionTips.OPFunctionTipsNotice>(Assert.Single(changes)).keyWord);

			// Cleared so that a notification arriving after the handler is removed would show up
			// as a non-null list.
			changes = null;
			Send(MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtFunctionTips, onChange));
			Send(MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtFunctionTips, tips));
			Assert.Null(changes);
		}

		[Fact]
		public void AHerosHealthComesFromTheCalculateTablesFormula()
		{
			NetRun.StartToLogin();
			using (GameServerProcess server = new GameServerProcess())
			{
				NetRun.Login(server, "hero-" + Guid.NewGuid().ToString("N"));

				LJHeroInfo info = new LJHeroInfo();
				info.HeroId = 1001;
				info.Level = 1;
				info.Quality = (LJQualityEnum)1;
				info.Star = (LJStarEnum)1;
				LJPDtHero hero = new LJPDtHero();
				bool prepared = false;
				hero.Prepare(info, () => prepared = true);
				// Prepare finishes over later frames, so the callback is awaited rather than
				// checked at once.
				Assert.True(NetRun.FramesUntil(() => prepared));

				// Calculate.txt 10001 HeroHp: StrengthM*18+100
				Assert.True(hero.StrengthTotal > 0);
				// The third argument compares to 3 decimal places; for a StrengthTotal of 10 the
				// health must be 280.
				Assert.Equal(hero.StrengthTotal * 18 + 100, hero.HealthTotal, 3);
			}
		}
	}
}
