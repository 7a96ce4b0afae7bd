/*
 * Carries the results of the exchange flow. The info result holds the current random values, the
 * remaining free and extra counts, today's additions, the current value and the start type. The
 * start result refreshes the two remaining counts, the finish result returns new random values,
 * the award result adds no fields of its own, and the energy result returns today's count and the
 * current value.
 */
using System.Collections.Generic;

namespace Cymevel.MercenarySoldier2.Protocols
{
    //获取兑换状态
    public class LJExchangeGetInfoResultProtocol : LJClientReicveProtocolBase
    {
        public LJExchangeGetInfoResultProtocol()
        {
        }

        public List<int> Randoms
        {
            get;
            set;
        }

        /// <summary>
        /// RemainFreeNum and RemainAddNum also arrive in LJExchangeGoldStartResultProtocol, which
        /// reports the same two counts after a start.
        /// </summary>
        public int RemainFreeNum
        {
            get;
            set;
        }

        public int RemainAddNum
        {
            get;
            set;
        }

        public int TodayAddNum
        {
            get;
            set;
        }

        public int CurrentValue
        {
            get;
            set;
        }

        public LJEGStartType StartType
        {
            get;
            set;
        }
    }

    //冲5次
    public class LJExchangeGoldStartResultProtocol : LJClientReicveProtocolBase
    {
        public LJExchangeGoldStartResultProtocol()
        {
        }

        public int RemainFreeNum
        {
            get;
            set;
        }

        public int RemainAddNum
        {
            get;
            set;
        }
    }

    //兑换完成
    public class LJCharExchangeGoldResultProtocol : LJClientReicveProtocolBase
    {
        public LJCharExchangeGoldResultProtocol()
        {
        }

        public List<int> Randoms
        {
            get;
            set;
        }
    }

    //交易
    public class LJExchangeGetAwardResultProtocol : LJClientReicveProtocolBase
    {
        public LJExchangeGetAwardResultProtocol()
        {
        }
    }

    //注入体力
    public class LJExchangeAddEnergyResultProtocol : LJClientReicveProtocolBase
    {
        public LJExchangeAddEnergyResultProtocol()
        {
        }

        public int TodayNum
        {
            get;
            set;
        }

        /// <summary>
        /// It shares its name and int type with CurrentValue in LJExchangeGetInfoResultProtocol.
        /// </summary>
        public int CurrentValue
        {
            get;
            set;
        }
    }
}
