/*
 * Periodically decides whether the sign-in notice should be shown. The constructor asks for the
 * player record. OnUpdate calls CheckSignRedPoint at most once every 10 seconds of server time,
 * and only once that record exists. The check rolls the shared refresh time forward and clears the
 * notice. It sets the notice again if the last sign-in is more than a day before the refresh time,
 * or if a VIP double reward appears to be pending.
 */
using System;

using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2
{
    public class LJUICDSignTime:LJUICDTime
    {
        LJDtPlayerMe playerMe;
        /// <summary>
        /// MinValue makes the first OnUpdate pass the 10-second test at once.
        /// </summary>
        DateTime oldTime = DateTime.MinValue;
        DateTime newTime = DateTime.MinValue;

        public LJUICDSignTime()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new LJDtPlayer.QPBase()));
        }

        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPlayerMe)
            {
                playerMe = data as LJDtPlayerMe;
            }
        }
        void CheckSignRedPoint()
        {
            //如果没有数据直接返回
            if (!playerMe.RefreshTime.HasValue) return;
            // Copies the server refresh time into shared sign-in UI state, which is overwritten on
            // every check.
            LJUIDataSign.Instance.refreshTime = playerMe.RefreshTime.Value;
            //检查刷新时间
            if (LJTime.ServerTime.Ticks - LJUIDataSign.Instance.refreshTime.Value.Ticks > 0)
            {
                // Only one day is added, so a refresh time that is several days old still lies in
                // the past afterwards.
                LJUIDataSign.Instance.refreshTime = LJUIDataSign.Instance.refreshTime + new TimeSpan(24, 0, 0);
            }
            //检查是否签到消息
            LJUIDataMain.Instance.SetNoticeType(LJUIDataMain.NoticeType.HeroCanSign, false);
            int weekTimes;
            LJDtSignTab tab;
            int DoubleLevel;
            // 864000000000 ticks is 24 hours, since there are 10,000,000 ticks per second and
            // 86,400 seconds per day.
            if ((LJUIDataSign.Instance.refreshTime.Value - playerMe.LastSigninTime).Ticks > 864000000000)
                LJUIDataMain.Instance.SetNoticeType(LJUIDataMain.NoticeType.HeroCanSign, true);
            else
            {
                //玩家本月累积签到天数
                weekTimes = (LJTime.ServerTime.Month - 1) * 31 + playerMe.SigninTimes;
                //获取签到奖励表
                tab = LJUIUtils.Instance.GetSignTab(weekTimes);
                //表不存在
                if (tab == null) return;
                //获取当前签到倍数等级
                DoubleLevel = tab.DoubleLevel;
                // The notice is set when the double count differs from the sign-in count and the
                // VIP level reaches a nonzero DoubleLevel.
                if (playerMe.SigninTimes != playerMe.SigninDouble && (ushort)(int)playerMe.VipLevel >= DoubleLevel && DoubleLevel != 0)
                    LJUIDataMain.Instance.SetNoticeType(LJUIDataMain.NoticeType.HeroCanSign, true);
            }
        }
        
        public override void OnUpdate()
        {
            newTime = LJTime.ServerTime;
            if ((newTime - oldTime).TotalSeconds > 10)
            {
                if (playerMe != null)
                {
                    // Skipped until the player record arrives; CheckSignRedPoint reads playerMe
                    // without a null check.
                    CheckSignRedPoint();
                }
                oldTime = LJTime.ServerTime;
            }
        }
        
    }
}
