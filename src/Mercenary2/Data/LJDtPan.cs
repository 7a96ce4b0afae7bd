/*
 * Declares the query, request, result and notice parameter types for a pan feature: info, open,
 * play, reward and exchange. It also holds the state those results update, which is the drawn
 * numbers, the free count, the start state and a first-play flag. LJPDtPan routes every one of
 * these types to a single handler.
 */
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Data.Net;

namespace Cymevel.Mercenary2.Data
{
    public class LJDtPan : LJData
    {
        public LJDtPan()
        { }

        #region Parameters
        public class QPPanInfo : LJDtQueryParam{}

        public class QPPanInfoRes : LJDtOperationParam{ public LJNetResGetPanInfo Res{ get; set; } }

        public class OPOpenPan : LJDtOperationParam { }
        public class OPOpenPanRes : LJDtOperationParam { public LJNetResOpenPan Res { get; set; } }
        public class OPOpenPanNotice : LJDtOperationParam { }

        public class OPPlay : LJDtOperationParam { }
        public class OPPlayRes : LJDtOperationParam { public LJNetResPanPlay Res{get;set;} }
        /// <summary>
        /// RanNum carries only the numbers returned by the latest play, while Randoms below keeps
        /// the running total.
        /// </summary>
        public class OPPlayNotice : LJDtOperationParam { public List<int> RanNum { get; set; } }

        public class OPGetReward : LJDtOperationParam { }
        public class OPGetRewardRes : LJDtOperationParam { }
        public class OPGetResNotice : LJDtOperationParam { }

        public class OPExcharge : LJDtOperationParam
        {
            public List<LJEnergyItem> EnergyItems { get; set; }
        }
        public class OPExchargeRes : LJDtOperationParam
        {
            public int TodayNum{ get; set; }
            public int CurrentValue{ get; set; }
        }
        public class OPExchargeNotice : LJDtOperationParam { }
        #endregion

        #region Properties
        /// <summary>
        /// Grows with each play result, becomes null after a reward result, and is cleared when the
        /// pan is opened.
        /// </summary>
        public List<int> Randoms { get; set; }
        public int RemainFreeNum { get; set; }
        public LJEGStartType StartType { get; set; }
        public bool IsFirstPlay { get; set; }
        #endregion
    }
}
