/*
 * Shows a tooltip for one of four tip kinds, chosen by LJUIDataMap.Instance.showTips: a sign-in
 * reward, an item, equipment or hero drop, the same drop placed beside an icon, or a monster's
 * info. IntialValues finds the widgets, queries the item, equipment, model, monster and hero
 * config tables, whose results land in OnDataQuery, and saves the panel's starting position in the
 * shared sign data. Show calls UpdateSignGain, which restores that position and fills the widgets
 * from signList or from dataSign.itemKey. For the placed kinds it defers SetLocation by one frame
 * so the panel moves beside the icon.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Behaviour;


namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelSignTips : LJUIPanel
    {
        #region Field

        /// <summary>
        /// Background whose widget bounds height SetTipsOffset adds to the vertical offset.
        /// </summary>
        private Transform trsBg;

        /// <summary>
        /// Child named LJUILabel; UIUtils.LayoutChild re-lays it out at the end of UpdateSignGain.
        /// </summary>
        private Transform trsTabel;

        private LJUILabel labelInfo;

        private LJUILabel labelSign;

        private LJUILabel labelName;

        private LJUILabel labelPrice;

        private LJUILabel labelLevel;

        private LJUIImage itemSide;

        private LJUIImage imageCoin;

        private LJUIImage imageBoss;

        private LJUIImage imageFrag;

        private LJUIImage imageLine;

        // 物品配表
        private LJDtPItemCfg itemCfg;

        // 装备配表
        private LJDtEquipCfg equipCfg;

        // 怪物配表
        private LJDtMonsterCfg monsterCfg;

        // 模型配表
        private LJDtModelCfg modelCfg;

        // 英雄配表
        private LJDtHeroCfg heroCfg;

        // 面板奖励物件图标
        private LJUIImage imageItemIcon;

        /// <summary>
        /// Shared sign data. It supplies the sign list, the item key, the icon size and screen
        /// point, and the positions used to place the panel.
        /// </summary>
        private LJUIDataSign dataSign;

        private SignItem signItem;

        #endregion

        #region LJUIPanel

        public LJUIPanelSignTips(int id) : base(id) { }

        public override void IntialValues()
        {
            labelSign = FindWidget<LJUILabel>("LJUILabelSign");
            labelInfo = FindWidget<LJUILabel>("LJUILabelInfo");
            labelName = FindWidget<LJUILabel>("LJUILabelName");
            labelPrice = FindWidget<LJUILabel>("LJUILabelPrice");
            labelLevel = FindWidget<LJUILabel>("LJUILabelLevel");
            itemSide = FindWidget<LJUIImage>("LJUIImageItemSide");
            imageItemIcon = FindWidget<LJUIImage>("LJUIImageItemIcon");
            imageCoin = FindWidget<LJUIImage>("LJUIImageCoin");
            imageBoss = FindWidget<LJUIImage>("LJUIImageBoss");
            imageFrag = FindWidget<LJUIImage>("LJUIImageChipIcon1");
            imageLine = FindWidget<LJUIImage>("LJUIImageLine");
            trsTabel = FindChild("LJUILabel", cachedTransform);
            trsBg = FindChild("LJUITips", cachedTransform);

            // The five config tables arrive asynchronously through OnDataQuery; UpdateSignGain
            // retries until all of them are loaded.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new Message.LJMsgDtQuery(LJDataGlobal.IdDtCfgItem, OnDataQuery,
                new[] { new LJData.QPAll() }));

            LJGame.Instance.SendMessage(this, MsgTarget.Data, new Message.LJMsgDtQuery(LJDataGlobal.IdDtCfgEquipment, OnDataQuery,
                new[] { new LJData.QPAll() }));

            LJGame.Instance.SendMessage(this, MsgTarget.Data, new Message.LJMsgDtQuery(LJDataGlobal.IdDtCfgModel, OnDataQuery,
                new[] { new LJData.QPAll() }));

            LJGame.Instance.SendMessage(this, MsgTarget.Data, new Message.LJMsgDtQuery(LJDataGlobal.IdDtCfgMonster, OnDataQuery,
                new[] { new LJData.QPAll() }));

            LJGame.Instance.SendMessage(this, MsgTarget.Data, new Message.LJMsgDtQuery(LJDataGlobal.IdDtCfgHero, OnDataQuery,
            new[] { new LJData.QPAll() }));

            dataSign = LJUIDataSign.Instance;
            // Both starting positions are saved so that UpdateSignGain can restore them before
            // each fill, because FightTips and HeroInfo move the panel.
            dataSign.TipsPanelInitPos = cachedTransform.position;
            dataSign.TipsPanelInitLocalPos = cachedTransform.localPosition;

            SetPanelDepth(211);
        }

        /// <summary>
        /// Stores each arriving table in the field for its type. A result of any other type is
        /// ignored, and a second result of the same type replaces the first.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if ((data) is LJDtPItemCfg)
                itemCfg = (data) as LJDtPItemCfg;
            else if (data is LJDtEquipCfg)
                equipCfg = data as LJDtEquipCfg;
            else if (data is LJDtMonsterCfg)
                monsterCfg = data as LJDtMonsterCfg;
            else if (data is LJDtModelCfg)
                modelCfg = data as LJDtModelCfg;
            else if (data is LJDtHeroCfg)
                heroCfg = data as LJDtHeroCfg;
        }

        public override bool Show(Message.LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
                return false;

            // Fills at once when all tables are already loaded; otherwise UpdateSignGain schedules
            // itself again and returns.
            UpdateSignGain();
            return true;
        }

        public override void Destroy()
        {
            // While isScaleDone is false, only delayDestroy is set and nothing is released.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            trsBg = null;

            trsTabel = null;

            labelInfo = null;

            labelSign = null;

            labelName = null;

            labelPrice = null;

            labelLevel = null;

            itemSide = null;

            imageCoin = null;

            imageBoss = null;

            itemCfg = null;
            equipCfg = null;
            monsterCfg = null;
            modelCfg = null;
            heroCfg = null;

            // Only these three images get Destroy; the other widgets and tables are only dropped.
            if (imageFrag != null)
            {
                imageFrag.Destroy();
                imageFrag = null;
            }

            if (imageItemIcon != null)
            {
                imageItemIcon.Destroy();
                imageItemIcon = null;
            }

            if (imageLine != null)
            {
                imageLine.Destroy();
                imageLine = null;
            }

            dataSign = null;

            signItem = null;

            base.Destroy();
        }

        #endregion

        #region private method
        /// <summary>
        /// Fills the tooltip for the id in dataSign.itemKey, which int.Parse must accept. The same
        /// id is looked up in the equipment, item and hero tables. A hero match takes over the
        /// whole display and returns early. An id found in none of them changes nothing except
        /// making labelSign visible.
        /// </summary>
        private void ShowItem()
        {
            int itemId = int.Parse(dataSign.itemKey);

            int iconId = 0;
            int quality = 0;
            int level = 0;
            string price = string.Empty;
            string name = string.Empty;
            string desc = string.Empty;
            string storyDesc = string.Empty;
            // Set only from an equipment entry; when it stays null, labelInfo is hidden further
            // down.
            Dictionary<byte, float> attrs = null;

            labelSign.SetVisible(true);
            LJItemTypeEnum type = LJItemTypeEnum.None;

            LJDtEquipTab tabEquip = equipCfg.GetTab(itemId) as LJDtEquipTab;
            if (tabEquip != null)
            {
                iconId = tabEquip.IconResId;
                quality = tabEquip.Quality;
                type = LJItemTypeEnum.Equip;
                level = tabEquip.EquipLevel;
                price = tabEquip.SellMoneys;
                name = tabEquip.Name;
                desc = string.Empty;
                labelSign.SetVisible(false);
                attrs = tabEquip.AttrTypes;
            }
            // The item table is read after the equipment table, so an id in both ends up with the
            // item's values. The equipment's attrs and its hidden sign label remain.
            LJDtPItemTab tabItem = itemCfg.GetTab(itemId) as LJDtPItemTab;
            if (tabItem != null)
            {
                iconId = tabItem.IconResId;
                quality = tabItem.Quality;
                type = (LJItemTypeEnum)tabItem.Type;
                level = tabItem.Level;
                price = tabItem.SellMoneys;
                name = tabItem.Name;
                desc = tabItem.Desc;
                storyDesc = tabItem.DescStory;
            }

            LJDtHeroTab tabHero = heroCfg.GetTab(itemId) as LJDtHeroTab;
            LJDtModelTab tabModel = null;
            // A hero id shows the model's name, icon and description with a fixed level of 1, and
            // hides the price, coin and sign label.
            if (tabHero != null)
            {
                tabModel = modelCfg.GetTab(tabHero.ModelResId) as LJDtModelTab;
                labelName.SetTextByKeyWord(tabModel.Name, string.Empty, string.Empty);
                imageItemIcon.SetIcon(tabModel.IconId);
                itemSide.SetSpriteByName(LJUIUtils.Instance.GetDropHeroSideIconSpName());
                labelLevel.SetText("Lv." + 1, 0);
                labelInfo.SetTextByKeyWord(tabModel.Desc, string.Empty, string.Empty);
                labelPrice.SetVisible(false);
                imageCoin.SetVisible(false);
                labelSign.SetVisible(false);
                return;
            }

            // An id in neither table leaves the earlier widget contents as they were.
            if (tabEquip == null && tabItem == null) return;

            imageItemIcon.SetIcon(iconId);
            itemSide.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(type, (byte)quality));
            // The fragment marker shows only for the HeroFrag and Frag types.
            imageFrag.Visible = (type == LJItemTypeEnum.HeroFrag ||   type == LJItemTypeEnum.Frag);
            labelLevel.SetTextByKeyWord("NeedLevel", level.ToString(), string.Empty);
            labelName.SetTextByKeyWord(name, string.Empty, string.Empty);

            // A non-empty DescStory is resolved through GetString and appended on a new line after
            // the description.
            if (storyDesc.Length == 0)
            {
                labelSign.SetTextByKeyWord(desc, string.Empty, string.Empty);
            }
            else
            {
                labelSign.SetTextByKeyWord(desc, "\n" + LJUIUtils.Instance.GetString(storyDesc), string.Empty);
            }

            if (attrs == null)
            {
                labelInfo.SetVisible(false);
            }
            else
            {
                string attrStr = string.Empty;
                int i = 0;
                // i counts the entries so that the last one gets no trailing newline. Example: two
                // attributes with values 5 and 3 give "NameA +5\nNameB +3".
                foreach (var attr in attrs)
                {
                    // Attribute keys are 1-based offsets from AttrEnum.StrengthTotal. Example: key 1 maps
                    // to AttrEnum.StrengthTotal, and key 3 to Start + 2.
                    AttrEnum attrType = (AttrEnum)(ushort)(((ushort)attr.Key + (ushort)AttrEnum.StrengthTotal) - 1);

                    if (i == (attrs.Count - 1))
                    {
                        attrStr += String.Format("{0}{1}{2}", LJUIUtils.Instance.GetString(attrType.ToString()), " +", attr.Value);
                    }
                    else
                    {
                        attrStr += String.Format("{0}{1}{2}{3}", LJUIUtils.Instance.GetString(attrType.ToString()), " +", attr.Value, "\n");
                    }
                    i++;
                }

                labelInfo.SetText(attrStr, 0);
            }

            labelPrice.SetVisible(true);
            // The price string is split on '|' and its second field is shown, so it needs at least
            // two fields; example "a|120" shows 120. An empty price hides the coin.
            if (price.Length == 0)
            {
                labelPrice.SetText(string.Empty, 0);
                imageCoin.SetVisible(false);
            }
            else
            {
                string[] prices = price.Split('|');
                labelPrice.SetText(prices[1], 0);
                imageCoin.SetVisible(true);
            }

        }

        private void UpdateSignGain()
        {
            // Retries every second until the item, equip, monster, model and hero tables are loaded.
            if (itemCfg == null || equipCfg == null || monsterCfg == null || modelCfg == null || heroCfg == null)
            {
                LJBhvDelaySystem.Instance.DelayTime(UpdateSignGain, 1f);
                UnityEngine.Debug.Log("hehe");
                return;
            }

            // A delayed call stops here when cachedTransform is null, before any position is
            // touched.
            if (cachedTransform == null)
            {
                return;
            }

            // The info text and the divider line show for every kind except HeroInfo; the branches
            // below may hide them again.
            bool isShowInfo = LJUIDataMap.Instance.showTips != tipsType.HeroInfo;

            // Restores the positions saved in IntialValues, undoing any placement made by an
            // earlier FightTips or HeroInfo display.
            cachedTransform.position = dataSign.TipsPanelInitPos;
            cachedTransform.localPosition = dataSign.TipsPanelInitLocalPos;
            imageBoss.SetVisible(false);
            labelSign.SetVisible(true);
            labelInfo.SetVisible(isShowInfo);
            imageLine.SetVisible(isShowInfo);
            if (LJUIDataMap.Instance.showTips == tipsType.SignTips)
            {
                // The entry comes from signList at itemIndex, which must be a valid index.
                signItem = dataSign.signList[dataSign.itemIndex];
                // 物件名称
                if (signItem.AwardName.Length == 0)
                {
                    labelName.SetTextByKeyWord("Diamonds", string.Empty, string.Empty);
                }
                else
                {
                    labelName.SetTextByKeyWord(signItem.AwardName, string.Empty, string.Empty);
                }

                // 物件图标
                if (signItem.AwardType == (int)LJDropDownEnum.Diamond)
                {
                    imageItemIcon.SetIcon(LJUIUtils.Instance.GetMoneyIconIDByType(LJDropDownEnum.Diamond));
                }
                else
                {
                    imageItemIcon.SetIcon(signItem.IconId);
                }

                // 物件碎片显示
                imageFrag.Visible = (signItem.IconType == (int)LJItemTypeEnum.HeroFrag || signItem.IconType == (int)LJItemTypeEnum.Frag);
                       
                // 物品背景
                itemSide.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality((LJItemTypeEnum)signItem.IconType, (byte)signItem.ItemQuality));

                // 需求等级
                labelLevel.Visible = false;

                // The coin shows by default and is hidden only when AwardMoney is empty.
                imageCoin.SetVisible(true);
                labelPrice.SetVisible(true);


                // 价格
                if (signItem.AwardMoney.Length == 0)
                {
                    labelPrice.SetText(string.Empty, 0);
                    imageCoin.SetVisible(false);
                }
                else
                {
                    // The second '|' field of AwardMoney is the amount shown, so a non-empty value
                    // needs at least two fields.
                    string[] price = signItem.AwardMoney.Split('|');
                    labelPrice.SetText(price[1], 0);
                }

                // 描述
                if (signItem.AwardDesc.Length == 0)
                {
                    labelInfo.SetVisible(false);
                }
                else
                {
                    labelInfo.SetTextByKeyWord(signItem.AwardDesc, string.Empty, string.Empty);
                }

                // The sign label passes itemIndex + 1 to SignTimeReward, so index 0 shows 1.
                labelSign.SetTextByKeyWord("SignTimeReward", (dataSign.itemIndex + 1).ToString(), string.Empty);
            }
            else if (LJUIDataMap.Instance.showTips == tipsType.WipeOutTips)
            {
                ShowItem();
            }
            else if (LJUIDataMap.Instance.showTips == tipsType.FightTips)
            {
                // The panel is moved to (1000, 1000, 0) while ShowItem fills it, then SetLocation
                // places it one frame later.
                cachedTransform.position = new Vector3(1000, 1000, 0);

                labelLevel.Visible = false;

                ShowItem();

                LJBhvDelaySystem.Instance.DelayFrame(SetLocation, 1);

            }
            else if (LJUIDataMap.Instance.showTips == tipsType.HeroInfo)
            {
                // A null or empty key returns before the panel is moved or filled with monster
                // data.
                if (dataSign.itemKey == null || dataSign.itemKey.Length == 0)
                {
                    return;
                }

                cachedTransform.position = new Vector3(1000, 1000, 0);

                // A HeroInfo key needs exactly five '|' fields: monster id, quality, level, kind
                // and a fifth field not read here. Example: "101|3|20|boss|0" gives monster 101,
                // quality 3, level 20 and the boss badge. Any other count returns without
                // SetLocation.
                string[] key = dataSign.itemKey.Split('|');
                if (key.Length != 5) return;

                int monsterId = int.Parse(key[0]);
                int quality = int.Parse(key[1]);
                int level = int.Parse(key[2]);
                string kind = key[3];

                imageCoin.SetVisible(false);
                labelPrice.SetVisible(false);

                // Only the exact string "boss" shows the boss badge.
                if (kind.Equals("boss"))
                {
                    imageBoss.SetVisible(true);
                }

                LJDtModelTab tabModel;
                // The name and icon come from the model table through the monster's ModelResId. If
                // either lookup fails, those widgets keep their earlier content.
                LJDtMonsterTab tabMonster = monsterCfg.GetTab(monsterId) as LJDtMonsterTab;
                if (tabMonster != null)
                {
                    tabModel = modelCfg.GetTab(tabMonster.ModelResId) as LJDtModelTab;
                    if (tabModel != null)
                    {
                        labelName.SetTextByKeyWord(tabModel.Name, string.Empty, string.Empty);
                        imageItemIcon.SetIcon(tabModel.IconId);
                        // The frame sprite name is built from the quality number: quality 3 gives
                        // UINewIconHeroQuality3.
                        itemSide.SetSpriteByName("UINewIconHeroQuality"+quality);
                        labelLevel.SetText("Lv." + level, 0);
                        labelInfo.SetVisible(false);
                        imageLine.SetVisible(false);
                        labelPrice.SetVisible(false);

                        imageCoin.SetVisible(false);
                        labelSign.SetVisible(false);
                    }
                }

                // Placement is deferred even when the monster or model lookup failed.
                LJBhvDelaySystem.Instance.DelayFrame(SetLocation, 1);
            }

            // Re-lays out the LJUILabel child after the texts change, on every path that reaches
            // this line.
            UIUtils.LayoutChild(trsTabel, true);
        }

        /// <summary>
        /// Shifts the panel beside the icon, picking a side by which half of the screen the icon's
        /// screen point falls in on each axis. The four branches cover every point, so x and y are
        /// always set. Example: icon 100x100 at local (0,0), background height 300, point in the
        /// left half with y below half the height, gives x = 0 + 50 + 200 = 250 and y = 0 + 50 +
        /// (300 - 93) = 257.
        /// </summary>
        private void SetTipsOffset(Vector3 screenPoint)
        {
            float x = 0;
            float y = 0;
            float z = cachedTransform.localPosition.z;
            Vector3 Size = NGUIMath.CalculateRelativeWidgetBounds(trsBg).size;

            if (screenPoint.x < UnityEngine.Screen.width / 2 && screenPoint.y < UnityEngine.Screen.height / 2) //左上
            {
                x = cachedTransform.localPosition.x + dataSign.IconSize.x / 2f + 200;
                y = cachedTransform.localPosition.y + dataSign.IconSize.y / 2f + (Size.y - 93);
            }
            else if (screenPoint.x < UnityEngine.Screen.width / 2 && screenPoint.y >= UnityEngine.Screen.height / 2) //左下
            {
                x = cachedTransform.localPosition.x + dataSign.IconSize.x / 2f + 200;
                y = cachedTransform.localPosition.y - dataSign.IconSize.y / 2f - 93;
            }
            else if (screenPoint.x >= UnityEngine.Screen.width / 2 && screenPoint.y < UnityEngine.Screen.height / 2) //右上
            {
                x = cachedTransform.localPosition.x - dataSign.IconSize.x / 2f - 215;
                y = cachedTransform.localPosition.y + dataSign.IconSize.y / 2f + (Size.y - 93);
            }
            else if (screenPoint.x >= UnityEngine.Screen.width / 2 && screenPoint.y >= UnityEngine.Screen.height / 2) //右下
            {
                x = cachedTransform.localPosition.x - dataSign.IconSize.x / 2f - 215;
                y = cachedTransform.localPosition.y - dataSign.IconSize.y / 2f - 93;
            }

            cachedTransform.localPosition = new Vector3(x, y, z);
        }

        /// <summary>
        /// Runs one frame after the fill, through DelayFrame, and does nothing once cachedTransform
        /// or dataSign is null (Destroy clears dataSign). It puts the panel at TipsPosition in
        /// world space, then SetTipsOffset shifts its local position from there.
        /// </summary>
        public void SetLocation()
        {
            if ((null == cachedTransform) || dataSign == null)
                return;

            cachedTransform.position = dataSign.TipsPosition;

            SetTipsOffset(dataSign.IconScreenPosition);
        }

        #endregion
    }
}
