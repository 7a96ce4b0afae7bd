/*
 * Holds alliance UI state in a singleton that is re-created once the old one is disposed: icon id
 * lists, the changed icon id with its callback, the selected member and red-dot flags. It also has
 * helpers to pick a random set of distinct icons to show and to read how many of a good remain.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Data
{
    public class LJUIDataAlliance : LJUIData
    {
        static LJUIDataAlliance handler = null;

        /// <summary>
        /// Builds a fresh instance once IsDispose is set, so fields and callbacks from a disposed
        /// instance are not carried over to later callers.
        /// </summary>
        public static LJUIDataAlliance Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataAlliance();
                }
                return handler;
            }
        }

        public LJUIData.UICallBack ChangeIconCb;
        public int ChangedIconId;
        /// <summary>
        /// 图标列表
        /// </summary>
        public List<int> IconList = new List<int>();

        /// <summary>
        /// 需要的图标数量
        /// </summary>
        public int IconNum;

        /// <summary>
        /// 展示的图标列表
        /// </summary>
        public List<int> IconListShow = new List<int>();

        public bool ShowRedApplyWipe;

        public LJAllianceJobType currentAllianceType;

        public Action CheckMainShowRedWipeEvent;
        public LJUIPanelAllianceMain.MemberWrapper CurSelectMember;
        /// <summary>
        /// Fills IconListShow by drawing random indexes into IconList and discarding ids already
        /// shown. Example: IconList {3,3,5} with IconNum 4 gives a target of 2, so drawing stops
        /// once both 3 and 5 are in.
        /// </summary>
        public void GetIcons()
        {
            int minPrd = 0;
            int maxPrd = Instance.IconList.Count;

            Instance.IconListShow.Clear();
            int distinctCount = new HashSet<int>(Instance.IconList).Count;

            // The target is capped at the number of distinct ids in IconList, so the loop ends
            // and an empty IconList is never indexed.
            while (IconListShow.Count < Math.Min(IconNum, distinctCount))
            {
                // The int overload of Range excludes its upper bound, so every index stays inside
                // IconList.
                int randIndex = UnityEngine.Random.Range(minPrd, maxPrd);

                if (!IconListShow.Contains(Instance.IconList[randIndex]))
                {
                    IconListShow.Add(Instance.IconList[randIndex]);
                }
            }
        }

        /// <summary>
        /// Returns RemainNum of the first entry whose ItemId matches id, and 0 when none matches.
        /// </summary>
        public int GetGoodInfo(List<LJAllianceWarGoodsInfo> infos ,int id)
        {
            foreach (var item in infos)
            {
                if (item.ItemId == id)
                {
                    return item.RemainNum;
                }
            }
            return 0;
        }
    }
}
