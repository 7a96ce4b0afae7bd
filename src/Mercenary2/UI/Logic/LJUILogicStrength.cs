/*
 * Drives the equipment strengthening panel. Initialization hooks panel messages, sends four data
 * queries and subscribes to player data changes. Query replies fill the cached fields, and once
 * all four are present the data counts as ready and any show that came earlier is replayed.
 * Showing the panel, or a strength notice in player data, rebuilds the per-attribute rows in
 * LJUIDataEquip.Instance.attrUIInfo and hands them to the panel. A button string from the panel
 * either opens another UI or shows an error, and panel destroy removes the change subscription.
 */
using UnityEngine;
using System.Collections.Generic;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Data;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using LJUIDefine = Cymevel.Mercenary2.UI.LJUIDefine;


namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicStrength:LJUILogic
    {
        /// <summary>
        /// Each of these four cached data objects stays null until OnDataQuery receives a reply of
        /// its type.
        /// </summary>
        LJDtPNumberSettingCfg numCfg = null;
        LJUIPanelStrength strengthPanel = null;
        LJDtEquipCfg equipCfg = null;
        LJDtPlayerMe pdt = null;
        LJDtFunctionOpenCfg funCfg = null;
        /// <summary>
        /// Set once all four cached objects are non-null and never cleared in this class.
        /// </summary>
        bool isDataOk = false;
        /// <summary>
        /// Records that a show arrived before the data was ready, so OnDataQuery can build the rows
        /// later.
        /// </summary>
        bool isDelayShow = false;

        public LJUILogicStrength(byte id, LJUIPanel panel):base(id,panel)
        {

        }

        /// <summary>
        /// Returns false without registering anything if the base initialization fails.
        /// </summary>
        protected override bool Initial()
        {
            if(base.Initial())
            {
                strengthPanel = (LJUIPanelStrength)Panel;
                Panel.AddMsgHandler( OnPanelMsgHandler);

                // Every reply comes back through OnDataQuery, which does not depend on the order
                // in which replies arrive.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(184, OnDataQuery, new LJDtQueryParam[] { new LJDtPlayer.QPBase() }));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(12, OnDataQuery, new LJDtQueryParam[] { new LJData.QPAll() }));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(18, OnDataQuery, new LJDtQueryParam[] { new LJData.QPAll() }));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(37, OnDataQuery, new LJDtQueryParam[] { new LJData.QPAll() }));

                // The matching removal is sent on panel destroy with the same id and callback.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(184, OnDataChange));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each call stores at most one object, chosen by its runtime type, then checks all four;
        /// for example, if player data is the last reply and the panel was already shown, that call
        /// sets isDataOk and builds the rows.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPNumberSettingCfg)
            {
                numCfg = data as LJDtPNumberSettingCfg;
            }
            else if (data is LJDtEquipCfg)
            {
                equipCfg = data as LJDtEquipCfg;
            }
            else if (data is LJDtPlayerMe)
            {
                pdt = data as LJDtPlayerMe;
            }
            else if (data is LJDtFunctionOpenCfg)
            {
                funCfg = data as LJDtFunctionOpenCfg;
            }

            if (numCfg == null || equipCfg == null || pdt == null || funCfg == null)
            {
                return;
            }

            isDataOk = true;
            if (isDelayShow)
            {
                UpdateInfo();
            }
        }

        private void OnPanelMsgHandler(object obj)
        {
            if(obj is LJUIDefine.PanelBaseMessage)
            {
                LJUIDefine.PanelBaseMessage msg = (LJUIDefine.PanelBaseMessage)obj;
                if(msg == LJUIDefine.PanelBaseMessage.PanelAutoHide)
                {
                    LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(37));
                }
                else if(msg == LJUIDefine.PanelBaseMessage.PanelShow)
                {
                    // A show before the data is ready only sets the flag, and the rows are built
                    // when the last query reply arrives.
                    if (isDataOk == false)
                    {
                        isDelayShow = true;
                        return;
                    }
                    else
                    {
                        UpdateInfo();
                    }
                }
                else if (msg == LJUIDefine.PanelBaseMessage.PanelDestory)
                {
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(184, OnDataChange));
                }
            }
            else if(obj is string)
            {
                string str = (string)obj;
                // Matches only the exact string "StrengthBtnEvent".
                if (str.CompareTo("StrengthBtnEvent") == 0)
                {
                    OnStrengthBtnClick();
                }
            }
        }

        void OnStrengthBtnClick()
        {
            LJDtEquipment eq = LJUIDataEquip.Instance.equip;
            // Equipment of quality 1 or lower is rejected with error 154; a null equipment skips
            // this check and goes on to the function check.
            if(eq != null && eq.Tab.Quality <= 1)
            {
                LJUIUtils.Instance.ShowUIErrorInfo(154, string.Empty);
                return;
            }

            if((LJHelperCheckOpen.Instance.CheckIsOpenJustRet(LJFunTypeEnum.EquipMagic)) == true)
            {
                // The opened UI is modal and does not close automatically.
                LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                arg.IsModel = true;
                arg.IsCloseAuto = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(115, arg));
            }
            else
            {
                // When the function is not open, tab 15's OpenLevel is passed as the argument to
                // error 74.
                LJDtFunctionOpenTab tab = funCfg.GetTab(15) as LJDtFunctionOpenTab;
                LJUIUtils.Instance.ShowUIErrorInfo(74, tab.OpenLevel.ToString());
            }
        }

        private void UpdateInfo()
        {
            // The shared list is cleared first so repeated rebuilds do not pile up rows; one row
            // is then added per entry of AttrTypes.
            LJUIDataEquip.Instance.attrUIInfo.Clear();
            string oldAttr = string.Empty;
            LJDtEquipment eq = LJUIDataEquip.Instance.equip;
            Dictionary<byte, float> eqAttr = eq.Tab.EnhanceAttr;
            Dictionary<byte, float> attrTypes = eq.Tab.AttrTypes;
            foreach (var item in attrTypes)
            {
                // Offsets the attribute key into the enum range, so key 1 gives 2001 and key 3
                // gives 2003.
                AttrEnum k = (AttrEnum)(ushort)(item.Key + 2001 - 1);
                StrenAttUIInfo strenAttr = new StrenAttUIInfo();
                if (eqAttr.ContainsKey(item.Key))
                {
                    // A bonus is computed only for attributes also present in EnhanceAttr, from
                    // the quality, the current magic experience and that attribute's enhance
                    // value.
                    float add = LJUIUtils.Instance.CalculateMagicAttrAdd(eq.Tab.Quality, eq.CurMagicExp, eq.Tab.EnhanceAttr[item.Key]);
                    if (add != 0)
                    {
                        // A nonzero bonus is shown as "+" and the value from GetFloatPotOne,
                        // wrapped in colour markup that starts with [54ff09] and ends with [-].
                        strenAttr.NewAttr = string.Format("{0}{1}{2}", "[54ff09]+", LJUIUtils.Instance.GetFloatPotOne(add, 0.1f), "[-]");
                    }
                    else
                    {
                        strenAttr.NewAttr = string.Empty;
                    }

                }
                else
                {
                    strenAttr.NewAttr = string.Empty;
                }
                strenAttr.KeyWord = k;
                strenAttr.OrginalKey = item.Key;
                if (eq.Tab.AttrTypes.ContainsKey(item.Key))
                {
                    // Old text is the localized enum name followed by "+" and the base value.
                    oldAttr = string.Format("{0}+{1}", LJUIUtils.Instance.GetString(k.ToString()), eq.Tab.AttrTypes[item.Key].ToString());
                }
                strenAttr.OldAttr = oldAttr;
                strenAttr.OldVal = eq.Tab.AttrTypes[item.Key];
                // In this method OldVal and TotalAdd both hold the same AttrTypes value.
                strenAttr.TotalAdd = item.Value;
                LJUIDataEquip.Instance.attrUIInfo.Add(strenAttr);
            }
            strengthPanel.SetData(LJUIDataEquip.Instance);
        }

        /// <summary>
        /// Only OPEquipStrengthNotice entries cause a rebuild, and each one causes a full rebuild,
        /// so two notices in one batch rebuild twice.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (data is LJDtPlayerMe)
            {
                for(int i = 0; i < changeParams.Count; i++)
                {
                    LJDtOperationParam item = changeParams[i];
                    if (item is LJDtPlayer.OPEquipStrengthNotice)
                    {
                        LJDtPlayer.OPEquipStrengthNotice notice = (LJDtPlayer.OPEquipStrengthNotice)item;
                        UpdateInfo();
                    }
                }
            }
        }
    }
}
