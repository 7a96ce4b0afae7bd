/*
 * Drives the countdown and red badge for one kind of treasure box, chosen by BoxType. The
 * constructor queries the player's box info and registers for player changes. OnDataQuery and
 * OnDataChange then copy the free-draw count, next free time and reset time of the matching box.
 * Each tick, OnUpdate uses these values: with free draws left it counts down to the next free
 * time, then lights the badge and calls UpdateCB. With none left, the gold box keeps counting and
 * other boxes mark the timer over. For the silver box, OnUpdate also watches the reset manager and
 * sends one refresh query per reset.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using System;
using System.Collections.Generic;

namespace Cymevel.Mercenary2
{
    public class LJUICDBoxTime : LJUICDTime
    {
        #region 属性
        public short FreeTimes { get; set; }

        public DateTime NextFreeTime { get; set; }

        public DateTime? NextResetTime { get; set; }

        public Data.LJDtBox.LJBoxTypeEnum BoxType { get; set; }

        /// <summary>
        /// One-shot guard for the silver refresh query. OnDataQuery clears it when an answer
        /// arrives.
        /// </summary>
        private bool IsSendFresh { get; set; }

        /// <summary>
        /// Also serves as the last badge state sent, which SetBoxNotice compares against.
        /// </summary>
        public bool IsFreeNow { get; set; }
        #endregion

        public LJUICDBoxTime()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
               new LJMsgDtQuery(
                   LJDataGlobal.IdDtPlayerMe,
                   OnDataQuery, 
                   new LJDtPlayerMe.QPBoxInfo()));

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
               new LJMsgDtAddChangeHandler(
                   LJDataGlobal.IdDtPlayerMe,
                   OnDataChange));
        }

        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPlayerMe)
            {
                var playerMe = (LJDtPlayerMe)data;
                // If no box of BoxType exists the previous values stay, but the timer is still
                // restarted below.
                var box = playerMe.Boxes.Find(b => { return b.BoxType == BoxType; });
                if (box != null)
                {
                    FreeTimes = box.FreeTimes;
                    NextFreeTime = box.NextFreeTime;
                    NextResetTime = box.NextResetTime;
                }
                IsOver = false;
                if (IsSendFresh) IsSendFresh = false;
            }
        }

        public override void OnUpdate()
        {
            if (BoxType == LJDtBox.LJBoxTypeEnum.BoxSilver)
            {
                var state = LJResetManager.Instance.GetState(LJResetManager.ResetType.MagicBox);
                if (state && !IsSendFresh)
                {
                    var result = new LJDtPlayerMe.QPBoxInfo();
                    result.Refresh = true;
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, 
                                new LJMsgDtQuery(
                                LJDataGlobal.IdDtPlayerMe,OnDataQuery,result));
                    IsSendFresh = true;
                    // The return skips the rest of this tick, so the countdown resumes on the next
                    // tick with whatever data is held then.
                    return;
                }
            }

            if (FreeTimes != 0)
            {
                TimeSpan timeSpan = NextFreeTime - LJTime.ServerTime;
                // A negative gap means the free draw is available now.
                if (timeSpan < TimeSpan.Zero)
                {
                    SetBoxNotice(true);
                    IsFreeNow = true;
                    if (UpdateCB != null)
                    {
                        UpdateCB(true);
                    }
                }
                else
                {
                    base.OnUpdate();
                    SetBoxNotice(false);
                }
            }
            else
            {
                SetBoxNotice(false);
                // With no free draws left, the gold box keeps its countdown running and the other
                // types stop here.
                if (BoxType == LJDtBox.LJBoxTypeEnum.BoxGold)
                {
                    base.OnUpdate();
                }
                else
                {
                    IsOver = true;
                }
            }
        }

        private void SetBoxNotice(bool flag)
        {
            // Only a change is forwarded. Box types other than the three listed update IsFreeNow
            // but set no badge.
            if (IsFreeNow != flag)
            {
                IsFreeNow = flag;
                if (BoxType == LJDtBox.LJBoxTypeEnum.BoxSilver)
                {
                    LJUIDataMain.Instance.SetNoticeType(LJUIDataMain.NoticeType.NewTreasureSilver, flag);
                }
                else if (BoxType == LJDtBox.LJBoxTypeEnum.BoxGold)
                {
                    LJUIDataMain.Instance.SetNoticeType(LJUIDataMain.NoticeType.NewTreasureGold, flag);
                }
                else if (BoxType == LJDtBox.LJBoxTypeEnum.BoxSoul)
                {
                    LJUIDataMain.Instance.SetNoticeType(LJUIDataMain.NoticeType.NewTreasureSoul, flag);
                }
            }
        }

        private void OnDataChange(LJData data, List<LJDtOperationParam> chagneParams)
        {
            if (data is LJDtPlayerMe)
            {
                foreach (var op in chagneParams)
                {
                    if (op is LJDtPlayerMe.OPBoxDrawNotice)
                    {
                        var chageBox = (LJDtPlayerMe.OPBoxDrawNotice)op;
                        // Each timer only takes notices for its own box type.
                        if (chageBox.ChangeBox.BoxType == BoxType)
                        {
                            FreeTimes = chageBox.ChangeBox.FreeTimes;
                            NextFreeTime = chageBox.ChangeBox.NextFreeTime;
                            NextResetTime = chageBox.ChangeBox.NextResetTime;
                        }
                    }
                }
            }
        }
    }
}
