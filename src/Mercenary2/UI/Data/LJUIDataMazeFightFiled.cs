/*
 * Holds the shared state for the maze fight-field panel in a lazily created singleton. The getter
 * hands out a fresh instance once the previous one reports IsDispose, so callers never get a
 * disposed object, but every stored value is lost after disposal. Other code sets the enemy
 * display fields, player data and callbacks, and SetChangeHeroOk reports the result of a hero swap
 * through OnChangeHeroOk.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Data
{
    public class LJUIDataMazeFightFiled : LJUIData
    {
        private static LJUIDataMazeFightFiled handler = null;
        public static LJUIDataMazeFightFiled Instance {
            get {
                if (handler != null && handler.IsDispose) {
                    handler = null;
                }
                if (handler == null) {
                    handler = new LJUIDataMazeFightFiled();
                }
                return handler;
            }
        }

        /// <summary>
        /// Only isOk reaches the callback, and the two index arguments are not passed on. With no
        /// callback assigned the call does nothing.
        /// </summary>
        public void SetChangeHeroOk(int lineUpIndex, int backUpIndex, bool isOk) {
            if (OnChangeHeroOk != null) {
                OnChangeHeroOk(isOk);
            }
        }

        public void SetHeroActive(int lineUp, int backUp) { }

        // 敌人名字
        public string EnmeyName { get; set; }
        // 敌人头像ID
        public int EnmeyHeadIconId { get; set; }
        // 是否是显示备用武将
        public bool IsShowBackUp { get; set; }

        public AttachInfo CurAttachInfo { get; set; }

        public LJDtPlayerMe Pdt { get; set; }

        public LJUIData.UICallBack OnChangeHeroOk { get; set; }

        public LJUIData.UICallBack OnHeroActive { get; set; }
    }
}
