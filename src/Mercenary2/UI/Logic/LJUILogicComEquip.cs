/*
 * Drives the equipment detail panel. On init it asks the data layer for the equipment and language
 * tables and subscribes to player data changes. When the panel shows, it queries the player's bag
 * and fills LJUIDataEquip.Instance.equipUIData with the owned count, table fields and an attribute
 * text, then passes the shared data to the panel. The equip button either sends a put-on operation
 * for the chosen hero slot or shows a level error. A put-on notice from player data hides the
 * panel, and the change subscription is dropped when the panel is destroyed.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicComEquip : LJUILogic
    {
        private LJUIPanelComEquip comEquipPanel;
        private LJDtEquipCfg equipCfg;
        private LJDtCLanguageCnCfg languageCnCfg;
        public LJUILogicComEquip(byte id, LJUIPanel panel) : base(id, panel)
        {
        }

        /// <summary>
        /// Returns false without registering anything if the base setup fails. The table replies
        /// arrive through callbacks, so equipCfg and languageCnCfg stay null until OnEquipDataOk
        /// and OnLanguageDataOk have run.
        /// </summary>
        protected override bool Initial()
        {
            if (base.Initial())
            {
                comEquipPanel = (LJUIPanelComEquip)Panel;
                Panel.AddMsgHandler(OnPanelMsgHandler);
                //装备表数据,显示icon
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtCfgEquipment, OnEquipDataOk, new LJData.QPAll()));
                //语言表数据,显示属性名称
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtCfgLanguage, OnLanguageDataOk, new LJData.QPAll()));
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnEquipOk));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Messages arrive either as a boxed panel lifecycle value or as an event name string; any
        /// other object is ignored.
        /// </summary>
        void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                var info = (LJUIDefine.PanelBaseMessage) (int) obj;
                if (info == LJUIDefine.PanelBaseMessage.PanelShow)
                {
                    UpdateEquipInfo();
                }
                else if (info == LJUIDefine.PanelBaseMessage.PanelAutoHide)
                {
                    LJGame.Instance.SendMessage(this, MsgTarget.UI,
                        new LJMsgUIHide((byte)LJUIDefine.PanelId.Equip));
                }
                else if (info == LJUIDefine.PanelBaseMessage.PanelDestory)
                {
                    // Removes the handler added in Initial, so OnEquipOk stops firing once the
                    // panel is gone.
                    LJGame.Instance.SendMessage(this, MsgTarget.Data,
                        new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, OnEquipOk));
                }
            }
            else if (obj is string)
            {
                var recId = (string)obj;
                if (recId.CompareTo(LJUIPanelComEquip.EquipBtnClickEvent) == 0)
                {
                    OnEquipBtnClick();
                }
            }
        }

        void OnEquipDataOk(LJData data)
        {
            equipCfg = data as LJDtEquipCfg;
        }

        void OnLanguageDataOk(LJData data)
        {
            languageCnCfg = data as LJDtCLanguageCnCfg;
        }

        void UpdateEquipInfo()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
               new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnGetBagInfo, new LJDtPlayerMe.QPBag()));
        }

        /// <summary>
        /// Adds up the Number of every bag stack whose ItemId matches, because one item can occupy
        /// several stacks; for example, stacks of 3 and 4 give 7, and no match gives 0.
        /// </summary>
        ushort GetItemCount(List<LJDtBagItem> bag, uint id)
        {
            ushort num = 0;
            List<LJDtBagItem> items = bag.FindAll((LJDtBagItem bagItem) => { return bagItem.ItemId == id; });
            foreach (LJDtBagItem item in items)
            {
                num += (ushort)item.Number;
            }
            return num;
        }

        /// <summary>
        /// If the query returns no player data or no equipment is selected, the display fields keep
        /// their old values, but the panel still receives SetData. The table lookup reads equipCfg,
        /// so the equipment table has to have arrived first.
        /// </summary>
        void OnGetBagInfo(LJData data)
        {
            LJDtPlayerMe dbBag = data as LJDtPlayerMe;
            if (dbBag != null)
            {
                LJDtEquipment equip = LJUIDataEquip.Instance.equip;
                EquipUIData equipUIData = LJUIDataEquip.Instance.equipUIData;
                if (equip != null)
                {
                    equipUIData.Number = GetItemCount(dbBag.BagItems, equip.Id);
                    LJDtEquipTab tab = equipCfg.GetTab(equip.Id) as LJDtEquipTab;
                    if (tab != null)
                    {
                        equipUIData.Name = tab.Name;
                        equipUIData.DBDesc = tab.Desc;
                        equipUIData.Quality = tab.Quality;
                        equipUIData.IconId = tab.IconResId;
                        string desc = string.Empty;
                        Dictionary<byte, float> attrTypes = tab.AttrTypes;
                        int i = 0;
                        foreach (KeyValuePair<byte, float> kv in attrTypes)
                        {
                            i++;
                            // Table attribute keys start at 1, and AttrEnum.StrengthTotal is where
                            // stats begin, so key 1 maps to Increase and key 2 to the next member.
                            AttrEnum key = (AttrEnum)((ushort)(kv.Key + (int)AttrEnum.StrengthTotal) - 1);
                            // Every attribute except the last ends with a newline, so two entries
                            // with values 5 and 3 produce "A +5\nB +3" with no trailing line
                            // break.
                            if (i != attrTypes.Count)
                                desc += string.Format("{0}{1}{2}{3}", GetString(key.ToString()), " +", kv.Value, "\n");
                            else
                                desc += string.Format("{0}{1}{2}", GetString(key.ToString()), " +", kv.Value);
                        }
                        equipUIData.Desc = desc;
                    }
                }
            }
            comEquipPanel.SetData(LJUIDataEquip.Instance);
        }

        /// <summary>
        /// Finds the language row by the hash code of the given string and returns its display
        /// text; the caller passes AttrEnum member names.
        /// </summary>
        string GetString(string str)
        {
            LJDtCLanguageCnTab tab = languageCnCfg.GetTab(str.GetHashCode()) as LJDtCLanguageCnTab;
            return tab.KeyShow;
        }

        /// <summary>
        /// Only reads CanToEquip and EquipLevel, which are set elsewhere. The put-on request takes
        /// the hero and slot chosen in LJUIDataHero and the equipment id from LJUIDataEquip.
        /// </summary>
        void OnEquipBtnClick()
        {
            if (LJUIDataEquip.Instance.CanToEquip)
            {
                LJDtPlayer.OPPutOnEquip param = new LJDtPlayer.OPPutOnEquip();
                param.HeroId = LJUIDataHero.Instance.heroInfo.Id;
                param.Pos = (EquipPosEnum)LJUIDataHero.Instance.ClickEquipPos;
                param.EquipId = LJUIDataEquip.Instance.equip.Id;
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
               new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, new LJDtOperationParam[] { param }));
            }
            else
            {
                // The required level goes in as the error's argument text.
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.ERR_EquipMustUnderPlayerLevel,LJUIDataEquip.Instance.EquipLevel.ToString());
            }
        }

        /// <summary>
        /// Sends one hide request for each put-on notice in the change list; any other change is
        /// ignored.
        /// </summary>
        void OnEquipOk(LJData data, List<LJDtOperationParam> changeParams)
        {
            LJDtPlayerMe dbPlayer = data as LJDtPlayerMe;
            if (dbPlayer != null)
            {
                foreach (LJDtOperationParam param in changeParams)
                {
                    if (param is LJDtPlayer.OPPutOnEquipNotice)
                    {
                        LJGame.Instance.SendMessage(this, MsgTarget.UI,
                        new LJMsgUIHide((byte)LJUIDefine.PanelId.Equip));
                    }
                }
            }
        }
    }
}
