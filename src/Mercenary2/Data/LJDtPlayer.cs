/*
 * Holds the player's character state: identity, level and experience, currencies, VIP, alliance,
 * stamina, month-card and timing fields, online operation entries, operating activities and the
 * hero collection. It also declares the parameter types the data layer passes for player queries
 * and changes. Most setters are protected, so a subclass fills them from server results.
 * UpdateActivityState combines locally stored id lists with each activity's content to set red-dot
 * flags. Heroes live in a protected dictionary and are exposed as a freshly built list on each
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using JsonFx.Json;

using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Data.ProtectedData;
using Cymevel.Mercenary2.Data.Net;

namespace Cymevel.Mercenary2.Data
{
	public class LJDtPlayer : LJData
	{
		#region Properties
		public string CharId { get; protected set; }
		public string Name { get; protected set; }
		public int HeadIconResId { get; protected set; }
		public ushort Level { get; protected set; }
		public uint Exp { get; protected set; }
		public uint LevelUpExp { get; protected set; }
		public ushort MaxHeroLevel { get; protected set; }
        public int AllianceId { get; protected set; }
        public string AllianceName { get; protected set; }
        public int StaminaPoint { get; set; }
        public int StaminaPointMax { get; set; }

        public int Diamond { get; protected set; }  // 钻石
		public int Gold { get; protected set; }		// 金币
        public int RacePoint { get; protected set; } // 竞技场积分
		public int CurStrength { get; protected set; }
		public int DayContribution { get; protected set; }
		public int AllianceCoin { get; protected set; }	// 联盟币
		public int MaxStrength { get; protected set; }
		public int DragonMoney { get; protected set; }	// 讨伐巨龙的代币
		public int MazeMoney { get; protected set; }	// 巨龙迷宫的代币
		public LJVipRankEnum VipLevel { get; protected set; }
		public int VipExp { get; protected set; }
		public System.DateTime? RefreshTime { get; protected set; }
        public int MonthCards { get; set; }
        public System.DateTime MonthCardsResetTime { get; set; }
        public System.DateTime DefendEndTime { get; set; }

        /// <summary>
        /// Stays null until a subclass assigns it. While it is null, UpdateOnlineOperate does
        /// nothing and GetOnlineOperate returns null.
        /// </summary>
        protected List<LJOperate> OnlineOperateList { get; set; }
        public LJMaintenanceTime maintenanceTime { get; set; }

        public string UpdateFileState { get; set; }

        public List<LJOperatingActivity> OperatingActivities { get; set; }

        public LJOperatingActivity LevelOperatingActivity { get; set; }
        public List<LJGoodsInfo> LevelOperatingActivityReward { get; set; }

        /// <summary>
        /// Replaces the first entry with the same OptType in place, or appends when none matches,
        /// so each type keeps a single entry. For example, updating with A2 on [A1, B1] gives [A2,
        /// B1], and then updating with C1 gives [A2, B1, C1].
        /// </summary>
        protected void UpdateOnlineOperate(LJOperate operate)
       {
           if (OnlineOperateList == null || operate == null)
               return;
           for (int i = 0; i < OnlineOperateList.Count;++i)
           {
               if (OnlineOperateList[i].OptType == operate.OptType)
               {
                   OnlineOperateList[i] = operate;
                   return;
               }
           }
           OnlineOperateList.Add(operate);
       }

        /// <summary>
        /// Scans in order and returns the first entry whose OptType matches, or null when no entry
        /// matches.
        /// </summary>
        public LJOperate GetOnlineOperate(LJOptTypeEnum optType)
		{
            if (OnlineOperateList == null)
                return null;
            for (int i = 0; i < OnlineOperateList.Count; ++i)
            {
                if (OnlineOperateList[i].OptType == optType)
                {
                    return OnlineOperateList[i];
                }
            }
            return null;
		}

        /// <summary>
        /// Recomputes ShowRedDot for every non-null activity and does nothing when
        /// OperatingActivities is null. Two PlayerPrefs strings hold '|'-separated activity ids.
        /// Activities whose BeginTime is still after server time show the dot until their id
        /// appears in the PreActivityRead list. Begun activities show it until their id appears in
        /// the ActivityRead list, and after that the dot depends on states inside the activity's
        /// JSON content.
        /// </summary>
        public void UpdateActivityState()
        {
            if (this.OperatingActivities != null)
            {
                List<long> readActivityIds = new List<long>();
                List<long> readPreActivityIds = new List<long>();
                if (PlayerPrefs.HasKey("PreActivityRead"))
                {
                    string preActivities = PlayerPrefs.GetString("PreActivityRead");
                    string[] acts = preActivities.Split('|');

                    // The try wraps the whole loop, so a non-numeric piece ends parsing there: ids
                    // before it are kept and the exception is posted with the raw string. Empty
                    // pieces, such as the one after a trailing '|', are skipped. For example,
                    // "12|ab|15" yields [12].
                    try
                    {
                        foreach (string act in acts)
                        {
                            if (!string.IsNullOrEmpty(act))
                                readPreActivityIds.Add(long.Parse(act));
                        }
                    }
                    catch (Exception e)
                    {
                        LJCatchCrash.OnPostException("Error on read PreActivityRead Info", e.ToString() + "| org string " + preActivities, LogType.Exception);
                    }
                }

                // Same parsing as above, reading the ActivityRead key into readActivityIds.
                if (PlayerPrefs.HasKey("ActivityRead"))
                {
                    string preActivities = PlayerPrefs.GetString("ActivityRead");
                    string[] acts = preActivities.Split('|');

                    try
                    {
                        foreach (string act in acts)
                        {
                            if (!string.IsNullOrEmpty(act))
                                readActivityIds.Add(long.Parse(act));
                        }
                    }
                    catch (Exception e)
                    {
                        LJCatchCrash.OnPostException("Error on read ActivityRead Info", e.ToString() + "| org string " + preActivities, LogType.Exception);
                    }
                }

                foreach (LJOperatingActivity activity in this.OperatingActivities)
                {
                    if (activity == null)
                        continue;
                    // Cleared first, so any type the switch below does not handle, or whose items
                    // never match, ends with no dot.
                    activity.ShowRedDot = false;
                    // An activity whose BeginTime equals the server time counts as begun and goes
                    // to the second branch.
                    if (activity.BeginTime > LJTime.ServerTime)
                    {
                        if (!readPreActivityIds.Contains(activity.Id))
                        {
                            activity.ShowRedDot = true;
                        }
                        else
                        {
                            activity.ShowRedDot = false;
                        }
                    }
                    else
                    {
                        if (!readActivityIds.Contains(activity.Id))
                        {
                            activity.ShowRedDot = true;
                        }
                        else
                        {
                            // Once the id is stored, the dot shows only when the deserialized
                            // content has State 3. For list contents it shows when at least one
                            // item does.
                            JsonReader jsonReader = new JsonReader(activity.Content);
                            switch (activity.TypeEnum)
                            {
                                case LJOperatingActivityTypeEnum.Rechage:
                                    LJOperatingActivityRecharge recharge = jsonReader.Deserialize(typeof(LJOperatingActivityRecharge)) as LJOperatingActivityRecharge;
                                    if (recharge.State == 3)
                                    {
                                        activity.ShowRedDot = true;
                                    }
                                    else
                                    {
                                        activity.ShowRedDot = false;
                                    }
                                    break;

                                // Vip and Team share one content shape. The loop stops at the
                                // first item with State 3, and otherwise the dot stays cleared
                                // from above.
                                case LJOperatingActivityTypeEnum.Vip:
                                case LJOperatingActivityTypeEnum.Team:
                                    LJOperatingActivitySingleList singleList = jsonReader.Deserialize(typeof(LJOperatingActivitySingleList)) as LJOperatingActivitySingleList;
                                    foreach (LJOperatingActivitySingleItem item in singleList.Items)
                                    {
                                        if (item.State == 3)
                                        {
                                            activity.ShowRedDot = true;
                                            break;
                                        }
                                    }
                                    break;

                                case LJOperatingActivityTypeEnum.Spend:
                                    LJOperatingActivitySpends spendItems = jsonReader.Deserialize(typeof(LJOperatingActivitySpends)) as LJOperatingActivitySpends;
                                    foreach (LJOperatingActivitySpendItem item in spendItems.Items)
                                    {
                                        if (item.State == 3)
                                        {
                                            activity.ShowRedDot = true;
                                            break;
                                        }
                                    }
                                    break;

                                case LJOperatingActivityTypeEnum.HeroPower:
                                    LJHeroPower heroPower = jsonReader.Deserialize(typeof(LJHeroPower)) as LJHeroPower;
                                    if (heroPower.State == 3)
                                    {
                                        activity.ShowRedDot = true;
                                    }
                                    else
                                    {
                                        activity.ShowRedDot = false;
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
        }


        #endregion

        #region Operations
		/// <summary>
		/// Copies the dictionary values into a new list on each read. This returns an empty list
		/// while heros is null.
		/// </summary>
		public List<LJDtHero> Heros
		{
			get { return heros == null ? new List<LJDtHero>() : heros.Values.ToList<LJPDtHero>().ConvertAll<LJDtHero>(x => x); }
		}
		/// <summary>
		/// Returns the first hero whose Id equals heroId, or null when no hero matches. The
		/// dictionary key is not used for the lookup.
		/// </summary>
		public LJDtHero GetHero(int heroId)
		{
			for (int i = 0; i < Heros.Count; ++i )
			{
				if (Heros[i].Id == heroId)
				{
					return Heros[i];
				}
			}
			return null;
		}
		/// <summary>
		/// Works on the stored dictionary values, setting each hero's Hp to its HealthTotal and Ep
		/// to 0. It does nothing while heros is null.
		/// </summary>
		public void ResetAllHeroCurHpMp()
		{
			if (heros == null)
				return;
			foreach (var hero in heros)
			{
				hero.Value.Hp = hero.Value.HealthTotal;
				hero.Value.Ep = 0;
			}
		}
		/// <summary>
		/// Filled by a subclass and null until then.
		/// </summary>
		protected Dictionary<ushort, LJPDtHero> heros;
		static Converter<LJPDtHero, LJDtHero> hu;
		#endregion

		#region Parameters
		/// <summary>
		/// Each Res property wraps the server response that answers the matching query.
		/// </summary>
		public class QPBase : LJDtQueryParam { }
		public class OPBaseRes : LJDtOperationParam { public LJNetResCharInfo Res { get; set; } }

        /// <summary>
        /// ChangeMoney maps string keys to int values.
        /// </summary>
        public class OpMoney : LJDtOperationParam { public Dictionary<string, int> ChangeMoney { get; set; } }

		public class QPHero : LJDtQueryParam { }
		public class OPHeroRes : LJDtOperationParam { public LJNetResHeroInfo Res { get; set; } }

		/// <summary>
		/// Each hero upgrade comes as a request carrying the hero id, a result wrapping the server
		/// response, and a notice holding the hero before and after the change.
		/// </summary>
		public class OPHeroImproveStar : LJDtOperationParam { public ushort HeroId { get; set; } }
		public class OPHeroImproveStarRes : LJDtOperationParam { public LJNetResHeroImproveStar Res { get; set; } }

		public class OPHeroImproveStarPiece : LJDtOperationParam { public ushort HeroId { get; set; } }
		public class OPHeroImproveStarPieceRes : LJDtOperationParam { public LJNetResHeroImproveStarPiece Res { get; set; } }

		public class OPHeroImproveQuality : LJDtOperationParam { public ushort HeroId { get; set; } }
		public class OPHeroImproveQualityRes : LJDtOperationParam { public LJNetResHeroImproveQuality Res { get; set; } }

		public class OPHeroImproveStarNotice : LJDtOperationParam { public LJDtHero OldHero { get; set; } public LJDtHero NewHero { get; set; } }
		public class OPHeroImproveStarPieceNotice : LJDtOperationParam { public LJDtHero OldHero { get; set; } public LJDtHero NewHero { get; set; } }
		public class OPHeroImproveQualityNotice : LJDtOperationParam { public LJDtHero OldHero { get; set; } public LJDtHero NewHero { get; set; } }

		public class OPCharInfoChangeRes : LJDtOperationParam
		{
			public int Level { get; set; }
			public int Exp { get; set; }
		}

		public class OPCharRename : LJDtOperationParam { public String Name { get; set; } }
		public class OPCharRenameRes : LJDtOperationParam { public LJNetResCharRename Res { get; set; } }

		public class OPCharChangePhoto : LJDtOperationParam { public int HeroId { get; set; } }
		public class OPCharChangePhotoRes : LJDtOperationParam { public LJNetResCharChangePhoto Res { get; set; } }

		/// <summary>
		/// Public fields in before/after pairs for the values that change at a team level-up.
		/// StaminaPoint is a single value with no pair.
		/// </summary>
		public class OPTeamLevelUpNotice : LJDtOperationParam
		{
			public int LevelBefor;
			public int LevelAfter;
			public int ChickenBefor;
			public int ChickenAfter;
			public int ChickenLimitBefor;
			public int ChickenLimitAfter;
			public int QiangHuaLimitBefor;
			public int QiangHuaLimitAfter;
			public int HeroLevelLimitBefor;
			public int HeroLevelLimitAfter;
            public int StaminaPoint;
		}

		/// <summary>
		/// The request and its result carry the same hero, slot and equipment fields, and the
		/// notice that follows holds the hero before and after.
		/// </summary>
		public class OPPutOnEquip : LJDtOperationParam
		{  
			public int HeroId { get; set; }
			public EquipPosEnum Pos { get; set; }
			public int EquipId { get; set; }
		}

		public class OPPutOnEquipRes : LJDtOperationParam
		{
			public int HeroId { get; set; }
			public EquipPosEnum Pos { get; set; }
			public int EquipId { get; set; }
		}

		public class OPPutOnEquipNotice : LJDtOperationParam { public LJDtHero OldHero { get; set; } public LJDtHero NewHero { get; set; } }

		/// <summary>
		/// The request sends an int-to-int EnhanceStuff map. The result returns the hero, slot,
		/// MagicExp and a CriticalInfos list.
		/// </summary>
		public class OPEquipStrength : LJDtOperationParam
		{
			public EquipPosEnum Pos { get; set; }
			public int HeroId { get; set; }
			public Dictionary<int, int> EnhanceStuff { get; set; }
		}
		public class OPEquipStrengthRes : LJDtOperationParam
		{
			public int HeroId { get; set; }
			public int MagicExp { get; set; }
			public EquipPosEnum Pos { get; set; }
			public List<int> CriticalInfos;
		}
		public class OPEquipStrengthNotice : LJDtOperationParam { public LJDtHero OldHero { get; set; } public LJDtHero NewHero { get; set; } }
		/// <summary>
		/// Keyed by string, with base info for each hero listed in the result.
		/// </summary>
		public class OPHeroExpChangeRes : LJDtOperationParam { public Dictionary<string, LJHeroInfoBase> HeroInfos { get; set; } }

		public class OPAllianceQuitRes : LJDtOperationParam { }
		public class OPAllianceDisbandRes : LJDtOperationParam { }
		/// <summary>
		/// Join and create results carry the alliance id and name, the same pair the AllianceId and
		/// AllianceName properties hold.
		/// </summary>
		public class OPAllianceJoinRes : LJDtOperationParam { public int AllianceId; public String AllianceName; }
        public class OPAllianceCreateRes : LJDtOperationParam { public int AllianceId; public String AllianceName; }
        public class OPChangeStrengthRes : LJDtOperationParam { public int TheStrength; }

        /// <summary>
        /// Each entry is an LJOperate, the type UpdateOnlineOperate merges by OptType.
        /// </summary>
        public class OPOnlineOperateUpdateRes : LJDtOperationParam { public List<LJOperate> updatedOperates; }

        public class OPChangeLanguage : LJDtOperationParam { public int Language { get; set; } }
        public class OPChangeStaminaPointRes : LJDtOperationParam { public int StaminaPoint; }
        #endregion
    }
}
