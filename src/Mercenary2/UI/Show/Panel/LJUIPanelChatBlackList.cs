/*
 * Shows the player's blacklist as a fixed pool of rows in a scroll list, one row per allowed slot.
 * IntialValues reads blacklistNumber from the game master table when it is zero, creates that many
 * items, and caches each item's child widgets in a WidgetItem. SetData hides every row, then fills
 * and shows one row per BlackList entry. A remove click stores the row's index and entry in the
 * shared chat data, clears canClickRemoveBtn and sends OnRemoveBtnClickEvent. RemoveItem reloads
 * the rows while the panel is shown and sets the flag again.
 */
using System.Collections.Generic;
using System.Text;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelChatBlackList : LJUIPanel
    {
        public const string OnHeroBtnClickEvent = "OnHeroBtnClickEvent";
		/// <summary>
		/// Sent through SendMessage when a remove button accepts a click.
		/// </summary>
		public const string OnRemoveBtnClickEvent = "OnRemoveBtnClickEvent";

        private LJUIDataChat dataChat = null;
        private LJUIScrollist scrollList = null;
        /// <summary>
        /// Row i holds the widgets of item "LJRankList"+i and displays BlackList[i].
        /// </summary>
        private List<WidgetItem> listWidget = null;

        public LJUIPanelChatBlackList(int id)
            : base(id)
        {

        }

        public override void IntialValues()
        {
            dataChat = LJUIDataChat.Instance;
            scrollList = FindWidget<LJUIScrollist>("LJUIScrollPanelLevelUp");
            // A zero count means the limit has not been loaded yet; the loaded value also sets how
            // many items exist, for example 20 rows for a limit of 20.
            if (LJUIDataChat.Instance.blacklistNumber == 0)	
            {
                LJUIDataChat.Instance.blacklistNumber = LJUIUtils.Instance.GetGameMasterTab().BlacklistNumber;
            }
            scrollList.CreateItems(LJUIDataChat.Instance.blacklistNumber, "LJRankList");
            listWidget = new List<WidgetItem>();

            // FindList must follow CreateItems because it looks items up by the generated names;
            // HideList then keeps unfilled rows invisible.
            FindList();
            HideList();
        }

        private void FindList()
        {
            for( int index = 0; index < LJUIDataChat.Instance.blacklistNumber; index++ )
            {
                WidgetItem widgetItem = new WidgetItem();
                // The row's root object is searched under the panel's transform, while its child
                // widgets are looked up through the scroll list by item name and child name.
                widgetItem.go = FindChild("LJRankList" + index, this.cachedTransform, false).gameObject;
                widgetItem.imgQuality = scrollList.FindWidget<LJUIImage>("LJRankList" + index, "LJUIImageQualityGray");
                widgetItem.imgHeroIcon = scrollList.FindWidget<LJUIImage>("LJRankList" + index, "LJUIImageHeroIcon");
                widgetItem.btnRemove = scrollList.FindWidget<LJUIButton>("LJRankList" + index, "LJUIButtonRemove");
                widgetItem.labelRemoveBtn = scrollList.FindWidget<LJUILabel>("LJRankList" + index, "LJUILabelRemove");
                widgetItem.labelLevel = scrollList.FindWidget<LJUILabel>("LJRankList" + index, "LJUILabelArmyLevel");
                widgetItem.labelName = scrollList.FindWidget<LJUILabel>("LJRankList" + index, "LJUILabelArmyName");
                listWidget.Add(widgetItem);
            }
        }

        public void HideList()
        {
            for( int index = 0; index < listWidget.Count; index++ )
            {
                listWidget[index].go.SetActive(false);
            }
        }

        private void LoadBlackList()
        {
            // With a null or empty list every row stays hidden, because SetData hides them all
            // before this runs.
            if (dataChat.BlackList == null || dataChat.BlackList.Count == 0)
            {
                return;
            }

            FillData();
        }

        private void FillData()
        {
            for (int index = 0; index < dataChat.BlackList.Count; index++)
            {
                ChatCharInfo item = dataChat.BlackList[index];
                // A nonzero VipRank selects the VIP frame sprite; any other value gets the first
                // quality frame.
                if (dataChat.BlackList[index].VipRank != 0)
                {
                    listWidget[index].imgQuality.SetSpriteByName("UINewIconVipSide"); 
                }
                else
                {
                    listWidget[index].imgQuality.SetSpriteByName("UINewIconHeroQuality1");
                }
                listWidget[index].imgHeroIcon.SetIcon(item.LogoId);

                listWidget[index].btnRemove.AddMsgHandler(OnRemoveBtnClick);
                // The row index is stored as a string, "3" for row 3, and OnRemoveBtnClick parses
                // it back to find the entry.
                listWidget[index].btnRemove.userData = index.ToString();

                listWidget[index].labelRemoveBtn.SetText(LJUIUtils.Instance.GetString("Remove"));

                listWidget[index].labelLevel.SetText(item.Level.ToString());

                listWidget[index].labelName.SetText(item.CharName);

                listWidget[index].go.SetActive(true);
            }
            // The layout is refreshed once, after all filled rows have been activated.
            scrollList.RefreshLayout();
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }
            // Both flags are set only after a successful base Show; blackListPanelShow controls
            // whether RemoveItem reloads the rows.
            LJUIDataChat.Instance.blackListPanelInit = true;
            LJUIDataChat.Instance.blackListPanelShow = true;
            return true;
        }

        public override bool SetData(LJUIData data)
        {
            // Any data other than LJUIDataChat returns false and leaves the rows unchanged.
            if (base.SetData(data) && (data is LJUIDataChat))
            {
                HideList();
                LoadBlackList();

                return true;
            }

            return false;
        }

        public override void Destroy()
        {
            // While the scale animation is unfinished, only delayDestroy is set and every
            // reference is kept for a later Destroy.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            dataChat = null;
            scrollList = null;
            if (listWidget != null)
            {
                for (int index = 0; index < listWidget.Count; index++)
                {
                    listWidget[index].Release();
                    listWidget[index] = null;
                }
                listWidget.Clear();
                listWidget = null;
            }

            base.Destroy();
        }

        private class WidgetItem
        {
            public GameObject go = null;
            public LJUIImage imgQuality = null;
            public LJUIImage imgHeroIcon = null;
            public LJUIButton btnRemove = null;
            public LJUILabel labelRemoveBtn = null;
            public LJUILabel labelLevel = null;
            public LJUILabel labelName = null;

            public WidgetItem() { }

            /// <summary>
            /// Only the two images are destroyed; the button, the labels and the root object are
            /// just dropped.
            /// </summary>
            public void Release()
            {
                go = null;
                if (imgQuality != null)
                {
                    imgQuality.Destroy();
                    imgQuality = null;
                }
                if (imgHeroIcon != null)
                {
                    imgHeroIcon.Destroy();
                    imgHeroIcon = null;
                }
                btnRemove = null;
                labelRemoveBtn = null;
                labelLevel = null;
                labelName = null;
            }

        }

        private void OnRemoveBtnClick(object obj)
        {
            // The flag stays false until RemoveItem sets it true, so clicks made before then are
            // ignored.
            if (dataChat.canClickRemoveBtn)
            {
                dataChat.canClickRemoveBtn = false;

                LJUIButton button = (LJUIButton)obj;

                dataChat.blackListTouchIndex = int.Parse(button.userData);
                dataChat.touchTargetInfo = dataChat.BlackList[dataChat.blackListTouchIndex];

                this.SendMessage(OnRemoveBtnClickEvent);
            }
        }

		/// <summary>
		/// The list is redrawn only while the panel is shown, but the remove flag is set true in
		/// either case.
		/// </summary>
		public void RemoveItem()
		{
			if (dataChat.blackListPanelShow)
			{
				HideList();
				LoadBlackList();
			}
			dataChat.canClickRemoveBtn = true;
		}
    }
}
