/*
 * Runs the fight pause panel: IntialValues finds the back, continue and voice widgets and attaches
 * their handlers, and Show syncs the voice toggle with the saved player setting. Back and Continue
 * clicks become QuitBtnEvent and ContinueBtnEvent through SendMessage, while the voice toggle
 * writes its state to the player setting and to the global sound switch.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Sound;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelFightPause : LJUIPanel
    {
        public const string QuitBtnEvent = "QuitBtnEvent";
        public const string ContinueBtnEvent = "ContinueBtnEvent";

        private LJUIButton _btnQuit;
        private LJUIButton _btnContinue;
        private LJUIToggleButton _toggleVoice;
        public LJUIPanelFightPause(int id)
            : base(id)
        {

        }
        public override void IntialValues()
        {
            _btnQuit = FindWidget<LJUIButton>("LJUIButtonBack");
            _btnContinue = FindWidget<LJUIButton>("LJUIButtonContinue");
            _toggleVoice = FindWidget<LJUIToggleButton>("LJUIButtonVoice");

            _btnQuit.AddMsgHandler(OnClickBtnQuit);
            _toggleVoice.AddMsgHandler(OnClickBtnVoice);
            _btnContinue.AddMsgHandler(OnClickBtnContinue);
        }

        /// <summary>
        /// 可以有参数的显示函数
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }

            // Set only after a successful base show, so the toggle matches the saved setting
            // whenever the panel is shown, not a state left over from an earlier showing.
            _toggleVoice.SetToggleState(LJPlayerSetting.Instance.ToggleVoice);

            return true;
        }

        public override void Destroy()
        {
            // With the scale animation unfinished, only delayDestroy is set and the widget
            // references are kept.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            else
            {
                _btnQuit = null;
                _btnContinue = null;
                _toggleVoice = null;
                base.Destroy();
            }
        }

        private void OnClickBtnQuit(object obj)
        {
            SendMessage(QuitBtnEvent);
        }

        private void OnClickBtnVoice(object obj)
        {
            // The toggle's current state is copied to both the saved voice setting and
            // LJSound.SoundOn, so the two stay equal.
            bool voiceState = _toggleVoice.GetToggleState();
            LJPlayerSetting.Instance.ToggleVoice = voiceState;
            LJSound.SoundOn = voiceState;
        }

        private void OnClickBtnContinue(object obj)
        {
            SendMessage(ContinueBtnEvent);
        }
    }

}
