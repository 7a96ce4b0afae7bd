/*
 * Shows an alliance reward application view: the reward item chosen in
 * LJUIDataAllianceTuituData.Instance, a count, the player's rank, a countdown and a scrolling
 * ranked list of fighters. IntialValues finds the fixed widgets under the "LJUIRank" node and the
 * scroll list. FillData rebuilds the list rows, wraps each created row in a MemberWrapper and
 * starts the countdown through ShowAssignTime. The countdown keeps one timer id in timer and is
 * ticked by freshTime once a second; after it passes zero, the timer is cancelled and EndTImeEvent
 * is sent. Destroy waits for isScaleDone, setting delayDestroy until then, and then destroys
 * images and releases the wrappers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class  LJUIPanelAllianceRewardApply : LJUIPanel
    {
        /// <summary>
        /// Sent when the countdown has run below zero.
        /// </summary>
        public const string EndTImeEvent = "endTimeEvent";
        /// <summary>
        /// Widgets of one scroll row, filled by FillData and torn down by Release.
        /// </summary>
        class MemberWrapper
        {
            public GameObject Go;
            public LJUIImage ImgPhoto;
            public LJUILabel LabelLevel;
            public LJUILabel LabelName;
            public LJUIImage rankLeft;
            public LJUIImage rankRight;
            public LJUIImage rankCenter;
            public LJUIImage ItemBg;

            /// <summary>
            /// Ranks below 10 use one centred sprite: 1 to 3 have named medal sprites and others
            /// use "UINewIcon" plus the number. From 10 up, two sprites show the tens and units
            /// digits, so 27 gives "UINewIcon2" and "UINewIcon7". MakePixelPerfect resizes each
            /// sprite to its image.
            /// </summary>
            public void FillData(int rank,int photoId, int level, string name, bool isMe)
            {
                if (rank < 10)
                {
                    rankLeft.SetVisible(false);
                    rankRight.SetVisible(false);
                    rankCenter.SetVisible(true);
                    switch (rank)
                    {
                        case 1:
                            rankCenter.SetSpriteByName("UINewIcon1st");
                            break;
                        case 2:
                            rankCenter.SetSpriteByName("UINewIcon2nd");
                            break;
                        case 3:
                            rankCenter.SetSpriteByName("UINewIcon3rd");
                            break;
                        default:
                            rankCenter.SetSpriteByName("UINewIcon"+rank);
                            break;
                    }
                    rankCenter.MakePixelPerfect();
                }
                else
                {
                    rankLeft.SetVisible(true);
                    rankRight.SetVisible(true);
                    rankCenter.SetVisible(false);
                    rankLeft.SetSpriteByName("UINewIcon" + rank / 10);
                    rankRight.SetSpriteByName("UINewIcon" + rank % 10);
                    rankLeft.MakePixelPerfect();
                    rankRight.MakePixelPerfect();
                }
                UIUtils.SetActive(Go, true);
                ImgPhoto.SetIcon(photoId);
                LabelLevel.SetText(level.ToString());
                LabelName.SetText(name);
                // The current player's row gets a blue tint of (0, 88, 212) out of 255; every
                // other row is set to white.
                if (isMe)
                {
                    ItemBg.SetColor(new Color(0, 88f / 255f, 212f / 255f));
                }else
                {
                    ItemBg.SetColor(Color.white);
                }
            }

            public void ClearData()
            {
                UIUtils.SetActive(Go, false);
            }

            /// <summary>
            /// Image widgets are destroyed, while the labels and the row GameObject are only
            /// unreferenced.
            /// </summary>
            public void Release()
            {
                Go = null;
                if (ImgPhoto != null)
                {
                    ImgPhoto.Destroy();
                    ImgPhoto = null;
                }
                if (ItemBg != null)
                {
                    ItemBg.Destroy();
                    ItemBg = null;
                }
                LabelLevel = null;
                LabelName = null;
                if (rankLeft != null)
                {
                    rankLeft.Destroy();
                    rankLeft = null;
                }
                if (rankCenter != null)
                {
                    rankCenter.Destroy();
                    rankCenter = null;
                }
                if (rankRight != null)
                {
                    rankRight.Destroy();
                    rankRight = null;
                }
            }
        }

        /// <summary>
        /// The scroll widget name, the row name prefix and the parent the bottom widgets sit under;
        /// created rows are named prefix plus index, such as "1LJRankList20".
        /// </summary>
        const string ScrollTabName="ScrollPanel";
        const string ItemName = "1LJRankList2";
        const string bottomShowParent = "LJUIRank";

        LJUILabel _labelItemRemainTime;
        LJUILabel _labelItemNum;
        LJUILabel _labelItemRank;
        LJUIImage _itemPhoto;
        LJUILabel _itemWait;
        LJUIImage _itemSide;

        LJUIScrollist _scrollMember;
        List<MemberWrapper> _members = new List<MemberWrapper>();

        public LJUIPanelAllianceRewardApply(int id)
            : base(id){
        }

        public override void IntialValues()
        {
            _labelItemNum = FindWidget<LJUILabel>("LJUILabelArmyLevel2",bottomShowParent);
            _labelItemRemainTime = FindWidget<LJUILabel>("LJUILabelArmyName1",bottomShowParent);
            _labelItemRank = FindWidget<LJUILabel>("LJUILabelArmyLeve4", bottomShowParent);
            _itemPhoto = FindWidget<LJUIImage>("LJUIImageEquip2",bottomShowParent);
            _itemSide = FindWidget<LJUIImage>("LJUIImageEquipSide2", bottomShowParent);
            _itemWait = FindWidget<LJUILabel>("LJUILabelArmyLeve3", bottomShowParent);
            _scrollMember = FindWidget<LJUIScrollist>(ScrollTabName);
        }

        public override void Destroy()
        {
            // Until the scale animation is done, destruction is put off by setting delayDestroy.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            _labelItemRemainTime = null;
           
            _labelItemRank = null;
            _labelItemNum = null;
            if (_itemSide != null)
            {
                _itemSide.Destroy();
                _itemSide = null;
            }
            if (_itemPhoto != null)
            {
                _itemPhoto.Destroy();
                _itemPhoto = null;
            }

            // After this the wrapper list is null, so FillData must not be called on a destroyed
            // panel.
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

        /// <summary>
        /// timer holds the id returned by SetTimer, or -1 before any timer is started; leftTime is
        /// the seconds remaining and drops by one each tick.
        /// </summary>
        int timer = -1;
        int leftTime = -1;
        /// <summary>
        /// A rank of -1 hides the rank label. A count of 0 hides the wait and time labels and
        /// starts no countdown. The count itself is always written. Null infos stops after the
        /// bottom widgets, leaving the list empty.
        /// </summary>
        public void FillData(List<LJFighterInfoBase> infos, int count, int rank, int remainTime,string charId)
        {
            // Old rows and wrappers are cleared first so rows from an earlier call do not remain.
            _scrollMember.ClearItem();
            _members.Clear();

            var awardgoods=LJUIDataAllianceTuituData.Instance.SelShowRewardGoodTab;

            if (rank != -1)
            {
                _labelItemRank.SetVisible(true);
                _labelItemRank.SetTextByKeyWord("NowRanking",rank.ToString(),string.Empty);
            }else
            {
                _labelItemRank.SetVisible(false);
            }
            if (count == 0)
            {
                _itemWait.SetVisible(false);
                _labelItemRemainTime.SetVisible(false);
            }
            else
            {
                _itemWait.SetVisible(true);
                _labelItemRemainTime.SetVisible(true);
                ShowAssignTime(remainTime);
            }
            _labelItemNum.SetText(count.ToString());
            // For item tables the quality frame uses the item's own type, while equipment uses the
            // Equip type.
            if (awardgoods is LJDtEquipTab)
            {
                LJDtEquipTab tab = (LJDtEquipTab)awardgoods;
                _itemPhoto.SetIcon(tab.IconResId);
                _itemSide.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.Equip, tab.Quality));
            }
            else if (awardgoods is LJDtPItemTab)
            {
                LJDtPItemTab tab = (LJDtPItemTab)awardgoods;
                _itemPhoto.SetIcon(tab.IconResId);
                _itemSide.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality((LJItemTypeEnum)tab.Type, tab.Quality));
            }
            if (infos == null)
            {
                return;
            }
            int memberCount = infos.Count;
            if (memberCount > 0)
            {
                // Rows are created first and then looked up by the names they are given, the
                // prefix plus their index.
                _scrollMember.CreateItems(memberCount, ItemName);
                for (int i = 0; i < memberCount; ++i)
                {
                    var itemName = ItemName + i;

                    MemberWrapper wrapper = new MemberWrapper();
                    wrapper.Go = FindChild(itemName, cachedTransform).gameObject;
                    wrapper.ImgPhoto = _scrollMember.FindWidget<LJUIImage>(itemName, "LJUIImageEquip3");
                    wrapper.LabelLevel = _scrollMember.FindWidget<LJUILabel>(itemName, "LJUILabelArmyLevel1");
                    wrapper.LabelName = _scrollMember.FindWidget<LJUILabel>(itemName, "LJUILabelArmyName2");
                    wrapper.rankLeft = _scrollMember.FindWidget<LJUIImage>(itemName, "LJUIImageRankBig3");
                    wrapper.rankRight = _scrollMember.FindWidget<LJUIImage>(itemName, "LJUIImageRankBig2");
                    wrapper.rankCenter = _scrollMember.FindWidget<LJUIImage>(itemName, "LJUIImageRankBig4");
                    wrapper.ItemBg = _scrollMember.FindWidget<LJUIImage>(itemName, "LJUIImageTopRankBg2");

                    _members.Add(wrapper);
                }
                // Row i gets rank i+1, so infos must already be in rank order; a row is
                // highlighted when its CharId equals charId.
                for (int i = 0; i < memberCount; ++i)
                {
                    LJFighterInfoBase info = infos[i];
                    _members[i].FillData(i + 1,info.CharIconId, info.CharLevel,info.CharName, info.CharId == charId);
                }
            }
        }

        /// <summary>
        /// Runs once from ShowAssignTime and then on each timer tick. It formats minutes and
        /// two-digit seconds, so 125 shows "2:05", with minutes not padded. Once leftTime is below
        /// zero and a timer exists, it cancels the timer and sends EndTImeEvent, and it still
        /// writes that tick's text.
        /// </summary>
        private void freshTime(System.Object obj)
        {
			
            if (leftTime < 0 && timer != -1)
            {
                CancelTimer(timer);
                SendMessage(EndTImeEvent);
            }
            var time = (leftTime / 60) + ":" + string.Format("{0:D2}", leftTime % 60);

            if (_labelItemRemainTime != null)
            {
                _labelItemRemainTime.SetText(time);
            }
            --leftTime;
        }

        /// <summary>
        /// A negative time only shows "00:00" and starts no timer. Otherwise any running timer is
        /// cancelled so one countdown runs at a time. A new one-second timer is started, leftTime
        /// is set, and one tick runs at once so the label updates without waiting a second.
        /// </summary>
        public void ShowAssignTime(int time)
        {
            if (time < 0)
            {
                if (_labelItemRemainTime != null)
                {
                    _labelItemRemainTime.SetText("00:00");
                }
                return;
            }
            if (timer != -1)
            {
                CancelTimer(timer);
            }
            timer = this.SetTimer(1.0f, freshTime, false);//设置计时器
            leftTime = time;
            freshTime(null);
        }
    }
}
