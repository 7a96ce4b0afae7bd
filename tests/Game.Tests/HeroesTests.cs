using System;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The heroes from the main screen's hero and book buttons against the server stand-in: the
	/// list, a hero, its star, star pieces, quality and skills, a summon from fragments, the book.
	/// A new character has hero 1001 (White, one star) with 30 of its fragments (1101), 10
	/// fragments of hero 20001, 1000 gold, 100 diamonds and 10 skill points.
	/// </summary>
	public class HeroesTests
	{
		private const byte MainPanel = 8, DialogPanel = 17, TipsPanel = 54, HeroGainPanel = 55, BookHeroMainPanel = 70,
			SkillTipsPanel = 74, HeroPanel = 13, HeroListPanel = 105, GainNewHeroPanel = 109, BookHeroMainExPanel = 144,
			BookHeroGroupPanel = 71, UpgradeStarPanel = 31;

		private static void Run(string account, Action job)
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, account, account);
					job();
				}
				finally
				{
					// the account's state in the game's singletons goes, as at a log-out, and the
					// hero screens' data with it
					LJGame.Instance.ReLogin();
					LJUIDataHeroList.Instance.Dispose();
					LJUIDataHero.Instance.Dispose();
					LJUIDataUpgrade.Instance.Dispose();
					LJUIDataHeroGain.Instance.Dispose();
					LJUIDataGainNewHero.Instance.Dispose();
				}
			}
		}

		/// <summary>
		/// The main screen's hero button opens the list; the owned hero's row opens its screen.
		/// </summary>
		private static void OpenHero()
		{
			OpenList();
			FlowTests.Click(HeroListPanel, "LJUIButtonHeroList10");
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(HeroPanel) && Label(HeroPanel, "LJUILabelHeroLevelInfo") == "1"), "no hero screen");
		}

		private static void OpenList()
		{
			FlowTests.Click(MainPanel, "LJUIButtonHero");
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(HeroListPanel) && LJUIDataHeroList.Instance.GetUIItemByHeroId != null), "no hero list");
		}

		private static LJDtPlayerMe Me()
		{
			LJDtPlayerMe me = NetRun.Query<LJDtPlayerMe>(LJDataGlobal.IdDtPlayerMe, new LJDtPlayer.QPBase());
			return me;
		}

		private static LJDtHero Hero(int id)
		{
			return Me().Heros.Find(h => h.Id == id);
		}

		private static int Items(int itemId)
		{
			LJDtBagItem item = Me().BagItems.Find(i => i.ItemId == itemId);
			return item == null ? 0 : item.Number;
		}

		private static string Label(byte panel, string name)
		{
			return FlowTests.Widget(panel, name).GetComponent<UILabel>().text;
		}

		/// <summary>
		/// A label of a row of the hero list.
		/// </summary>
		private static string Row(string row, string label)
		{
			return FlowTests.Widget(HeroListPanel, row).transform.Find(label).GetComponent<UILabel>().text;
		}

		/// <summary>
		/// Confirms the dialog that a button opened.
		/// </summary>
		private static void Confirm(string text)
		{
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(DialogPanel)), "no dialog");
			NetRun.FramesUntil(() => Label(DialogPanel, "LJUILabelInfo") == text);
			Assert.Equal(text, Label(DialogPanel, "LJUILabelInfo"));
			FlowTests.Click(DialogPanel, "LJUIButtonOk");
		}

		/// <summary>
		/// The message that a mistake shows, as its first tip.
		/// </summary>
		private static void AssertTip(string key)
		{
			string text = LJUIUtils.Instance.GetString(key);
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(TipsPanel)), "no tips for " + text);
			NetRun.FramesUntil(() => FlowTests.Widget(TipsPanel, "LJUITips1").GetComponentInChildren<UILabel>().text == text);
			Assert.Equal(text, FlowTests.Widget(TipsPanel, "LJUITips1").GetComponentInChildren<UILabel>().text);
		}

		[Fact]
		public void TheListShowsTheHeroesAndAnOwnedOneOpensItsScreen()
		{
			Run("herolist", () =>
			{
				OpenList();
				// the owned hero, then hero 20001 whose fragments make a summon
				Assert.Equal("LV.1", Row("LJUIButtonHeroList10", "LJUILabelHeroLevel"));
				Assert.Equal(LJUIUtils.Instance.GetString("HeroCanCall"), Row("LJUIButtonHeroList00", "LJUIProgressHeroNoGain0"));

				FlowTests.Click(HeroListPanel, "LJUIButtonHeroList10");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(HeroPanel)), "no hero screen");
				Assert.Equal(1001, LJUIDataHero.Instance.heroInfo.Id);
				Assert.True(NetRun.FramesUntil(() => Label(HeroPanel, "LJUILabelHeroLevelInfo") == "1"));
				Assert.Equal("30/20", Label(HeroPanel, "LJUIProgressHeroStone"));

				// where its fragments come from
				FlowTests.Click(HeroPanel, "LJUIButtonAddStone");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(HeroGainPanel)), "no fragment sources");
				Assert.Equal(1101, LJUIDataHeroGain.Instance.flagId);
			});
		}

		/// <summary>
		/// Hero 1002, without fragments, in the list: its row opens where they come from, mission 901,
		/// which is not passed yet.
		/// </summary>
		[Fact]
		public void AHeroWithoutFragmentsShowsWhereTheyComeFrom()
		{
			Run("herogain", () =>
			{
				OpenList();
				Assert.Equal("0/10", Row("LJUIButtonHeroList20", "LJUIProgressHeroNoGain3"));
				FlowTests.Click(HeroListPanel, "LJUIButtonHeroList20");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(HeroGainPanel) && Label(HeroGainPanel, "LJUILabelEquipName") == "Ranger fragment"), "no fragment sources");
				Transform row = FlowTests.Widget(HeroGainPanel, "VerScrollPanel").transform.Find("Item0");
				Assert.Equal("Chapter 1", row.Find("LJUILabelChapter").GetComponent<UILabel>().text);
				// the mission is not passed yet: a message, no map
				UICamera.Notify(row.Find("LJUIButtonMap").gameObject, "OnClick", null);
				AssertTip("E_C35");
			});
		}

		/// <summary>
		/// A star for 20 fragments and 500 gold (NumberSetting row 2); the third star's 50
		/// fragments are too many: its message shows and nothing changes.
		/// </summary>
		[Fact]
		public void AStarCostsFragmentsAndGoldAndTooFewFragmentsAreRefused()
		{
			Run("herostar", () =>
			{
				OpenHero();
				FlowTests.Click(HeroPanel, "LJUIButtonAddStarOpen");
				Confirm(LJUIUtils.Instance.GetString("spendMoneyToUpgreadStar", "500"));
				Assert.True(NetRun.FramesUntil(() => Hero(1001).Star == StarEnum.Two), "no second star");
				Assert.Equal(500, Me().Gold);
				Assert.Equal(10, Items(1101));
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(UpgradeStarPanel), 20), "no star screen");

				FlowTests.Click(HeroPanel, "LJUIButtonAddStar");
				AssertTip("E_C248");
				Assert.Equal(StarEnum.Two, Hero(1001).Star);
				Assert.Equal(500, Me().Gold);
			});
		}

		/// <summary>
		/// A star piece for the 5 fragments of the hero's star row.
		/// </summary>
		[Fact]
		public void AStarPieceCostsFragments()
		{
			Run("heropiece", () =>
			{
				OpenHero();
				FlowTests.Click(HeroPanel, "LJUIButtonHeroOpen");
				Assert.True(NetRun.FramesUntil(() => Hero(1001).StarPiece == 1), "no star piece");
				Assert.Equal(25, Items(1101));
				Assert.True(NetRun.FramesUntil(() => Label(HeroPanel, "LJUILabelHeroCount") == "2"));
			});
		}

		/// <summary>
		/// The quality needs all six pieces of equipment worn: without, its message shows.
		/// </summary>
		[Fact]
		public void AQualityWithoutItsEquipmentIsRefused()
		{
			Run("heroquality", () =>
			{
				OpenHero();
				FlowTests.Click(HeroPanel, "LJUIButtonEvolve");
				AssertTip("E_C247");
				Assert.Equal(QualityEnum.White, Hero(1001).Quality);
			});
		}

		/// <summary>
		/// Skills level up from team level 5; skill points are bought for diamonds (20, the
		/// first NumberSetting tier), once a day at VIP 0, after which the dialog asks for VIP.
		/// </summary>
		[Fact]
		public void SkillPointsAreBoughtAndSkillsWaitForTheTeamLevel()
		{
			Run("heroskill", () =>
			{
				OpenHero();
				FlowTests.Click(HeroPanel, "LJUIButtonAdd1");
				AssertTip("E_C147");
				FlowTests.Click(HeroPanel, "LJUIButtonTouch1");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(SkillTipsPanel)), "no skill tips");

				FlowTests.Click(HeroPanel, "LJUIButtonBuySkill");
				Confirm(LJUIUtils.Instance.GetString("BuySkillPoint", "1", "20", "0"));
				Assert.True(NetRun.FramesUntil(() => Me().SkillPoint == 11), "no skill point bought");
				Assert.Equal(200 - 20, Me().Diamond);
				Assert.Equal(1, Me().BuySkillPointTimes);

				FlowTests.Click(HeroPanel, "LJUIButtonBuySkill");
				Assert.True(NetRun.FramesUntil(() => Label(DialogPanel, "LJUILabelInfo") == LJUIUtils.Instance.GetString("NeedVipUpToBuySkill")));
			});
		}

		/// <summary>
		/// The list's summonable hero is summoned for its 10 fragments and 100 gold (NumberSetting
		/// row 1); the new-hero screen shows it and the list then has it among the owned heroes.
		/// </summary>
		[Fact]
		public void AHeroIsSummonedFromItsFragments()
		{
			Run("herosummon", () =>
			{
				OpenList();
				FlowTests.Click(HeroListPanel, "LJUIButtonHeroList00");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(GainNewHeroPanel)), "no new hero screen");
				Assert.Equal(20001, LJUIDataGainNewHero.Instance.HeroId);
				Assert.NotNull(Hero(20001));
				Assert.Equal(0, Items(20001));
				Assert.Equal(900, Me().Gold);

				FlowTests.Click(GainNewHeroPanel, "LJUIButtonOk");
				Assert.True(NetRun.FramesUntil(() => !FlowTests.Shown(GainNewHeroPanel)), "the new hero screen stays");
				Assert.Equal(2, LJUIDataHeroList.Instance.cateSummonHeros.Count);
				Assert.Empty(LJUIDataHeroList.Instance.cateCanSummonHeros);
			});
		}

		/// <summary>
		/// The main screen's book button opens the hero book; its head button the book by
		/// heroes, and a hero there its group.
		/// </summary>
		[Fact]
		public void TheBookButtonOpensTheHeroBook()
		{
			Run("herobook", () =>
			{
				FlowTests.Click(MainPanel, "LJUIButton5");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(BookHeroMainPanel)), "no hero book");
				FlowTests.Click(BookHeroMainPanel, "LJUIButtonChangeHead");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(BookHeroMainExPanel)), "no book by heroes");
				FlowTests.Click(BookHeroMainExPanel, "LJUIButtonFightHero1");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(BookHeroGroupPanel)), "no hero group");
			});
		}
	}
}
