/*
 * Holds the client-side state for the alliance push-map mode as property bags: per-alliance
 * progress, the current fight, the player's reward queue, and other players' damage and assignment
 * records. LJUIDataAllianceTuituData is a lazily created singleton that the logic classes share.
 * Before opening a panel they write the selected chapter, the record index or the reward-good
 * selection into it. The push-map panels store the last push-map data in TuituPdt, and the
 * fight-result logic fills the per-battle drop lists from DropBox. Apart from the singleton
 * accessor and IsSomeoneFighting, the types only hold values and do no checking.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data.ProtectedData;
using Cymevel.Mercenary2.Data;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Logic;
using Cymevel.Mercenary2.Message;
using UnityEngine;
namespace Cymevel.Mercenary2.UI.Data
{
    /// <summary>
    /// One entry in a drop list, holding only the config table row of the dropped good. The
    /// fight-result logic stores a null Tab when the id matches neither an equipment table nor an
    /// item table.
    /// </summary>
    public class DropInfo
    {
        /// <summary>
        /// Typed as the common config base, so it can hold either an equipment tab or an item tab.
        /// </summary>
        public LJDtConfigTab Tab { get; set; }
    }

    /// <summary>
    /// Display data for a push-map stage: the boss icon id and the stage name.
    /// </summary>
    public class TuituUIData
    {
        public int BossIcon { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// 每个联盟的推图信息
    /// </summary>
    public class AllianceTuituInfo
    {
        //联盟信息
        public LJAllianceWarInfo AllianceInfo { get; set; }

        //当前已打次数
        public int ChallengeTimes { get; set; }

        //当前最大挑战次数
        public int MaxChallTimes { get; set; }

        //当前挑战信息
        public AllianceTuituCurrentState CurFightInfo { get; set; }

        //是否开启
        public bool IsOpen { get; set; }

        //是否满足开启条件
        public bool CanOpen { get; set; }

        //当前进度
        public float TotalProcess { get; set; }

        //掉落 box
        public List<DropInfo> Drops { get; set; }

        //掉落 Item
        public List<DropInfo> DropItems { get; set; }

        //7层的奖励标志
        public int RewardPass7 { get; set; }

        //推图关卡信息
        public TuituUIData TuituUI { get; set; }

        //开启关卡的时间
        public DateTime OpenTime { get; set; }

        //开启时消耗的钻石
        public int OpenCost { get; set; }

        //重置时消耗的钻石
        public int ResetCost { get; set; }

        //当前关卡的进度 
        public float CurMissionProgress { get; set; }

        //当前关卡的剩余总HP
        public long CurMissionTotalHp { get; set; }

        //当前的关卡Id
        public int CurMissionId { get; set; }

        //当前的回合
        public int CurRound { get; set; }
    }

    /// <summary>
    /// 每个联盟的推图信息
    /// </summary>
    public class AllianceTuituCurrentState
    {
        //当前挑战的层数
        public Int16 CurFrag { get; set; }

        //当前挑战联盟的信息
        public LJCurPlayerInfo CurPlayerInfo { get; set; }

        //当前怪物
        public List<LJFighterInfo> CurFighters { get; set; }

        //是否有人正在打
        public bool IsSomeoneFighting
        {
            // Derived rather than stored: someone counts as fighting exactly when a current player
            // info is set, so setting CurPlayerInfo to null is what ends the fighting state.
            get
            {
                return CurPlayerInfo != null;
            }
        }
    }

    /// <summary>
    /// 当前玩家的信息
    /// </summary>
    public class AllianceTuituPlayerInfo
    {
        //分配奖励的时间
        public DateTime NextAssignTime { get; set; }

        //物品id
        public int GoodsId { get; set; }

        //申请的战力排行
        public int ApplyRanking { get; set; }
    }


    /// <summary>
    /// 当前战斗的其他玩家的信息
    /// </summary>
    public class AllianceTuituOtherPlayer
    {
        //当前关卡的玩家信息
        public List<LJFighterInfoBase> FighterInfos { get; set; }

        //分配奖励的记录
        public List<LJGoodsAssignRecord> GoodsAssignRecord { get; set; }

        //当前关卡的战斗排行信息
        public List<LJFighterDamageInfo> FighterDamageInfos { get; set; }
    }

    /// <summary>
    /// Shared UI data for the alliance push-map panels, reached through Instance. Values that one
    /// panel's logic sets, such as SelChapterId or CheckRecordIndex, are what the next panel's
    /// query reads.
    /// </summary>
    public class LJUIDataAllianceTuituData : LJUIData
    {
        #region

        private static LJUIDataAllianceTuituData handler = null;
        public static LJUIDataAllianceTuituData Instance
        {
            get
            {
                // A disposed instance is discarded, so the next access builds a new, empty one;
                // any values set on the old instance are lost at that point.
                if (null != handler && handler.IsDispose == true)
                {
                    handler = null;
                }

                if (null == handler)
                {
                    handler = new LJUIDataAllianceTuituData();
                }
                return handler;
            }
        }
        #endregion

        #region
        /// <summary>
        /// Last push-map data returned to the leaderboard panels. The all-star logic sorts its
        /// FighterDamageInfos in place, so anyone reading through this property afterwards sees the
        /// descending order.
        /// </summary>
        public LJPDtAllianceTuitu TuituPdt { get; set; }
        public LJPDtAlliance AlliancePdt { get; set; }

        // 每个联盟的推图信息
        public Dictionary<int, AllianceTuituInfo> AllianceTuituInfos { get; set; }

        //当前玩家的信息
        public AllianceTuituPlayerInfo PlayerInfo { get; set; }

        //其他玩家的信息
        public AllianceTuituOtherPlayer OtherInfo { get; set; }

        //选择的关卡Id
        public int SelChapterId { get; set; }

        //是否是队长
        public bool IsCaptain { get; set; }

        // 怪物战斗前的怪血量，每次发起战斗前，要赋值
        public Int64 PreMonFightHp { get; set; }

        // 怪物战斗后的怪血量，战斗结算后后服务器后台改变
        public Int64 PostMonFightHp { get; set; }

        //玩家战斗结束的回合数
        public byte BattleEndRound { get; set; }

        //当前关卡剩下的血量
        public Int64 CurMissionLeftHp { get; set; }

        //玩家造成的总伤害
        public Int64 TotalDamage { get; set; }

        //玩家得到的现金
        public Int64 GetMoney { get; set; }

        //玩家这次打的箱子
        public List<int> DropBox { get; set; }
        //当前战斗掉落列表
        public List<DropInfo> CurBattleDrops_player { get; set; }//that player's drop list
        //当前战斗掉落列表
        public List<DropInfo> CurBattleDrops_alliance { get; set; }//alliance admin's drop list
        //所有掉落列表
        public List<DropInfo> CurMissionDrops { get; set; }//A Mission or A Chapter total boss list
        //当前查看信息的物品
        public LJDtConfigTab SelShowRewardGoodTab { get; set; }
        //当前的物品数量
        public int SelShowRewardGoodCount { get; set; }
        //当前的排名
        public int SelShowRewardGoodRank { get; set; }
        //当前分配的角色名称
        public string SelShowRewardGoodAssignUser { get; set; }
        //检查是否在活动时间
        public DateTime? EnterTime { get; set; }
        //当期查看的记录
        public int CheckRecordIndex { get; set; }
        //当前是否为跨服推图
        public bool IsAllianceTuituFight { get; set; }
        #endregion
    }
}
