/*
 * Fills a popup panel with up to four award slots from a list of goods passed in the show
 * argument, and closes it through a button. IntialValues finds the close button and hooks it up,
 * and Destroy releases that handler. Show first hides all four slots, then fills one slot per
 * award with an icon, a fragment marker, a quality frame and a "name xN" label. The private
 * helpers pick how each award type is drawn.
 */
using UnityEngine;
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelActivity4Awards : LJUIPanel
    {
        /// <summary>
        /// Set in IntialValues and may stay null if the named widget is absent, so every use checks
        /// it first.
        /// </summary>
        private LJUIButton m_CloseButton;
        
        public LJUIPanelActivity4Awards(int id) : base(id)
        {
        }

        public override void IntialValues()
        {
            base.IntialValues();
            m_CloseButton = FindWidget<LJUIButton>("LJUIImageButtonCurrent");

            if (m_CloseButton != null)
            {
                m_CloseButton.AddMsgHandler(Close);
            }
        }

        public override void Destroy()
        {
            // Nulling the field afterwards makes a second Destroy skip ClearMessage.
            base.Destroy();

            if (m_CloseButton != null)
            {
                m_CloseButton.ClearMessage();
            }

            m_CloseButton = null;
        }

        /// <summary>
        /// Returns false when the base refuses or no payload is given. Example: 6 awards set 4
        /// columns and fill slots 1–4, ignoring the rest; 2 awards set 2 columns and leave slots 3
        /// and 4 hidden.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
                return false;

            if (arg.obj == null)
                return false;

            List<LJGoodsInfo> awards = arg.obj as List<LJGoodsInfo>;

            cachedTransform.Find("LJUIpanelAward/LJUIAwardInfo").gameObject.GetComponent<UITable>().columns = Mathf.Min(awards.Count, 4);

            // Every slot is hidden first so slots filled by an earlier, longer list do not stay
            // visible.
            for (int i = 1; i <= 4; ++i)
            {
                string buttonName = "LJUIButtonAward" + i.ToString();
                cachedTransform.Find("LJUIpanelAward/LJUIAwardInfo/" + buttonName).gameObject.SetActive(false);
            }

            // Slot widgets are named with a 1-based suffix, so list index i maps to suffix i + 1.
            for (int i = 0; i < Mathf.Min(awards.Count, 4); i++)
            {
                string index = (i + 1).ToString();
                cachedTransform.Find("LJUIpanelAward/LJUIAwardInfo/LJUIButtonAward" + index).gameObject.SetActive(true);

                // Currency-like types are drawn on the "New" image by sprite name, and all other
                // types on the "Icon" image by icon ID. Only one of the two is visible per slot.
                if (IsSpriteImage(awards[i].TypeEnum))
                {
                    FindWidget<LJUIImage>("LJUIImageAwardIcon" + index).SetVisible(false);
                    FindWidget<LJUIImage>("LJUIImageAwardNew" + index).SetVisible(true);

                    SetIcon(FindWidget<LJUIImage>("LJUIImageAwardNew" + index), awards[i].TypeEnum, awards[i].ConfigId);
                }
                else
                {
                    FindWidget<LJUIImage>("LJUIImageAwardIcon" + index).SetVisible(true);
                    FindWidget<LJUIImage>("LJUIImageAwardNew" + index).SetVisible(false);
                    SetIcon(FindWidget<LJUIImage>("LJUIImageAwardIcon" + index), awards[i].TypeEnum, awards[i].ConfigId);
                }

                // The marker is hidden first because JudgeShowFragIcon can only turn it on, so a
                // reused slot would otherwise keep it.
                FindWidget<LJUIImage>("LJUIImageChipIcon" + index).SetVisible(false);
                JudgeShowFragIcon(FindWidget<LJUIImage>("LJUIImageChipIcon" + index), awards[i].TypeEnum, awards[i].ConfigId);

                byte quality = LJUIUtils.Instance.GetQualityByItemID(awards[i].ConfigId);

                // A quality of 0 is raised to 1 before the frame sprite is looked up by quality.
                if(quality== 0)
                {
                    quality = 1;
                }

                FindWidget<LJUIImage>("LJUIImageAwardSide" + index).SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.None, quality));

                int iconID = 0;
                int quality2 = 1;
                string itemname = string.Empty;
                LJItemTypeEnum itemtype = LJItemTypeEnum.None;

                // Names of equipment and items pass through GetString before display, while
                // currency names are used as GetMoneyNameByType returns them. Types matched by no
                // branch keep an empty name.
                bool needTrans = true;

                if (awards[i].TypeEnum == LJDropDownEnum.Equipment)
                {
                    LJDtEquipTab tab = LJUIUtils.Instance.GetEquipTab(awards[i].ConfigId);

                    if (tab != null)
                    {
                        iconID = tab.IconResId;
                        quality2 = tab.Quality;
                        itemname = tab.Name;
                        itemtype = LJItemTypeEnum.Equip;
                    }
                }
                else if (awards[i].TypeEnum == LJDropDownEnum.Item)
                {
                    LJDtPItemTab tab = LJUIUtils.Instance.GetItemTab(awards[i].ConfigId);

                    if(tab != null)
                    {
                        iconID = tab.IconResId;
                        quality2 = tab.Quality;
                        itemname = tab.Name;
                        itemtype = (LJItemTypeEnum)tab.Type;
                    }
                }
                else if (awards[i].TypeEnum == LJDropDownEnum.Diamond || awards[i].TypeEnum == LJDropDownEnum.DragonCoin
                    || awards[i].TypeEnum == LJDropDownEnum.Gold || awards[i].TypeEnum == LJDropDownEnum.RacePoint 
                    || awards[i].TypeEnum == LJDropDownEnum.XDL || awards[i].TypeEnum == LJDropDownEnum.CharExp || 
                    awards[i].TypeEnum == LJDropDownEnum.Diamond2 || awards[i].TypeEnum == LJDropDownEnum.VipExp)
                {
                    iconID = LJUIUtils.Instance.GetMoneyIconIDByType(awards[i].TypeEnum);
                    itemname = LJUIUtils.Instance.GetMoneyNameByType(awards[i].TypeEnum);

                    needTrans = false;
                }

                // Example: an award with Num 500 of a listed currency type shows as its money name
                // followed by " x500".
                string text = string.Format("{0} x{1}", needTrans? LJUIUtils.Instance.GetString(itemname) : itemname, awards[i].Num);

                FindWidget<LJUILabel>("LJUILabelAwardNum" + index).SetText(text);
            }
                          
            return true;
        }

        /// <summary>
        /// The argument is ignored. The panel is hidden by the fixed id 190 through the shared UI
        /// utility, not by this instance.
        /// </summary>
        private void Close(object obj)
        {
            LJUIUtils.Instance.HidePanel(190);
        }

        /// <summary>
        /// True for exactly eight currency-like types, the same set SetIcon draws by sprite name.
        /// </summary>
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
        /// Currency types get a sprite by name. Other types look up an icon ID from the config id,
        /// and an ID of -1 leaves the image as it was.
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
                    int iconID = LJUIUtils.Instance.GetIconIDByItemID(id);

                    if (iconID != -1)
                        image.SetIcon(iconID);
                    break;
            }
        }
        /// <summary>
        /// Turns the marker on only for an item whose table type is Frag or HeroFrag. A missing
        /// item table or any other type leaves the marker as the caller set it.
        /// </summary>
        void JudgeShowFragIcon(LJUIImage icon,LJDropDownEnum item, int id)
        {
            if (item == LJDropDownEnum.Item)
            {
                LJDtPItemTab itemtab = LJUIUtils.Instance.GetItemTab(id);
                if (null != itemtab)
                {
                    LJItemTypeEnum itemtype = (LJItemTypeEnum)itemtab.Type;
                    if (itemtype == LJItemTypeEnum.Frag || itemtype == LJItemTypeEnum.HeroFrag)
                    {
                        icon.SetVisible(true);
                    }
                }

            }
        }
    }
}
