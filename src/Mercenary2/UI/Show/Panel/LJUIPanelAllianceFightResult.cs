/*
 * Shows the result of an alliance fight. It shows the share of the current mission's total HP
 * removed by this fight, the overall progress, the damage, the money gained, an optional last-hit
 * reward note and up to five dropped items. IntialValues must run first: it finds the widgets and
 * builds the drop slots, giving each slot button its 1-based slot number as userData. SetData
 * passes LJUIDataAllianceTuituData to UpdateUI, which fills the labels and slots and keeps the
 * drop list in curDropBox. Clicking a slot reads that list back through the button's number,
 * writes the shared LJUIDataSign and LJUIDataMap tip state and raises TipsBtnClickEvent. The
 * close, next and data buttons only send message strings for a listener to handle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelAllianceFightResult:LJUIPanel
    {
        /// <summary>
        /// Message names sent through SendMessage; the close and next buttons both raise
        /// CloseBtnEvent.
        /// </summary>
        public const string CloseBtnEvent = "CloseBtnEvent";
        public const string DataBtnEvent = "DataBtnEvent";
        public const string TipsBtnClickEvent = "TipsBtnClickEvent"; 
        /// <summary>
        /// Number of drop slots built in IntialValues; their widgets are found by names ending in 1
        /// to MaxDropCount, and drops past this count are never shown.
        /// </summary>
        public const int MaxDropCount = 5;
        
        private LJUIButton closeBtn;
        private LJUIButton nextBtn;
        private LJUILabel missionProgressLabel;
        private LJUILabel damageLabel;
        private LJUILabel getMoneyLabel;
        private LJUILabel descLastHitMoney;
        private Transform descLastTran;

        private LJUIButton dataBtn;
		private LJUIProgressBar progressBar;

		private List<DropItemUI> drops = new List<DropItemUI>();
		/// <summary>
		/// Drops from the last UpdateUI call, kept so a slot click can map its slot index back to
		/// the item it shows.
		/// </summary>
		private List<DropInfo> curDropBox;
		private LJUILabel rewardDesc;

        /// <summary>
        /// Widgets of one drop slot: Tran is the slot root shown or hidden by SetVisible, and the
        /// images are refilled for each item.
        /// </summary>
        private class DropItemUI
        {
            public Transform Tran
            {
                get;
                set;
            }
            public LJUIImage Icon
            {
                get;
                set;
            }
            public LJUIImage Side
            {
                get;
                set;
            }
            public LJUIImage Frag
            {
                get;
                set;
            }

            public void SetVisible(bool visible)
            {
                // A slot whose root was not found is left alone instead of throwing.
                if(Tran != null)
                {
                    UIUtils.SetActive(Tran.gameObject,visible);
                }
            }
        }

        public LJUIPanelAllianceFightResult(int id) : base(id)
        {

		}
		public override void IntialValues()
        {
            closeBtn = FindWidget<LJUIButton>("LJUIButtonClose", cachedTransform);
            nextBtn = FindWidget<LJUIButton>("LJUIButtonStart", cachedTransform);

            missionProgressLabel = FindWidget<LJUILabel>("LJUILabelPlanPercent", cachedTransform);
            damageLabel = FindWidget<LJUILabel>("LJUILabelDevotePlan", cachedTransform);
            getMoneyLabel = FindWidget<LJUILabel>("LJUILabelMoneyCount", cachedTransform);
            descLastHitMoney = FindWidget<LJUILabel>("LJUILabeLastMoney", cachedTransform);
            descLastTran = FindChild("LastHitDesc", cachedTransform, false);
            dataBtn = FindWidget<LJUIButton>("LJUIButtonData", cachedTransform);

			progressBar = FindWidget<LJUIProgressBar>("LJUIProgressGain", cachedTransform);
			rewardDesc = FindWidget<LJUILabel>("LJUILabelAward", cachedTransform);

			// Slot i uses names ending in i+1, so i=0 finds "LJUIEquip1" and
			// "LJUIButtonEquipIcon1"; the button's userData "1" is turned back into index 0 on
			// click.
			for (int i = 0; i < MaxDropCount; ++i)
			{
				var item = new DropItemUI();
				var dropTran = FindChild("LJUIEquip" + (i + 1), cachedTransform, false);
				item.Tran = dropTran;
				item.Icon = FindWidget<LJUIImage>("LJUIImageEquip" + (i + 1), dropTran);
				item.Side = FindWidget<LJUIImage>("LJUIImageEquipSide" + (i + 1), dropTran);
				item.Frag = FindWidget<LJUIImage>("LJUIImageChipIcon" + (i + 1), dropTran);
				var btn = FindWidget<LJUIButton>("LJUIButtonEquipIcon" + (i + 1), dropTran);
				btn.userData = (i + 1).ToString();
				btn.AddMsgHandler(OnEuipItemBtnClick);
				drops.Add(item);
			}

            closeBtn.AddMsgHandler(OnCloseBtnClick);
            // The next button reuses the close handler, so both buttons end the panel the same
            // way.
            nextBtn.AddMsgHandler(OnCloseBtnClick);
            dataBtn.AddMsgHandler(OnDataBtnClick);
        }

		void OnCloseBtnClick(System.Object obj)
        {
            SendMessage(CloseBtnEvent);
        }

        void OnDataBtnClick(System.Object obj)
        {
            SendMessage(DataBtnEvent);
        }

        /// <summary>
        /// Widgets are refreshed only when the base accepts the data and it is an
        /// LJUIDataAllianceTuituData; other accepted data still returns true without touching the
        /// widgets.
        /// </summary>
        public override bool SetData(LJUIData data)
		{
		    if (base.SetData(data))
		    {
		        if (data is LJUIDataAllianceTuituData)
		        {
		            UpdateUI(data as LJUIDataAllianceTuituData);
		        }
		        return true;
		    }
		    return false;
		}

        /// <summary>
        /// Example: totalHp 1000, pre-fight HP 600 and post-fight HP 450 give the label "+15%" for
        /// this fight and a bar at 0.55 with "55%" overall; the int casts truncate, so 15.9% shows
        /// as 15.
        /// </summary>
        void UpdateUI(LJUIDataAllianceTuituData data)
        {
            //进度条比例
	        long preMonsterHp = data.PreMonFightHp;
            long postMonsterHp = data.PostMonFightHp;
            long damage = data.TotalDamage;
            long totalHp = 0;
	        float progress = 0;
	        float progressPlan = 0;
            int chapterId = data.SelChapterId;
            AllianceTuituInfo tuituInfo = null;
	        // A negative chapter id or one missing from AllianceTuituInfos leaves tuituInfo null,
	        // so the progress and money labels keep their old text and no last-hit note appears.
	        if (chapterId >= 0 && data.AllianceTuituInfos.TryGetValue(chapterId, out tuituInfo))
	        {
                totalHp = tuituInfo.CurMissionTotalHp;
                // A zero total HP skips the division and leaves these labels unchanged.
                if (totalHp > 0)
                {
                    progress = (float)(preMonsterHp - postMonsterHp) / (float)totalHp;
                    progressPlan = 1 - (float)postMonsterHp / (float)totalHp;
                    missionProgressLabel.SetText("+" + (int)(progress * 100) + "%");
                    progressBar.SetValue(progressPlan);
                    progressBar.SetText((int)(progressPlan * 100) + "%");

                    int allianceMoney = (int)(LJUIUtils.Instance.GetAllianceMasterTab().GoldRatio * damage);

                    damageLabel.SetText(damage.ToString());
                    getMoneyLabel.SetText(data.GetMoney.ToString());
                }
	        }
            
	        // The last-hit note shows when the monster died in a fight of at least two rounds;
	        // otherwise it is hidden here.
	        if (tuituInfo != null && data.BattleEndRound >= 2 && postMonsterHp <= 0)
	        {
                UIUtils.SetActive(descLastTran.gameObject, true);
	            int allianceLastHitMoney = LJUIUtils.Instance.GetAllianceMasterTab().LastHitReward;
                descLastHitMoney.SetText(allianceLastHitMoney.ToString());
	        }
	        else
	        {
                UIUtils.SetActive(descLastTran.gameObject, false);
	        }

            if (tuituInfo != null)
            {
                // 如果boss战，并且最后一刀估道则出现 
                var missionTad = LJMapManager.Instance.GetMissionTab(tuituInfo.CurMissionId);
                // A boss mission whose monster died also shows the note whatever the round count;
                // this check can only switch the note on after the block above decided.
                if(missionTad.IsBoss && postMonsterHp <= 0)
                {
                    UIUtils.SetActive(descLastTran.gameObject, true);
                    int allianceLastHitMoney = LJUIUtils.Instance.GetAllianceMasterTab().LastHitReward;
                    descLastHitMoney.SetText(allianceLastHitMoney.ToString());
                }
            }

		    curDropBox = data.CurBattleDrops_player;
		    // Slots below the drop count get an item and the rest are hidden; a null or empty list
		    // hides every slot and the reward description.
		    if (curDropBox != null && curDropBox.Count > 0)
		    {
		        for (int i = 0; i < drops.Count; ++i)
		        {
		            var drop = drops[i];
		            if (i < curDropBox.Count)
		            {
		                // A drop whose Tab is neither kind of table keeps the slot's earlier
		                // images but is still made visible.
		                if (curDropBox[i].Tab is LJDtEquipTab)
		                {
		                    var tab = curDropBox[i].Tab as LJDtEquipTab;
		                    drop.Icon.SetIcon(tab.IconResId);
                            drop.Side.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.Equip, tab.Quality));
		                    // The fragment marker is hidden for equipment; other items show it only
		                    // when they are fragments.
		                    drop.Frag.SetVisible(false);
		                }
		                else if (curDropBox[i].Tab is LJDtPItemTab)
		                {
		                    var tab = curDropBox[i].Tab as LJDtPItemTab;
		                    drop.Icon.SetIcon(tab.IconResId);
                            drop.Side.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.Equip, tab.Quality));
                            if (tab.Type == (int)LJItemTypeEnum.Frag || tab.Type == (int)LJItemTypeEnum.HeroFrag)
                            {
                                drop.Frag.SetVisible(true);
                            }
                            else
                            {
                                drop.Frag.SetVisible(false);
                            }
		                }
		                drop.SetVisible(true);
		            }
		            else
		            {
		                drop.SetVisible(false);
		            }
		        }
                rewardDesc.SetVisible(true);
		    }
		    else
		    {
		        for (int i = 0; i < drops.Count; ++i)
		        {
		            drops[i].SetVisible(false);
		        }
                rewardDesc.SetVisible(false);
		    }
        }
        /// <summary>
        /// The 1-based userData is parsed back to a 0-based index; UpdateUI makes only slots below
        /// curDropBox.Count visible.
        /// </summary>
        void OnEuipItemBtnClick(System.Object obj)
        {
            var btn = (LJUIButton)obj;
            int index = int.Parse(btn.userData) - 1;

            // The tip state is written to the shared singletons before the message is sent, so
            // whatever handles TipsBtnClickEvent can read the item key, world position, icon size
            // and screen position.
            LJUIDataSign.Instance.itemKey = curDropBox[index].Tab.Key.ToString();
            LJUIDataSign.Instance.TipsPosition = drops[index].Icon.cachedTransform.position;
            LJUIDataSign.Instance.IconSize = NGUIMath.CalculateRelativeWidgetBounds(drops[index].Icon.cachedTransform).size;
            LJUIDataSign.Instance.IconScreenPosition = UIUtils.ConvertLocationToScreen(cachedTransform,
                LJUIDataSign.Instance.TipsPosition);
            LJUIDataMap.Instance.showTips = tipsType.FightTips;

            SendMessage(TipsBtnClickEvent);
        }
    }
}
