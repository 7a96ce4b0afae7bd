/*
 * Registry and scheduler for every countdown timer. A single shared instance is reached through
 * Instance. Setting IsRun to true calls Initial, which creates each timer type through GetCDTime;
 * GetCDTime builds a timer on first request and caches it. Update must be called from outside and
 * does nothing unless the running main state is exactly LJMSCity. About every 5 real seconds it
 * updates each timer whose IsOver is false, except CheckSkill, which has its own timer and is
 * updated about every second.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Main.Internal;
using Cymevel.Mercenary2.Main.Manager;

namespace Cymevel.Mercenary2
{
    /// <summary>
    /// 统一管理CdTime
    /// </summary>
    public class LJUICDTimeManager
    {
        /// <summary>
        /// CD时间类型
        /// </summary>
        public enum CDTimeType
        {
            /// <summary>
            /// Other values count up from 0, so SilverBox is 0, ExpFight is 2 and GodFight is 8;
            /// GetCDTime relies on this order.
            /// </summary>
            None = -1,
            SilverBox,  //领取银箱子CD
            GoldBox,//领取金箱子CD
            ExpFight,
            GoldFight,
            IntellFight,
            AgilityFight,
            ChampFight,
            HardFight,
            GodFight,
            DailyTask,
            Sign,   //签到提示
            ResetClientTime,    //通知重置逻辑数据指针
            CheckPhysical, //检查体力
            CheckSkill,//技能
        }

        bool isRun = false;
        public bool IsRun
        {
            get
            {
                return isRun;
            }
            // Setting IsRun to true again calls Initial again; cached timers are reused, but both
            // clocks are reset.
            set
            {
                isRun = value;
                if (value)
                {
                    Initial();
                }
            }
        }

        /// <summary>
        /// Real-time stamps for the 5-second general tick and the 1-second skill tick.
        /// </summary>
        float flastTime = 0.0f;
        float flastSkillTime = 0.0f;
        static LJUICDTimeManager hander = null;

        Dictionary<CDTimeType, LJUICDTime> cdTimes =
            new Dictionary<CDTimeType, LJUICDTime>();

        public LJUICDTimeManager()
        {
            
        }

        public static LJUICDTimeManager Instance
        {
            get
            {
                if (hander == null)
                {
                    hander = new LJUICDTimeManager();
                    // Assigning false does not call Initial, so no timers exist until IsRun is set
                    // true.
                    hander.IsRun = false;
                }
                return hander;
            }
            set
            {
                hander = value;
            }
        }


        private void Initial()
        {
            GetCDTime(CDTimeType.SilverBox);
            GetCDTime(CDTimeType.GoldBox);
            GetCDTime(CDTimeType.ExpFight);
            GetCDTime(CDTimeType.GoldFight);
            GetCDTime(CDTimeType.IntellFight);
            GetCDTime(CDTimeType.AgilityFight);
            GetCDTime(CDTimeType.ChampFight);
            GetCDTime(CDTimeType.HardFight);
            GetCDTime(CDTimeType.GodFight);
            GetCDTime(CDTimeType.DailyTask);
            GetCDTime(CDTimeType.Sign);
            GetCDTime(CDTimeType.ResetClientTime);
            GetCDTime(CDTimeType.CheckPhysical);
            GetCDTime(CDTimeType.CheckSkill);
            // Both clocks start now, so the first general update comes after 5 seconds and the
            // first skill update after 1 second.
            flastSkillTime = flastTime = UnityEngine.Time.realtimeSinceStartup;
        }

        public LJUICDTime GetCDTime(CDTimeType type)
        {
            LJUICDTime cdTime = null;
            // A cached timer is returned as is, so each type gets one instance.
            if (cdTimes.TryGetValue(type, out cdTime))
            {
                return cdTime;
            }
            if (type == CDTimeType.SilverBox)
            {
                cdTime = new LJUICDBoxTime();
                (cdTime as LJUICDBoxTime).BoxType = Data.LJDtBox.LJBoxTypeEnum.BoxSilver;
            }
            else if (type == CDTimeType.GoldBox)
            {
                cdTime = new LJUICDBoxTime();
                (cdTime as LJUICDBoxTime).BoxType = Data.LJDtBox.LJBoxTypeEnum.BoxGold;
            }
            else if (type == CDTimeType.ExpFight || type == CDTimeType.GoldFight || type == CDTimeType.IntellFight || type == CDTimeType.AgilityFight || type == CDTimeType.ChampFight || type == CDTimeType.HardFight || type == CDTimeType.GodFight)
            {
                // The fight type is the enum value minus one: ExpFight (2) becomes 1 and GodFight
                // (8) becomes 7.
                cdTime = new LJUICDActivityTime();
                (cdTime as LJUICDActivityTime).Type = (Data.LJDtEveryDayFight.FightType)((byte)type - 1);
            } 
            else if (type == CDTimeType.DailyTask)
            {
                cdTime = new LJUICDDailyTaskTime();
            }
            else if (type == CDTimeType.Sign)
            {
                cdTime = new LJUICDSignTime();
            }
            else if (type == CDTimeType.ResetClientTime)
            {
                cdTime = new LJUICDResetClientTime();
            }
            else if (type == CDTimeType.CheckPhysical)
            {
                cdTime = new LJUICDPhysicalTime();
            }
            else if (type == CDTimeType.CheckSkill)
            {
                cdTime = new LJUICDSkillTime();
            }
            // A type with no branch, such as None, is cached and returned as null.
            cdTimes.Add(type, cdTime);
            return cdTime;
        }

        public void Update()
        {
            LJMain main = LJGame.Instance.GetMain();
            if (main == null) return;
            // An exact type match: a subclass of LJMSCity does not count.
            if (main.GetRunState().GetType() != typeof(LJMSCity)) return;

            // realtimeSinceStartup is Unity's unscaled real time, so these intervals ignore the
            // time scale.
            if (UnityEngine.Time.realtimeSinceStartup - flastTime > 5.0f)
            {
                flastTime = UnityEngine.Time.realtimeSinceStartup;
                foreach (KeyValuePair<CDTimeType, LJUICDTime> kvp in cdTimes)
                {
                    // CheckSkill is skipped here so that it is updated only by the 1-second block
                    // below.
                    if (!kvp.Value.IsOver && kvp.Key != CDTimeType.CheckSkill)
                    {
                        kvp.Value.OnUpdate();
                    }
                }
            }
            if (UnityEngine.Time.realtimeSinceStartup - flastSkillTime > 1.0f)
            {
                flastSkillTime = UnityEngine.Time.realtimeSinceStartup;
                if (cdTimes.ContainsKey(CDTimeType.CheckSkill) && !cdTimes[CDTimeType.CheckSkill].IsOver)
                {
                    cdTimes[CDTimeType.CheckSkill].OnUpdate();
                }
            }
            

        }
        
    }
}
