/*
 * Drives the equipment detail panel. On show it queries the player's bag, fills the shared
 * equipUIData from the equipment config, and builds the attribute text from localized names. It
 * then sets the button mode from how many of the item are owned and whether it has a recipe. The
 * button either opens the crafting info panel when none are owned or sends a put-on operation for
 * the selected hero and slot. Bag change notices repeat the fill with the changed player data
 * instead of querying again.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicCompose : LJUILogic
    {
        LJUIPanelCompose composePanel;
        LJDtEquipCfg equipCfg;
        /// <summary>
        /// Looked up by GetString through the hash code of the key string.
        /// </summary>
        LJDtCLanguageCnCfg languageCnCfg;
        LJDtPlayerMe pdt;
        public LJUILogicCompose(byte id, LJUIPanel panel)
            : base(id, panel)
        {

        }
        /// <summary>
        /// Requests the equipment and language tables and subscribes to player changes; if base
        /// initialisation fails, this is skipped and false is returned.
        /// </summary>
        protected override bool Initial()
        {
            if (base.Initial())
            {
                composePanel = (LJUIPanelCompose)this.Panel;
                Panel.AddMsgHandler(OnPanelMsgHandler);

                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgEquipment, OnEquipDataOk, new LJData.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgLanguage, OnLanguageDataOk, new LJData.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
                
                return true;
            }
            return false;
        }

        /// <summary>
        /// Apart from lifecycle events, only the compose button string is handled; other strings
        /// are ignored.
        /// </summary>
        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                LJUIDefine.PanelBaseMessage msg = (LJUIDefine.PanelBaseMessage)obj;
                if (msg == LJUIDefine.PanelBaseMessage.PanelShow)
                {
                    UpdateEquipInfo();
                }
                else if (msg == LJUIDefine.PanelBaseMessage.PanelAutoHide ||
                    msg == LJUIDefine.PanelBaseMessage.PanelHide)
                {
                    // Hides ComposeUI and ComposeInfoUI together.
                    OnClose();
                }
                else if (msg == LJUIDefine.PanelBaseMessage.PanelDestory)
                {
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
                }
            }
            else if (obj is String)
            {
                String str = (String)obj;
                if (str.CompareTo("ComposeBtnClickEvent") == 0)
                {
                    OnComposeBtnClick();
                }
            }
        }

        private void OnClose()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.ComposeUI));
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.ComposeInfoUI));
        }

        private void UpdateEquipInfo()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnGetBagInfo, new LJDtPlayerMe.QPBag()));
        }

        /// <summary>
        /// Sums Number across every matching bag stack as an int, returning 0 when none match; pdt
        /// must already be set.
        /// </summary>
        private int GetItemNumber(int itemId)
        {
            int ret = 0;
            List<LJDtBagItem> itemInfos = pdt.BagItems.FindAll((LJDtBagItem bagItem) =>
            {
                return bagItem.ItemId == itemId;
            });
            foreach (LJDtBagItem bagItem in itemInfos)
            {
                ret += bagItem.Number;
            }
            return ret;
        }

        /// <summary>
        /// Non-player data leaves the panel as it was. Without a selected equipment the panel is
        /// still refreshed with unchanged data. When the equipment row is missing, only Number is
        /// updated and BtnText keeps its previous value.
        /// </summary>
        private void OnGetBagInfo(LJData data)
        {
            pdt = data as LJDtPlayerMe;
            if (pdt != null)
            {
                LJDtEquipment equipment = LJUIDataEquip.Instance.equip;
                EquipUIData uiData = LJUIDataEquip.Instance.equipUIData;
                int num = equipment != null ? GetItemNumber(equipment.Id) : 0;
                if (equipment != null)
                {
                    uiData.Number = GetItemNumber(equipment.Id);
                    LJDtEquipTab equipTab = equipCfg.GetTab(equipment.Id) as LJDtEquipTab;
                    if (equipTab != null)
                    {
                        uiData.Name = equipTab.Name;
                        uiData.DBDesc = equipTab.Desc;
                        uiData.Quality = equipTab.Quality;
                        uiData.IconId = equipTab.IconResId;
                        string desc = string.Empty;
                        Dictionary<byte, float> attrs = equipTab.AttrTypes;
                        foreach (KeyValuePair<byte, float> attr in attrs)
                        {
                            // Turns the attribute key into an AttrEnum value by adding 2000, so
                            // key 1 becomes 2001 and key 5 becomes 2005. The enum name is
                            // localized, and each line reads as the name, " +", the value and a
                            // newline.
                            AttrEnum type = (AttrEnum)(attr.Key + 2001 - 1);
                            desc += string.Format("{0}{1}{2}{3}", GetString(type.ToString()), " +", attr.Value, "\n");
                        }
                        uiData.Desc = desc;
                        // Owned items show Equip; unowned items without a recipe show GainWays;
                        // otherwise Formula. The recipe is read from equipment.Tab, not from
                        // equipTab.
                        if (num != 0)
                        {
                            LJUIDataEquip.Instance.BtnText = ButtonText.Equip;
                        }
                        else if (equipment.Tab.MergeFormula == null ||
                            equipment.Tab.MergeFormula.Count == 0)
                        {
                            LJUIDataEquip.Instance.BtnText = ButtonText.GainWays;
                        }
                        else
                        {
                            LJUIDataEquip.Instance.BtnText = ButtonText.Formula;
                        }
                    }
                }
                this.composePanel.SetData(LJUIDataEquip.Instance);
            }
        }

        private void OnEquipDataOk(LJData data)
        {
            equipCfg = data as LJDtEquipCfg;
        }

        private void OnLanguageDataOk(LJData data)
        {
            languageCnCfg = data as LJDtCLanguageCnCfg;
        }

        /// <summary>
        /// A key with no row returns an empty string, so the attribute line then starts with " +".
        /// </summary>
        private string GetString(string str)
        {
            LJDtCLanguageCnTab tab = languageCnCfg.GetTab(str.GetHashCode()) as LJDtCLanguageCnTab;
            if (tab == null)
            {
                return string.Empty;
            }
            return tab.KeyShow;
        }

        /// <summary>
        /// With none owned, opens ComposeInfoUI as non-modal and not auto-closing, then pushes the
        /// animation data. Otherwise it puts the equipment on the current hero at the clicked slot
        /// and hides only ComposeUI.
        /// </summary>
        private void OnComposeBtnClick()
        {
            EquipUIData uiData = LJUIDataEquip.Instance.equipUIData;
            if (uiData.Number == 0)
            {
                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                arg.IsCloseAuto = false;
                arg.IsModel = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.ComposeInfoUI, arg));
                this.composePanel.SetData(LJUIDataComAnimAction.Instance);
            }
            else
            {
                LJDtPlayer.OPPutOnEquip data = new LJDtPlayer.OPPutOnEquip();
                data.HeroId = LJUIDataHero.Instance.heroInfo.Id;
                data.Pos = (EquipPosEnum)LJUIDataHero.Instance.ClickEquipPos;
                data.EquipId = LJUIDataEquip.Instance.equip.Id;
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, data));
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.ComposeUI));
            }
        }

        /// <summary>
        /// Passes the changed player data straight to OnGetBagInfo, once per bag change notice,
        /// without a new query.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (data is LJDtPlayerMe)
            {
                foreach (LJDtOperationParam param in changeParams)
                {
                    if (param is LJDtPlayerMe.OPBagChangeNotice)
                    {
                        OnGetBagInfo((LJDtPlayerMe)data);
                    }
                }
            }
        }

    }
    
}
