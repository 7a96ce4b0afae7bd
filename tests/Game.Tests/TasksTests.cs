using System.Collections.Generic;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Tasks, boxes, sign-in and activities from the city against the server stand-in.
	/// </summary>
	public class TasksTests
	{
		private const byte Main = (byte)LJUIDefine.PanelId.Main;
		private const byte Assist = (byte)LJUIDefine.PanelId.Assist;
		private const byte TaskMain = (byte)LJUIDefine.PanelId.TaskMain;
		private const byte TaskDaily = (byte)LJUIDefine.PanelId.TaskDaily;
		private const byte TaskReward = (byte)LJUIDefine.PanelId.TaskReward;
		private const byte BoxMain = (byte)LJUIDefine.PanelId.BoxMain;
		private const byte BoxGet = (byte)LJUIDefine.PanelId.BoxGet;
		private const byte Sign = (byte)LJUIDefine.PanelId.Sign;
		private const byte SignGain = (byte)LJUIDefine.PanelId.SignGain;
		private const byte ActivityMain = (byte)LJUIDefine.PanelId.ActivityMain;
		private const byte ActivityAwards = (byte)LJUIDefine.PanelId.Activity4Awards;
		private const byte Active = (byte)LJUIDefine.PanelId.Active;
		private const byte LotteryMain = (byte)LJUIDefine.PanelId.LotteryMain;
		private const byte LotteryOpen = (byte)LJUIDefine.PanelId.LotteryOpen;
		private const byte LotteryAward = (byte)LJUIDefine.PanelId.LotteryGainSingle;

		private static LJDtPlayerMe Me()
		{
			return NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayer.QPBase());
		}

		private static int BagCount(int itemId)
		{
			LJDtBagItem item = NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayerMe.QPBag()).GetBagItem(itemId);
			return item == null ? 0 : item.Number;
		}

		/// <summary>
		/// A child of a list row (LJUIButtonTask0, Item0, ...) of a shown panel.
		/// </summary>
		private static GameObject RowChild(byte panelId, string row, string child)
		{
			return FlowTests.Widget(panelId, row).transform.Find(child).gameObject;
		}

		private static string RowText(byte panelId, string row, string label)
		{
			return RowChild(panelId, row, label).GetComponent<UILabel>().text;
		}

		/// <summary>
		/// Waits until the panel's label shows the text.
		/// </summary>
		private static bool Shows(byte panelId, string label, string text)
		{
			return NetRun.FramesUntil(() => FlowTests.Widget(panelId, label).GetComponent<UILabel>().text == text);
		}

		/// <summary>
		/// Waits until the panel's list shows the row with that text.
		/// </summary>
		private static bool RowShows(byte panelId, string row, string label, string text)
		{
			return NetRun.FramesUntil(() => GameObject.Find(row) != null && RowText(panelId, row, label) == text);
		}

		private static void Open(byte fromPanel, string button, byte panelId)
		{
			FlowTests.Click(fromPanel, button);
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(panelId)), "panel " + panelId + " did not open");
		}

		/// <summary>
		/// The boxes open from the daily box task's go button.
		/// </summary>
		private static void OpenBoxes()
		{
			Open(Main, "LJUIButtonDaily", TaskDaily);
			Assert.True(RowShows(TaskDaily, "LJUIButtonTask0", "LJUILabelArmyName", "Daily box"), "no task list");
			UICamera.Notify(RowChild(TaskDaily, "LJUIButtonTask0", "LJUIButtonGo"), "OnClick", null);
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(BoxMain)), "no boxes");
			// the box prices show once the player's boxes have come
			Assert.True(NetRun.FramesUntil(() => FlowTests.Widget(BoxMain, "LJUILabelSilverSpendValue1").GetComponent<UILabel>().text == "100"), "no prices");
		}

		/// <summary>
		/// The main screen's task button lists the main tasks with their progress; the first (team
		/// level 1) is done, and touching it takes its award (100 gold, DropBag 22001), once.
		/// </summary>
		[Fact]
		public void TheMainTasksShowTheirProgressAndAFinishedOneGivesItsAwardOnce()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "tasker", "Tasker");
					Open(Main, "LJUIButtonTask", TaskMain);
					Assert.True(RowShows(TaskMain, "LJUIButtonTask2", "LJUILabelTaskNumber", "1/5"), "no task list");
					Assert.Equal("Team level 1", RowText(TaskMain, "LJUIButtonTask0", "LJUILabelArmyName"));
					Assert.Equal("x100", RowText(TaskMain, "LJUIButtonTask0", "LJUILabelTaskAwardValue1"));
					Assert.Equal("0/1", RowText(TaskMain, "LJUIButtonTask1", "LJUILabelTaskNumber"));

					FlowTests.Click(TaskMain, "LJUIButtonTask0");
					LJDtTask tasks = (LJDtTask)FlowTests.DataManager().GetData(LJDataGlobal.IdDtTask);
					Assert.True(NetRun.FramesUntil(() => tasks.TaskMainInfos.Find(t => t.TaskId == 1).IsAward), "no award");
					Assert.Equal(1100, Me().Gold);
					// the awarded task leaves the list: the unfinished ones remain
					Assert.True(RowShows(TaskMain, "LJUIButtonTask0", "LJUILabelArmyName", "First battle"));

					// an unfinished task is not taken: the client shows why
					FlowTests.Click(TaskMain, "LJUIButtonTask0");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown((byte)LJUIDefine.PanelId.Err) &&
						FlowTests.Widget((byte)LJUIDefine.PanelId.Err, "LJUITips1").GetComponentInChildren<UILabel>().text == "The task is not finished yet"), "no error");
					Assert.Equal(1100, Me().Gold);
				}
				finally
				{
					LJGame.Instance.ReLogin();
				}
			}
		}

		/// <summary>
		/// The daily box task's go button opens the boxes; one silver box (100 gold) is drawn and
		/// goes to the bag, which finishes the task; its award (50 gold and a lottery chest) shows
		/// on the reward screen.
		/// </summary>
		[Fact]
		public void ADailyTaskFinishedByADrawGivesItsAwardOnTheRewardScreen()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "daily", "Daily");
					OpenBoxes();
					Open(BoxMain, "LJUIButtonSilverOne", BoxGet);
					BoxItemUIData drawn = Assert.Single(LJUIDataBox.Instance.BoxeItems);
					int gold = 1000 - 100 + (drawn.DropType == LJDropDownEnum.Gold ? drawn.Num : 0);
					Assert.True(NetRun.FramesUntil(() => Me().Gold == gold), "the draw was not paid");
					if (drawn.DropType == LJDropDownEnum.Item)
					{
						Assert.Equal(drawn.Num, BagCount(drawn.Id));
					}

					// the draw counts on the daily task, whose list follows
					Assert.True(NetRun.FramesUntil(() => RowChild(TaskDaily, "LJUIButtonTask0", "LJUIImageAwardGain").activeSelf), "the task is not done");
					FlowTests.Click(TaskDaily, "LJUIButtonTask0");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(TaskReward)), "no reward screen");
					Assert.True(Shows(TaskReward, "LJUILabelAwardNum1", "Gold x50"));
					Assert.True(Shows(TaskReward, "LJUILabelAwardNum2", LJUIUtils.Instance.GetString("ItemMallBox") + " x1"));
					Assert.Equal(gold + 50, Me().Gold);
					Assert.True(BagCount(21002) >= 1);
				}
				finally
				{
					LJGame.Instance.ReLogin();
				}
			}
		}

		/// <summary>
		/// Ten silver boxes (900 gold) wait in their boxes: one is opened, then all; their goods
		/// reach the bag and the gold. Ten gold boxes want more diamonds than a new player has:
		/// the client says so and draws nothing.
		/// </summary>
		[Fact]
		public void TenBoxesAreDrawnAndOpenedAndAGoldBoxWantsDiamonds()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "boxer", "Boxer");
					OpenBoxes();
					Open(BoxMain, "LJUIButtonSilverTen", BoxGet);
					List<BoxItemUIData> drawn = LJUIDataBox.Instance.BoxeItems;
					Assert.Equal(10, drawn.Count);
					Assert.True(NetRun.FramesUntil(() => Me().Gold == 100), "the draw was not paid");

					FlowTests.Click(BoxGet, "LJUIButtonBox1");
					int gold = 100 + (drawn[0].DropType == LJDropDownEnum.Gold ? drawn[0].Num : 0);
					Assert.True(NetRun.FramesUntil(() => Me().Gold == gold), "the first box was not opened");
					FlowTests.Click(BoxGet, "LJUIButtonOpenAll");
					int chests = 0;
					drawn.ForEach(d => { gold += d.DropType == LJDropDownEnum.Gold && d != drawn[0] ? d.Num : 0; chests += d.Id == 21002 ? d.Num : 0; });
					Assert.True(NetRun.FramesUntil(() => Me().Gold == gold), "the boxes were not opened");
					Assert.Equal(chests, BagCount(21002));

					FlowTests.Click(BoxGet, "LJUIButtonOk");
					FlowTests.Click(BoxMain, "LJUIButtonGoldTen");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown((byte)LJUIDefine.PanelId.Dialog)), "no dialog");
					Assert.Equal(LJUIUtils.Instance.GetString("DiamondLack"), LJUIDataDialog.Instance.info);
					Assert.Equal(gold, Me().Gold);
				}
				finally
				{
					LJGame.Instance.ReLogin();
				}
			}
		}

		/// <summary>
		/// When the gold box's wait runs out on the open box screen, its price goes and it shows free.
		/// </summary>
		[Fact]
		public void AGoldBoxsWaitRunningOutOnTheScreenShowsItFree()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "waiter", "Waiter");
					OpenBoxes();
					Assert.True(FlowTests.Widget(BoxMain, "LJUILabelGoldSpendValue2").activeSelf);
					LJTime.SetServerTime(System.DateTime.Now.AddDays(1).AddMinutes(1));
					Assert.True(NetRun.FramesUntil(() => FlowTests.Widget(BoxMain, "LJUILabelGoldFreeTrue2").activeSelf), "not free");
					Assert.False(FlowTests.Widget(BoxMain, "LJUILabelGoldSpendValue2").activeSelf);
				}
				finally
				{
					LJTime.SetServerTime(System.DateTime.Now);
					LJGame.Instance.ReLogin();
				}
			}
		}

		/// <summary>
		/// The assist panel's sign button opens the month's days; the first signs in, gains its
		/// diamonds (Sign row 1 of the month) and shows them on the gain screen; signed days show
		/// their tips instead.
		/// </summary>
		[Fact]
		public void SigningInGivesTheDaysAwardAndShowsTheGain()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "signer", "Signer");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Assist)), "no assist panel");
					Open(Assist, "LJUIButtonSign", Sign);
					Assert.True(NetRun.FramesUntil(() => LJUIDataSign.Instance.signList.Count > 27 && LJUIDataSign.Instance.signList[0].canSign), "no days");

					UICamera.Notify(RowChild(Sign, "Item0", "LJUIButtonSelectSign"), "OnClick", null);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(SignGain)), "no gain screen");
					Assert.True(Shows(SignGain, "LJUILabelAwardNumber", "Diamondsx5"));
					LJDtPlayerMe me = Me();
					Assert.Equal(1, me.SigninTimes);
					Assert.Equal(205, me.Diamond);

					FlowTests.Click(SignGain, "LJUIImageButtonCurrent");
					UICamera.Notify(RowChild(Sign, "Item0", "LJUIButtonSelectSign"), "OnClick", null);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown((byte)LJUIDefine.PanelId.SignTips)), "no tips");
					Assert.Equal(1, Me().SigninTimes);
				}
				finally
				{
					LJGame.Instance.ReLogin();
				}
			}
		}

		/// <summary>
		/// The assist panel's activity button opens the activities; the team activity's first tier
		/// (team level 1: 200 gold, a lottery chest and its key) is taken and shown on the award
		/// screen; the lottery, from the assist panel's mall-box button, then opens the chest.
		/// </summary>
		[Fact]
		public void AnActivitysRewardIsTakenAndItsChestOpensInTheLottery()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "active", "Active");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Assist)), "no assist panel");
					Open(Assist, "LJUIButtonActivity", ActivityMain);
					Assert.Equal("Team rewards", RowText(ActivityMain, "LJUIButtonTask0", "LJUILabelActivityTitle"));

					UICamera.Notify(RowChild(ActivityMain, "LJUIImageAward0", "LJUIButtonGet"), "OnClick", null);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(ActivityAwards)), "no award screen");
					Assert.True(Shows(ActivityAwards, "LJUILabelAwardNum1", "Gold x200"));
					Assert.Equal(1200, Me().Gold);
					Assert.Equal(1, BagCount(21002));

					// the assist panel's mall-box button opens the lottery, which opens the chest with
					// the key
					Open(Assist, "LJUIButtonOpen", LotteryMain);
					Assert.True(Shows(LotteryMain, "LJULabelCount", "1"), "no lottery");
					Open(LotteryMain, "LJUIButtonOpen", LotteryOpen);
					Assert.True(Shows(LotteryOpen, "LJUILabelSellSum", "1"));
					FlowTests.Click(LotteryOpen, "LJUIButtonSell");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(LotteryAward), 20), "no lottery award");
					LJGoodsInfo prize = Assert.Single(LJUIDataLottery.Instance.MallBoxRewardItems);
					Assert.True(Shows(LotteryAward, "LJUILabelAwardName", prize.ConfigId == 21001 ? LJUIUtils.Instance.GetString("ItemMallKey") : "Hero crystal"));
					Assert.Equal(0, BagCount(21002));
					Assert.Equal(prize.ConfigId == 21001 ? prize.Num : 0, BagCount(21001));
					Assert.Equal(prize.ConfigId == 22001 ? prize.Num : 0, BagCount(22001));
				}
				finally
				{
					LJGame.Instance.ReLogin();
				}
			}
		}

		/// <summary>
		/// A gift code typed into the gift screen (shown as the game settings' gift button shows it)
		/// gives its rewards (GiftCode WELCOME: 300 gold, two lottery keys), once; an empty code is
		/// refused by the client.
		/// </summary>
		[Fact]
		public void AGiftCodeGivesItsRewardsOnce()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "gifted", "Gifted");
					LJUIUtils.Instance.ShowPanel(Active, false, true, false);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Active) && LJUIDataSetting.Instance.OnEnableGiftPanel != null), "no gift screen");
					FlowTests.Click(Active, "LJUIButtonOk");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown((byte)LJUIDefine.PanelId.Err) &&
						FlowTests.Widget((byte)LJUIDefine.PanelId.Err, "LJUITips1").GetComponentInChildren<UILabel>().text == "Enter a gift code"), "no error");

					FlowTests.Type(Active, "LJUIInputSignNumber", "WELCOME");
					FlowTests.Click(Active, "LJUIButtonOk");
					Assert.True(NetRun.FramesUntil(() => !FlowTests.Shown(Active)), "the gift screen stays");
					Assert.Equal(1300, Me().Gold);
					Assert.Equal(2, BagCount(21001));
				}
				finally
				{
					LJGame.Instance.ReLogin();
				}
			}
		}

		/// <summary>
		/// The server refuses, changing nothing: an unfinished task's award, an award taken twice, a
		/// second sign-in the same day, an activity tier not reached, a gold box without diamonds,
		/// an unknown gift code and a lottery chest the player lacks.
		/// </summary>
		[Fact]
		public void TheServerRefusesWhatTheRulesForbidAndChangesNothing()
		{
			using (GameServerProcess server = new GameServerProcess())
			using (RawClient client = new RawClient(server.Port, "rules", "Rules"))
			{
				client.Send(LJProtocolCode.LJGetMasterTaskAwardCmd, new LJGetMasterTaskAwardProtocol { TaskId = 2 });
				client.Receive<object>(LJProtocolCode.LJProcessErrorCmd);
				client.Send(LJProtocolCode.LJGetMasterTaskAwardCmd, new LJGetMasterTaskAwardProtocol { TaskId = 1 });
				client.Receive<LJGetMasterTaskAwardResultProtocol>(LJProtocolCode.LJGetMasterTaskAwardResultCmd);
				client.Send(LJProtocolCode.LJGetMasterTaskAwardCmd, new LJGetMasterTaskAwardProtocol { TaskId = 1 });
				client.Receive<object>(LJProtocolCode.LJProcessErrorCmd);

				client.Send(LJProtocolCode.LJCharSigninCmd, new LJCharSigninProtocol { SignTimes = 1 });
				client.Receive<LJCharSigninResultProtocol>(LJProtocolCode.LJCharSigninResultCmd);
				client.Send(LJProtocolCode.LJCharSigninCmd, new LJCharSigninProtocol { SignTimes = 2 });
				client.Receive<object>(LJProtocolCode.LJProcessErrorCmd);

				client.Send(LJProtocolCode.LJOperatingActivityReceiveCmd, new LJOperatingActivityReceiveProtocol { Id = 22001, Index = 2 });
				client.Receive<object>(LJProtocolCode.LJProcessErrorCmd);
				client.Send(LJProtocolCode.LJCharBoxDrawCmd, new LJCharBoxDrawProtocol { BoxType = LJBoxTypeEnum.BoxGold, Times = 10 });
				client.Receive<object>(LJProtocolCode.LJProcessErrorCmd);

				client.Send(LJProtocolCode.LJCharDrawGiftCmd, new LJCharDrawGiftProtocol { GiftCode = "NOSUCHCODE" });
				client.Receive<object>(LJProtocolCode.LJProcessErrorCmd);
				client.Send(LJProtocolCode.LJWarehouseUseItemCmd, new LJWarehouseUseItemProtocol { ItemId = 21002, Num = 1 });
				client.Receive<object>(LJProtocolCode.LJProcessErrorCmd);

				client.Send(LJProtocolCode.LJCharInfoCmd, new LJEmptyProtocol());
				LJCharInfoResultProtocol me = client.Receive<LJCharInfoResultProtocol>(LJProtocolCode.LJCharInfoResultCmd);
				// only the task award (100 gold) and the day's sign-in (5 diamonds) were given
				Assert.Equal(1100, me.Gold);
				Assert.Equal(205, me.Diamond);
				Assert.Equal(1, me.SigninTimes);
			}
		}

		/// <summary>
		/// A PVE battle fought counts on the tasks of that event: the server sends the progress at
		/// once, and the daily battle task is then done.
		/// </summary>
		[Fact]
		public void APveBattleFoughtCountsOnItsTasks()
		{
			using (GameServerProcess server = new GameServerProcess())
			using (RawClient client = new RawClient(server.Port, "fighter2", "Fighter"))
			{
				client.Send(LJProtocolCode.LJPVEFighteEndCmd, new LJPVEFighteEndProtocol { MapId = 9, MissionId = 901, WarRank = LJWarRankEnum.Three });
				LJCharChangeResultProtocol change = client.Receive<LJCharChangeResultProtocol>(LJProtocolCode.LJCharChangeResultCmd);
				Assert.True(change.DailyTaskChanges["2"].IsComplete);
				Assert.Equal(1, change.MasterTaskChanges["2"].CurrentValue);

				client.Send(LJProtocolCode.LJGetDailyTasksCmd, new LJEmptyProtocol());
				LJTaskInfo battle = client.Receive<LJGetDailyTaskInfosResultProtocol>(LJProtocolCode.LJGetDailyTasksResultCmd).TaskInfos.Find(t => t.TaskId == 2);
				Assert.Equal(1, battle.CurrentValue);
				Assert.True(battle.IsComplete);
				Assert.False(battle.IsAward);
			}
		}
	}
}
