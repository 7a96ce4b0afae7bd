/*
 * Handles events from a chat-info panel about one touched player, acting through the shared
 * LJUIDataChat singleton and LJGame's message bus. OnPanelMsgHandler routes an auto-hide message
 * to HidePanel and exact button-event strings to the start-chat, add-to-blacklist and
 * remove-from-blacklist handlers. Those handlers read touchTargetInfo, send an add or remove
 * blacklist operation to the player data module, and ask the UI to hide this panel. Removal runs
 * only while canClickRemoveBtn is true; the blacklist panel clears that flag on a remove click and
 * sets it again in RemoveItem.
 */
using System;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Logic
{
	public class LJUILogicSingleChat : LJUILogic
	{
		public LJUILogicSingleChat( Byte id, LJUIPanel panel )
			: base( id, panel )
		{
		}

		/// <summary>
		/// The message handler is registered only when base initialisation succeeds; otherwise
		/// false is returned and no events reach this logic.
		/// </summary>
		protected override bool Initial()
		{
			if (base.Initial())
			{
				this.Panel.AddMsgHandler(new LJUIEventWidget.MessageListener(OnPanelMsgHandler));
                return true;
			}
			return false;
		}


        /// <summary>
        /// Strings other than the three button events, and objects of any other type, are ignored.
        /// </summary>
        private void OnPanelMsgHandler(Object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                ProcessPanelBaseMessage((LJUIDefine.PanelBaseMessage)obj);
            }
            else if (obj is String)
            {
                String info = (String)obj;
                if (info.CompareTo("OnStartChatBtnClickEvent") == 0)
                {
                    OnStartChatBtnClick();
                }
                else if (info.CompareTo("OnToBlackBtnClickEvent") == 0)
                {
                    OnToBlackBtnClick();
                }
				else if (info.CompareTo("OnRemoveBlackBtnClickEvent") == 0)
				{
					OnRemoveBlackList();
				}
            }
        }

        private void ProcessPanelBaseMessage(LJUIDefine.PanelBaseMessage message)
        {
            if (message == LJUIDefine.PanelBaseMessage.PanelAutoHide)
            {
                HidePanel();
            }
        }

		/// <summary>
		/// The panel is hidden by sending a hide message for PanelIDChatInfo to the UI target, not
		/// by calling the panel directly.
		/// </summary>
		private void HidePanel()
		{
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((byte)LJUIDefine.PanelId.PanelIDChatInfo));
		}

		/// <summary>
		/// changedTab is set to 2 even when no callback is registered. The panel is hidden and the
		/// target copied only when one exists, and chatTargetInfo is set before the callback runs
		/// so the callback can read it.
		/// </summary>
		private void OnStartChatBtnClick()
		{
			LJUIDataChat.Instance.changedTab = 2;
			if (LJUIDataChat.Instance.chatMainPanelChangeTabCallBack != null)
			{
				HidePanel();
				LJUIDataChat.Instance.chatTargetInfo = LJUIDataChat.Instance.touchTargetInfo;
				LJUIDataChat.Instance.chatMainPanelChangeTabCallBack(this);
			}
		}

		private void OnToBlackBtnClick()
		{
			// Capacity check: with blacklistNumber 20 and 20 entries, error 33 is shown, nothing
			// is sent and the panel stays open.
			if (LJUIDataChat.Instance.BlackList.Count >= LJUIDataChat.Instance.blacklistNumber)
			{
				LJUIUtils.Instance.ShowUIErrorInfo(33);
				return;
			}
			
			LJDtPlayerMe.OPAddBlackList blacklist = new LJDtPlayerMe.OPAddBlackList();
			blacklist.CharId = LJUIDataChat.Instance.touchTargetInfo.CharId;
			LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe,
																				blacklist));
			HidePanel();
		}

		/// <summary>
		/// A null touch target returns without hiding the panel; otherwise the panel hides whether
		/// or not a removal was sent.
		/// </summary>
		private void OnRemoveBlackList()
		{
			if (LJUIDataChat.Instance.touchTargetInfo == null)
			{
				return;
			}
			
			if (LJUIDataChat.Instance.canClickRemoveBtn)
			{
				// The index of the entry with a matching CharId is stored, and touchTargetInfo is
				// replaced by the list's own entry before its CharId goes into the remove
				// operation.
				LJUIDataChat.Instance.blackListTouchIndex = LJUIDataChat.Instance.BlackList.FindIndex(item => item.CharId.Equals(LJUIDataChat.Instance.touchTargetInfo.CharId));
				LJUIDataChat.Instance.touchTargetInfo = LJUIDataChat.Instance.BlackList[LJUIDataChat.Instance.blackListTouchIndex];
				
				LJDtPlayerMe.OPRemoveBlackList blacklist = new LJDtPlayerMe.OPRemoveBlackList();
				blacklist.CharId = LJUIDataChat.Instance.touchTargetInfo.CharId;
				LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtPlayerMe,
																					blacklist));
			}

			HidePanel();
		}


    }
}
