using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.Data;

namespace Cymevel.Mercenary2.UI.Data
{
    /// <summary>
    /// 英雄列表数据: the player's summoned heroes, the ones of the chosen category, and the heroes not yet summoned (those whose fragments suffice apart).
    /// </summary>
    public class LJUIDataHeroList : LJUIData
    {
        private static LJUIDataHeroList handler = null;

        public static LJUIDataHeroList Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataHeroList();
                }
                return handler;
            }
        }

        /// <summary>
        /// 取英雄列表中英雄的界面项
        /// </summary>
        public delegate GameObject GetItemByHeroId(int heroId);

        /// <summary>
        /// 已召唤的英雄
        /// </summary>
        public List<LJDtHero> summonheros = new List<LJDtHero>();
        /// <summary>
        /// 当前分类中已召唤的英雄
        /// </summary>
        public List<LJDtHero> cateSummonHeros = new List<LJDtHero>();
        /// <summary>
        /// 当前分类中可召唤的英雄（碎片足够）
        /// </summary>
        public List<UnSummonHeroInfo> cateCanSummonHeros = new List<UnSummonHeroInfo>();
        /// <summary>
        /// 当前分类中未召唤的英雄
        /// </summary>
        public List<UnSummonHeroInfo> cateUnSummonHeros = new List<UnSummonHeroInfo>();
        /// <summary>
        /// 当前分类
        /// </summary>
        public StandCategory curCate = StandCategory.All;
        /// <summary>
        /// 点击的英雄序号（summonheros中）
        /// </summary>
        public int clickIndex;
        /// <summary>
        /// 列表数据是否改变，改变时面板重建列表
        /// </summary>
        public bool IsDataChange = true;
        /// <summary>
        /// 引导用：列表第四、第五个英雄的ID
        /// </summary>
        public int mFourthIndex;
        public int mFifthIndex;

        public GetItemByHeroId GetUIItemByHeroId;
        public GetItemByHeroId GetFightItemById;

        /// <summary>
        /// 是否有可召唤的英雄
        /// </summary>
        public bool IsThereCanCallHero
        {
            get { return cateCanSummonHeros.Count > 0; }
        }

    }
}
