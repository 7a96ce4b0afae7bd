/*
 * Shows the result panel after an expedition win. IntialValues binds star images, three reward
 * slots, gold and coin labels and three buttons by widget name, once. Each SetData call first
 * resets the panel to an empty state, then fills it from the data's gold, coin and drop list, so
 * rewards from an earlier show do not linger. Button clicks become string messages sent through
 * SendMessage. An icon click first stores the item key and the slot's on-screen geometry on the
 * shared LJUIDataSign instance, so a tips display can be placed. Destroy does nothing until
 * scaling is done.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelExpeditionWin : LJUIPanel
    {
        /// <summary>
        /// Message names sent by the click handlers; listeners match on these exact strings.
        /// </summary>
        public const string BackBtnClick = "BackBtnClick";
        public const string FightDataBtnClick = "FightDataBtnClick";
        public const string GoNextBtnClick = "GoNextBtnClick";
        public const string IconBtnClick = "IconBtnClick";

        private LJUILabel gold;
        private LJUILabel diamond;
        private LJUIButton backBtn;
        private LJUIButton fightInfoBtn;
        private LJUIButton goNextBtn;
        private LJUIImage[] stars = new LJUIImage[3];
        /// <summary>
        /// One entry per reward slot, built in IntialValues; the list index is the number stored
        /// after the bar in each slot button's userData.
        /// </summary>
        private List<RewardUI> rewards = new List<RewardUI>();
        private LJUISound winSound;

        public LJUIPanelExpeditionWin(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            // Star i uses widget suffix i+1, so stars[0] is LJUIImageStar1.
            for (int i = 0; i < this.stars.Length; i++)
            {
                this.stars[i] = this.FindWidget<LJUIImage>("LJUIImageStar" + (i + 1), (UnityEngine.Transform)null);
            }

            // Slots use widget suffixes 1 to 3 but land at list indices 0 to 2, so suffix 1
            // becomes rewards[0].
            for (int i = 1; i <= 3; i++)
            {
                RewardUI r = new RewardUI();
                r.FragIcon = this.FindWidget<LJUIImage>("LJUIImageChipIcon" + i);
                r.Icon = this.FindWidget<LJUIImage>("LJUIImageItemIcon" + i);
                r.Side = this.FindWidget<LJUIImage>("LJUIImageSignSide" + i);

                // Tran is the container toggled to show or hide the whole slot; TrsItem is the
                // button transform later used to place the tip.
                r.Tran = this.FindChild("LJUIImageSignSide" + i, cachedTransform, false);
                r.TrsItem = this.FindChild("LJUIButtonExped" + i, cachedTransform, false);
                r.Btn = this.FindWidget<LJUIButton>("LJUIButtonExped" + i);

                r.Btn.AddMsgHandler(OnIconBtnClick);
                this.rewards.Add(r);
            }

            this.backBtn = this.FindWidget<LJUIButton>("LJUIButtonBack");
            this.backBtn.Visible = false;
            this.fightInfoBtn = this.FindWidget<LJUIButton>("LJUIButtonData");
            this.goNextBtn = this.FindWidget<LJUIButton>("LJUIButtonFight");

            this.gold = this.FindWidget<LJUILabel>("LJUILabelMoney");
            this.diamond = this.FindWidget<LJUILabel>("LJUILabelExped");

            this.winSound = FindWidget<LJUISound>("LJUISound");

            this.backBtn.AddMsgHandler(OnBackBtnClick);
            this.fightInfoBtn.AddMsgHandler(OnFightDataClick);
            this.goNextBtn.AddMsgHandler(OnGoNextBtnClick);
        }

        private void IntialUIData()
        {
            // Stars are hidden here, and UpdateInfo never shows them again.
            for (int i = 0; i < this.stars.Length; i++)
            {
                this.stars[i].SetVisible(false);
            }

            // Every slot is hidden here; UpdateInfo shows again only the slots that receive a
            // drop.
            foreach (var item in this.rewards)
            {
                UIUtils.SetActive(item.Tran.gameObject, false);
            }

            this.gold.SetText("0");
            this.diamond.SetText("0");
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            // The win sound plays only when the base Show accepts the argument.
            if (base.Show(arg))
            {
                if (this.winSound != null)
                    this.winSound.Play();
                return true;
            }

            return false;
        }

        private void OnBackBtnClick(object obj)
        {
            this.SendMessage(BackBtnClick);
        }

        private void OnFightDataClick(object obj)
        {
            this.SendMessage(FightDataBtnClick);
        }

        private void OnGoNextBtnClick(object obj)
        {
            this.SendMessage(GoNextBtnClick);
        }

        private void OnIconBtnClick(object obj)
        {
            // userData has the form "itemId|slotIndex": for example "1203|1" means item key 1203
            // in rewards[1]. Empty userData marks a slot that was never filled, so the click is
            // ignored.
            LJUIButton b = (LJUIButton)obj;
            if (b.userData == null || b.userData.Length == 0)
            {
                return;
            }
            string[] userData = b.userData.Split('|');
            if (userData.Length != 2) return;
            LJUIDataSign.Instance.itemKey = userData[0];
            // int.Parse throws on a non-numeric part; UpdateInfo only writes indices below
            // rewards.Count.
            int index = int.Parse(userData[1]);
            LJUIDataMap.Instance.showTips = tipsType.FightTips;
            // TipsPosition must be set first, because the screen conversion two lines down reads
            // it back; the size comes from NGUI bounds of the slot's widgets relative to TrsItem.
            LJUIDataSign.Instance.TipsPosition = rewards[index].TrsItem.position;
            LJUIDataSign.Instance.IconSize = NGUIMath.CalculateRelativeWidgetBounds(rewards[index].TrsItem).size;
            LJUIDataSign.Instance.IconScreenPosition = UIUtils.ConvertLocationToScreen(cachedTransform, LJUIDataSign.Instance.TipsPosition);
            this.SendMessage(IconBtnClick);
        }

        public override bool SetData(LJUIData data)
        {
            // The reset runs before the update, so data with fewer drops than the last show leaves
            // no old slots visible; the cast throws if data is not LJUIDataExpedition.
            if (base.SetData(data))
            {
                IntialUIData();
                this.UpdateInfo((LJUIDataExpedition)data);
                return true;
            }

            return false;
        }

        private void UpdateInfo(LJUIDataExpedition data)
        {
            this.gold.SetText(data.Gold.ToString());
            this.diamond.SetText(data.ExpeditionCoin.ToString());

            List<LJUIDataExpedition.DropInfo> drops = data.Drops;
            // Drops beyond the three slots are skipped; with five drops, only drops 0 to 2 are
            // shown.
            for (int i = 0; i < drops.Count; i++)
            {
                if (i < this.rewards.Count)
                {
                    this.rewards[i].Btn.userData = drops[i].Id + "|" + i;
                    UIUtils.SetActive(this.rewards[i].Tran.gameObject, true);
                    this.rewards[i].Icon.SetIcon(drops[i].IconId);
                    // Hero drops get one fixed frame sprite; all other drops pick a frame by item
                    // type and quality.
                    if (drops[i].ItemTyp == LJItemTypeEnum.Hero)
                    {
                        this.rewards[i].Side.SetSpriteByName(LJUIUtils.Instance.GetDropHeroSideIconSpName());
                    }
                    else
                    {
                        this.rewards[i].Side.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(drops[i].ItemTyp,drops[i].Quality));
                    }

                    // The fragment marker is set both ways because slots are reused across shows;
                    // otherwise a previous fragment's marker would stay visible.
                    if (drops[i].ItemTyp == LJItemTypeEnum.Frag || drops[i].ItemTyp == LJItemTypeEnum.HeroFrag)
                    {
                        this.rewards[i].FragIcon.SetVisible(true);
                    }
                    else
                    {
                        this.rewards[i].FragIcon.SetVisible(false);
                    }
                }
            }
        }

        public override void Destroy()
        {
            // While scaling is unfinished, this only sets delayDestroy and returns, leaving every
            // reference in place.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            this.stars = null;
            this.gold = null;
            this.diamond = null;
            this.backBtn = null;
            this.fightInfoBtn = null;
            this.goNextBtn = null;
            if (this.winSound != null)
                this.winSound.Destory();
            this.winSound = null;
            this.rewards.Clear();
            this.rewards = null;
            base.Destroy();
        }

        /// <summary>
        /// Widget references for one reward slot, filled once in IntialValues and reused on every
        /// SetData.
        /// </summary>
        private class RewardUI
        {
            public LJUIImage Icon { get; set; }

            public LJUIImage FragIcon { get; set; }

            public LJUIImage SoulIcon { get; set; }

            public LJUIImage Side { get; set; }

            public Transform Tran { get; set; }

            public LJUIButton Btn { get; set; }

            public Transform TrsItem { get; set; }
        }
    }
}
