/*
 * Shows a scroll list of alliance goods, each with icon, quality frame, name and remaining count,
 * plus a countdown to the next assignment. FillData stores the goods list and both configs, builds
 * one MemberWrapper per row and starts the countdown through ShowAssignTime. The countdown state,
 * timer and leftTime, is shared with OnAssignBtnClick, which refuses to assign while time remains.
 * Otherwise the click puts the chosen good's config tab and count into
 * LJUIDataAllianceTuituData.Instance and sends ASSIGNGOODEVENT.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Show.Widget;


namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelAssignList : LJUIPanel
    {
        public const string ASSIGNGOODEVENT = "assginGoodEvent";
		private LJUILabel _labelItemRemainTime;
		private LJUILabel _labelItemRemainTimeTitle;
		private LJUIScrollist _scrollMember;
        private List<MemberWrapper> _members = new List<MemberWrapper>();
        /// <summary>
        /// An ItemId strictly between these bounds is read from the equip config and any other id
        /// from the item config. For example, 11500 uses equip, while 11000 and 11999 themselves
        /// use the item config.
        /// </summary>
        const int MinEqipId = 11000;
        const int MaxEqipId = 11999;
        private const string ScrollTabName = "ScrollPanel";
        private const string ItemName = "1LJRankList";


        /// <summary>
        /// -1 in timer means no countdown timer is running. leftTime holds the remaining seconds
        /// and drops by one on each freshTime call.
        /// </summary>
        private int timer = -1;
        private int leftTime = -1;
        public LJUIPanelAssignList(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            _labelItemRemainTime = FindWidget<LJUILabel>("LJUILabelArmyLevel4");
            _labelItemRemainTimeTitle = FindWidget<LJUILabel>("LJUILabelArmyLevel3");
            _scrollMember = FindWidget<LJUIScrollist>(ScrollTabName);
            
        }

        /// <summary>
        /// While the scale animation is unfinished, the method only sets delayDestroy and returns,
        /// and nothing is released. Afterwards each wrapper releases its widgets before the base
        /// teardown.
        /// </summary>
        public override void Destroy()
        {
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            _labelItemRemainTime = null;
            if (_members != null)
            {
                for (int i = 0; i < _members.Count; i++)
                {
                    _members[i].Release();
                    _members[i] = null;
                }
                _members.Clear();
                _members = null;
            }
            base.Destroy();
        }

        public void FillData(List<LJAllianceWarGoodsInfo> infos, int nextAssignTime, LJDtEquipCfg equipCfg, LJDtPItemCfg itemCfg)
        {
            _scrollMember.ClearItem();
            _members.Clear();
            // A null list leaves the scroll list empty and returns before the configs, infos and
            // countdown are updated.
            if (infos == null)
            {
                return;
            }
			// Kept in fields because OnAssignBtnClick later needs the same list and configs to
			// look up the clicked good.
			_equipCfg = equipCfg;
            _itemCfg = itemCfg;
            int showNum = infos.Count;
            this.infos = infos;
			ShowAssignTime(nextAssignTime);
            if (showNum > 0)
            {   
				_scrollMember.CreateItems(showNum, ItemName);
                for (int i = 0; i < showNum; i++)
                {
                    string objName = ItemName + i;
                    MemberWrapper mem = new MemberWrapper();
                    mem.Go = FindChild(objName, cachedTransform, false).gameObject;                    
                    mem.ImgPhoto = _scrollMember.FindWidget<LJUIImage>(objName, "LJUIImageEquip1");                    
                    mem.ImgSide = _scrollMember.FindWidget<LJUIImage>(objName,"LJUIImageEquipSide1");                    
                    mem.LabelName = _scrollMember.FindWidget<LJUILabel>(objName,"LJUILabelArmyLevel");                    
                    mem.LabelRemain = _scrollMember.FindWidget<LJUILabel>(objName,"LJUILabelArmyLevel1");                    
                    mem.assignBtn = _scrollMember.FindWidget<LJUIButton>(objName, "LJUIButtonReset12");
                    // The row index is stored as userData so that the click handler can map the
                    // button back to infos[i].
                    mem.assignBtn.userData = i.ToString();
                    mem.assignBtn.AddMsgHandler(OnAssignBtnClick);
                    _members.Add(mem);
                }
                for (int i = 0; i < showNum; i++)
                {
                    LJAllianceWarGoodsInfo ginfo = infos[i];
                    LJDtConfigTab tab = null;
                    if (infos[i].ItemId > MinEqipId && infos[i].ItemId < MaxEqipId)
                    {
                        tab = equipCfg.GetTab(infos[i].ItemId);
                    }
                    else
                    {
                        tab = itemCfg.GetTab(infos[i].ItemId);
                    }
                    // A good whose id is found in neither config keeps its row unfilled, but its
                    // button still works.
                    if(tab!=null)
                        _members[i].FillData(tab,infos[i].RemainNum);
                }
                _scrollMember.RefreshLayoutNoDelay();
            }
        }

		/// <summary>
		/// Each call writes the remaining time as hours, minutes and seconds. When leftTime has
		/// dropped below zero while a timer exists, it cancels the timer and calls ReLogin.
		/// </summary>
		void freshTime(object obj)
		{
			if (leftTime < 0 && timer != -1)
			{
				CancelTimer(timer);
				LJGame.Instance.ReLogin();
			}
			// Example: leftTime 3725 gives 3725/3600 = 1, then 125/60 = 2, then 125%60 = 5, so the
			// text is "01:2:05".
			int day =leftTime/3600;
			string time=string.Format("{0:D2}",day)+":"+leftTime%3600/60+":"+string.Format("{0:D2}",leftTime%3600%60);
			if (_labelItemRemainTime != null)
				_labelItemRemainTime.SetText(time);
			leftTime--;
		}
		
		/// <summary>
		/// A negative time hides both countdown labels and returns without starting a timer. The
		/// null check covers only _labelItemRemainTime.
		/// </summary>
		public void ShowAssignTime(int time)
		{			
            if (time < 0)
			{
				if (_labelItemRemainTime != null)
				{
					_labelItemRemainTimeTitle.cachedTransform.gameObject.SetActive(false);
					_labelItemRemainTime.cachedTransform.gameObject.SetActive(false);
				}
				return;
			}
            // Any running timer is cancelled before a new one is set, so only one timer ever
            // drives freshTime.
            if (timer != -1)
		    {
		        CancelTimer(timer);
		    }
            timer = SetTimer(1f, freshTime, false);
            leftTime = time;
			// Called once at once so that the label shows the time without waiting for the first
			// tick.
			freshTime(null);
		}

        /// <summary>
        /// Blocked with error info 156 while the countdown is still above zero.
        /// </summary>
        void OnAssignBtnClick(object obj)
        {
            if (leftTime>0)
            {
                LJUIUtils.Instance.ShowUIErrorInfo(156, string.Empty);
                return;
            }
            
            LJUIButton btn = obj as LJUIButton;
            int i = Convert.ToInt32(btn.userData);
            // Guards against an index outside infos or a null entry, in which case nothing is
            // sent.
            if (i >= infos.Count || i< 0 || infos[i] == null)
            {
                return;
            }
            LJDtConfigTab shoTab=null;
            if (infos[i].ItemId > MinEqipId && infos[i].ItemId < MaxEqipId)
            {
                shoTab=_equipCfg.GetTab(infos[i].ItemId);
            }
            else
            {
                shoTab = _itemCfg.GetTab(infos[i].ItemId);
            }
            // The selection is passed on through the shared data singleton, and the message only
            // signals that it is ready.
            LJUIDataAllianceTuituData.Instance.SelShowRewardGoodTab = shoTab;
            LJUIDataAllianceTuituData.Instance.SelShowRewardGoodCount = infos[i].RemainNum;
            SendMessage(ASSIGNGOODEVENT);
        }

        private List<LJAllianceWarGoodsInfo> infos;
        private LJDtEquipCfg _equipCfg;
        private LJDtPItemCfg _itemCfg;
        /// <summary>
        /// Holds the widgets of one list row. FillData shows the row and fills it from a config
        /// tab, and Release drops those references.
        /// </summary>
        class MemberWrapper
        {
            public GameObject Go;
            public LJUIImage ImgPhoto;
            public LJUILabel LabelName;
            public LJUILabel LabelRemain;
            public LJUIImage ImgSide;
            public LJUIButton assignBtn;
            public void FillData(LJDtConfigTab tab,int Remain)
            {
                UIUtils.SetActive(Go, true);
                // Equip tabs use the Equip item type for the quality frame, while item tabs cast
                // their own Type to LJItemTypeEnum.
                if (tab is LJDtEquipTab)
                {
                    LJDtEquipTab tabTemp = (LJDtEquipTab)tab;
                    ImgPhoto.SetIcon(tabTemp.IconResId);
                    LabelName.SetTextByKeyWord(tabTemp.Name, "", "");
                    ImgSide.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.Equip, tabTemp.Quality));
                }
                else if (tab is LJDtPItemTab)
                {

                    LJDtPItemTab tabTemp = (LJDtPItemTab)tab;
                    ImgPhoto.SetIcon(tabTemp.IconResId);
                    LabelName.SetTextByKeyWord(tabTemp.Name, "", "");
                    ImgSide.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality((LJItemTypeEnum)tabTemp.Type, tabTemp.Quality));
                }
                LabelRemain.SetTextByKeyWord("Surplus1", Remain.ToString(), "");
            }
            public void ClearData()
            {
                UIUtils.SetActive(Go, false);
            }
            /// <summary>
            /// Only the two images and the button are destroyed. The labels and the row object are
            /// just dereferenced.
            /// </summary>
            public void Release()
            {
                Go = null;
                if (ImgPhoto != null)
                {
                    ImgPhoto.Destroy();
                    ImgPhoto = null;
                }
                if (ImgSide != null)
                {
                    ImgSide.Destroy();
                    ImgSide = null;
                }
                if (assignBtn != null)
                {
                    assignBtn.Destroy();
                    assignBtn = null;
                }
                LabelName = null;
                LabelRemain = null;
            }
        }
    }
}
