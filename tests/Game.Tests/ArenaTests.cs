using System;
using System.Collections.Generic;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Main.Internal;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The arena against the server stand-in, the other players being second accounts. Nothing in
	/// the city opens the arena, so each test opens it as the daily task's go button does.
	/// </summary>
	public class ArenaTests
	{
		private const byte Main = (byte)LJUIDefine.PanelId.ArenaMain;
		private const byte Team = (byte)LJUIDefine.PanelId.FightSelect;
		private const byte Result = (byte)LJUIDefine.PanelId.ArenaFightResult;

		private List<string> tips = new List<string>();

		/// <summary>
		/// Bob opened the arena first: Alice is second, offered Bob above her; the ranking lists
		/// both, and Bob's picture opens his info.
		/// </summary>
		[Fact]
		public void TheArenaShowsTheRankTheOpponentAboveAndTheRanking()
		{
			Run("alice", "Alice", port =>
			{
				using (RawClient bob = Enter(port, "bob", "Bob"))
				{
					LJDtArena arena = OpenArena();
					Assert.Equal(2, arena.ArenaMyPlayerInfo.Rank);
					Assert.Equal("2", Label(Main, "LJUILabelRankingNum"));
					Assert.Equal(bob.CharId, arena.ArenaDefenders[0].HeroInfo.Player.CharId);
					Assert.Equal("Bob", Label(Main, "LJUILabelArmyName1"));
					Assert.Equal("1", Label(Main, "LJUILabelRankInfo1"));

					FlowTests.Click(Main, "LJUIButtonRank");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(24) && arena.RankingData.Count == 2), "no ranking");
					Assert.Equal("Bob", Label(24, "1LJRankList0", "LJUILabelArmyName"));
					Assert.Equal("Alice", Label(24, "1LJRankList1", "LJUILabelArmyName"));

					LJUIUtils.Instance.HidePanel(24);
					FlowTests.Click(Main, "LJUIButtonChaHeroIcon1");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown((byte)LJUIDefine.PanelId.ArenaPlayerInfo) && Label((byte)LJUIDefine.PanelId.ArenaPlayerInfo, "LJUILabelArmyName") == "Bob"), "no info");
					Assert.Equal("1", Label((byte)LJUIDefine.PanelId.ArenaPlayerInfo, "LJUILabelRankInfo"));
				}
			});
		}

		/// <summary>
		/// The adjust button opens the team screen on the defenders, which keeps its last one; its
		/// start sends the lineup. When Carol has beaten Bob, the refresh offers Carol instead.
		/// </summary>
		[Fact]
		public void TheDefendersAreSetOnTheTeamScreenAndTheRefreshOffersTheNewPlayerAbove()
		{
			Run("alice", "Alice", port =>
			{
				using (RawClient bob = Enter(port, "bob", "Bob"))
				{
					LJDtArena arena = OpenArena();
					FlowTests.Click(Main, "LJUIButtonAdjust");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Team)), "no team screen");
					Assert.Equal("1", Label(Team, "LJUILabelHeroLevel1"));
					FlowTests.Click(Team, "LJUIButtonFightHero1");
					Assert.Equal(LJUIUtils.Instance.GetString("E_C8"), Tip());
					FlowTests.Click(Team, "LJUIButtonStart");
					Assert.True(NetRun.FramesUntil(() => !FlowTests.Shown(Team)), "the team screen stays");
					Assert.Equal(1001, LJUIDataArena.Instance.DefendHero1);

					using (RawClient carol = Enter(port, "carol", "Carol"))
					{
						Challenge(carol, bob.CharId, 1);
						NetRun.FramesUntil(() => false, 1.5);
						FlowTests.Click(Main, "LJUIBttonRefresh");
						Assert.True(NetRun.FramesUntil(() => Label(Main, "LJUILabelArmyName1") == "Carol"), "Carol not offered");
						Assert.Equal(carol.CharId, arena.ArenaDefenders[0].HeroInfo.Player.CharId);
						Assert.Equal("1", Label(Main, "LJUILabelRankInfo1"));
					}
				}
			});
		}

		/// <summary>
		/// Alice challenges Bob with her hero: the PVP battle runs to its result screen, her new
		/// best rank pays the reward table's diamonds, and back in the arena she is first, with no
		/// challenge left. Bob hears of his new rank and the battle.
		/// </summary>
		[Fact]
		public void AChallengeRunsThePvpBattleToItsResultAndSwapsTheRanks()
		{
			Run("alice", "Alice", port =>
			{
				using (RawClient bob = Enter(port, "bob", "Bob"))
				{
					OpenArena();
					WinAChallenge(1);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown((byte)LJUIDefine.PanelId.ArenaHistoryRank)), "no new best rank");
					Assert.Equal("30", Label((byte)LJUIDefine.PanelId.ArenaHistoryRank, "LJUILabelGainValue"));
					Assert.Equal(200 + 30, Me().Diamond);

					FlowTests.Click(Result, "LJUIButtonClose");
					Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSCity && FlowTests.Shown(Main), 20), "not back in the arena");
					Assert.True(NetRun.FramesUntil(() => Label(Main, "LJUILabelRankingNum") == "1"), "not first");
					Assert.Equal("0/1", Label(Main, "LJUILabelArenaNumberInfo"));

					LJCharChangeResultProtocol notice = bob.Receive<LJCharChangeResultProtocol>(LJProtocolCode.LJCharChangeResultCmd);
					Assert.Equal(2, notice.ArenaRank);
					Assert.Equal(notice.ArenaRecordInfos[0].ChalengerId, notice.ArenaRecordInfos[0].WinerId);
				}
			});
		}

		/// <summary>
		/// Bob beat Alice: her record list shows the lost battle, and its share screen replays it.
		/// </summary>
		[Fact]
		public void ABattleIsRecordedForTheDefenderAndReplayed()
		{
			Run("alice", "Alice", port =>
			{
				OpenArena();
				using (RawClient bob = Enter(port, "bob", "Bob"))
				{
					Challenge(bob, Me().CharId, 1);
					Assert.True(NetRun.FramesUntil(() => Label(Main, "LJUILabelRankingNum") == "2"), "the rank did not change");

					FlowTests.Click(Main, "LJUIButtonRecord");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(27) && Label(27, "LJUIButtonRecordList0", "LJUILabelArmyName") == "Bob"), "no record");
					Assert.True(Row(27, "LJUIButtonRecordList0", "LJUIImageLose").activeSelf);
					FlowTests.Click(27, "LJUIButtonRecordList0");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown((byte)LJUIDefine.PanelId.ArenaShare)), "no share screen");
					FlowTests.Click((byte)LJUIDefine.PanelId.ArenaShare, "LJUIButtonRepeat");
					Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSPvpBattle, 20), "no replay");
					Assert.Equal(LJFightType.PvpReplayFight, LJUIHelperFight.Instance.FightType);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Result), 120), "no result screen");
					Assert.True(FlowTests.Widget(Result, "LJUILeftLose").activeSelf);
					FlowTests.Click(Result, "LJUIButtonClose");
					Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSCity && FlowTests.Shown(Main), 20), "not back in the arena");
				}
			});
		}

		/// <summary>
		/// Alice's challenge of Carol spends her one challenge: challenging Bob then asks for a
		/// ticket, which she buys with the 200 diamonds she started with and the 25 her new rank paid.
		/// </summary>
		[Fact]
		public void ATicketBoughtWithDiamondsGivesTheChallengesBack()
		{
			Run("alice", "Alice", port =>
			{
				using (RawClient bob = Enter(port, "bob", "Bob"))
				using (RawClient carol = Enter(port, "carol", "Carol"))
				{
					LJDtArena arena = OpenArena();
					WinAChallenge(2);
					FlowTests.Click(Result, "LJUIButtonClose");
					Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSCity && Label(Main, "LJUILabelArenaNumberInfo") == "0/1", 20), "no challenge spent");
					FlowTests.Click(Main, "LJUIButtonChallenge1");
					Assert.Equal(LJUIUtils.Instance.GetString("E_C241"), Tip());

					Assert.Equal("220", Label(Main, "LJUILabelMoney"));
					FlowTests.Click(Main, "LJUIBttonRefresh");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown((byte)LJUIDefine.PanelId.Dialog)), "no dialog");
					FlowTests.Click((byte)LJUIDefine.PanelId.Dialog, "LJUIButtonOk");
					Assert.True(NetRun.FramesUntil(() => Label(Main, "LJUILabelArenaNumberInfo") == "1/1"), "no ticket");
					Assert.Equal(1, arena.ArenaMyInfo.BuyTicketTimes);
					LJDtPlayerMe me = Me();
					Assert.True(NetRun.FramesUntil(() => me.Diamond == 5), "200 + 25 - 220 diamonds");
				}
			});
		}

		/// <summary>
		/// The team screen of a challenge starts only with a hero on it.
		/// </summary>
		[Fact]
		public void AChallengeNeedsAHeroOnTheTeam()
		{
			Run("alice", "Alice", port =>
			{
				using (RawClient bob = Enter(port, "bob", "Bob"))
				{
					OpenArena();
					FlowTests.Click(Main, "LJUIButtonChallenge1");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Team)), "no team screen");
			Assert.Equal("1", Label(Team, "LJUIButtonSelectHero0", "LJUILabelSelectHeroLevel"));
					FlowTests.Click(Team, "LJUIButtonStart");
					Assert.Equal(LJUIUtils.Instance.GetString("E_C21"), Tip());
					Assert.True(FlowTests.Shown(Team));
				}
			});
		}

		/// <summary>
		/// Taking her first place back pays Alice nothing, so the ticket she then wants is refused
		/// for want of diamonds, and the server still counts no ticket.
		/// </summary>
		[Fact]
		public void ATicketNeedsDiamonds()
		{
			Run("alice", "Alice", port =>
			{
				OpenArena();
				using (RawClient bob = Enter(port, "bob", "Bob"))
				{
					LJDtPlayerMe me = Me();
					Challenge(bob, me.CharId, 1);
					Assert.True(NetRun.FramesUntil(() => Label(Main, "LJUILabelArmyName1") == "Bob"), "Bob not offered");
					WinAChallenge(1);
					FlowTests.Click(Result, "LJUIButtonClose");
					Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSCity && Label(Main, "LJUILabelArenaNumberInfo") == "0/1", 20), "no challenge spent");
					Assert.Equal(200, me.Diamond);
					FlowTests.Click(Main, "LJUIBttonRefresh");
					Assert.Equal(LJUIUtils.Instance.GetString("E_C243"), Tip());
					LJDtArena arena = NetRun.Query<LJDtArena>(LJDataGlobal.IdDtArena, new LJDtArena.QPArenaBase());
					Assert.Equal(0, arena.ArenaMyInfo.RemainTimes);
					Assert.Equal(0, arena.ArenaMyInfo.BuyTicketTimes);
				}
			});
		}

		/// <summary>
		/// A new account in the city, its error notices collected; at the end the account's state
		/// in the game's singletons goes, as at a log-out.
		/// </summary>
		private void Run(string account, string name, Action<int> body)
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, account, name);
					tips = FlowTests.Errors();
					body(server.Port);
				}
				finally
				{
					LJGame.Instance.ReLogin();
					LJUIDataFight.Instance.Reset();
					LJUIDataArena.Instance.Dispose();
				}
			}
		}

		/// <summary>
		/// A second account that has opened the arena.
		/// </summary>
		private static RawClient Enter(int port, string account, string name)
		{
			RawClient client = new RawClient(port, account, name);
			client.Send(LJProtocolCode.LJArenaCharInfoCmd, new LJArenaCharInfoProtocol());
			client.Receive<LJArenaCharInfoResultProtocol>(LJProtocolCode.LJArenaCharInfoResultCmd);
			return client;
		}

		/// <summary>
		/// A second account's challenge, which its tie with the defender's lineup wins.
		/// </summary>
		private static void Challenge(RawClient client, string charId, int rank)
		{
			client.Send(LJProtocolCode.LJArenaChallengeCmd, new LJArenaChallengeProtocol { CharId = charId, Rank = rank, LineupHeroIds = new List<int> { 1001 } });
			Assert.Equal(client.CharId, client.Receive<LJArenaChallengeResultProtocol>(LJProtocolCode.LJArenaChallengeResultCmd).RecordInfo.WinerId);
		}

		private static LJDtArena OpenArena()
		{
			Assert.True(LJUIHelperFight.Instance.GoToFight(LJFightType.PvpFight));
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Main) && Label(Main, "LJUILabelRankingNum") != string.Empty), "no arena");
			return (LJDtArena)FlowTests.DataManager().GetData(LJDataGlobal.IdDtArena);
		}

		/// <summary>
		/// Challenges the opponent of a slot with the one hero, through the PVP battle to the result
		/// screen, which shows the win.
		/// </summary>
		private static void WinAChallenge(int slot)
		{
			FlowTests.Click(Main, "LJUIButtonChallenge" + slot);
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Team)), "no team screen");
			Assert.Equal("1", Label(Team, "LJUIButtonSelectHero0", "LJUILabelSelectHeroLevel"));
			FlowTests.Click(Team, "LJUIButtonSelectHero0");
			FlowTests.Click(Team, "LJUIButtonStart");
			Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSPvpBattle, 20), "no battle");
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Result), 120), "no result screen");
			Assert.True(FlowTests.Widget(Result, "LJUILeftWin").activeSelf);
		}

		private static LJDtPlayerMe Me()
		{
			return (LJDtPlayerMe)FlowTests.DataManager().GetData(LJDataGlobal.IdDtPlayerMe);
		}

		private string Tip()
		{
			Assert.True(NetRun.FramesUntil(() => tips.Count > 0), "no message");
			return tips[tips.Count - 1];
		}

		private static GameObject Row(byte panel, string row, string child)
		{
			return FlowTests.Widget(panel, row).transform.Find(child).gameObject;
		}

		private static string Label(byte panel, string name)
		{
			return FlowTests.Widget(panel, name).GetComponent<UILabel>().text;
		}

		private static string Label(byte panel, string row, string name)
		{
			return Row(panel, row, name).GetComponent<UILabel>().text;
		}
	}
}
