/*
 * Regenerates skill points locally until the VIP limit is reached. The constructor requests the
 * player record and subscribes to its changes. The query reply and later change notices keep two
 * things current: the shared recovery timestamp nowCDSkillTime and the MaxSkillNum cap taken from
 * the VIP table. OnUpdate, which the manager calls about once a second, runs CheckSKillPoint only
 * while points are below the VIP limit. That check counts whole intervals since the timestamp,
 * advances the timestamp by exactly the intervals it counted and posts the new capped point total.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.Message.ProtectedData;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2
{
    public class LJUICDSkillTime:LJUICDTime
    {
        LJDtPlayerMe playerMe;
        /// <summary>
        /// Used as the cap until a VIP table entry is found.
        /// </summary>
        int MaxSkillNum= 40;
        public LJUICDSkillTime()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new LJDtPlayer.QPBase()));
            // OnDataChange receives every later change to the player record.
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
        }

        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPlayerMe)
            {
                playerMe = data as LJDtPlayerMe;
                // Seeds the shared recovery timestamp from the server value; CheckSKillPoint
                // advances this copy locally.
                LJUIDataHero.Instance.nowCDSkillTime = playerMe.SkillPointRecoveryTime;
                LJDtVipTab vipTab = LJUIUtils.Instance.GetVipTab((int)playerMe.VipLevel);
                if (vipTab != null)
                {
                    MaxSkillNum = vipTab.SkillPointLimit;
                }
            }
        }

        /// <summary>
        /// Operations are handled in list order; a level-up notice re-seeds the timestamp from the
        /// server value.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (data is LJDtPlayerMe)
            {
                for (int i = 0; i < changeParams.Count; i++)
                {
                    LJDtOperationParam op = changeParams[i];
                    if (op is LJDtPlayerMe.OPSkillLevelUpNotice)
                    {
                        LJUIDataHero.Instance.nowCDSkillTime = playerMe.SkillPointRecoveryTime;
                    }
                    else if (op is LJDtPlayerMe.OPVipChange)
                    {
                        LJDtVipTab vipTab = LJUIUtils.Instance.GetVipTab((int)playerMe.VipLevel);
                        if (vipTab != null)
                        {
                            MaxSkillNum = vipTab.SkillPointLimit;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 检查技能点
        /// </summary>
        void CheckSKillPoint()
        {
            // Calling .Value requires a timestamp, which OnUpdate checks before calling.
            TimeSpan span = LJTime.ServerTime - LJUIDataHero.Instance.nowCDSkillTime.Value;

            // The recovery interval in minutes is the first byte of SkillRenew.
            byte skillPointRecoveryTime = LJUIUtils.Instance.GetGameMasterTab().SkillRenew[0];

            int randSkillPoint = (int)(span.TotalMinutes/ skillPointRecoveryTime);

            // Example: with an interval of 5 and 12 minutes elapsed, 2 points are due, and the
            // timestamp advances by 10 minutes, so the spare 2 minutes carry over to the next
            // count.
            if (randSkillPoint > 0 && randSkillPoint <= MaxSkillNum)
            {
                //本次可用
                LJUIDataHero.Instance.nowCDSkillTime = LJUIDataHero.Instance.nowCDSkillTime.Value.AddMinutes(skillPointRecoveryTime * randSkillPoint);

                // Adds the due points to the current count, and the total is capped so it always
                // fits the byte field.
                int iSkillPoint = randSkillPoint + playerMe.SkillPoint;

                if (iSkillPoint > MaxSkillNum)
                {
                    iSkillPoint = MaxSkillNum;
                }
                LJDtPlayerMe.OPSkillPointUpNotice opChange = new LJDtPlayerMe.OPSkillPointUpNotice();
                opChange.NowSkillPoint = (byte)iSkillPoint;
                LJGame.Instance.SendMessage(this,
                    MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe,
                        new LJDtOperationParam[] { opChange }));
            }
            else if(randSkillPoint>=MaxSkillNum)
            {
                LJDtPlayerMe.OPSkillPointUpNotice opChange = new LJDtPlayerMe.OPSkillPointUpNotice();
                opChange.NowSkillPoint = (byte)MaxSkillNum;
                LJGame.Instance.SendMessage(this,
                    MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe,
                        new LJDtOperationParam[] { opChange }));
            }
        }

        /// <summary>
        /// Skips the base deadline logic. The VIP limit read here gates the check, while
        /// CheckSKillPoint caps with MaxSkillNum.
        /// </summary>
        public override void OnUpdate()
        {
            LJDtVipTab vipTab = playerMe != null ? LJUIUtils.Instance.GetVipTab((int)playerMe.VipLevel) : null;
            if (LJUIDataHero.Instance.nowCDSkillTime != null && playerMe!=null)
            {
                if (playerMe.SkillPointRecoveryTime != null && vipTab != null && playerMe.SkillPoint < vipTab.SkillPointLimit)
                {
                    CheckSKillPoint();
                }
            }
        }
    }
}
