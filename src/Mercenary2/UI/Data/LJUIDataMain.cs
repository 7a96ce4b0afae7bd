/*
 * Holds the player's displayed profile values and a table of notice flags keyed by NoticeType,
 * each flag with its own callbacks. Register and UnRegister add or remove callbacks. SetNoticeType
 * changes a flag and notifies its listeners only on an actual change, and GetNoticeTypeState reads
 * the flag.
 */
using UnityEngine;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.UI.Data
{
	public class LJUIDataMain: LJUIData
	{
		#region Init
		
		private static LJUIDataMain handler = null;
		/// <summary>
		/// A disposed instance is replaced by a fresh one, which loses all fields, flags and
		/// registered callbacks.
		/// </summary>
		public static LJUIDataMain Instance
		{
			get
			{
				if (handler != null && handler.IsDispose)
				{
					handler = null;
				}
				if (handler == null)
				{
					handler = new LJUIDataMain();
				}
				return handler;
			}
		}
		
		#endregion
		
		public string name = string.Empty;
		public byte vipLevel = 0;
		public int level = 0;
		public long arenaMoney = 0;
		public long expeditionMoney = 0;
		public long mazeMoney = 0;
		public long diamond = 0;
		public long maxStren = 1;
		public long gold = 0;
		public long curStren = 0;
		public long exp = 0;
		public int heroLevel = 0;
		public int id = 0;
		
		public int allianceId = 0;
		public string allianceName = string.Empty;
		public int headIconId = 0;
		public int physicalRecoverTime = 0;//恢复时间
		public int physicalRecoverNumPerTime = 0;//每隔多少时间恢复的数量
		
		public int staminaPointRecoverTime = 0;//恢复时间
		public int staminaPointRecoverNumPerTime = 0;//每隔多少时间恢复的数量
		public int StaminaPoint = 0;//当前的体力点
		public int StaminaPointMax = 0;//可重置最大体力点
		
		/// <summary>
		/// LJUIDataBuyPhysical invokes this after it reloads the stamina price following an
		/// exchange.
		/// </summary>
		public UICallBack buyPhysicalCb;
		public UICallBack topMenuStateCallBack;
		public UICallBack CheckActivitySales;
		
		public enum NoticeType
		{
			
			NoticeBegin = -1,
			HeroCanEquip = 0,
			HeroCanUpSkill = 1,
			
			SummonNewHero = 2,
			HeroCanSign = 3,
			HeroGetNewTask = 4,
			
			HeroGetNewDaily = 5,
			NewPrivateChat = 6,
			NewEmail = 7,
			
			ExpFight = 8,
			GoldFight = 9,
			IntellFight = 10,
			
			AgilityFight = 11,
			ChampFight = 12,
			HardFight = 13,
			
			GodFight = 14,
			NewTreasureSilver = 15,
			NewTreasureGold = 16,
			
			NewTreasureSoul = 17,
			MallBox = 18,
			HasNewChat = 19,
			CanCallHero = 20,
			ActivityChange=21,
			NoticeEnd,
		}
		
		public struct NoticeStateType
		{
			public bool state;
			public UICallBack CallBack;
		}
		
		/// <summary>
		/// Holds one entry per value from HeroCanEquip to ActivityChange, 22 in all, indexed by the
		/// enum value. The entries are structs in an array, so indexing modifies them in place,
		/// which the += and state writes rely on.
		/// </summary>
		private NoticeStateType[] Notice = new NoticeStateType[(int)NoticeType.NoticeEnd];
		
		public bool Register(NoticeType type, UICallBack callback)
		{
			// Rejects NoticeBegin, NoticeEnd and anything outside them by returning false. The
			// other methods use the same bounds.
			if (type <= NoticeType.NoticeBegin || type >= NoticeType.NoticeEnd)
			{
				return false;
			}
			Notice [(int)type].CallBack += callback;
			return true;
		}
		
		public bool UnRegister(NoticeType type, UICallBack callback)
		{
			if (type <= NoticeType.NoticeBegin || type >= NoticeType.NoticeEnd)
			{
				return false;
			}
			Notice [(int)type].CallBack -= callback;
			return true;
		}
		
		public void SetNoticeType(NoticeType type, bool value)
		{
			if (type <= NoticeType.NoticeBegin || type >= NoticeType.NoticeEnd)
			{
				return;
			}
			// Listeners run with a null argument only when the flag flips, so setting NewEmail to
			// true twice calls them once.
			if (value != Notice [(int)type].state)
			{
				Notice [(int)type].state = value;
				if (Notice [(int)type].CallBack != null)
				{
					Notice [(int)type].CallBack (null);
				}
			}
		}
		
		public bool GetNoticeTypeState(NoticeType type)
		{
			if (type <= NoticeType.NoticeBegin || type >= NoticeType.NoticeEnd)
			{
				return false;
			}
			return Notice [(int)type].state;
		}
	}
}
