/*
 * Fills the item detail popup. Initial requests three config tables: equipment, hero and mission.
 * OnDataQuery stores each table and marks the logic prepared once all three are present. On show,
 * UpdateItemInfo reads the clicked item's table row. It turns the row's merge targets, hero pairs
 * and drop maps into EquipInfo, HeroInfo and LocationInfos lists on the LJUIDataBag singleton,
 * then hands that singleton to the panel. If the popup is shown before preparation finishes,
 * isDelayShow makes each later query result retry the update. An auto-hide message hides UI id 26.
 */
using UnityEngine;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Data;
using System.Collections.Generic;

namespace Cymevel.Mercenary2.UI.Logic
{
    public class LJUILogicItemDetail : LJUILogic
    {
        LJUIPanelItemDetail detailPanel;
        /// <summary>
        /// Ids of the items this one merges into, looked up in the equipment table.
        /// </summary>
        List<int> equip;
        /// <summary>
        /// Each inner list is a pair: element 0 is a hero id and element 1 is the quality to show.
        /// </summary>
        List<List<int>> hero;
        /// <summary>
        /// Drop map ids, looked up in the mission table.
        /// </summary>
        List<int> missionId;
        LJDtEquipCfg equipCfg;
        LJDtHeroCfg heroCfg;
        LJDtMissionCfg missionCfg;

        /// <summary>
        /// Becomes true once all three tables have arrived and is not reset afterwards.
        /// </summary>
        bool isPrepared;
        /// <summary>
        /// Records that a show was requested before the tables were ready, so OnDataQuery can
        /// replay it.
        /// </summary>
        bool isDelayShow;
        public LJUILogicItemDetail(byte id, LJUIPanel panel)
: base(id, panel)
        {
        }

        protected override bool Initial()
        {
            if (base.Initial())
            {
                detailPanel = (LJUIPanelItemDetail)Panel;

                Panel.AddMsgHandler(OnPanelMsgHandler);

                // The three results may arrive in any order; OnDataQuery handles each
                // independently.
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(12, OnDataQuery, new LJDtQueryParam[] { new LJData.QPAll() }));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(10, OnDataQuery, new LJDtQueryParam[] { new LJData.QPAll() }));
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(9, OnDataQuery, new LJDtQueryParam[] { new LJData.QPAll() }));
                return true;
            }
            return false;
        }

        void OnDataQuery(LJData data)
        {
            if (data is LJDtEquipCfg)
            {
                equipCfg = data as LJDtEquipCfg;
            }
            else if (data is LJDtHeroCfg)
            {
                heroCfg = data as LJDtHeroCfg;
            }
            else if (data is LJDtMissionCfg)
            {
                missionCfg = data as LJDtMissionCfg;
            }

            if (equipCfg != null && heroCfg != null && missionCfg != null)
            {
                isPrepared = true;
            }

            // A retry before all three tables arrive just sets isDelayShow again inside
            // UpdateItemInfo, so the last arriving table triggers the real update.
            if (isDelayShow)
            {
                UpdateItemInfo();
            }
        }

        private void OnPanelMsgHandler(object obj)
        {
            if (obj is LJUIDefine.PanelBaseMessage)
            {
                LJUIDefine.PanelBaseMessage em = (LJUIDefine.PanelBaseMessage)(int)obj;

                switch (em)
                {
                    case LJUIDefine.PanelBaseMessage.PanelShow:
                        UpdateItemInfo();
                        break;
                    case LJUIDefine.PanelBaseMessage.PanelAutoHide:
                        OnAutoClose();
                        break;
                }
                return;
            }
        }

        void OnAutoClose()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(26));
        }
        private void UpdateItemInfo()
        {
            // Defers the work until preparation completes rather than building lists from missing
            // tables.
            if (!isPrepared)
            {
                isDelayShow = true;
                return;
            }
            isDelayShow = false;
            ClickItemInfo curClickItem = LJUIDataBag.Instance.curClickItem;
            // Both row types expose the same three lists, so only the source row differs.
            if (curClickItem.tab is LJDtEquipTab)
            {
                LJDtEquipTab tab = curClickItem.tab as LJDtEquipTab;
                equip = tab.MergeDestinations;
                hero = tab.EquipHeros;
                missionId = tab.DropMaps;
            }
            else
            {
                LJDtPItemTab item = curClickItem.tab as LJDtPItemTab;
                equip = item.MergeDestinations;
                hero = item.EquipHeros;
                missionId = item.DropMaps;
            }

            // All three lists are rebuilt before SetData, so the panel reads complete data for the
            // current item.
            OnMissionDataQuery(missionCfg);
            OnEquipDataQuery(equipCfg);
            OnHeroDataQuery(heroCfg);
            detailPanel.SetData(LJUIDataBag.Instance);

        }

        private void OnMissionDataQuery(LJData data)
        {
            if (data == null || missionId == null)
                return;
            LJDtMissionCfg cfg = data as LJDtMissionCfg;

            LJDtMissionTab mtab = null;
            
            LJUIDataBag.Instance.location.Clear();

            // Every drop map yields an entry. Example: ids [101, 999] where 999 has no row give
            // two entries, the second with icon 0, a null name and missionId 999.
            for (int i = 0; i < missionId.Count; i++) {
                int mid = missionId[i];
                mtab  = cfg.GetTab(mid) as LJDtMissionTab;
                if (mtab != null)
                {
                    int imageId = mtab.ImageResId;
                    string name = mtab.MissionName;
                    string chapter = mtab.Chapters;
                    LocationInfos loca = new LocationInfos();
                    loca.locationIconId = imageId;
                    loca.name = name;
                    loca.capture = chapter;
                    LJUIDataBag.Instance.location.Add(loca);
                }
                else
                {
                    LocationInfos loca = new LocationInfos();
                    loca.locationIconId = 0;
                    loca.name = null;
                    loca.missionId = mid;
                    LJUIDataBag.Instance.location.Add(loca);
                }
                
            }
        }
        private void OnEquipDataQuery(LJData data)
        {
            if (data == null || equip == null)
                return;
            LJDtEquipCfg cfg = data as LJDtEquipCfg;
            LJDtEquipTab etab = null;
            LJUIDataBag.Instance.equip.Clear();
            // Unlike missions, ids without an equipment row are skipped, so the list can be
            // shorter than equip.
            for (int i = 0; i < equip.Count; i++)
            {
                int eid = equip[i];
                etab = cfg.GetTab(eid) as LJDtEquipTab;
                if (etab != null)
                {
                    int imageId = etab.IconResId;
                    string name = etab.Name;
                    EquipInfo single = new EquipInfo();
                    single.equipIconId = imageId;
                    single.name = name;
                    single.Quality = etab.Quality;
                    LJUIDataBag.Instance.equip.Add(single);
                }
            }
        }
        private void OnHeroDataQuery(LJData data)
        {
            if (data == null || hero == null)
                return;
            LJDtHeroCfg cfg = data as LJDtHeroCfg;
            LJDtHeroTab htab = null;
            LJUIDataBag.Instance.hero.Clear();
            for (int i = 0; i < hero.Count; i++)
            {
                // Example: the pair [3005, 4] looks up hero 3005 and shows it with quality 4. The
                // byte cast keeps only the low 8 bits of the quality value.
                int hid = hero[i][0];
                htab = cfg.GetTab(hid) as LJDtHeroTab;
                if (htab != null)
                {
                    int imageId = htab.IconResId;
                    string name = htab.Name;
                    HeroInfo single = new HeroInfo();
                    single.heroIconId = imageId;
                    single.name = name;
                    single.quality = (byte)hero[i][1];
                    LJUIDataBag.Instance.hero.Add(single);
                }
            }
        }
    }
}
