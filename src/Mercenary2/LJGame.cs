/*
 * Game root that lives in one persistent object: Awake builds the resource, data, UI, guide,
 * story, recharge and main handlers and registers each under its message target, Update ticks them
 * every frame, and SendMessage hands a message to every handler of a target. Instance and the
 * handler lists exist only once Awake has run, so no message can be sent before that. Start then
 * asks the main flow to enter the loading state.
 */
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.Behaviour;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Logic.Guide;
using Cymevel.Mercenary2.Main;
using Cymevel.Mercenary2.Main.Internal;
using Cymevel.Mercenary2.Main.Manager;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Recharge;
using Cymevel.Mercenary2.Resource.Manager;
using Cymevel.Mercenary2.Story;
using Cymevel.Mercenary2.UI.Guide;
using Cymevel.Mercenary2.UI.Manager;

namespace Cymevel.Mercenary2
{
	/// <summary>
	/// 游戏根节点: 创建主流程和各消息处理器, 按目标分发消息, 每帧驱动它们
	/// </summary>
	public class LJGame : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake; entities and helpers such as LJHelperCheckOpen reach SendMessage through
		/// it, so it is null until the root has woken.
		/// </summary>
		public static LJGame Instance { get; private set; }

		// 各目标的消息处理器(目标按值比较: Guide/Story/Regcharge 不是位组合)
		private readonly Dictionary<MsgTarget, List<IMsgHandler>> handlers = new Dictionary<MsgTarget, List<IMsgHandler>>();
		private LJMain main;
		private LJResManager resMgr;
		private LJDataManager dataMgr;
		private LJUIManager uiMgr;
		private bool uiRootLoaded;

		public EGetInformation GetInformationState { get; set; }

		public LJResUpdateManager ResUpdateManager { get; private set; }

		// 登录时选中的服务器
		public int ServerID
		{
			get { return LJGlobal.SaveServerId; }
		}

		void Awake()
		{
			Instance = this;
			// Kept across level loads, since LJEntityLevel replaces the scene with
			// Application.LoadLevel.
			DontDestroyOnLoad(gameObject);
			LJCoroutiner.SetCoroutiner(this);
			Application.RegisterLogCallback(LJCatchCrash.OnPostException);
			// 常驻对象: 延时调用和平台登录回调
			GameObject delaySystem = new GameObject("DelaySystem");
			DontDestroyOnLoad(delaySystem);
			delaySystem.AddComponent<LJBhvDelaySystem>();
			delaySystem.AddComponent<MfaceLoginMgr>();

			resMgr = new LJResManager();
			resMgr.Initialize();
			AddHandler(MsgTarget.Resource, resMgr);

			// The data manager is registered before it initializes, so any message sent to the
			// Data target during Initialize already reaches it.
			dataMgr = new LJDataManager();
			AddHandler(MsgTarget.Data, dataMgr);
			dataMgr.Initialize();

			ResUpdateManager = new LJResUpdateManager();
			// Read after dataMgr.Initialize, so the update manager gets whatever network manager
			// initialization set up.
			ResUpdateManager.NetMgr = dataMgr.NetManager;

			uiMgr = new LJUIManager();
			uiMgr.Initialize();
			AddHandler(MsgTarget.UI, uiMgr);

			LJUIGuideManager.Instance.Initialize();
			AddHandler(MsgTarget.Guide, LJUIGuideManager.Instance);
			// The Guide target has two handlers; each guide message goes to both, in the order
			// they were added here.
			AddHandler(MsgTarget.Guide, Singleton<LJGuideEventManager>.GetSingleton);
			LJStoryManager.Instance.Initialize();
			AddHandler(MsgTarget.Story, LJStoryManager.Instance);
			LJRechargeManager.Instance.Initialize();
			AddHandler(MsgTarget.Regcharge, LJRechargeManager.Instance);

			// Main is made last, so every other handler is already registered when its Initialize
			// runs.
			main = new LJMain();
			main.Initialize();
			AddHandler(MsgTarget.Main, main);
		}

		void Start()
		{
			SendMessage(this, MsgTarget.Main, new LJMsgMainChangeState { NextState = MainStateEnum.StartLoading });
		}

		void Update()
		{
			// Fixed order each frame: main flow first, the cooldown time manager last.
			main.Update();
			resMgr.Update();
			ResUpdateManager.Update();
			dataMgr.Update();
			uiMgr.Update();
			LJUIGuideManager.Instance.Update();
			LJStoryManager.Instance.Update();
			LJRechargeManager.Instance.Update();
			LJUICDTimeManager.Instance.Update();
		}

		private void AddHandler(MsgTarget target, IMsgHandler handler)
		{
			List<IMsgHandler> list;
			if (!handlers.TryGetValue(target, out list))
			{
				list = new List<IMsgHandler>();
				handlers[target] = list;
			}
			list.Add(handler);
		}

		/// <summary>
		/// 发送消息给目标的处理器
		/// </summary>
		public void SendMessage(object sender, MsgTarget target, LJMsgArgs arg)
		{
			List<IMsgHandler> list;
			if (handlers.TryGetValue(target, out list))
			{
				// Dispatch goes over a copy of the list, so a handler added while dispatching
				// cannot break the loop; a target with no handlers drops the message.
				foreach (IMsgHandler handler in list.ToArray())
				{
					handler.HandleMsg(sender, arg);
				}
			}
			// 资源表就绪后加载配置表和界面根节点
			if (arg is LJMsgResPrepare && !uiRootLoaded && resMgr.GetResIdByName("UIRoot") != -1)
			{
				uiRootLoaded = true;
				dataMgr.LoadConfigs();
				SendMessage(this, MsgTarget.UI, new LJMsgUIRootLoad());
			}
		}

		public LJMain GetMain()
		{
			return main;
		}

		public LJResManager ResMgr()
		{
			return resMgr;
		}

		/// <summary>
		/// 重新登录: 清掉账号相关的状态, 回到登录
		/// </summary>
		public void ReLogin()
		{
			LJStoryManager.Instance.Relogin();
			LJUIGuideManager.Instance.Relogin();
			Singleton<LJGuideEventManager>.GetSingleton.FInit();
			LJRechargeManager.Instance.Leave();
			LJMapManager.Instance = null;
			LJUIHelperFight.Instance = null;
			LJUICDTimeManager.Instance = null;
			LJBhvCityController.IsEnableControl = true;
			LJGlobal.IsVirBattle = false;
			LJGlobal.isGuider = false;
			LJGlobal.guiderTargetObj = null;
			// Dispatch is direct, so the login data handles this disconnect query (with Refresh
			// set, no callback) before the main flow is switched to Login.
			LJDtLogin.QPDisConnect disConnect = new LJDtLogin.QPDisConnect();
			disConnect.Refresh = true;
			SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtLogin, null, disConnect));
			SendMessage(this, MsgTarget.Main, new LJMsgMainChangeState { NextState = MainStateEnum.Login });
		}
	}
}
