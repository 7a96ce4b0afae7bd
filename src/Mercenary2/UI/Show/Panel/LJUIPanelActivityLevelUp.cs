/*
 * Shows a level-up recharge offer and lets the player buy it. IntialValues binds the widgets,
 * registers a change handler on the player data and queries three data sets: the player, the item
 * config and the equipment config. OnDataQuery stores each result and calls FillData once all
 * three are present; FillData reads the offer's JSON content and fills the title, discount, prices
 * and up to four reward slots. Buying sends a generate-order message, shows the purchase panel and
 * blocks UI input. The block is lifted by OnDataChange when reward goods arrive, or by
 * OnPurchaseTimer after more than 20 seconds; both paths share _ChargePurchasePanelOn and
 * _PurchaseTimerID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using LogicBattleTool.Math;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelActivityLevelUp : LJUIPanel
    {
        private LJUILabel labelTitle;
        private LJUILabel labelRebate;
        private LJUILabel labelVIPExp;
        private LJUILabel labelFormerPrice;
        private LJUILabel labelNowPrice;

        private LJUIButton backBtn;
        private LJUIButton buyBtn;
        private LJDtPlayerMe playerMe;
        /// <summary>
        /// Product id for the order, copied from the offer by FillData; it stays empty if a
        /// purchase starts before FillData has run.
        /// </summary>
        private string GoodsID = string.Empty;
        /// <summary>
        /// Order price from the offer, copied by FillData; it stays 0 if a purchase starts before
        /// FillData has run.
        /// </summary>
        private int USD = 0;
        private LJDtPItemCfg itemCfg;
        private LJDtEquipCfg equipCfg;

        /// <summary>
        /// True from the moment an order is sent until the purchase state ends, either through the
        /// reward path in OnDataChange or through the timeout in OnPurchaseTimer.
        /// </summary>
        private bool _ChargePurchasePanelOn = false;
        /// <summary>
        /// The Time.time value, in seconds, recorded when the order was sent; OnPurchaseTimer
        /// measures the timeout from it.
        /// </summary>
        private float _PurchaseTime;
        private int _PurchaseTimerID;
        /// <summary>
        /// Stays 0 until FillData first writes the price labels, so it doubles as the "prices
        /// already shown" flag.
        /// </summary>
        private float activiryPrice = 0;
        private string isoCurrencySymbol = string.Empty;
        /// <summary>
        /// Four fixed slots, filled in IntialValues; FillData indexes them directly, so at most
        /// four rewards can be shown.
        /// </summary>
        private RewardInfo[] rewardInfo;

        public LJUIPanelActivityLevelUp(int id):base(id)
        {

        }

        /// <summary>
        /// Binds the widgets and data hooks; the widget names must match the prefab, and the four
        /// reward slots use the suffixes 1 to 4.
        /// </summary>
        public override void IntialValues()
        {
            labelTitle = FindWidget<LJUILabel>("LJUILabeLgift");
            labelRebate = FindWidget<LJUILabel>("LJUILabelNm");
            labelVIPExp = FindWidget<LJUILabel>("LJUILabelVIPExp");
            labelFormerPrice = FindWidget<LJUILabel>("LJUILabelCostPrice2");
            labelNowPrice = FindWidget<LJUILabel>("LJUILabelNowPrice2");

            backBtn = FindWidget<LJUIButton>("LJUIButtonBack");
            backBtn.AddMsgHandler(OnClickBack);

            buyBtn = FindWidget<LJUIButton>("LJUIButtonBuy");
            buyBtn.AddMsgHandler(OnClickBuy);

            rewardInfo = new RewardInfo[4];
            //快速购买的奖励需要创建4个
            for (int i = 0; i < 4; i++)
            {
                rewardInfo[i] = new RewardInfo();
                rewardInfo[i].iconItem = FindWidget<LJUIImage>("LJUIIconAwardEquip" + (i+1).ToString());
                rewardInfo[i].iconMoney = FindWidget<LJUIImage>("LJUIImageMoneyMap" + (i+1).ToString());
                rewardInfo[i].quality = FindWidget<LJUIImage>("LJUIImageEquipSide" + (i + 1).ToString());
                rewardInfo[i].name = FindWidget<LJUILabel>("LJUILabelAward" + (i + 1).ToString());
                rewardInfo[i].ChipIcon = FindWidget<LJUILabel>("LJUIImageChipIcon" + (i + 1).ToString());
            }



            // Registers OnDataChange for player data, which is where the purchase result arrives
            // as an operating-activity reward.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));

            // The three queries can be answered in any order; OnDataQuery only fills the panel
            // after it holds all three results.
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new LJDtPlayer.QPBase()));

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
            new LJMsgDtQuery(LJDataGlobal.IdDtCfgItem, OnDataQuery, new LJData.QPAll()));

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
            new LJMsgDtQuery(LJDataGlobal.IdDtCfgEquipment, OnDataQuery, new LJData.QPAll()));
        }

        /// <summary>
        /// Closing the panel goes through a Yes/No dialog rather than hiding it at once.
        /// </summary>
        private void OnClickBack(object obj)
        {
            LJUIUtils.Instance.ShowUIDialog(
                LJUIUtils.Instance.GetString("CancelActivityBuy"),
                LJUIUtils.Instance.GetString("Yes"), LJUIUtils.Instance.GetString("No"),
                DialogStyle.OK_CLOSE, OnCallBackDialogCancelActivityBuy);

        }

        private void OnClickBuy(object obj)
        {
            OnChargePageBuy();
        }

        /// <summary>
        /// Reads the pressed button from the shared LJUIDataDialog instance, not from obj; only Ok
        /// hides this panel.
        /// </summary>
        private void OnCallBackDialogCancelActivityBuy(object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)LJUIDefine.PanelId.ActivityLevelUp));
            }
        }

        private void OnCallBackDialogActivityBuy(object obj)
        {
            if (LJUIDataDialog.Instance.operate == OperateType.Ok)
            {
                OnChargePageBuy();
            }
        }

        /// <summary>
        /// Starts a purchase: sends the order for one unit of GoodsID at USD, then shows the
        /// purchase panel and blocks input until the result or the timeout arrives.
        /// </summary>
        private void OnChargePageBuy()
        {
            GenerateOrderArg arg = new GenerateOrderArg();
            arg.productCount = 1;
            arg.productId = GoodsID;
            arg.totalDollar = USD; //单位：分
            // A fresh GUID is generated for each call, so each click produces a separate order id.
            arg.uuid = Guid.NewGuid().ToString();
            arg.deviceId = SystemInfo.deviceUniqueIdentifier;
            arg.showChargePanel = false;

            LJMsgGenerateOrder GenerateOrderArg =
            new LJMsgGenerateOrder(arg);
            LJGame.Instance.SendMessage(this, MsgTarget.Regcharge, GenerateOrderArg);
            LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.Purchase, true, false);
            //屏蔽界面
            LJGame.Instance.SendMessage(this, MsgTarget.UI, 
                new LJMsgUIDisable(disable:true, showBlockArea:false));
            _ChargePurchasePanelOn = true;
            _PurchaseTime = Time.time;

            // Starts the polling timer whose id is kept so both end paths can cancel it.
            _PurchaseTimerID = SetTimer(1, OnPurchaseTimer, false);
        }

        /// <summary>
        /// Ends a purchase that is still pending more than 20 seconds after it started. For
        /// example, an order sent at Time.time 100 is abandoned at the first tick after 120: the
        /// purchase panel and this panel are hidden and input is unblocked.
        /// </summary>
        private void OnPurchaseTimer(object o) 
        {
            // Once OnDataChange clears _ChargePurchasePanelOn, this check fails and the timeout
            // path never runs.
            if (_ChargePurchasePanelOn && Time.time - _PurchaseTime > 20)
            {
                _ChargePurchasePanelOn = false;
                LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.Purchase);
                LJGame.Instance.SendMessage(this, MsgTarget.UI,
                    new LJMsgUIHide((int)LJUIDefine.PanelId.ActivityLevelUp));
                LJGame.Instance.SendMessage(this, MsgTarget.UI,
                    new LJMsgUIDisable(disable: false, showBlockArea: false));
                CancelTimer(_PurchaseTimerID);
            }
        }



        /// <summary>
        /// Fills the panel from playerMe.LevelOperatingActivity. Its Content is JSON that is
        /// deserialized into LJOperatingActivityUplevelRecharge.
        /// </summary>
        private void FillData()
        {
            if (playerMe.LevelOperatingActivity != null)
            {
                LJOperatingActivity activity = playerMe.LevelOperatingActivity;
                //获取content里的数据
                JsonFx.Json.JsonReader reader =
                    new JsonFx.Json.JsonReader(playerMe.LevelOperatingActivity.Content);
                LJOperatingActivityUplevelRecharge uplevelData =
                    reader.Deserialize(typeof(LJOperatingActivityUplevelRecharge))
                     as LJOperatingActivityUplevelRecharge;

                labelTitle.SetText(activity.Title);
                // Shows the discount with a minus sign and a percent sign; for example, a Discount
                // of 60 is shown as "-60%".
                labelRebate.SetText("-" + uplevelData.Discount.ToString() + "%");
                labelVIPExp.SetText(uplevelData.VipExp.ToString());

                GoodsID = uplevelData.GoodId;
                USD = uplevelData.USD;


                //界面都没有打开过一次，就初始化本地变量
                if (activiryPrice == 0) 
                {
                    // 折扣价/成本价
                    labelFormerPrice.SetText(string.Format("{0} {1}", LJUIUtils.Instance.GetString("RMB"), 
                        LJMath.Round(USD / 100f / (float.Parse(uplevelData.Discount.ToString()) / 100f), 2)));
                    //折扣价
                    labelNowPrice.SetText(string.Format("{0} {1}", LJUIUtils.Instance.GetString("RMB"),
                            LJMath.Round(USD / 100f, 2)));

                    activiryPrice = LJMath.Round(USD / 100f, 2);
                    isoCurrencySymbol = LJUIUtils.Instance.GetString("RMB");
                }
                

                //reward的字符串如下：
                //1|10|10，30|1|1，30|2|50，30|4|50
                for (int i = 0; i < 4; i++)
                {
                    // Every slot is hidden first, so slots that are not used by the current reward
                    // list stay empty.
                    if (rewardInfo[i].iconItem != null)
                        rewardInfo[i].iconItem.Visible = false;
                    if (rewardInfo[i].iconMoney != null)
                        rewardInfo[i].iconMoney.Visible = false;
                    if (rewardInfo[i].quality != null)
                        rewardInfo[i].quality.Visible = false;
                    if (rewardInfo[i].name != null)
                        rewardInfo[i].name.Visible = false;
                    if (rewardInfo[i].ChipIcon != null)
                        rewardInfo[i].ChipIcon.Visible = false;
                }


                // The rewards string is split into type, id and count triples; see ParseReward.
                List<ActivityRewardItem> rewards = ParseReward(uplevelData.Rewards);
                if (rewards.Count == 0)
                {
                    // An empty reward list returns before LevelOperatingActivity is cleared, so a
                    // later FillData call will parse the same activity again.
                    return;
                }
                
                //最多只有4个
                for (int i = 0; i < rewards.Count && i < 4; i++)
                {
                    rewardInfo[i].quality.Visible = true;
                    rewardInfo[i].name.Visible = true;
                    // Defaults for a reward whose table lookup fails or whose type is not handled
                    // below: no icon, quality 1, an empty name and item type None.
                    int iconId = 0;
                    int qualityId = 1;
                    string name = string.Empty;
                    LJDtPItemTab item;
                    LJDtEquipTab equip;
                    LJItemTypeEnum itemType = LJItemTypeEnum.None;
                    if (rewards[i].TypeEnum == LJDropDownEnum.Equipment)
                    {
                        //装备
                        equip = LJUIUtils.Instance.GetEquipTab(rewards[i].Id);
                        if (equip != null)
                        {
                            iconId = equip.IconResId;
                            qualityId = equip.Quality;
                            name = equip.Name;
                            itemType = LJItemTypeEnum.Equip;
                            rewardInfo[i].iconItem.Visible = true;
                            SetIcon(rewardInfo[i].iconItem, rewards[i].TypeEnum, rewards[i].Id);
                        }
                    }
                    else if (rewards[i].TypeEnum == LJDropDownEnum.Item)
                    {
                        //物品
                        item = LJUIUtils.Instance.GetItemTab(rewards[i].Id);
                        if (item != null)
                        {
                            iconId = item.IconResId;
                            qualityId = item.Quality;
                            name = item.Name;
                            // Only this branch can give Frag or HeroFrag, because the item's own
                            // Type is cast. The chip marker below can therefore only appear on
                            // item rewards.
                            itemType = (LJItemTypeEnum)item.Type;
                            rewardInfo[i].iconItem.Visible = true;
                            SetIcon(rewardInfo[i].iconItem, rewards[i].TypeEnum, rewards[i].Id);
                        }
                    }
                    else if (rewards[i].TypeEnum == LJDropDownEnum.Diamond ||
                         rewards[i].TypeEnum == LJDropDownEnum.DragonCoin ||
                         rewards[i].TypeEnum == LJDropDownEnum.Gold ||
                         rewards[i].TypeEnum == LJDropDownEnum.RacePoint ||
                         rewards[i].TypeEnum == LJDropDownEnum.XDL ||
                         rewards[i].TypeEnum == LJDropDownEnum.CharExp ||
                         rewards[i].TypeEnum == LJDropDownEnum.Diamond2 || 
                         rewards[i].TypeEnum == LJDropDownEnum.VipExp)
                    {
                        // Currency-type rewards use the money icon widget and take their name from
                        // the type; the reward's Id is not used for their name.
                        iconId = LJUIUtils.Instance.GetMoneyIconIDByType(rewards[i].TypeEnum);
                        name = LJUIUtils.Instance.GetMoneyNameByType(rewards[i].TypeEnum);
                        rewardInfo[i].iconMoney.Visible = true;
                        SetIcon(rewardInfo[i].iconMoney, rewards[i].TypeEnum, rewards[i].Id);
                    }
                    string qualitySp = LJUIUtils.Instance.GetItemBIconByQuality(itemType, (byte)qualityId);
                    //背景的显示
                    rewardInfo[i].quality.SetSpriteByName(qualitySp);
                    // The name is passed through GetString as a key and followed by the count; for
                    // example, a count of 50 shows as "<name> x50".
                    string szText = string.Format("{0} x{1}", LJUIUtils.Instance.GetString(name), rewards[i].Num);
                    //数量显示
                    rewardInfo[i].name.SetText(szText);
                    //碎片题
                    rewardInfo[i].ChipIcon.Visible =
                        itemType == LJItemTypeEnum.Frag || itemType == LJItemTypeEnum.HeroFrag;
                }
                // Clearing the activity makes any later FillData call skip the whole body, so the
                // panel is filled only once for each activity.
                playerMe.LevelOperatingActivity = null;
            }
        }

        //是否图片的显示
        private bool IsSpriteImage(LJDropDownEnum type)
        {
            switch (type)
            {
                case LJDropDownEnum.Gold:
                case LJDropDownEnum.Diamond:
                case LJDropDownEnum.XDL:
                case LJDropDownEnum.DragonCoin:
                case LJDropDownEnum.RacePoint:
                case LJDropDownEnum.Diamond2:
                case LJDropDownEnum.CharExp:
                case LJDropDownEnum.MysticCastleCoin:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Currency types in this list take a sprite by name; every other type looks up an icon id
        /// from the reward's Id. VipExp is not in this list, so it takes the default branch even
        /// though FillData treats it as a currency.
        /// </summary>
        private void SetIcon(LJUIImage image, LJDropDownEnum type, int id)
        {
            switch (type)
            {
                case LJDropDownEnum.Gold:
                case LJDropDownEnum.Diamond:
                case LJDropDownEnum.XDL:
                case LJDropDownEnum.DragonCoin:
                case LJDropDownEnum.RacePoint:
                case LJDropDownEnum.Diamond2:
                case LJDropDownEnum.CharExp:
                case LJDropDownEnum.MysticCastleCoin:
                    image.SetSpriteByName(LJUIUtils.Instance.GetMoneyIconByType(type));
                    break;
                default:
                    int iconId = LJUIUtils.Instance.GetIconIDByItemID(id);
                    // -1 means no icon was found, and the image is then left unchanged.
                    if (iconId != -1)
                    {
                        image.SetIcon(iconId);
                    }
                    break;
            }
        }
        /// <summary>
        /// Parses entries separated by ',' whose fields are separated by '|'. For example,
        /// "1|10|10,30|2|50" yields two rewards: type 1, id 10, count 10; and type 30, id 2, count
        /// 50.
        /// </summary>
        private List<ActivityRewardItem> ParseReward(string reward)
        {
            List<ActivityRewardItem> rewards = new List<ActivityRewardItem>();
            string[] strs = reward.Split(new char[] { ',' });
            foreach (string str in strs)
            {
                string[] itemStr = str.Split(new char[] { '|' });
                // Entries with fewer than three fields are skipped; any fields after the third are
                // ignored.
                if (itemStr.Length > 2)
                {
                    // A field that is not an int makes int.Parse throw; the catch drops that entry
                    // and keeps parsing the rest.
                    try
                    {
                        ActivityRewardItem rewardItem = new ActivityRewardItem();
                        rewardItem.TypeEnum = (LJDropDownEnum)int.Parse(itemStr[0]);
                        rewardItem.Id = int.Parse(itemStr[1]);
                        rewardItem.Num = int.Parse(itemStr[2]);
                        rewards.Add(rewardItem);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return rewards;
        }

        private class ActivityRewardItem
        {
            public ActivityRewardItem()
            {

            }
            public LJDropDownEnum TypeEnum { get; set; }
            public int Id { get; set; }
            public int Num { get; set; }
        }

        private class RewardInfo
        {
            public LJUIImage iconItem;
            public LJUIImage iconMoney;
            public LJUIImage quality;
            public LJUILabel name;
            public LJUILabel ChipIcon;//碎片角标，显示碎片标识

            /// <summary>
            /// Only the three image widgets are destroyed; the two labels are only dereferenced.
            /// </summary>
            public void Destroy()
            {
                name = null;
                ChipIcon = null;

                if (iconItem != null)
                    iconItem.Destroy();
                iconItem = null;

                if (iconMoney != null)
                    iconMoney.Destroy();
                iconMoney = null;

                if (quality != null)
                    quality.Destroy();
                quality = null;
            }
        }
        /// <summary>
        /// Each of the three query replies lands here. A result overwrites the stored reference of
        /// its own type, and FillData runs on every reply that arrives once all three are held.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPlayerMe)
            {
                playerMe = data as LJDtPlayerMe;
            }

            if (data is LJDtPItemCfg)
            {
                itemCfg = data as LJDtPItemCfg;
            }
            if (data is LJDtEquipCfg)
            {
                equipCfg = data as LJDtEquipCfg;
            }

            if (playerMe != null && itemCfg != null && equipCfg != null)
            {
                FillData();
            }
        }

        /// <summary>
        /// Reacts to operating-activity reward changes on the player, which signal that the
        /// purchase has gone through.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            LJDtPlayerMe player = data as LJDtPlayerMe;
            if (player != null)
            {
                foreach (LJDtOperationParam param in changeParams)
                {
                    if (param is LJDtPlayerMe.OPOperatingActivityReward)
                    {
                        LJDtPlayerMe.OPOperatingActivityReward rewardUIParam =
                            param as LJDtPlayerMe.OPOperatingActivityReward;
                        if (rewardUIParam.LevelOperatingActivityReward != null &&
                            rewardUIParam.LevelOperatingActivityReward.Count > 0)
                        {


                            // Non-hero rewards are collected for the reward panel. Any Hero reward
                            // sets obtainHero to false, and then this handler shows nothing and
                            // leaves the purchase state untouched.
                            List<LJGoodsInfo> goodList = new List<LJGoodsInfo>();
                            bool obtainHero = true;
                            foreach (LJGoodsInfo reward in rewardUIParam.LevelOperatingActivityReward)
                            {

                                if (reward.TypeEnum != LJDropDownEnum.Hero)
                                    goodList.Add(reward);
                                else
                                    obtainHero = false;
                            }

                            if(goodList.Count > 0 && obtainHero)
                            {
                                // Shows the collected goods in a modal GetReward panel that does
                                // not close by itself.
                                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                                arg.IsModel = true;
                                arg.IsCloseAuto = false;
                                arg.IsShowBlurBg = false;
                                arg.obj = goodList;
                                LJGame.Instance.SendMessage(this, MsgTarget.UI,
                                    new LJMsgUIShow((int)LJUIDefine.PanelId.GetReward, arg));

                                // Clears the player's reward list so the same rewards are not
                                // handled again.
                                player.LevelOperatingActivityReward = null;
                                // Ends the purchase in the same way as the timeout does. Clearing
                                // the flag and cancelling the timer stop OnPurchaseTimer from
                                // hiding the panels a second time.
                                _ChargePurchasePanelOn = false;
                                LJGame.Instance.SendMessage(this, MsgTarget.UI,
                                    new LJMsgUIDisable(disable: false, showBlockArea: false));
                                LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.Purchase);
                                LJGame.Instance.SendMessage(this, MsgTarget.UI,
                                    new LJMsgUIHide((int)LJUIDefine.PanelId.ActivityLevelUp));
                                CancelTimer(_PurchaseTimerID);
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// While the open scale animation is unfinished, Destroy only sets delayDestroy and
        /// returns, skipping all the teardown below.
        /// </summary>
        public override void Destroy()
        {
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));

            playerMe = null;

            base.Destroy();
        }
    }
}
