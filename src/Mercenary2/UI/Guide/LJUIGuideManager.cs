/*
 * Runs in-game tutorial guides as a singleton message handler. The first null message before setup
 * calls loadData, which queries trigger config, player, task and guide data; OnDataQueried runs
 * initData once both trigger config and player data have arrived. Trigger messages then go through
 * DoCheck, which matches configured trigger strings, checks each guide's activation conditions and
 * starts the first that passes. Finish messages record completion and follow each guide's next id.
 * CheckGuideIsFinish reads the shared overGroupList and doneGuideList, and Update must be called
 * repeatedly to drain the deferred building-guide and stay-panel queues.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.CameraManager;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Logic.Battle;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Manager;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.TalkingDataShareSdk;
using UnityEngine;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Guide
{
public partial class LJUIGuideManager : IMsgHandler
{
	/// <summary>
	/// Queue entry for a guide that waits on a named panel. IsRunning records that ShowGuidePanel
	/// was already called, so ProcessStayPanel does not restart the guide on every pass.
	/// </summary>
	class StayPanelInfo
	{
		public string PanelName { get; set; }
		public int GuideId { get; set; }
		public bool IsRunning { get; set; }
	}

	/// <summary>
	/// The building guide ProcessBuildGuide is holding. isRunning stops it from being started again
	/// once the city camera is enabled.
	/// </summary>
	class CacheGuideInfo
	{
		public int Id;
		public bool isRunning = false;
	}

	private LJUIGuideManager()
	{
		
	}
	
	/// <summary>
	/// Created lazily on the first read of Instance; the private constructor leaves that getter as
	/// the only way to build one.
	/// </summary>
	private static LJUIGuideManager handler = null;
	public static LJUIGuideManager Instance
	{
		get
		{
			if (handler == null) handler = new LJUIGuideManager();
			return handler;
		}
	}

	/// <summary>
	/// Trigger config keyed by guide id. It is null until queried and after Relogin, and
	/// CheckGuideCanActive and checkGuideIsRepeat call GetTab on it directly, so they need setup to
	/// have finished.
	/// </summary>
	public LJDtGuideTriggerCfg guideTriggerCfg = null;
	private LJDtFunctionOpenCfg funOpenCfg;
	private List<LJDtPVEMap> _pveMaps = null;
	private LJDtPlayerMe playerMe = null;
	private LJDtTask dtTask = null;
	/// <summary>
	/// Set by OnGuideFinish from the finished guide's repeat flag; while true, that completion is
	/// not recorded.
	/// </summary>
	public bool bIsRepeat = false;
	/// <summary>
	/// Becomes true in OnDataQueried once trigger config and player data are both present;
	/// HandleMsg, DoCheck and CheckGuideTrigger do nothing before then.
	/// </summary>
	public bool inited = false;
	/// <summary>
	/// Copied from player data in initData; while false, HandleMsg drops every guide message.
	/// </summary>
	public bool guideSwitch;
	private StayPanelInfo curStayInfo = null;
	private CacheGuideInfo curRunGuide = null;
	
	private const string GuidePanel = "LJUIPanelGuide";
	/// <summary>
	/// Guide id to trigger text, read by CheckGuideTrigger as '|'-separated entries of the form
	/// "type,value".
	/// </summary>
	public Dictionary<int,string> triggerInfoMap = new Dictionary<int,string>();
	public Dictionary<int, string> activeInfoMap = new Dictionary<int, string>();
	public Dictionary<int, string> overInfoMap = new Dictionary<int, string>();
	/// <summary>
	/// Guide id to its configured NextId; OnGuideFinish treats any value of 0 or less as having no
	/// successor.
	/// </summary>
	public Dictionary<int, int> nextGuideIdMap = new Dictionary<int, int>();
	
	//判断该节点可以触发的面板列表
	public Dictionary<int, string> canActivePanelMap = new Dictionary<int, string>();

	//组需要的属性
	public Dictionary<int,GroupItem> groupMap = new Dictionary<int,GroupItem>();
	/// <summary>
	/// Group ids counted as finished, which makes every guide in those groups count as finished.
	/// destoryGuidePanel compares its count with groupMap's.
	/// </summary>
	public List<int> overGroupList = new List<int>();

	/// <summary>
	/// Finished ids from the player's finish list and from guide data; checkGuideCanFinish refuses
	/// ids already listed here.
	/// </summary>
	public List<int> overGuideList = new List<int>();

	/// <summary>
	/// Also gains each non-repeat guide finished in this session; CheckGuideIsFinish consults it.
	/// </summary>
	public List<int> doneGuideList = new List<int>();  //服务器保存的数据

	public const string OverGuideIds = "OverGuideIds";

	public int CurTriggerValue = -1;
	private bool isShowGuide = false;
	private List<StayPanelInfo> cacheStay = new List<StayPanelInfo>();
	/// <summary>
	/// Building-open guides that passed activation while the city camera was off; ProcessBuildGuide
	/// takes them one at a time, in order.
	/// </summary>
	private List<int> buildGuideId = new List<int>();

	#region MonoBehaviour Overrides

	/// <summary>
	/// 初始化
	/// </summary>
	/// <returns></returns>
	public bool Initialize()
	{
		if (inited)
		{
			return true;
		}

		return true;
	}

	public void Relogin(){
		// Clearing this flag lets HandleMsg's null-message path run loadData again for the next
		// player.
		inited = false;
		playerMe = null;
		guideTriggerCfg = null;
		doneGuideList.Clear();
		overGuideList.Clear();
		overGroupList.Clear();
		groupMap.Clear();
		dtTask = null;
		//删除监听
		LJGame.Instance.SendMessage(
			this,
			MsgTarget.Data,
			new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
		// Removes the second of the two change handlers that loadData registers. The trigger,
		// active and group maps are not cleared here because initTriggerAndActiveInfo rebuilds
		// them.
		LJGame.Instance.SendMessage(
			this,
			MsgTarget.Data,
			new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtTask, OnDataChange));
	}

	/// <summary>
	/// 初始化数据
	/// </summary>
	public void loadData(){
		//查询引导数据
		LJGame.Instance.SendMessage(
			this,
			MsgTarget.Data,
			new LJMsgDtQuery(LJDataGlobal.IdDtCfgGuideTrigger, OnDataQueried, new LJData.QPAll()));
		
		
		//查询UserInfo数据
		LJGame.Instance.SendMessage(
			this,
			MsgTarget.Data,
			new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQueried, new LJDtPlayer.QPBase()));
		//查询PlayerMe数据
		LJGame.Instance.SendMessage(
			this,
			MsgTarget.Data,
			new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQueried, new LJDtPlayerMe.QPPVEMap()));
		
		LJGame.Instance.SendMessage(
			this,
			MsgTarget.Data,
			new LJMsgDtQuery(LJDataGlobal.IdDtGuide, null, new LJData.QPAll()));
		
		//查询TaskInfo数据
		LJGame.Instance.SendMessage(
			this,
			MsgTarget.Data,
			new LJMsgDtQuery(LJDataGlobal.IdDtTask, OnDataQueried, new LJDtTask.QPTaskDailyInfo()));
		
		//查询引导数据
		LJGame.Instance.SendMessage(
			this,
			MsgTarget.Data,
			new LJMsgDtQuery(LJDataGlobal.IdDtCfgGuideTrigger, OnDataQueried, new LJData.QPAll()));
		
		
		//监听引导数据的变化
		LJGame.Instance.SendMessage(
			this,
			MsgTarget.Data,
			new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
		//监听任务数据的变化
		LJGame.Instance.SendMessage(
			this,
			MsgTarget.Data,
			new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtTask,OnDataChange));
		
		//查询Guide数据
		LJGame.Instance.SendMessage(
			this,
			MsgTarget.Data,
			new LJMsgDtQuery(LJDataGlobal.IdDtGuide,OnDataQueried,new LJData.QPAll()));
	}

	/// <summary>
	/// Checks the building-guide queue first, then the stay-panel queue; each call advances each
	/// queue by at most one step.
	/// </summary>
	public void Update()
	{
		ProcessBuildGuide();
		ProcessStayPanel();
	}

	#endregion

	#region IMsgHandler Overrides

	/// <summary>
	/// A null message before setup starts the data load. After setup, nothing is handled while
	/// guideSwitch is off, and a null message matches none of the type checks.
	/// </summary>
	public void HandleMsg(object sender, LJMsgArgs arg)
	{
		if (!inited && null == arg)
		{
			loadData();
			return;
		}
		if (!inited || !guideSwitch)
		{
			return;
		}
		if (arg is LJMsgGuideTtigger)
		{
			HandleOperationMsg(sender, arg as LJMsgGuideTtigger);
		}
		else if (arg is LJMsgGuideFinish)
		{
			OnGuideFinish(arg as LJMsgGuideFinish);
		}
		else if (arg is LJMsgGuiderSetScreen)
		{
			OnSetScreen(arg as LJMsgGuiderSetScreen);
		}
		else if (arg is LJMsgGuideStart)
		{
			StartGuide(arg as LJMsgGuideStart);
		}
		else if (arg is LJMsgGuideOnFightEnd)
		{
			OnFightEnd(arg as LJMsgGuideOnFightEnd);
		}
	}

	#endregion

	/// <summary>
	/// Starts the named guide directly, skipping trigger matching but still requiring its
	/// activation conditions.
	/// </summary>
	private void StartGuide(LJMsgGuideStart arg)
	{
		if (CheckGuideCanActive(arg.guideId))
		{
			ShowGuidePanel(arg.guideId);
		}
	}

	void clearGuideOverList(){
		overGroupList.Clear();
		overGuideList.Clear();
		doneGuideList.Clear();
	}

	/// <summary>
	/// Messages with no payload are ignored. A Null trigger type only hides the guide panel; every
	/// other type goes to trigger matching.
	/// </summary>
	private void HandleOperationMsg(object sender, LJMsgGuideTtigger arg)
	{
		if (null == arg.Msg)
		{
			return;
		}

		GuideTriggerType triggerType = arg.Msg.trigerType;
		string triggerValue = arg.Msg.trigerValue;

		if (triggerType == GuideTriggerType.Null)
		{
			HideGuidePanel();
			//点击事件
			return;
		}

		DoCheck(triggerType,triggerValue);
	}

	/// <summary>
	/// Re-enables city control first, so it is restored even when the id is 0 or less.
	/// </summary>
	private void OnGuideFinish(LJMsgGuideFinish arg)
	{
		if (!LJBhvCityController.IsEnableControl)
			LJBhvCityController.IsEnableControl = true;
		int guideId = arg.guideId;
		if (0 >= guideId)
		{
			return;
		}
		HideGuidePanel();

		// A repeatable guide is neither added to doneGuideList nor reported, so it can trigger
		// again.
		bIsRepeat = checkGuideIsRepeat(guideId);
		if(!bIsRepeat){
			if(!doneGuideList.Contains(guideId))
				doneGuideList.Add(guideId);
			sendFinishGuideToServer(guideId);
		}

		int nextId = 0;
		if (nextGuideIdMap.ContainsKey(guideId))
		{
			nextId = nextGuideIdMap[guideId];
		}
		if (0 < nextId)
		{
			// When the next guide is already finished or not yet active, OnReload walks further
			// along the NextId chain. For example, after guide 5 with NextId 6: if 6 is done,
			// OnReload(6) follows 6's NextId; otherwise 6 is shown.
			if (CheckGuideIsFinish(nextId) || !CheckGuideCanActive(nextId))
			{
				OnReload(nextId);
			}
			else if (CheckGuideCanActive(nextId))
			{
				ShowGuidePanel(nextId);
			}
			
		}

		destoryGuidePanel();
		
	}

	/// <summary>
	/// Disposes the guide UI when overGroupList holds as many entries as groupMap, for example 3
	/// finished groups against 3 configured groups. Only the counts are compared, not which groups
	/// they are.
	/// </summary>
	void destoryGuidePanel()
	{
		if(overGroupList.Count==groupMap.Count)
		{
			LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIDispose((byte)LJUIDefine.PanelId.UI_GUIDE));
		}
	}

	/// <summary>
	/// Parses OverCondition as comma-separated numbers and compares only the second with val. For
	/// example, "2,1003" with val 1003 returns true for the PreGuideIsFinish or OnFightEnd kinds.
	/// It returns false for already-over ids, missing config, fewer than two numbers or any other
	/// kind.
	/// </summary>
	private bool checkGuideCanFinish(int guideId, int val, GuideOverType overtype)
	{
		if (overGuideList.Contains(guideId))
		{
			return false;
		}
		LJDtGuideTriggerTab cfg = GetGuideCfgTab(guideId);
		if (null == cfg)
		{
			return false;
		}
		List<int> overValueList = null;
		overValueList = LJStringConverter.StringToList<int>(cfg.OverCondition, ',');
		if (2 > overValueList.Count)
		{
			return false;
		}
		int overType = (int)overValueList[0];
		int overValue = overValueList[1];

		switch (overtype)
		{
		case GuideOverType.PreGuideIsFinish:
			if (val == overValue)
			{
				return true;
			}
			break;
		case GuideOverType.OnFightEnd:
			if (overValue == val)
			{
				return true;
			}
			break;
		default:
			break;
		}
		return false;

	}

	/// <summary>
	/// Merges the '|'-separated finished ids from guide data into overGuideList, skipping any
	/// already present.
	/// </summary>
	private void OnGuideResult(LJData data)
	{
		if (data is LJDtGuide)
		{

			LJDtGuide guideDate = data as LJDtGuide;
			List<int> ids = LJStringConverter.StringToList<int>(guideDate.curFinishGuide, '|');
			
			foreach (var id in ids)
			{
				if (!overGuideList.Contains(id))
				{
					overGuideList.Add(id);
				}
			}
		}
	}
	

	private void ResetGameSet()
	{

	}

	/// <summary>
	/// Sets Unity's global time scale; 0 halts scaled time until something sets it again.
	/// </summary>
	private void SetTimeScale(float val)
	{
		Time.timeScale = val;
	}
	
	/// <summary>
	/// CheckGuideTrigger returns null when not set up, so this inited check must come before
	/// guideIds.Count is read.
	/// </summary>
	private void DoCheck(GuideTriggerType triggerType, string triggerValue)
	{
		if (false == inited)
		{
			return;
		}
		List<int> guideIds = CheckGuideTrigger(triggerType, triggerValue);
		if (guideIds.Count <= 0)
		{
			return;
		}
		
		// Guides are tried in match order, and the first one that can activate is shown, which
		// ends the loop. While the city camera is off, building-open guides are queued instead and
		// the loop goes on, so several can be queued from one trigger.
		buildGuideId.Clear();
		for (int i=0; i < guideIds.Count; ++i)
		{
			if (CheckGuideCanActive(guideIds[i]))
			{
				if (triggerType == GuideTriggerType.OnBuildingOpen
					&& !LJCameraManager.Instance.isCityCamerEnable)
				{
					buildGuideId.Add(guideIds[i]);
					continue;
				}

				ShowGuidePanel(guideIds[i]);
				break;
			}
			else
			{
                LJDtGuideTriggerTab guideDtTab = GetGuideCfgTab(guideIds[i]);
                if (null == guideDtTab)
                {
                    continue;
                }
			}
		}
	}

	/// <summary>
	/// Handles one building guide at a time. One call moves the head of the queue into curRunGuide,
	/// a later call shows it once the city camera is enabled, and it is released once
	/// CheckGuideIsFinish reports it done.
	/// </summary>
	void ProcessBuildGuide()
	{
		if (curRunGuide != null)
		{
			if (CheckGuideIsFinish(curRunGuide.Id))
			{
				curRunGuide = null;
			}
			else if (!curRunGuide.isRunning
				&& LJCameraManager.Instance.isCityCamerEnable)
			{
				curRunGuide.isRunning = true;
				ShowGuidePanel(curRunGuide.Id);
			}
		}
		else
		{
			if (buildGuideId.Count == 0)
			{
				return;
			}

			curRunGuide = new CacheGuideInfo();
			curRunGuide.Id = buildGuideId[0];
			curRunGuide.isRunning = false;
			buildGuideId.RemoveAt(0);
			curRunGuide = curRunGuide;
		}
	}
	
	/// <summary>
	/// Releases the current entry once its guide is finished or its panel is no longer shown. An
	/// entry waiting on a panel is started only while that panel is visible and the guide can
	/// activate.
	/// </summary>
	void ProcessStayPanel()
	{
		if (curStayInfo != null)
		{
			if (CheckGuideIsFinish(curStayInfo.GuideId) ||
				!LJUIManager.IsPanelShow(curStayInfo.PanelName))
			{
				curStayInfo = null;
			}
			else if (!curStayInfo.IsRunning &&
				LJUIManager.IsPanelShow(curStayInfo.PanelName)
				&& CheckGuideCanActive(curStayInfo.GuideId))
			{
				curStayInfo.IsRunning = true;
				ShowGuidePanel(curStayInfo.GuideId);
			}
		}
		else
		{
			if (cacheStay.Count <= 0)
			{
				return;
			}

			curStayInfo = cacheStay[0];
			curStayInfo.IsRunning = false;
			cacheStay.RemoveAt(0);
		}
	}
	private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
	{
		if (data is LJDtPlayerMe)
		{
			for (int i = 0; i < changeParams.Count; ++i)
			{
				LJDtOperationParam param = changeParams[i];
				if (param is LJDtPlayer.OPCharInfoChangeRes)
				{
					continue;
				}

				if (param is LJDtTask.OPTaskDailyCompleteNotice )
				{
				}
			}
		}
	}

	/// <summary>
	/// Searches the main tasks, then the daily tasks, for this id marked complete; returns false
	/// while no task data has arrived.
	/// </summary>
	private bool checkTaskIsComplete(int taskId)
	{
		if(dtTask==null)
		{
			return false;
		}

		foreach(LJTaskInfo item in dtTask.TaskMainInfos)
		{
			if(item.TaskId==taskId&&item.IsComplete){
				return true;
			}
		}
		
		foreach(LJTaskInfo item in dtTask.TaskDailyInfos)
		{
			if(item.TaskId==taskId&&item.IsComplete){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true when any main or daily task is complete but not yet awarded; taskId itself is
	/// not compared.
	/// </summary>
	private bool checkHasTask(int taskId)
	{
		if(dtTask==null)
		{
			return false;
		}

		foreach(LJTaskInfo item in dtTask.TaskMainInfos)
		{
			if( item.IsComplete && !item.IsAward)
			{
				return true;
			}
		}
		
		foreach(LJTaskInfo item in dtTask.TaskDailyInfos)
		{
			if (item.IsComplete && !item.IsAward)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Shared callback for every query, so results may arrive in any order. initData runs only the
	/// first time trigger config and player data are both present; later results replace the stored
	/// fields without rerunning it.
	/// </summary>
	private void OnDataQueried(LJData data)
	{
		if (data is LJDtGuideTriggerCfg)
		{
			guideTriggerCfg = data as LJDtGuideTriggerCfg;
		}
		
		// 任务数据查询结果
		if (data is LJDtTask)
		{
			dtTask = data as LJDtTask;
		}
		
		if (data is LJDtPlayerMe)
		{
			playerMe = data as LJDtPlayerMe;
			_pveMaps = playerMe.PVEMaps;
		}

		if (data is LJDtFunctionOpenCfg)
		{
			funOpenCfg = data as LJDtFunctionOpenCfg;
		}
		if ((null != guideTriggerCfg) && (null != playerMe))
		{
			if (!inited)
			{
				initData(playerMe);
			}
			inited = true;
		}
	}

	private void initData(LJDtPlayerMe me)
	{
		guideSwitch = me.guideSwitch;
		
		initOverGuideInfo(me);
		
		initTriggerAndActiveInfo();
	}
	/// <summary>
	/// An entry matches when its type equals the requested one, or when a ShowPanel request meets
	/// an OnStayPanel entry, and its value text equals triggerValue. For example, a request with
	/// value "101" matches an entry "N,101" of that type. The first part goes through int.Parse,
	/// and the break keeps each guide id in the result at most once.
	/// </summary>
	private List<int> CheckGuideTrigger(GuideTriggerType triggerType,string triggerValue)
	{
		if (!inited)
		{
			return null;
		}
		
		List<string> trigers = null;
		
		List<string> infos = null;
		
		List<int> result = new List<int>();
		foreach(KeyValuePair<int,string> item in triggerInfoMap)
		{
			infos = LJStringConverter.StringToList<string>(item.Value, '|');
			foreach(string value in infos)
			{
				trigers = LJStringConverter.StringToList<string>(value, ',');
				if(2 > trigers.Count)
				{
					continue;
				}
				GuideTriggerType type = (GuideTriggerType)int.Parse(trigers[0]);
				if( ( triggerType==GuideTriggerType.ShowPanel && type==GuideTriggerType.OnStayPanel ) || ( type==triggerType )  )
				{
					if(trigers[1].CompareTo(triggerValue)==0 && !CheckGuideIsFinish(item.Key))
					{
						if (0 >= item.Key)
						{
							continue;
						}
						result.Add(item.Key);
						break;
					}
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Returns the configured reloadId, or 0 when the guide has no config.
	/// </summary>
	private int getReloadId(int guideId){
		int reloadId = 0;
		LJDtGuideTriggerTab tab= GetGuideCfgTab(guideId);
		if(tab!=null){
			reloadId = tab.reloadId;
		}
		return reloadId;
	}
	
	/// <summary>
	/// Empty ActiveInfo always passes. Otherwise every '|'-separated group must pass, so "a,5|b,30"
	/// needs both conditions true.
	/// </summary>
	private bool CheckGuideCanActive(int guideId)
	{
		LJDtConfigTab curCfgTbl = guideTriggerCfg.GetTab(guideId);
		LJDtGuideTriggerTab thisCfgTbl = curCfgTbl as LJDtGuideTriggerTab;
		if (null == thisCfgTbl)
		{
			return false;
		}
		if (string.IsNullOrEmpty(thisCfgTbl.ActiveInfo))
		{
			return true;
		}
		List<string> allInfo = LJStringConverter.StringToList<string>(thisCfgTbl.ActiveInfo, '|');
		for (int i=0; i< allInfo.Count; ++i)
		{
			List<int> infos = LJStringConverter.StringToList<int>(allInfo[i], ',');
			if (!CheckActiveInfo(infos))
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// A missing config counts as finished, so ids with no config entry, or ids of 0 or less, are
	/// never treated as pending.
	/// </summary>
	public bool CheckGuideIsFinish(int guideId)
	{
		LJDtGuideTriggerTab guideTriggerTab = GetGuideCfgTab(guideId);
		if (null == guideTriggerTab)
		{
			return true;
		}
		
		//判断组已完成
		int groupId = guideTriggerTab.GroupId;

		if (overGroupList.Contains(groupId))
		{
			return true;
		}

		if (doneGuideList.Contains(guideId))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 剧情判断
	/// </summary>
	/// <param name="storyId"></param>
	/// <returns></returns>
	private bool CheckStoryIsFinish(int storyId)
	{
		string stored = LJPlayerSetting.Instance.GetField<string>("OverStoryIDs", true);
		if (string.IsNullOrEmpty(stored))
		{
			return false;
		}
		List<int> endStoryIds = LJStringConverter.StringToList<int>(stored, '|');
		if (endStoryIds.Contains(storyId))
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Expects the id to have a config entry; the result comes straight from its IsRepete flag.
	/// </summary>
	bool checkGuideIsRepeat(int guideId)
	{
		LJDtGuideTriggerTab guideTab=(LJDtConfigTab)guideTriggerCfg.GetTab(guideId) as LJDtGuideTriggerTab;
		return guideTab.IsRepete;
	}

	/// <summary>
	/// The first number is the condition type. The value is the second number only when the list
	/// has exactly two numbers, otherwise 0, and the list must hold at least one number.
	/// </summary>
	private bool CheckActiveInfo(List<int> activeInfos)
	{
		int startType = (int)activeInfos[0];
		int val = 0;
		if (2 == activeInfos.Count)
		{
			val = activeInfos[1];
		}
		
		switch ((GuideActiveType)startType)
		{
		case GuideActiveType.Null:
			return true;
		case GuideActiveType.FunctionStart:
			return LJHelperCheckOpen.Instance.CheckIsOpen((LJFunTypeEnum)val, true);
		case GuideActiveType.MissionSucceed:
			return true;
		case GuideActiveType.MissionFail:
			return true;
		case GuideActiveType.StoryFinish:
			if (CheckStoryIsFinish(val))
			{
				return true;
			}
			break;
		case GuideActiveType.PlayerMinLevel:
			if (playerMe.Level >= val)
			{
				return true;
			}
			break;
		case GuideActiveType.PlayerMaxLevel:
			if (playerMe.Level <= val)
			{
				return true;
			}
			break;
		case GuideActiveType.HeroMinLevel:
			return true;
		case GuideActiveType.HeroMaxLevel:
			return true;
		case GuideActiveType.FunctionNoOpen:
			return !LJHelperCheckOpen.Instance.CheckIsOpen((LJFunTypeEnum)(val), true);
		case GuideActiveType.HasTask:
			return checkHasTask(val);
		// In a virtual fight, only mission 10000 passes, and only at player level 1. In a PVE
		// fight, it passes when the current mission equals val and CheckMissionIsOpen still
		// reports it unopened.
		case GuideActiveType.BattleMission:
		{
			int missionId = val;

			LJVirtaulBattle virtualbattle = LJBattle.Instance as LJVirtaulBattle;

			if (null != virtualbattle && LJUIHelperFight.Instance.FightType == LJFightType.VirtualFight)
			{
				if (missionId == 10000)
				{    
					// Protect the 5% of the follow-up quit (教学后退出，重复进入教学关)
					bool isHaveNovice = playerMe.Level != 1;
					if (isHaveNovice)
						return false;

					return true;
				}
			}
			else if (LJUIHelperFight.Instance.FightType == LJFightType.PveFight)
			{
				int guiderMissionId = LJMapManager.Instance.GetCurMissionId();
				if (0 == guiderMissionId)
				{
					return false;
				}
				if (guiderMissionId == missionId)
				{
					bool isOpen = playerMe.CheckMissionIsOpen(missionId);
					if (isOpen)
					{
						return false;
					}
					else
					{
						return true;
					}
				}
			}
			return false;
		}
		// Passes when the current PVE battle index equals val, and fails outside a PVE battle.
		case GuideActiveType.MissionFightNum:
		{
			LJPVEBattle pveBattle = LJBattle.Instance as LJPVEBattle;
			if (null != pveBattle)
			{
				int battleIndex = pveBattle.GetCurBattleIndex();
				if (val == battleIndex)
				{
					return true;
				}
			}
		}
			break;
		case GuideActiveType.GuiderFinish:
		{
			if (CheckGuideIsFinish(val))
			{
				return true;
			}
		}
			break;
		case GuideActiveType.End:
			break;
		// Requires the player level to equal val exactly.
		case GuideActiveType.PlayerLevel:
			if (playerMe.Level == val)
			{
				return true;
			}
				return false;
		case GuideActiveType.TaskCompleteNoGet:
			return checkTaskIsComplete(val);
		// Passes while guide val is still unfinished.
		case GuideActiveType.ParentGuideIsFinish:
			return !CheckGuideIsFinish(val);
			//检测missionID 是否是未通关状态
		case GuideActiveType.MissionNoPass:
			// With no PVE map data this condition passes; otherwise it needs the mission to be
			// unopened.
			if(_pveMaps==null)
			{
				return true;
			}

			bool isNotOpen = !playerMe.CheckMissionIsOpen(val);
			if (isNotOpen)
			{
				return true;
			}
			else
			{
				return false;
			}
			//检测missionID 是否是通关状态
		case GuideActiveType.MissionPass:
			// Also passes when no PVE map data has arrived.
			if(_pveMaps==null)
			{
				return true;		
			}

			bool isMissionOpen = playerMe.CheckMissionIsOpen(val);
			if (isMissionOpen)
			{
				return true;
			}
			else
			{
				return false;
			}
		case GuideActiveType.CanCallHero:
			if (LJUIDataHeroList.Instance.IsThereCanCallHero)
			{
				return true;
			}
				return false;
		case GuideActiveType.CanUpQuality:
			if (LJUIDataUpgrade.Instance.UpgradeQualityProperty.IsCanUpgradeQuality)
			{
				return true;
			}
				return false;
		case GuideActiveType.CanUpStar:
			if (LJUIDataUpgrade.Instance.UpgradeStarProperty.IsCanUpgradeStar)
			{
				return true;
			}
				return false;
		default:
			break;
		}
		return false;
	}

	private void HideGuidePanel()
	{
		LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.UI_GUIDE));
		
		isShowGuide = false;
	}

	/// <summary>
	/// Does not open the UI itself: it sends a guide operation carrying the id to the guide data.
	/// Ids below 50 also log an analytics event, for example id 12 becomes "600012" plus the label
	/// text and the function info.
	/// </summary>
	private void ShowGuidePanel(int guideId)
	{
		LJDtGuideTriggerTab thisCfgTbl = GetGuideCfgTab(guideId);
		if (null == thisCfgTbl)
		{
			return;
		}

        if (guideId < 50)
        {
            int nFinalID = 600000 + guideId;
            LJTalkingDataShareSdkScript.Instance.OnEvent(nFinalID.ToString() + "开始引导事件" + thisCfgTbl.FunctionInfo, null);
        }
		UpsightSDK.Instance.GuidPush(thisCfgTbl.Step, thisCfgTbl.IsScreen);

		LJDtGuide.OPGuide op = new LJDtGuide.OPGuide();
		
		op.guideId = guideId;

		LJGame.Instance.SendMessage(
			this,
			MsgTarget.Data,
			new LJMsgDtOperation(LJDataGlobal.IdDtGuide, new LJDtGuide.OPGuide[]{op}));

		isShowGuide = true;
	}
	
	/// <summary>
	/// overGuideList and doneGuideList are parsed separately from the same finish string, so
	/// changing one does not change the other. A group counts as over only when its start guide is
	/// in the list; for "3|7", the group of guide 3 counts if 3 is its start id.
	/// </summary>
	private void initOverGuideInfo(LJDtPlayerMe me)
	{
		overGuideList.Clear();
		overGroupList.Clear();
		
		string finishList = me.GuideFinishList;
		
		overGuideList = LJStringConverter.StringToList<int>(finishList,'|');
		doneGuideList = LJStringConverter.StringToList<int>(finishList,'|');

		LJDtGuideTriggerTab guideTriggerTab = null;
		
		foreach (int id in overGuideList)
		{
			if (0 < id)
			{
				guideTriggerTab = GetGuideCfgTab(id);
				if (null == guideTriggerTab)
				{
					continue;
				}
				
				if (guideTriggerTab.isStartId)
				{
					overGroupList.Add(guideTriggerTab.GroupId);
				}
			}
		}
		if(!overGroupList.Contains(2)){
		}
	}
	
	/// <summary>
	/// Rebuilds the maps from every config key, and expects each key's tab to be a guide trigger
	/// tab. nextGuideIdMap is overwritten per key rather than cleared. A group is marked finished
	/// if any of its guides is in overGuideList.
	/// </summary>
	private void initTriggerAndActiveInfo()
	{
		if (guideTriggerCfg == null)
		{
			return;
		}
		
		triggerInfoMap.Clear();
		activeInfoMap.Clear();
		canActivePanelMap.Clear();
		groupMap.Clear();
		
		List<int> keys = guideTriggerCfg.GetTabKeys();

		foreach(int key in keys)
		{
			LJDtGuideTriggerTab cfg = guideTriggerCfg.GetTab(key) as LJDtGuideTriggerTab;
			activeInfoMap[key] = cfg.ActiveInfo;
			
			//这个节点可以触发面板的节点
			canActivePanelMap[key] = cfg.PanelScene;
			nextGuideIdMap[key] = cfg.NextId;
			
			int groupId = cfg.GroupId;
			if (groupMap.ContainsKey(groupId))
			{
				if (!groupMap[groupId].guideList.Contains(key))
				{
					groupMap[groupId].guideList.Add(key);
				}
			}
			else
			{
				GroupItem newItem = new GroupItem();
				newItem.groupId = groupId;
				newItem.guideList.Add(key);
				groupMap.Add(groupId, newItem);
			}
			
			if (cfg.isStartId)
			{
				groupMap[groupId].entryId = key;
			}
			
			if (overGuideList.Contains(key))
			{
				groupMap[groupId].isFinish = true;
			}
		}
	}

	/// <summary>
	/// Joins overGuideList with '|', so [3, 7] becomes "3|7", and saves it to player settings under
	/// OverGuideIds.
	/// </summary>
	private void saveFinishedGuide()
	{
		if (null == overGuideList)
		{
			return;
		}
		
		string idStr = string.Empty;
		
		for(int i = 0; i < overGuideList.Count; ++i)
		{
			idStr += overGuideList[i].ToString();
			
			if (i != overGuideList.Count - 1)
			{
				idStr += '|';
			}
		}
		
		LJPlayerSetting.Instance.SaveField(OverGuideIds,
		                                   idStr, true);
	}

	/// <summary>
	/// Pauses time only for battle screens; nothing here restores the time scale.
	/// </summary>
	void OnSetScreen(LJMsgGuiderSetScreen arg)
	{
		if (arg.isBattle)
		{
			SetTimeScale(0);
		}
	}

	/// <summary>
	/// 检测missionID 是否在通关状态
	/// </summary>
	/// <param name="missionId"></param>
	/// <returns></returns>
	private bool CheckMissionIsPass(int missionId)
	{
		if(_pveMaps==null)
		{
			return false;
		}

		for (int i = 0; i < _pveMaps.Count; ++i)
		{
			for (int j = 0; j < _pveMaps[i].Missions.Count; ++j)
			{
				if (missionId == _pveMaps[i].Missions[j].Id)
				{
					return _pveMaps[i].Missions[j].IsPass;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Returns null when config is missing or guideId is 0 or less, which callers treat as no
	/// guide.
	/// </summary>
	private LJDtGuideTriggerTab GetGuideCfgTab(int guideId)
	{
		if (null == guideTriggerCfg || 0 >= guideId)
		{
			return null;
		}
		LJDtGuideTriggerTab cfg = guideTriggerCfg.GetTab(guideId) as LJDtGuideTriggerTab;
		
		
		return cfg;
	}

	/// <summary>
	/// Recursively follows NextId past finished or inactive guides, stopping at a missing config or
	/// an id of 0 or less. At the first guide that is pending and active, it shows that guide's
	/// reloadId (or the guide itself when reloadId is 0), if that passes activation; for example,
	/// guide 7 with reloadId 4 shows 4.
	/// </summary>
	private void OnReload(int nextId)
	{
		if (0 >= nextId)
		{
			return;
		}

		//下一个引导检测完成了，继续检测下一个引导
		if (CheckGuideIsFinish(nextId) || !CheckGuideCanActive(nextId))
		{
			LJDtGuideTriggerTab nextCfg = GetGuideCfgTab(nextId);
			if (null != nextCfg)
			{
				OnReload(nextCfg.NextId);
			}
		}
		else
		{
			LJDtGuideTriggerTab nCfg = GetGuideCfgTab(nextId);
			int newId = nCfg.reloadId;
			if(newId==0)
			{
				newId = nextId;
			}
			if (CheckGuideCanActive(newId))
			{
				ShowGuidePanel(newId);
			}
			
		}
		
	}

	/// <summary>
	/// Returns the key of the first function-open entry whose OpenLevel equals level, or 0 when
	/// none matches or the config was never received.
	/// </summary>
	public int CheckFunctionIsOpen(int level)
	{
		if (null == funOpenCfg)
		{
			return 0;
		}

		List<int> keys = funOpenCfg.GetTabKeys();

		foreach (int key in keys)
		{
			LJDtFunctionOpenTab tab = funOpenCfg.GetTab(key) as LJDtFunctionOpenTab;
			if (null == tab)
			{
				continue;
			}
			if (level == tab.OpenLevel)
			{
				return tab.Key;
			}
		}
		return 0;
	}

	/// <summary>
	/// Sends a finish message for the current global guide id only while guide mode is on and the
	/// click landed on the exact target object.
	/// </summary>
	public void OnGuiderClickEvent(GameObject clickObj)
	{
		if (null == LJGlobal.guiderTargetObj || false == LJGlobal.isGuider)
		{
			return;
		}
		
		if (clickObj == LJGlobal.guiderTargetObj)
		{
			LJGame.Instance.SendMessage(this, MsgTarget.Guide, new LJMsgGuideFinish(LJGlobal.GuideId));
		}
	}
	
	/// <summary>
	/// Built by initTriggerAndActiveInfo. entryId is the group's start guide, and guideList holds
	/// each member id once.
	/// </summary>
	public class GroupItem
	{
		public int groupId = 0;
		public int entryId = 0;
		public List<int> guideList = new List<int>();
		public bool isFinish = false;
	}

}
}
