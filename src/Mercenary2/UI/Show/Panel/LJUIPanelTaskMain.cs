/*
 * Shows the main task list in a scroll view, lets the player claim rewards for completed tasks,
 * and opens other panels. IntialValues finds the widgets, queries the task config and registers a
 * change handler. OnPanelShow queries task progress, and OnDataQuery stores each result,
 * rebuilding the list only once both config and progress are held. FillData orders the tasks
 * through FliterTask, creates one scroll item per task and binds a TaskWrapper to each item's
 * widgets. A task button sends a reward operation when its task is complete and unclaimed, and
 * task data changes trigger a fresh progress query that rebuilds the list.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using System.Collections.Generic;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// Config and progress are cached in _cfgTask and _dtTask, and both must be non-null before any
    /// list is built.
    /// </summary>
    public class LJUIPanelTaskMain : LJUIPanel
    {
        /// <summary>
        /// Holds one scroll item's widgets plus the task state copied in by FillData.
        /// OnClickTaskBtn reads that state back by list index rather than from the widgets.
        /// </summary>
        private class TaskWrapper
        {
            /// <summary>
            /// Copied from the config row and passed on to the shared task UI data when the reward
            /// is claimed.
            /// </summary>
            public LJTaskEventTypeEnum EventType;
            public int TaskId;
            public bool IsComplete;
            public bool IsGetReward;
            public int CurProgress;
            /// <summary>
            /// The config row's AwardId, used both to fill the reward slots and as the drop id
            /// handed on when claiming.
            /// </summary>
            public int DropBagId;
            public int RewardHeroQuality;
            public LJUILabel LabelTaskName;
            public LJUILabel LabelTaskInfo;
            public LJUILabel LabelDicReward;
            public LJUILabel LabelProgress;
            public LJUILabel LabelReward1;
            public LJUILabel LabelReward2;
            public LJUILabel LabelReward3;
            public LJUIButton BtnTask;
            public LJUIImage ImgReward1;
            public LJUIImage ImgReward2;
            public LJUIImage ImgReward3;
            public LJUIImage ImgSide1;
            public LJUIImage ImgSide2;
            public LJUIImage ImgSide3;
            public LJUIImage ImgTaskIcon;
            public LJUIImage ImgState;
            public LJUIImage ImgBg1;
            public LJUIImage ImgBg2;
            public LJUIImage ImgFrag1;
            public LJUIImage ImgFrag2;
            public LJUIImage ImgFrag3;
            public LJUIButton BtnGo;

            /// <summary>
            /// Copies the task state, then sets the name, info, icon, progress and background from
            /// the config row, and fills up to three reward slots from the drop bag's item list.
            /// </summary>
            public void FillData(LJUIPanelTaskMain panel, int taskId, bool isComplete, bool isGetReward, int curProgress, LJDtTaskMainTab taskTab, int dropId)
            {
                EventType = (LJTaskEventTypeEnum)taskTab.EventType;
                TaskId = taskId;
                IsComplete = isComplete;
                IsGetReward = isGetReward;
                CurProgress = curProgress;
                DropBagId = dropId;
                // Defaults to 1. It changes only when the row is special type 1 and the drop bag
                // has at least one item, because that parse sits inside the item loop.
                RewardHeroQuality = 1;
                LabelProgress.SetVisible(!isComplete);

                if (LabelTaskName != null)
                {
                    LabelTaskName.SetTextByKeyWord(taskTab.TaskName);
                }
                if (LabelTaskInfo != null)
                {
                    LabelTaskInfo.SetTextByKeyWord(taskTab.TaskInfo);
                }

                // Complete but unclaimed tasks show the state image and the second background, and
                // the button's tween follows that background. Every other case uses the first
                // background.
                if (isComplete && !isGetReward)
                {
                    ImgState.Visible = true;
                    ImgBg1.Visible = false;
                    ImgBg2.Visible = true;
                    BtnTask.SetTweenTarget(ImgBg2.GetTweenObj());
                }
                else
                {
                    ImgState.Visible = false;
                    ImgBg1.Visible = true;
                    ImgBg2.Visible = false;
                    BtnTask.SetTweenTarget(ImgBg1.GetTweenObj());
                }
                if (ImgTaskIcon != null)
                {
                    ImgTaskIcon.SetIcon(taskTab.TaskIcon);
                }
                if (LabelProgress != null)
                {
                    // Shows current over target: a progress of 3 with a CompleteValue of 10 gives
                    // "3/10". The label was hidden above for complete tasks.
                    LabelProgress.SetText(string.Format("{0}/{1}", curProgress, taskTab.CompleteValue));
                }

                // Drop items map to slots by position. Indexes 0, 1 and 2 fill the first, second
                // and third reward widgets, and items past the third set nothing.
                List<LJUIUtils.LJDropItem> itemIcons = LJUIUtils.Instance.GetDropItems(dropId);
                for (int i = 0; i < itemIcons.Count; i++)
                {
                    int itemIcon = itemIcons[i].itemIcon;
                    int itemMaskIcon = itemIcons[i].itemMaskIcon;
                    int itemNum = itemIcons[i].itemNum;
                    string itemQualityStr = itemIcons[i].itemQualityName;

                    LJDropDownEnum dropType = itemIcons[i].DropType;
                    bool isShowSide = true;
                    // Only plain item drops are looked up in the item table, to show the fragment
                    // mark when the item type is Frag or HeroFrag. Other drop types leave the
                    // fragment images as they are.
                    if (dropType == LJDropDownEnum.Item)
                    {
                        int itemId = itemIcons[i].itemId;
                        LJDtPItemTab itemCfg = LJUIUtils.Instance.GetItemTab(itemId);
                        if (itemCfg != null)
                        {
                            LJItemTypeEnum itemType = (LJItemTypeEnum)itemCfg.Type;
                            if (i == 0)
                            {
                                ImgFrag1.Visible = itemType == LJItemTypeEnum.Frag || itemType == LJItemTypeEnum.HeroFrag;
                            }
                            if (i == 1)
                            {
                                ImgFrag2.Visible = itemType == LJItemTypeEnum.Frag || itemType == LJItemTypeEnum.HeroFrag;
                            }
                            if (i == 2)
                            {
                                ImgFrag3.Visible = itemType == LJItemTypeEnum.Frag || itemType == LJItemTypeEnum.HeroFrag;
                            }
                        }
                    }

                    if (i == 0)
                    {
                        ImgReward1.SetIcon(itemIcon);
                        LabelReward1.SetText("x" + itemNum.ToString());
                        ImgSide1.SetSpriteByName(itemQualityStr);
                        ImgSide1.Visible = isShowSide;
                    }
                    if (i == 1)
                    {
                        ImgReward2.SetIcon(itemIcon);
                        LabelReward2.SetText("x" + itemNum.ToString());
                        ImgSide2.SetSpriteByName(itemQualityStr);
                        ImgSide2.Visible = isShowSide;
                    }
                    if (i == 2)
                    {
                        ImgReward3.SetIcon(itemIcon);
                        LabelReward3.SetText("x" + itemNum.ToString());
                        ImgSide3.SetSpriteByName(itemQualityStr);
                        ImgSide3.Visible = isShowSide;
                    }

                    // For special type 1, the third comma-separated value of ExcutePars is parsed
                    // as the reward hero quality, so "a,b,4" gives 4. The string must split into
                    // at least three parts or the indexing throws. The matching side sprite then
                    // replaces the quality sprite set just above.
                    if (taskTab.SpecalType == 1 && !string.IsNullOrEmpty(taskTab.ExcutePars))
                    {
                        string[] split = taskTab.ExcutePars.Split(',');
                        RewardHeroQuality = System.Convert.ToInt32(split[2]);

                        string sideSprite = LJUIUtils.Instance.GetHeroIconSideByQuality(RewardHeroQuality);
                        if (i == 0)
                        {
                            ImgSide1.SetSpriteByName(sideSprite);
                            ImgSide1.Visible = true;
                        }
                        if (i == 1)
                        {
                            ImgSide2.SetSpriteByName(sideSprite);
                            ImgSide2.Visible = true;
                        }
                        if (i == 2)
                        {
                            ImgSide3.SetSpriteByName(sideSprite);
                            ImgSide3.Visible = true;
                        }
                    }
                }
            }

            /// <summary>
            /// Labels and buttons are only dereferenced, while each image widget that is set is
            /// destroyed and cleared. The null checks let partly bound wrappers be released.
            /// </summary>
            public void Release()
            {
                LabelTaskName = null;
                LabelTaskInfo = null;
                LabelDicReward = null;
                LabelProgress = null;
                LabelReward1 = null;
                LabelReward2 = null;
                LabelReward3 = null;
                BtnTask = null;
                BtnGo = null;

                if (ImgReward1 != null)
                {
                    ImgReward1.Destroy();
                    ImgReward1 = null;
                }
                if (ImgReward2 != null)
                {
                    ImgReward2.Destroy();
                    ImgReward2 = null;
                }
                if (ImgReward3 != null)
                {
                    ImgReward3.Destroy();
                    ImgReward3 = null;
                }
                if (ImgSide1 != null)
                {
                    ImgSide1.Destroy();
                    ImgSide1 = null;
                }
                if (ImgSide2 != null)
                {
                    ImgSide2.Destroy();
                    ImgSide2 = null;
                }
                if (ImgSide3 != null)
                {
                    ImgSide3.Destroy();
                    ImgSide3 = null;
                }
                if (ImgTaskIcon != null)
                {
                    ImgTaskIcon.Destroy();
                    ImgTaskIcon = null;
                }
                if (ImgState != null)
                {
                    ImgState.Destroy();
                    ImgState = null;
                }
                if (ImgBg1 != null)
                {
                    ImgBg1.Destroy();
                    ImgBg1 = null;
                }
                if (ImgBg2 != null)
                {
                    ImgBg2.Destroy();
                    ImgBg2 = null;
                }
            }
        }
        
        /// <summary>
        /// Prefab name for the scroll items. A created item is found by this name plus its index,
        /// so the third item is "LJUIButtonTask2", which is also the name of its task button.
        /// </summary>
        private const string ItemName = "LJUIButtonTask";

        private LJUIScrollist _scrollList;
        private GameObject _scrollListGo;
        private LJUISound _completeSound;

        /// <summary>
        /// Config and progress arrive from separate queries, and either may be set first.
        /// </summary>
        private LJDtTaskMainCfg _cfgTask;
        private LJDtTask _dtTask;

        /// <summary>
        /// Indexed by the value stored in each task button's userData, so it must be rebuilt in
        /// step with the scroll items.
        /// </summary>
        private List<TaskWrapper> _taskWrappers = new List<TaskWrapper>();

        public LJUIPanelTaskMain(int id)
            : base(id)
        {

        }

        /// <summary>
        /// Hides the list object until the first FillData shows it. The change handler registered
        /// here is removed in Destroy under the same id.
        /// </summary>
        public override void IntialValues()
        {
            _scrollList = FindWidget<LJUIScrollist>("ScrollPanel");
            _completeSound = FindWidget<LJUISound>("LJUITaskSound");
            _scrollListGo = FindChild("LJUIScrollPanelLevelUp", cachedTransform).gameObject;
            UIUtils.SetActive(_scrollListGo, false);

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(34, OnDataQuery, new LJData.QPAll()));

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtAddChangeHandler(189, OnDataChange));
        }

        /// <summary>
        /// Runs on every show, so progress is fetched again and the list rebuilt each time the
        /// panel appears.
        /// </summary>
        public override void OnPanelShow()
        {
            _scrollList.ResetPosition();
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(189, OnDataQuery, new LJDtTask.QPTaskMainInfo()));
        }

        public override void Destroy()
        {
            // While the scale animation is not done, only delayDestroy is set, and nothing is
            // released or unregistered yet.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            // Unregistering first means a later change notice no longer reaches this panel once
            // its widgets and wrappers are cleared below.
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtDelChangeHandler(189, OnDataChange));

            _scrollList = null;
            _scrollListGo = null;
            _completeSound = null;

            if (_taskWrappers != null)
            {
                for (int i = 0; i < _taskWrappers.Count; i++)
                {
                    _taskWrappers[i].Release();
                    _taskWrappers[i] = null;
                }
                _taskWrappers.Clear();
                _taskWrappers = null;
            }

            _cfgTask = null;
            _dtTask = null;

            base.Destroy();
        }

        /// <summary>
        /// Reacts only to task data. A completion notice plays the sound, opens the newbie guide
        /// tips panel and queries progress again, while a monitor result only queries. Each
        /// matching param in the batch sends its own query.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (data is LJDtTask)
            {
                for (int i = 0; i < changeParams.Count; ++i)
                {
                    LJDtOperationParam param = changeParams[i];
                    if (param is LJDtTask.OPTaskMainCompleteNotice)
                    {
                        if (_completeSound != null)
                        {
                            _completeSound.Play();
                        }

                        LJUIUtils.Instance.ShowPanel(
                            (int)LJUIDefine.PanelId.Tips_NewbieGuide,
                            true,
                            false,
                            false);
                        LJGame.Instance.SendMessage(this, MsgTarget.Data,
                            new LJMsgDtQuery(189, OnDataQuery, new LJDtTask.QPTaskMainInfo()));
                    }
                    else if (param is LJDtTask.OPTaskMainMonitorRes)
                    {
                        LJGame.Instance.SendMessage(this, MsgTarget.Data,
                            new LJMsgDtQuery(189, OnDataQuery, new LJDtTask.QPTaskMainInfo()));
                    }
                }
            }
        }

        /// <summary>
        /// Both query callbacks share this method and are told apart by the data type. Once both
        /// are held, every later progress result rebuilds the whole list.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtTaskMainCfg)
            {
                _cfgTask = data as LJDtTaskMainCfg;
            }
            if (data is LJDtTask)
            {
                _dtTask = data as LJDtTask;
            }

            if (_cfgTask != null &&
                _dtTask != null)
            {
                FillData();
            }
        }

        /// <summary>
        /// Rebuilds from scratch: the wrappers and scroll items are cleared and the position is
        /// reset before new items are created.
        /// </summary>
        private void FillData()
        {
            _taskWrappers.Clear();
            _scrollList.ClearItem();
            _scrollList.ResetPosition();

            List<LJTaskInfo> tasks = FliterTask(_dtTask.TaskMainInfos);
            int taskCount = tasks.Count;
            // One item is created per filtered task, including any task that is skipped below for
            // lacking a config row.
            _scrollList.CreateItems(taskCount, ItemName);

            for (int i = 0; i < tasks.Count; i++)
            {
                string itemName = ItemName + i;
                TaskWrapper wrapper = new TaskWrapper();
                wrapper.LabelTaskName = _scrollList.FindWidget<LJUILabel>(itemName, "LJUILabelArmyName");
                wrapper.LabelTaskInfo = _scrollList.FindWidget<LJUILabel>(itemName, "LJUILabelTaskInfo");
                wrapper.LabelDicReward = _scrollList.FindWidget<LJUILabel>(itemName, "LJUILabelTaskAward");
                wrapper.LabelReward1 = _scrollList.FindWidget<LJUILabel>(itemName, "LJUILabelTaskAwardValue1");
                wrapper.LabelReward2 = _scrollList.FindWidget<LJUILabel>(itemName, "LJUILabelTaskAwardValue2");
                wrapper.LabelReward3 = _scrollList.FindWidget<LJUILabel>(itemName, "LJUILabelTaskAwardValue3");
                wrapper.LabelProgress = _scrollList.FindWidget<LJUILabel>(itemName, "LJUILabelTaskNumber");
                wrapper.ImgReward1 = _scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageCoinIcon");
                wrapper.ImgReward2 = _scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageOtherIcon");
                wrapper.ImgReward3 = _scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageElseIcon");
                wrapper.ImgSide1 = _scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageCoinSide");
                wrapper.ImgSide2 = _scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageOtherSide");
                wrapper.ImgSide3 = _scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageElseSide");
                wrapper.ImgTaskIcon = _scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageRankFigure");
                wrapper.ImgState = _scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageAwardGain");
                wrapper.ImgBg1 = _scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageTopRankBg1");
                wrapper.ImgBg2 = _scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageTopRankBg2");
                wrapper.ImgFrag1 = _scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageChipIcon1");
                wrapper.ImgFrag2 = _scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageChipIcon2");
                wrapper.ImgFrag3 = _scrollList.FindWidget<LJUIImage>(itemName, "LJUIImageChipIcon3");

                // The task button inside each item carries the same name as the item itself.
                wrapper.BtnTask = _scrollList.FindWidget<LJUIButton>(itemName, ItemName + i);
                wrapper.BtnGo = _scrollList.FindWidget<LJUIButton>(itemName, "LJUIButtonGo");
                wrapper.BtnGo.userData = i.ToString();
                // The Go button is wired for every item, even one skipped below.
                wrapper.BtnGo.AddMsgHandler(OnClickGoBtn);

                int taskId = tasks[i].TaskId;
                LJDtTaskMainTab taskTab = _cfgTask.GetTab(taskId) as LJDtTaskMainTab;
                // A task with no config row still gets a scroll item, but no wrapper is added and
                // its task button gets no click handler.
                if (taskTab == null)
                {
                    continue;
                }
                // The wrapper's index in _taskWrappers is stored as a string and read back with
                // Convert.ToInt32 on click. It is not a task id.
                wrapper.BtnTask.userData = _taskWrappers.Count.ToString();
                wrapper.BtnTask.AddMsgHandler(OnClickTaskBtn);
                int dropId = taskTab.AwardId;
                bool isComplete = tasks[i].IsComplete;
                bool isAward = tasks[i].IsAward;
                int curProgress = tasks[i].CurrentValue;

                // The server's IsAward becomes the wrapper's IsGetReward, which together with
                // IsComplete decides both the background and whether a click claims the reward.
                wrapper.FillData(this, taskId, isComplete, isAward, curProgress, taskTab, dropId);

                _taskWrappers.Add(wrapper);
            }

            // Shown only after all items are bound. This is the first time it becomes visible
            // since IntialValues hid it.
            UIUtils.SetActive(_scrollListGo, true);
        }

        //将完成的任务斌到最上边
        private List<LJTaskInfo> FliterTask(List<LJTaskInfo> datas)
        {
            // Two passes keep the source order within each group: complete but unclaimed tasks
            // first, then incomplete ones, and complete claimed tasks are left out. For example, A
            // (complete, unclaimed), B (incomplete), C (complete, claimed) and D (complete,
            // unclaimed) give A, D, B.
            List<LJTaskInfo> addedTaskInfos = new List<LJTaskInfo>();
            for (int i = 0; i < datas.Count; i++)
            {
                if (datas[i].IsComplete && !datas[i].IsAward)
                {
                    addedTaskInfos.Add(datas[i]);
                }
            }

            for (int i = 0; i < datas.Count; i++)
            {
                if (!datas[i].IsComplete)
                {
                    addedTaskInfos.Add(datas[i]);
                }
            }

            return addedTaskInfos;
        }

        /// <summary>
        /// Looks up the wrapper by the index in the clicked button's userData. For a claimable
        /// task, its event type, drop bag and hero quality are written to the shared task UI data
        /// before the reward operation is sent. Otherwise the task-not-complete error is shown.
        /// </summary>
        private void OnClickTaskBtn(object data)
        {
            LJUIButton smallBtn = data as LJUIButton;
            int i = System.Convert.ToInt32(smallBtn.userData);

            if (_taskWrappers[i].IsComplete && !_taskWrappers[i].IsGetReward)
            {
                LJUIDataTask.Instance.TaskEventType = _taskWrappers[i].EventType;
                LJUIDataTask.Instance.DropId = _taskWrappers[i].DropBagId;
                LJUIDataTask.Instance.RewardHeroQuality = _taskWrappers[i].RewardHeroQuality;

                LJDtTask.OPTaskMainReward param = new LJDtTask.OPTaskMainReward();
                param.TaskId = _taskWrappers[i].TaskId;
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(189, param));
            }
            else
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.TaskNotComplete, string.Empty);
            }
        }

        /// <summary>
        /// Opens the Activities panel no matter which task's Go button was pressed.
        /// </summary>
        private void OnClickGoBtn(object obj)
        {
            LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.Activities,true,false,false);
        }
    }
}
