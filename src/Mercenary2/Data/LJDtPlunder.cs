/*
 * Holds the plunder data the client keeps, along with the parameter types used to ask for it and
 * to deliver results. Query params (QP) start a lookup or a server request, and operation params
 * (OP) carry results, changes and notices. A derived class fills the public properties from those
 * results. The three exposed objects are created once with the data object and returned by
 * reference, so callers change their members in place.
 */
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data
{
	/// <summary>
	/// 掠夺数据基类
	/// </summary>
	public class LJDtPlunder:LJData
	{
		#region Query Params
        //武器商人抢劫
        public class QPExclusiveRob : LJDtQueryParam
        {
            /// <summary>
            /// Callers build this to start a rob, but only Index, IsAutoWar, MaterialChipId and
            /// FightPrepareBase are copied into the request that is sent.
            /// </summary>
            public string CharId;
			public int CharRank;
            public int Index
            {
                get;
                set;
            }

            public int MaterialChipId
            {
                get;
                set;
            }

            public bool IsAutoWar
            {
                get;
                set;
            }

            public LJFightPrepareBase FightPrepareBase
            {
                get;
                set;
            }
        }


        /// <summary>
        /// Keeps the whole server protocol object, which is read field by field when the rob result
        /// is stored.
        /// </summary>
        public class OPExclusiveRobRes : LJDtOperationParam
        {
            public LJExclusiveRobResultProtocol Res
            {
                get;
                set;
			}

		}
        
        //武器商人抢劫 战斗结束
        public class OPExclusiveRobFightEnd : LJDtOperationParam
        {
			/// <summary>
			/// Index and FighteEndBase are copied unchanged into the fight-end request.
			/// </summary>
			public int Index
                { get; set; }

            public LJFighteEndBase FighteEndBase
                { get; set; }
		}

        public class OPExclusiveRobFightEndRes : LJDtOperationParam
        {
            public LJExclusiveRobFightEndResultProtocol Res
            { get; set; }
        }

		/// <summary>
		/// Created empty as the notice after a fight-end result. Readers find the received goods in
		/// the data object's GoodsInfos, because this list is not filled where the notice is built.
		/// </summary>
		public class OPExclusiveRobFightEndNotice : LJDtOperationParam
		{ 
			public List<LJGoodsInfo> GoodsInfos
			{ get; set; }
		}
		
		// 刷新新的可抢劫目标
		public class QPExclusiveRefresh : LJDtQueryParam
        {
            /// <summary>
            /// Sent as the refresh request's MaterialChipId.
            /// </summary>
            public int MaterialId;
        }

        

		public class OPExclusiveRefreshRes : LJDtOperationParam
        {
            public LJExclusiveRefreshResultProtocol Res
            {
                get;
                set;
            }
        }

		// 掠夺记录
		public class QPExclusiveGetRobRecode : LJDtQueryParam
		{	
		}

        public class OPExclusiveGetRobRecodeRes : LJDtOperationParam
        {
            public LJExclusiveGetRobRecodeResultProtocol Res
            {
                get;
                set;
            }
        }

		public class OPExclusiveGetRobRecodeNotice : LJDtOperationParam
        {
            public List<LJRobRecodeInfo> RobRecodes
            {
                get;
                set;
            }
        }

		// 玩家武器商人的基础信息
		public class QPExclusiveBase : LJDtQueryParam
		{
		}

		/// <summary>
		/// Has no fields and only signals that the base query has finished.
		/// </summary>
		public class OPExclusiveBaseRes : LJDtOperationParam
		{
		}

		/// <summary>
		/// Passed unchanged as the request's use count.
		/// </summary>
		public class OPExclusiveUseStaminaItem : LJDtOperationParam
        {
			public int UseNum
				{set;get;}
        }

		#endregion

        public LJDtPlunder()
        {

        }
		/// <summary>
		/// Created with the object and not replaced in the code shown, so a reference taken from
		/// PlunderMyInfo stays the same object across results.
		/// </summary>
		private LJPlunderInfo _arenaMyInfo=new LJPlunderInfo();
		public LJPlunderInfo PlunderMyInfo 
		{
			get {
				return _arenaMyInfo ; 
			}
		}

		private LJPlunderPlayerInfo _arenaMyPlayerInfo=new LJPlunderPlayerInfo();
		public LJPlunderPlayerInfo PlunderMyPlayerInfo
		{
			get{
				return _arenaMyPlayerInfo;
			}
		}

		private List<LJPlunderPlayerInfo> _arenaDefenders=new List<LJPlunderPlayerInfo>();
		public List<LJPlunderPlayerInfo> PlunderDefenders
		{
			get{
				return _arenaDefenders;
			}
		}
		
		/// <summary>
		/// Written by both the rob result and the fight-end result, so it holds whichever of the
		/// two arrived last.
		/// </summary>
		public bool IsRobSuccess
		{
			get;
			set;
		}

		public int MaterialChipId
		{
			get;
			set;
		}

		/// <summary>
		/// RobableInfos, GoodsInfos, RobRecodes and FightEndResult stay null until the matching
		/// server result is stored.
		/// </summary>
		public List<LJRobableInfo> RobableInfos
        {
            get;
            set;
        }
		public List<LJGoodsInfo> GoodsInfos
        {
            get;
            set;
        }
		public List<LJRobRecodeInfo> RobRecodes
        {
            get;
            set;
        }

		public LJFightEndResultBaseProtocol FightEndResult
		{
			get;
			set;
		}
	}
}
