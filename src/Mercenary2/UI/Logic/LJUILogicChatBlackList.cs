/*
 * Drives the chat blacklist panel. Initial registers a panel message handler and a data-change
 * handler on the player's data. Panel messages hide the panel, unregister the data handler on
 * destroy, or fill the panel from the shared chat data on show. A remove click sends a removal
 * request for the touched character. When the data layer reports the removal result, the entry at
 * the stored touch index is dropped from the shared list and from the panel.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Widget;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicChatBlackList : LJUILogic
    {
        LJUIPanelChatBlackList blackListPanel;
        public LJUILogicChatBlackList(byte id, LJUIPanel panel)
            : base(id, panel)
        {
            
        }
        /// <summary>
        /// If the base setup fails, no handlers are registered and false is returned.
        /// </summary>
        protected override bool Initial()
        {
            if (base.Initial())
            {
                blackListPanel = (LJUIPanelChatBlackList)Panel;
                Panel.AddMsgHandler( new LJUIEventWidget.MessageListener(OnPanelMsgHandler) );
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, new DataChangeHandler(OnDataChange)));
                return true;
            }
            return false;
        }

        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                LJUIDefine.PanelBaseMessage panelBaseMessage = (LJUIDefine.PanelBaseMessage)obj;
                if (panelBaseMessage == LJUIDefine.PanelBaseMessage.PanelAutoHide)
                {
                    HidePanel();
                }
                else if (panelBaseMessage == LJUIDefine.PanelBaseMessage.PanelDestory)
                {
                    // Undoes the registration made in Initial, so a destroyed panel stops
                    // receiving data callbacks.
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, new DataChangeHandler(OnDataChange)));
                }
                else if (panelBaseMessage == LJUIDefine.PanelBaseMessage.PanelShow)
                {
                    blackListPanel.SetData( LJUIDataChat.Instance );
                }
            }
            else if(obj is string)
            {
                string msg = (string)obj;
                // The panel signals the remove button with this exact string.
                if( msg.CompareTo("OnRemoveBtnClickEvent")== 0 )
                {
                    OnRemoveBtnClick();
                }
            }


        }

        private void HidePanel()
        {
            LJUIDataChat.Instance.blackListPanelShow = false;
            blackListPanel.HideList();
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.ChatBlackList));
        }
        //删除黑名单
        private void OnRemoveBtnClick()
        {
            LJDtPlayerMe.OPRemoveBlackList op = new LJDtPlayerMe.OPRemoveBlackList();
            // Requires touchTargetInfo to have been set by a touch on a list entry before the
            // click.
            op.CharId = LJUIDataChat.Instance.touchTargetInfo.CharId;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe, new LJDtOperationParam[] { op }));
        }

        //数据层回调处理
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (data is LJDtPlayerMe)
            {
                foreach (LJDtOperationParam tmpParam in changeParams)
                {
                    if (tmpParam is LJDtPlayerMe.OPRemoveBlackListRes)
                    {
                        // One entry is removed for each removal result in the batch.
                        // blackListTouchIndex must still point at the requested character, and an
                        // index outside the list throws.
                        LJUIDataChat.Instance.BlackList.RemoveAt(LJUIDataChat.Instance.blackListTouchIndex);
                        blackListPanel.RemoveItem();
                    }
                }
            }
        }

    }
}
