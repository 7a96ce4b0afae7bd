/*
 * Decides whether a game function is open by comparing the player's level with the function's open
 * level from the function-open table. The singleton, made on first use, queries both data sets in
 * its constructor and keeps whatever the callbacks deliver. Until they arrive, both the open level
 * and the player level read as 0, so every function counts as open.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2
{
	/// <summary>
	/// 功能开启检查: 按功能开启表的开启等级和玩家等级判断
	/// </summary>
	public class LJHelperCheckOpen
	{
		private static LJHelperCheckOpen instance;
		private LJDtFunctionOpenCfg functionOpenCfg;
		private LJDtPlayerMe playerMe;

		public static LJHelperCheckOpen Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LJHelperCheckOpen();
				}
				return instance;
			}
		}

		private LJHelperCheckOpen()
		{
			// Needs LJGame.Instance, so Instance must not be touched before the game root's Awake
			// has run.
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
				new LJMsgDtQuery(LJDataGlobal.IdDtCfgFunctionOpen, OnDataQueried, new LJData.QPAll()));
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
				new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQueried, new LJDtPlayer.QPBase()));
		}

		private void OnDataQueried(LJData data)
		{
			// Each delivery of either kind just replaces the one stored before, whatever the
			// order.
			if (data is LJDtFunctionOpenCfg)
			{
				functionOpenCfg = data as LJDtFunctionOpenCfg;
			}
			else if (data is LJDtPlayerMe)
			{
				playerMe = data as LJDtPlayerMe;
			}
		}

		private LJDtFunctionOpenTab GetTab(LJFunTypeEnum type)
		{
			return functionOpenCfg == null ? null : functionOpenCfg.GetTab((int)type) as LJDtFunctionOpenTab;
		}

		/// <summary>
		/// 开启等级, 表中没有的功能为0
		/// </summary>
		public int GetOpenLevel(LJFunTypeEnum type)
		{
			LJDtFunctionOpenTab tab = GetTab(type);
			return tab == null ? 0 : tab.OpenLevel;
		}

		/// <summary>
		/// 只返回是否开启, 不提示
		/// </summary>
		public bool CheckIsOpenJustRet(LJFunTypeEnum type)
		{
			// A player at level 12 against open level 15 gives closed; with no player data the
			// level is 0, which still opens functions missing from the table.
			int level = playerMe == null ? 0 : playerMe.Level;
			return level >= GetOpenLevel(type);
		}

		/// <summary>
		/// 未开启时显示功能提示
		/// </summary>
		public bool CheckIsOpen(LJFunTypeEnum type, bool showTips = true)
		{
			bool open = CheckIsOpenJustRet(type);
			if (!open && showTips)
			{
				LJUIUtils.Instance.ShowFunctionTips(type);
			}
			return open;
		}

		/// <summary>
		/// 活动(外传)是否开启, 未开启时提示
		/// </summary>
		public bool CheckActivityFunIsOpen()
		{
			return CheckIsOpen(LJFunTypeEnum.PVEActivity);
		}

		/// <summary>
		/// 开启等级在(fromLevel, toLevel]之间的功能, 每项为"名字|等级", 按等级排序
		/// </summary>
		public List<string> GetNewOpenFunctions(int fromLevel, int toLevel)
		{
			List<LJDtFunctionOpenTab> tabs = new List<LJDtFunctionOpenTab>();
			if (functionOpenCfg != null)
			{
				foreach (int key in functionOpenCfg.GetTabKeys())
				{
					LJDtFunctionOpenTab tab = functionOpenCfg.GetTab(key) as LJDtFunctionOpenTab;
					// Open below and closed above: going from level 10 to 15 lists open levels 11
					// through 15, not 10.
					if (tab != null && tab.OpenLevel > fromLevel && tab.OpenLevel <= toLevel)
					{
						tabs.Add(tab);
					}
				}
			}
			// List.Sort is not stable, so functions sharing one open level may come out in any
			// order.
			tabs.Sort((a, b) => a.OpenLevel.CompareTo(b.OpenLevel));
			return tabs.ConvertAll(tab => tab.BuildingName + "|" + tab.OpenLevel);
		}
	}
}
