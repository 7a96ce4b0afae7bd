/*
 * Shows the list of opponents the player can raid for one material fragment, the player's stamina
 * and raid-item counts, and the player's own protection countdown. IntialValues sends a plunder
 * query plus config and player queries. OnDataQuery stores each reply and calls FillData once all
 * four data sets have arrived. FillData builds one row per opponent and keeps the opponent list
 * per fragment in the shared LJUIDataExclusiveEquip.Instance.RobableInfos map, so reopening the
 * panel can reuse it. OnUpdate switches the list on or off by server hour and gates the manual
 * refresh button by cooldown, and a row click can lead to a dialog, the shop or the fight panel.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Domain;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelPlunderFightSelectHero : LJUIPanel
    {
        private LJUIScrollist scrollist;
        private LJUIButton closeBtn;
        private LJUIButton freshBtn;
        private LJUILabel labelDefense;
        private LJUILabel labelEnergyPrice;
        private LJUILabel labelMoneyQuantity;
        private LJUILabel labelDefenseCountdown;
        private LJUILabel labelCountDownTime;
        private LJUILabel labelRefurbishTime;
        /// <summary>
        /// OnDataQuery sets these four; FillData runs only after all of them are non-null.
        /// </summary>
        private LJDtHeroCfg heroCfg;
        private LJDtPlayerMe playerMe;
        private LJDtPItemCfg itemCfg;
        private LJDtPlunder plunder;

        /// <summary>
        /// In the shown code this list is only cleared and nulled in Destroy; the rows come from
        /// the per-fragment entry in LJUIDataExclusiveEquip.Instance.RobableInfos.
        /// </summary>
        public List<LJRobableInfo> RobableInfos;

        //手动随机战斗开关
        private LJUIToggleButton toggleHandMovement;

        //检测是否在刷新CD时间内
        private bool CanRefresh = false;

        /// <summary>
        /// Row prefab name; each row is addressed as this name plus its zero-based row number, for
        /// example LJUISelectEnemy0, LJUISelectEnemy1.
        /// </summary>
        private string Item = "LJUISelectEnemy";

        public LJUIPanelPlunderFightSelectHero(int id)
            : base(id)
        {
        }

        /// <summary>
        /// Finds the widgets and wires the handlers. It makes sure a per-fragment cache entry
        /// exists, then sends the queries, whose replies arrive in OnDataQuery.
        /// </summary>
        public override void IntialValues()
        {
            scrollist = FindWidget<LJUIScrollist>("LJUIPanelScrollSelectHero");
            freshBtn = FindWidget<LJUIButton>("LJUIButtonReset");
            freshBtn.AddMsgHandler(OnExclusiveRefresh);

            closeBtn = FindWidget<LJUIButton>("LJUIButtonClose");
            closeBtn.AddMsgHandler(OnClosePanel);

            toggleHandMovement = FindWidget<LJUIToggleButton>("LJUIToggleHandMovement");
            toggleHandMovement.AddMsgHandler(OnHandMovementToggle);
            // The toggle starts from the saved UI flag, and IsAutoWar is copied from that same
            // flag, so both flags match before any fight starts.
            toggleHandMovement.SetToggleState(LJUIDataExclusiveEquip.Instance.IsAutoWarUI);

            labelDefense = FindWidget<LJUILabel>("LJUILabelDefense");
            labelEnergyPrice = FindWidget<LJUILabel>("LJUILabelEnergyPrice");
            labelMoneyQuantity = FindWidget<LJUILabel>("LJUILabelMoneyQuantity");
            labelDefenseCountdown = FindWidget<LJUILabel>("LJUILabelDefenseCountdown");
            labelCountDownTime = FindWidget<LJUILabel>("LJUILabelCountDownTime");
            labelRefurbishTime = FindWidget<LJUILabel>("LJUILabelRefurbishTime");
            labelRefurbishTime.Visible = false;

            LJUIDataExclusiveEquip.Instance.IsAutoWar = LJUIDataExclusiveEquip.Instance.IsAutoWarUI;

            LJDtPlunder.QPExclusiveRefresh qPExclusiveRefresh = new LJDtPlunder.QPExclusiveRefresh();
            // Asks for the opponent list of the fragment the player selected before this panel
            // opened.
            qPExclusiveRefresh.MaterialId = LJUIDataExclusiveEquip.Instance.clickMaterialFragmentId;

            // The shared map is created on first use so that the lookups below and in FillData
            // never hit a null dictionary.
            if (LJUIDataExclusiveEquip.Instance.RobableInfos == null)
            {
                LJUIDataExclusiveEquip.Instance.RobableInfos = new Dictionary<int, LJUIDataExclusiveEquip.PlunderRobable>();
            }
            LJUIDataExclusiveEquip.PlunderRobable plunderRobable = null;
            // Reuses the cached entry for this fragment or creates an empty one, keyed by fragment
            // id.
            if (LJUIDataExclusiveEquip.Instance.RobableInfos.ContainsKey(LJUIDataExclusiveEquip.Instance.clickMaterialFragmentId))
            {
                plunderRobable = LJUIDataExclusiveEquip.Instance.RobableInfos[LJUIDataExclusiveEquip.Instance.clickMaterialFragmentId];
            }
            else
            {
                plunderRobable = new LJUIDataExclusiveEquip.PlunderRobable();
                plunderRobable.RobableInfos = new List<LJRobableInfo>();
                plunderRobable.MaterialFragmentID = LJUIDataExclusiveEquip.Instance.clickMaterialFragmentId;
                LJUIDataExclusiveEquip.Instance.RobableInfos[LJUIDataExclusiveEquip.Instance.clickMaterialFragmentId] = plunderRobable;
            }

            // Asks for a fresh list only when the cached entry's window has expired. Example: with
            // a RefreshTime of 30 and the entry stamped at 10:00, the list is renewed at 10:30,
            // and reopening at 10:10 sends Refresh false. A new entry passes this test when its
            // RefreshTime has never been set and still holds the type's default.
            if (plunderRobable.RefreshTime < LJTime.ServerTime)
            {
                plunderRobable.Refresh = true;
                plunderRobable.RefreshTime = LJTime.ServerTime.AddMinutes(LJUIUtils.Instance.GetGameMasterTab().RefreshTime);
                qPExclusiveRefresh.Refresh = true;
            }
            else
            {
                plunderRobable.Refresh = false;
            }

            // Each reply comes back through OnDataQuery. The plunder reply carries the list that
            // FillData copies into the cache entry when Refresh is true.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlunder, OnDataQuery, new LJDtQueryParam[] { qPExclusiveRefresh }));
            // Later stamina and bag changes on the player data are delivered to OnDataChange.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgHero, OnDataQuery, new LJDtQueryParam[] { new LJData.QPAll() }));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new LJDtQueryParam[] { new LJDtPlayer.QPBase() }));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgItem, OnDataQuery, new LJDtQueryParam[] { new LJData.QPAll() }));
        }

        private void OnHandMovementToggle(object obj)
        {
            // Writes the toggle state to both flags so that the next panel open restores it
            // through IntialValues.
            bool state = toggleHandMovement.GetToggleState();
            LJUIDataExclusiveEquip.Instance.IsAutoWar = state;
            LJUIDataExclusiveEquip.Instance.IsAutoWarUI = state;
        }

        private void OnExclusiveRefresh(object obj)
        {
            // CanRefresh is set only by OnUpdate once the shared cooldown time has passed. It
            // starts false, so a click before the first update is ignored.
            if (CanRefresh)
            {
                // Starts a new cooldown of RefreshCD seconds and clears the flag at once, so a
                // second click in the same frame does nothing.
                LJUIDataExclusiveEquip.Instance.RefreshPlunderPlayerTime = LJTime.ServerTime.AddSeconds(LJUIUtils.Instance.GetGameMasterTab().RefreshCD);
                CanRefresh = false;
                ExclusiveRefresh();
            }
        }

        private void OnClosePanel(object obj)
        {
            // Hides this panel by its own id. Releasing it is left to Destroy.
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)LJUIDefine.PanelId.PlunderFightSelectHero));
        }

        /// <summary>
        /// A manual refresh always asks the server for a new list and restamps the cached entry's
        /// automatic refresh window.
        /// </summary>
        private void ExclusiveRefresh()
        {
            LJUIDataExclusiveEquip.PlunderRobable plunderRobable = null;
            if (LJUIDataExclusiveEquip.Instance.RobableInfos.ContainsKey(LJUIDataExclusiveEquip.Instance.clickMaterialFragmentId))
            {
                plunderRobable = LJUIDataExclusiveEquip.Instance.RobableInfos[LJUIDataExclusiveEquip.Instance.clickMaterialFragmentId];
                // Setting Refresh makes FillData replace the cached list with the reply.
                plunderRobable.Refresh = true;
                plunderRobable.RefreshTime = LJTime.ServerTime.AddMinutes(LJUIUtils.Instance.GetGameMasterTab().RefreshTime);
            }
            else
            {
                // Here the new entry starts with an empty list and its Refresh flag is left unset.
                plunderRobable = new LJUIDataExclusiveEquip.PlunderRobable();
                plunderRobable.RobableInfos = new List<LJRobableInfo>();
                plunderRobable.MaterialFragmentID = LJUIDataExclusiveEquip.Instance.clickMaterialFragmentId;
                LJUIDataExclusiveEquip.Instance.RobableInfos[LJUIDataExclusiveEquip.Instance.clickMaterialFragmentId] = plunderRobable;
            }

            LJDtPlunder.QPExclusiveRefresh qPExclusiveRefresh = new LJDtPlunder.QPExclusiveRefresh();
            qPExclusiveRefresh.MaterialId = LJUIDataExclusiveEquip.Instance.clickMaterialFragmentId;
            // Unlike the automatic path in IntialValues, this query always sets Refresh true.
            qPExclusiveRefresh.Refresh = true;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlunder, OnDataQuery, new LJDtQueryParam[] { qPExclusiveRefresh }));
        }

        public override void OnPanelShow()
        {
            // Scrolls back to the top only when the list is shown, because OnUpdate hides it
            // outside the allowed hours.
            if (scrollist.Visible)
            {
                scrollist.ResetPosition();
                scrollist.RefreshLayout();
            }
        }

        public override void SwitchTop()
        {
            // Sets a fixed panel depth after the base switch, so this panel keeps that depth each
            // time it comes to the top.
            base.SwitchTop();
            SetPanelDepth(61);
        }

        /// <summary>
        /// Fills the header labels from playerMe, then rebuilds the rows from the cached opponent
        /// list for the selected fragment. It runs after each OnDataQuery once all four data sets
        /// are loaded, so every plunder reply rebuilds the list.
        /// </summary>
        private void FillData()
        {
            labelEnergyPrice.SetText(playerMe.StaminaPoint + "/" + playerMe.StaminaPointMax);
            // The raid item count falls back to "0" when the bag has no item of the configured id.
            LJDtBagItem bagItem = playerMe.GetBagItem(LJUIUtils.Instance.GetGameMasterTab().RobConsumeItemId);
            if (bagItem != null)
            {
                labelMoneyQuantity.SetText(bagItem.Number.ToString());
            }
            else
            {
                labelMoneyQuantity.SetText("0");
            }

            // Reads ProtectedTime[0] and ProtectedTime[1], so it needs at least two entries in the
            // config. CheckOpenTime checks this, but this line does not.
            labelCountDownTime.SetText(LJUIUtils.Instance.GetString("AbsoluteRest", LJUIUtils.Instance.GetGameMasterTab().ProtectedTime[0].ToString(), LJUIUtils.Instance.GetGameMasterTab().ProtectedTime[1].ToString()));

            // Shows the protection label and countdown only while the player's DefendEndTime is
            // not yet past. OnUpdate keeps them current after this.
            if (playerMe.DefendEndTime >= LJTime.ServerTime)
            {
                labelDefense.Visible = true;
                labelDefenseCountdown.Visible = true;
                TimeSpan timeSpan = playerMe.DefendEndTime - LJTime.ServerTime;
                labelDefenseCountdown.SetText(LJUIUtils.Instance.GetCountDownTimeWithoutSeconds(timeSpan));
            }
            else
            {
                labelDefense.Visible = false;
                labelDefenseCountdown.Visible = false;
            }

            // With no list in the plunder reply, the rows are hidden and the cache is left as it
            // was.
            if (plunder.RobableInfos == null)
            {
                scrollist.Visible = false;
                return;
            }

            int index = 0;

            // Old rows are removed before new ones are made, so rows never build up across
            // repeated fills.
            scrollist.ClearItem();
            scrollist.ResetPosition();
            scrollist.Visible = true;

            LJUIDataExclusiveEquip.PlunderRobable plunderRobable = null;
            if (LJUIDataExclusiveEquip.Instance.RobableInfos.ContainsKey(LJUIDataExclusiveEquip.Instance.clickMaterialFragmentId))
            {
                plunderRobable = LJUIDataExclusiveEquip.Instance.RobableInfos[LJUIDataExclusiveEquip.Instance.clickMaterialFragmentId];
                // When Refresh is false, the cached list is kept and the rows show the same
                // opponents as before, even though a plunder reply has arrived.
                if (plunderRobable.Refresh)
                {
                    plunderRobable.RobableInfos = plunder.RobableInfos;
                }
            }
            else
            {
                plunderRobable = new LJUIDataExclusiveEquip.PlunderRobable();
                plunderRobable.MaterialFragmentID = LJUIDataExclusiveEquip.Instance.clickMaterialFragmentId;
                LJUIDataExclusiveEquip.Instance.RobableInfos[LJUIDataExclusiveEquip.Instance.clickMaterialFragmentId] = plunderRobable;
                plunderRobable.RobableInfos = plunder.RobableInfos;
            }

            // One row is created for each cached entry, including null entries.
            scrollist.CreateItems(plunderRobable.RobableInfos.Count, Item);
            // Total fight power of all the player's heroes, used below as the numerator of each
            // opponent's ratio.
            float myHeroFightPowerTotal = 0;
            for (int i = 0; i < playerMe.Heros.Count; i++)
            {
                myHeroFightPowerTotal += playerMe.Heros[i].FightPower;
            }

            int itemQuqlity = 0;
            // The fragment's quality picks the difficulty label for robot opponents. It stays 0
            // when the item config has no entry for the id.
            LJDtPItemTab itemTab = itemCfg.GetTab(LJUIDataExclusiveEquip.Instance.clickMaterialFragmentId) as LJDtPItemTab;
            if (itemTab != null)
            {
                itemQuqlity = itemTab.Quality;
            }

            // index advances only for non-null entries. A null entry therefore leaves the last
            // created row unfilled instead of a gap in its place.
            for (int i = 0; i < plunderRobable.RobableInfos.Count; i++)
            {
                LJRobableInfo robInfo = plunderRobable.RobableInfos[i];
                if (robInfo == null)
                {
                    continue;
                }
                // Level, name and displayed fight value come from the parsed WarCharInfo string.
                // The icon and the fight value used for the ratio come straight from the entry.
                LJParsePlayer parsePlayer = LJStringConvertPlayer.Parse(robInfo.WarCharInfo) as LJParsePlayer;
                LJUIImage imageIcon = scrollist.FindWidget<LJUIImage>(Item + index, "LJUIheadPortraitHeroIcon");
                LJUILabel labelLevel = scrollist.FindWidget<LJUILabel>(Item + index, "LJUILabelEnemyHeroLevel");
                LJUILabel labelName = scrollist.FindWidget<LJUILabel>(Item + index, "LJUILabelEnemyName");
                LJUILabel labelValue = scrollist.FindWidget<LJUILabel>(Item + index, "LJUILabelEnemySwordPrice");

                //碾压爱心
                LJUILabel lowPro = scrollist.FindWidget<LJUILabel>(Item + index, "LJUILabelClearLowProbability");
                //难啃爱心
                LJUILabel low = scrollist.FindWidget<LJUILabel>(Item + index, "LJUILabelLowProbability");
                //势均力敌爱心
                LJUILabel centre = scrollist.FindWidget<LJUILabel>(Item + index, "LJUILabelCentreProbability");
                //可收教练爱心
                LJUILabel tall = scrollist.FindWidget<LJUILabel>(Item + index, "LJUILabelTallProbability");

                LJUIButton buttonItem = scrollist.FindWidget<LJUIButton>(Item + index, "LJUIButtonRankReset");
                // The opponent's Index is stored as text on the button, and OnPlunderFightClick
                // parses it back into an int.
                buttonItem.AddMsgHandler(OnPlunderFightClick);
                buttonItem.userData = robInfo.Index.ToString();

                imageIcon.SetIcon(robInfo.Icon);
                labelLevel.SetText(parsePlayer.Player.Level.ToString());
                labelName.SetText(parsePlayer.Player.CharName);
                labelValue.SetText(parsePlayer.Player.FighteValue.ToString());

                // All four labels are hidden first, so that at most the ones chosen below show on
                // a reused row.
                low.Visible = false;
                centre.Visible = false;
                tall.Visible = false;
                lowPro.Visible = false;
                // Ratio of the player's total fight power to the opponent's. Example: 12000 /
                // 10000 = 1.2, and 9000 / 10000 = 0.9.
                float probability = myHeroFightPowerTotal / robInfo.FightValue;
                // Robots get a label from fragment quality alone. Purple or green shows lowPro,
                // orange shows low, and any other quality shows none.
                if (robInfo.IsRobot)
                {
                    if (itemQuqlity == (int)QualityColor.Purple || itemQuqlity == (int)QualityColor.Green)
                    {
                        lowPro.Visible = true;
                    }

                    if (itemQuqlity == (int)QualityColor.Orange)
                    {
                        low.Visible = true;
                    }
                }
                else
                {
                    // A ratio above 1.05 shows centre, and a ratio below it shows tall. For a
                    // ratio of exactly 1.05 neither label appears.
                    if (probability > 1.05)
                    {
                        centre.Visible = true;
                    }
                    else if (probability < 1.05)
                    {
                        tall.Visible = true;
                    }
                }

                index++;
            }
        }

        /// <summary>
        /// Returns false before the hour set in ProtectedTime[1] and true otherwise. Example: with
        /// ProtectedTime[1] = 9, server hour 8 gives false and hour 9 gives true. The result is
        /// true when the list is missing or has fewer than two entries.
        /// </summary>
        private bool CheckOpenTime()
        {
            if (LJUIUtils.Instance.GetGameMasterTab().ProtectedTime != null && LJUIUtils.Instance.GetGameMasterTab().ProtectedTime.Count > 1)
            {
                if (LJTime.ServerTime.Hour < LJUIUtils.Instance.GetGameMasterTab().ProtectedTime[1])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs each frame. It only toggles visibility when the state has to change, and refreshes
        /// the protection countdown text.
        /// </summary>
        public override void OnUpdate()
        {
            if (CheckOpenTime())
            {
                if (labelCountDownTime != null && labelCountDownTime.Visible)
                {
                    labelCountDownTime.Visible = false;
                }

                if (scrollist != null && !scrollist.Visible)
                {
                    scrollist.Visible = true;
                }

                // The countdown label must already be visible to enter this branch, so OnUpdate
                // keeps a countdown that FillData showed but never turns one on.
                if (playerMe.DefendEndTime >= LJTime.ServerTime && (labelDefenseCountdown != null && labelDefenseCountdown.Visible))
                {
                    if (labelDefense != null && !labelDefense.Visible)
                    {
                        labelDefense.Visible = true;
                    }

                    if (labelDefenseCountdown != null && !labelDefenseCountdown.Visible)
                    {
                        labelDefenseCountdown.Visible = true;
                    }

                    if (labelDefenseCountdown != null)
                    {
                        TimeSpan timeSpan = playerMe.DefendEndTime - LJTime.ServerTime;
                        labelDefenseCountdown.SetText(LJUIUtils.Instance.GetCountDownTimeWithoutSeconds(timeSpan));
                    }
                }
                else
                {
                    // In this branch the protection labels are hidden once DefendEndTime has
                    // passed or when the countdown was not visible.
                    if (labelDefense != null && labelDefense.Visible)
                    {
                        labelDefense.Visible = false;
                    }

                    if (labelDefenseCountdown != null && labelDefenseCountdown.Visible)
                    {
                        labelDefenseCountdown.Visible = false;
                    }
                }
            }
            else
            {
                // Outside the allowed hours the rest notice is shown, and the list and protection
                // labels are hidden.
                if (labelCountDownTime != null && !labelCountDownTime.Visible)
                {
                    labelCountDownTime.Visible = true;
                }

                if (labelDefense != null && labelDefense.Visible)
                {
                    labelDefense.Visible = false;
                }

                if (scrollist != null && scrollist.Visible)
                {
                    scrollist.Visible = false;
                }

                if (labelDefenseCountdown != null && labelDefenseCountdown.Visible)
                {
                    labelDefenseCountdown.Visible = false;
                }
            }

            //是否在CD时间内
            if (LJUIDataExclusiveEquip.Instance.RefreshPlunderPlayerTime >= LJTime.ServerTime)
            {
                // CanRefresh follows the shared cooldown. It is false until
                // RefreshPlunderPlayerTime passes, and that time is set in OnExclusiveRefresh.
                if (CanRefresh)
                {
                    CanRefresh = false;
                }
            }
            else
            {
                if (!CanRefresh)
                {
                    CanRefresh = true;
                }
            }
        }

        /// <summary>
        /// Stores each reply by its type. Replies can come in any order, and FillData waits for the
        /// last of the four.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtHeroCfg)
            {
                heroCfg = data as LJDtHeroCfg;
            }

            if (data is LJDtPlayerMe)
            {
                playerMe = data as LJDtPlayerMe;
            }

            if (data is LJDtPlunder)
            {
                plunder = data as LJDtPlunder;
            }

            if (data is LJDtPItemCfg)
            {
                itemCfg = data as LJDtPItemCfg;
            }

            // playerMe and the other fields can remain null until their replies arrive. Handlers
            // that read playerMe, such as OnUpdate and OnPlunderFightClick, need them in place.
            if (heroCfg != null && playerMe != null && plunder != null && itemCfg != null)
            {
                FillData();
            }
        }

        /// <summary>
        /// Adds nothing beyond the base result.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }

            return true;
        }

        private void OnPlunderFightClick(object obj)
        {
            LJUIButton buttonItem = (LJUIButton)obj;
            // Records which opponent was picked in shared data, for the fight panel opened later
            // by GoPlunderFight.
            LJUIDataExclusiveEquip.Instance.Index = int.Parse(buttonItem.userData);
            //在掠夺保护状态点击需要弹框
            if (playerMe.DefendEndTime >= LJTime.ServerTime)
            {
                // Protection applies only to real players. Picking a non-robot while protected
                // asks for confirmation first, and picking a robot goes straight on.
                LJUIDataExclusiveEquip.PlunderRobable plunderRobable = null;
                if (LJUIDataExclusiveEquip.Instance.RobableInfos.ContainsKey(LJUIDataExclusiveEquip.Instance.clickMaterialFragmentId))
                {
                    plunderRobable = LJUIDataExclusiveEquip.Instance.RobableInfos[LJUIDataExclusiveEquip.Instance.clickMaterialFragmentId];
                    for (int i = 0; i < plunderRobable.RobableInfos.Count; i++)
                    {
                        LJRobableInfo robInfo = plunderRobable.RobableInfos[i];
                        if (robInfo == null)
                        {
                            continue;
                        }
                        // The matching is done by Index against the cached list, so it relies on
                        // the list that FillData showed still being cached.
                        if (robInfo.Index == LJUIDataExclusiveEquip.Instance.Index && !robInfo.IsRobot)
                        {
                            LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("ForceCancelProtect"),
                            LJUIUtils.Instance.GetString("Yes"), LJUIUtils.Instance.GetString("No"),
                            DialogStyle.OK_CLOSE, OnCallBackDialogForceCancelProtect);

                            return;
                        }
                    }
                }
            }

            // Reached when the player is not protected, when the pick is a robot, or when no
            // matching cached entry exists.
            GoPlunderFight();
        }

        /// <summary>
        /// Checks stamina against the configured raid cost. When stamina is short it offers to use
        /// a raid item if any are held, and otherwise the shop; when stamina is enough it opens the
        /// fight panel.
        /// </summary>
        private void GoPlunderFight()
        {
            int plunderItemNumber = LJUIUtils.Instance.GetGameMasterTab().RobConsumeStaminaPoint;
            LJDtBagItem bagItem = playerMe.GetBagItem(LJUIUtils.Instance.GetGameMasterTab().RobConsumeItemId);

            if (bagItem != null)
            {
                // Example: cost 5, stamina 3, items 2 gives the use-item dialog; stamina 3 with
                // items 0 gives the shop dialog; stamina 5 or more skips both.
                if (bagItem.Number > 0 && playerMe.StaminaPoint < plunderItemNumber)
                {
                    LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("UsePlunderFlag"),
                    LJUIUtils.Instance.GetString("Yes"), LJUIUtils.Instance.GetString("No"),
                    DialogStyle.OK_CLOSE, OnCallBackDialogGoPlunderFight);
                    return;
                }
                if (bagItem.Number <= 0 && playerMe.StaminaPoint < plunderItemNumber)
                {
                    LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("GoShoppingBuyFlag"),
                    LJUIUtils.Instance.GetString("Yes"), LJUIUtils.Instance.GetString("No"),
                    DialogStyle.OK_CLOSE, OnCallBackDialogGotoShop);
                    return;
                }
            }
            else if (playerMe.StaminaPoint < plunderItemNumber)
            {
                // Having no bag entry at all is treated like having zero items.
                LJUIUtils.Instance.ShowUIDialog(LJUIUtils.Instance.GetString("GoShoppingBuyFlag"),
                LJUIUtils.Instance.GetString("Yes"), LJUIUtils.Instance.GetString("No"),
                DialogStyle.OK_CLOSE, OnCallBackDialogGotoShop);
                return;
            }

            // Passes the selected fragment to the fight panel through shared data before showing
            // it.
            LJUIDataExclusiveEquip.Instance.MaterialChipId = LJUIDataExclusiveEquip.Instance.clickMaterialFragmentId;
            LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.PlunderFight);
        }

        /// <summary>
        /// On confirming the drop of protection, the flow continues to the stamina checks. Any
        /// other dialog result stops it.
        /// </summary>
        private void OnCallBackDialogForceCancelProtect(object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                GoPlunderFight();
            }
        }

        private void OnCallBackDialogGoPlunderFight(object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                // Asks to use one stamina item. The new stamina reaches OnDataChange, and the
                // player must click the opponent again to fight.
                LJDtPlunder.OPExclusiveUseStaminaItem plunderUseItems = new LJDtPlunder.OPExclusiveUseStaminaItem();
                plunderUseItems.UseNum = 1;
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtPlunder, new LJDtOperationParam[] { plunderUseItems }));
            }
        }

        /// <summary>
        /// Opens the shop only on Ok.
        /// </summary>
        private void OnCallBackDialogGotoShop(object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.Shop);
            }
        }

        /// <summary>
        /// Applies stamina and bag changes to the labels without a full refill. A label is updated
        /// only while it is visible.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            // The local playerMe is the changed data object, and it shadows the field.
            LJDtPlayerMe playerMe = data as LJDtPlayerMe;
            if (playerMe != null)
            {
                foreach (LJDtOperationParam param in changeParams)
                {
                    if (param is LJDtPlayer.OpMoney)
                    {
                        LJDtPlayer.OpMoney op = param as LJDtPlayer.OpMoney;
                        if (op.ChangeMoney != null && labelEnergyPrice != null && labelEnergyPrice.Visible)
                        {
                            foreach (var pair in op.ChangeMoney)
                            {
                                // Money keys arrive as strings and are parsed to compare against
                                // the stamina type.
                                if (int.Parse(pair.Key) == (int)LJMoneyTypeEnum.StaminaPoint)
                                {
                                    labelEnergyPrice.SetText(pair.Value + "/" + playerMe.StaminaPointMax);
                                    // This stamina update, like the one in the stamina-change
                                    // branch below, is made on the changed object even when the
                                    // label is hidden.
                                    playerMe.StaminaPoint = pair.Value;
                                }
                            }
                        }
                    }

                    // Any bag change rereads the raid item count. A missing bag entry is shown as
                    // 0.
                    if (param is LJDtPlayerMe.OPBagChangeNotice)
                    {
                        LJDtBagItem bagItem = playerMe.GetBagItem(LJUIUtils.Instance.GetGameMasterTab().RobConsumeItemId);
                        if (bagItem != null && labelMoneyQuantity != null && labelMoneyQuantity.Visible)
                        {
                            labelMoneyQuantity.SetText(bagItem.Number.ToString());
                        }
                        if (bagItem == null && labelMoneyQuantity != null && labelMoneyQuantity.Visible)
                        {
                            labelMoneyQuantity.SetText("0");
                        }
                    }

                    if (param is LJDtPlayer.OPChangeStaminaPointRes)
                    {
                        LJDtPlayer.OPChangeStaminaPointRes op = param as LJDtPlayer.OPChangeStaminaPointRes;

                        if (labelEnergyPrice != null && labelEnergyPrice.Visible)
                        {
                            labelEnergyPrice.SetText(op.StaminaPoint + "/" + playerMe.StaminaPointMax);
                        }
                        playerMe.StaminaPoint = op.StaminaPoint;
                    }
                }
            }
        }

        public override void Destroy()
        {
            // While the scale animation is still running, the panel marks itself for a later
            // destroy and returns without releasing anything.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
            closeBtn = null;
            freshBtn = null;
            heroCfg = null;
            playerMe = null;
            itemCfg = null;
            plunder = null;
            labelDefense = null;
            labelEnergyPrice = null;
            labelMoneyQuantity = null;
            labelDefenseCountdown = null;
            labelCountDownTime = null;
            labelRefurbishTime = null;
            toggleHandMovement = null;

            // Removes the rows before the list reference is dropped.
            if (scrollist != null)
            {
                scrollist.ClearItem();
            }

            scrollist = null;

            if (RobableInfos != null)
            {
                RobableInfos.Clear();
            }

            RobableInfos = null;

            // The base class is called last, after this panel's references are cleared.
            base.Destroy();
        }
    }
}
