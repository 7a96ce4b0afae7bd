/*
 * Holds the data for the function-open tip panel: string key constants, the function type to show
 * and some display fields. All of it is reached through one shared instance that is created
 * lazily. LJUILogicFunctionTips writes funcType into that instance and passes it to the panel.
 */
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Data
{
    public class LJUIDataFunctionTips : LJUIData
    {
        /// <summary>
        /// Several values differ from their member names (BurnExpeditionInfo, AttachMagic,
        /// ItemMerge, Activity, ShopSpecial), so search by the string value, not by the constant's
        /// name.
        /// </summary>
        public const string MarketInfo = "MarketInfo";				//商城系统
		public const string ArenaInfo = "ArenaInfo";				//竞技场
		public const string BurnExpeditionInfo = "ExpeditionInfo";	//远征
		public const string AllianceInfo = "AllianceInfo";			//军团
		public const string GoldInfo = "GoldInfo";					//抽通缉令
		public const string ShopSpecial = "ShopSpecialInfo";		//商城特惠
		public const string AttachMagic = "SumUpOpenLevel";			//附魔
		public const string ItemMerge = "ComposeFunctionInfo";		//合成
		public const string Maze = "MazeInfo";						//迷宫
		public const string Activity = "ExerciseLevelAstrict";		//兵团演习
		public const string Exclusive = "ExclusiveLevel";			//专属

        /// <summary>
        /// This is the only field the shown logic sets before calling SetData. The panel casts it
        /// to int to find its config row.
        /// </summary>
        public LJFunTypeEnum funcType;
        public string keyWord = string.Empty;
        public string name = string.Empty;
        public string openDesc = string.Empty;
        public int iconId = -1;
		private static LJUIDataFunctionTips handler = null;
        /// <summary>
        /// A disposed instance is dropped and replaced. The new one starts with default fields, so
        /// any funcType written earlier is lost.
        /// </summary>
        public static LJUIDataFunctionTips Instance
        {
            get
            {
                if (handler != null && handler.IsDispose)//对象被释放就需要重新创建
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataFunctionTips();
                }
                return handler;
            }
        }
    }
}
