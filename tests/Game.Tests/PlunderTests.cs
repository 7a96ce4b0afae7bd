using System;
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
	/// Exclusive equipment and plunder against the server stand-in, entered as a player does: the
	/// hero screen's exclusive button opens the exclusive equipment screen of the hero, whose
	/// buttons compose, engrave, improve and open the peace shield, and whose shard's plunder
	/// button shows the plunder targets of the shard. The rules tests send the data operations
	/// that those buttons send. A new character holds 6 flame shards (26101), 2 flame stones
	/// (26102; 3 shards and 100 gold each), 2 plunder flags (26001) and 2 peace shields (26002), 2
	/// of 2 stamina, and its hero 1001 the first stage of the flame blade (26201: two stars of a
	/// stone and 100 gold each, then 2 stones and 200 gold improve it to 26202).
	/// </summary>
	public class PlunderTests
	{
		private const byte Main = (byte)LJUIDefine.PanelId.Main;
		private const byte HeroList = (byte)LJUIDefine.PanelId.HeroList;
		private const byte Hero = (byte)LJUIDefine.PanelId.Hero;
		private const byte Exclusive = (byte)LJUIDefine.PanelId.ExclusiveEquip;
		private const byte Targets = (byte)LJUIDefine.PanelId.PlunderFightSelectHero;
		private const byte Select = (byte)LJUIDefine.PanelId.FightSelect;
		private const byte Fight = (byte)LJUIDefine.PanelId.PlunderArenaFight;
		private const byte Succeed = (byte)LJUIDefine.PanelId.PlunderSucceed;
		private const byte Fail = (byte)LJUIDefine.PanelId.PlunderFail;
		private const byte Records = (byte)LJUIDefine.PanelId.SnatchTakeNotes;
		private const byte Dialog = (byte)LJUIDefine.PanelId.Dialog;
		private const int Shard = 26101;
		private const int Stone = 26102;
		private const int Flag = 26001;

		// the server's port, for more accounts beside the game
		private static int port;

		/// <summary>
		/// A new player in the city, and a second account beside it.
		/// </summary>
		private static void WithVictim(Action<RawClient> job)
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					port = server.Port;
					FlowTests.NewAccountToCity(server.Port, "robber", "Robber");
					using (RawClient victim = new RawClient(server.Port, "victim", "Victim"))
					{
						job(victim);
					}
				}
				finally
				{
					LJGame.Instance.ReLogin();
					LJUIDataFight.Instance.Reset();
					LJUIDataExclusiveEquip.handler = null;
					LJUIDataHeroList.Instance.Dispose();
					LJUIDataHero.Instance.Dispose();
				}
			}
		}

		private static LJDtPlayerMe Me()
		{
			return NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayer.QPHero());
		}

		private static int Material(int id)
		{
			LJMaterialDetail detail;
			return Me().MaterialDetails.TryGetValue(id.ToString(), out detail) ? detail.Number : 0;
		}

		private static void Change(LJDtOperationParam op)
		{
			LJGame.Instance.SendMessage(LJGame.Instance, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, new LJDtOperationParam[] { op }));
		}

		private static string Text(byte panel, string name)
		{
			return FlowTests.Widget(panel, name).GetComponent<UILabel>().text;
		}

		private static GameObject RowWidget(byte panel, string row, string name)
		{
			return FlowTests.Widget(panel, row).transform.Find(name).gameObject;
		}

		private static string RowText(byte panel, string row, string name)
		{
			return RowWidget(panel, row, name).GetComponent<UILabel>().text;
		}

		/// <summary>
		/// The exclusive equipment screen of hero 1001, from the main screen's hero button, the
		/// hero's row and the hero screen's exclusive button.
		/// </summary>
		private static void OpenExclusive()
		{
			FlowTests.Click(Main, "LJUIButtonHero");
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(HeroList) && LJUIDataHeroList.Instance.GetUIItemByHeroId != null), "no hero list");
			FlowTests.Click(HeroList, "LJUIButtonHeroList10");
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Hero) && Text(Hero, "LJUILabelHeroLevelInfo") == "1"), "no hero screen");
			FlowTests.Click(Hero, "LJUIButtonEquip");
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Exclusive) && GameObject.Find("LJUICombiningMaterial0") != null), "no exclusive screen");
		}

		/// <summary>
		/// The plunder targets of the flame shard, from the exclusive screen's shard row.
		/// </summary>
		private static void ShowTargets()
		{
			OpenExclusive();
			UICamera.Notify(RowWidget(Exclusive, "LJUICombiningMaterial0", "LJUIButtonPlunder"), "OnClick", null);
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Targets) && GameObject.Find("LJUISelectEnemy0") != null), "no targets");
		}

		private static void ClickTheFirstTarget()
		{
			UICamera.Notify(RowWidget(Targets, "LJUISelectEnemy0", "LJUIButtonRankReset"), "OnClick", null);
		}

		/// <summary>
		/// The lineup that the first target's plunder button opens, with the first hero seated
		/// (on the first plunder), and its start.
		/// </summary>
		private static void StartTheLineup(bool seatHero)
		{
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Select) && GameObject.Find("LJUIButtonSelectHero0") != null), "no lineup");
			if (seatHero)
			{
				FlowTests.Click(Select, "LJUIButtonSelectHero0");
			}
			FlowTests.Click(Select, "LJUIButtonStart");
		}

		/// <summary>
		/// An auto plunder of the first target (the list's hand movement toggle on), settled by the
		/// server with no battle: its win screen shows the shard, and its continue button and the
		/// lineup's close lead back to the target list.
		/// </summary>
		private static void AutoPlunder(bool seatHero, int shardsAfter)
		{
			ClickTheFirstTarget();
			StartTheLineup(seatHero);
			Assert.True(NetRun.FramesUntil(() => Material(Shard) == shardsAfter), "no shard plundered");
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Succeed) && Text(Succeed, "LJUILabelEngraveEquip1") == "1"), "no win screen");
			FlowTests.Click(Succeed, "LJUIButtonContinue");
			FlowTests.Click(Select, "LJUIButtonClose");
		}

		private static void ShowDialogAndAnswerOk(string message)
		{
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Dialog) && Text(Dialog, "LJUILabelInfo") == LJUIUtils.Instance.GetString(message)), "no dialog " + message);
			FlowTests.Click(Dialog, "LJUIButtonOk");
		}

		/// <summary>
		/// The exclusive screen lists the blade's next star's stone (2 held of 1), its next stage's
		/// stones (2 of 2) and the stone's shards (6 of 3). Its buttons compose a stone, engrave
		/// the stage's two stars, improve the blade to its next stage and open a peace shield,
		/// which the shard's target list shows.
		/// </summary>
		[Fact]
		public void TheExclusiveScreenComposesEngravesImprovesAndShields()
		{
			WithVictim(victim =>
			{
				OpenExclusive();
				Assert.Equal(LJUIUtils.Instance.GetString("EquipFlameBlade"), Text(Exclusive, "LJUILabelEquipName"));
				Assert.Equal("2/1", RowText(Exclusive, "LJUIEngraveMaterial0", "LJUILabelMaterialCount"));
				Assert.Equal("2/2", RowText(Exclusive, "LJUIUpgradeMaterial0", "LJUILabelMaterialCount"));
				Assert.Equal("6/3", RowText(Exclusive, "LJUICombiningMaterial0", "LJUILabelMaterialCount"));

				UICamera.Notify(RowWidget(Exclusive, "LJUICombiningMaterial0", "LJUIButtonCompose"), "OnClick", null);
				Assert.True(NetRun.FramesUntil(() => RowText(Exclusive, "LJUICombiningMaterial0", "LJUILabelMaterialCount") == "3/3"), "no stone composed");
				Assert.Equal("3/1", RowText(Exclusive, "LJUIEngraveMaterial0", "LJUILabelMaterialCount"));

				FlowTests.Click(Exclusive, "LJUIButtonEngrave");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Widget(Exclusive, "LJUIImageStar1").activeSelf), "no star");
				FlowTests.Click(Exclusive, "LJUIButtonEngrave");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Widget(Exclusive, "LJUIImageStar2").activeSelf), "no second star");
				Assert.Null(GameObject.Find("LJUIEngraveMaterial0"));
				Assert.Equal("1/2", RowText(Exclusive, "LJUIUpgradeMaterial0", "LJUILabelMaterialCount"));

				UICamera.Notify(RowWidget(Exclusive, "LJUICombiningMaterial0", "LJUIButtonCompose"), "OnClick", null);
				Assert.True(NetRun.FramesUntil(() => RowText(Exclusive, "LJUIUpgradeMaterial0", "LJUILabelMaterialCount") == "2/2"), "no second stone");
				FlowTests.Click(Exclusive, "LJUIButtonUpgrade");
				Assert.True(NetRun.FramesUntil(() => Text(Exclusive, "LJUILabelEquipName") == LJUIUtils.Instance.GetString("EquipFlameBlade2")), "not improved");
				Assert.False(FlowTests.Widget(Exclusive, "LJUIImageStar1").activeSelf);
				Assert.Equal("0/2", RowText(Exclusive, "LJUIEngraveMaterial0", "LJUILabelMaterialCount"));
				Assert.Equal(400, Me().Gold);

				FlowTests.Click(Exclusive, "LJUIButtonDefend");
				Assert.True(NetRun.FramesUntil(() => Me().DefendEndTime > DateTime.Now.AddHours(7)), "not protected");
				UICamera.Notify(RowWidget(Exclusive, "LJUICombiningMaterial0", "LJUIButtonPlunder"), "OnClick", null);
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Targets) && FlowTests.Widget(Targets, "LJUILabelDefenseCountdown").activeSelf), "no shield on the target list");
			});
		}

		/// <summary>
		/// The login brings the materials; three shards and 100 gold compose a stone. Three
		/// shards left compose one more, then too few are left: the server refuses and nothing
		/// changes.
		/// </summary>
		[Fact]
		public void ShardsAreComposedIntoAStoneWhileThreeAreHeld()
		{
			WithVictim(victim =>
			{
				Assert.Equal(6, Material(Shard));
				Change(new LJDtPlayerMe.OPExclusiveCompose() { MaterialId = Stone });
				Assert.True(NetRun.FramesUntil(() => Material(Stone) == 3), "no stone");
				Assert.Equal(3, Material(Shard));
				Assert.Equal(900, Me().Gold);

				Change(new LJDtPlayerMe.OPExclusiveCompose() { MaterialId = Stone });
				Assert.True(NetRun.FramesUntil(() => Material(Stone) == 4), "no second stone");
				Change(new LJDtPlayerMe.OPExclusiveCompose() { MaterialId = Stone });
				NetRun.FramesUntil(() => false, 1);
				Assert.Equal(4, Material(Stone));
				Assert.Equal(0, Material(Shard));
				Assert.Equal(800, Me().Gold);
			});
		}

		/// <summary>
		/// Hero 1001's blade takes its stage's two stars, a stone and 100 gold each; improving it
		/// wants 2 stones of the none left, and is refused; with two stones composed it moves to
		/// the next stage with no stars.
		/// </summary>
		[Fact]
		public void AnExclusiveBladeTakesItsStarsAndIsImprovedWithTheStonesHeld()
		{
			WithVictim(victim =>
			{
				Assert.Equal(26201, Me().GetHero(1001).ExclusiveEquipID);
				Change(new LJDtPlayerMe.OPExclusiveUpStar() { HeroID = 1001 });
				Assert.True(NetRun.FramesUntil(() => Me().GetHero(1001).EngraveLevel == 1), "no star");
				Change(new LJDtPlayerMe.OPExclusiveUpStar() { HeroID = 1001 });
				Assert.True(NetRun.FramesUntil(() => Me().GetHero(1001).EngraveLevel == 2), "no second star");
				Assert.Equal(0, Material(Stone));
				Assert.Equal(800, Me().Gold);

				Change(new LJDtPlayerMe.OPExclusiveImprove() { HeroID = 1001 });
				NetRun.FramesUntil(() => false, 1);
				Assert.Equal(26201, Me().GetHero(1001).ExclusiveEquipID);

				Change(new LJDtPlayerMe.OPExclusiveCompose() { MaterialId = Stone });
				Change(new LJDtPlayerMe.OPExclusiveCompose() { MaterialId = Stone });
				Assert.True(NetRun.FramesUntil(() => Material(Stone) == 2), "no stones");
				Change(new LJDtPlayerMe.OPExclusiveImprove() { HeroID = 1001 });
				Assert.True(NetRun.FramesUntil(() => Me().GetHero(1001).ExclusiveEquipID == 26202), "not improved");
				Assert.Equal(0, Me().GetHero(1001).EngraveLevel);
				Assert.Equal(0, Material(Stone));
				Assert.Equal(400, Me().Gold);
			});
		}

		/// <summary>
		/// The victim, who holds shards, is the target; the plunder costs the 2 stamina and runs
		/// the battle, whose fight screen shows the two players and the robber's hero losing
		/// health, to its result screen: a win takes a shard from the victim, who is told, a
		/// loss takes nothing. Its replay button runs the battle again through the city, to the
		/// same result, whose continue button leads back to the city.
		/// </summary>
		[Fact]
		public void AShardIsPlunderedFromAnotherPlayerThroughTheBattle()
		{
			WithVictim(victim =>
			{
				ShowTargets();
				Assert.Equal("Victim", RowText(Targets, "LJUISelectEnemy0", "LJUILabelEnemyName"));
				Assert.Equal("2/2", Text(Targets, "LJUILabelEnergyPrice"));
				ClickTheFirstTarget();
				StartTheLineup(true);
				Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSPlunderBattle, 20), "no battle");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Fight) && Text(Fight, "LJUILabelLeft") == "Robber", 20), "no fight screen");
				Assert.Equal("Victim", Text(Fight, "LJUILabelRight"));
				Assert.True(FlowTests.Widget(Fight, "LJUIButtonSelectHero1").activeSelf && !FlowTests.Widget(Fight, "LJUIButtonSelectHero2").activeSelf);
				Assert.Equal(1001, LJUIDataFight.Instance.RightPartHeros[0].HeroId);
				Assert.True(NetRun.FramesUntil(() => FlowTests.Widget(Fight, "LJUIProgressHeroHp1").GetComponent<UISlider>().value < 1, 60), "no health lost");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Succeed) || FlowTests.Shown(Fail), 120), "no result");
				bool won = FlowTests.Shown(Succeed);
				Assert.Equal(0, Me().StaminaPoint);
				if (won)
				{
					Assert.True(NetRun.FramesUntil(() => Text(Succeed, "LJUILabelEngraveEquip1") == "1"), "no shard on the win screen");
					Assert.Equal(5, victim.Receive<LJCharChangeResultProtocol>(LJProtocolCode.LJCharChangeResultCmd).MaterialDetail[Shard.ToString()].Number);
				}
				Assert.Equal(won ? 7 : 6, Material(Shard));

				FlowTests.Click(won ? Succeed : Fail, "LJUIButtonVideo");
				Assert.True(NetRun.FramesUntil(() => LJUIHelperFight.Instance.FightType == LJFightType.PlunderReplayFight && GameRun.State is LJMSPlunderBattle, 30), "no replay");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(won ? Succeed : Fail), 120), "no replay result");
				FlowTests.Click(won ? Succeed : Fail, "LJUIButtonContinue");
				Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSCity, 30), "not back in the city");
				Assert.Equal(won ? 7 : 6, Material(Shard));
			});
		}

		/// <summary>
		/// An auto plunder takes a shard at once (the lineup's fight value is the victim's) and the
		/// 2 stamina; with too little stamina the target's button offers a plunder flag, which gives
		/// 2. With neither stamina nor flags it sends the player to the shop instead.
		/// </summary>
		[Fact]
		public void AnAutoPlunderTakesAShardAndAFlagGivesTheStaminaForTheNext()
		{
			WithVictim(victim =>
			{
				ShowTargets();
				FlowTests.Click(Targets, "LJUIToggleHandMovement");
				AutoPlunder(true, 7);
				Assert.Equal(5, victim.Receive<LJCharChangeResultProtocol>(LJProtocolCode.LJCharChangeResultCmd).MaterialDetail[Shard.ToString()].Number);
				Assert.True(NetRun.FramesUntil(() => Text(Targets, "LJUILabelEnergyPrice") == "0/2"), "stamina left");

				ClickTheFirstTarget();
				ShowDialogAndAnswerOk("UsePlunderFlag");
				Assert.True(NetRun.FramesUntil(() => Text(Targets, "LJUILabelEnergyPrice") == "2/2" && Text(Targets, "LJUILabelMoneyQuantity") == "1"), "no flag used");
				Assert.Equal(1, Me().GetBagItem(Flag).Number);

				AutoPlunder(false, 8);
				ClickTheFirstTarget();
				ShowDialogAndAnswerOk("UsePlunderFlag");
				Assert.True(NetRun.FramesUntil(() => Text(Targets, "LJUILabelEnergyPrice") == "2/2"), "no second flag used");
				AutoPlunder(false, 9);
				ClickTheFirstTarget();
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Dialog) && Text(Dialog, "LJUILabelInfo") == LJUIUtils.Instance.GetString("GoShoppingBuyFlag")), "no shop dialog");
				Assert.Null(Me().GetBagItem(Flag));
				Assert.Equal(0, Me().StaminaPoint);
			});
		}

		/// <summary>
		/// The list's reset button asks for the targets again: a player who came since is one,
		/// the victim, protected by a peace shield since, is none.
		/// </summary>
		[Fact]
		public void TheTargetsAreRefreshedWithoutTheProtectedPlayers()
		{
			WithVictim(victim =>
			{
				ShowTargets();
				victim.Send(LJProtocolCode.LJExclusiveOpenDefendCmd, new LJExclusiveOpenDefendProtocol());
				Assert.True(victim.Receive<LJExclusiveOpenDefendResultProtocol>(LJProtocolCode.LJExclusiveOpenDefendResultCmd).DefendEndTime > DateTime.Now.AddHours(7));
				using (RawClient second = new RawClient(port, "second", "Second"))
				{
					FlowTests.Click(Targets, "LJUIButtonReset");
					Assert.True(NetRun.FramesUntil(() => RowText(Targets, "LJUISelectEnemy0", "LJUILabelEnemyName") == "Second"), "not refreshed");
					Assert.Null(GameObject.Find("LJUISelectEnemy1"));
				}
			});
		}

		/// <summary>
		/// A peace shield protects the player for its 8 hours, which the target list shows; a
		/// plunder of another player asks first, and ends the protection.
		/// </summary>
		[Fact]
		public void APeaceShieldProtectsUntilThePlayerPlunders()
		{
			WithVictim(victim =>
			{
				Change(new LJDtPlayerMe.OPExclusiveOpenDefend());
				Assert.True(NetRun.FramesUntil(() => Me().DefendEndTime > DateTime.Now.AddHours(7)), "not protected");
				Assert.Equal(1, Me().GetBagItem(26002).Number);
				ShowTargets();
				Assert.True(FlowTests.Widget(Targets, "LJUILabelDefenseCountdown").activeSelf);

				FlowTests.Click(Targets, "LJUIToggleHandMovement");
				ClickTheFirstTarget();
				ShowDialogAndAnswerOk("ForceCancelProtect");
				StartTheLineup(true);
				Assert.True(NetRun.FramesUntil(() => Material(Shard) == 7), "no shard plundered");
				Assert.True(Me().DefendEndTime < DateTime.Now, "still protected");
			});
		}

		/// <summary>
		/// A won plunder is recorded for both players: the records screen lists it, the robber's
		/// own in green, and its replay runs the plunder battle again and leads back to the city.
		/// </summary>
		[Fact]
		public void AWonPlunderIsRecordedForBothAndReplayed()
		{
			WithVictim(victim =>
			{
				ShowTargets();
				FlowTests.Click(Targets, "LJUIToggleHandMovement");
				AutoPlunder(true, 7);
				victim.Send(LJProtocolCode.LJExclusiveGetRobRecodeCmd, new LJExclusiveGetRobRecodeProtocol());
				LJRobRecodeInfo record = victim.Receive<LJExclusiveGetRobRecodeResultProtocol>(LJProtocolCode.LJExclusiveGetRobRecodeResultCmd).RobRecodes[0];
				Assert.Equal("Robber", record.RobberName);
				Assert.Equal(Shard, record.MaterialChipId);

				FlowTests.Click(Exclusive, "LJUIButtonRecord");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Records) && GameObject.Find("LJUISnatchPickMan0") != null), "no records");
				Assert.Equal("Robber", RowText(Records, "LJUISnatchPickMan0", "LJUILabelDrivingRobName"));
				Assert.Equal("Victim", RowText(Records, "LJUISnatchPickMan0", "LJUILabelQuiltRobName"));
				Assert.True(RowWidget(Records, "LJUISnatchPickMan0", "LJUIButtonPlaybackGreen").activeSelf);
				UICamera.Notify(RowWidget(Records, "LJUISnatchPickMan0", "LJUIButtonPlaybackGreen"), "OnClick", null);
				Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSPlunderBattle, 20), "no replay");
				Assert.True(NetRun.FramesUntil(() => GameRun.State is LJMSCity, 120), "not back in the city");
			});
		}
	}
}
