/*
 * Item detail panel: it fills labels and images from the bag item the player clicked, and it
 * reports its three buttons as named messages. IntialValues must run first, because it finds every
 * widget by name and wires the button handlers that turn clicks into SendMessage calls. SetData
 * only updates content for LJUIDataBag payloads. It reads curClickItem, which pairs the bag entry
 * with a table row: an LJDtEquipTab for equipment and an LJDtPItemTab otherwise. It then re-lays
 * out the LJUIItem1 child. Show plays the open animation only when the panel was not already
 * showing.
 */
using System.Collections.Generic;
using UnityEngine;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;


namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// 道具详情界面
    /// </summary>
    public class LJUIPanelItemInfo : LJUIPanel
    {
        /// <summary>
        /// Listeners match on these string values, not on the constant names, so the Use button is
        /// reported as "CreateBtnClickEvent".
        /// </summary>
        public const string SellBtnClickEvent   = "SellBtnClickEvent";
        public const string UseBtnClickEvent    = "CreateBtnClickEvent";
        public const string DetailBtnClickEvent = "DetailBtnClickEvent";

        LJUILabel nameLabel;
        LJUILabel numLabel;
        LJUILabel addDescLabel;
        LJUILabel dbLabel;
        LJUILabel costLabel;
        LJUIButton sellBtn;
        LJUIButton useBtn;
        LJUIButton detailBtn;
        LJUIImage iconImage;
        /// <summary>
        /// sideImage gets a sprite chosen by item type and quality. fragImage marks fragment items.
        /// </summary>
        LJUIImage sideImage;
        LJUIImage fragImage;
        LJUIImage heroFragImage;

        public LJUIPanelItemInfo(int id)
            : base(id)
        {

        }

        /// <summary>
        /// Each name must exist under the panel, because the three buttons are used directly to
        /// attach click handlers.
        /// </summary>
        public override void IntialValues()
        {
            nameLabel = FindWidget<LJUILabel>("LJUILabelEquipName");
            numLabel = FindWidget<LJUILabel>("LJUILabelEquipNumber");
            addDescLabel = FindWidget<LJUILabel>("LJUILabelEquipInfo");
            dbLabel = FindWidget<LJUILabel>("LJUILabelIntroduce");
            costLabel = FindWidget<LJUILabel>("LJUILabelSellNumber");
            sellBtn = FindWidget<LJUIButton>("LJUIButtonSell");
            useBtn = FindWidget<LJUIButton>("LJUIButtonUse");
            iconImage = FindWidget<LJUIImage>("LJUIImageEquipIcon");
            detailBtn = FindWidget<LJUIButton>("LJUIButtonInfo");
            sideImage = FindWidget<LJUIImage>("LJUIImageEquipSide");
            fragImage = FindWidget<LJUIImage>("LJUIImageChipIcon1");
            heroFragImage = FindWidget<LJUIImage>("LJUIImageSoulIcon1");
            // 设置点击事件
            useBtn.AddMsgHandler(OnUseBtnClick);
            sellBtn.AddMsgHandler(OnSellBtnClick);
            detailBtn.AddMsgHandler(OnDetailBtnClick);
           
        }
        
        private void OnSellBtnClick(object obj)
        {
            SendMessage(SellBtnClickEvent);
        }

        private void OnUseBtnClick(object obj)
        {
            SendMessage(UseBtnClickEvent);
        }

        private void OnDetailBtnClick(object obj)
        {
            SendMessage(DetailBtnClickEvent);
        }

        public override bool SetData(LJUIData data)
        {
            // Content changes only when the base accepts the data. Other LJUIData types still
            // return true and leave the view unchanged.
            if (base.SetData(data))
            {
                if (data is LJUIDataBag )
                {
                    UpdateItemInfo((data as LJUIDataBag).curClickItem);
                    // LayoutChild runs after the labels are filled, so it works on the new text.
                    UIUtils.LayoutChild(FindChild("LJUIItem1",cachedTransform));
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The use button starts hidden and only the non-equipment branch can show it. The item
        /// type decides which table the text comes from.
        /// </summary>
        private void UpdateItemInfo(ClickItemInfo itemInfo)
        {
            LJDtBagItem bagItem = itemInfo.curClickItem;
            numLabel.SetText (bagItem.Number.ToString ());
            string name     = string.Empty;
            string addDesc  = string.Empty;
            int cost        = bagItem.Number;
            string dbDesc   = string.Empty;
            string costStr  = "0";
            useBtn.Visible = false;
            // The nine types listed here hide the detail button. Every other type, equipment
            // included, shows it.
            if (itemInfo.curClickItem.ResType == LJItemTypeEnum.CharExp ||
                itemInfo.curClickItem.ResType == LJItemTypeEnum.Gold ||
                itemInfo.curClickItem.ResType == LJItemTypeEnum.HeroExp ||
                itemInfo.curClickItem.ResType == LJItemTypeEnum.MagicAdd ||
                itemInfo.curClickItem.ResType == LJItemTypeEnum.Box ||
                itemInfo.curClickItem.ResType == LJItemTypeEnum.Key ||
                itemInfo.curClickItem.ResType == LJItemTypeEnum.Crystal ||
                itemInfo.curClickItem.ResType == LJItemTypeEnum.Relive ||
                itemInfo.curClickItem.ResType == LJItemTypeEnum.FighteReel)
            {
                detailBtn.Visible = false;
            }
            else
            {
                detailBtn.Visible = true;
            }

            // For equipment, the attribute map becomes the add-on description and the story label
            // is hidden.
            if(itemInfo.curClickItem.ResType == LJItemTypeEnum.Equip)
            {
                useBtn.Visible = false;
                LJDtEquipTab equipTab = itemInfo.tab as LJDtEquipTab;
                name = equipTab.Name;
                costStr = UIUtils.SpliteStr(equipTab.SellMoneys, '|', 1);
                string str = string.Empty;
                Dictionary<byte, float> dic = equipTab.AttrTypes;
                int index = 0;
                foreach (var item in dic)
                {
                    // Attribute keys are offset into AttrEnum, so key 1 becomes 2001 and key 3
                    // becomes 2003. The enum name is then used as the key for LJUIUtils.GetString.
                    AttrEnum attr = (AttrEnum)(ushort)(item.Key + 2001 - 1);
                    // Every line except the last ends in a newline, so {1: 10, 3: 5} gives "<name
                    // of 2001> +10\n<name of 2003> +5".
                    if(index == dic.Count - 1)
                    {
                        str += string.Format("{0}{1}{2}",
                            LJUIUtils.Instance.GetString(attr.ToString()), " +", item.Value);
                    }
                    else
                    {
                        str += string.Format("{0}{1}{2}{3}",
                            LJUIUtils.Instance.GetString(attr.ToString()), " +", item.Value, "\n");
                    }
                    index ++ ;
                }
                dbDesc = equipTab.Desc;
                addDesc = str;
                dbLabel.SetVisible(false);
            }
            else
            {
                // Non-equipment items show Use only when both LJUIDataBag checks pass for the
                // type.
                if (LJUIDataBag.IsCustomItem(bagItem.ResType) && LJUIDataBag.IsCanUse(bagItem.ResType))
                {
                    useBtn.Visible = true;
                }
                // Here the tab is treated as LJDtPItemTab, and its DescStory fills the visible
                // story label.
                LJDtPItemTab tab = itemInfo.tab as LJDtPItemTab;
                name = tab.Name;
                addDesc = tab.Desc;
                costStr = UIUtils.SpliteStr(tab.SellMoneys, '|', 1);
                dbDesc = tab.DescStory;
                dbLabel.SetVisible(true);
            }
            nameLabel.SetTextByKeyWord(name);
            // cost holds the item count, not a price; the price text goes to costLabel.
            numLabel.SetText(cost.ToString ());
            addDescLabel.SetTextByKeyWord(addDesc);
            dbLabel.SetTextByKeyWord (dbDesc);
            costLabel.SetText(costStr);
            iconImage.SetIcon(bagItem.iconResId);

            // The fragment marker shows for both Frag and HeroFrag. heroFragImage is hidden in
            // both branches.
            if (bagItem.ResType == LJItemTypeEnum.Frag || bagItem.ResType == LJItemTypeEnum.HeroFrag)
            {
                fragImage.SetVisible (true);
                heroFragImage.SetVisible (false);
            } 
            else 
            {
                fragImage.SetVisible (false);
                heroFragImage.SetVisible (false);
            }

            sideImage.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(bagItem.ResType, (byte)bagItem.Quality));
        }

        /// <summary>
        /// isShow is read before base.Show, so the branch reflects whether the panel was already
        /// open. A first opening plays the open clip, while a repeat call sends PanelShow instead.
        /// </summary>
        public override bool Show(Message.LJMsgUIShow.MsgArg arg)
        {
            bool flag = isShow;
            if (base.Show(arg))
            {
                if (!flag)
                {
                    PlayAnimation("LJUIPanelEquipInfo", "LJUIPanelEquipInfo_open");
                }
                else
                {
                    SendMessage(LJUIDefine.PanelBaseMessage.PanelShow);
                }
                return true;
            }
            return false;
        }
    }


}
