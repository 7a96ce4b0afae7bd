/*
 * Pause menu for the maze walk. Each show syncs the voice toggle from the saved player setting.
 * Quit hides 128, the same value the walk panel's pause button passes to ShowPanel, and then ends
 * the fight with StayCity; continue only hides 128. Toggling voice writes the new state both to
 * the saved setting and to LJSound.SoundOn.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Sound;
using Cymevel.Mercenary2.Scene;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelMazeWalkPause : LJUIPanel
    {
        #region 数据域
        private LJUIToggleButton _toggleVoice;
        #endregion

        #region 构造函数
        public LJUIPanelMazeWalkPause(int id)
            : base(id)
        {
        }
        #endregion

        #region 继承函数
        public override void IntialValues()
        {
            LJUIButton btnQuit = FindWidget<LJUIButton>("LJUIButtonBack");
            LJUIButton btnGoOn = FindWidget<LJUIButton>("LJUIButtonContinue");
            _toggleVoice = FindWidget<LJUIToggleButton>("LJUIButtonVoice");
            btnQuit.AddMsgHandler(OnClickBtnQuit);
            btnGoOn.AddMsgHandler(OnClickBtnGoOn);
            _toggleVoice.AddMsgHandler(OnClickBtnVoice);
        }
        public override void OnPanelShow()
        {
            _toggleVoice.SetToggleState(LJPlayerSetting.Instance.ToggleVoice);
        }
        public override void Destroy()
        {
            // While scaling is unfinished, destruction is deferred through delayDestroy and the
            // toggle reference is kept.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            _toggleVoice = null;

            base.Destroy();
        }
        #endregion

        #region 数据控制
        private void OnDataQuery(LJData data)
        {

        }
        private void FillData()
        {

        }
        #endregion

        #region 事件处理
        private void OnClickBtnQuit(object obj)
        {
            // The panel is hidden before the fight-end call.
            LJUIUtils.Instance.HidePanel(128);
            LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.StayCity);
        }
        private void OnClickBtnGoOn(object obj)
        {
            LJUIUtils.Instance.HidePanel(128);
        }
        private void OnClickBtnVoice(object obj)
        {
            // The state is read after the toggle has changed, and the same value goes to the
            // stored preference and the live sound switch, so the two stay equal.
            bool state = _toggleVoice.GetToggleState();
            LJPlayerSetting.Instance.ToggleVoice = state;
            LJSound.SoundOn = state;
        }
        #endregion
    }
}
