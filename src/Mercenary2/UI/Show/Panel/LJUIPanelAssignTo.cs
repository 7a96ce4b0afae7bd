/*
 * Lets the user pick an alliance member to receive the currently selected reward good. FillData
 * reads the good's tab and remaining count from the LJUIDataAllianceTuituData singleton for the
 * header. It then builds one row per member with a logo, level, name and a button tagged with the
 * row's index. A click maps that index back into the stored list, writes the member's CharId into
 * the same singleton and sends ASSGINGOODTOUSER. IntialValues must run before FillData, and
 * FillData before any click.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelAssignTo : LJUIPanel
    {
        /// <summary>
        /// This is the message name sent through SendMessage once a member is chosen.
        /// </summary>
        public const string ASSGINGOODTOUSER = "AssignGoodToUser";
        
        private const string ScrollTabName = "ScrollPanel";

        private const string ItemName = "1LJRankList";

        /// <summary>
        /// This is the parent of the header widgets. It equals the name FillData builds for row 1
        /// (ItemName plus index 1); the header lookups happen in IntialValues, before any rows are
        /// created.
        /// </summary>
        private const string bottomShowParent = "1LJRankList1";

        private List<MemberWrapper> _members = new List<MemberWrapper>();


        private LJUILabel _labelItemName;
        private LJUILabel _labelItemRemain;
        private LJUIImage _itemPhoto;

        private LJUIImage _itemSide;

        private LJUIScrollist _scrollMember;

        /// <summary>
        /// Holds the member list from the last FillData. OnClickAssignBtn indexes into it, so it
        /// has to match the rows on screen.
        /// </summary>
        private List<LJCharAlliacneInfo> infos;

        public LJUIPanelAssignTo(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {

            _labelItemName = FindWidget<LJUILabel>("LJUILabelArmyLevel12", bottomShowParent);
            _itemPhoto = FindWidget < LJUIImage > ("LJUIImageEquip2", bottomShowParent);
            _itemSide = FindWidget<LJUIImage>("LJUIImageEquipSide2", bottomShowParent);
            _labelItemRemain = FindWidget<LJUILabel>("LJUILabelArmyName1", bottomShowParent);
            _scrollMember = FindWidget<LJUIScrollist>(ScrollTabName);
        }

        /// <summary>
        /// Defers while the scale animation is unfinished by setting delayDestroy and returning.
        /// Otherwise it destroys the header images and releases every row wrapper before the base
        /// Destroy.
        /// </summary>
        public override void Destroy()
        {
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            _labelItemName = null;
            if (_itemSide != null)
            {
                _itemSide.Destroy();
                _itemSide = null;
            }
            if (_itemPhoto !=null)
            {
                _itemPhoto.Destroy();
                _itemPhoto = null;
            }

            if (_members !=null)
            {
                for(int i = 0; i < _members.Count; ++i)
                {
                    _members[i].Release();
                    _members[i] = null;
                }

                _members.Clear();
                _members = null;
            }
            base.Destroy();
        }

        /// <summary>
        /// Clears old rows and wrappers, then stores the list so clicks resolve against it. The
        /// header is updated only when the tab is equipment or a plain item; for any other tab, the
        /// icon, name and border keep their earlier content. The remaining count goes through the
        /// "Surplus1" keyword.
        /// </summary>
        public void FillData(List<LJCharAlliacneInfo> infos)
        {
            _scrollMember.ClearItem();
            _members.Clear();
            this.infos = infos;

            LJDtConfigTab tab = LJUIDataAllianceTuituData.Instance.SelShowRewardGoodTab;

            if (tab is LJDtEquipTab)
            {
                LJDtEquipTab item = (LJDtEquipTab)tab;
                
                _itemPhoto.SetIcon(item.IconResId);
                // The tab's Name is used as a text keyword, not as literal text.
                _labelItemName.SetTextByKeyWord(item.Name, string.Empty);
                _itemSide.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.Equip, item.Quality));

            }
            else if (tab is LJDtPItemTab)
            {
                
                LJDtPItemTab item = (LJDtPItemTab)tab;
                
                _itemPhoto.SetIcon(item.IconResId);
                _labelItemName.SetTextByKeyWord(item.Name, string.Empty);
                _itemSide.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality((LJItemTypeEnum)item.Type, item.Quality));

            }

            _labelItemRemain.SetTextByKeyWord("Surplus1", LJUIDataAllianceTuituData.Instance.SelShowRewardGoodCount.ToString());
            
            int len = infos.Count;

            if (len > 0)
            {
                _scrollMember.CreateItems(len, ItemName);
            }

            for (int i = 0; i < len; ++i)
            {
                string strItemName = ItemName + i;
                

                var wrap = new MemberWrapper();

                wrap.Go = FindChild(strItemName, cachedTransform, false).gameObject;
                wrap.ImgPhoto = _scrollMember.FindWidget<LJUIImage>(strItemName, "LJUIImageEquip1");
                wrap.LabelLevel = _scrollMember.FindWidget<LJUILabel>(strItemName, "LJUILabelArmyLevel");
                wrap.LabelName = _scrollMember.FindWidget<LJUILabel>(strItemName, "LJUILabelArmyName");
                _members.Add(wrap);
				
                LJUIButton selectBtn = _scrollMember.FindWidget<LJUIButton>(strItemName, "LJUIButtonClick");
                // Each button stores its row index as a string. For example, the third row gets
                // "2", which OnClickAssignBtn converts back to 2 to pick infos[2].
                selectBtn.userData = i.ToString();
                selectBtn.AddMsgHandler(OnClickAssignBtn);

            }
            // Filling runs only after every row is wrapped, so _members[i] matches infos[i].
            for (int i = 0; i < len; i++)
            {
                LJCharAlliacneInfo info = infos[i];

				_members[i].FillData(info.LogoId,info.Level,info.Name);
            }

        }
		
		
		private void OnClickAssignBtn(object obj)
        {
            LJUIButton img = obj as LJUIButton;

            int index = Convert.ToInt32(img.userData);
            // An index outside the stored list, or one pointing at a null entry, returns without
            // writing to the singleton or sending anything.
            if (index >= infos.Count || index < 0 || infos[index] == null)
            {
                return;
            }

            // The choice travels through the shared singleton, so it must be set before the
            // message is sent.
            LJUIDataAllianceTuituData.Instance.SelShowRewardGoodAssignUser = infos[index].CharId;
            SendMessage(ASSGINGOODTOUSER);

        }



        #region MemberWrapper

        /// <summary>
        /// Holds one member row's widgets. Release destroys only the logo image and drops the other
        /// references.
        /// </summary>
        private class MemberWrapper
        {
            public GameObject Go;
            public LJUIImage ImgPhoto;
            public LJUILabel LabelLevel;
            public LJUILabel LabelName;

            public void FillData (int photoId ,int level, string name)
            {
                UIUtils.SetActive(Go, true);

                ImgPhoto.SetIcon(photoId);
                LabelLevel.SetText(level.ToString());
                LabelName.SetText(name);

            }

            public void ClearData()
            {
                UIUtils.SetActive(Go, false);
            }

            public void Release()
            {
                Go = null;

                if (null != ImgPhoto)
                {
                    ImgPhoto.Destroy();
                    ImgPhoto = null;
                }

                LabelLevel = null;
                LabelName = null;
            }
        }
        #endregion


    }
}
