/*
 * Regenerates the local player's strength and stamina points on the client between server updates.
 * The constructor sets both recovery anchors, which also loads the recovery settings, and then
 * asks the data layer for the player record. Once that record has arrived, OnUpdate runs both
 * checks once per change of the server-clock minute. Each check counts the whole recovery
 * intervals since its anchor and multiplies them by the points per interval. It caps the result at
 * the maximum, posts the new absolute value to the data layer and moves the anchor to the latest
 * interval boundary.
 */
using System;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message.ProtectedData;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2
{
    public class LJUICDPhysicalTime:LJUICDTime
    {
        /// <summary>
        /// Null until OnDataQuery receives the player record, so OnUpdate skips both checks until
        /// then.
        /// </summary>
        LJDtPlayerMe playerMe;
        /// <summary>
        /// Together with newTime, this is compared only down to the minute, so recovery is checked
        /// at most once per server-clock minute.
        /// </summary>
        DateTime oldTime = LJTime.ServerTime;
        DateTime newTime = LJTime.ServerTime;
        /// <summary>
        /// Anchor for strength recovery: whole intervals are counted from here, and it always sits
        /// on a whole minute that is a multiple of the interval within the hour.
        /// </summary>
        DateTime lastRecTime = LJTime.ServerTime;
        DateTime lastStaminaRecTime = LJTime.ServerTime;

        public LJUICDPhysicalTime()
        {
            // Both anchors are set before the query, so they exist even if player data arrives
            // late; this also loads the recovery settings into LJUIDataMain on first use.
            CheckLastRecTime();
            CheckLastStaminaRecTime();
            // OnDataQuery receives the reply, so playerMe may still be null on the first updates.
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new LJDtPlayer.QPBase()));
        }

        /// <summary>
        /// Other data types are ignored, which leaves playerMe unchanged.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPlayerMe)
            {
                playerMe = data as LJDtPlayerMe;
            }
        }

        /// <summary>
        /// Replaces the base deadline logic completely; UpdateCB and deadLineTime play no part
        /// here.
        /// </summary>
        public override void OnUpdate()
        {
            newTime = LJTime.ServerTime;
            if (newTime.Year != oldTime.Year
                || newTime.Month != oldTime.Month
                || newTime.Day != oldTime.Day
                || newTime.Hour != oldTime.Hour
                || newTime.Minute != oldTime.Minute)
            {
                if (playerMe != null)
                {
                    CheckPhysical();
                    CheckStaminaPoint();
                }
                // Runs even while playerMe is null, so the next check waits for the following
                // minute change.
                oldTime = LJTime.ServerTime;
            }
        }

        /// <summary>
        /// 检查耐力
        /// </summary>
        void CheckPhysical()
        {
            // Nothing accrues while strength is full; the anchor keeps moving then, so time spent
            // at full does not count once strength drops.
            if (playerMe.CurStrength < playerMe.MaxStrength)
            {
                // Holds the value that is sent: the current strength plus recovered points, capped
                // at MaxStrength.
                int tempStrength = playerMe.CurStrength;
                int randStrength = 0;
                TimeSpan span = LJTime.ServerTime - lastRecTime;
                // An unset or negative interval means no recovery, and the anchor is left where it
                // was.
                if (LJUIDataMain.Instance.physicalRecoverTime <= 0)
                {
                    return;
                }
                // Example: with an interval of 6 minutes, 2 points per interval and 20 minutes
                // since the anchor, 20/6 truncates to 3 intervals, giving 6 points.
                randStrength = (int)(span.TotalMinutes / LJUIDataMain.Instance.physicalRecoverTime);
                randStrength = randStrength * LJUIDataMain.Instance.physicalRecoverNumPerTime;
                if (randStrength > 0)
                {
                    tempStrength += randStrength;
                    // Re-anchoring happens only after at least one interval has been counted, so
                    // the minutes that are still short of an interval keep accumulating.
                    CheckLastRecTime();
                    if (tempStrength > playerMe.MaxStrength)
                    {
                        tempStrength = playerMe.MaxStrength;
                    }
                    // Carries the new absolute strength, not the amount added.
                    LJDtPlayer.OPChangeStrengthRes opChange = new LJDtPlayer.OPChangeStrengthRes();
                    opChange.TheStrength = tempStrength;
                    LJGame.Instance.SendMessage(this,
                        MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe,
                            new LJDtOperationParam[] { opChange }));
                }
            }
            else
            {
                CheckLastRecTime();
            }
        }

        /// <summary>
        /// Same scheme as CheckPhysical, using the stamina point fields, their own anchor and their
        /// own interval settings.
        /// </summary>
        void CheckStaminaPoint()
        {
            if (playerMe.StaminaPoint < playerMe.StaminaPointMax)
            {
                int tempStaminaPoint = playerMe.StaminaPoint;
                int randStaminaPoint = 0;
                TimeSpan span = LJTime.ServerTime - lastStaminaRecTime;
                if (LJUIDataMain.Instance.staminaPointRecoverTime <= 0)
                {
                    return;
                }
                // Example: with an interval of 10, 1 point per interval and 35 minutes elapsed,
                // the count is 3 intervals, giving 3 points.
                randStaminaPoint = (int)(span.TotalMinutes / LJUIDataMain.Instance.staminaPointRecoverTime);
                randStaminaPoint = randStaminaPoint * LJUIDataMain.Instance.staminaPointRecoverNumPerTime;
                if (randStaminaPoint > 0)
                {
                    tempStaminaPoint += randStaminaPoint;
                    CheckLastStaminaRecTime();
                    if (tempStaminaPoint > playerMe.StaminaPointMax)
                    {
                        tempStaminaPoint = playerMe.StaminaPointMax;
                    }
                    LJDtPlayer.OPChangeStaminaPointRes opChange = new LJDtPlayer.OPChangeStaminaPointRes();
                    opChange.StaminaPoint = tempStaminaPoint;
                    LJGame.Instance.SendMessage(this,
                        MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe,
                            new LJDtOperationParam[] { opChange }));
                }
            }
            else
            {
                // Keeps the anchor current while stamina is full, so time spent at full is not
                // credited later.
                CheckLastStaminaRecTime();
            }
        }

        void CheckLastRecTime()
        {
            // The settings are read from the table only while the interval is still zero, so they
            // normally load once and are shared through LJUIDataMain.
            if (LJUIDataMain.Instance.physicalRecoverTime == 0)
            {
                string PhysicalRecovery = LJUIUtils.Instance.GetGameMasterTab().PhysicalRecovery;
                if (!String.IsNullOrEmpty(PhysicalRecovery))
                {
                    // The setting is split as interval|amount: the first part is the interval in
                    // minutes and the second is the points per interval. int.Parse throws if
                    // either part is not a number, and a missing second part throws an index
                    // error.
                    string[] param = PhysicalRecovery.Split('|');
                    LJUIDataMain.Instance.physicalRecoverNumPerTime = int.Parse(param[1]);
                    LJUIDataMain.Instance.physicalRecoverTime = int.Parse(param[0]);
                }
            }
            //重制最近一次涨体力时间
            lastRecTime = LJTime.ServerTime;
            // If the table leaves the interval at zero, the anchor stays at the current minute.
            // With an interval of 6 at 10:17, mod is 5 and the anchor becomes 10:12:00.
            int mod = LJUIDataMain.Instance.physicalRecoverTime != 0
                ? lastRecTime.Minute % LJUIDataMain.Instance.physicalRecoverTime : 0;
            lastRecTime = new DateTime(LJTime.ServerTime.Year, LJTime.ServerTime.Month, LJTime.ServerTime.Day,
                LJTime.ServerTime.Hour, LJTime.ServerTime.Minute, 0).AddMinutes(-mod);
        }

        /// <summary>
        /// Loads the stamina settings from two numeric table fields when the interval is zero, then
        /// snaps lastStaminaRecTime to the current interval boundary.
        /// </summary>
        void CheckLastStaminaRecTime()
        {
            if (LJUIDataMain.Instance.staminaPointRecoverTime == 0)
            {
                LJUIDataMain.Instance.staminaPointRecoverNumPerTime = LJUIUtils.Instance.GetGameMasterTab().StaminaRecovery;
                LJUIDataMain.Instance.staminaPointRecoverTime = LJUIUtils.Instance.GetGameMasterTab().StaminaRecoveryTime;
            }
            //重制最近一次涨体力时间
            lastStaminaRecTime = LJTime.ServerTime;
            // Needs a nonzero interval: if the table also gives zero, the % operator throws
            // DivideByZeroException.
            int mod = lastStaminaRecTime.Minute % LJUIDataMain.Instance.staminaPointRecoverTime;
            lastStaminaRecTime = new DateTime(LJTime.ServerTime.Year, LJTime.ServerTime.Month, LJTime.ServerTime.Day,
                LJTime.ServerTime.Hour, LJTime.ServerTime.Minute, 0).AddMinutes(-mod);
        }


    }
}
