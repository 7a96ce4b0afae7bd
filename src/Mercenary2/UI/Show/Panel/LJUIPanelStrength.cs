/*
 * Shows an equipment strengthening panel: name, icon, quality frame, up to six attribute rows
 * comparing old and new values, and five star slots. IntialValues finds the widgets by name and
 * hides the rows and stars. SetData with LJUIDataEquip fills them, taking attribute rows from the
 * LJUIDataEquip singleton instead of the passed object, lays out the attribute group at once and
 * the item group one frame later. The star display comes from quality and current magic experience
 * through LJUIUtils. Destroy is put off while the scale animation is unfinished.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Behaviour;
using UnityEngine;
using Cymevel.Mercenary2.Data;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelStrength : LJUIPanel
    {
        private class ProperyUIElement
        {
            public LJUILabel oldAttLabel;
            public LJUILabel newAttLabel;
            public LJUIImage arrowImage;
        }

        #region 事件名
        public const string StrengthBtnEvent = "StrengthBtnEvent";
        #endregion

        /*属性属性变化个数*/
        byte AttCount = 6;

        /// <summary>
        /// Full, half and empty stars are three image layers of five slots each, matched by index.
        /// </summary>
        private LJUIImage[] stars = new LJUIImage[5];
        private LJUIImage[] halfStars = new LJUIImage[5];
        private LJUIImage[] emptyStars = new LJUIImage[5];

        LJUIImage iconImage;
        LJUIImage sideImage;
        LJUILabel nameLabel;
        LJUILabel levelLabel;
        LJUIButton attachBtn;
        LJUILabel descLabel;

        List<ProperyUIElement> attUIelments = new List<ProperyUIElement>();

        public LJUIPanelStrength(int id)
            : base(id)
        {

        }

        public override void IntialValues()
        {
            iconImage = base.FindWidget<LJUIImage>("LJUIImageEquipIcon");
            nameLabel = base.FindWidget<LJUILabel>("LJUILabelEquipName");
            levelLabel = base.FindWidget<LJUILabel>("LJUILabelEquipNumber");
            attachBtn = base.FindWidget<LJUIButton>("LJUIButtonSumUp");
            descLabel = base.FindWidget<LJUILabel>("LJUILabelInfo");
            sideImage = base.FindWidget<LJUIImage>("LJUIImageEquipSide");

            attachBtn.AddMsgHandler(OnStrengthBtnClick);
            descLabel.SetVisible(false);

            // Row widgets are found by suffix, such as "LJUILabelEquipInfo3" for the third row,
            // and start hidden.
            for (int i = 1; i <= AttCount; i++)
            {
                ProperyUIElement pe = new ProperyUIElement();
                pe.oldAttLabel = base.FindWidget<LJUILabel>("LJUILabelEquipInfo" + i);
                pe.oldAttLabel.SetVisible(false);
                pe.arrowImage = base.FindWidget<LJUIImage>("LJUIImageArrow" + i);
                pe.arrowImage.SetVisible(false);
                pe.newAttLabel = base.FindWidget<LJUILabel>("LJUILabelEquipNewInfo" + i);
                pe.newAttLabel.SetVisible(false);
                attUIelments.Add(pe);
            }

            for (int i = 0; i < stars.Length; i++)
            {
                // The index is appended after a prefix ending in "1", so i = 0 finds
                // "LJUIImageStar11".
                stars[i] = base.FindWidget<LJUIImage>("LJUIImageStar1" + (i + 1));
            }
            for (int i = 0; i < halfStars.Length; i++)
            {
                halfStars[i] = base.FindWidget<LJUIImage>("LJUIImageHalfStars1" + (i + 1));
            }
            for (int i = 0; i < emptyStars.Length; i++)
            {
                emptyStars[i] = base.FindWidget<LJUIImage>("LJUIImageLittleStars1" + (i + 1));
            }

            // A value of 0 hides every full and half star until data arrives.
            SetStar(0);
        }

        #region 数据提交
        public override bool SetData(LJUIData data)
        {
            if (base.SetData(data))
            {
                if (data is LJUIDataEquip)
                {
                    UpdateInfo((LJUIDataEquip)data);
                }
                else if (data is LJUIDataEquipUI)
                {

                }

                return true;
            }
            return false;
        }

        private void UpdateInfo(LJUIDataEquip data)
        {
            LJDtEquipment equip = data.equip;

            nameLabel.SetTextByKeyWord(equip.Tab.Name,string.Empty,string.Empty);
            iconImage.SetIcon(equip.Tab.IconResId);
            sideImage.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.Equip, equip.Tab.Quality));

            // Rows come from the singleton, not from the data argument; rows beyond the list's
            // count are hidden.
            List<StrenAttUIInfo> attrInfos = LJUIDataEquip.Instance.attrUIInfo;
            for (int i = 0; i < AttCount; i++)
            {
                ProperyUIElement pe = attUIelments[i];
                if (i < attrInfos.Count)
                {
                    StrenAttUIInfo attInfo = attrInfos[i];
                    pe.oldAttLabel.SetText(attInfo.OldAttr);
                    pe.newAttLabel.SetText(attInfo.NewAttr);
                    pe.oldAttLabel.SetVisible(true);

                    // The arrow appears only when there is a new value, but the new label is shown
                    // either way.
                    if (string.IsNullOrEmpty(attInfo.NewAttr))
                    {
                        pe.arrowImage.SetVisible(false);
                    }
                    else
                    {
                        pe.arrowImage.SetVisible(true);
                    }

                    pe.newAttLabel.SetVisible(true);
                }
                else
                {
                    pe.oldAttLabel.SetVisible(false);
                    pe.arrowImage.SetVisible(false);
                    pe.newAttLabel.SetVisible(false);
                }

            }
                        
            UIUtils.LayoutChild(FindChild("LJUIAttribute", cachedTransform, false), false);

            // The second layout runs one frame later through the delay system, after the first
            // layout has been applied.
            LJBhvDelaySystem.Instance.DelayFrame(SetPos, 1);

            UpdateStars(equip.Tab.Quality, equip.CurMagicExp);
        }

        private void SetPos()
        {
            UIUtils.LayoutChild(FindChild("LJUIItem1", cachedTransform, false), false);
        }

        private void OnStrengthBtnClick(System.Object obj)
        {
            SendMessage(StrengthBtnEvent);
        }

        /// <summary>
        /// Shows empty outlines equal to the quality when it is above 1, otherwise none. With zero
        /// experience only the filled stars are hidden and the outlines remain. Otherwise the count
        /// is claAddSymbols, less half a star when canAddCount is nonzero, floored at zero;
        /// claAddSymbols 3 with canAddCount 2 gives 2.5.
        /// </summary>
        private void UpdateStars(byte quality, int curExp)
        {
            if (quality > 1)
            {
                SetMaxStar(quality);
            }
            else
            {
                SetMaxStar(0);
            }

            int addCount;
            int canAddCount;
            float curStar;
            byte claAddSymbols;
            LJUIUtils.Instance.GetAttachMagicInfoByCurExp(quality, curExp, out canAddCount, out claAddSymbols, out curStar, out addCount);//计算附魔信息

            if (curExp == 0)
            {
                HideAllStar();

                return;
            }

            float realStar = claAddSymbols;

            if (canAddCount != 0)
            {
                realStar -= 0.5f;
            }

            realStar = realStar < 0 ? 0 : realStar;

            SetStar(realStar);
        }

        /// <summary>
        /// The first quality slots show an outline; quality 3 shows slots 0 to 2.
        /// </summary>
        private void SetMaxStar(byte quality)
        {
            for (int i = 0; i < emptyStars.Length; i++)
            {
                if (i < quality)
                {
                    emptyStars[i].SetVisible(true);
                }
                else
                {
                    emptyStars[i].SetVisible(false);
                }
            }
        }

        private void HideAllStar()
        {
            for (int i = 0; i < stars.Length; i++)
            {
                halfStars[i].SetVisible(false);
                stars[i].SetVisible(false);
            }
        }

        /// <summary>
        /// A half value such as 2.5 is moved to 3, so slots 0 to 2 pass the full-star test, and
        /// slot 2 (3 - 1) then swaps its full star for a half one, leaving two full and a half.
        /// Only exact half steps produce a half star; 2.3 becomes 2.8 and shows three full stars.
        /// </summary>
        private void SetStar(float star)
        {
            bool isNeedSetHalf = false;

            int value = Mathf.FloorToInt(star);

            if (value < star)
            {
                isNeedSetHalf = true;
                star = star + 1;
                star = star - 0.5f;
            }

            for (int i = 0; i < stars.Length; i++)
            {
                halfStars[i].SetVisible(false);               

                if (i < star)
                {
                    stars[i].SetVisible(true);
                }
                else
                {
                    stars[i].SetVisible(false);
                }

                if (i == star - 1 && isNeedSetHalf)
                {
                    stars[i].SetVisible(false);
                    halfStars[i].SetVisible(true);
                }
            }
        }
        #endregion

        /// <summary>
        /// While the scale animation is running it only sets delayDestroy and returns; widget
        /// references are cleared after that.
        /// </summary>
        public override void Destroy()
        {
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            iconImage = null;
            sideImage = null;
            nameLabel = null;
            levelLabel = null;
            attachBtn = null;
            descLabel = null;
            stars = null;
            halfStars = null;
            attUIelments.Clear();

            base.Destroy();
        }
    }
} 
