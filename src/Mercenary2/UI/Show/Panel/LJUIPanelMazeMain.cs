/*
 * Shows the maze main screen: the remaining maze resets, the free and bought step counts, and a
 * horizontal list of maze chapters, each marked locked, open, being explored or cleared. Show asks
 * the data layer for the player record and the maze logic record. OnDataQuery caches each reply
 * and rebuilds the view through FillData once both are present. FillData builds the first four
 * chapter items directly and queues the rest as load tasks. Button handlers open dialogs or send
 * maze operations, and OnDataChange reacts to their results by refreshing the maze data, updating
 * the step labels or starting the maze fight.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Load;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// 迷宫主界面
    /// </summary>
    public class LJUIPanelMazeMain : LJUIPanel
    {
        /// <summary>
        /// 关闭按钮事件
        /// </summary>
        public const string CloseBtnCliceEvent = "CloseBtnCliceEvent";

        /// <summary>
        /// 关闭按钮
        /// </summary>
        private LJUIButton btnClose;

        /// <summary>
        /// 规则按钮
        /// </summary>
        private LJUIButton btnRule;

        /// <summary>
        ///	购买步数按钮 
        /// </summary>
        private LJUIButton btnBuy;

        /// <summary>
        /// 重置按钮
        /// </summary>
        private LJUIButton btnReset;

        /// <summary>
        /// 迷宫商店按钮
        /// </summary>
        private LJUIButton btnMazeShop;

        private LJUIMazeMainItemList scrollList;

        private LJUILabel labelReset;

        private LJUILabel labelStep;

        private LJUILabel labelBuyStep;

        public LJUIPanelMazeMain(int id) : base(id)
        {

        }

        /// <summary>
        /// Layout for chapter items: item n sits at x = itemInitX + n * itemWide and y = itemInitY,
        /// so item 2 lands at 134 + 2 * 277 = 688.
        /// </summary>
        private float itemWide = 277f;
        private float itemInitX = 134f;
        private float itemInitY = -209.5f;

        /// <summary>
        /// Set from the next purchase's config row in OnBuyBtnClick; keeps its previous value,
        /// initially 0, when that row is missing or its cost is 0.
        /// </summary>
        private int mNowBuyStepCost; // 花费
        private int mazeNum;

        /// <summary>
        /// Finds the panel's widgets by name, wires the button handlers and registers OnDataChange
        /// for maze logic changes; Destroy removes that change handler with the same delegate.
        /// </summary>
        public override void IntialValues()
        {
            btnClose = FindWidget<LJUIButton>("LJUIButtonClose", (UnityEngine.Transform)null, true);
            btnRule = FindWidget<LJUIButton>("LJUIButtonHurdle", (UnityEngine.Transform)null, true);

            btnBuy = FindWidget<LJUIButton>("LJUIButtonBuyStep", (UnityEngine.Transform)null, true);

            btnReset = FindWidget<LJUIButton>("LJUIButtonQive", (UnityEngine.Transform)null, true);
            btnMazeShop = FindWidget<LJUIButton>("LJUIButtonStore", (UnityEngine.Transform)null, true);


            scrollList = FindWidget<LJUIMazeMainItemList>("LJUIScrollPanel", (UnityEngine.Transform)null, true);

            labelReset = FindWidget<LJUILabel>("LJUILabelFiqure", (UnityEngine.Transform)null, true);
            labelStep = FindWidget<LJUILabel>("LJUILabelStep", (UnityEngine.Transform)null, true);
            labelBuyStep = FindWidget<LJUILabel>("LJUILabelBuyStep", (UnityEngine.Transform)null, true);


            //事件注册
            btnClose.AddMsgHandler(OnCloseBtnClick);
            btnRule.AddMsgHandler(OnRuleBtnClick);

            btnReset.AddMsgHandler(OnResetBtnClick);
            btnBuy.AddMsgHandler(OnBuyBtnClick);
            btnMazeShop.AddMsgHandler(OnMazeShopBtnClick);

            // From here on, every change to the maze logic data is reported to OnDataChange until
            // Destroy sends the matching removal message.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtMazeLogic, OnDataChange));
        }


        /// <summary>
        /// Returns false without querying if the base panel refuses to show; otherwise sends two
        /// queries whose replies may come back in either order, so the view is only built once
        /// OnDataQuery holds both.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (base.Show(arg) == false)
                return false;

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                 new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery,
                     new LJDtPlayer.QPBase()
                 )
             );

            LJDtMazeLogic.QPMazeLogicInfo qpMazeLogicInfo = new LJDtMazeLogic.QPMazeLogicInfo();
            qpMazeLogicInfo.Refresh = true;
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                 new LJMsgDtQuery(LJDataGlobal.IdDtMazeLogic, OnDataQuery,
                     qpMazeLogicInfo
                 )
             );
            return true;
        }

        /// <summary>
        /// While the scale animation is unfinished, only delayDestroy is set and nothing is cleared
        /// or unregistered; the widget references and the change handler are released only on a
        /// call made after isScaleDone is true.
        /// </summary>
        public override void Destroy()
        {
            if (isScaleDone == false)
            {
                delayDestroy = true;
                return;
            }

            btnClose = null;
            scrollList = null;
            btnRule = null;
            btnBuy = null;
            btnReset = null;
            btnMazeShop = null;
            labelReset = null;
            labelStep = null;
            labelBuyStep = null;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtMazeLogic, OnDataChange));
            base.Destroy();
        }

        /// <summary>
        /// Cached query replies. They are not cleared on Show, so on a later Show the first reply
        /// to arrive can trigger FillData together with the other record cached from before.
        /// </summary>
        LJDtPlayerMe playerMe = null;
        LJDtMazeLogic mazeLogic = null;
        /// <summary>
        /// The two objects are told apart by type; any other data type changes nothing, but
        /// FillData still runs when both caches were already set.
        /// </summary>
        void OnDataQuery(LJData data)
        {
            if (data is LJDtPlayerMe)
            {
                playerMe = data as LJDtPlayerMe;
            }
            else if (data is LJDtMazeLogic)
            {
                mazeLogic = data as LJDtMazeLogic;
            }

            if (playerMe != null && mazeLogic != null)
            {
                FillData();
            }
        }

        /// <summary>
        /// The local mazeLogic only tells whether the change came from maze logic; the buy-step
        /// branch reads the cached field this.mazeLogic, so it depends on an earlier query reply.
        /// </summary>
        void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            LJDtMazeLogic mazeLogic = data as LJDtMazeLogic;
            if (mazeLogic != null)
            {
                foreach (var param in changeParams)
                {
                    // After a reset result, the maze data is queried again with Refresh set;
                    // because playerMe is already cached, that reply goes through OnDataQuery into
                    // FillData and rebuilds the whole list.
                    if (param is LJDtMazeLogic.OpMazeResetRes)
                    {
                        LJDtMazeLogic.QPMazeLogicInfo qpMazeLogicInfo = new LJDtMazeLogic.QPMazeLogicInfo();
                        qpMazeLogicInfo.Refresh = true;
                        LJGame.Instance.SendMessage(this, MsgTarget.Data,
                             new LJMsgDtQuery(LJDataGlobal.IdDtMazeLogic, OnDataQuery,
                                 qpMazeLogicInfo
                             )
                         );
                    }
                    else if (param is LJDtMazeLogic.OPMazeLogicBuyStepInfoRes)
                    {
                        // The bought step total is wrapped in the green colour code "00ff00" and
                        // shown after a "+", for example "+5" for five bought steps.
                        string str = UIUtils.MakeEncodeColorString("00ff00", this.mazeLogic.DiammandStepTotal.ToString());

                        labelStep.SetText(this.mazeLogic.RemainFreeStepTotal.ToString());
                        labelBuyStep.SetText("+" + str.ToString());
                    }
                    else if (param is LJDtMazeLogic.OPMazeEnterInfoRes)
                    {                        
                        // The enter result, which follows the operation sent from
                        // OnTabMissionClick, switches straight into the maze fight.
                        LJUIHelperFight.Instance.GoToFight(LJFightType.MazeFight, "ImmediateMazeFight");
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the panel from the cached playerMe and mazeLogic, so both must be set;
        /// OnDataQuery makes sure of this before it calls.
        /// </summary>
        void FillData()
        {
            if (scrollList != null)
            {
                // The list is cleared first so that a rebuild after a reset or a repeated Show
                // does not stack new items on top of old ones.
                scrollList.ClearItem();
            }

            // maxReset stays 0 when the game master table is missing, which makes num 0 or
            // negative and disables the reset button.
            int maxReset = 0;
            if (LJUIUtils.Instance.GetGameMasterTab() != null)
            {
                maxReset = LJUIUtils.Instance.GetGameMasterTab().LabyrinthResetNum;
            }
            // Remaining resets for today: with a maximum of 3 and 1 used, num is 2, the label
            // shows "(2/3)" and the button is enabled; with 5 used, num is -2, which is clamped to
            // 0 and shown as "(0/3)" with the button disabled.
            int num = maxReset - mazeLogic.TodayResetNum;

            if (num <= 0)
            {
                if (num <= 0)
                {
                    num = 0;
                }

                if (btnReset != null)
                {
                    btnReset.SetEnable(false);
                }
            }
            else
            {
                if (btnReset != null)
                {
                    btnReset.SetEnable(true);
                }
            }
            if (labelReset != null)
            {
                labelReset.SetText("(" + num.ToString() + "/" + maxReset.ToString() + ")");
            }

            string str = UIUtils.MakeEncodeColorString("00ff00", mazeLogic.DiammandStepTotal.ToString());
            // A negative free-step total is shown as 0.
            int length = mazeLogic.RemainFreeStepTotal;

            if (length < 0)
            {
                length = 0;
            }
            if (labelStep != null)
            {
                labelStep.SetText(length.ToString());
            }
            if (labelBuyStep != null)
            {
                labelBuyStep.SetText("+" + str.ToString());
            }

            LJDtMysticCastleCfg mysticCastleCfg = LJUIUtils.Instance.GetMysticCastleCfg();

            // nowMazeQuality stays 0 when no maze is active (ConfigID 0) or its config row is
            // missing; 0 means that no chapter gets the Searching or Success state below.
            int nowMazeQuality = 0;
            if (mazeLogic.ConfigID != 0 && mysticCastleCfg != null && mysticCastleCfg.GetTab(mazeLogic.ConfigID) != null)
            {
                nowMazeQuality = (mysticCastleCfg.GetTab(mazeLogic.ConfigID) as LJDtMysticCastleTab).Quality;
            }
            // Collects a load task for every chapter past the fourth; it is handed to the task
            // manager only if it ends up holding at least one task.
            LJLoadTaskTeam teamTask = new LJLoadMazeMainTaskTeam(
                                                scrollList,
                                                OnTabMissionClick
                                                );
            int cout = 0;
            if (scrollList != null)
            {
                // itemCount is set to the full id count, including the chapters that will only be
                // built later by the load tasks.
                if (LJUIUtils.Instance.GetMazeFirstQualityId() != null)
                    scrollList.itemCount = LJUIUtils.Instance.GetMazeFirstQualityId().Count;
            }
            if (LJUIUtils.Instance.GetMazeFirstQualityId() != null)
            {
                // cout counts only ids whose config row exists: a missing row is skipped before
                // cout++, so item positions stay contiguous, and a missing config table stops the
                // loop.
                foreach (int id in LJUIUtils.Instance.GetMazeFirstQualityId())
                {
                    if (mysticCastleCfg == null)
                    {
                        break;
                    }
                    LJDtMysticCastleTab tabMazeCfg = mysticCastleCfg.GetTab(id) as LJDtMysticCastleTab;
                    if (tabMazeCfg == null)
                        continue;
                    //检测状态开启状态
                    LJUIDataMaze.OpenState openState = LJUIDataMaze.OpenState.NotOpen;
                    // State rules: below OpenLevel gives NotOpen; a chapter whose quality matches
                    // the active maze's quality gives Success when it is the active config and all
                    // its boxes and monsters have been found, and Searching otherwise; any other
                    // chapter is Open.
                    if (playerMe.Level < tabMazeCfg.OpenLevel)
                    {
                        openState = LJUIDataMaze.OpenState.NotOpen;
                    }
                    else if (nowMazeQuality != 0 && tabMazeCfg.Quality == nowMazeQuality)
                    {
                        // For example, with the active maze at ConfigID 12 and a quality of 3,
                        // chapter 12 with 4 of 4 boxes and 6 of 6 monsters found is Success, while
                        // chapter 12 with only 3 boxes found, or another chapter of quality 3, is
                        // Searching.
                        if (mazeLogic.ConfigID == id &&
                                    mazeLogic.AlreadyFoundBoxNum == tabMazeCfg.GetBoxCount() &&
                                    mazeLogic.AlreadyFoundMonsterNum == tabMazeCfg.GetMonsterCount()
                            )
                        {
                            openState = LJUIDataMaze.OpenState.Success;
                        }
                        else
                        {
                            openState = LJUIDataMaze.OpenState.Searching;
                        }
                    }
                    else
                    {
                        openState = LJUIDataMaze.OpenState.Open;
                    }

                    // Items 0 to 3 are created and filled here at once; later items go into the
                    // load tasks in the else branch.
                    if (cout < 4 && scrollList != null)
                    {
                        Vector3 itemPos = new Vector3(itemInitX + cout * itemWide, itemInitY, 0.0f);
                        scrollList.AppendItem("LJUIEquip", itemPos, -1);
                        // The appended item is found under the panel by "LJUIEquip" plus cout, so
                        // this lookup depends on cout matching the appended item's index; if it is
                        // not found, cout still advances so later positions stay on the grid.
                        Transform tt = FindChild("LJUIEquip" + cout, cachedTransform, false);
                        if (tt == null)
                        {
                            cout++;
                            continue;
                        }

                        GameObject itemObjct = tt.gameObject;
                        if (itemObjct == null)
                        {
                            cout++;
                            continue;
                        }
                        LJUIButton btnSelectEquip = FindWidget<LJUIButton>("LJUIButtonSelectEquip", itemObjct.transform, false);

                        LJUILabel labelQrade = FindWidget<LJUILabel>("LJUILabelQrade", itemObjct.transform, false);
                        LJUILabel labelExplore = FindWidget<LJUILabel>("LJUILabelExplore", itemObjct.transform, false);
                        LJUILabel labelSuccess = FindWidget<LJUILabel>("LJUILabelSuccess", itemObjct.transform, false);
                        LJUIImage imageLock = FindWidget<LJUIImage>("LJUIImaheLock", itemObjct.transform, false);
                        LJUIImage imageFarmeQreen = FindWidget<LJUIImage>("LJUIImageFarmeQreen", itemObjct.transform, false);
                        LJUILabel labelDevil = FindWidget<LJUILabel>("LJUILabelDevil", itemObjct.transform, false);
                        LJUILabel labelChest = FindWidget<LJUILabel>("LJUILabelChest", itemObjct.transform, false);
                        LJUILabel labelRecommend = FindWidget<LJUILabel>("LJUILabelRecommend", itemObjct.transform, false);
                        LJUILabel labelEmptyFiqure = FindWidget<LJUILabel>("LJUILabelEmptyFiqure", itemObjct.transform, false);
                        LJUILabel labelName = FindWidget<LJUILabel>("LJUILabelName", itemObjct.transform, false);
                        LJUIImage imageEquipBg = FindWidget<LJUIImage>("LJUIImageEquipBg", itemObjct.transform, false);

                        if (btnSelectEquip != null)
                        {
                            // The chapter id is stored as a string on the button;
                            // OnTabMissionClick reads it back with int.Parse.
                            btnSelectEquip.userData = id.ToString();
                            btnSelectEquip.AddMsgHandler(OnTabMissionClick);
                        }
                        if (labelChest != null)
                        {
                            labelChest.SetText(tabMazeCfg.GetBoxCount().ToString());
                        }
                        if (labelDevil != null)
                        {
                            labelDevil.SetText(tabMazeCfg.GetMonsterCount().ToString());
                        }
                        if (imageEquipBg != null)
                        {
                            imageEquipBg.SetIcon(tabMazeCfg.CardId);
                        }
                        if (imageFarmeQreen != null)
                        {
                            imageFarmeQreen.SetSpriteByName(LJUIUtils.Instance.GetMazeMissionQualitySideName(tabMazeCfg.QualitySide));
                        }
                        if (openState == LJUIDataMaze.OpenState.Searching)
                        {
                            // The Searching item's index is passed to the list's SetPosition; the
                            // Success branch below does the same.
                            scrollList.SetPosition(cout);
                            if (labelQrade != null)
                            {
                                labelQrade.SetVisible(false);
                            }
                            if (labelExplore != null)
                            {
                                labelExplore.SetVisible(true);
                            }
                            if (labelSuccess != null)
                            {
                                labelSuccess.SetVisible(false);
                            }
                            if (imageLock != null)
                            {
                                imageLock.SetVisible(false);
                            }
                        }
                        else if (openState == LJUIDataMaze.OpenState.Success)
                        {
                            scrollList.SetPosition(cout);
                            if (labelQrade != null)
                            {
                                labelQrade.SetVisible(false);
                            }
                            if (labelSuccess != null)
                            {
                                labelSuccess.SetVisible(true);
                            }
                            if (labelExplore != null)
                            {
                                labelExplore.SetVisible(false);
                            }
                            if (imageLock != null)
                            {
                                imageLock.SetVisible(false);
                            }
                        }
                        else if (openState == LJUIDataMaze.OpenState.NotOpen)
                        {
                            if (labelQrade != null)
                            {
                                labelQrade.SetVisible(true);
                                // A locked item shows its required level through the
                                // "MazeOpenLevel" text key, shows the lock image and greys its
                                // background.
                                labelQrade.SetTextByKeyWord("MazeOpenLevel", tabMazeCfg.OpenLevel.ToString());
                            }
                            if (labelExplore != null)
                            {
                                labelExplore.SetVisible(false);
                            }
                            if (labelSuccess != null)
                            {
                                labelSuccess.SetVisible(false);
                            }
                            if (imageLock != null)
                            {
                                imageLock.SetVisible(true);
                            }
                            if (imageEquipBg != null)
                            {
                                imageEquipBg.SetGrey(true);
                            }
                        }
                        else if (openState == LJUIDataMaze.OpenState.Open)
                        {
                            if (labelQrade != null)
                            {
                                labelQrade.SetVisible(false);
                            }
                            if (labelExplore != null)
                            {
                                labelExplore.SetVisible(false);
                            }
                            if (labelSuccess != null)
                            {
                                labelSuccess.SetVisible(false);
                            }
                            if (imageLock != null)
                            {
                                imageLock.SetVisible(false);
                            }
                        }

                        if (labelEmptyFiqure != null)
                        {
                            labelEmptyFiqure.SetText(tabMazeCfg.Recommand.ToString());
                        }
                        if (labelName != null)
                        {
                            labelName.SetTextByKeyWord(tabMazeCfg.MazeName);
                        }
                    }
                    else
                    {
                        // Items from the fifth on are described by a MazeMainInfo and built by a
                        // load task instead; the sixth item, for example, has cout 5, so the task
                        // gets 1 and 5 and the position x = 134 + 5 * 277 = 1519.
                        LJUIDataMaze.MazeMainInfo info = new LJUIDataMaze.MazeMainInfo();

                        info.BossNum = tabMazeCfg.GetMonsterCount();
                        info.boxNum = tabMazeCfg.GetBoxCount();
                        info.capacity = tabMazeCfg.Recommand;
                        info.iconID = tabMazeCfg.CardId;
                        info.name = tabMazeCfg.MazeName;
                        info.openLevel = tabMazeCfg.OpenLevel;
                        info.quality = tabMazeCfg.Quality;
                        info.qualitySide = tabMazeCfg.QualitySide;
                        info.state = openState;
                        Vector3 itemPos = new Vector3(itemInitX + cout * itemWide, itemInitY, 0.0f);
                        LJLoadTask task = new LJLoadMazeMainTask(
                                                cout - 4,
                                                cout,
                                                id,
                                                itemPos,
                                                teamTask,
                                                info
                                                );
                        if (teamTask != null)
                        {
                            teamTask.AddTask(task);
                        }

                    }
                    // Advances for each configured id, whether its item was built directly or
                    // queued.
                    cout++;
                }
            }

            // With four configured ids or fewer, no task was added, so the team is dropped instead
            // of being submitted.
            if (teamTask != null && teamTask.TaskCount > 0)
            {
                LJLoadTaskManager.Instance.AddTaskTeam(teamTask);
            }
            else
            {
                teamTask = null;
            }
        }

        /// <summary>
        /// The cost comes from the number setting row for the next purchase, TodayBuyNum + 1, so a
        /// player who has bought twice today pays the row 3 cost.
        /// </summary>
        void OnBuyBtnClick(System.Object obj)
        {
            LJDtPNumberSettingTab tabSetting = LJUIUtils.Instance.GetNumberSettingTab(mazeLogic.TodayBuyNum + 1);
            if (tabSetting != null && tabSetting.LabyrinthSpend != 0)
            {
                mNowBuyStepCost = tabSetting.LabyrinthSpend;
            }
            // Without enough diamonds, a dialog offering the diamond-shortage panel is shown
            // instead of the purchase confirmation.
            if (playerMe.Diamond < mNowBuyStepCost)
            {
                LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("DiamondLack"),
                                                   LJUIUtils.Instance.GetString("Yes"),
                                                   LJUIUtils.Instance.GetString("No"),
                                                   DialogStyle.OK_CLOSE,
                                                   OnCallBackDialogGold);
                return;
            }
            // The confirmation text gets the cost, the master table's DimandStepNum and today's
            // purchase count, and confirming calls OnCallBackDialogBuyStep.
            LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("MazeMainBuyStep", mNowBuyStepCost.ToString(),
                                                LJUIUtils.Instance.GetGameMasterTab().DimandStepNum.ToString(),
                                                mazeLogic.TodayBuyNum.ToString()),
                                                    LJUIUtils.Instance.GetString("Yes"),
                                                    LJUIUtils.Instance.GetString("No"),
                                                    DialogStyle.OK_CLOSE,
                                                    OnCallBackDialogBuyStep);
        }

        /// <summary>
        /// On Ok, shows the diamond-not-enough panel as a modal that does not close on its own.
        /// </summary>
        void OnCallBackDialogGold(System.Object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                arg.IsModel = true;
                arg.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((int)LJUIDefine.PanelId.PanelDiamondNotEnough, arg));
            }
        }

        /// <summary>
        /// The operation carries no arguments; the step labels are updated only when its result
        /// comes back through OnDataChange.
        /// </summary>
        void OnCallBackDialogBuyStep(System.Object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                LJDtMazeLogic.OPMazeLogicBuyStepInfo opBuyStepInfo = new LJDtMazeLogic.OPMazeLogicBuyStepInfo();
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtOperation(LJDataGlobal.IdDtMazeLogic, opBuyStepInfo));
            }
        }

        void OnMazeShopBtnClick(System.Object obj)
        {
            LJUIDataShop.Instance.GoToShop(LJShopType.ShopMaze);
        }

        /// <summary>
        /// The panel does not hide itself here; it only raises CloseBtnCliceEvent through
        /// SendMessage.
        /// </summary>
        void OnCloseBtnClick(object obj)
        {
            SendMessage(CloseBtnCliceEvent);
        }

        /// <summary>
        /// Reads the chapter id from the clicked button's userData. Unlike FillData, this method
        /// treats any chapter of the active maze's quality as Searching, so Success chapters are
        /// treated the same way.
        /// </summary>
        void OnTabMissionClick(object obj)
        {
            LJUIButton eventWidget = (LJUIButton)obj;
            int qid = int.Parse(eventWidget.userData);

            LJDtMysticCastleCfg mysticCastleCfg = LJUIUtils.Instance.GetMysticCastleCfg();
            LJDtMysticCastleTab tabMazeCfg = mysticCastleCfg.GetTab(qid) as LJDtMysticCastleTab;

            // A chapter above the player's level is refused with an error that shows its required
            // level.
            if (playerMe.Level < tabMazeCfg.OpenLevel)
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.UIMazeChapterNotOpen, tabMazeCfg.OpenLevel.ToString());
                return;
            }
            //检测状态开启状态
            int nowMazeQuality = 0;
            if (mazeLogic.ConfigID != 0)
            {
                nowMazeQuality = (mysticCastleCfg.GetTab(mazeLogic.ConfigID) as LJDtMysticCastleTab).Quality;
            }
            LJUIDataMaze.OpenState openState = LJUIDataMaze.OpenState.Open;
            if (nowMazeQuality != 0 && tabMazeCfg.Quality == nowMazeQuality)
            {
                openState = LJUIDataMaze.OpenState.Searching;
            }

            // While a maze is active, only a chapter of its quality may be entered; any other
            // chapter is refused with UIMazeChapterOpenNotEmpty if resets remain today (for
            // example, 3 allowed and 1 used), otherwise with UIMazeNowChapterNotOpen.
            if (openState == LJUIDataMaze.OpenState.Open && mazeLogic.ConfigID != 0)
            {
                int maxReset = 0;
                if (LJUIUtils.Instance.GetGameMasterTab() != null)
                {
                    maxReset = LJUIUtils.Instance.GetGameMasterTab().LabyrinthResetNum;

                    int num = maxReset - mazeLogic.TodayResetNum;
                    if (num > 0)
                    {
                        LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.UIMazeChapterOpenNotEmpty, string.Empty);
                        return;
                    }
                }
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.UIMazeNowChapterNotOpen, string.Empty);
                return;
            }

            // The selection is saved on the shared LJUIDataMaze before either branch, so it is
            // already set when the mission panel is opened or the enter result arrives.
            LJUIDataMaze.Instance.selectMazeIndex = qid;
            LJUIDataMaze.Instance.selectMazeQuality = tabMazeCfg.Quality;
            // With an active maze, an enter operation is sent for the chosen quality and its
            // result starts the fight in OnDataChange; with none, the mission panel opens instead.
            if (mazeLogic.ConfigID != 0)
            {
                LJDtMazeLogic.OPMazeEnterInfo opimmeInfo = new LJDtMazeLogic.OPMazeEnterInfo();
                opimmeInfo.Quality = (LJQualityEnum)LJUIDataMaze.Instance.selectMazeQuality;
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtOperation(LJDataGlobal.IdDtMazeLogic, opimmeInfo));
            }
            else
            {
                LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.MissionPanel, true, false, false);
            }

        }

        /// <summary>
        /// On Ok, shows the maze start panel.
        /// </summary>
        void OnCallBackDialogEnter(System.Object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.LJUIPanelMazeStart, true, false, false);
            }
        }


        /// <summary>
        /// The shared tips type is set to MazeMainTips before the tips panel is shown, as a modal
        /// with IsCloseAuto set.
        /// </summary>
        void OnRuleBtnClick(System.Object obj)
        {
            LJUIDataSign.Instance.wordsTipsType = WordsTipsType.MazeMainTips;
            LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
            arg.IsModel = true;
            arg.IsCloseAuto = true;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((int)LJUIDefine.PanelId.PanelSignTips, arg));
        }

        /// <summary>
        /// A reset is refused with UIMazeNotReset when no maze is active; otherwise it asks for
        /// confirmation, and the reset result later triggers a fresh query in OnDataChange.
        /// </summary>
        void OnResetBtnClick(System.Object obj)
        {
            if (mazeLogic.ConfigID == 0)
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.UIMazeNotReset, string.Empty);
                return;
            }
            LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("MazeReset"),
                                               LJUIUtils.Instance.GetString("Yes"),
                                               LJUIUtils.Instance.GetString("No"),
                                               DialogStyle.OK_CLOSE,
                                               OnResetMaze);
        }

        void OnResetMaze(System.Object obj)
        {

            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                        new LJMsgDtOperation(LJDataGlobal.IdDtMazeLogic, new LJDtMazeLogic.OpMazeReset()));
            }
        }
    }
}
