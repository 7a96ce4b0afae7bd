/*
 * Lists the reward goods of the selected alliance chapter in a scroll list. Each row shows an
 * icon, a quality frame, the name and the remaining count. It also shows either the number of
 * applicants or, for the good the player applied for, the player's rank. FillData rebuilds the
 * rows from the chapter's drops, taking remaining counts from the passed goods info and applicant
 * counts keyed by item id text. Row buttons carry their row index; the handlers copy the row's tab
 * and values into shared tuitu or tip data, then send a string message. Destroy waits for scaling
 * to finish before releasing every row.
 */
using System;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;
using System.Collections.Generic;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelRewardQueue : LJUIPanel
    {
        #region public Message
        public const string APPLYGOODEVENT = "ApplyGoodEvent";
        public const string APPLYGOODLISTEVENT = "ApplyGoodListEvent";
        public const string TipsBtnClickEvent = "TipsBtnClickEvent";
        #endregion
        #region private Field
        private const string UITabName = "ScrollPanel";
        /// <summary>
        /// Created rows are found by this prefix followed by their index.
        /// </summary>
        private const string ItemName = "1LJRankList";

        /// <summary>
        /// 对滑动面板
        /// </summary>
        private LJUIScrollist _scrollMember;
        private List<LJAllianceWarGoodsInfo> infos;
        /// <summary>
        /// The value -1 means no good has been applied for; it is also reset to -1 on destroy.
        /// </summary>
        private int applyGoodId = -1;
        private int applyGoodRank = -1;
        private List<MemberWrapper> _members = new List<MemberWrapper>();

        #endregion

        #region public Method

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="id">面板的Id</param>
        public LJUIPanelRewardQueue(int id)
            : base(id)
        {

        }
        #endregion

        #region Override Method

        public override void IntialValues()
        {
            _scrollMember = FindWidget<LJUIScrollist>(UITabName, (UnityEngine.Transform)null, true);
        }

        public override bool Show(Message.LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
                return false;
            return true;
        }

        /// <summary>
        /// While scaling is unfinished, this only sets delayDestroy and returns without releasing
        /// anything.
        /// </summary>
        public override void Destroy()
        {
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            _scrollMember = null;
            if (_members != null)
            {
                for (int i = 0; i < _members.Count; i++)
                {
                    // Each row destroys its image and button widgets before its slot is cleared.
                    _members[i].Release();
                    _members[i] = null;
                }
                _members.Clear();
                _members = null;
                applyGoodRank = -1;
                applyGoodId = -1;
            }
            base.Destroy();
        }

        #endregion

        #region target Method

        /// <summary>
        /// Old rows are cleared first, so a null infos or a missing chapter leaves the list empty.
        /// Rows come from the chapter's DropItems, not from infos, which supplies only remaining
        /// counts (0 when a good is absent).
        /// </summary>
        public void FillData(List<LJAllianceWarGoodsInfo> infos, int goodsId, Dictionary<string, int> applyNum, int applyRanking)
        {
            _scrollMember.ClearItem();
            _members.Clear();
            if (infos == null)
            {
                return;
            }
            else
            {
                this.infos = infos;
                // The applied good and rank are stored before the chapter lookup, so the click
                // handlers can compare against them.
                applyGoodId = goodsId;
                this.applyGoodRank = applyRanking;
                Dictionary<int, AllianceTuituInfo> chapterInfos = LJUIDataAllianceTuituData.Instance.AllianceTuituInfos;
                AllianceTuituInfo TuituInfo = null;
                int ChapterID = LJUIDataAllianceTuituData.Instance.SelChapterId;
                // A selected chapter that is missing from AllianceTuituInfos stops here with an
                // empty list.
                if (!(chapterInfos.TryGetValue(ChapterID, out TuituInfo)))
                    return;
                List<DropInfo> drops = TuituInfo.DropItems;
                int itemCount = drops.Count;
                if (itemCount > 0)
                {
                    // All row objects are created first; the loop below then locates each one by
                    // ItemName plus its index.
                    _scrollMember.CreateItems(itemCount, ItemName);
                    for (int i = 0; i < itemCount; i++)
                    {
                        string curItemGo = ItemName + i;
                        MemberWrapper wrapper = new MemberWrapper();
                        // The row object is searched under the panel's transform, while its
                        // widgets are looked up through the scroll list.
                        wrapper.Go = FindChild(curItemGo, cachedTransform, false).gameObject;
                        wrapper.ImgPhoto = _scrollMember.FindWidget<LJUIImage>(curItemGo, "LJUIImageEquip1");
                        wrapper.ImgSide = _scrollMember.FindWidget<LJUIImage>(curItemGo, "LJUIImageEquipSide1");
                        wrapper.LabelRemain = _scrollMember.FindWidget<LJUILabel>(curItemGo, "LJUILabelArmyLevel1");
                        wrapper.LabelName = _scrollMember.FindWidget<LJUILabel>(curItemGo, "LJUILabelArmyLevel");
                        wrapper.LabelApplyOrRank = _scrollMember.FindWidget<LJUILabel>(curItemGo, "LJUILabelArmyName");
                        wrapper.moreInfo = _scrollMember.FindWidget<LJUIButton>(curItemGo, "LJUIButtonReset12");
                        // Each button carries its row index as text, which the handlers convert
                        // back to index into _members.
                        wrapper.moreInfo.userData = i.ToString();
                        wrapper.moreInfo.AddMsgHandler(OnMoreInfoBtnClick);
                        wrapper.apply = _scrollMember.FindWidget<LJUIButton>(curItemGo, "LJUIButtonReset1");
                        wrapper.apply.userData = i.ToString();
                        wrapper.apply.AddMsgHandler(OnApplyBtnClick);
                        wrapper.applyed = _scrollMember.FindWidget<LJUIButton>(curItemGo, "LJUIButtonReset3");
                        wrapper.tipBtn = _scrollMember.FindWidget<LJUIButton>(curItemGo, "LJUIButtonEquipIcon1");
                        wrapper.tipBtn.userData = i.ToString();
                        wrapper.tipBtn.AddMsgHandler(OnEuipItemBtnClick);
                        _members.Add(wrapper);
                    }
                    // Rows are filled only after every wrapper has been built, so _members[i]
                    // lines up with drops[i].
                    for (int i = 0; i < itemCount; i++)
                    {
                        LJDtConfigTab tab = drops[i].Tab;
                        int remian = LJUIDataAlliance.Instance.GetGoodInfo(infos, tab.Key);
                        int applyRemainNum = 0;
                        // Applicant counts are keyed by the text form of the tab key, and a
                        // missing key leaves 0. Example: applyNum {"1001": 3} gives 3 for the tab
                        // keyed 1001.
                        if (applyNum != null && applyNum.Count != 0)
                        {
                           applyNum.TryGetValue(tab.Key.ToString(), out applyRemainNum);
                        }
                        if (tab != null)
                        {
                            _members[i].FillData(tab, remian, applyRanking,goodsId,applyRemainNum);
                        }
                        else
                        {
                            Debug.Log("tab is not exit");
                        }
                    }
                    // The layout is refreshed once, after every row is filled.
                    _scrollMember.RefreshLayout();
                }
                
            }

        }

        /// <summary>
        /// Copies the row's tab and remaining count to shared data. The rank is copied only when
        /// this row is the applied good and is -1 otherwise, then APPLYGOODLISTEVENT is sent.
        /// </summary>
        void OnMoreInfoBtnClick(System.Object obj)
        {
            LJUIButton btn = obj as LJUIButton;
            int index = Convert.ToInt32(btn.userData);
            int id = Convert.ToInt32(_members[index].tab.Key);
            LJUIDataAllianceTuituData.Instance.SelShowRewardGoodTab = _members[index].tab;
            LJUIDataAllianceTuituData.Instance.SelShowRewardGoodCount = _members[index].remainNum;
            if (id == applyGoodId)
            {
                LJUIDataAllianceTuituData.Instance.SelShowRewardGoodRank = applyGoodRank;
            }
            else
            {
                LJUIDataAllianceTuituData.Instance.SelShowRewardGoodRank = -1;
            }
            SendMessage(APPLYGOODLISTEVENT);
        }
        /// <summary>
        /// Only the tab is stored before APPLYGOODEVENT is sent.
        /// </summary>
        void OnApplyBtnClick(System.Object obj)
        {
            LJUIButton btn = obj as LJUIButton;
            int index = Convert.ToInt32(btn.userData);
            LJUIDataAllianceTuituData.Instance.SelShowRewardGoodTab = _members[index].tab;
            SendMessage(APPLYGOODEVENT);
        }

        /// <summary>
        /// TipsPosition must be set before IconScreenPosition, because the screen conversion reads
        /// it back from the shared data.
        /// </summary>
        private void OnEuipItemBtnClick(System.Object obj)
        {
            LJUIButton btn = (LJUIButton)obj;
            int index = int.Parse(btn.userData);
            LJUIDataSign.Instance.itemKey = _members[index].tab.Key.ToString();
            LJUIDataSign.Instance.TipsPosition = _members[index].tipBtn.cachedTransform.position;
            LJUIDataSign.Instance.IconSize = NGUIMath.CalculateRelativeWidgetBounds(_members[index].tipBtn.cachedTransform).size;
            LJUIDataSign.Instance.IconScreenPosition = UIUtils.ConvertLocationToScreen(cachedTransform,  LJUIDataSign.Instance.TipsPosition,false);
            LJUIDataMap.Instance.showTips = tipsType.FightTips;
            SendMessage(TipsBtnClickEvent);
        }
        #endregion

        #region MemberWrapper
        /// <summary>
        /// Holds one row's widgets together with the tab and remaining count, which the panel's
        /// click handlers read back.
        /// </summary>
        public class MemberWrapper
        {
            public GameObject Go;

            public LJUIImage ImgPhoto;
            public LJUIImage ImgSide;
            public LJUILabel LabelName;
            public LJUILabel LabelRemain;
            public LJUILabel LabelApplyOrRank;
            public LJUIButton moreInfo;
            public LJUIButton applyed;      // 按钮
            public LJUIButton apply; //申请
            public LJUIButton tipBtn;
            public LJDtConfigTab tab;
            public int remainNum;
            
           
            

            public MemberWrapper()
            {
               
            }
            /// <summary>
            /// The applied good shows the rank and the applied button, while any other good shows
            /// its applicant count and the apply button. The more-info button shows only when the
            /// applicant count is non-zero. Example: applayId 1001, tab key 1001, rank 2 gives the
            /// rank text with 2 and the applied button.
            /// </summary>
            public void FillData(LJDtConfigTab tab, int remian,int rank,int applayId,int applyNum)
            {
               
                UIUtils.SetActive(Go, true);
                this.tab = tab;
                this.remainNum = remian;
                if (applayId ==  Convert.ToInt32(tab.Key))
                {
                    LabelApplyOrRank.SetTextByKeyWord("GonghuiRewardRank", rank.ToString(), string.Empty);
                    UIUtils.SetActive(apply.cachedTransform.gameObject, false);
                    UIUtils.SetActive(applyed.cachedTransform.gameObject, true);
                }
                else
                {
                    LabelApplyOrRank.SetTextByKeyWord("GonghuiRewardApplyNum", applyNum.ToString(), string.Empty);
                    UIUtils.SetActive(applyed.cachedTransform.gameObject, false);
                    UIUtils.SetActive(apply.cachedTransform.gameObject, true);
                }
                if (applyNum == 0)
                {
                    UIUtils.SetActive(moreInfo.cachedTransform.gameObject, false);
                }
                else
                {
                    UIUtils.SetActive(moreInfo.cachedTransform.gameObject, true);
                }
                LabelRemain.SetTextByKeyWord("GonghuiRewardRemain", remian.ToString(), string.Empty);
                // Equipment frames use the Equip type, and other items use their own Type. A tab
                // of neither kind leaves the icon, name and frame unchanged.
                if (tab is LJDtEquipTab)
                {
                    LJDtEquipTab equip = (LJDtEquipTab)tab;
                    ImgPhoto.SetIcon(equip.IconResId);
                    LabelName.SetTextByKeyWord(equip.Name, string.Empty, string.Empty);
                    ImgSide.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.Equip, equip.Quality));

                }
                else if (tab is LJDtPItemTab)
                {
                    LJDtPItemTab pitem = (LJDtPItemTab)tab;
                    ImgPhoto.SetIcon(pitem.IconResId);
                    LabelName.SetTextByKeyWord(pitem.Name, string.Empty, string.Empty);
                    ImgSide.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality((LJItemTypeEnum)pitem.Type, pitem.Quality));
                }
            }
            /// <summary>
            /// Only hides the row; its widgets and data stay in place.
            /// </summary>
            public void ClearData()
            {
                UIUtils.SetActive(Go, false);
            }

            /// <summary>
            /// Image and button widgets are destroyed, while labels and the row object are only
            /// dropped, not destroyed.
            /// </summary>
            public void Release()
            {
                Go = null;
                if (ImgPhoto != null)
                {
                    ImgPhoto.Destroy();
                    ImgPhoto = null;
                }
                if (apply != null)
                {
                    apply.Destroy();
                    apply = null;
                }
                if (applyed != null)
                {
                    applyed.Destroy();
                    applyed = null;
                }
                if (moreInfo != null)
                {
                    moreInfo.Destroy();
                    moreInfo = null;
                }
                if (ImgSide != null)
                {
                    ImgSide.Destroy();
                    ImgSide = null;
                }
                if (tipBtn != null)
                {
                    tipBtn.Destroy();
                    tipBtn = null;
                }
                LabelApplyOrRank = null;
                LabelRemain = null;
                LabelName = null;
                LabelApplyOrRank = null;
            }
        }
        #endregion
    }
}
