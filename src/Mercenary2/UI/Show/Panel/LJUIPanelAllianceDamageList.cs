/*
 * Displays a ranked damage list in a scroll view, with a progress bar for each entry. FillData
 * rebuilds one MemberWrapper per LJFighterDamageInfo from scroll items named ItemName plus the
 * index. It fills each row with rank, portrait, level, name, damage, a VIP flag and a bar value
 * scaled against the first entry's damage. Destroy releases the wrappers' widgets, deferring while
 * the panel's scale is not done.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelAllianceDamageList : LJUIPanel
    {
        /// <summary>
        /// Widgets of one ranked row: portrait, rank digits, labels, VIP image and damage bar.
        /// </summary>
        public class MemberWrapper
        {
            public GameObject Go;
            public LJUIImage ImgPhoto;
            public LJUIImage ImgVip;
            public LJUILabel LabelLevel;
            public LJUILabel LabelName;
            public LJUILabel LabelDamage;
            public LJUIImage VipIMage;
            public LJUIImage rankLeft;
            public LJUIImage rankRight;
            public LJUIImage rankCenter;
            public LJUIProgressBar ProgressDamage;

            public MemberWrapper()
            {
            }

            /// <summary>
            /// Fills one row from values already extracted by the panel's FillData;
            /// progressDamgeValue is the bar fraction computed there.
            /// </summary>
            public void FillData(int rank, int photoId, int level, string name, int damgeValue, float progressDamgeValue, bool showVip)
            {
                UIUtils.SetActive(Go, true);
                ImgPhoto.SetIcon(photoId);
                // Ranks below 10 use one centre sprite, with no special medal sprites for 1 to 3.
                // From 10 up the rank splits into digits: 47 shows "UINewIcon4" left and
                // "UINewIcon7" right.
                if (rank < 10)
                {
                    rankLeft.SetVisible(false);
                    rankRight.SetVisible(false);
                    rankCenter.SetVisible(true);
                    rankCenter.SetSpriteByName("UINewIcon" + rank.ToString());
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

                LabelLevel.SetText(level.ToString());
                LabelName.SetText(name);
                LabelDamage.SetText(damgeValue.ToString());
                ProgressDamage.SetValue(progressDamgeValue);
                VipIMage.Visible = showVip;
            }

            public void ClearData()
            {
                UIUtils.SetActive(Go, false);
            }

            /// <summary>
            /// Destroys image and progress bar widgets and drops references; the labels are only
            /// set to null.
            /// </summary>
            public void Release()
            {
                Go = null;
                if (ImgPhoto != null)
                {
                    ImgPhoto.Destroy();
                    ImgPhoto = null;
                }
                if (ImgVip != null)
                {
                    ImgVip.Destroy();
                    ImgVip = null;
                }
                if (ProgressDamage != null)
                {
                    ProgressDamage.Destroy();
                    ProgressDamage = null;
                }
                if (VipIMage != null)
                {
                    VipIMage.Destroy();
                    VipIMage = null;
                }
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
                LabelLevel = null;
                LabelName = null;
            }
        }

        private const string UITabName = "LJHeroList";
        private const string ItemName = "LJUIButtonRecordList";

        /// <summary>
        /// Scroll view that hosts one item per damage entry. It is found once in IntialValues.
        /// </summary>
        LJUIScrollist _scrollMember;

        List<LJUIPanelAllianceDamageList.MemberWrapper> _members = new List<LJUIPanelAllianceDamageList.MemberWrapper>();

        public LJUIPanelAllianceDamageList(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            _scrollMember = FindWidget<LJUIScrollist>("ScrollPanel");
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
                return false;
            return true;
        }

        public override void Destroy()
        {
            // While the scale is not done, only delayDestroy is set. The release below runs only
            // when isScaleDone is true.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            _scrollMember = null;
            if (_members != null)
            {
                for (int i = 0; i < _members.Count; ++i)
                {
                    _members[i].Release();
                    _members[i] = null;
                }
                _members.Clear();
                _members = null;
            }
            base.Destroy();
        }

        public void FillData(List<LJFighterDamageInfo> infos)
        {
            // Old items and wrappers are cleared before the null check, so a null list leaves the
            // scroll view empty.
            _scrollMember.ClearItem();
            _members.Clear();
            if (infos == null)
                return;

            int num = infos.Count;
            if (num > 0)
            {
                // Items are created in one batch, then each is located under this panel's
                // transform by ItemName plus its index.
                _scrollMember.CreateItems(num, ItemName);
                for (int i = 0; i < num; ++i)
                {
                    string itemUIName = ItemName + i;
                    MemberWrapper memberInfo = new MemberWrapper();
                    memberInfo.Go = FindChild(itemUIName, cachedTransform, false).gameObject;

                    memberInfo.ImgPhoto = _scrollMember.FindWidget<LJUIImage>(itemUIName, "LJUIImageHeroIcon");
                    memberInfo.rankLeft = _scrollMember.FindWidget<LJUIImage>(itemUIName, "LJUIImageRankBig3");
                    memberInfo.rankRight = _scrollMember.FindWidget<LJUIImage>(itemUIName, "LJUIImageRankBig2");
                    memberInfo.rankCenter = _scrollMember.FindWidget<LJUIImage>(itemUIName, "LJUIImageRankBig4");
                    memberInfo.LabelLevel = _scrollMember.FindWidget<LJUILabel>(itemUIName, "LJUILabelLevelInfo");
                    memberInfo.LabelName = _scrollMember.FindWidget<LJUILabel>(itemUIName, "LJUILabelName");
                    memberInfo.LabelDamage = _scrollMember.FindWidget<LJUILabel>(itemUIName, "LJUILabelFigure");
                    memberInfo.ProgressDamage = _scrollMember.FindWidget<LJUIProgressBar>(itemUIName, "LJUIProgressHeroMp");
                    memberInfo.VipIMage = _scrollMember.FindWidget<LJUIImage>(itemUIName, "LJUIImageVip");

                    _members.Add(memberInfo);
                }

                // The first entry's damage becomes the reference for every bar, so the bars read
                // as fractions of the first row.
                float topDamage = 0f;
                for (int i = 0; i < num; ++i)
                {
                    LJFighterDamageInfo damageInfo = infos[i];
                    if (i == 0)
                        topDamage = damageInfo.DamageValue;
                    bool showVip = damageInfo.FighterInfo.VipRank != LJVipRankEnum.None;
                    // Because topDamage is a float, the division is floating point. A top damage
                    // of 2000 and an entry of 500 give 0.25, and the first row gets 1 whenever its
                    // damage is non-zero.
                    _members[i].FillData(i + 1, damageInfo.FighterInfo.CharIconId, damageInfo.FighterInfo.CharLevel,
                        damageInfo.FighterInfo.CharName, damageInfo.DamageValue, damageInfo.DamageValue / topDamage, showVip);
                }
                // Lays out the rebuilt items once all rows are filled.
                _scrollMember.RefreshLayout();
            }
        }
    }
}
