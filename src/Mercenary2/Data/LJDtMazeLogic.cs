/*
 * Holds the client-side state of the large maze mode and defines the parameter classes that carry
 * maze queries, operations and their replies. The step counters, current point and passed-point
 * list are protected fields. A derived data class fills them from server replies, and the public
 * properties only read them. IsCanMove and IsCanMoveNoPrompt both allow a move only while free
 * plus diamond steps are above zero. When none remain, IsCanMove opens a buy-step dialog, and its
 * OK button sends an OPMazeLogicBuyStepInfo operation through the game's data messaging.
 * KillMoster, GetBox and BattleMoster adjust the counts locally until the next server reply
 * overwrites them.
 */
using System.Collections.Generic;
using System.Text;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.MercenarySoldier2;
namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// The nested parameter classes are used by type as keys in the derived data class, so each
    /// class name selects which request is sent or which reply is applied.
    /// </summary>
    public class LJDtMazeLogic : LJData
    {

        #region 逻辑数据
        protected int mConfigID;					//大迷宫ID
        protected int mCurrentPointID;				//当前标记点ID
        protected int mAlreadyFoundBoxNum;			//找到宝箱数量
        protected int mAlreadyFoundMonsterNum;		//杀怪数量
        /// <summary>
        /// Free steps are spent before diamond steps; see BattleMoster.
        /// </summary>
        protected int mRemainFreeStepNum;			//剩余免费步数
        protected int mDiammandStepTotal;			//钻石步数总和
        protected int mTodayBuyNum;					//今日购买次数
        protected int mTodayResetNum;				//今日重置次数
        /// <summary>
        /// Written only by IsCanMove, and only when the number table gives a nonzero cost, so a
        /// zero entry leaves the previously shown cost in place.
        /// </summary>
        protected int mNowBuyStepCost;				//当前项购买花费
        /// <summary>
        /// Filled from the enter reply's HeroInfos string in the derived data class.
        /// </summary>
        public string Challenger;
        /// <summary>
        /// An info reply replaces this list object with the reply's own list, while a reset reply
        /// clears it in place.
        /// </summary>
        protected List<int> mAlreadyPassPoint = new List<int>();		//已经找到宝箱、击杀敌人的标记点
        #endregion

        public LJDtMazeLogic()
        {
        }
        public bool CanMove
        {
            get;
            protected set;
        }
        /// <summary>
        /// Set from a move reply's fight-prepare result; a move reply without one leaves the old
        /// seed.
        /// </summary>
        public int RandomSeed
        {
            get;
            protected set;
        }
        /// <summary>
        /// Set to null by a move reply that carries no fight-prepare result.
        /// </summary>
        public List<LJGoodsInfo> DropGoods
        {
            get;
            protected set;
        }
        /// <summary>
        /// 奖励物品
        /// </summary>
        public List<LJGoodsInfo> AwardGoods
        {
            get;
            protected set;
        }
        /// <summary>
        /// Like RandomSeed, this keeps the value from the last move reply that had a fight-prepare
        /// result.
        /// </summary>
        public List<List<LJFightDropItem>> FightItems
        {
            get;
            protected set;
        }
        /// <summary>
        /// 获得金钱
        /// </summary>
        public uint Gold
        {
            get;
            protected set;

        }
        /// <summary>
        /// 获得英雄经验
        /// </summary>
        public uint HeroExp
        {
            get;
            protected set;

        }
        /// <summary>
        /// 获得角色经验
        /// </summary>
        public uint CharExp
        {
            get;
            protected set;

        }
        /// <summary>
        /// Unlike its neighbours this has a public setter; every move reply overwrites it with the
        /// reply's goods.
        /// </summary>
        public List<LJGoodsInfo> GoodsInfo
        {
            get;
            set;
        }
        /// <summary>
        /// 迷宫阵容中所有英雄的ID
        /// </summary>
        public List<int> FightHeros
        {
            // Set from the info reply's hero list; ids of zero or less are kept here and filtered
            // out only when copied to the UI hero list.
            get;
            protected set;
        }
        /// <summary>
        /// 迷宫中所有援助英雄的信息
        /// </summary>
        public List<LJPveFriendHeroInfo> AssistInfo
        {
            // After an assist query result this is never null, because a null server list is
            // replaced by an empty one.
            get;
            protected set;
        }
        /// <summary>
        /// 迷宫援助所有英雄数据
        /// </summary>
        public List<LJDtHero> AssistHero
        {
            // A fresh list is created on each enter reply and then filled from the friend hero
            // string, so heroes from an earlier enter are dropped.
            get;
            protected set;
        }

        #region 外部只读数据
        public int ConfigID
        {
            get
            {
                return mConfigID;
            }
        }
        public int CurrentPointID
        {
            get
            {
                return mCurrentPointID;
            }
        }
        public int AlreadyFoundBoxNum
        {
            get
            {
                return mAlreadyFoundBoxNum;
            }
        }
        public int AlreadyFoundMonsterNum
        {
            get
            {
                return mAlreadyFoundMonsterNum;
            }
        }
        public int RemainFreeStepTotal
        {
            get
            {
                return mRemainFreeStepNum;
            }
        }
        public int DiammandStepTotal
        {
            get
            {
                return mDiammandStepTotal;
            }
        }
        public int TodayBuyNum
        {
            get
            {
                return mTodayBuyNum;
            }
        }
        public int TodayResetNum
        {
            get
            {
                return mTodayResetNum;
            }
        }
        /// <summary>
        /// Returns the stored list itself, so callers that add to it change the maze state
        /// directly.
        /// </summary>
        public List<int> AlreadyPassPoint
        {
            get 
            {
                return mAlreadyPassPoint;
            }
        }
        #endregion

        /// <summary>
        /// 是否可以移动(提示)
        /// </summary>
        public bool IsCanMove()
        {
            // Free and diamond steps are summed, so 0 free plus 2 diamond steps still allows a
            // move.
            if ((mRemainFreeStepNum + mDiammandStepTotal) > 0)
            {
                return true;
            }
            // Reads the price of the next purchase: with 2 buys today, the table row for 3 is
            // used.
            LJDtPNumberSettingTab numberTab = LJUIUtils.Instance.GetNumberSettingTab(mTodayBuyNum+1);
            if (numberTab.LabyrinthSpend!=0)
            {
                mNowBuyStepCost = numberTab.LabyrinthSpend;
            }
            // The dialog text gets the cost, the game master table's DimandStepNum and today's buy
            // count. The method returns false at once, and any purchase happens later through the
            // callback.
            LJUIUtils.Instance.ShowUIDialog(
                LJUIUtils.Instance.GetString("MazeBuyStep", new string[] { mNowBuyStepCost.ToString(), LJUIUtils.Instance.GetGameMasterTab().DimandStepNum.ToString(), mTodayBuyNum.ToString() }),
                LJUIUtils.Instance.GetString("Yes"),
                LJUIUtils.Instance.GetString("No"),
                DialogStyle.OK_CLOSE,
                new LJUIData.UICallBack(OnCallBackDialogBuyStep),
                false);
            return false;
        }

        /// <summary>
        /// 杀死怪物
        /// </summary>
        /// <param name="id"></param>
        public void KillMoster(int id)
        {
            // Records the point as passed; calling twice with the same id adds it twice.
            mAlreadyFoundMonsterNum++;
            mAlreadyPassPoint.Add(id);
        }
        /// <summary>
        /// 战斗消耗体力值
        /// </summary>
        public void BattleMoster()
        {
            // Spends a free step while any remain, otherwise a diamond step: 1 free and 3 diamond
            // becomes 0 and 3, then 0 and 2.
            if (mRemainFreeStepNum <= 0)
            {
                mDiammandStepTotal--;
            }
            else
            {
                mRemainFreeStepNum--;
            }
        }
        /// <summary>
        /// 获得宝箱
        /// </summary>
        /// <param name="id"></param>
        public void GetBox(int id)
        {
            // Like KillMoster, the point id is appended without a duplicate check.
            mAlreadyFoundBoxNum++;
            mAlreadyPassPoint.Add(id);
        }

        private void CheckMazePass()
        {
        }

        /// <summary>
        /// 购买步数对话框回调
        /// </summary>
        private void OnCallBackDialogBuyStep(object obj)
        {
            // Only the OK choice sends the purchase; the step counts change only when the buy-step
            // reply arrives.
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                LJDtMazeLogic.OPMazeLogicBuyStepInfo buyStepInfo = new LJDtMazeLogic.OPMazeLogicBuyStepInfo();
                // The derived data class turns an OPMazeLogicBuyStepInfo operation into a buy-step
                // network request.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(199, new LJDtOperationParam[] { buyStepInfo }));
            }
        }

        /// <summary>
        /// 是否可以移动(不提示)
        /// </summary>
        public bool IsCanMoveNoPrompt()
        {
            // Same step test as IsCanMove, but without the dialog and without touching the buy
            // cost.
            if ((mRemainFreeStepNum + mDiammandStepTotal) > 0)
            {
                return true;
            }
            return false;
        }

        #region 请求打包类
        //****请求打包
        /// <summary>
        /// 大迷宫逻辑信息数据(QP)
        /// </summary>
        public class QPMazeLogicInfo : LJDtQueryParam
        {
            /// <summary>
            /// Carries no fields; the type alone selects the maze info request.
            /// </summary>
            public QPMazeLogicInfo()
            {
            }
        }
        //****完成打包
        /// <summary>
        /// 大迷宫逻辑信息数据(OP)
        /// </summary>
        public class OPMazeLogicInfoRes : LJDtOperationParam
        {
            public OPMazeLogicInfoRes()
            {

            }
            /// <summary>
            /// Copied field by field into the maze state, and its AlreadyPassPoints list becomes
            /// the stored list.
            /// </summary>
            public LJGetCharLabyrinthInfoResultProtocol Info;
        }
        //测试请求打包
        public class QPMazeLogicInfoVirtual : LJDtQueryParam
        {
            /// <summary>
            /// Answered locally with fixed values, with no network request.
            /// </summary>
            public QPMazeLogicInfoVirtual()
            {
            }
        }
        public class OPMazeLogicInfoResVirtual : LJDtOperationParam
        {
            public OPMazeLogicInfoResVirtual()
            {

            }
        }

        //****请求打包
        /// <summary>
        /// 选择的难度
        /// </summary>
        public class OPMazeEnterInfo : LJDtOperationParam
        {
            public OPMazeEnterInfo()
            {

            }

            /// <summary>
            /// Quality, Heros and Friends are copied unchanged into the enter request.
            /// </summary>
            public LJQualityEnum Quality
            {
                get;
                set;
            }
            public List<int> Heros
            {
                get;
                set;
            }
            public List<LJPveFriend> Friends
            {
                get;
                set;
            }
        }
        //****完成打包
        public class OPMazeEnterInfoRes : LJDtOperationParam
        {
            /// <summary>
            /// Supplies the new config id, the starting point, the friend hero string for assist
            /// heroes, and the Challenger string.
            /// </summary>
            public LJCharLabyrinthEnterResultProtocol Info;
            public OPMazeEnterInfoRes()
            {

            }
        }

        //****请求打包
        /// <summary>
        /// 移动选择
        /// </summary>
        public class OPMazeLogicMoveInfo : LJDtOperationParam
        {
            /// <summary>
            /// Sent only while free plus diamond steps exceed zero; Dir becomes the request's
            /// RemoveType.
            /// </summary>
            public int PointId;
            public LJMazeDirection Dir;
            public LJFightPrepareBase FightPrepareBase;
            public OPMazeLogicMoveInfo()
            {

            }
        }
        //****完成打包
        /// <summary>
        /// 移动结果
        /// </summary>
        public class OPMazeLogicMoveInfoRes : LJDtOperationParam
        {
            /// <summary>
            /// Supplies the goods, both step counts and, when a fight follows, the seed, fight
            /// items and drops.
            /// </summary>
            public LJCharLabyrinthRemoveResultProtocol Info;
           public OPMazeLogicMoveInfoRes()
            {

            }
        }

        //****请求打包
        /// <summary>
        /// 购买步数
        /// </summary>
        public class OPMazeLogicBuyStepInfo : LJDtOperationParam
        {
            /// <summary>
            /// No payload; step counts change only when OPMazeLogicBuyStepInfoRes arrives.
            /// </summary>
            public OPMazeLogicBuyStepInfo()
            {

            }
        }
        //****完成打包
        /// <summary>
        /// 购买步数成功
        /// </summary>
        public class OPMazeLogicBuyStepInfoRes : LJDtOperationParam
        {
            /// <summary>
            /// Replaces the diamond step total and today's buy count; free steps are untouched.
            /// </summary>
            public LJCharLabyrinthBuyStepResultProtocol info;
            public OPMazeLogicBuyStepInfoRes()
            {

            }
        }

        //****请求打包
        /// <summary>
        /// 战斗结束调用
        /// </summary>
        public class OpMazeLogicBattleEndInfo : LJDtOperationParam
        {
            /// <summary>
            /// PointId and FighteEndBase are passed unchanged to the battle-end request.
            /// </summary>
            public int PointId;
            public LJFighteEndBase FighteEndBase;
            public OpMazeLogicBattleEndInfo()
            {

            }
        }
        //****完成打包
        /// <summary>
        /// 战斗结束调用结果
        /// </summary>
        public class OPMazeLogicBattleEndInfoRes : LJDtOperationParam
        {
            /// <summary>
            /// Applying this reply changes no maze field; it is only passed on to listeners.
            /// </summary>
            public LJCharLabyrinthWarEndResultProtocol info;
            public OPMazeLogicBattleEndInfoRes()
            {

            }
        }

        #endregion

        //****请求打包
        /// <summary>
        /// 迷宫重置
        /// </summary>
        public class OpMazeReset : LJDtOperationParam
        {
            public OpMazeReset()
            {

            }
        }
        //****完成打包
        /// <summary>
        /// 迷宫重置成功
        /// </summary>
        public class OpMazeResetRes : LJDtOperationParam
        {            
            /// <summary>
            /// A reset reply sets the config id to zero, takes today's reset count from Res and
            /// empties the passed-point list.
            /// </summary>
            public LJNetResMazeReset Res;
            public OpMazeResetRes()
            {

            }
        }

        //****请求打包
        /// <summary>
        /// 获取通关奖励
        /// </summary>
        public class OpMazeGetPassAward : LJDtOperationParam
        {
            public OpMazeGetPassAward()
            {

            }
        }
        //****完成打包
        /// <summary>
        /// 获取通关奖励成功
        /// </summary>
        public class OpMazeGetPassAwardRes : LJDtOperationParam
        {
            /// <summary>
            /// Res.GoodsInfos becomes AwardGoods, and the win panel is opened when this reply is
            /// applied.
            /// </summary>
            public LJNetResMazeGetPassAward Res;
            public OpMazeGetPassAwardRes()
            {

            }
        }
        //****完成打包
        /// <summary>
        /// 钻石步数等数据改变
        /// </summary>
        public class OPDataChangeNotice : LJDtOperationParam
        {
            public OPDataChangeNotice()
            {

            }
        }

        //****请求打包
        /// <summary>
        /// 请求迷宫支援
        /// </summary>
        public class QPMazeAssist : LJDtQueryParam
        {
            /// <summary>
            /// Handled by the separate assist part in the derived data class, not by the main maze
            /// part.
            /// </summary>
            public QPMazeAssist()
            {

            }
        }
        //****完成打包
        /// <summary>
        /// 迷宫支援请求成功
        /// </summary>
        public class OPMazeAssistRes : LJDtOperationParam
        {
            public LJNetResMazeAssist Res;
            public OPMazeAssistRes()
            {

            }
        }

        //****请求打包
        /// <summary>
        /// 请求瞬移
        /// </summary>
        public class OpMazeFlashInfo : LJDtOperationParam
        {
            /// <summary>
            /// These map to the flash request's CurrentPoint and FlashPoint.
            /// </summary>
            public int CurrentCellId;
            public int FlashCellId;
            public OpMazeFlashInfo()
            {
            }
        }
        //****完成打包
        /// <summary>
        /// 瞬移请求成功
        /// </summary>
        public class OPMazeFlashRes : LJDtOperationParam
        {
            /// <summary>
            /// Passed on to listeners without updating the stored current point.
            /// </summary>
            public LJNetResMazeFlashResult Res;
            public OPMazeFlashRes()
            {

            }
        }
    }
}
