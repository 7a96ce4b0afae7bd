using System.Collections.Generic;
using System.Reflection;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Logic;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The bag and a hero's equipment from the city against the server stand-in. A new character
	/// starts with 5 experience potions (19001), 3 gold nuggets (19002), 2 iron ores (19201) and
	/// two pieces of equipment (19101, 19102) in its bag, and 1000 gold.
	/// </summary>
	public class EquipmentTests
	{
		private const byte Main = (byte)LJUIDefine.PanelId.Main;
		private const byte Bag = (byte)LJUIDefine.PanelId.Bag;
		private const byte ItemInfo = (byte)LJUIDefine.PanelId.ItemInfo;
		private const byte ItemDetail = (byte)LJUIDefine.PanelId.ItemDetail;
		private const byte Sell = (byte)LJUIDefine.PanelId.Sell;
		private const byte UseBagItem = (byte)LJUIDefine.PanelId.UseBagItem;
		private const byte ComEquip = (byte)LJUIDefine.PanelId.ComEquip;
		private const byte HeroList = (byte)LJUIDefine.PanelId.HeroList;
		private const byte HeroPanel = (byte)LJUIDefine.PanelId.Hero;
		private const byte Strength = (byte)LJUIDefine.PanelId.Strength;
		private const byte AttachMagic = (byte)LJUIDefine.PanelId.AttachMagic;
		private const byte Compose = (byte)LJUIDefine.PanelId.Compose;
		private const byte ComInfo = (byte)LJUIDefine.PanelId.ComInfo;
		private const byte ShopAutoSell = (byte)LJUIDefine.PanelId.ShopAutoSell;
		private const byte BookEquipMain = (byte)LJUIDefine.PanelId.BookEquipMain;
		private const byte BookEquipInfo = (byte)LJUIDefine.PanelId.BookEquipInfo;
		private const byte PropsSelect = (byte)LJUIDefine.PanelId.PropsSelect;
		private const byte PropsCombine = (byte)LJUIDefine.PanelId.PropsCombine;

		/// <summary>
		/// The player's data as the client holds it (the bag and heroes that the server's answers
		/// changed), read without querying again.
		/// </summary>
		private static LJDtPlayerMe Me()
		{
			LJData me = null;
			LJGame.Instance.SendMessage(LJGame.Instance, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, d => me = d, new LJDtPlayerMe.QPBag(), new LJDtPlayer.QPHero()));
			return (LJDtPlayerMe)me;
		}

		private static int Count(int itemId)
		{
			LJDtBagItem item = Me().BagItems.Find(i => i.ItemId == itemId);
			return item == null ? 0 : item.Number;
		}

		/// <summary>
		/// A label's text, by its name or by a row's name and the label's under it ("row/label").
		/// </summary>
		private static string Text(byte panelId, string name)
		{
			return Find(panelId, name).GetComponent<UILabel>().text;
		}

		private static GameObject Find(byte panelId, string name)
		{
			string[] path = name.Split('/');
			Transform t = FlowTests.Widget(panelId, path[0]).transform;
			return (path.Length > 1 ? t.Find(path[1]) : t).gameObject;
		}

		private static void Touch(byte panelId, string name)
		{
			UICamera.Notify(Find(panelId, name), "OnClick", null);
		}

		/// <summary>
		/// From the city to the bag (the main screen's bag button) and an item's info screen.
		/// </summary>
		private static void OpenItem(int itemId)
		{
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Main)), "no main screen");
			FlowTests.Click(Main, "LJUIButtonBag");
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Bag) && LJUIDataBag.Instance.GetUIItemByBagId != null &&
				LJUIDataBag.Instance.GetUIItemByBagId(itemId) != null), "no bag");
			FlowTests.Click(Bag, LJUIDataBag.Instance.GetUIItemByBagId(itemId));
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(ItemInfo) && LJUIDataBag.Instance.curClickItem.tab != null), "no item info");
		}

		private static LJDtHero Hero()
		{
			return Me().Heros.Find(h => h.Id == 1001);
		}

		/// <summary>
		/// From the city to the starter hero's screen: the main screen's hero button, the list's
		/// first row.
		/// </summary>
		private static void OpenHero()
		{
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Main)), "no main screen");
			FlowTests.Click(Main, "LJUIButtonHero");
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(HeroList) && LJUIDataHeroList.Instance.GetUIItemByHeroId != null), "no hero list");
			FlowTests.Click(HeroList, "LJUIButtonHeroList10");
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(HeroPanel) && LJUIDataHero.Instance.heroInfo != null), "no hero screen");
		}

		/// <summary>
		/// The hero screen's put-on-the-best button, which it shows only when every slot can be
		/// filled, runs its handler as LJUILogicHero runs it.
		/// </summary>
		private static void PutOnTheBest()
		{
			object logic = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(LJUILogicHero));
			typeof(LJUILogicHero).GetMethod("OnShortCutClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(logic, null);
		}

		private static void Run(string account, System.Action job)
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
					// shared data of the bag's, hero's and equipment's screens with it
					LJGame.Instance.ReLogin();
					LJUIDataBag.handler = null;
					LJUIDataUseBagItem.handler = null;
					foreach (LJUIData data in new LJUIData[] { LJUIDataHeroList.Instance, LJUIDataHero.Instance, LJUIDataEquip.Instance, LJUIDataAttachMagic.Instance, LJUIDataAttachMagicEquipProperty.Instance })
					{
						data.Dispose();
					}
					// the book's data keeps the heroes and equipment the game filled in once
					LJUIDataBook.Instance.BookEquipOpen = false;
				}
			}
		}

		/// <summary>
		/// The bag lists the items, an item's info shows its table row, and its detail lists the
		/// equipment it composes into.
		/// </summary>
		[Fact]
		public void TheBagShowsAnItemsInfoAndDetail()
		{
			Run("bagger", () =>
			{
				OpenItem(19201);
				Assert.Equal("2", Text(ItemInfo, "LJUILabelEquipNumber"));
				Assert.Equal("10", Text(ItemInfo, "LJUILabelSellNumber"));
				FlowTests.Click(ItemInfo, "LJUIButtonInfo");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(ItemDetail) && LJUIDataBag.Instance.equip.Count == 2), "no detail");
				Assert.Equal("Gloves", Text(ItemDetail, "LJUIItem10/LJUILabelEquipName"));
			});
		}

		/// <summary>
		/// The sell screen counts between 1 and the stack; selling 2 gold nuggets (100 each in
		/// the item table) takes them from the bag and pays 200 gold, which the main screen shows.
		/// </summary>
		[Fact]
		public void SellingFromTheBagPaysTheTablePrice()
		{
			Run("seller", () =>
			{
				OpenItem(19002);
				FlowTests.Click(ItemInfo, "LJUIButtonSell");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Sell)), "no sell screen");
				Assert.True(NetRun.FramesUntil(() => Text(Sell, "LJUILabelSellSum") == "1/3"), "no count");
				FlowTests.Click(Sell, "LJUIButtonSubtract");
				Assert.Equal("1/3", Text(Sell, "LJUILabelSellSum"));
				FlowTests.Click(Sell, "LJUIButtonAdd");
				Assert.Equal("200", Text(Sell, "LJUILabelSumNumber"));
				FlowTests.Click(Sell, "LJUIButtonSell");
				Assert.True(NetRun.FramesUntil(() => Me().Gold == 1200), "not paid");
				Assert.Equal(1, Count(19002));
				Assert.True(NetRun.FramesUntil(() => Text(Main, "LJUILabelGold") == "1200"), "the main screen's gold");
				Assert.False(FlowTests.Shown(Sell));
			});
		}

		/// <summary>
		/// The shop (entered as its city building enters it) shows the auto-sell screen when the
		/// bag holds gold items: it lists the 3 gold nuggets at 100 each; its button sells them
		/// all and the result dialog tells the 300 gold.
		/// </summary>
		[Fact]
		public void TheAutoSellScreenSellsTheGoldItems()
		{
			Run("autoseller", () =>
			{
				Assert.True(LJUIDataShop.Instance.GoToShop(LJShopType.ShopGoods));
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(ShopAutoSell) && Text(ShopAutoSell, "LJUILabelSumValue") == "300"), "no auto-sell screen");
				Assert.Equal("3", Text(ShopAutoSell, "LJUILabelEquipSum1"));
				FlowTests.Click(ShopAutoSell, "LJUIButtonOk");
				Assert.True(NetRun.FramesUntil(() => Me().Gold == 1300 && Count(19002) == 0), "not sold");
				Assert.Equal(LJUIUtils.Instance.GetString("ShopSellResult", "300"), LJUIDataDialog.Instance.info);
			});
		}

		/// <summary>
		/// Each touch on a hero in the use screen uses a potion (50 experience in the item table);
		/// a level-1 character's heroes stay at level 1, so the touch that fills the hero's bar shows
		/// the full-level message, and a third touch shows it again and uses nothing. Closing the
		/// screen sends the uses: the server gives the hero 100 experience and takes 2 potions.
		/// </summary>
		[Fact]
		public void UsingExperiencePotionsOnAHeroGivesTheirTableExperience()
		{
			Run("user", () =>
			{
				List<string> errors = FlowTests.Errors();
				OpenItem(19001);
				FlowTests.Click(ItemInfo, "LJUIButtonUse");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(UseBagItem) && LJUIDataUseBagItem.Instance.heroInfos.Count == 1), "no use screen");
				for (int i = 0; i < 3; i++)
				{
					NetRun.FramesUntil(() => false, 0.2);
					FlowTests.Click(UseBagItem, "LJUIButtonHeroList0");
				}
				Assert.Equal("x2", Text(UseBagItem, "LJUIButtonHeroList0/LJUILabelLevelFont"));
				Assert.True(NetRun.FramesUntil(() => errors.Count == 2), "no message");
				Assert.All(errors, e => Assert.Equal(LJUIUtils.Instance.GetString("E_C12"), e));
				FlowTests.Click(UseBagItem, "LJUIButtonClose");
				Assert.True(NetRun.FramesUntil(() => Count(19001) == 3), "the potions stay");
				LJDtHero hero = Hero();
				Assert.Equal(100, (int)hero.Exp);
				Assert.Equal(1, (int)hero.Level);
			});
		}
	
		/// <summary>
		/// The hero's first slot takes the sword (Hero table, white quality), which the bag holds:
		/// the slot's screen shows it and its button puts it on; the sword leaves the bag. The
		/// necklace of the fifth slot needs level 5: its button shows the level message and the
		/// necklace stays.
		/// </summary>
		[Fact]
		public void PuttingOnEquipmentFillsTheHerosSlot()
		{
			Run("wearer", () =>
			{
				List<string> errors = FlowTests.Errors();
				OpenHero();
				FlowTests.Click(HeroPanel, "LJUIButtonEquip1");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(ComEquip) && Text(ComEquip, "LJUILabelEquipName") == "Sword"), "no sword");
				Assert.Equal("1", Text(ComEquip, "LJUILabelEquipNumber"));
				FlowTests.Click(ComEquip, "LJUIButtonCompose");
				Assert.True(NetRun.FramesUntil(() => Hero().Eqipments[EquipPosEnum.Pos1].EquipState == EquipStateEnum.Equiped), "not put on");
				Assert.Equal(19101, (int)Hero().Eqipments[EquipPosEnum.Pos1].Id);
				Assert.True(NetRun.FramesUntil(() => Count(19101) == 0), "the sword stays");
				Assert.True(NetRun.FramesUntil(() => !FlowTests.Shown(ComEquip)), "the screen stays");

				FlowTests.Click(HeroPanel, "LJUIButtonEquip5");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(ComEquip) && Text(ComEquip, "LJUILabelEquipName") == "Necklace"), "no necklace");
				FlowTests.Click(ComEquip, "LJUIButtonCompose");
				Assert.True(NetRun.FramesUntil(() => errors.Count == 1), "no message");
				Assert.Equal(LJUIUtils.Instance.GetString("E_C228", "5"), errors[0]);
				Assert.Equal(1, Count(19105));
			});
		}

		/// <summary>
		/// Putting on the best puts on every slot whose equipment the bag holds and the level
		/// allows (the sword and the armour, not the level-5 necklace).
		/// </summary>
		[Fact]
		public void PuttingOnTheBestFillsEverySlotTheBagCan()
		{
			Run("outfitter", () =>
			{
				OpenHero();
				PutOnTheBest();
				Assert.True(NetRun.FramesUntil(() => Hero().Eqipments[EquipPosEnum.Pos2].EquipState == EquipStateEnum.Equiped), "not put on");
				Assert.Equal(EquipStateEnum.Equiped, Hero().Eqipments[EquipPosEnum.Pos1].EquipState);
				Assert.Equal(EquipStateEnum.ShouldEquip, Hero().Eqipments[EquipPosEnum.Pos5].EquipState);
				Assert.True(NetRun.FramesUntil(() => Count(19101) + Count(19102) == 0), "still in the bag");
				Assert.Equal(1, Count(19105));
			});
		}
	
		/// <summary>
		/// A worn sword's slot opens its strength screen, whose button opens the attach screen: an
		/// iron ore (50 experience in the item table) costs 20 gold on the sword (EnhanceSpend 200,
		/// quality 2: the first step's 20% share, half reached), and attaching gives the sword the
		/// experience, takes the ore and the gold. On the armour (EnhanceSpend 100000) the same ore
		/// costs 10000 gold, more than the player has: the gold message, and nothing changes.
		/// </summary>
		[Fact]
		public void StrengtheningWornEquipmentCostsItsGold()
		{
			Run("smith", () =>
			{
				List<string> errors = FlowTests.Errors();
				OpenHero();
				PutOnTheBest();
				Assert.True(NetRun.FramesUntil(() => Hero().Eqipments[EquipPosEnum.Pos2].EquipState == EquipStateEnum.Equiped), "not put on");
				FlowTests.Click(HeroPanel, "LJUIButtonEquip1");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Strength) && Text(Strength, "LJUILabelEquipName") == "Sword"), "no strength screen");
				FlowTests.Click(Strength, "LJUIButtonSumUp");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(AttachMagic) && LJUIDataAttachMagic.Instance.BagItems != null), "no attach screen");
				Assert.True(NetRun.FramesUntil(() => Text(AttachMagic, "LJUIEquip0/LJUILabelEquipSum") == "2"), "no ores");
				Touch(AttachMagic, "LJUIEquip0/LJUIButtonSelectEquip");
				Assert.Equal("20", Text(AttachMagic, "LJUILabelCostMoney"));
				FlowTests.Click(AttachMagic, "LJUIButtonQive");
				Assert.True(NetRun.FramesUntil(() => Hero().Eqipments[EquipPosEnum.Pos1].CurMagicExp == 50), "not strengthened");
				Assert.True(NetRun.FramesUntil(() => Me().Gold == 980 && Count(19201) == 1), "not paid");

				FlowTests.Click(AttachMagic, "LJUIButtonEquip2");
				Touch(AttachMagic, "LJUIEquip0/LJUIButtonSelectEquip");
				Assert.Equal("10000", Text(AttachMagic, "LJUILabelCostMoney"));
				FlowTests.Click(AttachMagic, "LJUIButtonQive");
				Assert.True(NetRun.FramesUntil(() => errors.Count == 1), "no message");
				Assert.Equal(LJUIUtils.Instance.GetString("E_C3"), errors[0]);
				Assert.Equal(0, Hero().Eqipments[EquipPosEnum.Pos2].CurMagicExp);
				Assert.Equal(980, Me().Gold);
				Assert.Equal(1, Count(19201));
			});
		}
	
		/// <summary>
		/// The fourth slot's boots need 5 iron ores (their MergeFormula) and the bag has 2: their
		/// compose screen's formula button opens the formula, whose compose button shows the
		/// too-few-materials message. The third slot's gloves need 2 ores and 100 gold: composing
		/// takes both and puts the gloves in the bag, ready for the slot.
		/// </summary>
		[Fact]
		public void ComposingEquipmentTakesItsMaterials()
		{
			Run("composer", () =>
			{
				List<string> errors = FlowTests.Errors();
				OpenHero();
				FlowTests.Click(HeroPanel, "LJUIButtonEquip4");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Compose) && Text(Compose, "LJUILabelEquipName") == "Boots"), "no compose screen");
				FlowTests.Click(Compose, "LJUIButtonCompose");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(ComInfo) && Text(ComInfo, "LJUILabelBottomEquip1") == "2/5"), "no formula");
				FlowTests.Click(ComInfo, "LJUIButtonCompose");
				Assert.True(NetRun.FramesUntil(() => errors.Count == 1), "no message");
				Assert.Equal(LJUIUtils.Instance.GetString("E_C222"), errors[0]);
				LJGame.Instance.SendMessage(LJGame.Instance, MsgTarget.UI, new LJMsgUIHide(Compose));
				Assert.True(NetRun.FramesUntil(() => !FlowTests.Shown(Compose) && !FlowTests.Shown(ComInfo)), "the screens stay");
				NetRun.FramesUntil(() => false, 1);

				FlowTests.Click(HeroPanel, "LJUIButtonEquip3");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Compose) && Text(Compose, "LJUILabelEquipName") == "Gloves"), "no gloves");
				FlowTests.Click(Compose, "LJUIButtonCompose");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(ComInfo) && Text(ComInfo, "LJUILabelBottomEquip1") == "2/2"), "no gloves formula");
				Assert.Equal("100", Text(ComInfo, "LJUILabelSellNumber"));
				FlowTests.Click(ComInfo, "LJUIButtonCompose");
				Assert.True(NetRun.FramesUntil(() => Count(19103) == 1 && Count(19201) == 0 && Me().Gold == 900), "not composed");
				Assert.True(NetRun.FramesUntil(() => Hero().Eqipments[EquipPosEnum.Pos3].EquipState == EquipStateEnum.CanEquip), "the slot cannot take them");
			});
		}

		/// <summary>
		/// The gloves' formula screen with its ore touched, twice: the ore's maps show, the path
		/// ends at the ore once, and the compose button composes the gloves, not the ore.
		/// </summary>
		[Fact]
		public void ComposingWithAnIngredientsMapsShownComposesTheEquipment()
		{
			Run("forger", () =>
			{
				OpenHero();
				FlowTests.Click(HeroPanel, "LJUIButtonEquip3");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Compose) && Text(Compose, "LJUILabelEquipName") == "Gloves"), "no gloves");
				FlowTests.Click(Compose, "LJUIButtonCompose");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(ComInfo) && Text(ComInfo, "LJUILabelBottomEquip1") == "2/2"), "no gloves formula");
				FlowTests.Click(ComInfo, "LJUIButtonBottomEquip1");
				FlowTests.Click(ComInfo, "LJUIButtonBottomEquip1");
				Assert.Equal("Iron ore", Text(ComInfo, "LJUILabelEquipName"));
				Assert.Equal(new[] { 19103, 19201 }, LJUIDataEquip.Instance.appEquips.ConvertAll(e => e.Id));
				FlowTests.Click(ComInfo, "LJUIButtonCompose");
				Assert.True(NetRun.FramesUntil(() => Count(19103) == 1 && Count(19201) == 0 && Me().Gold == 900), "not composed");
			});
		}
	
		/// <summary>
		/// The main screen's book button opens the hero book, whose switch button opens the
		/// equipment book of the equipment table's pieces; a piece opens its page with its name.
		/// </summary>
		[Fact]
		public void TheEquipmentBookShowsAPiece()
		{
			Run("reader", () =>
			{
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Main)), "no main screen");
				FlowTests.Click(Main, "LJUIButton5");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown((byte)LJUIDefine.PanelId.BookHeroMain)), "no hero book");
				FlowTests.Click((byte)LJUIDefine.PanelId.BookHeroMain, "LJUIButtonChange");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(BookEquipMain) && FlowTests.Widget(BookEquipMain, "LJUIButtonSelectEquip1").activeSelf), "no book");
				FlowTests.Click(BookEquipMain, "LJUIButtonSelectEquip1");
				int equipId = LJUIDataBook.Instance.CurCheckEquipId;
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(BookEquipInfo) && Text(BookEquipInfo, "LJUILabelItemName") != string.Empty), "no page");
				Assert.Equal(LJUIUtils.Instance.GetEquipTab(equipId).Name, Text(BookEquipInfo, "LJUILabelItemName"));
			});
		}
	
		/// <summary>
		/// The battle-item screen, which the fight screen (another area's) opens, leads to the
		/// combine screen: the bomb needs 2 battle stuffs and 50 gold (its item row), the bag has
		/// 3; combining takes them and adds the bomb. A second bomb lacks a stuff, which costs 500
		/// diamonds (ShopSpecial), more than the player's 200: the diamond message, and nothing
		/// changes.
		/// </summary>
		[Fact]
		public void CombiningBattleItemsTakesTheirMaterials()
		{
			Run("alchemist", () =>
			{
				List<string> errors = FlowTests.Errors();
				LJUIUtils.Instance.ShowPanel(PropsSelect, true, true);
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(PropsSelect)), "no battle-item screen");
				FlowTests.Click(PropsSelect, "LJUIButtonSignInfo");
				Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(PropsCombine) && Text(PropsCombine, "LJUIButtonProperty1/LJUILabelCompose") == "3/2"), "no combine screen");
				Assert.Equal("50", Text(PropsCombine, "LJUILabelComposeNeedMoney"));
				FlowTests.Click(PropsCombine, "LJUIButtonCompose");
				Assert.True(NetRun.FramesUntil(() => Count(19311) == 1 && Count(19301) == 1 && Me().Gold == 950), "not combined");
				Assert.Contains(LJUIUtils.Instance.GetString("E_C200"), errors);

				Assert.True(NetRun.FramesUntil(() => Text(PropsCombine, "LJUIButtonProperty1/LJUILabelCompose") == "1/2"), "the count stays");
				FlowTests.Click(PropsCombine, "LJUIButtonCompose");
				Assert.Equal(LJUIUtils.Instance.GetString("DiamondLack"), LJUIDataDialog.Instance.info);
				NetRun.FramesUntil(() => false, 0.5);
				Assert.Equal(1, Count(19311));
				Assert.Equal(950, Me().Gold);
			});
		}
	
		/// <summary>
		/// What the screens never send, the server refuses too and changes nothing: selling more
		/// than the bag holds, composing without the materials, strengthening what is not worn.
		/// </summary>
		[Fact]
		public void TheServerRefusesWhatTheBagCannotPayAndChangesNothing()
		{
			using (GameServerProcess server = new GameServerProcess())
			using (RawClient raw = new RawClient(server.Port, "refused", "Refused"))
			{
				raw.Send(LJProtocolCode.LJWarehouseSellGoodsCmd, new LJWarehouseSellGoodsProtocol { ConfigId = 19002, Num = 4 });
				raw.Receive<object>(LJProtocolCode.LJProcessErrorCmd);
				raw.Send(LJProtocolCode.LJWarehouseMergeEquipCmd, new LJWarehouseMergeEquipProtocol { EquipId = 19104 });
				raw.Receive<object>(LJProtocolCode.LJProcessErrorCmd);
				raw.Send(LJProtocolCode.LJHeroEquipEnhanceCmd, new LJHeroEquipEnhanceProtocol { HeroId = 1001, EquipPos = LJEquipmentPositionEnum.Pos1, EnhanceStuff = new Dictionary<int, int> { { 19201, 1 } } });
				raw.Receive<object>(LJProtocolCode.LJProcessErrorCmd);

				raw.Send(LJProtocolCode.LJCharInfoCmd, new LJEmptyProtocol());
				Assert.Equal(1000, raw.Receive<LJCharInfoResultProtocol>(LJProtocolCode.LJCharInfoResultCmd).Gold);
				raw.Send(LJProtocolCode.LJCharBagInfosCmd, new LJEmptyProtocol());
				List<LJBagItemDetailResult> bag = raw.Receive<LJCharBagInfosResultProtocol>(LJProtocolCode.LJCharBagInfosResultCmd).Items;
				Assert.Equal(3, bag.Find(i => i.ItemId == 19002).Number);
				Assert.Equal(2, bag.Find(i => i.ItemId == 19201).Number);
			}
		}
	}
}
