/*
 * Shows up to ten reward items in fixed slots. IntialValues builds one MemberWrapper per slot,
 * using names ending in 1 to 10, and hides each slot. FillData fills the first slots in list order
 * with an icon, a quality frame and a fragment marker. Destroy releases the wrappers once the
 * scale animation is done, setting delayDestroy until then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelAllianceRewardList : LJUIPanel
    {
        /// <summary>
        /// One item slot; its root GameObject in items is shown by FillData and hidden by
        /// ClearData.
        /// </summary>
        public class MemberWrapper
        {
            public LJUIImage itemImages;
            public GameObject items;
            public LJUIImage chipIcons;
            public LJUIImage IconQuality;


            public void FillData(int equipId, int equipIconId, int equipQuality,
                LJItemTypeEnum itemType)
            {
                UIUtils.SetActive(items, true);
                if (itemImages != null) itemImages.SetIcon(equipIconId);

                // The frame sprite is picked from the item type and the quality, cut to a byte.
                string iconName = LJUIUtils.Instance.GetItemBIconByQuality(itemType, (byte)equipQuality);
                if (IconQuality != null) IconQuality.SetSpriteByName(iconName);

                // The chip marker shows only for Frag and HeroFrag items and is hidden for every
                // other type.
                if (chipIcons != null)
                    chipIcons.Visible = itemType == LJItemTypeEnum.HeroFrag || itemType == LJItemTypeEnum.Frag;
            }

            public void ClearData()
            {
                UIUtils.SetActive(items, false);
            }

            public void Release()
            {
                items = null;
                if (itemImages != null)
                {
                    itemImages.Destroy();
                    itemImages = null;
                }
                if (IconQuality != null)
                {
                    IconQuality.Destroy();
                    IconQuality = null;
                }
                if (chipIcons != null)
                {
                    chipIcons.Destroy();
                    chipIcons = null;
                }
            }
        }
        List<MemberWrapper> _members = new List<MemberWrapper>();

        public LJUIPanelAllianceRewardList(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            _members.Clear();
            // Slot names are 1-based, so i runs from 1 to 10, finding "LJUIEquip1" through
            // "LJUIEquip10".
            for (int i = 1; i < 11; ++i)
            {
                MemberWrapper wr = new MemberWrapper();
                wr.items = FindChild("LJUIEquip" + i, cachedTransform).gameObject;
                wr.itemImages = FindWidget<LJUIImage>("LJUIImageEquip" + i);
                wr.IconQuality = FindWidget<LJUIImage>("LJUIImageEquipSide" + i);
                wr.chipIcons = FindWidget<LJUIImage>("LJUIImageChipIcon" + i);
                // Every slot starts hidden; only FillData shows one.
                wr.ClearData(); 

                _members.Add(wr);
            }
        }

        public override void Destroy()
        {
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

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

            base.Destroy();
        }

        /// <summary>
        /// 应该已经将物品按照品质排序
        /// </summary>
        public void FillData(List<LJDtPItemTab> itemTabs)
        {
            // More items than slots shows nothing at all. A null entry is skipped and its slot
            // left as it was, so later items keep their list positions. Slots past the item count
            // are not hidden here.
            int count = itemTabs.Count;
            if (_members.Count < count)
            {
                return;
            }
            int id = 0;
            int iconId = 0;
            int quality = 0;
            LJItemTypeEnum type = LJItemTypeEnum.None;
            for (int i = 0; i < count; i++)
            {
                if (itemTabs[i] != null)
                {
                    id = itemTabs[i].Id;
                    iconId = itemTabs[i].IconResId;
                    quality = itemTabs[i].Quality;
                    type = (LJItemTypeEnum)itemTabs[i].Type;
                }
                if (itemTabs[i] == null) continue;
                _members[i].FillData(id, iconId, quality, type);
            }
        }
    }
}
