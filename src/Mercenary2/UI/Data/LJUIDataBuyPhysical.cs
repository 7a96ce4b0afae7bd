/*
 * Keeps the diamond-for-stamina purchase state in LJUIDataExchangeGold in step with the player's
 * data and drives the buy dialogs. The constructor requests configs and the player record.
 * OnDataQuery stores each result, and once the number config, VIP config and player are all
 * present, OnGetCharInfo loads the purchase count, cost and stamina amount. BuyPhysical re-queries
 * the player and resets the count when no purchase was made in the current period, and then
 * BuyPhysicalLogic picks a dialog. Confirming sends an exchange operation, and the later change
 * notification reaches OnChangeCharInfo, which reloads the next price.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.TalkingDataShareSdk;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Data
{
	/// <summary>
	/// 买体力面板数据
	/// </summary>
	public class LJUIDataBuyPhysical : LJUIData
	{
		private LJDtVipCfg vipCfg;
		private LJDtPlayerMe playerMe;
		private LJDtPNumberSettingCfg numCfg;
		public LJDtAllianceIconCfg allianceCfg;
		
		private static LJUIDataBuyPhysical handler = null;
		/// <summary>
		/// When the cached instance has been disposed, a new one is built, and its constructor
		/// sends every query and the change registration again.
		/// </summary>
		public static LJUIDataBuyPhysical Instance
		{
			get
			{
				if (handler != null && handler.IsDispose)
				{
					handler = null;
				}
				if (handler == null)
				{
					handler = new LJUIDataBuyPhysical();
				}
				return handler;
			}
		}
		
		public int temp = 0;
		
		private LJUIDataBuyPhysical()
		{
			LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgVip, this.OnDataQuery, new LJDtQueryParam[]{new LJData.QPAll()}));
			LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(18, this.OnDataQuery, new LJDtQueryParam[]{new LJData.QPAll()}));
			LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, this.OnDataChange));
			LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgNumber, this.OnDataQuery, new LJDtQueryParam[]{new LJData.QPAll()}));
			LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgAllianceIcon, this.OnDataQuery, new LJDtQueryParam[]{new LJData.QPAll ()}));
			LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, this.OnDataQuery, new LJDtQueryParam[]{new LJDtPlayer.QPBase()}));
		}
		
		/// <summary>
		/// 数据回调
		/// </summary>
		/// <param name="data">Data.</param>
		private void OnDataQuery(LJData data)
		{
			if(data is LJDtPlayerMe)
			{
				playerMe = data as LJDtPlayerMe;
				playerMe.MonthCardsResetTime = LJTime.ServerTime;
			}
			else if(data is LJDtVipCfg)
			{
				vipCfg = data as LJDtVipCfg;
			}
			else if(data is LJDtPNumberSettingCfg)
			{
				numCfg = data as LJDtPNumberSettingCfg;
			}
			else if(data is LJDtAllianceIconCfg)
			{
				allianceCfg = data as LJDtAllianceIconCfg;
				foreach(int  key in allianceCfg.GetTabKeys())
				{
					LJUIDataAlliance.Instance.IconList.Add(((LJDtAllianceIconTab)allianceCfg.GetTab(key)).IconResId);
				}
			}
			
			// The refresh time and price are set up only after the number config, player and VIP
			// config have all arrived, in any order. The alliance icon config is not required.
			if(numCfg != null && playerMe != null && vipCfg != null)
			{
				if(playerMe.RefreshTime != null)
				{
					LJUIDataExchangeGold.Instance.refreshTime = playerMe.RefreshTime;
					
					// If the server time has passed the stored refresh time, a single day is
					// added. For example, a refresh time of 04:00 today with a server time of
					// 10:00 becomes 04:00 tomorrow.
					if(LJTime.ServerTime.Ticks - LJUIDataExchangeGold.Instance.refreshTime.Value.Ticks > 0)
					{
						LJUIDataExchangeGold.Instance.refreshTime += new TimeSpan(24, 0, 0);// Add 24h
					}
				}
				
				OnGetCharInfo();
			}
		}
		
		/// <summary>
		/// 数据跟新回调
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="changeParams">Change parameters.</param>
		private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
		{
			// Only an OPExchangeMoneyRes among the changes triggers a price reload.
			playerMe = data as LJDtPlayerMe;
			
			if(playerMe != null)
			{
				foreach(LJDtOperationParam op in changeParams)
				{
					if(op is LJDtPlayerMe.OPExchangeMoneyRes)
					{
						OnChangeCharInfo();
					}
				}
			}
		}
		
		/// <summary>
		/// 刷新体力点
		/// </summary>
		public void BuyPhysical()
		{
			// Fetches a fresh player record so that the refresh time and diamond balance are
			// current before a dialog is chosen. The answer goes to OnBuyPhysical, not to
			// OnDataQuery.
			LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, this.OnBuyPhysical, new LJDtQueryParam[]{new LJDtPlayer.QPBase()}));
		}
		
		/// <summary>
		/// 数据回调
		/// </summary>
		/// <param name="data">Data.</param>
		private void OnBuyPhysical(LJData data)
		{
			if(data is LJDtPlayerMe)
			{
				playerMe = data as LJDtPlayerMe;

				//刷新兑换体力时间
				if(playerMe != null)
				{
					if(playerMe.RefreshTime != null)
					{
						LJUIDataExchangeGold.Instance.refreshTime = playerMe.RefreshTime;
						
						if(LJTime.ServerTime.Ticks - LJUIDataExchangeGold.Instance.refreshTime.Value.Ticks > 0)
						{
							LJUIDataExchangeGold.Instance.refreshTime += new TimeSpan(24, 0, 0);// Add 24h
						}
						foreach(LJDtPlayerMe.LJExchangeItem item in LJUIDataExchangeGold.Instance.exchangeItems)
						{
							if(item.Type == LJExchangeMoneyTypeEnum.Diamond2XDL)
							{
								//隔天刷新 说明从未购买
								if((LJUIDataExchangeGold.Instance.refreshTime.Value - item.LastExchangeTime).Ticks > 864000000000)
								{
									LJUIDataExchangeGold.Instance.buyPhysicalTime = 0;
									LJDtPNumberSettingTab tab = numCfg.GetTab(LJUIDataExchangeGold.Instance.buyPhysicalTime + 1) as LJDtPNumberSettingTab;
									if(tab != null)
									{
										string param = tab.ExchangePhysical;
										// ExchangePhysical needs at least three '|'-separated
										// fields: field 1 is the diamond cost and field 2 is the
										// stamina gained, so 'a|50|120' gives a cost of 50 and 120
										// stamina. A shorter string skips this item and leaves the
										// previous values.
										string[] pNums = param.Split (new char[]{ '|' });
										if (pNums.Length < 3)
										{
											continue;
										}
										LJUIDataExchangeGold.Instance.buyPhysicalMoney = LJStringConverter.StringToValue<ushort> (pNums [1]);
										LJUIDataExchangeGold.Instance.physical = LJStringConverter.StringToValue<ushort> (pNums [2]);
									}
								}
							}
						}
						BuyPhysicalLogic();
					}
				}
			}
		}
		
		/// <summary>
		/// 买体力点逻辑
		/// </summary>
		public void BuyPhysicalLogic()
		{
			//体力兑换次数+1 提示vip等级不够
			if(LJUIDataExchangeGold.Instance.buyPhysicalTime >= NowVipBuyPhysicalTimes())
			{
				// At VIP level 15 or above only error 22 is shown. Lower levels get a dialog whose
				// Yes opens the recharge panel.
				if((int)playerMe.VipLevel >= 15)
				{
					LJUIUtils.Instance.ShowUIErrorInfo(22, string.Empty);
				}
				else
				{
					LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("NeedVipUpToBuyPhysical", new string[]{LJUIDataExchangeGold.Instance.buyPhysicalTime.ToString()}), 
					                                 LJUIUtils.Instance.GetString("Yes"), 
					                                 LJUIUtils.Instance.GetString("No"), 
					                                 DialogStyle.OK_CLOSE,
					                                 OnCallBackDialogNeedVipUp);
				}
				
			}
			else if(LJUIDataExchangeGold.Instance.buyPhysicalMoney > playerMe.Diamond)
			{
				LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("DiamondLack"), 
				                                 LJUIUtils.Instance.GetString("Yes"), 
				                                 LJUIUtils.Instance.GetString("No"), 
				                                 DialogStyle.OK_CLOSE, 
				                                 OnCallBackDialogGold);
			}
			else
			{
				// Shows the purchases used over the VIP limit, so 2 purchases with a limit of 5
				// gives '2/5'.
				string strTime = LJUIDataExchangeGold.Instance.buyPhysicalTime + "/" + NowVipBuyPhysicalTimes();
				LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("BuyEnergy", new string[]{LJUIDataExchangeGold.Instance.buyPhysicalMoney.ToString(), LJUIDataExchangeGold.Instance.physical.ToString(), strTime}), 
				                                 LJUIUtils.Instance.GetString("Yes"), 
				                                 LJUIUtils.Instance.GetString("No"), 
				                                 DialogStyle.OK_CLOSE, 
				                                 OnCallBackDialogBuyEnergy);
			}
		}
		
		/// <summary>
		/// The limit comes from the VIP config tab keyed by the player's VIP level.
		/// </summary>
		public byte NowVipBuyPhysicalTimes()
		{
			LJDtVipTab vipTab = vipCfg.GetTab((int)playerMe.VipLevel) as LJDtVipTab;
			return vipTab.PhysicalBuy;
		}
		
		/// <summary>
		/// The dialog callbacks ignore their argument and read the chosen button from
		/// LJUIDataDialog. On Yes, the purchase is reported to TalkingData and one Diamond2XDL
		/// exchange is sent. The cached price changes only when OnDataChange later sees an
		/// OPExchangeMoneyRes.
		/// </summary>
		private void OnCallBackDialogBuyEnergy(object obj)
		{
			if(LJUIDataDialog.Instance.operate == OperateType.Ok)
			{
				LJTalkingDataShareSdkScript.Instance.OnPurchase("Diamond-购买体力", 1, LJUIDataExchangeGold.Instance.buyPhysicalMoney);
				UpsightSDK.Instance.lastDiaChangeType = "- energy";
				
				LJDtPlayerMe.OPExchangeMoney op = new LJDtPlayerMe.OPExchangeMoney ();
				op.Times = 1;
				op.type = LJExchangeMoneyTypeEnum.Diamond2XDL;
				LJGame.Instance.SendMessage (this, MsgTarget.Data, new LJMsgDtOperation (LJDataGlobal.IdDtPlayerMe, op));
			}
		}
		
		private void OnCallBackDialogGold(object obj)
		{
			if(LJUIDataDialog.Instance.operate == OperateType.Ok)
			{
				LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
				arg.IsModel = true;
				arg.IsCloseAuto = false;
				
				LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((int)LJUIDefine.PanelId.Recharge, arg));
			}
		}
		
		private void OnCallBackDialogNeedVipUp(object obj)
		{
			if(LJUIDataDialog.Instance.operate == OperateType.Ok)
			{
				LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
				arg.IsModel = true;
				arg.IsCloseAuto = false;
				LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((int)LJUIDefine.PanelId.Recharge, arg));
			}
		}
		
		/// <summary>
		/// Iterates the exchange list LJUIDataExchangeGold already holds instead of copying it from
		/// playerMe. It then fires buyPhysicalCb after loading a price.
		/// </summary>
		private void OnChangeCharInfo()
		{
			LJUIDataExchangeGold data = LJUIDataExchangeGold.Instance;
			
			foreach(LJDtPlayerMe.LJExchangeItem item in data.exchangeItems)
			{
				//钻石兑换体力
				if(item.Type == LJExchangeMoneyTypeEnum.Diamond2XDL)
				{
					data.buyPhysicalTime = item.ExchangeTimes;
					// The tab key is the count plus one, so ExchangeTimes 3 selects tab 4, the
					// price of the next purchase. A missing tab keeps the old price and fires no
					// callback.
					LJDtPNumberSettingTab tab = numCfg.GetTab(data.buyPhysicalTime + 1) as LJDtPNumberSettingTab;
					if(tab != null)
					{
						string param = tab.ExchangePhysical;
						string[] pNums = param.Split (new char[]{ '|' });
						if (pNums.Length < 3)
						{
							continue;
						}
						data.buyPhysicalMoney = LJStringConverter.StringToValue<ushort> (pNums [1]);
						data.physical = LJStringConverter.StringToValue<ushort> (pNums [2]);
						if(LJUIDataMain.Instance.buyPhysicalCb!=null)
							LJUIDataMain.Instance.buyPhysicalCb(this);
					}
				}
			}
		}
		
		private void OnGetCharInfo()
		{
			// Copies the player's exchange list first; OnChangeCharInfo and OnBuyPhysical later
			// iterate this copy. This method fires no callback.
			LJUIDataExchangeGold data = LJUIDataExchangeGold.Instance;
			
			data.exchangeItems = playerMe.exchangeItems;
			foreach(LJDtPlayerMe.LJExchangeItem item in data.exchangeItems)
			{
				//钻石兑换体力
				if(item.Type == LJExchangeMoneyTypeEnum.Diamond2XDL)
				{
					data.buyPhysicalTime = item.ExchangeTimes;
					LJDtPNumberSettingTab tab = numCfg.GetTab(data.buyPhysicalTime + 1) as LJDtPNumberSettingTab;
					if(tab != null)
					{
						string param = tab.ExchangePhysical;
						string[] pNums = param.Split (new char[]{ '|' });
						if (pNums.Length < 3)
						{
							continue;
						}
						data.buyPhysicalMoney = LJStringConverter.StringToValue<ushort> (pNums [1]);
						data.physical = LJStringConverter.StringToValue<ushort> (pNums [2]);
					}
				}
			}
		}
	}
}
