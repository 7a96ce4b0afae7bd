using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The shops, the mall, the money exchanges and the wheel, from the city against the server
	/// stand-in, priced from the config tables (a new character holds 1000 gold and 200 diamonds).
	/// </summary>
	public class ShopsTests
	{
		private const byte Main = (byte)LJUIDefine.PanelId.Main;
		private const byte Shop = (byte)LJUIDefine.PanelId.Shop;
		private const byte ShopBuy = (byte)LJUIDefine.PanelId.ShopBuy;
		private const byte Dialog = (byte)LJUIDefine.PanelId.Dialog;
		private const byte ExchangeGold = (byte)LJUIDefine.PanelId.ExchangeGold;
		private const byte ExchangeGoldTips = (byte)LJUIDefine.PanelId.ExchangeGoldTips;
		private const byte Mall = (byte)LJUIDefine.PanelId.Mall;
		private const byte MallBuy = (byte)LJUIDefine.PanelId.MallBuy;
		private const byte Pan = (byte)LJUIDefine.PanelId.Pan;
		private const byte PhysicalTips = (byte)LJUIDefine.PanelId.PhysicalTips;

		/// <summary>
		/// The player's data as the server's answers left it (a fresh query would drop answers that
		/// arrive while it is under way).
		/// </summary>
		private static LJDtPlayerMe Me()
		{
			return (LJDtPlayerMe)FlowTests.DataManager().GetData(LJDataGlobal.IdDtPlayerMe);
		}

		/// <summary>
		/// Drops the exchange screens' data, which the main screen makes once and which outlives a
		/// test's game (bound to its data), so that this game's screens make their own.
		/// </summary>
		private static void DropExchangeData()
		{
			LJUIDataBuyPhysical.Instance.Dispose();
			LJUIDataExchangeGold.Instance.Dispose();
		}

		private static void Leave()
		{
			LJGame.Instance.ReLogin();
			DropExchangeData();
		}

		/// <summary>
		/// A widget of a scroll list's row (a copy of the row template, which holds the same names).
		/// </summary>
		private static GameObject RowWidget(byte panelId, string row, string name)
		{
			return FlowTests.Widget(panelId, row).transform.Find(name).gameObject;
		}

		private static string Text(GameObject widget)
		{
			return widget.GetComponent<UILabel>().text;
		}

		/// <summary>
		/// Answers the dialog that shows the given text with its OK button.
		/// </summary>
		private static void Confirm(string text)
		{
			Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Dialog)), "no dialog");
			Assert.Equal(text, LJUIDataDialog.Instance.info);
			FlowTests.Click(Dialog, "LJUIButtonOk");
		}

		/// <summary>
		/// The general shop (shown as its shop data opens it: nothing in the city does) lists the
		/// goods of the ShopGoods rows for VIP 0; the first slot (5 crystals for 200 gold) is
		/// bought on the purchase screen: the gold is taken, the crystals reach the bag and the
		/// slot shows sold out.
		/// </summary>
		[Fact]
		public void BuyingGoodsInTheShopPutsThemInTheBag()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "shopper", "Shopper");
					Assert.True(LJUIDataShop.Instance.GoToShop(LJShopType.ShopGoods));
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Shop) && GameObject.Find("Item0") != null), "no shelf");
					Assert.Equal("5", Text(RowWidget(Shop, "Item0", "LJUILabelEquipSum1")));
					Assert.Equal("200", Text(RowWidget(Shop, "Item0", "LJUILabelPrice1")));
					Assert.Equal("Scroll", Text(RowWidget(Shop, "Item0", "LJUILabelEquipName2")));

					UICamera.Notify(RowWidget(Shop, "Item0", "LJUIButtonSelectGoods1"), "OnClick", null);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(ShopBuy)), "no purchase screen");
					FlowTests.Click(ShopBuy, "LJUIButtonBuy");
					LJDtShop shop = (LJDtShop)FlowTests.DataManager().GetData(LJDataGlobal.IdDtShop);
					Assert.True(NetRun.FramesUntil(() => shop.GeneralShopStore.Items[1].Num == 0), "not sold");

					LJDtPlayerMe me = Me();
					Assert.Equal(5, me.GetBagItem(21101).Number);
					Assert.Equal(800, me.Gold);
					Assert.Equal(string.Empty, Text(RowWidget(Shop, "Item0", "LJUILabelEquipSum1")));
				}
				finally
				{
					Leave();
				}
			}
		}

		/// <summary>
		/// After a purchase the shop's refresh button, confirmed in its dialog, pays the first
		/// refresh tier of the shop setting table (20 diamonds) and restocks the shelf.
		/// </summary>
		[Fact]
		public void RefreshingTheShopPaysItsPriceAndRestocksTheShelf()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "refresher", "Refresher");
					LJUIDataShop.Instance.GoToShop(LJShopType.ShopGoods);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Shop) && GameObject.Find("Item0") != null), "no shelf");
					UICamera.Notify(RowWidget(Shop, "Item0", "LJUIButtonSelectGoods2"), "OnClick", null);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(ShopBuy)), "no purchase screen");
					FlowTests.Click(ShopBuy, "LJUIButtonBuy");
					Assert.True(NetRun.FramesUntil(() => Text(RowWidget(Shop, "Item0", "LJUILabelEquipSum2")) == string.Empty), "not sold");

					FlowTests.Click(Shop, "LJUIButtonRefresh");
					Confirm(LJUIUtils.Instance.GetString("DiamondRefresh", "0", "20"));
					Assert.True(NetRun.FramesUntil(() => Text(RowWidget(Shop, "Item0", "LJUILabelEquipSum2")) == "2"), "not restocked");
					LJDtShop shop = (LJDtShop)FlowTests.DataManager().GetData(LJDataGlobal.IdDtShop);
					Assert.Equal(1, shop.GeneralShopStore.RefreshTimes);
					Assert.Equal(200 - 20 - 20, Me().Diamond);
				}
				finally
				{
					Leave();
				}
			}
		}

		/// <summary>
		/// The shop's third refresh costs 2000 gold (the shop setting table's tier from the third),
		/// more than a new player holds: its dialog offers the gold exchange, which OK opens.
		/// </summary>
		[Fact]
		public void AShopRefreshWithTooLittleGoldLeadsToTheGoldExchange()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "short", "Short");
					DropExchangeData();
					LJUIDataShop.Instance.GoToShop(LJShopType.ShopGoods);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Shop) && GameObject.Find("Item0") != null), "no shelf");
					LJDtShop shop = (LJDtShop)FlowTests.DataManager().GetData(LJDataGlobal.IdDtShop);
					for (int done = 0; done < 2; done++)
					{
						FlowTests.Click(Shop, "LJUIButtonRefresh");
						Confirm(LJUIUtils.Instance.GetString("DiamondRefresh", done.ToString(), "20"));
						Assert.True(NetRun.FramesUntil(() => shop.GeneralShopStore.RefreshTimes == done + 1), "not refreshed");
					}

					FlowTests.Click(Shop, "LJUIButtonRefresh");
					Confirm(LJUIUtils.Instance.GetString("GoldLack"));
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(ExchangeGold) && Text(FlowTests.Widget(ExchangeGold, "LJUILabelValue")) == "(1/1)"), "no gold exchange");
					Assert.Equal(1000, Me().Gold);
					Assert.Equal(200 - 20 - 20, Me().Diamond);
				}
				finally
				{
					Leave();
				}
			}
		}

		/// <summary>
		/// The mall (shown as its shop data opens it) sells the mystery box at its first BuyLimit
		/// tier (30 diamonds); its purchase screen buys one, the success dialog names it and the
		/// box reaches the bag.
		/// </summary>
		[Fact]
		public void BuyingInTheMallPaysTheTierPriceAndFillsTheBag()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "mallbuyer", "MallBuyer");
					LJUIDataShop.Instance.GoToMall();
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Mall) && GameObject.Find("Item0") != null), "no goods");
					Assert.Equal("30", Text(RowWidget(Mall, "Item0", "Grld1/LJUILabelBuy1")));
					UICamera.Notify(RowWidget(Mall, "Item0", "Grld1/LJUIImageButtonBuy1"), "OnClick", null);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(MallBuy)), "no purchase screen");
					FlowTests.Click(MallBuy, "LJUIButtonSell");
					Confirm(LJUIUtils.Instance.GetString("BuySucceed", "1", LJUIUtils.Instance.GetString("ItemMallBox")));

					LJDtPlayerMe me = Me();
					Assert.Equal(1, me.GetBagItem(21002).Number);
					Assert.Equal(170, me.Diamond);
					Assert.Equal(1, ((LJDtShop)FlowTests.DataManager().GetData(LJDataGlobal.IdDtShop)).Mall.BoxItemNums[1]);
				}
				finally
				{
					Leave();
				}
			}
		}

		/// <summary>
		/// The mall's battle material (second row, left) has no BuyLimit tiers: its purchase screen
		/// asks BuyMoney's price, 500 diamonds.
		/// </summary>
		[Fact]
		public void TheMallSellsGoodsWithoutTiersAtTheirPrice()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "flatbuyer", "FlatBuyer");
					LJUIDataShop.Instance.GoToMall();
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Mall) && GameObject.Find("Item1") != null), "no goods");
					UICamera.Notify(RowWidget(Mall, "Item1", "Grld1/LJUIImageButtonBuy1"), "OnClick", null);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(MallBuy)), "no purchase screen");
					Assert.Equal("500", Text(FlowTests.Widget(MallBuy, "LJUILabelSumNumber")));
				}
				finally
				{
					Leave();
				}
			}
		}

		/// <summary>
		/// The main screen's gold button opens the exchange; one exchange pays the first tier of the
		/// number table (10 diamonds for 1000 gold), which the main screen and the exchange's list
		/// show; the quick exchange's screen then confirms the day's last exchange of the VIP
		/// table's count for VIP 0... which is used up, so it asks for a higher VIP level.
		/// </summary>
		[Fact]
		public void ExchangingDiamondsForGoldFromTheMainScreen()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "exchanger", "Exchanger");
					DropExchangeData();
					FlowTests.Click(Main, "LJUIButtonGold");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(ExchangeGold) && Text(FlowTests.Widget(ExchangeGold, "LJUILabelValue")) == "(1/1)"), "no exchange");
					FlowTests.Click(ExchangeGold, "LJUIButtonOnce");
					Assert.True(NetRun.FramesUntil(() => Text(FlowTests.Widget(ExchangeGold, "LJUILabelValue")) == "(0/1)"), "not exchanged");

					Assert.Equal("2000", Text(FlowTests.Widget(Main, "LJUILabelGold")));
					Assert.Equal("190", Text(FlowTests.Widget(Main, "LJUILabelJewel")));
					Assert.Equal("1000", Text(RowWidget(ExchangeGold, "LJUIMore0", "LJUILabelGain")));
					Assert.Equal(190, Me().Diamond);
				}
				finally
				{
					Leave();
				}
			}
		}

		/// <summary>
		/// The main screen's energy button offers the first ExchangePhysical row (60 energy for 50
		/// diamonds); confirmed, the server adds the energy and takes the diamonds.
		/// </summary>
		[Fact]
		public void BuyingEnergyFromTheMainScreen()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "energetic", "Energetic");
					DropExchangeData();
					int strength = Me().CurStrength;
					FlowTests.Click(Main, "LJUIButtonEnergy");
					Confirm(LJUIUtils.Instance.GetString("BuyEnergy", "50", "60", "0/1"));
					Assert.True(NetRun.FramesUntil(() => Me().CurStrength == strength + 60), "no energy");
					Assert.Equal(150, Me().Diamond);
				}
				finally
				{
					Leave();
				}
			}
		}

		/// <summary>
		/// The main screen's energy tip shows the energy bought today of VIP 0's daily count
		/// (PhysicalBuy 1), the coming reset (the server's, at midnight) and the recovery
		/// (GameMaster's PhysicalRecovery "300|1"); a second touch hides it, and after a purchase
		/// it reads 1/1.
		/// </summary>
		[Fact]
		public void TheEnergyTipShowsTheDaysPurchases()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "tipped", "Tipped");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Main) && Text(FlowTests.Widget(Main, "LJUILabelEnergy")) == "60/60"), "no main screen");
					FlowTests.Click(Main, "LJUIButtonCoin3");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(PhysicalTips)), "no tip");
					Assert.Equal("0/1", Text(FlowTests.Widget(PhysicalTips, "LJUILabelBuyTimes")));
					Assert.Equal("00:00", Text(FlowTests.Widget(PhysicalTips, "LJUILabelRefreshTime")));
					Assert.Equal("300", Text(FlowTests.Widget(PhysicalTips, "LJUILabelRecoverTime")));
					Assert.Equal("1", Text(FlowTests.Widget(PhysicalTips, "LJUILabelRecoverNum")));
					FlowTests.Click(Main, "LJUIButtonCoin3");
					Assert.True(NetRun.FramesUntil(() => !FlowTests.Shown(PhysicalTips)), "tip not hidden");

					FlowTests.Click(Main, "LJUIButtonEnergy");
					Confirm(LJUIUtils.Instance.GetString("BuyEnergy", "50", "60", "0/1"));
					Assert.True(NetRun.FramesUntil(() => Me().exchangeItems.Find(i => i.Type == LJExchangeMoneyTypeEnum.Diamond2XDL).ExchangeTimes == 1), "no energy");
					FlowTests.Click(Main, "LJUIButtonCoin3");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(PhysicalTips) && Text(FlowTests.Widget(PhysicalTips, "LJUILabelBuyTimes")) == "1/1"), "not 1/1");
				}
				finally
				{
					Leave();
				}
			}
		}

		/// <summary>
		/// The wheel (shown as the daily task's gold task shows it) opens a round for the first
		/// CoronaCost (20 diamonds), which spins once at once; its award is the slot hit times the
		/// first CoronaBase (100) in gold, and the round closes.
		/// </summary>
		[Fact]
		public void SpinningTheWheelAndTakingItsAward()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "spinner", "Spinner");
					LJUIUtils.Instance.ShowPanel(98, true, false, false);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Pan) && Text(FlowTests.Widget(Pan, "LJUILabelOpenCost")) == "20"), "no wheel");
					FlowTests.Click(Pan, "LJUIButtonOpen");
					Confirm(LJUIUtils.Instance.GetString("SpendDiamondOpenPan", "20"));
					LJDtPan pan = (LJDtPan)FlowTests.DataManager().GetData(LJDataGlobal.IdDtPan);
					Assert.True(NetRun.FramesUntil(() => pan.Randoms != null && pan.Randoms.Count == 1), "no spin");
					int slot = pan.Randoms[0];

					FlowTests.Click(Pan, "LJUIButtonGet");
					Assert.True(NetRun.FramesUntil(() => pan.Randoms == null), "no award");
					LJDtPlayerMe me = Me();
					Assert.Equal(1000 + slot * 100, me.Gold);
					Assert.Equal(180, me.Diamond);
					// VIP 0 opens one round a day: the open button goes off
					Assert.True(NetRun.FramesUntil(() => !FlowTests.Widget(Pan, "LJUIButtonOpen").GetComponent<UIButton>().isEnabled), "still open");

					// the wheel's charge button puts the energy screen over it
					FlowTests.Click(Pan, "LJUIButtonCharge");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown((byte)LJUIDefine.PanelId.Excharge) && Text(FlowTests.Widget((byte)LJUIDefine.PanelId.Excharge, "LJUILabelAllianceType")) == "5/5"), "no energy screen");
				}
				finally
				{
					Leave();
				}
			}
		}

		/// <summary>
		/// VIP 0 exchanges gold and buys energy once a day (the VIP table's GoldBuy and
		/// PhysicalBuy): a second try asks for a higher VIP level and changes nothing.
		/// </summary>
		[Fact]
		public void OnceTheDaysCountIsUsedTheExchangesAskForAHigherVipLevel()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "thrifty", "Thrifty");
					DropExchangeData();
					FlowTests.Click(Main, "LJUIButtonGold");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(ExchangeGold) && Text(FlowTests.Widget(ExchangeGold, "LJUILabelValue")) == "(1/1)"), "no exchange");
					FlowTests.Click(ExchangeGold, "LJUIButtonOnce");
					Assert.True(NetRun.FramesUntil(() => Text(FlowTests.Widget(ExchangeGold, "LJUILabelValue")) == "(0/1)"), "not exchanged");
					FlowTests.Click(ExchangeGold, "LJUIButtonOnce");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Dialog)), "no dialog");
					Assert.Equal(LJUIUtils.Instance.GetString("NeedVipUpToExchangeGold", "1"), LJUIDataDialog.Instance.info);
					FlowTests.Click(Dialog, "LJUIButtonClose");

					FlowTests.Click(Main, "LJUIButtonEnergy");
					Confirm(LJUIUtils.Instance.GetString("BuyEnergy", "50", "60", "0/1"));
					Assert.True(NetRun.FramesUntil(() => Me().exchangeItems.Find(i => i.Type == LJExchangeMoneyTypeEnum.Diamond2XDL).ExchangeTimes == 1), "no energy");
					FlowTests.Click(Main, "LJUIButtonEnergy");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Dialog) && LJUIDataDialog.Instance.info == LJUIUtils.Instance.GetString("NeedVipUpToBuyPhysical", "1")), "no VIP dialog");
					FlowTests.Click(Dialog, "LJUIButtonClose");
					NetRun.FramesUntil(() => false, 1);
					LJDtPlayerMe me = Me();
					Assert.Equal(140, me.Diamond);
					Assert.Equal(2000, me.Gold);
				}
				finally
				{
					Leave();
				}
			}
		}

		/// <summary>
		/// The mall's key costs 100 gold a piece (BuyMoney, no tiers): eleven are more than a new
		/// character's 1000 gold, so the purchase screen offers the gold exchange and buys nothing.
		/// </summary>
		[Fact]
		public void TheMallRefusesAPurchaseThePurseCannotPay()
		{
			using (GameServerProcess server = new GameServerProcess())
			{
				try
				{
					FlowTests.NewAccountToCity(server.Port, "hoarder", "Hoarder");
					LJUIDataShop.Instance.GoToMall();
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Mall) && GameObject.Find("Item0") != null), "no goods");
					UICamera.Notify(RowWidget(Mall, "Item0", "Grld2/LJUIImageButtonBuy2"), "OnClick", null);
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(MallBuy) && Text(FlowTests.Widget(MallBuy, "LJUILabelSumNumber")) == "100"), "no purchase screen");
					for (int i = 0; i < 10; i++)
					{
						FlowTests.Click(MallBuy, "LJUIButtonAdd");
					}
					Assert.Equal("1100", Text(FlowTests.Widget(MallBuy, "LJUILabelSumNumber")));
					FlowTests.Click(MallBuy, "LJUIButtonSell");
					Assert.True(NetRun.FramesUntil(() => FlowTests.Shown(Dialog)), "no dialog");
					Assert.Equal(LJUIUtils.Instance.GetString("GoldLack"), LJUIDataDialog.Instance.info);
					NetRun.FramesUntil(() => false, 1);
					Assert.Equal(1000, Me().Gold);
					Assert.Null(Me().GetBagItem(21001));
				}
				finally
				{
					Leave();
				}
			}
		}

		/// <summary>
		/// The server checks as the screens do, for a client that does not: beyond the day's count,
		/// a sold-out slot, items not held, the mall's limit and a purse too light are refused and
		/// change nothing.
		/// </summary>
		[Fact]
		public void TheServerRefusesWhatTheDayOrThePurseDoesNotAllow()
		{
			using (GameServerProcess server = new GameServerProcess())
			using (RawClient client = new RawClient(server.Port, "chancer", "Chancer"))
			{
				LJCharExchangeMoneyProtocol gold = new LJCharExchangeMoneyProtocol { type = LJExchangeMoneyTypeEnum.Diamond2Gold, Times = 1 };
				client.Send(LJProtocolCode.LJCharExchangeMoneyCmd, gold);
				Assert.Equal(1000, client.Receive<LJCharExchangeMoneyResultProtocol>(LJProtocolCode.LJCharExchangeMoneyResultCmd).ExchangeInfos[0].GainMoney);
				client.Send(LJProtocolCode.LJCharExchangeMoneyCmd, gold);
				client.Receive<object>(LJProtocolCode.LJProcessErrorCmd);

				client.Send(LJProtocolCode.LJShopInfoCmd, new LJShopInfoProtocol { ShopType = LJShopTypeEnum.ShopGoods });
				Assert.Equal(2, client.Receive<LJShopInfoResultProtocol>(LJProtocolCode.LJShopInfoResultCmd).ShopInfo.Items.Count);
				LJShopBuyGoodsProtocol slot = new LJShopBuyGoodsProtocol { ShopType = LJShopTypeEnum.ShopGoods, Index = 2 };
				client.Send(LJProtocolCode.LJShopBuyGoodsCmd, slot);
				Assert.Equal(0, client.Receive<LJShopBuyGoodsResultProtocol>(LJProtocolCode.LJShopBuyGoodsResultCmd).Num);
				client.Send(LJProtocolCode.LJShopBuyGoodsCmd, slot);
				client.Receive<object>(LJProtocolCode.LJProcessErrorCmd);

				// the two scrolls (quality 3) go into the wheel as the number table's third Energy
				// each; they are gone after that
				LJExchangeAddEnergyProtocol energy = new LJExchangeAddEnergyProtocol { EnergyItems = new System.Collections.Generic.List<LJEnergyItem> { new LJEnergyItem { ConfigId = 21102, Number = 2 } } };
				client.Send(LJProtocolCode.LJExchangeAddEnergyCmd, energy);
				Assert.Equal(60, client.Receive<LJExchangeAddEnergyResultProtocol>(LJProtocolCode.LJExchangeAddEnergyResultCmd).CurrentValue);
				client.Send(LJProtocolCode.LJExchangeAddEnergyCmd, energy);
				client.Receive<object>(LJProtocolCode.LJProcessErrorCmd);

				// 170 diamonds left: three boxes cost 30 + 50 + 50, a fourth is past the day's limit
				LJShopSpecialBuyGoodsProtocol boxes = new LJShopSpecialBuyGoodsProtocol { GoodsId = 1, Num = 3 };
				client.Send(LJProtocolCode.LJShopSpecialBuyGoodsCmd, boxes);
				Assert.Equal(3, client.Receive<LJShopSpecialBuyGoodsResultProtocol>(LJProtocolCode.LJShopSpecialBuyGoodsResultCmd).BuyNums);
				boxes.Num = 1;
				client.Send(LJProtocolCode.LJShopSpecialBuyGoodsCmd, boxes);
				client.Receive<object>(LJProtocolCode.LJProcessErrorCmd);

				// 40 left: one wheel round a day (20), then a shop refresh (20), and no more
				client.Send(LJProtocolCode.LJExchangeGoldStartCmd, new object());
				client.Receive<LJExchangeGoldStartResultProtocol>(LJProtocolCode.LJExchangeGoldStartResultCmd);
				client.Send(LJProtocolCode.LJExchangeGoldStartCmd, new object());
				client.Receive<object>(LJProtocolCode.LJProcessErrorCmd);
				LJShopInfoProtocol refresh = new LJShopInfoProtocol { ShopType = LJShopTypeEnum.ShopGoods, Refresh = true };
				client.Send(LJProtocolCode.LJShopInfoCmd, refresh);
				Assert.Equal(1, client.Receive<LJShopInfoResultProtocol>(LJProtocolCode.LJShopInfoResultCmd).ShopInfo.RefreshTimes);
				client.Send(LJProtocolCode.LJShopInfoCmd, refresh);
				client.Receive<object>(LJProtocolCode.LJProcessErrorCmd);
				client.Send(LJProtocolCode.LJCharInfoCmd, new object());
				LJCharInfoResultProtocol me = client.Receive<LJCharInfoResultProtocol>(LJProtocolCode.LJCharInfoResultCmd);
				Assert.Equal(0, me.Diamond);
				Assert.Equal(2000, me.Gold);
			}
		}
	}
}
