/*
 * Holds the exclusive-equipment and plunder screen state in one lazily created shared object. The
 * Instance getter hands out that object and builds a new one whenever the held one reports
 * IsDispose, so anything stored before disposal is lost. The plunder result screens read IsAutoWar
 * from it to decide how a fight ends. UI code can store the selected hero, equipment, book and
 * material here, with their ids and blackened image overlays.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.UI.Show;
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Data
{
    public class LJUIDataExclusiveEquip : LJUIData
    {
        #region 单件
        /// <summary>
        /// Backing field for Instance; because it is public it can also be set or cleared directly,
        /// and Instance uses whatever it holds on the next read.
        /// </summary>
        public static LJUIDataExclusiveEquip handler = null;

        /// <summary>
        /// Returns the shared object, replacing it first if it is null or disposed, so callers
        /// never receive a disposed instance; e.g. after disposal, the next read yields a new
        /// object whose IsAutoWar is false and backPath is Engrave.
        /// </summary>
        public static LJUIDataExclusiveEquip Instance
        {
            get
            {
                // A disposed instance is dropped here so that the null check below builds its
                // replacement.
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataExclusiveEquip();
                }
                return handler;
            }
        }

        #endregion
        #region Exclusive模块
        //!界面中选中的英雄ID值
        public int clickHeroId;
        //!界面中选中的英雄实例
        public object clickHero;
        //!界面中选中的英雄实例染黑对象
        public LJUIImage clickHeroBlack;
        //!界面中选中的专属装备ID值
        public int clickHeroEquipId;
        //!界面中选中的专属装备实例
        public object clickHeroEquip;
        //!界面中选中的专属装备染黑对象
        public LJUIImage clickHeroEquipBlack;
        //!界面中选中的专属装备秘笈ID值
        public int clickHeroEquipBookId;
        //!界面中选中的专属装备秘笈实例
        public object clickHeroEquipBook;
        //!界面中选中的专属装备秘笈染黑对象
        public LJUIImage clickHeroEquipBookBlack;
        //!界面中选中的合成材质（作用于专属练制、专属强化）ID值
        public int clickCombiningMaterialId;
        //!界面中选中的合成材质（作用于专属练制、专属强化）实例
        public object clickCombiningMaterial;
        //!界面中选中的材质残片ID值
        public int clickMaterialFragmentId;
        //!界面中选中的材质残片实例
        public object clickMaterialFragment;
        public string CharId;                 /*!< 角色Hero Id */
        public int CharRank;                 /*!< 角色 Rank */
        public int Index;                      /*!< 答题 ID */
        public int MaterialChipId;             /*!< 材料碎片ID */
        /// <summary>
        /// When set, the plunder result screens skip OnFightEnd on quit or next while the fight
        /// type is PlunderFight, and Repeat may start a replay fight instead.
        /// </summary>
        public bool IsAutoWar;
        public bool IsAutoWarUI;//掠夺暂停后手动出战
        public MercenarySoldier2.Protocols.LJFightPrepareBase FightPrepareBase;//记录之前战斗数据
        public int RePlayFightIndex;//界面上重播当前的子战斗
        public bool openInCity;
        public bool autoFight;
        public Mercenary2.Data.LJPlunderInfo PlunderMyInfo;//自己的建筑列表信息
        public DateTime RefreshPlunderPlayerTime;

        /// <summary>
        /// Starts as Engrave on every new instance, including one rebuilt after disposal.
        /// </summary>
        public ExclusiveBackPath backPath = ExclusiveBackPath.Engrave;//主界面的返回路径
        /// <summary>
        /// Null on a new instance; nothing in this class creates the dictionary.
        /// </summary>
        public Dictionary<int, PlunderRobable> RobableInfos;


        public List<ExclusiveUIRecord> UIRecord;//主界面的情况

        /// <summary>
        /// Groups robable-target data for one material fragment with its refresh time and refresh
        /// flag; RobableInfos starts null.
        /// </summary>
        public class PlunderRobable
        {
            public int MaterialFragmentID;
            public DateTime RefreshTime;
            public bool Refresh;
            public List<MercenarySoldier2.Protocols.LJRobableInfo> RobableInfos { get; set; }

            public PlunderRobable()
            {
            }
        }

        /// <summary>
        /// 主界面返回的情况
        /// </summary>
        public enum ExclusiveBackPath
        {
            Engrave,
            Upgrade,
            Material,
            Hero,
        }


        /// <summary>
        /// 用Enum保存界面UI信息
        /// </summary>
        public enum ExclusiveUIRecord
        {
            LeftHeroList,
            LeftMaterial,
            LeftEquipBook,
            RightEngrave,
            RightUpgrade,
            RightCombibing,
            RightHandBook,
        }
        #endregion

    }
}
