/*
 * Runs a shop screen that serves five shop types from one panel. LJUIDataShop.Instance.CurShopType
 * chooses the store, the config table, the currency, the header and the discount source.
 * IntialValues asks for the config tables and subscribes to shop and player changes. OnPanelShow
 * then asks for the store, the player and the shop settings. Every reply reaches OnDataQuery,
 * which caches it by type and calls FillData once all ten tables are present. FillData rebuilds
 * the two-per-row grid of ShopItemWrapper slots. Purchase results and money changes then update
 * single slots or price colors, and the refresh button confirms and requests a new store.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;
using Cymevel.Mercenary2.Behaviour;
using Cymevel.Mercenary2;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
	/// <summary>
	/// The same panel instance serves the goods, match, expedition, maze and alliance shops. It
	/// switches the store, config table, currency icon and caption by shop type.
	/// </summary>
	public class LJUIPanelShop : LJUIPanel
	{
		/// <summary>
		/// These event names are sent through SendMessage on button clicks. The refresh event is
		/// sent after every refresh click, whether a dialog was shown or not.
		/// </summary>
		public const string BackBtnClickEvent = "BackBtnClickEvent";
		public const string RefreshBtnClickEvent = "RefreshBtnClickEvent";

		/// <summary>
		/// Prefix of the scroll-list row names. CreateItems gets it as the template name, and
		/// CreateWrapper finds rows as Item0, Item1 and so on, so the two must match.
		/// </summary>
		const string _itemName = "Item";

		LJUILabel _labelRefreshTime = null;
		LJUIButton _btnBack = null;
		LJUIButton _btnRefresh = null;
		LJUIScrollist _scrollListItem = null;
		GameObject _scrollListGo = null;
		LJUISound _refreshSound = null;
		GameObject _goCoin = null;
		LJUIImage _imgCoin = null;
		LJUILabel _labCoin = null;
		LJUILabel _labelTopCaption = null;

		/// <summary>
		/// These data tables arrive one by one through OnDataQuery. FillData runs only when every
		/// one of these ten fields is non-null.
		/// </summary>
		LJDtPItemCfg _itemCfg = null;
		LJDtEquipCfg _equipCfg = null;
		LJDtShopGoodsCfg _shopGoodsCfg = null;
		LJDtShopMatchCfg _shopMatchCfg = null;
		LJDtShopExpeditionCfg _shopExpeditionCfg = null;
        LJDtShopAllianceCfg _shopAllianceCfg = null;
		LJDtShopSettingCfg _shopSettingCfg = null;
		LJDtShopMysticCastleCfg _shopMysticCastleCfg = null;
		LJDtPlayerMe _playerMe = null;
		LJDtShop _dtShop = null;
		/// <summary>
		/// Refresh price tiers parsed from the settings tab for the current shop type;
		/// GetRefreshMoney chooses one of them.
		/// </summary>
		List<ShopRefreshWrapper> _refreshWrappers = new List<ShopRefreshWrapper>();
		/// <summary>
		/// One wrapper for each filled slot, rebuilt by FillData. Purchase results and button
		/// clicks look wrappers up by the server's item index.
		/// </summary>
		List<ShopItemWrapper> _shopItemList = new List<ShopItemWrapper>();

		/// <summary>
		/// Discount filters filled by InitDiscount from the active operate's Contents. InitDiscount
		/// clears all three lists and fills at most one of them.
		/// </summary>
		List<int> _discountTypes = new List<int>();
		List<int> _discountItemIds = new List<int>();
		List<int> _discountGoodsIndex = new List<int>();

		/// <summary>
		/// Refresh count of the current store, copied from RefreshTimes in FillData. It feeds both
		/// the price tier lookup and the confirmation text.
		/// </summary>
		int _refreshCount = 0;
		/// <summary>
		/// Set on each show, so the sell-all check is scheduled once, after the first fill that
		/// follows the show.
		/// </summary>
		bool _isCheckSellItem = false;
		

		public LJUIPanelShop (int id)
			: base(id)
		{
			
		}

		/// <summary>
		/// Caches the widgets and hides the list and the coin bar until data arrives. Sends one
		/// query per config table, whose replies come back to OnDataQuery. The two change handlers
		/// registered here are removed in Destroy.
		/// </summary>
		public override void IntialValues ()
		{
			_labelRefreshTime = FindWidget<LJUILabel>("LJUILabelTimeInfo");
			_btnBack = FindWidget<LJUIButton>("LJUIButtonClose");
			_btnRefresh = FindWidget<LJUIButton>("LJUIButtonRefresh");
			_scrollListItem = FindWidget<LJUIScrollist>("LJUIScrollPanelHeroList");
			_refreshSound = FindWidget<LJUISound>("LJUISound");
			// The list object stays hidden until FillData has built and filled its rows.
			_scrollListGo = FindChild("LJUIScrollPanelHeroList",cachedTransform).gameObject;
			UIUtils.SetActive(_scrollListGo, false);

			_goCoin = (FindChild("LJUITopCoin1", cachedTransform)).gameObject;
			_imgCoin = FindWidget<LJUIImage>("LJUIImageJewel");
			_labCoin = FindWidget<LJUILabel>("LJUILabelJewel");
			NGUITools.SetActiveSelf(_goCoin,false);
			_labelTopCaption = FindWidget<LJUILabel>("LJUILabelTopCaption");
			
			_btnBack.AddMsgHandler(OnBackBtnClick);
			_btnRefresh.AddMsgHandler(OnRefreshBtnClick);
			// Seven config queries with QPAll follow. OnDataQuery accepts them in any order,
			// because it only acts once all the fields it checks are set.
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
				new LJMsgDtQuery(LJDataGlobal.IdDtCfgItem,
				                 new DataQueryHandler(OnDataQuery),
				                 new LJData.QPAll()));
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
				new LJMsgDtQuery(LJDataGlobal.IdDtCfgEquipment,
				                 new DataQueryHandler(OnDataQuery),
				                 new LJData.QPAll()));
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
				new LJMsgDtQuery(LJDataGlobal.IdDtCfgShopGoods,
				                 new DataQueryHandler(OnDataQuery),
				                 new LJData.QPAll()));
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
				new LJMsgDtQuery(LJDataGlobal.IdDtCfgShopMatchs,
				                 new DataQueryHandler(OnDataQuery),
				                 new LJData.QPAll()));
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
				new LJMsgDtQuery(LJDataGlobal.IdDtCfgShopExpedition,
				                 new DataQueryHandler(OnDataQuery),
				                 new LJData.QPAll()));
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
				new LJMsgDtQuery(LJDataGlobal.IdDtCfgShopMysticCastle,
				                 new DataQueryHandler(OnDataQuery),
				                 new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtCfgShopAlliance,
                                 new DataQueryHandler(OnDataQuery),
                                 new LJData.QPAll()));
			// Shop changes carry purchase results and player changes carry money updates. Both
			// update the grid in place, without a full refill.
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
				new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtShop,
				                            new DataChangeHandler(OnDataChange)));
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
				new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe,
				                            new DataChangeHandler(OnDataChange)));
		}
		/// <summary>
		/// Runs on each show. Asks for the current store without forcing a refresh, then for player
		/// and settings data. It forces a store refresh as well if the reset manager reports the
		/// reset state for this shop type.
		/// </summary>
		public override void OnPanelShow ()
		{
			// Arms the single delayed sell-all check that FillData schedules.
			_isCheckSellItem = true;
			LJDtShop.QPShopStore qpStartShop = new LJDtShop.QPShopStore();
			qpStartShop.ShopType = LJUIDataShop.Instance.CurShopType;
			qpStartShop.IsPlayerRefreshShopStore = false;
			qpStartShop.Refresh = false;
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
			                                 new LJMsgDtQuery(LJDataGlobal.IdDtShop,
			                                                  new DataQueryHandler(OnDataQuery),
			                                                  qpStartShop));
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
			                                 new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe,
			                                                  new DataQueryHandler(OnDataQuery),
			                                                  new LJDtPlayer.QPBase()));
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
			                                 new LJMsgDtQuery(LJDataGlobal.IdDtCfgShopSetting,
			                                                  new DataQueryHandler(OnDataQuery),
			                                                  new LJData.QPAll()));

			// Maps the shop type to its reset flag. ShopGeneral is the default, so a type not
			// matched below reads the general flag.
			LJResetManager.ResetType resetType = LJResetManager.ResetType.ShopGeneral;
			if(LJUIDataShop.Instance.CurShopType == LJShopType.ShopGoods)
			{
				resetType = LJResetManager.ResetType.ShopGeneral;
			}
			if(LJUIDataShop.Instance.CurShopType == LJShopType.ShopMatch)
			{
				resetType = LJResetManager.ResetType.ShopArean;
			}
			if(LJUIDataShop.Instance.CurShopType == LJShopType.ShopExpedition)
			{
				resetType = LJResetManager.ResetType.ShopExpedition;
			}
			if(LJUIDataShop.Instance.CurShopType == LJShopType.ShopMaze)
			{
				resetType = LJResetManager.ResetType.ShopMaze;
			}
            if (LJUIDataShop.Instance.CurShopType == LJShopType.ShopAlliance)
            {
                resetType = LJResetManager.ResetType.ShopAlliance;
            }

			// When the flag is set, a second store query with Refresh = true follows the plain
			// one. Each reply goes through OnDataQuery and can rebuild the grid, so the grid may
			// be filled twice.
			bool isShopReset = LJResetManager.Instance.GetState(resetType);
			if (isShopReset)
			{
				LJDtShop.QPShopStore qpShop = new LJDtShop.QPShopStore();
				qpShop.ShopType = LJUIDataShop.Instance.CurShopType;
				qpShop.IsPlayerRefreshShopStore = false;
				qpShop.Refresh = true;
				LJGame.Instance.SendMessage(this, MsgTarget.Data,
				                            new LJMsgDtQuery(LJDataGlobal.IdDtShop,
				                                             new DataQueryHandler(OnDataQuery),
				                                             qpShop));
			}
		}

		/// <summary>
		/// Every frame, while player data is loaded and the shop is marked open, copies the balance
		/// of the current shop's currency into the coin label. The general shop writes nothing
		/// here, since its coin bar is hidden.
		/// </summary>
		public override void OnUpdate()
		{
			base.OnUpdate();
			if (_playerMe != null && LJUIDataShop.Instance.ShopPanelIsOpen)
			{
				if (LJUIDataShop.Instance.CurShopType == LJShopType.ShopMatch &&
				    _labCoin != null)
				{
					_labCoin.SetText(_playerMe.RacePoint.ToString());
				}
				if (LJUIDataShop.Instance.CurShopType == LJShopType.ShopExpedition &&
				    _labCoin != null)
				{
					_labCoin.SetText(_playerMe.DragonMoney.ToString());
				}
				if (LJUIDataShop.Instance.CurShopType == LJShopType.ShopMaze &&
				    _labCoin != null)
				{
					_labCoin.SetText(_playerMe.MazeMoney.ToString());
				}
                if (LJUIDataShop.Instance.CurShopType == LJShopType.ShopAlliance &&
                    _labCoin != null)
                {
                    _labCoin.SetText(_playerMe.AllianceCoin.ToString());
                }
			}
		}

		/// <summary>
		/// While the scale animation is unfinished, this only sets delayDestroy and returns.
		/// Nothing is unsubscribed or cleared in that case.
		/// </summary>
		public override void Destroy()
		{
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
			// Unregisters both change handlers before the fields they read are cleared.
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
			                            new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtShop,
			                                                        new DataChangeHandler(OnDataChange)));
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
			                            new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe,
			                                                        new DataChangeHandler(OnDataChange)));
			_labelRefreshTime = null;
			_btnBack = null;
			_btnRefresh = null;
			_scrollListItem = null;
			_scrollListGo = null;
			_refreshSound = null;
			_goCoin = null;
			if (_imgCoin != null)
			{
				_imgCoin.Destroy();
				_imgCoin = null;
			}
			_labCoin = null;
			if (_refreshWrappers != null)
			{
				for (int i = 0; i < _refreshWrappers.Count; i++)
				{
					_refreshWrappers[i] = null;
				}
				_refreshWrappers.Clear();
				_refreshWrappers = null;
			}
			if (_shopItemList != null)
			{
				// Each wrapper drops its labels and destroys its images before being removed from
				// the list.
				for (int i = 0; i < _shopItemList.Count; i++)
				{
					_shopItemList[i].Release();
					_shopItemList[i] = null;
				}
				_shopItemList.Clear();
				_shopItemList = null;
			}
			if (_discountTypes != null)
			{
				_discountTypes.Clear();
				_discountTypes = null;
			}
			if (_discountItemIds != null)
			{
				_discountItemIds.Clear();
				_discountItemIds = null;
			}
			if (_discountGoodsIndex != null)
			{
				_discountGoodsIndex.Clear();
				_discountGoodsIndex = null;
			}
			_itemCfg = null;
			_equipCfg = null;
			_shopGoodsCfg = null;
			_shopMatchCfg = null;
			_shopExpeditionCfg = null;
			_shopSettingCfg = null;
			_playerMe = null;
			_dtShop = null;
			_labelTopCaption = null;
			base.Destroy();
		}

		/// <summary>
		/// A purchase result updates the count of the matching slot and re-colors prices. A money
		/// change only re-colors prices. Does nothing once the panel's transform is gone.
		/// </summary>
		void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
		{
			if (cachedTransform == null)
			{
				return;
			}
			if (data is LJDtShop)
			{
				for (int i = 0; i < changeParams.Count; i++)
				{
					LJDtOperationParam operationParam = changeParams[i];
					if (operationParam is LJDtShop.OPShopBuyRes)
					{
						LJDtShop.OPShopBuyRes res = operationParam as LJDtShop.OPShopBuyRes;
						// Matched by server index, not by list position. A result for a slot that
						// CreateWrapper skipped finds no wrapper and is ignored.
						ShopItemWrapper shopItemWrapper = GetShopItemWrapper(res.ShopItemIndex);
						if (shopItemWrapper != null)
						{
							shopItemWrapper.Sell(res.CurNum);
							RefreshColor();
						}
					}
				}
			}
			if (data is LJDtPlayerMe)
			{
				for (int i = 0; i < changeParams.Count; i++)
				{
					LJDtOperationParam operationParam = changeParams[i];
					if (operationParam is LJDtPlayer.OpMoney)
					{
						RefreshColor();
					}
				}
			}
		}

		/// <summary>
		/// Shared callback for every query. Stores the result by its runtime type, then rebuilds
		/// the grid if all ten tables are present. Any later reply, such as a store refresh,
		/// therefore rebuilds the whole grid again.
		/// </summary>
		void OnDataQuery(LJData data)
		{
			if (data is LJDtShop)
			{
				_dtShop = data as LJDtShop;
			}
			if (data is LJDtPlayerMe)
			{
				_playerMe = data as LJDtPlayerMe;
			}
			if (data is LJDtPItemCfg)
			{
				_itemCfg = data as LJDtPItemCfg;
			}
			if (data is LJDtEquipCfg)
			{
				_equipCfg = data as LJDtEquipCfg;
			}
			if (data is LJDtShopGoodsCfg)
			{
				_shopGoodsCfg = data as LJDtShopGoodsCfg;
			}
			if (data is LJDtShopMatchCfg)
			{
				_shopMatchCfg = data as LJDtShopMatchCfg;
			}
			if (data is LJDtShopExpeditionCfg)
			{
				_shopExpeditionCfg = data as LJDtShopExpeditionCfg;
			}
			if (data is LJDtShopMysticCastleCfg)
			{
				_shopMysticCastleCfg = data as LJDtShopMysticCastleCfg;
			}
            if (data is LJDtShopAllianceCfg)
            {
                _shopAllianceCfg = data as LJDtShopAllianceCfg;
            }
			if (data is LJDtShopSettingCfg)
			{
				_shopSettingCfg = data as LJDtShopSettingCfg;
				// The settings table is keyed by the integer value of the shop type.
				int shopTypeInt = (int)LJUIDataShop.Instance.CurShopType;
				LJDtShopSettingTab tab = _shopSettingCfg.GetTab(shopTypeInt) as LJDtShopSettingTab;
				if (tab != null)
				{
					// Cleared first, so a repeated settings reply does not duplicate the tiers.
					_refreshWrappers.Clear();
					// Refresh is a comma-separated list of count|costType|costValue triples. For
					// example, "1|1|20,3|1|50" gives two tiers. A part with fewer than three
					// fields or a non-numeric field throws.
					string[] strs = tab.Refresh.Split(',');
					for (int i = 0; i < strs.Length; i++)
					{
						string[] str = strs[i].Split('|');
						ShopRefreshWrapper wrapper = new ShopRefreshWrapper();
						wrapper.RfreshCount = Convert.ToInt32(str[0]);
						wrapper.CostType = Convert.ToInt32(str[1]);
						wrapper.CostValue = Convert.ToInt32(str[2]);
						_refreshWrappers.Add(wrapper);
					}
				}
			}
			if (_dtShop != null &&
			    _playerMe != null &&
			    _itemCfg != null &&
			    _equipCfg != null &&
			    _shopGoodsCfg != null &&
			    _shopMatchCfg != null &&
			    _shopExpeditionCfg != null &&
			    _shopSettingCfg != null &&
			    _shopMysticCastleCfg != null &&
                _shopAllianceCfg != null)
			{
				FillData();
			}
		}


		/// <summary>
		/// Rebuilds the grid for the current shop type. Clears rows and wrappers, loads discount
		/// filters, then picks the store and header. Shows the next refresh time and requests a
		/// refresh if the server time has passed the refresh or reset time. Finally builds the
		/// wrappers, colors the prices and shows the list.
		/// </summary>
		void FillData()
		{
			_scrollListItem.ClearItem();
			_shopItemList.Clear();

			LJOperate onlineOperate = GetOnlineOperate();
			// Must come before FillShopItemWrapper, since GetDiscount in CreateWrapper reads the
			// lists this fills.
			InitDiscount(onlineOperate);

			LJShopStore shopStore = null;
			if (LJUIDataShop.Instance.CurShopType == LJShopType.ShopGoods)
			{
				_labelTopCaption.SetTextByKeyWord("ShopCaption", string.Empty, string.Empty);
				shopStore = _dtShop.GeneralShopStore;

				NGUITools.SetActiveSelf(_goCoin,false);
			}
			else if (LJUIDataShop.Instance.CurShopType == LJShopType.ShopExpedition)
			{
				_labelTopCaption.SetTextByKeyWord("ExpeditionShop", string.Empty, string.Empty);
				shopStore = _dtShop.ExpeditionShopStore;
				NGUITools.SetActiveSelf(_goCoin,true);
				_imgCoin.SetSpriteByName("UINewIconExpedition");
			}
			else if (LJUIDataShop.Instance.CurShopType == LJShopType.ShopMatch)
			{
				_labelTopCaption.SetTextByKeyWord("ArenaShop", string.Empty, string.Empty);
				shopStore = _dtShop.MatchShopStore;
				NGUITools.SetActiveSelf(_goCoin,true);
				_imgCoin.SetSpriteByName("UINewIconArena");
			}
			else if (LJUIDataShop.Instance.CurShopType == LJShopType.ShopMaze)
			{
				_labelTopCaption.SetTextByKeyWord("MazeShop", string.Empty, string.Empty);
				shopStore = _dtShop.MazeShopStore;
				NGUITools.SetActiveSelf(_goCoin,true);
				_imgCoin.SetSpriteByName("UINewIconRuinMoney");
			}
            else if (LJUIDataShop.Instance.CurShopType == LJShopType.ShopAlliance)
            {
                _labelTopCaption.SetTextByKeyWord("AllianceShop ", string.Empty, string.Empty);
                shopStore = _dtShop.AllianceShopStore;
                NGUITools.SetActiveSelf(_goCoin, true);
                _imgCoin.SetSpriteByName("LJUINewIconAllianceCoin");
            }
			// An unmatched shop type or a missing store leaves the list cleared and hidden.
			if (shopStore == null)
			{
				return;
			}
			_refreshCount = shopStore.RefreshTimes;

			DateTime nextRefreshTime = shopStore.NextRefreshTime;
			int hour = nextRefreshTime.Hour;
			int minute = nextRefreshTime.Minute;
			// Pads only the minutes: 9:05 shows "9 : 05" and 14:30 shows "14 : 30". The hour is
			// never padded.
			if (minute < 10)
			{
				_labelRefreshTime.SetText(string.Format("{0} : 0{1}", hour, minute));
			}
			else
			{
				_labelRefreshTime.SetText(string.Format("{0} : {1}", hour, minute));
			}

			// The store is stale: ask for a refresh but still draw the current items. The reply
			// comes back through OnDataQuery and redraws the grid.
			if (LJTime.ServerTime > nextRefreshTime)
			{
				LJDtShop.QPShopStore qpShop = new LJDtShop.QPShopStore();
				qpShop.ShopType = LJUIDataShop.Instance.CurShopType;
				qpShop.IsPlayerRefreshShopStore = false;
				qpShop.Refresh = true;
				LJGame.Instance.SendMessage(this, MsgTarget.Data,
					new LJMsgDtQuery(LJDataGlobal.IdDtShop,
						new DataQueryHandler(OnDataQuery),
						qpShop));
			}

			// Same check against the reset time. If both times have passed, two refresh queries
			// are sent.
			DateTime nextResetTime = shopStore.NextResetTime;
			if (LJTime.ServerTime > nextResetTime)
			{
                LJDtShop.QPShopStore qpShop = new LJDtShop.QPShopStore();
				qpShop.ShopType = LJUIDataShop.Instance.CurShopType;
				qpShop.IsPlayerRefreshShopStore = false;
				qpShop.Refresh = true;
				LJGame.Instance.SendMessage(this, MsgTarget.Data,
				                            new LJMsgDtQuery(LJDataGlobal.IdDtShop,
				                                             new DataQueryHandler(OnDataQuery),
				                                             qpShop));
			}

            FillShopItemWrapper(shopStore);
			RefreshColor();
	
			UIUtils.SetActive(_scrollListGo, true);
			_scrollListItem.RefreshLayout();

			// Clearing the flag before scheduling stops later refills in this showing from
			// scheduling again. The check waits 10 frames.
			if (_isCheckSellItem)
			{
				_isCheckSellItem = false;
				LJBhvDelaySystem.Instance.DelayFrame(DelayCheckSellItem,10);
			}
		}
		
		/// <summary>
		/// Runs after the delay and only for the general shop. Opens the sell-all panel when the
		/// bag holds an item whose ResType is Gold. Skipped if the panel was torn down during the
		/// wait.
		/// </summary>
		void DelayCheckSellItem()
		{
            if (cachedTransform == null)
            {
                return;
            }

			if (LJUIDataShop.Instance.CurShopType == LJShopType.ShopGoods )
			{
				bool has = CheckHasSellItem();
				if (has)
				{
					LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.PanelSellAll, true, false, false);
				}
			}
		}

		/// <summary>
		/// Lays items out two per row in the enumeration order of shopStore.Items. The row count is
		/// the item count divided by two, rounded up. For example, 5 items give 3 rows, and the
		/// last row's second slot is left unfilled.
		/// </summary>
		void FillShopItemWrapper(LJShopStore shopStore)
		{
			List<LJShopItem> items = new List<LJShopItem>();
            foreach (KeyValuePair<int, LJShopItem> kvp in shopStore.Items)
			{
                items.Add(kvp.Value);
			}
			int groupNum = items.Count / 2;
			if (items.Count % 2 != 0)
			{
				groupNum++;
			}
			_scrollListItem.CreateItems(groupNum, _itemName);
			
			// arrIndex advances twice per row, so row i takes item 2i in slot 1 and item 2i+1 in
			// slot 2.
			int arrIndex = -1;
			for (int i = 0; i < groupNum; i++)
			{
				arrIndex++;
				if (arrIndex <= items.Count - 1)
				{
					LJShopItem item = items[arrIndex];
					CreateWrapper(i, item, 1);
				}
				arrIndex++;
				if (arrIndex <= items.Count - 1)
				{
					LJShopItem item = items[arrIndex];
					CreateWrapper(i, item, 2);
				}
			}
		}
		
		/// <summary>
		/// Builds the wrapper for slot sign (1 left, 2 right) of row groupIndex. The slot is
		/// skipped when the goods id has no config row or the item id is in neither the item nor
		/// the equipment table. A skipped slot gets no wrapper and no click handler.
		/// </summary>
		void CreateWrapper(int groupIndex, LJShopItem shopItem, int sign) 
		{
			int shopItemIndex = shopItem.Index;
			int shopItemNum = shopItem.Num;
			int shopItemGoodsId = shopItem.GoodsId;
            int shopItemId;
            int shopItemCostType;
            int shopItemCostValue;
			GetShopItemId(shopItemGoodsId, out shopItemId, out shopItemCostType, out shopItemCostValue);
			if (shopItemId == 0)
			{
				return;
			}

			string shopItemName = string.Empty;
			int shopItemIconId = 0;
			int shopItemQuality = 0;
			LJItemTypeEnum shopItemType = LJItemTypeEnum.None;
			LJDtEquipTab equipTab = _equipCfg.GetTab(shopItemId) as LJDtEquipTab;
			if (equipTab != null)
			{
				shopItemName = equipTab.Name;
				shopItemIconId = equipTab.IconResId;
				shopItemQuality = equipTab.Quality;
				shopItemType = LJItemTypeEnum.Equip;
			}
			// An id found in both tables takes the item table's values, because that table is
			// checked second and overwrites the equipment values.
			LJDtPItemTab itemTab = _itemCfg.GetTab(shopItemId) as LJDtPItemTab;
			if (itemTab != null)
			{
				shopItemName = itemTab.Name;
				shopItemIconId = itemTab.IconResId;
				shopItemQuality = itemTab.Quality;
				shopItemType = (LJItemTypeEnum)itemTab.Type;
			}
			if (equipTab == null && itemTab == null)
			{
				return;
			}
			// Widget names end with the slot sign. For example, row 3 slot 2 uses Item3 and
			// LJUILabelPrice2.
			string groupName = _itemName + groupIndex;
			ShopItemWrapper wrapper = new ShopItemWrapper();
			wrapper.LabelCount = _scrollListItem.FindWidget<LJUILabel>(groupName, "LJUILabelEquipSum" + sign);
			wrapper.LabelCostValue = _scrollListItem.FindWidget<LJUILabel>(groupName, "LJUILabelPrice" + sign);
			wrapper.LabelShopItemName = _scrollListItem.FindWidget<LJUILabel>(groupName, "LJUILabelEquipName" + sign);
			wrapper.LabelHalfSell = _scrollListItem.FindWidget<LJUILabel>(groupName, "LJUILabelHalfSell" + sign);
			wrapper.LabelSellWord = _scrollListItem.FindWidget<LJUILabel>(groupName, "LJUILabelNull" + sign);
			wrapper.IconPhoto = _scrollListItem.FindWidget<LJUIImage>(groupName, "LJUIImageEquipIcon" + sign);
			wrapper.IconQuality = _scrollListItem.FindWidget<LJUIImage>(groupName, "LJUIImageEquipSide" + sign);
			wrapper.IconSellBg = _scrollListItem.FindWidget<LJUIImage>(groupName, "LJUIImageBlack" + sign);
			wrapper.IconCostType = _scrollListItem.FindWidget<LJUIImage>(groupName, "LJUIImageCoin" + sign);
			wrapper.IconHalfSell = _scrollListItem.FindWidget<LJUIImage>(groupName, "LJUIImageAncientSell" + sign);
			wrapper.IconFrag = _scrollListItem.FindWidget<LJUIImage>(groupName, "LJUIImageChipIcon" + sign);
			LJUIButton shopItemButton = _scrollListItem.FindWidget<LJUIButton>(groupName, "LJUIButtonSelectGoods" + sign);
			// The server index is stored as a string in userData and parsed back in
			// OnShopItemBtnClick.
			shopItemButton.userData = shopItemIndex.ToString();
			shopItemButton.AddMsgHandler(OnShopItemBtnClick);

			// The operate is fetched again for each slot. The filters it is tested against were
			// filled by InitDiscount at the start of FillData.
			LJOperate onlineOperate = GetOnlineOperate();
			float discount = GetDiscount(onlineOperate, shopItemGoodsId,shopItemId, shopItemType);

			wrapper.FillData(shopItemId, shopItemIndex, shopItemNum, shopItemCostType, shopItemCostValue, shopItemName, shopItemIconId, shopItemQuality, shopItemType, discount);
			_shopItemList.Add(wrapper);
		}
		
		/// <summary>
		/// Resolves a goods id through the current shop type's config table. SellMoneys[0] is the
		/// cost type and SellMoneys[1] the amount. Any miss sets all three outputs to 0, which
		/// CreateWrapper treats as a skip.
		/// </summary>
		void GetShopItemId(int goodsId, out int itemId, out int costType, out int costValue)
		{
			if (LJUIDataShop.Instance.CurShopType == LJShopType.ShopGoods)
			{
				LJDtShopGoodsTab tab = _shopGoodsCfg.GetTab(goodsId) as LJDtShopGoodsTab;
				if (tab != null)
				{
					itemId = tab.ItemId;
					costType = tab.SellMoneys[0];
					costValue = tab.SellMoneys[1];
					return;
				}
			}
			else if (LJUIDataShop.Instance.CurShopType == LJShopType.ShopMatch)
			{
				LJDtShopMatchTab tab = _shopMatchCfg.GetTab(goodsId) as LJDtShopMatchTab;
				if (tab != null)
				{
					itemId = tab.ItemId;
					costType = tab.SellMoneys[0];
					costValue = tab.SellMoneys[1];
					return;
				}
			}
			else if (LJUIDataShop.Instance.CurShopType == LJShopType.ShopExpedition)
			{
				LJDtShopExpeditionTab tab = _shopExpeditionCfg.GetTab(goodsId) as LJDtShopExpeditionTab;
				if (tab != null)
				{
					itemId = tab.ItemId;
					costType = tab.SellMoneys[0];
					costValue = tab.SellMoneys[1];
					return;
				}
			}
			else if (LJUIDataShop.Instance.CurShopType == LJShopType.ShopMaze)
			{
				LJDtShopMysticCastleTab tab = _shopMysticCastleCfg.GetTab(goodsId) as LJDtShopMysticCastleTab;
				if (tab != null)
				{
					itemId = tab.ItemId;
					costType = tab.SellMoneys[0];
					costValue = tab.SellMoneys[1];
					return;
				}
			}
			else if (LJUIDataShop.Instance.CurShopType == LJShopType.ShopAlliance)
			{
                LJDtShopAllianceTab tab = _shopAllianceCfg.GetTab(goodsId) as LJDtShopAllianceTab;
                if (tab != null)
                {
                    itemId = tab.ItemId;
                    costType = tab.SellMoneys[0];
                    costValue = tab.SellMoneys[1];
                    return;
                }
			}
			itemId = 0;
			costType = 0;
			costValue = 0;
		}
		
		/// <summary>
		/// Colors each price red when the player cannot afford it and white otherwise. It tests the
		/// possibly discounted ShopItemCostValue. An unknown cost type counts as unaffordable,
		/// because CheckEnoughMoney returns false for it.
		/// </summary>
		void RefreshColor()
		{
			for (int i = 0; i < _shopItemList.Count; i++)
			{
				int costType = _shopItemList[i].ShopItemCostType;
				int costValue = _shopItemList[i].ShopItemCostValue;
				if (!CheckEnoughMoney(costType, costValue))
				{
					_shopItemList[i].LabelCostValue.SetColor(Color.red);
				}
				else
				{
					_shopItemList[i].LabelCostValue.SetColor(Color.white);
				}
			}
		}
		
		void OnBackBtnClick(object obj)
		{
			SendMessage(BackBtnClickEvent);
		}
		
		/// <summary>
		/// Looks up the price of the next refresh. If it is unaffordable, shows a currency-specific
		/// dialog or error; otherwise shows a confirmation whose OK runs OnDialogBtnClick. No
		/// refresh request is sent from here.
		/// </summary>
		void OnRefreshBtnClick(object obj)
		{
			int costType;
			int costValue;
			GetRefreshMoney(out costType, out costValue);
			// An unknown cost type, including the 0 returned when no tier matches, counts as
			// unaffordable. It matches none of the branches below, so no message is shown.
			if (!CheckEnoughMoney(costType, costValue))
			{
				if (costType == 1)
				{
					LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("DiamondLack"), 
					                                LJUIUtils.Instance.GetString("Yes"), 
					                                LJUIUtils.Instance.GetString("No"), 
					                                DialogStyle.OK_CLOSE, 
					                                OnCallBackDialogDiamond);
				}
				else if (costType == 10)
				{
					// The gold-lack dialog, whose OK opens the wishing panel, is offered only when
					// the gold exchange function is open. Otherwise an error is shown instead.
					if (LJHelperCheckOpen.Instance.CheckIsOpenJustRet(LJFunTypeEnum.ExchangeGold))
					{
						LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("GoldLack"),
						                                LJUIUtils.Instance.GetString("Yes"),
						                                LJUIUtils.Instance.GetString("No"),
						                                DialogStyle.OK_CLOSE, 
						                                OnCallBackDialogGold);
					}
					else
					{
						LJUIUtils.Instance.ShowUIErrorInfo(3);
					}
				}
				else if (costType == 13)
				{
					LJUIUtils.Instance.ShowUIErrorInfo(7, costValue.ToString());
				}
				else if (costType == 14)
				{
					LJUIUtils.Instance.ShowUIErrorInfo(6, costValue.ToString());
				}
				else if (costType == 15)
				{
					LJUIUtils.Instance.ShowUIErrorInfo(141, costValue.ToString());
				}
				else if (costType == 16)
				{
					LJUIUtils.Instance.ShowUIErrorInfo(161, costValue.ToString());
				}
			}
			else
			{
				string text = string.Empty;
				// Each text key takes the current refresh count and the price as arguments.
				if (costType == 1)
				{
					text = LJUIUtils.Instance.GetString("DiamondRefresh", _refreshCount.ToString(), costValue.ToString());
				}
				else if (costType == 10)
				{
					text = LJUIUtils.Instance.GetString("GoldRefresh", _refreshCount.ToString(), costValue.ToString());
				}
				else if (costType == 13)
				{
					text = LJUIUtils.Instance.GetString("ExpeditionRefresh", _refreshCount.ToString(), costValue.ToString());
				}
				else if (costType == 14)
				{
					text = LJUIUtils.Instance.GetString("ArenaRefresh", _refreshCount.ToString(), costValue.ToString());
				}
				else if (costType == 15)
				{
					text = LJUIUtils.Instance.GetString("MazeRefresh", _refreshCount.ToString(), costValue.ToString());
				}
				else if (costType == 16)
				{
					text = LJUIUtils.Instance.GetString("AllianceRefresh", _refreshCount.ToString(), costValue.ToString());
				}
				string okText = LJUIUtils.Instance.GetString ("Yes");
				string closeText = LJUIUtils.Instance.GetString("No");
				LJUIUtils.Instance.ShowUIDialog(text,
				                                okText, 
				                                closeText, 
				                                DialogStyle.OK_CLOSE, 
				                                OnDialogBtnClick);
			}
			SendMessage(RefreshBtnClickEvent);
		}
		
		/// <summary>
		/// On OK, asks the data layer for a player-initiated refresh and plays the refresh sound if
		/// one was found. The new store arrives through OnDataQuery and FillData.
		/// </summary>
		void OnDialogBtnClick(object obj)
		{
			if (LJUIDataDialog.Instance.operate == OperateType.Ok)
			{
				UpsightSDK.Instance.lastDiaChangeType = "- shop refresh";
				LJDtShop.QPShopStore qpShop = new LJDtShop.QPShopStore();
				qpShop.ShopType = LJUIDataShop.Instance.CurShopType;
				qpShop.IsPlayerRefreshShopStore = true;
				qpShop.Refresh = true;
				LJGame.Instance.SendMessage(this, MsgTarget.Data,
				                            new LJMsgDtQuery(LJDataGlobal.IdDtShop, 
				                                             new DataQueryHandler(OnDataQuery), 
				                                             qpShop));
				if (_refreshSound!=null)
				{
					_refreshSound.Play();
				}
			}
		}
		
		/// <summary>
		/// On OK, opens the recharge panel as modal, without auto close.
		/// </summary>
		void OnCallBackDialogDiamond(object obj)
		{
			if (LJUIDataDialog.Instance.operate == OperateType.Ok)
			{
				LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
				arg.IsModel = true;
				arg.IsCloseAuto = false;
				LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((int)LJUIDefine.PanelId.PanelRecharge, arg));
			}
		}

		/// <summary>
		/// On OK, opens the wishing panel as modal, with auto close.
		/// </summary>
		void OnCallBackDialogGold(object obj)
		{
			if (LJUIDataDialog.Instance.operate == OperateType.Ok)
			{
				LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
				arg.IsModel = true;
				arg.IsCloseAuto = true;
				LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((int)LJUIDefine.PanelId.PanelWishing, arg));
			}
		}

		/// <summary>
		/// Clicks on sold-out slots are ignored. Otherwise the slot's id, index, remaining count
		/// and discounted price go to the buy panel through LJUIDataShop before it opens.
		/// </summary>
		void OnShopItemBtnClick(object obj)
		{
			LJUIButton button = obj as LJUIButton;
			int shopItemIndex = Convert.ToInt32(button.userData);
			ShopItemWrapper wrapper = GetShopItemWrapper(shopItemIndex);
			if (wrapper != null)
			{
				if (wrapper.ShopItemCount <= 0)
				{
					return;
				}
				LJUIDataShop.Instance.BuyShopItemId = wrapper.ShopItemId;
				LJUIDataShop.Instance.BuyShopItemIndex = wrapper.ShopItemIndex;
				LJUIDataShop.Instance.BuyShopItemCount = wrapper.ShopItemCount;
				LJUIDataShop.Instance.BuyShopItemCostType = wrapper.ShopItemCostType;
				LJUIDataShop.Instance.BuyShopItemCostValue = wrapper.ShopItemCostValue;

				LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
				arg.IsModel = true;
				arg.IsCloseAuto = true;
				LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((int)LJUIDefine.PanelId.ItemBuyInfoPanel, arg));
			}
		}
		
		/// <summary>
		/// Picks the tier with the highest RfreshCount that does not exceed the next refresh
		/// number, _refreshCount + 1. For example, tiers 1, 3 and 6 with _refreshCount 4 give next
		/// refresh 5, so tier 3 applies. The tiers need not be sorted. If no tier matches, both
		/// outputs stay 0.
		/// </summary>
		void GetRefreshMoney(out int costType, out int costValue)
		{
			costType = 0;
			costValue = 0;
			int tempRefreshCount = -1;
			for (int i = 0; i < _refreshWrappers.Count; i++)
			{
				if (_refreshCount + 1 >= _refreshWrappers[i].RfreshCount &&
				    _refreshWrappers[i].RfreshCount > tempRefreshCount)
				{
					tempRefreshCount = _refreshWrappers[i].RfreshCount;
					costType = _refreshWrappers[i].CostType;
					costValue = _refreshWrappers[i].CostValue;
				}
			}
		}

		/// <summary>
		/// Compares the cost with the balance of the currency the cost type selects: 1 Diamond, 10
		/// Gold, 13 DragonMoney, 14 RacePoint, 15 MazeMoney and 16 AllianceCoin. Any other type
		/// returns false. _playerMe must be loaded.
		/// </summary>
		bool CheckEnoughMoney(int costType, int costValue)
		{
			bool result = false;
			if (costType == 1)
			{
				result = _playerMe.Diamond >= costValue;
			}
			else if (costType == 10)
			{
				result = _playerMe.Gold >= costValue;
			}
			else if (costType == 13)
			{
				result = _playerMe.DragonMoney >= costValue;
			}
			else if (costType == 14)
			{
				result = _playerMe.RacePoint >= costValue;
			}
			else if (costType == 15)
			{
				result = _playerMe.MazeMoney >= costValue;
			}
			else if (costType == 16)
			{
				result = _playerMe.AllianceCoin >= costValue;
			}

			return result;
		}
		
		/// <summary>
		/// Linear search by server index. Returns the first match, or null when none matches or
		/// after Destroy has nulled the list.
		/// </summary>
		ShopItemWrapper GetShopItemWrapper(int shopItemIndex)
		{
			if (_shopItemList != null)
			{
				for (int i = 0; i < _shopItemList.Count; i++)
				{
					if (_shopItemList[i].ShopItemIndex == shopItemIndex)
					{
						return _shopItemList[i];
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns true at the first bag item with ResType Gold. Returns false when there is none
		/// or the player data is not loaded.
		/// </summary>
		bool CheckHasSellItem()
		{
			if (_playerMe==null)
			{
				return false;
			}
			for (int i = 0; i < _playerMe.BagItems.Count; i++)
			{
				LJDtBagItem bagItem = _playerMe.BagItems[i];
				if(bagItem.ResType == LJItemTypeEnum.Gold)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Maps the shop type to the player's online operate for that shop, or null for an
		/// unmatched type. _playerMe must be loaded.
		/// </summary>
		LJOperate GetOnlineOperate()
		{
			if (LJUIDataShop.Instance.CurShopType == LJShopType.ShopGoods)
			{
				return _playerMe.GetOnlineOperate(LJOptTypeEnum.ShopGoods);
			}
			else if (LJUIDataShop.Instance.CurShopType == LJShopType.ShopExpedition)
			{
				return _playerMe.GetOnlineOperate(LJOptTypeEnum.ShopExpedition);
			}
			else if (LJUIDataShop.Instance.CurShopType == LJShopType.ShopMatch)
			{
				return _playerMe.GetOnlineOperate(LJOptTypeEnum.ShopMatch);
			}
			else if (LJUIDataShop.Instance.CurShopType == LJShopType.ShopMaze)
			{
				return _playerMe.GetOnlineOperate(LJOptTypeEnum.ShopMysticCastle);
			}
			else if (LJUIDataShop.Instance.CurShopType == LJShopType.ShopAlliance)
            {
                return _playerMe.GetOnlineOperate(LJOptTypeEnum.ShopAlliance);
            }

			return null;
		}

		/// <summary>
		/// Parses Contents as kind|v1|v2 and so on. Kind 3 fills item ids, 5 item types and 6 goods
		/// indices. For example, "5|2|7" puts 2 and 7 into _discountTypes. Any other kind, or fewer
		/// than two parts, leaves all three lists empty. A non-numeric part throws.
		/// </summary>
		void InitDiscount(LJOperate onlineOperate)
		{
			_discountTypes.Clear();
			_discountItemIds.Clear();
			_discountGoodsIndex.Clear();

			if (onlineOperate == null)
			{
				return;
			}
			if (string.IsNullOrEmpty(onlineOperate.Contents))
			{
				return;
			}

			string[] contents = onlineOperate.Contents.Split('|');
			if (contents.Length < 2)
			{
				return;
			}

			int discountType = Convert.ToInt32(contents[0]);
			if (discountType == 3)
			{
				for (int i = 1; i < contents.Length; i++)
				{
					int itemId = Convert.ToInt32(contents[i]);
					_discountItemIds.Add(itemId);
				}
				return;
			}

			if (discountType == 5)
			{
				for (int i = 1; i < contents.Length; i++)
				{
					int itemType = Convert.ToInt32(contents[i]);
					_discountTypes.Add(itemType);
				}
				return;
			}

			if (discountType == 6)
			{
				for (int i = 1; i < contents.Length; i++)
				{
					int shopGoodsIndex = Convert.ToInt32(contents[i]);
					_discountGoodsIndex.Add(shopGoodsIndex);
				}
				return;
			}
		}

		/// <summary>
		/// Returns the operate's Rate only while the server time is strictly between BeginTime and
		/// EndTime. Unless Contents is null, the item must also match one of the filters. Otherwise
		/// it returns 0, meaning no discount. An empty Contents is not null and leaves the filters
		/// empty, so it gives 0. goodsIndex receives the goods id from CreateWrapper.
		/// </summary>
		float GetDiscount(LJOperate onlineOperate,int goodsIndex, int itemId, LJItemTypeEnum itemType)
		{
			if (onlineOperate == null)
			{
				return 0;
			}
		
			if(LJTime.ServerTime > onlineOperate.BeginTime && LJTime.ServerTime < onlineOperate.EndTime)
			{
				if(onlineOperate.Contents == null)
				{
					return onlineOperate.Rate;
				}
				if (_discountTypes.Contains((int)itemType))
				{
					return onlineOperate.Rate;
				}
				if (_discountItemIds.Contains(itemId))
				{
					return onlineOperate.Rate;
				}
				if (_discountGoodsIndex.Contains(goodsIndex))
				{
					return onlineOperate.Rate;
				}
				return 0;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// One refresh price tier from the shop settings. It applies from refresh number
		/// RfreshCount onward, until a higher tier is reached.
		/// </summary>
		class ShopRefreshWrapper
		{
			public int RfreshCount;
			public int CostType;
			public int CostValue;
		}

		/// <summary>
		/// State and widgets of one shop slot. After FillData, ShopItemCostValue holds the
		/// discounted price, and that is the value RefreshColor and the buy panel use.
		/// </summary>
		class ShopItemWrapper
		{
			public int ShopItemId;
			public int ShopItemIndex;
			public int ShopItemCount;
			public int ShopItemCostType;
			public int ShopItemCostValue;
			
			public LJUILabel LabelCount;
			public LJUILabel LabelCostValue;
			public LJUILabel LabelShopItemName;
			public LJUILabel LabelHalfSell;
			public LJUILabel LabelSellWord;
			
			public LJUIImage IconPhoto;
			public LJUIImage IconQuality;
			public LJUIImage IconSellBg;
			public LJUIImage IconCostType;
			public LJUIImage IconHalfSell;
			public LJUIImage IconFrag;
			
			/// <summary>
			/// Stores the slot values and draws them. A count of 0 or less shows the sold-out
			/// overlay and blanks the count. A positive discount is a multiplier: 0.75 shows "-25%"
			/// and turns a price of 99 into 74.25, which the int cast truncates to 74.
			/// </summary>
			public void FillData(int shopItemId, int shopItemIndex, int shopItemCount, 
			                     int costType, int costValue, string shopItemName, 
			                     int shopItemIconId, int shopItemQuality, LJItemTypeEnum shopItemType, float discount)
			{
				ShopItemId = shopItemId;
				ShopItemIndex = shopItemIndex;
				ShopItemCount = shopItemCount;
				ShopItemCostType = costType;
				ShopItemCostValue = costValue;
				
				LabelCount.SetText(shopItemCount.ToString());
				LabelCostValue.SetText(costValue.ToString());
				LabelShopItemName.SetTextByKeyWord(shopItemName, string.Empty, string.Empty);
				IconFrag.Visible = shopItemType == LJItemTypeEnum.HeroFrag || shopItemType == LJItemTypeEnum.Frag;
				IconPhoto.SetIcon(shopItemIconId);
				string itemBIconName = LJUIUtils.Instance.GetItemBIconByQuality(shopItemType, (byte)shopItemQuality);
				IconQuality.SetSpriteByName(itemBIconName);
				string moneySpeiteName = LJUIUtils.Instance.GetMoneySpriteName((LJMoneyTypeEnum)costType);
				IconCostType.SetSpriteByName(moneySpeiteName);
				if (shopItemCount <= 0)
				{
					IconSellBg.SetVisible(true);
					LabelSellWord.SetVisible(true);
					LabelCount.SetText(string.Empty);
				}
				else
				{
					IconSellBg.SetVisible(false);
					LabelSellWord.SetVisible(false);
				}
				
				if (discount <= 0)
				{
					LabelHalfSell.Visible = false;
					IconHalfSell.Visible = false;
				}
				else
				{
					LabelHalfSell.Visible = true;
					IconHalfSell.Visible = true;
					LabelHalfSell.SetText("-"+((100 - discount * 100)).ToString()+"%");
					ShopItemCostValue = (int) (ShopItemCostValue * discount);
					LabelCostValue.SetText(ShopItemCostValue.ToString());
				}
			}
			
			/// <summary>
			/// Updates the count after a purchase. A count of 0 or less shows the sold-out overlay
			/// and blanks the count. A positive count does not hide an overlay that is already
			/// shown.
			/// </summary>
			public void Sell(int curNum)
			{
				ShopItemCount = curNum;
				LabelCount.SetText(curNum.ToString());
				if (curNum <= 0)
				{
					IconSellBg.SetVisible(true);
					LabelSellWord.SetVisible(true);
					LabelCount.SetText(string.Empty);
				}
			}

			/// <summary>
			/// Drops the label references and destroys the image widgets. The panel's Destroy calls
			/// this for every wrapper.
			/// </summary>
			public void Release()
			{
				LabelCount = null;
				LabelCostValue = null;
				LabelShopItemName = null;
				LabelHalfSell = null;
				LabelSellWord = null;
				if (IconPhoto != null)
				{
					IconPhoto.Destroy();
					IconPhoto = null;
				}
				if (IconQuality != null)
				{
					IconQuality.Destroy();
					IconQuality = null;
				}
				if (IconSellBg != null)
				{
					IconSellBg.Destroy();
					IconSellBg = null;
				}
				if (IconCostType != null)
				{
					IconCostType.Destroy();
					IconCostType = null;
				}
				if (IconHalfSell != null)
				{
					IconHalfSell.Destroy();
					IconHalfSell = null;
				}
			}
		}
	}
}
