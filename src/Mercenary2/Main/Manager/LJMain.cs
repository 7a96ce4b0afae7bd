/*
 * Runs the game's top-level state machine. statesMap lists, for each state, which states may
 * follow it. A change message only records a permitted target; the switch happens on the next
 * UpdateStates, where the running state gets one more Update, then Leave, and then a fresh
 * instance of the target is created by CreateState and entered. Until Initialize is called, Update
 * and message handling do nothing.
 */
using System;
using Cymevel.Mercenary2.Main.Internal;
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Main.Manager
{
	/// <summary>
	/// 游戏主流程
	/// </summary>
	public class LJMain : Message.IMsgHandler
	{
	#region PROTECTED_FIELD
		/// <summary>
		/// Set once by Initialize; guards Update and HandleMsg so neither touches statesMap before
		/// it exists.
		/// </summary>
		protected bool inited;
		// 主流程所有状态
		protected Dictionary<MainStateEnum, List<MainStateEnum>> statesMap;
		// 上一状态
		protected MainStateEnum lastState;	
		// 当前状态
		protected MainStateEnum curState;
		// 下一状态
		protected MainStateEnum nextState;
		// 当前运行状态
		protected LJMainState runState;		
	#endregion // PROTECTED_FIELD

	#region PUBLIC_METHOD
		// 外部初始化主流程
		public bool Initialize()
		{
			// A second call returns false and leaves the current states untouched.
			if (inited)
			{
				return false;
			}

			InitStates();
			inited = true;

			return true;
		}

		// 游戏主循环
		public virtual void Update()
		{
			if (!inited)
			{
				return;
			}

			UpdateStates();
		}

		// 消息响应
		public void HandleMsg(System.Object sender, Message.LJMsgArgs arg)
		{
			if (!inited)
			{
				return;
			}
						
			if (arg is Message.LJMsgMainChangeState)
			{
				HandleChangeStateMsg(arg as Message.LJMsgMainChangeState);
			}
		}

		// 处理主流程状态切换
		private void HandleChangeStateMsg(Message.LJMsgMainChangeState arg)
		{
			ChangeState(arg.NextState);
		}

		// 获取当前运行状态
		public LJMainState GetRunState()
		{
			return runState;
		}

		// 获取上一状态
		public MainStateEnum GetLastStateType()
		{
			return lastState;
		}

		// 自定义主流程状态(状态由LJMainState枚举转换成的int自动添加)
		protected virtual void InitStates()
		{
			statesMap = new Dictionary<MainStateEnum, List<MainStateEnum>>();
			// Every value numbered from None+1 through PlunderBattle gets an empty list; each
			// state used with Add below must fall in that range, or the lookup throws
			// KeyNotFoundException.
			for (int i=(int)MainStateEnum.None+1; i<=(int)MainStateEnum.PlunderBattle; ++i)
			{
				statesMap[(MainStateEnum)i] = new List<MainStateEnum>();
			}

			// 启动->获取信息
			statesMap[MainStateEnum.StartLoading].Add(MainStateEnum.GetInfomation);
			// 获取信息->版本检查
			statesMap[MainStateEnum.GetInfomation].Add(MainStateEnum.CheckVersion);
			// 版本检查->资源检查
			statesMap[MainStateEnum.CheckVersion].Add(MainStateEnum.CheckResource);			
			// 资源检查->资源下载
			statesMap[MainStateEnum.CheckResource].Add(MainStateEnum.DownLoadRes);
			// 资源下载->登陆
			statesMap[MainStateEnum.DownLoadRes].Add(MainStateEnum.Login);
			// 登陆->创建角色
			statesMap[MainStateEnum.Login].Add(MainStateEnum.CreateRole);			
			// 登陆->城市
			statesMap[MainStateEnum.Login].Add(MainStateEnum.City);
			// VirtualBattle is reachable only from Login in this table.
			statesMap[MainStateEnum.Login].Add(MainStateEnum.VirtualBattle);
			statesMap[MainStateEnum.CreateRole].Add(MainStateEnum.City);
			statesMap[MainStateEnum.CreateRole].Add(MainStateEnum.Login);

			// 城市->登陆/战斗
			statesMap[MainStateEnum.City].Add(MainStateEnum.Login);
			statesMap[MainStateEnum.City].Add(MainStateEnum.PveBattle);
			statesMap[MainStateEnum.City].Add(MainStateEnum.PvpBattle);
			statesMap[MainStateEnum.City].Add(MainStateEnum.DungeonsBattle);
            statesMap[MainStateEnum.City].Add(MainStateEnum.PlunderBattle);
			statesMap[MainStateEnum.City].Add(MainStateEnum.ExpeditionBattle);

			// PVE->城市
			// PVE->登陆
			statesMap[MainStateEnum.PveBattle].Add(MainStateEnum.City);
			statesMap[MainStateEnum.PveBattle].Add(MainStateEnum.Login);
			// PVP->
			statesMap[MainStateEnum.PvpBattle].Add(MainStateEnum.City);
			statesMap[MainStateEnum.PvpBattle].Add(MainStateEnum.Login);
			//dungeons
            statesMap[MainStateEnum.DungeonsBattle].Add(MainStateEnum.City);
            statesMap[MainStateEnum.DungeonsBattle].Add(MainStateEnum.Login);
		    //virtual
            statesMap[MainStateEnum.VirtualBattle].Add(MainStateEnum.City);
            statesMap[MainStateEnum.VirtualBattle].Add(MainStateEnum.Login);
            statesMap[MainStateEnum.PlunderBattle].Add(MainStateEnum.City);
            statesMap[MainStateEnum.PlunderBattle].Add(MainStateEnum.Login);

			// Lets CheckVersion go straight to Login when game info reports the update finished.
			statesMap[MainStateEnum.CheckVersion].Add(MainStateEnum.Login);
			statesMap[MainStateEnum.ExpeditionBattle].Add(MainStateEnum.City);
			statesMap[MainStateEnum.ExpeditionBattle].Add(MainStateEnum.Login);

			// 状态初始化
			lastState = curState = MainStateEnum.None;
			nextState = MainStateEnum.None;
			runState = null;
		}

		// 刷新状态流程
		private void UpdateStates()
		{
			// 推进当前状态
			if (runState != null)
			{
				// Runs before the switch below, so a change requested during this Update is
				// applied in the same frame.
				runState.Update();
			}
			
			// 切换状态
			if (nextState != MainStateEnum.None)
			{
				// 非首状态
				if (runState != null)
				{
					// 保存状态
					lastState = curState;
					
					// 去死
					runState.Leave();
					// 根死
					runState = null;
					
					// Cleared so that, if CreateState returns null, the machine sits in None and
					// the next ChangeState accepts any target.
					curState = MainStateEnum.None;
				}
				
				// 获取下一状态
				runState = CreateState(nextState);
				if (runState != null)
				{
					curState = nextState;
				}
				
				// 清除临状态
				nextState = MainStateEnum.None;
				// Enter runs after nextState is cleared, so a change requested from Enter is kept
				// for the next frame instead of being erased.
				if (runState != null)
				{
					// 重生
					runState.Enter();
				}
			}
		}

		// 切换当前状态
		private void ChangeState(MainStateEnum nextState)
		{
			// Holds the requested state's name for the log line.
			string lastStr = nextState.ToString();
			string curStr = curState.ToString();
			// 此状态下不能转换
			if (curState != MainStateEnum.None && !statesMap[curState].Contains(nextState))
			{
				// Disallowed targets are dropped silently; e.g. City may go to Login or a battle,
				// but a request for CheckVersion from City is ignored. With curState None, any
				// target is accepted.
				return;
			}

			// 下一状态
			this.nextState = nextState;
			// nextState holds one request, so a later permitted request before the next update
			// replaces this one.
			UnityEngine.Debug.Log("LJMain: " + curStr + " -> " + lastStr);
		}

		// 创建下一状态(枚举 状态 类名)
		private LJMainState CreateState(MainStateEnum state)
		{
			if(state == MainStateEnum.StartLoading)
			{
				return new LJMSLoading ();
			}
			else if (state == MainStateEnum.GetInfomation)
			{
				return new LJMSGetInfomation();
			}
			else if (state == MainStateEnum.CheckVersion)
			{
				return new LJMSCheckVersion ();
			}
			else if (state == MainStateEnum.CheckResource)
			{
				return new LJMSCheckResource();
			}
			else if (state == MainStateEnum.DownLoadRes)
			{
				return new LJMSDownLoad ();
			}
			else if (state == MainStateEnum.Login)
			{
				return new LJMSLogin ();
			}
			else if (state == MainStateEnum.CreateRole)
			{
				return new LJMSCreateRole ();
			}
			else if (state == MainStateEnum.City)
			{
				return new LJMSCity ();
			}	
			else if (state == MainStateEnum.PveBattle)
			{
				return new LJMSPveBattle ();
			}
            else if (state == MainStateEnum.PvpBattle)
            {
                return new LJMSPvpBattle();
            }
            else if (state == MainStateEnum.ExpeditionBattle)
            {
                return new LJMSExpeditionBattle();
            }
			else if (state == MainStateEnum.VirtualBattle)
            {
                return new LJMSVirtaulBattle();
            }
            else if (state == MainStateEnum.DungeonsBattle)
            {
                return new LJMSDungeonsBattle();
            }
            else if (state == MainStateEnum.PlunderBattle)
            {
                return new LJMSPlunderBattle();
            }

			// None or an unlisted value yields no state; UpdateStates then leaves the machine in
			// None.
			return null;
		}		
	#endregion // PUBLIC_METHOD
	}
}
