/*
 * Inherits all update behaviour from LJUICDTime; both of its server-time fields are set at
 * construction and are read nowhere in this class.
 */
using System;
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2
{
    /// <summary>
    /// 通知重置逻辑数据指针
    /// </summary>
    public class LJUICDResetClientTime:LJUICDTime
    {
        DateTime newTime = LJTime.ServerTime;
        DateTime oldResetTime = LJTime.ServerTime;
        

        public LJUICDResetClientTime()
        {
            
        }
    };
}
