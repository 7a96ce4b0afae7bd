/*
 * Shows the difficulty levels of the activity picked in the daily list and lets the player enter
 * one. SetData reads clickActivityIndex from LJUIDataEveryday and binds a button, a toggle and a
 * level label for each entry of that activity's Levels. It then restores the slider start position
 * saved in LJPlayerSetting under the activity id plus "beginIndex", and OnChooseSlideDone saves it
 * back after each slide. UpdateTimeInfo decides canEnter from the remaining times and the
 * cooldown; while the cooldown lasts, a one-second timer redraws the countdown. OnLevelBtnClick
 * checks the level flag and canEnter, then either writes clickLevelIndex, hides the panel camera
 * and sends EnterBtnClickEvent, or shows an error.
 */
using System;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelFightLevel : LJUIPanel
    {
        LJUILabel leftLabel;
        LJUILabel middleLabel;
        LJUILabel rightLabel;
        List<LJUIButton> polgonBtns = new List<LJUIButton>();
        List<LJUILabel> levelLabels = new List<LJUILabel>(); 
        DateTime lastTime;
        byte leftTimes;

        public const string EnterBtnClickEvent = "EnterBtnClickEvent";
        public const string CloseBtnClickEvent="CloseBtnClickEvent";
        int timerId;
        bool canEnter;
        Camera camera;
        UIChoseLinear chooseCtrl;
        private LJUIButton closeBtn;        
        ActivityUIData curActivityData;
        public LJUIPanelFightLevel(int id) : base(id) { }     
        public override void IntialValues()
        {
            leftLabel = FindWidget<LJUILabel>("LJUILabelTime");
            middleLabel = FindWidget<LJUILabel>("LJUILabelSurplus1");
            rightLabel = FindWidget<LJUILabel>("LJUILabelSurplus2");
            closeBtn = FindWidget<LJUIButton>("LJUIButtonClose");
            closeBtn.AddMsgHandler(OnCloseBtnClick);

          chooseCtrl = cachedTransform.GetComponentInChildren<UIChoseLinear>();
          chooseCtrl.AddMessageListener(this, OnChooseSlideDone);
          Transform camerTran = FindChild("Camera", cachedTransform);
          if (camerTran != null) camera = camerTran.camera;
        }

        void OnChooseSlideDone(object obj)
        {
          int curBeginIndex = chooseCtrl.GetCurBeginPosIndex();
          // The key joins the activity id with "beginIndex", so each activity remembers its own
          // slider position.
          LJPlayerSetting.Instance.SaveField(curActivityData.ActivityId + "beginIndex",
                                               curBeginIndex.ToString());
        }

        void OnCloseBtnClick(object obj)
        {
            SendMessage(CloseBtnClickEvent);
        }

        public override bool SetData(LJUIData data)
        {
            if (base.SetData(data))
            {
                if(data is LJUIDataEveryday)
                {
                  UpdateInfo((LJUIDataEveryday)data);
                  // UpdateInfo must run first because it sets curActivityData, which the settings
                  // key uses. With no saved value, the slider starts at index 0.
                  int startIndex = 0;
                  if (LJPlayerSetting.Instance.HasFields(curActivityData.ActivityId + "beginIndex"))
                  {
                    startIndex = LJPlayerSetting.Instance.GetField<int>(
                        curActivityData.ActivityId + "beginIndex");
                  }
                  chooseCtrl.SetBeginPosIndex(startIndex);
                }
                return true;
            }
            return false;
        }

        void UpdateInfo(LJUIDataEveryday data)
        {

            int index = data.clickActivityIndex;
            polgonBtns.Clear();
            // An out-of-range clicked index leaves the level widgets and timing fields unchanged.
            if (index >= 0 && index < data.activities.Count)
            {
                curActivityData = data.activities[index];
                Dictionary<FightLevel, LevelInfoUIData> levelDatas = curActivityData.Levels;
                // Widget names are 1-based (LJUIButton1, LJUIToggleButton1, LJUILabelOpenLevel1),
                // and buttons are matched to levels in dictionary enumeration order.
                int i = 1;
                foreach (KeyValuePair<FightLevel, LevelInfoUIData> levelData in levelDatas)
                {
                    string buttonKey = string.Format("{0}{1}", "LJUIButton", i);
                    LJUIButton polygonButton = FindWidget<LJUIButton>(buttonKey);
                    polgonBtns.Add(polygonButton);
                  LJUIToggleButton toggleBtn = FindWidget<LJUIToggleButton>("LJUIToggleButton" + i);
                  LJUILabel levelLabel = FindWidget<LJUILabel>("LJUILabelOpenLevel" + i);
                  levelLabel.SetText("LV" + levelData.Value.LevelLimit,0);
                    if (polygonButton != null)
                    {
                        polygonButton.AddMsgHandler(OnLevelBtnClick);
                        // The format is "index|IsLevelEnough|LevelLimit", for example "2|True|30".
                        // A bool becomes "True" or "False", which is the text OnLevelBtnClick
                        // compares against.
                        polygonButton.userData = i + "|" + levelData.Value.IsLevelEnough + "|" + levelData.Value.LevelLimit;
                    }

                    // The toggle is switched on when the player's level is not high enough, the
                    // inverse of IsLevelEnough.
                    toggleBtn.SetToggleState(!levelData.Value.IsLevelEnough);
                    i++;
                }

                lastTime = curActivityData.CDTime;
                leftTimes = curActivityData.LeftTimes;
                UpdateTimeInfo();
            }
        }

        void UpdateTimeInfo()
        {
          
            // Three outcomes: with no times left it shows NoLeftActivityTimes and blocks entry;
            // with times left and the cooldown still running it starts a timer and blocks entry;
            // otherwise it shows the remaining count and allows entry.
            if (leftTimes != 0)
            {
                TimeSpan cdTimeSpan = lastTime - LJTime.ServerTime;
                if (cdTimeSpan > TimeSpan.Zero)
                {
                    // timerId is kept so UpdateLeftLabel can cancel this timer once the cooldown
                    // ends. The labels stay as Show left them until the first tick.
                    timerId = SetTimer(1.0f, UpdateLeftLabel);
                    canEnter = false;
                }
                else
                {
                    string left = LJUIUtils.Instance.GetString("DailySurplus", leftTimes.ToString());
                    leftLabel.SetText(string.Empty,0);
                    middleLabel.SetText(left,0);
                    rightLabel.SetText(string.Empty,0);
                    canEnter = true;
                }
            }
            else
            {
                string daystr = LJUIUtils.Instance.GetString("NoLeftActivityTimes", leftTimes.ToString());
                leftLabel.SetText(string.Empty,0);
                middleLabel.SetText(daystr,0);
                rightLabel.SetText(string.Empty,0);
                canEnter = false;
            }
        }

        void UpdateLeftLabel(object obj)
        {
            // For example, if CDTime is 90 seconds past server time, the countdown goes on the
            // left and the remaining count on the right. Once the span reaches zero, the timer is
            // cancelled and UpdateTimeInfo is run again, now taking the entry-allowed branch.
            TimeSpan cdTimeSpan = lastTime - LJTime.ServerTime;
            if (cdTimeSpan > TimeSpan.Zero)
            {
                string cdstr = LJUIUtils.Instance.GetString("CdTimes");
                cdstr = string.Format(cdstr,
                    LJUIUtils.Instance.GetCountDownTime(cdTimeSpan, true));
                string sur = LJUIUtils.Instance.GetString("DailySurplus", leftTimes.ToString());
                leftLabel.SetText(cdstr,0);
                middleLabel.SetText(string.Empty,0);
                rightLabel.SetText(sur,0);
            }
            else
            {
                CancelTimer(timerId);
                UpdateTimeInfo();
            }
        }
        void OnLevelBtnClick(object obj)
        {
          // The slider is finished first, before the click is handled.
          if(chooseCtrl != null) chooseCtrl.DoneTarget();
            LJUIButton polygonButton = (LJUIButton)obj;
            string[] strs = polygonButton.userData.Split('|');
            // strs[0] is the 1-based level index, strs[1] is the level flag and strs[2] is the
            // required level shown in the level error.
            if (strs[1].CompareTo("True") == 0)
            {
                if (canEnter)
                {
                    LJUIDataEveryday.Instance.clickLevelIndex = int.Parse(strs[0]);
                  UIUtils.SetActive(camera.gameObject, false);
                    SendMessage(EnterBtnClickEvent);
                }
                else
                {
                    // When entry is blocked, times left above zero means the cooldown is running,
                    // so the wait error is shown; otherwise the no-attempts error is shown.
                    if (leftTimes > 0)
                    {                   
                        LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.LJ_NOT_GUANQIA_TIME, string.Empty);
                    }
                    else
                    {
                        LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.LJ_NOT_ACTIVITY_COUNT, string.Empty);
                    }
                  
                }
            }
            else
            {
                // A too-low level is reported with the required level only when entry is otherwise
                // allowed. When entry is blocked, the cooldown or attempts error takes priority.
                if (canEnter)
                {
                    LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.LJ_PLAYER_LEVEL_NOT_ENOUGH_START, strs[2]);
                }
                else
                {
                    if (leftTimes > 0)
                    {                    
                        LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.LJ_NOT_GUANQIA_TIME, string.Empty);
                    }
                    else
                    {                    
                        LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.LJ_NOT_ACTIVITY_COUNT, string.Empty);
                    }
                    
                }
            }
        }

        public override bool Show(Message.LJMsgUIShow.MsgArg arg)
        {
            // The three labels are cleared before showing, so text from the previous activity does
            // not appear before UpdateTimeInfo or the timer fills them.
            IntialUiInfo();
            return base.Show(arg);
        }

        private void IntialUiInfo()
        {
            leftLabel.SetText(string.Empty,0);
            middleLabel.SetText(string.Empty,0);
            rightLabel.SetText(string.Empty,0);
        }

        public override void SwitchBack()
        {
          base.SwitchBack();
          // Leaving the top of the stack also finishes any slide in progress.
          if(chooseCtrl != null) chooseCtrl.DoneTarget();
        }

        public override void SwitchTop()
        {
            base.SwitchTop();
        }

        public override void Destroy()
        {
            // As in the activity list panel, teardown waits until isScaleDone, and delayDestroy
            // marks it for later.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            leftLabel = null;
            middleLabel = null;
            rightLabel = null;
            polgonBtns.Clear();
            polgonBtns = null;
            base.Destroy();
        }
    }
}
