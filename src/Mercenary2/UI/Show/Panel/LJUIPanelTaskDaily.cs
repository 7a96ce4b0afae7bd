/*
 * Shows the daily task list and lets the player claim rewards or jump to the activity behind a
 * task. IntialValues hides the list, asks for the daily task config and subscribes to task data
 * changes. OnPanelShow asks for task progress and player data. Every answer goes to OnDataQuery,
 * which caches it and rebuilds the list through FillData once all three sources are present.
 * FliterTask decides which tasks get a row. Each row's TaskWrapper holds that row's widgets, and
 * the click handlers find their row through the index stored in the button's userData.
 */
using UnityEngine;
using Cymevel.MercenarySoldier2.Protocols;
using System.Collections.Generic;
using System;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Data;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
	public class LJUIPanelTaskDaily:LJUIPanel 
	{
		/// <summary>
		/// Used both as the prototype name passed to CreateItems and AppendItem and, with the row
		/// index appended, as the name used to find a row's widgets. For example, the third row is
		/// looked up as "LJUIButtonTask2".
		/// </summary>
		static private string ItemName = "LJUIButtonTask";

		LJUIScrollist			_scrollList = null;
		GameObject				_scrollListGo = null;
		LJUISound				_completeSound = null;
		LJUILabel 				_labelTaskOver = null;

		/// <summary>
		/// FillData needs all three of these data sources. OnDataQuery fills them in whatever order
		/// the answers arrive and only builds the list once none is null.
		/// </summary>
		LJDtTaskDailyCfg		_cfgTask = null;
		LJDtTask 				_dtTask = null;
		LJDtPlayerMe			_playerMe = null;

		/// <summary>
		/// Holds one wrapper per shown row, in row order, so the index stored in a button's
		/// userData is also the position of that row's wrapper here.
		/// </summary>
		List<TaskWrapper>		_taskWrappers = new List<TaskWrapper>();

		public LJUIPanelTaskDaily(int id):base(id){}
		
		/// <summary>
		/// Compared against a config tab's EventType in FliterTask. vipMonthCard tasks are hidden
		/// when the player has no month cards, and AwardXdl tasks are limited to an hour window.
		/// </summary>
		public enum taskType : byte
		{
			vipMonthCard		=	101,
			AwardXdl			=	100,
		}

		/// <summary>
		/// Runs the one-time setup. The label and the list stay hidden until data arrives. The task
		/// change handler registered here must be removed again by the matching message in Destroy.
		/// </summary>
		public override void IntialValues()
		{
			_scrollList	= FindWidget<LJUIScrollist>("ScrollPanel");
			_completeSound = FindWidget<LJUISound>("LJUIActivity");
			_labelTaskOver = FindWidget<LJUILabel>("LJUILabelDailyOver");
			_scrollListGo = FindChild("LJUIScrollPanelLevelUp",cachedTransform).gameObject;

			// FillData makes the list visible only after its rows exist. The completion label is
			// shown only when filtering leaves nothing.
			_labelTaskOver.Visible	=	false;
			UIUtils.SetActive(_scrollListGo,false);

			// Requests every config entry with QPAll. The answer arrives later in OnDataQuery,
			// where it fills _cfgTask.
			LJGame.Instance.SendMessage(this,MsgTarget.Data,
			                            new LJMsgDtQuery(LJDataGlobal.IdDtCfgTaskDaily, OnDataQuery, new LJData.QPAll())
			                            );
			LJGame.Instance.SendMessage(this, MsgTarget.Data, 
			                            new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtTask, OnDataChange)
			                            );
		}
		
		/// <summary>
		/// Every time the panel is shown, task progress and player data are queried again, so the
		/// rows reflect current values. Each answer can trigger a full rebuild in OnDataQuery.
		/// </summary>
		public override void OnPanelShow()
		{
			_scrollList.ResetPosition();
			LJGame.Instance.SendMessage(this,MsgTarget.Data,
			                            new LJMsgDtQuery(LJDataGlobal.IdDtTask, 
			                             OnDataQuery, 
			                             new LJDtTask.QPTaskDailyInfo())
			                            );
			LJGame.Instance.SendMessage(this,MsgTarget.Data,
			                            new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, 
			                             OnDataQuery, 
			                             new LJDtPlayer.QPBase())
			                            );

			//如果凌晨重置了，发送更新消息。
			if (LJResetManager.Instance.GetState(LJResetManager.ResetType.Quest))
			{
				// When the reset manager reports a Quest reset, a second task query with Refresh
				// set goes out after the plain one. Both answers reach OnDataQuery, so the list
				// can be rebuilt twice in a row.
				LJDtTask.QPTaskDailyInfo tqp = new LJDtTask.QPTaskDailyInfo();
				tqp.Refresh = true;
				LJGame.Instance.SendMessage(this,MsgTarget.Data,
				                            new LJMsgDtQuery(LJDataGlobal.IdDtTask, 
				                             OnDataQuery, 
				                             tqp)
				                            );
			}
		}
		
		/// <summary>
		/// While the scale animation is unfinished, this only sets delayDestroy and returns early,
		/// so on that call nothing below runs and the change handler stays registered.
		/// </summary>
		public override void Destroy()
		{	
			if(!isScaleDone)
			{
				delayDestroy =true;
				return;
			}

			// Removes the handler added in IntialValues, so later task changes no longer call
			// OnDataChange on this panel.
			LJGame.Instance.SendMessage(this, MsgTarget.Data, 
			                            new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtTask, OnDataChange)
			                            );

			_scrollList = null;
			_scrollListGo = null;
			_completeSound = null;
			_labelTaskOver = null;

			// Each wrapper's Release destroys its images before the list itself is cleared and
			// dropped.
			if(_taskWrappers != null)
			{
				for(int i = 0; i < _taskWrappers.Count; ++i)
				{
					_taskWrappers[i].Release();
					_taskWrappers[i] = null;
				}

				_taskWrappers.Clear();
				_taskWrappers = null;
			}

			_cfgTask = null;
			_dtTask = null;
			_playerMe = null;

			// The base teardown runs last, after this panel has released its own references.
			base.Destroy();
		}
		
		/// <summary>
		/// Only task data changes are acted on, and each change parameter is checked separately. A
		/// completion notice plays the sound, opens the task complete panel and queries the task
		/// data again. A monitor result only queries again. Both queries lead back through
		/// OnDataQuery to FillData.
		/// </summary>
		void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
		{
			// Change notices that arrive once the panel's transform is gone are ignored.
			if(cachedTransform == null)
			{
				return;
			}
			if (data is LJDtTask) 
			{
				for(int i = 0; i < changeParams.Count; ++i)
				{
					var cp = changeParams[i];
					if(cp is LJDtTask.OPTaskDailyCompleteNotice)
					{
						if(_completeSound != null)
						{
							_completeSound.Play();
						}

						LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.TASK_COMPLETE, true, false,false);

						LJGame.Instance.SendMessage(this,MsgTarget.Data,
						                            new LJMsgDtQuery(LJDataGlobal.IdDtTask, 
						                             OnDataQuery, 
						                             new LJDtTask.QPTaskDailyInfo())
						                            );
					}
					if(cp is LJDtTask.OPTaskDailyMonitorRes)
					{
						LJGame.Instance.SendMessage(this,MsgTarget.Data,
						                            new LJMsgDtQuery(LJDataGlobal.IdDtTask, 
						                             OnDataQuery, 
						                             new LJDtTask.QPTaskDailyInfo())
						                            );
					}
				}
			}
		}
		
		/// <summary>
		/// Serves as the shared callback for all three queries. The type tests store each answer in
		/// its matching field. Once all three are cached, any later answer of one type rebuilds the
		/// list using the cached copies of the other two.
		/// </summary>
		void OnDataQuery(LJData data)
		{
			if(data is LJDtTaskDailyCfg)
			{
				_cfgTask = data as LJDtTaskDailyCfg;
			}
			if(data is LJDtTask)
			{
				_dtTask = data as LJDtTask;
            }
            if (data is LJDtPlayerMe)
            {
                _playerMe = data as LJDtPlayerMe;
            }
			if(_cfgTask != null && _dtTask != null && _playerMe != null)
			{
				FillData();
			}
		}
		
		/// <summary>
		/// Rebuilds the list from scratch. It drops the old wrappers and scroll items, then appends
		/// one row for each filtered task that has a config tab.
		/// </summary>
		void FillData()
		{
			_taskWrappers.Clear();
			
			_scrollList.ClearItem();
			_scrollList.CreateItems (0, ItemName);

			List<LJTaskInfo> taskInfosFiltered = FliterTask(_dtTask.TaskDailyInfos);
			if(taskInfosFiltered == null)
			{
				_labelTaskOver.Visible =false;
				return;
			}
			else
			{
				// The completion label is shown only when filtering leaves zero tasks, for example
				// when every task is complete and already rewarded.
				_labelTaskOver.Visible =taskInfosFiltered.Count==0;
			}

			// Counts appended rows, not filtered tasks. A task without a config tab does not
			// advance it, so row names, userData values and _taskWrappers positions stay in step.
			int			index = 0;
			foreach(LJTaskInfo taskInfo in taskInfosFiltered)
			{
				int taskId = taskInfo.TaskId;
				LJDtTaskDailyTab taskTab = _cfgTask.GetTab(taskId) as LJDtTaskDailyTab;
				if(taskTab == null) 
				{
					continue;
				}
				
				_scrollList.AppendItem(ItemName, -1);
				
				// The widget lookups below address the new row by ItemName followed by index.
				string _itemName = ItemName + index;
				TaskWrapper tw = new TaskWrapper();
				tw.LabelTaskName = _scrollList.FindWidget<LJUILabel> (_itemName, "LJUILabelArmyName");
				tw.LabelTaskInfo = _scrollList.FindWidget<LJUILabel> (_itemName, "LJUILabelTaskInfo");
				tw.LabelDicReward = _scrollList.FindWidget<LJUILabel> (_itemName, "LJUILabelTaskAward");
				tw.LabelReward1 = _scrollList.FindWidget<LJUILabel> (_itemName, "LJUILabelTaskAwardValue1");
				tw.LabelReward2 = _scrollList.FindWidget<LJUILabel> (_itemName, "LJUILabelTaskAwardValue2");
				tw.LabelReward3 = _scrollList.FindWidget<LJUILabel> (_itemName, "LJUILabelTaskAwardValue3");
				tw.LabelProgress = _scrollList.FindWidget<LJUILabel> (_itemName, "LJUILabelTaskNumber");
				tw.ImgReward1 = _scrollList.FindWidget<LJUIImage> (_itemName, "LJUIImageCoinIcon");
				tw.ImgReward2 = _scrollList.FindWidget<LJUIImage> (_itemName, "LJUIImageOtherIcon");
				tw.ImgReward3 = _scrollList.FindWidget<LJUIImage> (_itemName, "LJUIImageElseIcon");
				tw.ImgSide1 = _scrollList.FindWidget<LJUIImage> (_itemName, "LJUIImageCoinSide");
				tw.ImgSide2 = _scrollList.FindWidget<LJUIImage> (_itemName, "LJUIImageOtherSide");
				tw.ImgSide3 = _scrollList.FindWidget<LJUIImage> (_itemName, "LJUIImageElseSide");
				tw.ImgTaskIcon = _scrollList.FindWidget<LJUIImage> (_itemName, "LJUIImageRankFigure");
				tw.ImgState = _scrollList.FindWidget<LJUIImage> (_itemName, "LJUIImageAwardGain");
				tw.ImgBg1 = _scrollList.FindWidget<LJUIImage> (_itemName, "LJUIImageTopRankBg1");
				tw.ImgBg2 = _scrollList.FindWidget<LJUIImage> (_itemName, "LJUIImageTopRankBg2");
				tw.BtnTask = _scrollList.FindWidget<LJUIButton> (_itemName, ItemName + index);
				// The row index is stored as a string. OnClickTaskBtn and OnClickGoBtn turn it
				// back into a number with Convert.ToInt32 and use it to index _taskWrappers.
				tw.BtnTask.userData = (index).ToString();
				tw.BtnTask.AddMsgHandler(OnClickTaskBtn);
				tw.BtnGo = _scrollList.FindWidget<LJUIButton> (_itemName, "LJUIButtonGo");
				tw.BtnGo.userData = (index).ToString();
				tw.BtnGo.AddMsgHandler(OnClickGoBtn);

				// The config's award id is passed as the drop bag id, which TaskWrapper.FillData
				// uses to look up the reward items.
				int awardId = taskTab.AwardId;
				tw.FillData (this,taskId,taskInfo.IsComplete,taskInfo.IsAward,taskInfo.CurrentValue,taskTab,awardId,_playerMe);

				_taskWrappers.Add(tw);

				++index;
			
			}
			// Reached only after every row is built, so the list never shows partly filled.
			UIUtils.SetActive(_scrollListGo,true);
		}

		/// <summary>
		/// Uses two passes. The first copies completed but unclaimed tasks in input order. The
		/// second adds incomplete tasks, skipping those without a tab, vipMonthCard tasks when the
		/// player has no month cards, and AwardXdl tasks outside their hour window. Completed tasks
		/// that are already rewarded are never returned. Finally, the AwardXdl task that starts
		/// soonest is appended unless an unclaimed completed AwardXdl task is already present.
		/// </summary>
		List<LJTaskInfo> FliterTask(List<LJTaskInfo> datas)
		{
			List<LJTaskInfo> ret = new List<LJTaskInfo>();

			// Set when a completed but unclaimed AwardXdl task is in the list. It suppresses the
			// upcoming AwardXdl preview added at the end.
			bool isVipTaskComplate = false;
			//复制已完成任务
			for (int i = 0; i < datas.Count; i++)
			{
				if (datas[i].IsComplete)
				{
					if(!datas[i].IsAward)
					{
						LJDtTaskDailyTab taskTab = _cfgTask.GetTab(datas[i].TaskId) as LJDtTaskDailyTab;
						if(taskTab != null && taskTab.EventType==(int)taskType.AwardXdl)
						{
							isVipTaskComplate = true;
						}
						ret.Add(datas[i]);
					}
				}
			}
			//时间过滤
			LJTaskInfo last = null;
			// Starts at 24, which is above any hour of the day (0 to 23), so the first
			// not-yet-started task always qualifies.
			int recentHour = 24;
			for (int i = 0; i < datas.Count; i++)
			{
				if (datas[i].IsComplete)
				{
					continue;
				}

				LJDtTaskDailyTab taskTab = _cfgTask.GetTab(datas[i].TaskId) as LJDtTaskDailyTab;
				if(taskTab == null){continue;}

				if(taskTab.EventType == (int)taskType.vipMonthCard)
				{
					if (_playerMe.MonthCards <= 0)
					{
						continue;
					}
				}
				if(taskTab.EventType == (int)taskType.AwardXdl)
				{
					if(taskTab.Parameters == null || taskTab.Parameters.Length == 0)
					{
						continue;
					}
					// Parameters holds a start hour and an end hour. With "12,14": at server hour
					// 10 the task becomes a preview candidate and is skipped, at hour 13 it is
					// added, and at hour 14 the check 14 >= 14 skips it. The start hour is
					// included and the end hour is excluded.
					string[]  p = taskTab.Parameters.Split(',');
					int hour = int.Parse(p[0]);
					if(p.Length != 2) 
					{
						continue;
					}
					// Keeps the earliest start still ahead. At hour 10, with tasks starting at 18
					// and then 12, recentHour drops to 18 and then to 12, and last ends up as the
					// task starting at 12. Because the test is strict, the first of two equal
					// start hours is kept.
					if (LJTime.ServerTime.Hour < hour)
					{
						//火热，记录离现在最近
						if(recentHour > hour)
						{
							recentHour = hour;
							last = datas[i];
						}
					}

					if(LJTime.ServerTime.Hour < hour)
					{
						continue;
					}
					if (LJTime.ServerTime.Hour >= int.Parse(p[1]))
					{
						continue;
					}
				}

				ret.Add(datas[i]);
			}
			// At most one preview row is added, always after every other row.
			if(!isVipTaskComplate && last!=null)
			{
				ret.Add(last);
			}
			return ret;
		}
		
		/// <summary>
		/// Acts only on rows that are complete and unclaimed. The event type and drop id are stored
		/// in the LJUIDataTask singleton, and the hero quality there is reset to 0, before the
		/// reward operation for this task id is sent.
		/// </summary>
		void OnClickTaskBtn(object data)
		{
			LJUIButton selectLJUIButton = data as LJUIButton;
			int index = Convert.ToInt32 (selectLJUIButton.userData);
			if (_taskWrappers[index].IsComplete && !_taskWrappers[index].IsGetReward)
			{
				LJUIDataTask.Instance.TaskEventType = _taskWrappers[index].EventType;
				LJUIDataTask.Instance.DropId = _taskWrappers[index].DropBagId;
				LJUIDataTask.Instance.RewardHeroQuality = 0;
	
				LJDtTask.OPTaskDailyReward or = new LJDtTask.OPTaskDailyReward();
				or.TaskId = _taskWrappers[index].TaskId;
				LJGame.Instance.SendMessage(this,MsgTarget.Data,
			                            new LJMsgDtOperation(LJDataGlobal.IdDtTask, or));
			}
		}
		
		/// <summary>
		/// Passes the click to the clicked row's wrapper, found through the index kept in the
		/// button's userData.
		/// </summary>
		void OnClickGoBtn(object data)
		{
			LJUIButton selectLJUIButton = data as LJUIButton;
			int index = Convert.ToInt32 (selectLJUIButton.userData);
			_taskWrappers[index].GoQuest();
		}
		
		/// <summary>
		/// Carries one row's task state, copied from the data, and that row's widget references.
		/// FillData sets both, GoQuest navigates using EventType and Parameters, and Release
		/// destroys the images.
		/// </summary>
		private class TaskWrapper
		{
			public LJTaskEventTypeEnum	EventType;
			public int TaskId;
			public bool IsComplete;
			public bool IsGetReward;
			public int CurProgress;
			public string Parameters;
			
			/// <summary>
			/// DropBagId comes from the config's award id. DropNum is set only for SweepTicket
			/// tasks.
			/// </summary>
			public int DropBagId;
			public int DropNum;
			
			public LJUILabel LabelTaskName;
			public LJUILabel LabelTaskInfo;
			public LJUILabel LabelDicReward;
			public LJUILabel LabelReward1;
			public LJUILabel LabelReward2;
			public LJUILabel LabelReward3;
			public LJUILabel LabelProgress;
			public LJUIImage ImgReward1;
			public LJUIImage ImgReward2;
			public LJUIImage ImgReward3;
			public LJUIImage ImgSide1;
			public LJUIImage ImgSide2;
			public LJUIImage ImgSide3;
			public LJUIImage ImgTaskIcon;
			public LJUIImage ImgState;
			public LJUIImage ImgBg1;
			public LJUIImage ImgBg2;
			public LJUIButton BtnTask;
			public LJUIButton BtnGo;
			
			public void FillData(LJUIPanelTaskDaily panel,int taskId, bool isComplete,bool isGetReward, int curProgress,LJDtTaskDailyTab taskTab, int dropBagId,LJDtPlayerMe _playerMe)
			{
				EventType	=	(LJTaskEventTypeEnum)taskTab.EventType;
				TaskId = taskId;
				IsComplete = isComplete;
				IsGetReward = isGetReward;
				CurProgress	=	curProgress;
				Parameters	=	taskTab.Parameters;
				DropBagId	=	dropBagId;

				if(LabelTaskName != null)
				{
					LabelTaskName.SetTextByKeyWord(taskTab.TaskName,string.Empty,string.Empty);
				}

				if(LabelTaskInfo != null)
				{
					LabelTaskInfo.SetTextByKeyWord(taskTab.TaskInfo,string.Empty,string.Empty);
				}
			
				
				// The progress text is capped at CompleteValue. With CompleteValue 5, a progress
				// of 7 shows "5/5" and a progress of 3 shows "3/5". The label is hidden once the
				// task is complete.
				if(LabelProgress != null)
				{
					LabelProgress.SetVisible(!isComplete);

					if(curProgress >= taskTab.CompleteValue)
					{
						LabelProgress.SetText(string.Format("{0}/{1}",taskTab.CompleteValue,taskTab.CompleteValue),0);
					}
					else
					{
						LabelProgress.SetText(string.Format("{0}/{1}",curProgress,taskTab.CompleteValue),0);
					}
				}

				// Picks one of three visual states. A claimable row shows the state image and the
				// second background and hides Go. A row whose CompleteValue is 0 hides both Go and
				// its progress. Any other row shows Go. The button's tween always targets the
				// background that is visible.
				if(isComplete && !isGetReward)
				{
					ImgState.Visible = true;			
					ImgBg1.Visible = false;
					ImgBg2.Visible = true;
					BtnGo.Visible = false;
					BtnTask.SetTweenTarget(ImgBg2.GetTweenObj());
				}
				else if(taskTab.CompleteValue == 0)
				{
					ImgState.Visible = false;
					ImgBg1.Visible = true;
					ImgBg2.Visible = false;
					BtnGo.Visible = false;
					LabelProgress.SetVisible(false);
					BtnTask.SetTweenTarget(ImgBg1.GetTweenObj());
				}
				else
				{
					ImgState.Visible = false;
					ImgBg1.Visible = true;
					ImgBg2.Visible = false;
					BtnGo.Visible = true;
					BtnTask.SetTweenTarget(ImgBg1.GetTweenObj());
				}

				if(ImgTaskIcon != null)
				{
					ImgTaskIcon.SetIcon(taskTab.TaskIcon);
				}
				// Runs after the state choice above, so Share rows never show Go, whatever their
				// state.
				if(EventType==LJTaskEventTypeEnum.Share)
				{
					BtnGo.Visible = false;

				}
				// The SweepTicket reward is taken from the game master tab's sweep ticket item,
				// and its count from the DailySweepNum of the player's VIP level. Only slot 1 is
				// filled, and the drop bag is not used.
				if(EventType==LJTaskEventTypeEnum.SweepTicket)
				{
					LJDtPItemTab itemTabFirst =  LJUIUtils.Instance.GetItemTab(LJUIUtils.Instance.GetGameMasterTab().SweepTicketId);
					if(itemTabFirst != null)
					{
						int icon = itemTabFirst.IconResId;
						string side = LJUIUtils.Instance.GetItemBIconByQuality((LJItemTypeEnum)itemTabFirst.Type,itemTabFirst.Quality);
                        DropNum = LJUIUtils.Instance.GetVipTab((int)_playerMe.VipLevel).DailySweepNum;
						LabelReward1.SetText("x"+ DropNum,0);
						ImgReward1.SetIcon(icon);
						ImgSide1.SetSpriteByName(side);
						ImgSide1.Visible = true;
						ResizeExpIcon(icon,ImgReward1);
					}
					
				}
				else
				{
					// The first three drop items fill slots 1 to 3 in order. Any later items are
					// not shown, and slots without an item are left untouched.
					List<LJUIUtils.LJDropItem> dropItems = LJUIUtils.Instance.GetDropItems(dropBagId);
					for(int i = 0; i < dropItems.Count; ++i)
					{
						int itemIcon = dropItems[i].itemIcon;
						int itemMaskIcon = dropItems[i].itemMaskIcon;
						int itemNum = dropItems[i].itemNum;
						string itemQualityName = dropItems[i].itemQualityName;
						LJDropDownEnum DropType = dropItems[i].DropType;
						
						// isDrop is true here, so every filled slot also shows its quality frame.
						bool isDrop = true;
						if(i == 0)
						{
							ImgReward1.SetIcon(itemIcon);					
							LabelReward1.SetText("x"+ itemNum,0);
							ImgSide1.SetSpriteByName(itemQualityName);
							ImgSide1.Visible = isDrop;
							ResizeExpIcon(itemIcon,ImgReward1);
						}
						if(i == 1)
						{
							ImgReward2.SetIcon(itemIcon);					
							LabelReward2.SetText("x"+ itemNum,0);
							ImgSide2.SetSpriteByName(itemQualityName);
							ImgSide2.Visible = isDrop;
							ResizeExpIcon(itemIcon,ImgReward2);
						}
						if(i == 2)
						{
							ImgReward3.SetIcon(itemIcon);					
							LabelReward3.SetText("x"+ itemNum,0);
							ImgSide3.SetSpriteByName(itemQualityName);
							ImgSide3.Visible = isDrop;
							ResizeExpIcon(itemIcon,ImgReward3);
						}
					}
				}	
			}
			
			private void ResizeExpIcon(int iconId, LJUIImage img)
			{
			}
			
			/// <summary>
			/// For an event type with a destination, this first hides the fixed panel set in
			/// HidePanel, then opens that event type's panel or fight. An event type with an empty
			/// branch does nothing at all, not even the hiding.
			/// </summary>
			public void GoQuest()
			{
				if (EventType == LJTaskEventTypeEnum.FightPVE)
				{
				}
				else if (EventType == LJTaskEventTypeEnum.PassMission
					|| EventType == LJTaskEventTypeEnum.MissionNumber
					|| EventType == LJTaskEventTypeEnum.PassMap)
				{
					
				}
				else if (EventType == LJTaskEventTypeEnum.RandomMission)//随机关卡
				{
					HidePanel();

					// The first comma-separated field of Parameters picks the target: 1 opens the
					// general map, 2 the elite map, and 3 the activity fight. Any other value only
					// hides the panels.
					string[] info = Parameters.Split(',');
					int type = Convert.ToInt32(info[0]);
					if(type == 1)
					{
						LJMapManager.Instance.ShortcutMap(LJMapType.General);
					}
					else if(type == 2)
					{
						LJMapManager.Instance.ShortcutMap(LJMapType.Elite);
					}
					else if(type == 3)
					{
						LJUIHelperFight.Instance.GoToFight(LJFightType.ActivityFgiht);
					}
					else
					{
					}
				}
				else if (EventType == LJTaskEventTypeEnum.GetHero
					|| EventType == LJTaskEventTypeEnum.HeroQulityUp)
				{
		
				}
				else if (EventType == LJTaskEventTypeEnum.FightPVP)
				{
					HidePanel();
					LJUIHelperFight.Instance.GoToFight(LJFightType.PvpFight);
				}
				else if (EventType == LJTaskEventTypeEnum.CharLevelUp)
				{
				}
				else if (EventType == LJTaskEventTypeEnum.GoldChange)
				{
					HidePanel();
					LJUIUtils.Instance.ShowPanel(98,true,false,false);
				}
				else if (EventType == LJTaskEventTypeEnum.BoxDraw)
				{
					HidePanel();
					LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.LBOX,true,false,false);
				}
				else if (EventType == LJTaskEventTypeEnum.SkillUp)
				{
					HidePanel();
					LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.LHERO_INFO,true,false,false);
				}
				else if (EventType == LJTaskEventTypeEnum.EquStrengthen)
				{
					HidePanel();
					LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.LHERO_INFO,true,false,false);
				}
				else if (EventType == LJTaskEventTypeEnum.AwardXdl)
				{
				}
				else if (EventType == LJTaskEventTypeEnum.VipMonthCard)
				{
				}
				else if (EventType == LJTaskEventTypeEnum.Expedition)
				{
					HidePanel();
					LJUIHelperFight.Instance.GoToFight(LJFightType.ExpeditionFight);
				}
				else if (EventType == LJTaskEventTypeEnum.ActivityNumber)
				{
					HidePanel();
					LJUIHelperFight.Instance.GoToFight(LJFightType.ActivityFgiht);
				}
				else if (EventType == LJTaskEventTypeEnum.SweepTicket)
				{
										
				}
				else if (EventType == LJTaskEventTypeEnum.Labyrinth)
				{
					HidePanel();
					LJUIHelperFight.Instance.GoToFight(LJFightType.MazeFight,string.Empty);
				}
				else if (EventType == LJTaskEventTypeEnum.FriendPresentXdl)
				{
                    HidePanel();
                    LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.LFRIEND, true, false, false);
				}
				else if (EventType == LJTaskEventTypeEnum.Share)
				{
				
				}
				else if (EventType == LJTaskEventTypeEnum.AllianceMap)
				{
					HidePanel();
					LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.ALLIANCE_MAP,true,false,true);
				}
				else if (EventType == LJTaskEventTypeEnum.ExclusiveRob)
				{
					HidePanel();
					LJUIHelperFight.Instance.GoToFight(LJFightType.PlunderFight);
				}
				else 
				{
				}
			}
			
			/// <summary>
			/// Closes a fixed list of panels, some by named id and some by raw number, so the
			/// destination opened by GoQuest is not left underneath them.
			/// </summary>
			public void HidePanel()
			{
				LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.LUPGRADE);
				LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.LMALL);
				LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.LQUEST_VIP);
				LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.LEXCHANGE_1);
				LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.LGUILD_SHOP_EXCHANGE);
				LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.LGUILD_SHOP_MELT);
				LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.LGUILD_SHOP_RESONANCE);
				LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.LGUILD_PLUNDER);
				LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.LSIGNIN);
				LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.LlOGIN_16);
				LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.LlOGIN_17);
				LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.LlOGIN_18);
				LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.LlOGIN_19);
				LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.LlOGIN_20);
				LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.LlOGIN_21);
				LJUIUtils.Instance.HidePanel(57);
				LJUIUtils.Instance.HidePanel(65);
				LJUIUtils.Instance.HidePanel(84);
				LJUIUtils.Instance.HidePanel(61);
				LJUIUtils.Instance.HidePanel(62);
				LJUIUtils.Instance.HidePanel(42);
				LJUIUtils.Instance.HidePanel(43);
				LJUIUtils.Instance.HidePanel(122);
				LJUIUtils.Instance.HidePanel(123);
			}

			/// <summary>
			/// Labels and buttons are only dropped, while each image is destroyed first. The null
			/// checks let this run safely on a wrapper whose lookups did not all succeed.
			/// </summary>
			public void Release()
			{
				LabelTaskName = null;
				LabelTaskInfo = null;
				LabelDicReward = null;
				LabelReward1 = null;
				LabelReward2 = null;
				LabelReward3 = null;
				LabelProgress = null;
				if(ImgReward1 != null)
				{
					ImgReward1.Destroy();
					ImgReward1 = null;
				}
				if(ImgReward2 != null)
				{
					ImgReward2.Destroy();
					ImgReward2 = null;
				}
				if(ImgReward3 != null)
				{
					ImgReward3.Destroy();
					ImgReward3 = null;
				}
				if(ImgSide1 != null)
				{
					ImgSide1.Destroy();
					ImgSide1 = null;
				}
				if(ImgSide2 != null)
				{
					ImgSide2.Destroy();
					ImgSide2 = null;
				}
				if(ImgSide3 != null)
				{
					ImgSide3.Destroy();
					ImgSide3 = null;
				}
				if(ImgTaskIcon != null)
				{
					ImgTaskIcon.Destroy();
					ImgTaskIcon = null;
				}
				if(ImgState != null)
				{
					ImgState.Destroy();
					ImgState = null;
				}
				if(ImgBg1 != null)
				{
					ImgBg1.Destroy();
					ImgBg1 = null;
				}
				if(ImgBg2 != null)
				{
					ImgBg2.Destroy();
					ImgBg2 = null;
				}
				BtnTask = null;
				BtnGo = null;
			}
		}
	}
}
