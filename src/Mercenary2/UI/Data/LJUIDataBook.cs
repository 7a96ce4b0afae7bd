/*
 * Holds the collection book (图鉴) state shared by the book panels: hero and equipment lists built
 * once from config tables, the id of the hero or equipment being viewed, and open flags. A lazily
 * created singleton is used by the book logic classes, which set IsActive on panel show and hide.
 * GoToBookHero sets the viewed hero and opens the hero group panel. Left and right navigation step
 * CurCheckHeroId through AllHeros in config key order, wrapping at both ends. InitHeroData must
 * run first, or there is nothing to step through.
 */
using System;
using System.Collections.Generic;

using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Data
{
    using AllHeros = List<LJUIDataBook.HeroData>;
    using AllEquips = List<LJUIDataBook.EquipData>;

    /// <summary>
    /// 图鉴数据容器
    /// </summary>
    public class LJUIDataBook : LJUIData
    {
        #region 图鉴英雄数据容器

        /// <summary>
        /// One entry per hero config row, copied in InitHeroData from LJDtHeroTab; ConverIconId
        /// takes BookCoverResId.
        /// </summary>
        public class HeroData
        {
            public int HeroId;
            public int HeroIconId;
            public int ConverIconId;
            public int HeroType;
            public int HeroAttackRange;
            public int InitStar;
        }

        #endregion

        #region 图鉴装备数据容器

        public class EquipData
        {
            public int EquipId;
            public int EquipIconId;
            public int EquipQuality;
        }

        #endregion

        #region 字段

        /// <summary>
        /// Set on the first call to each Init method, so later calls add nothing, even with a
        /// different config.
        /// </summary>
        private bool _isInitHeroData;
        private bool _isInitEquipData;

        public int CurCheckHeroId;
        public int CurCheckEquipId;

        /// <summary>
        /// Filled only by the Init methods. The list reference is readonly, and this class never
        /// clears the list.
        /// </summary>
        public readonly AllHeros AllHeros = new AllHeros();
        public readonly AllEquips AllEquips = new AllEquips();

        /// <summary>
        /// Reset to 1 whenever the viewed hero changes, through navigation or GoToBookHero.
        /// </summary>
        public int CurCheckHeroQuality = 1;     // 当前查看英雄的品质selectIndex
        public bool IsActive;                   // 图鉴是否打开
        /// <summary>
        /// Set true in LJUIPanelBookEquipInfo.IntialValues and false at the end of its Destroy.
        /// </summary>
        public bool BookEquipOpen;
        #endregion

        #region 方法

        public LJUIDataBook() { }

        private static LJUIDataBook handler = null;
        /// <summary>
        /// Replaces the instance when the current one reports IsDispose. A caller after disposal
        /// then gets a fresh object with empty lists and cleared init flags, so the Init methods
        /// must run again.
        /// </summary>
        public static LJUIDataBook Instance
        {
            get 
            {
                if (null != handler && handler.IsDispose)
                {
                    handler = null;
                }

                if (null == handler)
                {
                    handler = new LJUIDataBook();
                }
                return handler; 
            }
        }

        #region 英雄部分

        public void InitHeroData(LJDtHeroCfg cfgHero)
        {
            if (!_isInitHeroData)
            {
                _isInitHeroData = true;
                // AllHeros keeps the order of this key list, and left and right navigation follow
                // that order.
                List<int> lstKeys = cfgHero.GetTabKeys();
                for (int i = 0; i < lstKeys.Count; ++i)
                {
                    var tab = cfgHero.GetTab(lstKeys[i]) as LJDtHeroTab;
                    HeroData data = new HeroData();
                    data.HeroId = tab.Id;
                    data.HeroIconId = tab.IconResId;
                    data.ConverIconId = tab.BookCoverResId;
                    data.HeroType = tab.Profession;
                    data.HeroAttackRange = tab.AttackRange;
                    data.InitStar = tab.InitStar;
                    AllHeros.Add(data);
                }
            }
        }

        /// <summary>
        /// 查看左侧英雄
        /// </summary>
        public void CheckLeftSideHero()
        {
            if (AllHeros.Count == 0) return;

            // If CurCheckHeroId is not in the list, index stays 0 and the first hero is selected.
            // With heroes [A,B,C]: from A, i=0 gives -1, which wraps to 2 (C); from C the result
            // is B.
            int index = 0;
            for (int i = 0; i < AllHeros.Count; ++i)
            {
                if (CurCheckHeroId == AllHeros[i].HeroId)
                {
                    index = i - 1;
                    if (index < 0) index = AllHeros.Count - 1;
                    break;
                }
            }

            CurCheckHeroId = AllHeros[index].HeroId;
            CurCheckHeroQuality = 1;
        }

        /// <summary>
        /// 查看右侧英雄
        /// </summary>
        public void CheckRightSideHero()
        {
            if (AllHeros.Count == 0) return;

            // The same not-found fallback to the first hero applies here. With [A,B,C]: from C,
            // i=2 gives 3, which wraps to 0 (A).
            int index = 0;
            for (int i = 0; i < AllHeros.Count; ++i)
            {
                if (CurCheckHeroId == AllHeros[i].HeroId)
                {
                    index = i + 1;
                    if (index >= AllHeros.Count) index = 0;
                    break;
                }
            }

            CurCheckHeroId = AllHeros[index].HeroId;
            CurCheckHeroQuality = 1;
        }

        #endregion

        #region 装备部分 装备碎片部分

        public void InitEquipData(LJDtEquipCfg cfgEquip)
        {
            if (!_isInitEquipData)
            {
                _isInitEquipData = true;
                List<int> lstKeys = cfgEquip.GetTabKeys();
                for (int i = 0; i < lstKeys.Count; ++i)
                {
                    var tab = cfgEquip.GetTab(lstKeys[i]) as LJDtEquipTab;
                    EquipData data = new EquipData();
                    data.EquipId = tab.Id;
                    data.EquipIconId = tab.IconResId;
                    data.EquipQuality = tab.Quality;
                    AllEquips.Add(data);
                }
            }
        }

        /// <summary>
        /// 查看左侧装备碎片
        /// </summary>
        public void CheckLeftSideEquip()
        {

        }

        /// <summary>
        /// 查看右侧装备碎片
        /// </summary>
        public void CheckRightSideEquip()
        {

        }

        #endregion

        #region 公共接口

        /// <summary>
        /// 切换到英雄图鉴详细信息界面 (仅从外部UI跳转使用)
        /// </summary>
        /// <param name="heroId"></param>
        public void GoToBookHero(int heroId)
        {
            // Sets the hero before showing UIBookHeroGroup, so that panel opens on this hero at
            // quality index 1.
            CurCheckHeroId = heroId;
            CurCheckHeroQuality = 1;
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.UIBookHeroGroup, true, false, false);
        }
        
        /// <summary>
        /// Called on PanelShow by every book logic class, as OnBookClose is on PanelHide.
        /// </summary>
        public void OnBookOpen()
        {
            IsActive = true;
        }

        public void OnBookClose()
        {
            IsActive = false;
        }

        #endregion

        #endregion
    }
}
