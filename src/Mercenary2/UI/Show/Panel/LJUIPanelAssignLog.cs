/*
 * Shows a scrolling log of goods assignment records. FillData takes the records plus an equipment
 * config and an item config, and rebuilds one row per record. For each row it resolves the goods
 * id to a config tab and passes the row its icon, quality border, character name, time and
 * assigner text. Rows are wrapped in MemberWrapper objects kept in _members, indexed in step with
 * the records. IntialValues must run before FillData, and after Destroy _members is null.
 */
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using UnityEngine;


namespace Cymevel.Mercenary2.UI.Show.Panel
{

    public class LJUIPanelAssignLog : LJUIPanel
    {
        /// <summary>
        /// These bounds pick which goods ids are read from the equipment config. FillData compares
        /// strictly, so only ids 11001 to 11998 go there, and the bounds themselves fall to the
        /// item config.
        /// </summary>
        private const int MinEqipId = 11000;
        private const int MaxEqipId = 11999;

        private const string UITabName = "ScrollPanel";
        /// <summary>
        /// FillData finds each created row by this name plus its index, so row 0 is "1LJRankList0"
        /// and row 12 is "1LJRankList12".
        /// </summary>
        private const string ItemName = "1LJRankList";

        private List<MemberWrapper> _members = new List<MemberWrapper>();
        private LJUIScrollist _scrollMember;

        private List<LJAllianceWarGoodsInfo> infos;

        public LJUILabel notRecordLabel;

        public LJUIPanelAssignLog(int id)
            : base(id)
        {

        }

        /// <summary>
        /// Caches the scroll list and the label shown when there are no records; FillData uses
        /// both, so this must run first.
        /// </summary>
        public override void IntialValues()
        {
            _scrollMember = FindWidget<LJUIScrollist>(UITabName);
            notRecordLabel = FindWidget<LJUILabel>("LJUILabelRecord");
        }

        public override bool Show(Message.LJMsgUIShow.MsgArg arg)
        {
             if (!base.Show(arg))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// While the scale animation is unfinished, it only sets delayDestroy and returns, leaving
        /// every reference in place. Otherwise it releases each row wrapper, which destroys that
        /// row's images, before calling the base Destroy.
        /// </summary>
        public override void Destroy()
        {
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            _scrollMember = null;
            if (_members != null)
            {
                for (int i = 0; i < _members.Count; i++)
                {
                    _members[i].Release();
                    _members[i] = null;
                }
                _members.Clear();
                _members = null;
            }
            notRecordLabel = null;
            base.Destroy();
        }



        /// <summary>
        /// Old rows are cleared first, so repeated calls replace rows rather than append them. A
        /// null list returns right after clearing and leaves the no-record label as it was, while
        /// an empty list shows that label and creates no rows. Otherwise two passes run: the first
        /// creates and wraps len rows, and the second resolves each goods id and fills its row.
        /// </summary>
        public void FillData(List<LJGoodsAssignRecord> infos, LJDtEquipCfg equipCfg, LJDtPItemCfg itemCfg)
        {
            _scrollMember.ClearItem();
            _members.Clear();

            if (infos == null)
            {
                return;
            }

            int len = infos.Count;

            notRecordLabel.Visible = (len == 0);
            if (len > 0)
            {
                //create item
                _scrollMember.CreateItems(len, ItemName);

                for (int i = 0; i < len; i++)
                {
                    string strItemName = ItemName + i;
                    var wrap = new MemberWrapper();
                    // The GameObject is searched from this panel's own transform, while the
                    // widgets below are searched through the scroll list, all by the same row
                    // name.
                    wrap.Go = FindChild(strItemName, cachedTransform, false).gameObject;
                    wrap.ImgPhoto = _scrollMember.FindWidget<LJUIImage>(strItemName,"LJUIImageEquip1");
                    wrap.ImgSide = _scrollMember.FindWidget<LJUIImage>(strItemName, "LJUIImageEquipSide1");
                    wrap.LabelAssginTime = _scrollMember.FindWidget<LJUILabel>(strItemName, "LJUILabelArmyLevel2");
                    wrap.LabelName = _scrollMember.FindWidget<LJUILabel>(strItemName, "LJUILabelArmyLevel");
                    wrap.labelAssginType = _scrollMember.FindWidget<LJUILabel>(strItemName, "LJUILabelArmyLevel1");
                    _members.Add(wrap);
                }

                //fill data
                for (int i = 0; i < len; i++)
                {
                    LJDtConfigTab tab = null;
                    // For example, goods id 11500 is read from equipCfg, while 11000, 11999 or
                    // 20001 are read from itemCfg.
                    if (infos[i].GoodsId > MinEqipId && infos[i].GoodsId < MaxEqipId)
                    {
                        tab = equipCfg.GetTab(infos[i].GoodsId);
                    } 
                    else
                    {
                        tab = itemCfg.GetTab(infos[i].GoodsId);
                    }
                    // A record whose id resolves to no tab leaves its row unfilled. Indices still
                    // line up because every row was wrapped in the first pass.
                    if (tab != null)
                    {
                        // The time shows as two-digit month-day and a 24-hour hour:minute.
                        _members[i].FillData(tab, infos[i].CharName,infos[i].AssignTime.ToString("MM-dd HH:mm"),infos[i].AssignerName);
                    }


                }
                _scrollMember.RefreshLayout();
            }

        }

        #region MemberWrapper

        /// <summary>
        /// Holds the widgets of one log row. FillData activates the row and sets its text and
        /// icons, and Release drops the references.
        /// </summary>
        public class MemberWrapper
        {
            public GameObject Go;
            public LJUIImage ImgPhoto;
            public LJUIImage ImgSide;
            public LJUILabel LabelName;
            public LJUILabel LabelAssginTime;
            public LJUILabel labelAssginType;
            public LJDtConfigTab tab;
            public int remainNum;
            public void FillData(LJDtConfigTab tab, string charName,string assignTime,string assginByUser)
            {
                UIUtils.SetActive(Go, true);
                this.tab = tab;
                // A null or empty assigner name selects the "AssignBySystem" text. Otherwise the
                // name is passed into the "AssignByUser" keyword text.
                if(assginByUser!=null && !(assginByUser.Equals(string.Empty)))
                {
                    labelAssginType.SetTextByKeyWord("AssignByUser", assginByUser);
                } 
                else
                {
                    labelAssginType.SetTextByKeyWord("AssignBySystem", string.Empty);
                }
                LabelAssginTime.SetText(assignTime);
               
                LabelName.SetText(charName);

                // The border sprite is chosen by quality. Equipment always uses the Equip type,
                // while other items cast their own Type field to LJItemTypeEnum. A tab of neither
                // type leaves both images as they were.
                if (tab is LJDtEquipTab)
                {
                    LJDtEquipTab equip = (LJDtEquipTab) tab;
                    this.ImgPhoto.SetIcon(equip.IconResId);
                    this.ImgSide.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.Equip, equip.Quality));
                } 
                else if(tab is LJDtPItemTab)
                {
                    LJDtPItemTab item = (LJDtPItemTab)tab;
                    this.ImgPhoto.SetIcon(item.IconResId);
                    this.ImgSide.SetSpriteByName(LJUIUtils.Instance.GetItemBIconByQuality((LJItemTypeEnum)item.Type, item.Quality));
                }
            }
            public void ClearData()
            {
                UIUtils.SetActive(Go, false);
            }

            /// <summary>
            /// Destroys the two image widgets, but only drops the references to the labels and the
            /// GameObject.
            /// </summary>
            public void Release()
            {
                Go = null;

                if (null != ImgPhoto)
                {
                    ImgPhoto.Destroy();
                    ImgPhoto = null;
                }
                if (null != ImgSide)
                {
                    ImgSide.Destroy();
                    ImgSide = null;
                }

                labelAssginType = null;

                LabelAssginTime = null;
                LabelName = null;
            }
        }
        #endregion


    }


}
