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
	/// Alliances against the server stand-in, the other members being second accounts. Each test
	/// shows the begin, main or raid list screen as the city's alliance building or the daily raid
	/// task shows it, without going through the city.
	/// </summary>
	public class AllianceTests
	{
		private const byte Begin = (byte)LJUIDefine.PanelId.AllianceBegin;
		private const byte Main = (byte)LJUIDefine.PanelId.AllianceMain;
		private const byte Manager = (byte)LJUIDefine.PanelId.AllianceManager;
		private const byte Dialog = (byte)LJUIDefine.PanelId.Dialog;
		private const byte Tuitu = (byte)LJUIDefine.PanelId.AllianceTuituList;

		private List<string> tips = new List<string>();

		/// <summary>
		/// Alice names her alliance on the begin screen's create tab and confirms: it costs the
		/// table's 150 diamonds, and the main screen shows it with her as its leader.
		/// </summary>
		[Fact]
		public void AnAllianceIsCreatedOnTheBeginScreenAndShownOnTheMainScreen()
		{
			Run("alice", "Alice", port =>
			{
				Create("Wolves");
				LJDtPlayerMe me = NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayer.QPBase());
				Assert.Equal(200 - 150, me.Diamond);
				Assert.Equal("Wolves", me.AllianceName);
				Assert.Equal("1/30", Label(Main, "LJUILabelAllianceNumValue"));
				Assert.Equal(me.AllianceId.ToString(), Label(Main, "LJUILabelAllianceIdValue"));
				Assert.Equal("Alice", Label(Main, "Item10", "LJUILabelArmyName"));
				Assert.Equal("Leader", Label(Main, "Item10", "LJUILabelLimit"));
			});
		}

		/// <summary>
		/// An empty name shows its message and sends nothing; a name another alliance has is
		/// refused by the server, which takes no diamonds.
		/// </summary>
		[Fact]
		public void AnEmptyOrTakenNameMakesNoAlliance()
		{
			Run("alice", "Alice", port =>
			{
				using (RawClient bob = new RawClient(port, "bob", "Bob"))
				{
					BobCreates(bob);
					OpenBegin();
					Tap(Begin, "Tab1");
					Tap(Begin, "LJUIButtonCreate");
					Assert.Equal(LJUIUtils.Instance.GetString("E_C48"), Tip());
					Assert.False(FlowTests.Shown(Dialog));

					Create("Wolves", false);
					NetRun.FramesUntil(() => false, 1);
					Assert.False(FlowTests.Shown(Main));
					LJDtPlayerMe me = NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayer.QPBase { Refresh = true });
					Assert.Equal(200, me.Diamond);
					Assert.Equal(0, me.AllianceId);
				}
			});
		}

		/// <summary>
		/// Bob's alliance asks before it takes anyone: Alice finds it by its number on the begin
		/// screen's search tab and applies; once Bob accepts her ask, her main screen shows her as
		/// its second member.
		/// </summary>
		[Fact]
		public void ASecondAccountFindsTheAllianceAppliesAndIsAccepted()
		{
			Run("alice", "Alice", port =>
			{
				using (RawClient bob = new RawClient(port, "bob", "Bob"))
				{
					int id = BobCreates(bob);
					OpenBegin();
					Assert.Equal("Wolves", Label(Begin, "Item0", "LJUILabelArmyName"));
					Assert.Equal("Apply", Label(Begin, "Item0", "LJUIButtonJoin/LJUILabelJoinControl"));
					Tap(Begin, "Tab2");
					UICamera.Notify(Under(Begin, "LJUIFind", "LJUIInputAllianceID"), "OnInput", id + "\n");
					Tap(Begin, "LJUIButtonFindControl");
					Assert.True(NetRun.FramesUntil(() => Under(Begin, "LJUIFind", "LJUIButtonAlliance").activeSelf), "not found");
					Assert.Equal("Wolves", Under(Begin, "LJUIFind", "LJUIButtonAlliance/LJUILabelArmyName").GetComponent<UILabel>().text);
					Tap(Under(Begin, "LJUIFind", "LJUIButtonAlliance/LJUIButtonJoin"));
					Assert.Equal(LJUIUtils.Instance.GetString("E_C49"), Tip());

					bob.Send(LJProtocolCode.LJAllicanceGetRequestListCmd, new LJEmptyProtocol());
					LJRequestInfo ask = bob.Receive<LJAllicanceGetRequestListResultProtocol>(LJProtocolCode.LJAllicanceGetRequestListResultCmd).RequestInfos[0];
					Assert.Equal("Alice", ask.Name);
					bob.Send(LJProtocolCode.LJAllianceRequestOperateCmd, new LJAllianceRequestOperateProtocol { RequestId = ask.CharId, RequestType = LJRequestType.OK });
					bob.Receive<LJAllianceRequestOperateResultProtocol>(LJProtocolCode.LJAllianceRequestOperateResultCmd);

					OpenMain();
					Assert.Equal("2/30", Label(Main, "LJUILabelAllianceNumValue"));
					Assert.Equal("Alice", Label(Main, "Item11", "LJUILabelArmyName"));
					Assert.Equal("Member", Label(Main, "Item11", "LJUILabelLimit"));
					Assert.False(FlowTests.Widget(Main, "LJUIButtonControl").activeSelf);
					Assert.Equal(id, NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayer.QPBase { Refresh = true }).AllianceId);
				}
			});
		}

		/// <summary>
		/// A search that finds Bob's closed alliance hides its join button; once he opens it, the
		/// next search shows the button again.
		/// </summary>
		[Fact]
		public void ASearchShowsTheJoinButtonAgainOnceTheAllianceOpens()
		{
			Run("alice", "Alice", port =>
			{
				using (RawClient bob = new RawClient(port, "bob", "Bob"))
				{
					int id = BobCreates(bob);
					bob.Send(LJProtocolCode.LJAllianceSettingCmd, new LJAllianceSettingProtocol { LogoId = 150001, SettingType = LJAllianceSettingType.No, MinLevelLimit = 1 });
					bob.Receive<LJAllianceSettingResultProtocol>(LJProtocolCode.LJAllianceSettingResultCmd);
					OpenBegin();
					Tap(Begin, "Tab2");
					UICamera.Notify(Under(Begin, "LJUIFind", "LJUIInputAllianceID"), "OnInput", id + "\n");
					Tap(Begin, "LJUIButtonFindControl");
					Assert.True(NetRun.FramesUntil(() => Under(Begin, "LJUIFind", "LJUIButtonAlliance").activeSelf), "not found");
					Assert.False(Under(Begin, "LJUIFind", "LJUIButtonAlliance/LJUIButtonJoin").activeSelf);

					bob.Send(LJProtocolCode.LJAllianceSettingCmd, new LJAllianceSettingProtocol { LogoId = 150001, SettingType = LJAllianceSettingType.All, MinLevelLimit = 1 });
					bob.Receive<LJAllianceSettingResultProtocol>(LJProtocolCode.LJAllianceSettingResultCmd);
					UICamera.Notify(Under(Begin, "LJUIFind", "LJUIInputAllianceID"), "OnInput", id + "\n");
					Tap(Begin, "LJUIButtonFindControl");
					Assert.True(NetRun.FramesUntil(() => Under(Begin, "LJUIFind", "LJUIButtonAlliance/LJUIButtonJoin").activeSelf), "no join button");
					Assert.Equal("Join", Under(Begin, "LJUIFind", "LJUIButtonAlliance/LJUIButtonJoin/LJUILabelJoinControl").GetComponent<UILabel>().text);
				}
			});
		}

		/// <summary>
		/// The server's refusal reaches the player: the city's alliance building opens the begin
		/// screen, whose search for a number no alliance has is refused with its reason's id, and
		/// the tip shows that id's text.
		/// </summary>
		[Fact]
		public void SearchingForANumberNoAllianceHasShowsTheServersReason()
		{
			Run("alice", "Alice", port =>
			{
				Assert.True(NetRun.FramesUntil(() => GameObject.Find("Alliance") != null), "no alliance building");
				UICamera.Notify(GameObject.Find("Alliance"), "OnClick", null);
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Begin) && !string.IsNullOrEmpty(Label(Begin, "LJUILabelSpendValue"))), "no begin screen");
				NetRun.FramesUntil(() => false, 1);
				Tap(Begin, "Tab2");
				UICamera.Notify(Under(Begin, "LJUIFind", "LJUIInputAllianceID"), "OnInput", "9999\n");
				Tap(Begin, "LJUIButtonFindControl");
				byte err = (byte)LJUIDefine.PanelId.Err;
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(err) &&
					FlowTests.Widget(err, "LJUITips1").GetComponentInChildren<UILabel>().text == "No alliance has this number"), "no reason shown");
			});
		}

		/// <summary>
		/// The leader's notice screen (from the management screen) sets the notice that the main
		/// screen, shown again, reads; an empty notice shows its message.
		/// </summary>
		[Fact]
		public void TheLeaderSetsTheNotice()
		{
			Run("alice", "Alice", port =>
			{
				Create("Wolves");
				Assert.Equal("Welcome to our alliance", Label(Main, "LJUILabelAllianceDecInfo"));
				Manage("LJUIButtonDec", (byte)LJUIDefine.PanelId.AllianceSetNotice);
				Tap((byte)LJUIDefine.PanelId.AllianceSetNotice, "LJUIButtonOk");
				Assert.Equal(LJUIUtils.Instance.GetString("E_C52"), Tip());
				FlowTests.Type((byte)LJUIDefine.PanelId.AllianceSetNotice, "LJUINoticeInput", "Meet at dawn");
				Tap((byte)LJUIDefine.PanelId.AllianceSetNotice, "LJUIButtonOk");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Main) && Label(Main, "LJUILabelAllianceDecInfo") == "Meet at dawn"), "no notice");
			});
		}

		/// <summary>
		/// Bob asks to join Alice's alliance: she accepts him on the request list (from the
		/// management screen), makes him an elder from his row and then kicks him. An elder may not
		/// kick the leader.
		/// </summary>
		[Fact]
		public void TheLeaderAcceptsAnAskPromotesTheMemberAndKicksHim()
		{
			Run("alice", "Alice", port =>
			{
				Create("Wolves");
				using (RawClient bob = new RawClient(port, "bob", "Bob"))
				{
					BobJoins(bob);
					Manage("LJUIButtonApply", (byte)LJUIDefine.PanelId.AllianceApply);
					byte apply = (byte)LJUIDefine.PanelId.AllianceApply;
					Assert.True(NetRun.FramesUntil(() => Label(apply, "Item10", "LJUILabelApplicatName") == "Bob"), "no ask");
					Tap(Under(apply, "Item10", "LJUIButtonAlliance"));
					Assert.Equal(LJUIUtils.Instance.GetString("JoinAllianceOk"), LJUIDataDialog.Instance.info);
					Tap(Dialog, "LJUIButtonOk");
					Assert.Equal(LJUIUtils.Instance.GetString("E_C61"), Tip());

					OpenMain();
					Assert.True(NetRun.FramesUntil(() => Label(Main, "Item11", "LJUILabelArmyName") == "Bob"), "Bob not in");
					Act("LJUIButtonPromote2");
					Assert.True(NetRun.FramesUntil(() => Label(Main, "Item11", "LJUILabelLimit") == "Elder"), "no elder");

					bob.Send(LJProtocolCode.LJAllianceKickCmd, new LJAllianceKickProtocol { KickCharId = LJPlayerSetting.Instance.GetCharId() });
					bob.Receive<object>(LJProtocolCode.LJProcessErrorCmd);

					Act("LJUIButtonQuit");
					Assert.True(NetRun.FramesUntil(() => Label(Main, "LJUILabelAllianceNumValue") == "1/30"), "not kicked");
				}
			});
		}

		/// <summary>
		/// The leader's setting screen lets everyone join, so Bob joins at once; Alice worships him
		/// from his row, which gives her and the alliance the table's contribution, once a day. Bob's
		/// worship leaves her the table's reward, which she takes.
		/// </summary>
		[Fact]
		public void AMemberWorshipsAnotherAndTakesTheReward()
		{
			Run("alice", "Alice", port =>
			{
				Create("Wolves");
				OpenToAll();
				using (RawClient bob = new RawClient(port, "bob", "Bob"))
				{
					Assert.Equal(LJAllianceSettingType.All, BobJoins(bob));
					OpenMain();
					Assert.True(NetRun.FramesUntil(() => Label(Main, "Item11", "LJUILabelArmyName") == "Bob"), "Bob not in");
					Tap(Under(Main, "Item11", "LJUIButtonWarship"));
					LJDtPlayerMe me = NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayer.QPBase());
					Assert.True(NetRun.FramesUntil(() => me.DayContribution == 10), "no contribution");
					Tap(Under(Main, "Item11", "LJUIButtonWarship"));
					OpenMain();
					Assert.True(NetRun.FramesUntil(() => Label(Main, "LJUILabeDevoteNum") == "10"), "no alliance contribution");
					Assert.Equal("10(10/100)", Label(Main, "LJUILabeDevoteNum1"));

					bob.Send(LJProtocolCode.LJAllianceWorshipCmd, new LJAllianceWorshipProtocol { WorshipId = me.CharId, WorshipType = LJAllianceWorshipType.Free });
					bob.Receive<LJAllianceWorshipResultProtocol>(LJProtocolCode.LJAllianceWorshipResultCmd);
					LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtAlliance, new LJDtAlliance.OPAllianceWorshipReward()));
					Assert.True(NetRun.FramesUntil(() => me.Gold == 1000 + 100), "no reward");
				}
			});
		}

		/// <summary>
		/// Alice joins Bob's open alliance from the begin screen's list and leaves it from the main
		/// screen; then she creates her own and disbands it from the management screen. Her 50
		/// diamonds left do not pay for another.
		/// </summary>
		[Fact]
		public void AMemberLeavesAndTheLeaderDisbands()
		{
			Run("alice", "Alice", port =>
			{
				using (RawClient bob = new RawClient(port, "bob", "Bob"))
				{
					BobCreates(bob);
					bob.Send(LJProtocolCode.LJAllianceSettingCmd, new LJAllianceSettingProtocol { LogoId = 150001, SettingType = LJAllianceSettingType.All, MinLevelLimit = 1 });
					bob.Receive<LJAllianceSettingResultProtocol>(LJProtocolCode.LJAllianceSettingResultCmd);
					OpenBegin();
					Assert.Equal("Join", Label(Begin, "Item0", "LJUIButtonJoin/LJUILabelJoinControl"));
					Tap(Under(Begin, "Item0", "LJUIButtonJoin"));
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Main) && Label(Main, "LJUILabelAllianceNumValue") == "2/30"), "not joined");
					Assert.Equal(LJUIUtils.Instance.GetString("E_C63"), Tip());

					Tap(Main, "4LJUIButtonExit");
					Confirm("QuitAllianceOk", "NinQuitAllianceOk");
					Assert.False(FlowTests.Shown(Main));
					Assert.Equal(0, NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayer.QPBase()).AllianceId);
				}
				Create("Bears");
				Manage("LJUIButtonDismiss", Dialog);
				Confirm("DismissAllianceOk", "SorryAllianceDown");
				Assert.False(FlowTests.Shown(Main));
				LJDtPlayerMe me = NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayer.QPBase { Refresh = true });
				Assert.Equal(0, me.AllianceId);

				OpenBegin();
				Tap(Begin, "Tab1");
				Tap(Begin, "LJUIButtonCreate");
				Assert.Equal(LJUIUtils.Instance.GetString("DiamondLack"), LJUIDataDialog.Instance.info);
				Assert.Equal(50, me.Diamond);
			});
		}

		/// <summary>
		/// The raid list shows the alliance's chapters; the leader opens the first for its 10
		/// contribution, which worship gave, and it shows open. Without the contribution the list
		/// shows its message and nothing opens.
		/// </summary>
		[Fact]
		public void TheLeaderOpensTheWarsFirstChapter()
		{
			Run("alice", "Alice", port =>
			{
				Create("Wolves");
				OpenToAll();
				using (RawClient bob = new RawClient(port, "bob", "Bob"))
				{
					BobJoins(bob);
					OpenTuitu();
					Assert.Equal("Goblin Fort", Label(Tuitu, "Item10", "LJUILabelArmyName"));
					Tap(Under(Tuitu, "Item10", "LJUIButtonTranscript1"));
					Assert.Equal(LJUIUtils.Instance.GetString("E_S3702"), Tip());

					Worship(bob);
					OpenTuitu();
					Tap(Under(Tuitu, "Item10", "LJUIButtonTranscript1"));
					Assert.True(NetRun.FramesUntil(() => Under(Tuitu, "Item10", "LJUIButtonTranscript2").activeSelf), "not opened");
					Assert.Equal("10", Label(Tuitu, "Item10", "LJUILimitPart/LJUILabelCount"));
					LJDtAllianceTuitu war = (LJDtAllianceTuitu)FlowTests.DataManager().GetData(LJDataGlobal.IdDtAllianceTuitu);
					Assert.Equal(28001, war.AllianceWarInfos[0].CurMissionId);
					Assert.Equal(200, war.AllianceWarInfos[0].CurFragRemainHp);
				}
			});
		}

		/// <summary>
		/// Bob beats the opened chapter's mission, whose boss drops two relics into the alliance's
		/// goods: Alice asks for one on the goods screen (whose askers' list shows her), then hands
		/// one to Bob (the next handing out comes an hour later), and the record shows it.
		/// </summary>
		[Fact]
		public void AMemberAsksForTheWarsGoodsAndTheLeaderHandsThemOut()
		{
			Run("alice", "Alice", port =>
			{
				Create("Wolves");
				OpenToAll();
				using (RawClient bob = new RawClient(port, "bob", "Bob"))
				{
					BobJoins(bob);
					Worship(bob);
					OpenTuitu();
					Tap(Under(Tuitu, "Item10", "LJUIButtonTranscript1"));
					Assert.True(NetRun.FramesUntil(() => Under(Tuitu, "Item10", "LJUIButtonTranscript2").activeSelf), "not opened");
					bob.Send(LJProtocolCode.LJAllianceFightPrepareCmd, new LJAllianceFightPrepareProtocol { ChapterId = 209, LineupHeroIds = new List<int> { 1001 } });
					Assert.Equal(28001, bob.Receive<LJAllianceFightPrepareResultProtocol>(LJProtocolCode.LJAllianceFightPrepareResultCmd).GuildDropItems[0].ConfigId);
					bob.Send(LJProtocolCode.LJAllianceFightEndCmd, new LJAllianceFightEndProtocol { ChapterId = 209, WarRank = LJWarRankEnum.Three, Accepter = new List<LJFighterInfo> { new LJFighterInfo { Index = 0, CurHealth = 0 } } });
					Assert.Equal(200, bob.Receive<LJAllianceFighteEndResultProtocol>(LJProtocolCode.LJAllianceFightEndResultCmd).DamageValue);

					byte queue = (byte)LJUIDefine.PanelId.RewardQueue;
					LJUIUtils.Instance.ShowPanel(queue, true, true);
					Assert.True(NetRun.FramesUntil(() => Label(queue, "1LJRankList0", "LJUILabelArmyLevel1") == "Left: 2"), "no goods");
					Tap(Under(queue, "1LJRankList0", "LJUIButtonReset1"));
					Assert.Equal(LJUIUtils.Instance.GetString("E_C215"), Tip());
					Assert.True(NetRun.FramesUntil(() => Under(queue, "1LJRankList0", "LJUIButtonReset3").activeSelf), "not asked");
					Tap(Under(queue, "1LJRankList0", "LJUIButtonReset12"));
					byte askers = (byte)LJUIDefine.PanelId.AllianceRewardApply;
					Assert.True(NetRun.FramesUntil(() => Label(askers, "1LJRankList20", "LJUILabelArmyName2") == "Alice"), "no askers");
					LJUIUtils.Instance.HidePanel(askers);

					byte list = (byte)LJUIDefine.PanelId.AssignList, to = (byte)LJUIDefine.PanelId.AssignTo;
					LJUIUtils.Instance.ShowPanel(list, true, true);
					Assert.True(NetRun.FramesUntil(() => Label(list, "1LJRankList0", "LJUILabelArmyLevel1") != null), "no goods to hand out");
					Tap(Under(list, "1LJRankList0", "LJUIButtonReset12"));
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(to) && Label(to, "1LJRankList1", "LJUILabelArmyName") == "Bob"), "no members");
					Tap(Under(to, "1LJRankList1", "LJUIButtonClick"));
					Assert.Equal(LJUIUtils.Instance.GetString("E_C160"), Tip());
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(list) && !FlowTests.Shown(to)), "not handed out");

					OpenTuitu();
					Tap(Tuitu, "LJUIButtonControl2");
					byte log = (byte)LJUIDefine.PanelId.AssignLog;
					Assert.True(NetRun.FramesUntil(() => Label(log, "1LJRankList0", "LJUILabelArmyLevel") == "Bob"), "no record");
					bob.Send(LJProtocolCode.LJCharBagInfosCmd, new LJEmptyProtocol());
					Assert.Contains(bob.Receive<LJCharBagInfosResultProtocol>(LJProtocolCode.LJCharBagInfosResultCmd).Items, i => i.ItemId == 28001);
				}
			});
		}

		/// <summary>
		/// The raid's rules, with second accounts: Bob's alliance opens its chapter with the
		/// contribution Carol's worship gave; a VIP 0 member fights it once a day, and the damage
		/// ranking and the mission's fight list count the monster health the fight took.
		/// </summary>
		[Fact]
		public void ARaidChapterIsFoughtOnceADayAndItsDamageRanked()
		{
			Run("alice", "Alice", port =>
			{
				using (RawClient bob = new RawClient(port, "bob", "Bob"), carol = new RawClient(port, "carol", "Carol"))
				{
					int id = BobCreates(bob);
					bob.Send(LJProtocolCode.LJAllianceWarOpenCmd, new LJAllianceWarOpenProtocol { ChapterId = 209 });
					bob.Receive<object>(LJProtocolCode.LJProcessErrorCmd);
					carol.Send(LJProtocolCode.LJAllianceJoinCmd, new LJAllianceJoinProtocol { AllianceId = id });
					carol.Receive<LJAllianceJoinResultProtocol>(LJProtocolCode.LJAllianceJoinResultCmd);
					bob.Send(LJProtocolCode.LJAllianceRequestOperateCmd, new LJAllianceRequestOperateProtocol { RequestId = carol.CharId, RequestType = LJRequestType.OK });
					bob.Receive<LJAllianceRequestOperateResultProtocol>(LJProtocolCode.LJAllianceRequestOperateResultCmd);
					carol.Send(LJProtocolCode.LJAllianceWorshipCmd, new LJAllianceWorshipProtocol { WorshipId = bob.CharId, WorshipType = LJAllianceWorshipType.Free });
					carol.Receive<LJAllianceWorshipResultProtocol>(LJProtocolCode.LJAllianceWorshipResultCmd);
					bob.Send(LJProtocolCode.LJAllianceWarOpenCmd, new LJAllianceWarOpenProtocol { ChapterId = 209 });
					Assert.Equal(28001, bob.Receive<LJAllianceWarOpenResultProtocol>(LJProtocolCode.LJAllianceWarOpenResultCmd).AllianceWarInfo.CurMissionId);

					LJAllianceFightPrepareProtocol prepare = new LJAllianceFightPrepareProtocol { ChapterId = 209, LineupHeroIds = new List<int> { 1001 } };
					carol.Send(LJProtocolCode.LJAllianceFightPrepareCmd, prepare);
					Assert.StartsWith("0#2#28001|0#0|200|0", carol.Receive<LJAllianceFightPrepareResultProtocol>(LJProtocolCode.LJAllianceFightPrepareResultCmd).Accepter);
					carol.Send(LJProtocolCode.LJAllianceFightEndCmd, new LJAllianceFightEndProtocol { ChapterId = 209, WarRank = LJWarRankEnum.Timeout, Accepter = new List<LJFighterInfo> { new LJFighterInfo { Index = 0, CurHealth = 150 } } });
					Assert.Equal(50, carol.Receive<LJAllianceFighteEndResultProtocol>(LJProtocolCode.LJAllianceFightEndResultCmd).DamageValue);
					carol.Send(LJProtocolCode.LJAllianceFightPrepareCmd, prepare);
					carol.Receive<object>(LJProtocolCode.LJProcessErrorCmd);

					bob.Send(LJProtocolCode.LJAllianceWarDamageRankingCmd, new LJAllianceWarDamageRankingProtocol { ChapterId = 209 });
					LJFighterDamageInfo first = bob.Receive<LJAllianceWarDamageRankingResultProtocol>(LJProtocolCode.LJAllianceWarDamageRankingResultCmd).FighterDamageInfos[0];
					Assert.Equal("Carol", first.FighterInfo.CharName);
					Assert.Equal(50, first.DamageValue);
					bob.Send(LJProtocolCode.LJAllianceWarDamageListCmd, new LJAllianceWarDamageListProtocol { ChapterId = 209, MissionId = 28001 });
					Assert.Single(bob.Receive<LJAllianceWarDamageListResultProtocol>(LJProtocolCode.LJAllianceWarDamageListResultCmd).FighterDamageInfos);
					bob.Send(LJProtocolCode.LJAllianceWarInfoCmd, new LJAllianceWarInfoProtocol());
					Assert.Equal(150, bob.Receive<LJAllianceWarInfosResultProtocol>(LJProtocolCode.LJAllianceWarInfoResultCmd).AllianceWarInfos[0].CurFragRemainHp);
				}
			});
		}

		/// <summary>
		/// Alice enters the opened chapter from the raid list, which shows the chapter screen (its
		/// challenges 1/1) over the chapter's map and the hero screen over both; she shuts the hero
		/// screen and takes the mission from the map; the mission screen's start enters the fight, the hero screen's start fights
		/// it, and the result screen shows the group's 200 health taken and the 300 gold. Its close
		/// goes back to the map, whose back button goes back to the raid list without the chapter
		/// screen and leaves the raid.
		/// </summary>
		[Fact]
		public void ARaidMissionIsFoughtFromTheChapterMapToItsResultScreen()
		{
			Run("alice", "Alice", port =>
			{
				Create("Wolves");
				OpenToAll();
				using (RawClient bob = new RawClient(port, "bob", "Bob"))
				{
					BobJoins(bob);
					Worship(bob);
					OpenTuitu();
					Tap(Under(Tuitu, "Item10", "LJUIButtonTranscript1"));
					Assert.True(NetRun.FramesUntil(() => Under(Tuitu, "Item10", "LJUIButtonTranscript2").activeSelf), "not opened");
					Tap(Under(Tuitu, "Item10", "LJUIButtonTranscript2"));
					byte select = (byte)LJUIDefine.PanelId.FightSelect, chapter = (byte)LJUIDefine.PanelId.AllianceTuitu;
					byte info = (byte)LJUIDefine.PanelId.MissionInfo, result = (byte)LJUIDefine.PanelId.AllianceFightResult;
					Tap(select, "LJUIButtonClose");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(chapter) && Label(chapter, "LJUILabelTime2") == "1/1"), "no chapter screen");
					UICamera.Notify(GameObject.Find("Mission901"), "OnClick", null);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(info)), "no mission screen");
					// a player reads the screen a second: the fight's state asked for has come
					NetRun.FramesUntil(() => false, 1);
					// the test's frames run ahead of the clock: the game's time check sets it so
					LJTime.SetServerTime(DateTime.Now);
					Tap(info, "LJUIButtonStart");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(select)), "no hero screen");
					NetRun.FramesUntil(() => false, 1);
					Tap(select, "LJUIButtonSelectHero0");
					Tap(select, "LJUIButtonStart");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(result) && Label(result, "LJUILabelDevotePlan") == "200", 120), "no result screen");
					Assert.Equal("+100%", Label(result, "LJUILabelPlanPercent"));
					Assert.Equal("300", Label(result, "LJUILabelMoneyCount"));
					Tap(result, "LJUIButtonClose");
					byte map = (byte)LJUIDefine.PanelId.FightMap;
					Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSCity && FlowTests.Shown(map) && !FlowTests.Shown(result), 30), "not back on the map");
					Tap(map, "LJUIButtonClose");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Tuitu) && !FlowTests.Shown(chapter)), "not back at the raid list");
					// the raid is left, once the chapter screen has shrunk away too: the next map's back
					// button goes to the city
					Assert.False(NetRun.FramesUntil(() => LJUIDataFight.Instance.IsBackToAlliance, 2), "still going back to the alliance");
				}
			});
		}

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
					// a raid battle's screen leaves its listeners on the fight's data until the
					// next battle's start drops them, and its way back to the raid's map stays set
					LJUIDataFight.Instance.Reset();
					LJUIDataFight.Instance.IsBackToAlliance = false;
				}
			}
		}

		private string Tip()
		{
			Assert.True(NetRun.FramesUntil(() => tips.Count > 0), "no tip");
			string tip = tips[tips.Count - 1];
			tips.Clear();
			return tip;
		}

		/// <summary>
		/// The text of a label of a shown panel, or of a label under a row of it; null while there
		/// is none.
		/// </summary>
		private static string Label(byte panelId, string name, string child = null)
		{
			try
			{
				GameObject go = FlowTests.Widget(panelId, name);
				return (child == null ? go : go.transform.Find(child).gameObject).GetComponent<UILabel>().text;
			}
			catch (Exception)
			{
				// not (yet) on the screen
				return null;
			}
		}

		/// <summary>
		/// A widget under one of a panel's parts, where the parts repeat names.
		/// </summary>
		private static GameObject Under(byte panelId, string part, string name)
		{
			return FlowTests.Widget(panelId, part).transform.Find(name).gameObject;
		}

		/// <summary>
		/// Touches a button of a panel once it is on the screen, as the player does.
		/// </summary>
		private static void Tap(byte panelId, string name)
		{
			Tap(FlowTests.Widget(panelId, name));
		}

		private static void Tap(GameObject button)
		{
			Assert.True(NetRun.FramesUntil(() => button.activeInHierarchy), button.name + " not shown");
			UICamera.Notify(button, "OnClick", null);
		}

		/// <summary>
		/// The raid list, shown anew (nothing in the alliance's screens opens it).
		/// </summary>
		private static void OpenTuitu()
		{
			LJUIUtils.Instance.HidePanel(Tuitu);
			LJUIUtils.Instance.ShowPanel(Tuitu);
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Tuitu) && Label(Tuitu, "Item10", "LJUILabelArmyName") != null), "no raid list");
			NetRun.FramesUntil(() => false, 1);
		}

		/// <summary>
		/// Alice worships Bob from his row of the main screen: the alliance's contribution, which the
		/// main screen shown again reads, grows by the table's 10.
		/// </summary>
		private static void Worship(RawClient bob)
		{
			OpenMain();
			Assert.True(NetRun.FramesUntil(() => Label(Main, "Item11", "LJUILabelArmyName") == "Bob"), "Bob not in");
			Tap(Under(Main, "Item11", "LJUIButtonWarship"));
			Assert.True(NetRun.FramesUntil(() => NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayer.QPBase()).DayContribution == 10), "no worship");
			OpenMain();
			Assert.True(NetRun.FramesUntil(() => Label(Main, "LJUILabeDevoteNum") == "10"), "no alliance contribution");
		}

		private static void OpenMain()
		{
			LJUIUtils.Instance.HidePanel(Main);
			NetRun.FramesUntil(() => !FlowTests.Shown(Main), 2);
			LJUIUtils.Instance.ShowPanel(Main);
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Main) && FlowTests.Widget(Main, "LJUIActive").activeSelf), "no main screen");
			// a player reads the screen a second: the alliance asked for anew has come
			NetRun.FramesUntil(() => false, 1);
		}

		/// <summary>
		/// A button of the management screen (from the main screen's manage button), which opens
		/// the screen given.
		/// </summary>
		private static void Manage(string button, byte opens)
		{
			Tap(Main, "LJUIButtonControl");
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Manager)), "no management screen");
			Tap(Manager, button);
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(opens)), "no screen " + opens);
		}

		/// <summary>
		/// The leader's setting screen (from the management screen) lets everyone join at once.
		/// </summary>
		private static void OpenToAll()
		{
			byte setting = (byte)LJUIDefine.PanelId.AllianceSetting;
			Manage("LJUIButtonInstall", setting);
			Tap(setting, "LJUIButtonTypeSubtract");
			Assert.Equal("Anyone may join", Label(setting, "LJUILabelTypeInfo"));
			Tap(setting, "LJUIButtonOk");
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Main)), "no main screen");
		}

		/// <summary>
		/// A button of the member screen that the second member's row opens.
		/// </summary>
		private void Act(string button)
		{
			byte promote = (byte)LJUIDefine.PanelId.AlliancePromote;
			Tap(Under(Main, "Item11", "LJUIButtonAlliance"));
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(promote) && Label(promote, "LJUIButtonAlliance", "LJUILabelArmyName") == "Bob"), "no member screen");
			Tap(promote, button);
			Assert.Equal(LJUIUtils.Instance.GetString("E_C61"), Tip());
			Assert.False(FlowTests.Shown(promote));
		}

		/// <summary>
		/// Confirms the dialog asking the question; the answer's dialog follows.
		/// </summary>
		private static void Confirm(string question, string answer)
		{
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Dialog) && LJUIDataDialog.Instance.info == LJUIUtils.Instance.GetString(question)), "no " + question);
			Tap(Dialog, "LJUIButtonOk");
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Dialog) && LJUIDataDialog.Instance.info == LJUIUtils.Instance.GetString(answer)), "no " + answer);
			Tap(Dialog, "LJUIButtonOk");
		}

		/// <summary>
		/// Bob creates the alliance Wolves; its number.
		/// </summary>
		private static int BobCreates(RawClient bob)
		{
			bob.Send(LJProtocolCode.LJAllianceCreateCmd, new LJAllianceCreateProtocol { Name = "Wolves", LogoId = 150001 });
			return bob.Receive<LJAllianceCreateResultProtocol>(LJProtocolCode.LJAllianceCreateResultCmd).AllianceId;
		}

		/// <summary>
		/// Bob asks to join the game's player's alliance; how it takes members.
		/// </summary>
		private static LJAllianceSettingType BobJoins(RawClient bob)
		{
			int id = NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayer.QPBase()).AllianceId;
			bob.Send(LJProtocolCode.LJAllianceJoinCmd, new LJAllianceJoinProtocol { AllianceId = id });
			return bob.Receive<LJAllianceJoinResultProtocol>(LJProtocolCode.LJAllianceJoinResultCmd).JoinType;
		}

		private static void OpenBegin()
		{
			if (Label(Begin, "LJUILabelSpendValue") != null)
			{
				// shown before: the cost is written again
				FlowTests.Widget(Begin, "LJUILabelSpendValue").GetComponent<UILabel>().text = string.Empty;
			}
			LJUIUtils.Instance.ShowPanel(Begin);
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Begin) && Label(Begin, "LJUILabelSpendValue") != string.Empty), "no begin screen");
			// a player reads the screen a second: the list asked for anew has come
			NetRun.FramesUntil(() => false, 1);
		}

		/// <summary>
		/// Names an alliance on the begin screen's create tab and confirms it.
		/// </summary>
		private void Create(string name, bool created = true)
		{
			OpenBegin();
			Tap(Begin, "Tab1");
			UICamera.Notify(Under(Begin, "LJUICreate", "LJUIInputAllianceID"), "OnInput", name + "\n");
			Tap(Begin, "LJUIButtonCreate");
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Dialog) && LJUIDataDialog.Instance.info == LJUIUtils.Instance.GetString("IsCreatAlliance")), "no dialog");
			Tap(Dialog, "LJUIButtonOk");
			if (created)
			{
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Main) && Label(Main, "LJUILabelAllianceName") == name), "no main screen");
				Assert.Equal(LJUIUtils.Instance.GetString("E_C57"), Tip());
			}
		}
	}
}
