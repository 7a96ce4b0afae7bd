/*
 * Runs a spin-wheel panel, driven by panel messages and data-layer callbacks. Initial registers
 * for panel messages, sends four data queries and subscribes to change notices on data ids 193 and
 * 184. OnDataQuery caches each reply by its type, and isDataOk is set only once all four are
 * present. The panel's show message and data readiness can come in either order, so isDelayShow
 * lets whichever comes second call UpdateInfo. UpdateInfo and OnDataChange copy values into shared
 * singleton UI data objects and push them to the panel with SetData, while CheckIsRoundOver sets
 * overReason, which ShowRoundOverInfo reads.
 */
namespace Cymevel.Mercenary2.UI.Logic
{
	
	// 转盘逻辑类
	public class LJUILogicPan : LJUILogic
	{
		
		// 转盘面板类
		private Cymevel.Mercenary2.UI.Show.Panel.LJUIPanelPan panPanel;
		
		// 转盘个数配置数据
		private Cymevel.Mercenary2.Data.LJDtPNumberSettingCfg numberCfg;
		
		// VIP配置数据
		private Cymevel.Mercenary2.Data.LJDtVipCfg vipCfg;
		
		// 转盘数据
		private Cymevel.Mercenary2.Data.LJDtPan panDt;
		
		// 数据是否正常
		private bool isDataOk;
		
		// 是否需要延迟显示
		private bool isDelayShow;
		
		// 数据是否改变
		private bool isDataChange;
		
		// 自己的数据
		private Cymevel.Mercenary2.Data.LJDtPlayerMe pdt;
		
		// 转盘右上角提示框提示原因
		private LJUILogicPan.OverReason overReason;
		
		// 转盘右上角提示框提示原因
		private enum OverReason
		{
			// None
			None = 0,
			
			// 钻石不足
			NoEnoughMoney = 1,
			
			// 该轮次已结束
			RoundIsOver = 2,
			
			// 免费次数不足
			NoEnoughTimes = 3,
		}
		
		// 转盘逻辑类
		public LJUILogicPan(byte id, Cymevel.Mercenary2.UI.Show.Panel.LJUIPanel panel) : 
				base(id, panel)
		{
		}
		
		// 逻辑类初始化
		protected override bool Initial()
		{
			// If the base initialization fails, nothing is registered or queried and false is
			// returned.
			if (base.Initial())
			{
				// The message handler is attached before the panel is cast, so panel messages
				// reach OnPanelMsgHandler from here on.
				this.Panel.AddMsgHandler(new Cymevel.Mercenary2.UI.Show.Widget.LJUIEventWidget.MessageListener(this.OnPanelMsgHandler));
				this.panPanel = ((Cymevel.Mercenary2.UI.Show.Panel.LJUIPanelPan)(this.Panel));
				this.isDataOk = false;
				this.isDelayShow = false;
				// The singleton's round-over flag is reset so that nothing left in it from an
				// earlier use blocks the first open.
				Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance.IsCurRoundOver = false;
				// The exchange panel calls this when it closes, and OnExchargeClose unhides the
				// wheel that ChargeBtnEvent hid.
				Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance.ExchargePanelClose = new Cymevel.Mercenary2.UI.Data.LJUIData.UICallBack(this.OnExchargeClose);
				// Every reply goes to OnDataQuery, which sorts it by runtime type, so the order of
				// these four queries does not matter for readiness.
				Cymevel.Mercenary2.LJGame.Instance.SendMessage(this, Cymevel.Mercenary2.Message.MsgTarget.Data, new Cymevel.Mercenary2.Message.LJMsgDtQuery(18, new Cymevel.Mercenary2.Data.DataQueryHandler(this.OnDataQuery), new Cymevel.Mercenary2.Data.LJDtQueryParam[] {
									new Cymevel.Mercenary2.Data.LJData.QPAll()}));
				Cymevel.Mercenary2.LJGame.Instance.SendMessage(this, Cymevel.Mercenary2.Message.MsgTarget.Data, new Cymevel.Mercenary2.Message.LJMsgDtQuery(193, new Cymevel.Mercenary2.Data.DataQueryHandler(this.OnDataQuery), new Cymevel.Mercenary2.Data.LJDtQueryParam[] {
									new Cymevel.Mercenary2.Data.LJDtPan.QPPanInfo()}));
				Cymevel.Mercenary2.LJGame.Instance.SendMessage(this, Cymevel.Mercenary2.Message.MsgTarget.Data, new Cymevel.Mercenary2.Message.LJMsgDtQuery(184, new Cymevel.Mercenary2.Data.DataQueryHandler(this.OnDataQuery), new Cymevel.Mercenary2.Data.LJDtQueryParam[] {
									new Cymevel.Mercenary2.Data.LJDtPlayerMe.QPBag()}));
				Cymevel.Mercenary2.LJGame.Instance.SendMessage(this, Cymevel.Mercenary2.Message.MsgTarget.Data, new Cymevel.Mercenary2.Message.LJMsgDtQuery(30, new Cymevel.Mercenary2.Data.DataQueryHandler(this.OnDataQuery), new Cymevel.Mercenary2.Data.LJDtQueryParam[] {
									new Cymevel.Mercenary2.Data.LJData.QPAll()}));
				// Only ids 193 and 184 get change handlers, and both are removed again on
				// PanelDestory.
				Cymevel.Mercenary2.LJGame.Instance.SendMessage(this, Cymevel.Mercenary2.Message.MsgTarget.Data, new Cymevel.Mercenary2.Message.LJMsgDtAddChangeHandler(193, new Cymevel.Mercenary2.Data.DataChangeHandler(this.OnDataChange)));
				Cymevel.Mercenary2.LJGame.Instance.SendMessage(this, Cymevel.Mercenary2.Message.MsgTarget.Data, new Cymevel.Mercenary2.Message.LJMsgDtAddChangeHandler(184, new Cymevel.Mercenary2.Data.DataChangeHandler(this.OnDataChange)));
				return true;
			}
			return false;
		}
		
		// 逻辑查询数据回调
		private void OnDataQuery(Cymevel.Mercenary2.Data.LJData data)
		{
			// Each reply fills exactly one of the four cached fields, and replies of other types
			// change nothing here.
			if ((data is Cymevel.Mercenary2.Data.LJDtPNumberSettingCfg))
			{
				this.numberCfg = ((Cymevel.Mercenary2.Data.LJDtPNumberSettingCfg)(data));
			}
			else
			{
				if ((data is Cymevel.Mercenary2.Data.LJDtPan))
				{
					this.panDt = ((Cymevel.Mercenary2.Data.LJDtPan)(data));
				}
				else
				{
					if ((data is Cymevel.Mercenary2.Data.LJDtPlayerMe))
					{
						this.pdt = ((Cymevel.Mercenary2.Data.LJDtPlayerMe)(data));
						// The animation-skip setting comes from the VIP table row for the player's
						// current VIP level and is recomputed every time player data arrives.
						Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance.IsSkipAnimation = Cymevel.Mercenary2.UI.Utils.LJUIUtils.Instance.GetVipTab(((int)(this.pdt.VipLevel))).PanSkip;
					}
					else
					{
						if ((data is Cymevel.Mercenary2.Data.LJDtVipCfg))
						{
							this.vipCfg = ((Cymevel.Mercenary2.Data.LJDtVipCfg)(data));
						}
					}
				}
			}
			// Until all four fields are non-null the method returns early, so UpdateInfo never
			// runs on partial data.
			if (((((this.numberCfg != null) 
						&& (this.panDt != null)) 
						&& (this.pdt != null)) 
						&& (this.vipCfg != null)))
			{
				this.isDataOk = true;
			}
			else
			{
				return;
			}
			// isDelayShow is true once the panel has been shown. A show that came before the data
			// is completed here, and so is the refresh reply that UpdateInfo requests.
			if (this.isDelayShow)
			{
				this.UpdateInfo();
			}
		}
		
		// 逻辑面板消息回调
		private void OnPanelMsgHandler(object obj)
		{
			if ((obj is Cymevel.Mercenary2.UI.LJUIDefine.PanelBaseMessage))
			{
				// Lifecycle messages arrive as a boxed enum and are unboxed through int before
				// being passed on.
				this.ProcessPanelBaseMessage(((Cymevel.Mercenary2.UI.LJUIDefine.PanelBaseMessage)(((int)(obj)))));
			}
			else
			{
				if ((obj is string))
				{
					string strMsg = ((string)(obj));
					
					// Any other string is ignored.
					if (strMsg.Equals("RollBtnEvent"))
					{
						this.OnRollBtnClick();
					}
					else
					{
						if (strMsg.Equals("GetBtnEvent"))
						{
							// The analytics reason tag is set before the reward request so that
							// the coming gold change is tagged with it.
							UpsightSDK.Instance.lastGoldChangeType = "- lucky spin reward";
							Cymevel.Mercenary2.LJGame.Instance.SendMessage(this, Cymevel.Mercenary2.Message.MsgTarget.Data, new Cymevel.Mercenary2.Message.LJMsgDtOperation(193, new Cymevel.Mercenary2.Data.LJDtOperationParam[] {
												new Cymevel.Mercenary2.Data.LJDtPan.OPGetReward()}));
						}
						else
						{
							if (strMsg.Equals("CloseBtnEvent"))
							{
								// This sends a UI hide request for panel id 98.
								Cymevel.Mercenary2.LJGame.Instance.SendMessage(this, Cymevel.Mercenary2.Message.MsgTarget.UI, new Cymevel.Mercenary2.Message.LJMsgUIHide(98));
							}
							else
							{
								if (strMsg.Equals("RollDoneEvent"))
								{
									// This re-enables UI input, which OnRollBtnClick disabled for
									// the length of the spin.
									Cymevel.Mercenary2.LJGame.Instance.SendMessage(this, Cymevel.Mercenary2.Message.MsgTarget.UI, new Cymevel.Mercenary2.Message.LJMsgUIDisable(false, false));
								}
								else
								{
									if (strMsg.Equals("OpenBtnEvent"))
									{
										// The reason is recomputed first, because NextOpenCost or
										// the diamond count may have changed since the last check.
										this.overReason = this.CheckIsRoundOver();
										if (Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance.IsCurRoundOver)
										{
											// CanOpen is only written to the shared object here,
											// not pushed with SetData, before the reason message
											// is shown.
											Cymevel.Mercenary2.UI.Data.LJUIDataUIPanOpen.Instance.CanOpen = false;
											this.ShowRoundOverInfo();
										}
										else
										{
											// The confirmation text fills its single placeholder
											// with the cost computed by GetNextOpenCost.
											string info = Cymevel.Mercenary2.UI.Utils.LJUIUtils.Instance.GetString("SpendDiamondOpenPan", new string[] {
														Cymevel.Mercenary2.UI.Data.LJUIDataUIPanItem.Instance.NextOpenCost.ToString()});
											string okStr = Cymevel.Mercenary2.UI.Utils.LJUIUtils.Instance.GetString("Yes");
											string closeStr = Cymevel.Mercenary2.UI.Utils.LJUIUtils.Instance.GetString("No");
											Cymevel.Mercenary2.UI.Utils.LJUIUtils.Instance.ShowUIDialog(info, okStr, closeStr, Cymevel.Mercenary2.UI.Data.DialogStyle.OK_CLOSE, delegate(object ob)
											{
												// The callback ignores its argument and reads the
												// choice from the shared dialog data. Any result
												// other than Ok does nothing.
												if ((Cymevel.Mercenary2.UI.Data.LJUIDataDialog.Instance.operate == Cymevel.Mercenary2.UI.Data.OperateType.Ok))
												{
													UpsightSDK.Instance.lastDiaChangeType = "- lucky spin purchase";

													// The purchase is recorded with quantity 1 at the
													// current open cost before the open request is sent.
													// The server's answer comes back as OPOpenPanNotice
													// in OnDataChange.
													Cymevel.Mercenary2.TalkingDataShareSdk.LJTalkingDataShareSdkScript.Instance.OnPurchase("Diamond-开启转盘", 1, Mercenary2.UI.Data.LJUIDataUIPanItem.Instance.NextOpenCost);
													
													Cymevel.Mercenary2.LJGame.Instance.SendMessage(this, Cymevel.Mercenary2.Message.MsgTarget.Data, new Cymevel.Mercenary2.Message.LJMsgDtOperation(193, new Cymevel.Mercenary2.Data.LJDtOperationParam[] {
																		new Cymevel.Mercenary2.Data.LJDtPan.OPOpenPan()}));
												}
												return;
											}, false);
										}
									}
									else
									{
										if (strMsg.Equals("ChargeBtnEvent"))
										{
											// The charge panel 103 is shown modal and set to close
											// automatically, and the wheel is then hidden.
											// OnExchargeClose or PanelSwitchTop unhides it again.
											Cymevel.Mercenary2.Message.LJMsgUIShow.MsgArg arg = new Cymevel.Mercenary2.Message.LJMsgUIShow.MsgArg();
											arg.IsModel = true;
											arg.IsCloseAuto = true;
											Cymevel.Mercenary2.LJGame.Instance.SendMessage(this, Cymevel.Mercenary2.Message.MsgTarget.UI, new Cymevel.Mercenary2.Message.LJMsgUIShow(103, arg));
											Cymevel.Mercenary2.UI.Data.LJUIDataUIHidePan.Instance.IsHidePan = true;
											this.panPanel.SetData(Cymevel.Mercenary2.UI.Data.LJUIDataUIHidePan.Instance);
										}
										else
										{
											if (strMsg.Equals("DirectBtnEvent"))
											{
												this.OnRuleBtnClick();
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		
		// 规则按钮点击
		private void OnRuleBtnClick()
		{
			// The tips type is written before panel 60 is shown.
			Cymevel.Mercenary2.UI.Data.LJUIDataSign.Instance.wordsTipsType = Cymevel.Mercenary2.UI.Data.WordsTipsType.ExchargePan;
			Cymevel.Mercenary2.Message.LJMsgUIShow.MsgArg arg = new Cymevel.Mercenary2.Message.LJMsgUIShow.MsgArg();
			arg.IsModel = true;
			arg.IsCloseAuto = true;
			Cymevel.Mercenary2.LJGame.Instance.SendMessage(this, Cymevel.Mercenary2.Message.MsgTarget.UI, new Cymevel.Mercenary2.Message.LJMsgUIShow(60, arg));
		}
		
		// 规则面板关闭
		private void OnRulePanelHide(object obj)
		{
		}
		
		// 兑换面板关闭
		private void OnExchargeClose(object obj)
		{
			// Clearing IsHidePan and pushing the object makes the wheel visible again.
			Cymevel.Mercenary2.UI.Data.LJUIDataUIHidePan.Instance.IsHidePan = false;
			this.panPanel.SetData(Cymevel.Mercenary2.UI.Data.LJUIDataUIHidePan.Instance);
		}
		
		// 转盘按钮点击
		private void OnRollBtnClick()
		{
            // The reason is stored, but the play request is sent without checking it. Input stays
            // disabled until the panel sends RollDoneEvent.
            this.overReason = this.CheckIsRoundOver();

            Cymevel.Mercenary2.LJGame.Instance.SendMessage(this, Cymevel.Mercenary2.Message.MsgTarget.Data, new Cymevel.Mercenary2.Message.LJMsgDtOperation(193, new Cymevel.Mercenary2.Data.LJDtOperationParam[] {
					                                new Cymevel.Mercenary2.Data.LJDtPan.OPPlay()}));
				Cymevel.Mercenary2.LJGame.Instance.SendMessage(this, Cymevel.Mercenary2.Message.MsgTarget.UI, new Cymevel.Mercenary2.Message.LJMsgUIDisable(true, true));
		}
		
		// 处理面板基本消息
		private void ProcessPanelBaseMessage(Cymevel.Mercenary2.UI.LJUIDefine.PanelBaseMessage message)
		{
			if ((message == Cymevel.Mercenary2.UI.LJUIDefine.PanelBaseMessage.PanelShow))
			{
				// In both branches the show is remembered. If data is already complete it is drawn
				// now, otherwise OnDataQuery draws it when the last reply arrives.
				if (this.isDataOk)
				{
					this.isDelayShow = true;
					this.UpdateInfo();
				}
				else
				{
					this.isDelayShow = true;
				}
			}
			else
			{
				if ((message == Cymevel.Mercenary2.UI.LJUIDefine.PanelBaseMessage.PanelHide))
				{
				}
				else
				{
					// Losing and regaining the top position toggles the wheel's hidden state, in
					// the same way as the charge and exchange flows.
					if ((message == Cymevel.Mercenary2.UI.LJUIDefine.PanelBaseMessage.PanelSwitchTop))
					{
						Cymevel.Mercenary2.UI.Data.LJUIDataUIHidePan.Instance.IsHidePan = false;
						this.panPanel.SetData(Cymevel.Mercenary2.UI.Data.LJUIDataUIHidePan.Instance);
					}
					else
					{
						if ((message == Cymevel.Mercenary2.UI.LJUIDefine.PanelBaseMessage.PanelSwitchBack))
						{
							Cymevel.Mercenary2.UI.Data.LJUIDataUIHidePan.Instance.IsHidePan = true;
							this.panPanel.SetData(Cymevel.Mercenary2.UI.Data.LJUIDataUIHidePan.Instance);
						}
						else
						{
							if ((message == Cymevel.Mercenary2.UI.LJUIDefine.PanelBaseMessage.PanelDestory))
							{
								// On destroy the cached references are dropped and both change
								// subscriptions are removed. A new delegate to the same method
								// compares equal, so removal matches the one added in Initial.
								this.panPanel = null;
								this.numberCfg = null;
								this.vipCfg = null;
								this.panDt = null;
								this.pdt = null;
								Cymevel.Mercenary2.LJGame.Instance.SendMessage(this, Cymevel.Mercenary2.Message.MsgTarget.Data, new Cymevel.Mercenary2.Message.LJMsgDtDelChangeHandler(193, new Cymevel.Mercenary2.Data.DataChangeHandler(this.OnDataChange)));
								Cymevel.Mercenary2.LJGame.Instance.SendMessage(this, Cymevel.Mercenary2.Message.MsgTarget.Data, new Cymevel.Mercenary2.Message.LJMsgDtDelChangeHandler(184, new Cymevel.Mercenary2.Data.DataChangeHandler(this.OnDataChange)));
							}
						}
					}
				}
			}
		}

		// 获取下次抽奖花费
		private void GetNextOpenCost()
		{
			// The player's VIP row gives the number of paid opens, GoldBuy, used below.
			Cymevel.Mercenary2.Data.LJDtVipTab tab = this.vipCfg.GetTab(((byte)(this.pdt.VipLevel))) as Cymevel.Mercenary2.Data.LJDtVipTab;
			// The row id is the number of opens already used plus one. With GoldBuy 5 and
			// RemainFreeNum 5 it is 1, and after two opens (RemainFreeNum 3) it is 3. The
			// arithmetic is done in int and then cast to byte, so a negative result wraps, for
			// example -1 becomes 255.
			byte id = ((byte)((tab.GoldBuy - ((byte)(this.panDt.RemainFreeNum))) + 1));
			Cymevel.Mercenary2.Data.LJDtPNumberSettingTab pNumberTab = this.numberCfg.GetTab(id) as Cymevel.Mercenary2.Data.LJDtPNumberSettingTab;
			// NextOpenCost must be current before CheckIsRoundOver runs, because it compares the
			// cost with the diamond count.
			Cymevel.Mercenary2.UI.Data.LJUIDataUIPanItem.Instance.NextOpenCost = pNumberTab.CoronaCost;
			Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance.MaxOpenCount = tab.GoldBuy;

        }
		
		// 更新信息
		private void UpdateInfo()
		{
			// While a reset is pending for the wheel, a forced refresh is requested instead of
			// drawing stale data. The reply re-enters UpdateInfo through OnDataQuery.
			if (Cymevel.Mercenary2.Data.LJResetManager.Instance.GetState(Cymevel.Mercenary2.Data.LJResetManager.ResetType.Pan))
			{
				Cymevel.Mercenary2.Data.LJDtPan.QPPanInfo queryParam = new Cymevel.Mercenary2.Data.LJDtPan.QPPanInfo();
				queryParam.Refresh = true;
				Cymevel.Mercenary2.LJGame.Instance.SendMessage(this, Cymevel.Mercenary2.Message.MsgTarget.Data, new Cymevel.Mercenary2.Message.LJMsgDtQuery(193, new Cymevel.Mercenary2.Data.DataQueryHandler(this.OnDataQuery), new Cymevel.Mercenary2.Data.LJDtQueryParam[] {
									queryParam}));
			}
			else
			{
				Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance.panDt = this.panDt;
				// The round count is the number of results drawn so far, or 0 when there is no
				// list.
				Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance.CurRoundCount = ((this.panDt.Randoms == null) ? ((byte)(0)) : ((byte)(this.panDt.Randoms.Count)));
				// The first three entries of CoronaBase become the three base numbers, so that
				// array needs at least three elements.
				Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance.BaseNum1 = Cymevel.Mercenary2.UI.Utils.LJUIUtils.Instance.GetGameMasterTab().CoronaBase[0];
				Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance.BaseNum2 = Cymevel.Mercenary2.UI.Utils.LJUIUtils.Instance.GetGameMasterTab().CoronaBase[1];
				Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance.BaseNum3 = Cymevel.Mercenary2.UI.Utils.LJUIUtils.Instance.GetGameMasterTab().CoronaBase[2];
				Cymevel.Mercenary2.UI.Data.LJUIDataUIPanItem.Instance.Diamond = this.pdt.Diamond;
				Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance.MaxRoundCount = ((byte)(Cymevel.Mercenary2.UI.Utils.LJUIUtils.Instance.GetGameMasterTab().ParameterCount));
				// IsMaxOpen becomes true once RemainFreeNum reaches 0.
				Cymevel.Mercenary2.UI.Data.LJUIDataUIPanItem.Instance.IsMaxOpen = (this.panDt.RemainFreeNum == 0);

				// The order matters: diamonds, round counts and cost must all be set before
				// CheckIsRoundOver reads them.
				this.GetNextOpenCost();

				this.overReason = this.CheckIsRoundOver();
				// CanOpen is forced true and pushed only when the wheel is in the Start state,
				// otherwise its current value is left as is.
				if ((this.panDt.StartType == Cymevel.MercenarySoldier2.Protocols.LJEGStartType.Start))
				{
					Cymevel.Mercenary2.UI.Data.LJUIDataUIPanOpen.Instance.CanOpen = true;
					this.panPanel.SetData(Cymevel.Mercenary2.UI.Data.LJUIDataUIPanOpen.Instance);
				}
				// The item data is pushed last, after NextOpenCost and Diamond have been updated.
				this.panPanel.SetData(Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance);
				this.panPanel.SetData(Cymevel.Mercenary2.UI.Data.LJUIDataUIPanItem.Instance);
			}
		}
		
		// 获取物品数量
		private int GetItemCount(int itemId)
		{
			// The count adds up Number over every bag stack with the given item id, so split
			// stacks are totalled. It returns 0 when none match.
			int count = 0;
			System.Collections.Generic.List<Cymevel.Mercenary2.Data.LJDtBagItem> items = this.pdt.BagItems.FindAll(delegate(Cymevel.Mercenary2.Data.LJDtBagItem item)
			{
				return (item.ItemId == itemId);
			});
			if ((items == null))
			{
				return 0;
			}
			foreach (Cymevel.Mercenary2.Data.LJDtBagItem item in items)
			{
				count = (count + item.Number);
			}
			return count;
		}
		
		// 数据改变回调
		private void OnDataChange(Cymevel.Mercenary2.Data.LJData data, System.Collections.Generic.List<Cymevel.Mercenary2.Data.LJDtOperationParam> opParams)
		{
			if ((data is Cymevel.Mercenary2.Data.LJDtPan))
			{
				// One change can carry several notices, and each is handled in turn.
				foreach (Cymevel.Mercenary2.Data.LJDtOperationParam opParam in opParams)
				{
					if ((opParam is Cymevel.Mercenary2.Data.LJDtPan.OPPlayNotice))
					{
						// Each spin result is stored and the round count goes up by one. The next
						// cost is recomputed, and only the spin data is pushed to the panel.
						Cymevel.Mercenary2.UI.Data.LJUIDataUIPan.Instance.CurRandom = ((Cymevel.Mercenary2.Data.LJDtPan.OPPlayNotice)(opParam)).RanNum;
						Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance.CurRoundCount++;
						this.GetNextOpenCost();
						this.panPanel.SetData(Cymevel.Mercenary2.UI.Data.LJUIDataUIPan.Instance);
					}
					else
					{
						if ((opParam is Cymevel.Mercenary2.Data.LJDtPan.OPGetResNotice))
						{
							// Taking the reward ends the round: both counters reset, opening is
							// disabled, and the panel receives the open state followed by the
							// clear signal.
							Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance.CurRoundCount = 0;
							Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance.CurRoundAdd = 0;
							Cymevel.Mercenary2.UI.Data.LJUIDataUIPanOpen.Instance.CanOpen = false;
							this.panPanel.SetData(Cymevel.Mercenary2.UI.Data.LJUIDataUIPanOpen.Instance);
							this.panPanel.SetData(Cymevel.Mercenary2.UI.Data.LJUIDataUIPanClear.Instance);
						}
						else
						{
							if ((opParam is Cymevel.Mercenary2.Data.LJDtPan.OPOpenPanNotice))
							{
								// A successful open starts a fresh round and pushes the new state.
								// The panel's roll button is then triggered through RollBtn.
								Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance.CurRoundCount = 0;
								
								Cymevel.Mercenary2.UI.Data.LJUIDataUIPanOpen.Instance.CanOpen = true;
								this.panPanel.SetData(Cymevel.Mercenary2.UI.Data.LJUIDataUIPanOpen.Instance);
								this.panPanel.SetData(Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance);
								this.panPanel.RollBtn();
							}
							else
							{
								if ((opParam is Cymevel.Mercenary2.Data.LJDtPan.OPExchargeNotice))
								{
									// An exchange notice only redraws the wheel from the current
									// shared data.
									this.panPanel.SetData(Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance);
								}
							}
						}
					}
				}
			}
			else
			{
				if ((data is Cymevel.Mercenary2.Data.LJDtPlayerMe))
				{
					foreach (Cymevel.Mercenary2.Data.LJDtOperationParam opParam in opParams)
					{
                        // The diamond display is refreshed on a bag-change notice, or whenever
                        // pdt's diamond count differs from the value last shown. The check runs
                        // once for each notice.
                        if ((opParam is Cymevel.Mercenary2.Data.LJDtPlayerMe.OPBagChangeNotice || Cymevel.Mercenary2.UI.Data.LJUIDataUIPanItem.Instance.Diamond != pdt.Diamond))
						{
							Cymevel.Mercenary2.UI.Data.LJUIDataUIPanItem.Instance.Diamond = this.pdt.Diamond;
							this.panPanel.SetData(Cymevel.Mercenary2.UI.Data.LJUIDataUIPanItem.Instance);
						}
					}
				}
			}
		}
		
		// 检查是否轮次结束
		private LJUILogicPan.OverReason CheckIsRoundOver()
		{
			// The flag is cleared first, and every branch that returns a reason other than None
			// sets it again.
			Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance.IsCurRoundOver = false;
			
			// The round ends when the count reaches the configured maximum (for example 5 of 5) or
			// when the last recorded result is 0.
			if ((Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance.CurRoundCount == Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance.MaxRoundCount) || 
				((this.panDt.Randoms != null) && 
					((this.panDt.Randoms.Count != 0) && 
						(this.panDt.Randoms[(this.panDt.Randoms.Count - 1)] == 0))))
			{
				Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance.IsCurRoundOver = true;
				return OverReason.RoundIsOver;
			}
			
			// With no opens left, a wheel still in UnStart with no results gives NoEnoughTimes.
			if ((this.panDt.RemainFreeNum == 0))
			{
				if ((this.panDt.Randoms != null) && (this.panDt.Randoms.Count != 0) && (this.panDt.Randoms[(this.panDt.Randoms.Count - 1)] == 0))
				{
					Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance.IsCurRoundOver = true;
					return OverReason.NoEnoughTimes;
				}
				else
				{
					if ((this.panDt.StartType == Cymevel.MercenarySoldier2.Protocols.LJEGStartType.UnStart))
					{
						if ((this.panDt.Randoms == null) || (this.panDt.Randoms.Count == 0))
						{
							Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance.IsCurRoundOver = true;
							return OverReason.NoEnoughTimes;
						}
					}
				}
			}
			
			// Diamonds are checked last. With a cost of 50 and 30 diamonds the result is
			// NoEnoughMoney, and with 50 or more it is None.
			if ((Cymevel.Mercenary2.UI.Data.LJUIDataUIPanItem.Instance.NextOpenCost > Cymevel.Mercenary2.UI.Data.LJUIDataUIPanItem.Instance.Diamond))
			{
				Cymevel.Mercenary2.UI.Data.LJUIDataPan.Instance.IsCurRoundOver = true;
				return OverReason.NoEnoughMoney;
			}
			return OverReason.None;
		}
		
		// 显示一轮结束信息
		private void ShowRoundOverInfo()
		{
			// Each reason gets its own response: error 43 for a finished round, error 41 for no
			// opens left, and a yes/no dialog for too few diamonds. None shows nothing.
			if ((this.overReason == OverReason.RoundIsOver))
			{
				Cymevel.Mercenary2.UI.Utils.LJUIUtils.Instance.ShowUIErrorInfo(43, string.Empty);
			}
			else
			{
				    if ((this.overReason == OverReason.NoEnoughTimes))
				    {
					   Cymevel.Mercenary2.UI.Utils.LJUIUtils.Instance.ShowUIErrorInfo(41, string.Empty);
				    }
				    else
				    {
        				if ((this.overReason == OverReason.NoEnoughMoney))
                        {
                            string info = Cymevel.Mercenary2.UI.Utils.LJUIUtils.Instance.GetString("DiamondLack");
                            string okStr = Cymevel.Mercenary2.UI.Utils.LJUIUtils.Instance.GetString("Yes");
                            string closeStr = Cymevel.Mercenary2.UI.Utils.LJUIUtils.Instance.GetString("No");
                            Cymevel.Mercenary2.UI.Utils.LJUIUtils.Instance.ShowUIDialog(info, okStr, closeStr, Cymevel.Mercenary2.UI.Data.DialogStyle.OK_CLOSE, new Cymevel.Mercenary2.UI.Data.LJUIData.UICallBack(this.OnCallBackDialog), false);
                        }
				    }
			}
		}
		
		// 对话框关闭回调处理
		private void OnCallBackDialog(object obj)
		{
			// On Ok, panel 98 is hidden and panels 8, 30, 29 and 50 are shown in that order. Only
			// panel 50 is given true as its first flag. Choosing No does nothing.
			if ((Cymevel.Mercenary2.UI.Data.LJUIDataDialog.Instance.operate == Cymevel.Mercenary2.UI.Data.OperateType.Ok))
			{
				Cymevel.Mercenary2.UI.Utils.LJUIUtils.Instance.HidePanel(98);
				Cymevel.Mercenary2.UI.Utils.LJUIUtils.Instance.ShowPanel(8, false, false, false);
				Cymevel.Mercenary2.UI.Utils.LJUIUtils.Instance.ShowPanel(30, false, false, false);
				Cymevel.Mercenary2.UI.Utils.LJUIUtils.Instance.ShowPanel(29, false, false, false);
				Cymevel.Mercenary2.UI.Utils.LJUIUtils.Instance.ShowPanel(50, true, false, false);
			}
		}
	}
}
