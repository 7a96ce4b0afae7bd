/*
 * Keeps the arena screens' shared UI state in one instance, built on first use and reached through
 * Instance. If Instance is read after that instance reports IsDispose, it is dropped and a new one
 * is built, so every field returns to its declared default: the five defend hero slots go back to
 * -1 and ShareType goes back to World. The fields are plain public values with no change
 * notification. The arena main logic, for one, sets IsChangeDefendHeroMode to true right before it
 * shows the team panel.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Show.Panel;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Data
{
    public class LJUIDataArena : LJUIData
    {
        #region 字段和属性

        /// <summary>
        /// Cached instance; it stays null until Instance is first read.
        /// </summary>
        private static LJUIDataArena _handler = null;
        public static LJUIDataArena Instance {
            get
            {
                // A disposed instance is cleared first, so the null check below replaces it
                // instead of handing out the old object.
                if (_handler != null && _handler.IsDispose){
                    _handler = null;
                }
                if (_handler == null){
                    _handler = new LJUIDataArena();
                }
                return _handler;
            }
        }

        /// <summary>
        /// 竞技场的数据是否需要更新，有角度变化时需要更新（战报发生变化的时候）
        /// </summary>
        public bool IsNeedRefreshArena = false;

        // 当前点击查看详情的玩家ID
        public string CurShowPlayerId;

        // 对阵玩家ID
        public string CurEnemyPlayerId;

        // 对阵玩家排名
        public int CurEnemyPlayerRank = 0;

        // 战报索引，单纯用于记录战报标签页的展示位置，值由界面自动赋值
        public int RecordIndex;

        #region  竞技场分享数据

        /// <summary>
        /// The values are pinned as 0, 1 and 2, so an int cast maps World to 0, Alliance to 1 and
        /// Internet to 2.
        /// </summary>
        public enum LJShareType
        {
            World = 0,
            Alliance = 1,
            Internet = 2
        }

        /// <summary>
        /// 分享类型
        /// </summary>
        public LJShareType ShareType = LJShareType.World;

        /// <summary>
        /// 是否显示排名提升界面
        /// </summary>
        public bool IsShowRankUpPanel = false;

        /// <summary>
        /// 排名提升赢取的钻石
        /// </summary>
        public int RankUpWinDiamond = 0;

        /// <summary>
        /// 排名提升的名次数
        /// </summary>
        public int RankUpNum = 0;

        /// <summary>
        /// 天梯排名
        /// </summary>
        public int RankUpRank = 0;

        #endregion

        #region 防守英雄相关数据

        /// <summary>
        /// 是否是切换防守英雄模式（切换防守英雄时，点选中的英雄则是防守英雄）
        /// </summary>
        public bool IsChangeDefendHeroMode = false;

        /// <summary>
        /// 防守英雄1：魂值(-1表示为空)
        /// </summary>
        public int DefendHero1 = -1;

        /// <summary>
        /// 防守英雄2：魂值(-1表示为空)
        /// </summary>
        public int DefendHero2 = -1;

        /// <summary>
        /// 防守英雄3：魂值(-1表示为空)
        /// </summary>
        public int DefendHero3 = -1;

        /// <summary>
        /// 防守英雄4：魂值(-1表示为空)
        /// </summary>
        public int DefendHero4 = -1;

        /// <summary>
        /// 防守英雄5：魂值(-1表示为空)
        /// </summary>
        public int DefendHero5 = -1;
        #endregion

        #endregion
    }
}
