/*
 * Drives the VIP screen. On start it queries the pay config, the VIP level config and the player's
 * own data, and registers change handlers for two data ids. Once all three query results are held,
 * it builds the shared LJUIDataVip singleton and passes it to LJUIPanelVip.SetData. Button clicks
 * arrive from the panel as string messages: they hide the screen, toggle the pay and privilege
 * views, or step the browsed privilege level between Vip1 and Vip15. Later change notices patch
 * the singleton in place and push it to the panel again, and the change handlers are removed when
 * the panel reports its destruction.
 */
using System.Collections.Generic;

namespace Cymevel.Mercenary2.UI.Logic
{
    using Mercenary2.Data;
    using Mercenary2.Message;
    using Mercenary2.UI.Show.Panel;
    using Mercenary2.UI.Data;
    using Mercenary2.UI.Show.Widget;
    using Mercenary2.UI.Utils;
    using MercenarySoldier2.Protocols;

	/// <summary>
	/// vip界面逻辑
	/// </summary>
	public class LJUILogicVip : LJUILogic
	{
		/// <summary>
		/// Filled by OnDataQuery; initData reads all three, so it only runs once every one of them
		/// is non-null.
		/// </summary>
		private LJDtVipPayCfg vipPayCfg;
		private LJDtVipCfg vipCfg;
		private LJDtPlayerMe playerMe;

		LJUIPanelVip vipPanel;

		public LJUILogicVip (byte id, LJUIPanel panel) : base(id, panel)
		{
		}

		/// <summary>
		/// The handler is attached and vipPanel cast before the queries go out, because the query
		/// callbacks end in vipPanel.SetData.
		/// </summary>
		protected override bool Initial()
		{
			if (base.Initial())
			{
				Panel.AddMsgHandler(OnPanelMsgHandler);

				vipPanel = (LJUIPanelVip)Panel;

				// 预处理代码
				sendMessageForCfg ();

				return true;
			}
			return false;
		}

		/// <summary>
		/// Messages come in two shapes: PanelBaseMessage values for lifecycle events, and strings
		/// for the button events declared as constants on LJUIPanelVip. Any other object is
		/// ignored.
		/// </summary>
		private void OnPanelMsgHandler(object obj)
		{
			if (obj is LJUIDefine.PanelBaseMessage)
			{
				ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
			}
			else if (obj is string)
			{
				string message = (string)obj;
				ProcessPanelMessage(message);
			}
		}

		// 处理界面自带消息
		void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
		{
			switch (message)
			{
			case LJUIDefine.PanelBaseMessage.PanelShow:
				break;
			case LJUIDefine.PanelBaseMessage.PanelHide:
				break;
			// Removes the two change handlers that sendMessageForCfg registered, using the same
			// ids and the same OnDataChange delegate, so that notices stop reaching this logic
			// once its panel is gone.
			case LJUIDefine.PanelBaseMessage.PanelDestory:
                    LJGame.Instance.SendMessage(
                        this, MsgTarget.Data,
                        new LJMsgDtDelChangeHandler(197,
                            OnDataChange));
                LJGame.Instance.SendMessage(
	                this, MsgTarget.Data,
	                new LJMsgDtDelChangeHandler(184,
		                OnDataChange));
                    break;
			default:
				break;
			}
		}

		// 处理界面自定义消息
		void ProcessPanelMessage(string message)
		{
			switch (message)
			{
			case LJUIPanelVip.BackBtnClickEvent:
				OnBackBtnClick();
				break;
			case LJUIPanelVip.PrivilegeBtnClickEvent :
				OnPrivilegeBtnClick();
				break;
			case LJUIPanelVip.RightBtnEvent:
				OnRightBtnClick();
				break;
			case LJUIPanelVip.LeftBtnEvent:
				OnLeftBtnClick();
				break;
			}
		}

		/// <summary>
		/// 返回按钮点击响应 
		/// </summary>
		private void OnBackBtnClick()
		{
			HidePanel();
		}

		/// <summary>
		/// VIP充值按钮点击响应
		/// </summary>
		private void OnPrivilegeBtnClick()
		{
			vipPanel.setVipPayVisible();
		}

		/// <summary>
		/// 向右按钮点击响应 
		/// </summary>
		private void OnRightBtnClick()
		{
			// Upper end of the browsable range; at Vip15 the level stays where it is and the panel
			// is only redrawn.
			if(vipPanel.curPrivileLevel < LJVipRankEnum.Vip15)
			{
				vipPanel.curPrivileLevel += 1;
			}

			vipPanel.UpdatePrivilegeData();
		}

		/// <summary>
		/// 向左按钮点击响应 
		/// </summary>
		private void OnLeftBtnClick()
		{
			// Mirrors the right button, so the level never drops below Vip1.
			if(vipPanel.curPrivileLevel > LJVipRankEnum.Vip1)
			{
				vipPanel.curPrivileLevel -= 1;
			}

			vipPanel.UpdatePrivilegeData();
		}

		// 隐藏界面
		void HidePanel()
		{
			// The screen hides itself first. If it was opened with a non-zero ReturnActivityID
			// (set in LJUIPanelVip.Show), another panel is then shown modally with that id as its
			// argument, a blurred background and no auto-close.
			LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(50));

			LJUIPanelVip panel = Panel as LJUIPanelVip;
			if (panel.ReturnActivityID != 0)
			{
				LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
				arg.IsModel = true;
				arg.IsCloseAuto = false;
				arg.IsShowBlurBg = true;
				arg.obj = panel.ReturnActivityID;
	            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(186, arg));
			}
		}

		//请求第一次拉取数据操作
		void sendMessageForCfg()
		{
            #region VIP数据
            // Both config queries and the player query answer through OnDataQuery. Each answer
            // only fills its own field, so the order in which they arrive does not matter.
            LJGame.Instance.SendMessage( // 获取vip支付数据
				this, MsgTarget.Data,
				new LJMsgDtQuery(29, OnDataQuery,
				                 new LJData.QPAll()));

            LJGame.Instance.SendMessage( // 获取vip权限
				this,MsgTarget.Data,
                new LJMsgDtQuery(30, OnDataQuery,
                                 new LJData.QPAll()));
            #endregion
            #region 监听数据改变
            LJGame.Instance.SendMessage(
           		this, MsgTarget.Data,
                new LJMsgDtAddChangeHandler(197,
                    OnDataChange));
            LJGame.Instance.SendMessage(
        		this, MsgTarget.Data,
                new LJMsgDtAddChangeHandler(184,
                    OnDataChange));
            #endregion

            // This query passes no callback, so nothing in this class handles its answer directly.
            LJGame.Instance.SendMessage(
               	this, MsgTarget.Data,
               	new LJMsgDtQuery(197, null, new LJData.QPAll()));

            LJGame.Instance.SendMessage(
                this, MsgTarget.Data,
                new LJMsgDtQuery(184,  OnDataQuery,
                                 new LJDtPlayer.QPBase()));
        }

        #region 数据改变
		/// <summary>
		/// Receives notices for the two registered ids. For pay data it walks every changed
		/// parameter and handles two notice kinds. For player data it rebuilds everything through
		/// initData, guarded by the same three-field check as OnDataQuery.
		/// </summary>
		private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
		{

			if(data is LJDtVipPay)
			{
				for(int i = 0; i < changeParams.Count; i++)
				{
					LJDtOperationParam changeParam = changeParams[i];
					if (changeParam is LJDtVipPay.LJVipMessageNotice)
					{
                        LJDtVipPay.LJVipMessageNotice notice = changeParam as LJDtVipPay.LJVipMessageNotice;
						LJUIDataVip uiVip  = LJUIDataVip.Instance;
						uiVip.vipLevel = notice.VipRank;
						uiVip.vipExp = notice.VipTotalExp;
						
						// Chooses the table row that holds the next-level target: below the top
						// rank the row for level+1, at rank 15 the rank's own row. For example,
						// rank 4 reads row 5 and rank 15 reads row 15.
						int vipSymbol = uiVip.vipLevel;
						//如果没到顶级，查看下一个等级数据,并显示差距
						if(uiVip.vipLevel == 15)
						{
							vipSymbol = uiVip.vipLevel;
						}
						else
						{
							vipSymbol = uiVip.vipLevel+1;
						}
						LJDtVipTab tab1 = vipCfg.GetTab(vipSymbol) as LJDtVipTab; 
						uiVip.nextVipTotalExp = tab1.Expend;
						
						// Only for the bought product, the first-pay time is replaced while the
						// hours since the stored first payment are still fewer than the row's
						// DiscountTime. Rows without a positive DiscountTime are left alone.
						foreach(VipPayItem vipItem in uiVip.vipPayItemList)
						{
                        	if(notice.ProductId.CompareTo(vipItem.goodId) == 0)
							{
								LJDtVipPayTab vpt = vipPayCfg.GetTab(vipItem.id) as LJDtVipPayTab; 
								if((vpt != null) && (vpt.DiscountTime > 0))
								{
									if((LJTime.ServerTime - vipItem.FirstPayTime).TotalHours < vpt.DiscountTime)
									{
										vipItem.FirstPayTime = notice.FirsPayTime;
									}
								}

							}
						}
						vipPanel.SetData(uiVip);
                        // 更新VIP,这个是为了更新抢宝折扣通知
                        LJDtPan.QPPanInfo qa = new LJDtPan.QPPanInfo();
                        qa.Refresh = true;
                        LJGame.Instance.SendMessage(
                            this, MsgTarget.Data,
                            new LJMsgDtQuery(193, OnDataQuery,
                                new LJDtQueryParam[] { qa}));
					}
					else if (changeParam is LJDtVipPay.LJVipPayTimesNotice)
					{
						LJDtVipPay.LJVipPayTimesNotice ptn1 = changeParam as LJDtVipPay.LJVipPayTimesNotice;
						
						// Adds one purchase to the player's own payTimes map, first creating the
						// entry with a count of zero if it is missing. The count is then copied
						// onto the first matching list item and the loop stops.
						foreach(VipPayItem vipItem in LJUIDataVip.Instance.vipPayItemList)
						{
                            if (vipItem.goodId.CompareTo(ptn1.goodId) == 0)
							{
								LJPayProduction vpp1;
								if(!playerMe.payTimes.TryGetValue(ptn1.goodId, out vpp1))
								{
									vpp1 = new LJPayProduction();
									vpp1.ProductId = ptn1.goodId;
									playerMe.payTimes[ptn1.goodId] = vpp1;
								}
								vpp1.PayNum += 1;
								//刷新货币免费次数的消失时间
								if(ptn1.payTime>vipItem.FirstPayTime){
									vipItem.FirstPayTime = ptn1.payTime;
								}
								vipItem.PayNum = vpp1.PayNum;
								break;
							}
						}
					
						vipPanel.SetData(LJUIDataVip.Instance);
					}
				}			
			}
			else if(data is LJDtPlayerMe)
			{
				// Rebuilds the whole screen from playerMe once it and both configs are loaded.
				if(vipPayCfg != null && playerMe != null && vipCfg != null)
				{
					initData();
				}
			}
		}
        #endregion

        #region 数据请求响应
        /// <summary>
        /// Stores whichever of the three expected types arrives. The readiness check runs on every
        /// callback, so once all three fields are set, any later answer (including the refresh
        /// query sent from OnDataChange) rebuilds the screen again.
        /// </summary>
        private void OnDataQuery(LJData data)
		{
			if(data is LJDtVipPayCfg)
			{
				vipPayCfg = data as LJDtVipPayCfg;
			}
			else if(data is LJDtPlayerMe)
			{
				playerMe = data as LJDtPlayerMe;
			}
			else if(data is LJDtVipCfg)
			{
				vipCfg = data as LJDtVipCfg;
			}

			if(vipPayCfg != null && playerMe != null &&	vipCfg != null)
			{
				initData(); // 填充启动时数据
			}

		}
		

		#endregion

		#region ============ 准备数据 & 数据操作
		/// <summary>
		/// 准备数据 
		/// </summary>
		private void initData()
		{
			// Example: a player at rank 3 with 600 exp, where the rank-4 row has an Expend of
			// 1000, gets nextVipTotalExp 1000 and vipNeedExp 400.
			LJUIDataVip vipData = LJUIDataVip.Instance;

			vipData.vipLevel = (int)playerMe.VipLevel;
			vipData.vipExp = playerMe.VipExp;

			int vipSymbol = vipData.vipLevel;
			//如果没到顶级，查看下一个等级数据,并显示差距
			if(playerMe.VipLevel == LJVipRankEnum.Vip15)
			{
				vipSymbol = vipData.vipLevel;
			}
			else
			{
				vipSymbol = vipData.vipLevel+1;
			}
			LJDtVipTab tab1 = vipCfg.GetTab(vipSymbol) as LJDtVipTab; 

			// When the row is missing, the method returns before the pay list is built or the
			// panel updated, so the singleton keeps only the new level and exp.
			if (tab1 == null)
			{ // 防止插表出错
				return;
			}

			vipData.nextVipTotalExp = tab1.Expend;
			vipData.vipNeedExp = tab1.Expend - vipData.vipExp;   // 到下一等级还需多少经验
			
			//充值刷新
			fillVipPayList();	
			vipPanel.SetData(vipData);

		}


		//当VIP界面初始化数据是填充会员vip数据
		private void fillVipPayList()
		{
			// Rebuilds both lists from scratch. Only pay rows with a non-zero AcquiesceShow become
			// list items; rows with AcquiesceShow zero are never listed themselves and serve only
			// as discount rows.
			LJUIDataVip vipData = LJUIDataVip.Instance;

			vipData.vipPayItemList.Clear();
            vipData.vipPrivilegeList.Clear();
		    List<int> vipKeys = vipPayCfg.GetTabKeys();

			foreach(int key in vipKeys)
			{
				LJDtVipPayTab tab = vipPayCfg.GetTab(key) as LJDtVipPayTab; 

				if(tab.AcquiesceShow == 0)
				{
					continue;
				}

				LJPayProduction vpp = getPayTimes(key);

				VipPayItem vipItem = new VipPayItem();
				vipData.vipPayItemList.Add(vipItem);

				vipItem.id = tab.Id;
				vipItem.goodId = tab.GoodId;
				vipItem.groupId = tab.GroupId;
				vipItem.rmbCount = tab.Rmb;
				vipItem.type = tab.Type;
				vipItem.spendInfo = tab.SpendInfo;
				vipItem.isRecommed = tab.IsRecommend;
				vipItem.caption = tab.Caption;
				vipItem.dollar = tab.DollarNum;//美元金额
				
				LJDtGameInfo gameInfo = LJUIUtils.Instance.GetGameInfo();//游戏信息

				//非越狱、真机环境、未知渠道下，选择奴隶购买类型
				if (gameInfo.MfaceResVersion == 0 && vipItem.type == 0)
				{
				    vipItem.type = 1;
				    vipItem.caption = "VipPayCaption0";
				}
				
				vipItem.firstInfo = tab.FirstInfo;
				vipItem.needVipLevel = tab.VipLevel;
				vipItem.iVipMouth=playerMe.MonthCards;
				
				vipItem.Icon = tab.Icon;
				vipItem.Count = tab.Count;
				vipItem.GeneralAdd = tab.GeneralAdd;
				vipItem.BuyExp = tab.BuyExp;
				vipItem.FirstAdd = tab.FirstAdd;
				
				vipItem.discountTab = null;
				
				// Looks for a hidden row (AcquiesceShow 0) that shares this item's GroupId. If
				// several match, the last one in key order wins; if none match, discountTab stays
				// null.
				foreach(int key1 in vipKeys)
				{
					if(key1 == key){
						continue;
					}
					
					LJDtVipPayTab discountTab1 = vipPayCfg.GetTab(key1) as LJDtVipPayTab; 
					if(discountTab1.AcquiesceShow != 0){
						continue;
					}
					if(discountTab1.GroupId.CompareTo(tab.GroupId) == 0)
					{
						vipItem.discountTab = discountTab1;
					}
				}
				
				// Purchase count, product id and first-pay time come from the player's record when
				// getPayTimes finds one; otherwise they keep their VipPayItem defaults.
				if(vpp != null)
				{
					vipItem.PayNum = vpp.PayNum;
					vipItem.ProductId = vpp.ProductId;
					vipItem.FirstPayTime = vpp.FirstPayTime;
				}
			}
			
			//权限
			List<int> vipKeys1 = vipCfg.GetTabKeys();

            LJDtVipTab tab2 = null;
			// Adds one privilege string per level row, in the order GetTabKeys returns them.
			// LJUIPanelVip.UpdatePrivilegeData indexes this list by the numeric value of the
			// browsed level.
			foreach(int key in vipKeys1)
			{
				tab2 = vipCfg.GetTab(key) as LJDtVipTab;

                vipData.vipPrivilegeList.Add(tab2.VipPrivilege);
			}

		}

		/// <summary>
		/// Scans the player's payTimes for an entry whose key equals the row's GoodId, and returns
		/// that record, or null when the player has none.
		/// </summary>
		private LJPayProduction getPayTimes(int key)
		{
			LJPayProduction vpp = null;
			LJDtVipPayTab tab = vipPayCfg.GetTab(key) as LJDtVipPayTab; 
			foreach(KeyValuePair<string, LJPayProduction> item in playerMe.payTimes)
			{
				if(item.Key.CompareTo(tab.GoodId) == 0)
				{
					vpp = item.Value;
					break;
				}
			}

			return vpp;

		}
		#endregion

	}
}
