/*
 * Builds the game settings panel: it looks up its scroll list, buttons, toggles and label by name,
 * binds one handler to each, and then shows or hides the activate button based on the game info.
 * Each time the panel is shown, every toggle is set from the stored LJPlayerSetting values, and
 * each toggle handler writes its new state straight back, so the player settings hold the toggle
 * states. Button handlers do no work themselves; they raise one of the public event names through
 * SendMessage and leave the action to whoever listens. IntialValues must run before Show, since
 * Show uses the fields it fills.
 */
#region

using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Utils;

#endregion

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    #region

    using Data;
    using Message;
    using Sound;
    using UI.Show.Widget;
    using UI.Utils;
    using UnityEngine;

    #endregion

    /// <summary>
    ///     Setting, changing player's configuration such voice toggle, is labeled with simple mark,.
    /// </summary>
    public class LJUIPanelGameSetting : LJUIPanel
    {
        #region Public Event Messages

        /// <summary>
        /// Event names raised through SendMessage by the matching button handlers; listeners match
        /// on these strings, so changing a value silently disconnects them.
        /// </summary>
        public const string CloseBtnClickEvent = "CloseBtnClickEvent";
        public const string ActivateBtnEvent = "ActivateBtnEvent";
        public const string BlackBtnClickEvent = "BlackBtnClickEvent";
        public const string BackBtnClickEvent = "BackBtnClickEvent";
        public const string ChangeIdBtnClickEvent = "ChangeIdBtnClickEvent";
        public const string LinkDeviceBtnClickEvent = "LinkDeviceBtnClickEvent";
        public const string SwitchServerBtnClickEvent = "SwitchServerBtnClickEvent";
        public const string ForumBtnClickEvent = "ForumBtnClickEvent";
        public const string TribuneBtnClickEvent = "TribuneBtnClickEvent";

        #endregion

        #region Private Fields

        /// <summary>
        /// Scroll area holding the settings; its position is reset on every Show.
        /// </summary>
        private LJUIScrollist _scroll;

        private LJUIButton _btnClose;

        private LJUIButton _btnActive;

        private LJUIButton _btnBlack;

        private LJUIButton _btnBack;

        private LJUIButton _btnChangeId;

        private LJUIButton _btnLinkDevice;

        private LJUIButton _btnSwitchServer;

        private LJUIButton _btnForum;

        private LJUIButton _btnTribune;

        private LJUIToggleButton _toggleVoice;

        private LJUIToggleButton _toggleGetStren1Hint;

        private LJUIToggleButton _toggleGetStren2Hint;

        private LJUIToggleButton _toggleGetShop1Hint;

        private LJUIToggleButton _toggleGetShop2Hint;

        private LJUIToggleButton _toggleSkillHint;

        private LJUIToggleButton _toggleStrengthHint;

        private LJUIToggleButton _toggleAniAliasing;

        private LJUIToggleButton _toggleSilverBoxHint;

        private LJUIToggleButton _toggleGetStren3Hint;

        private LJUILabel _labelLinkAccount;

        #endregion

        #region C-Tors

        public LJUIPanelGameSetting(int id)
            : base(id)
        {
        }

        #endregion

        #region Override Methods

        public override void IntialValues()
        {
            // The names passed here must match the panel's child objects, since each result is
            // used below with no null check.
            _scroll = FindWidget<LJUIScrollist>("ScrollPanel");

            _btnClose = FindWidget<LJUIButton>("LJUIButtonClose");

            _btnActive = FindWidget<LJUIButton>("LJUIButtonActivate");

            _btnBlack = FindWidget<LJUIButton>("LJUIButtonBlack");

            _btnLinkDevice = FindWidget<LJUIButton>("LJUIButtonDevice");

            _btnSwitchServer = FindWidget<LJUIButton>("LJUIButtonSwitch");

            _btnBack = FindWidget<LJUIButton>("LJUIButtonBack");

            _btnChangeId = FindWidget<LJUIButton>("LJUIButtonChangeID");

            _btnForum = FindWidget<LJUIButton>("LJUIButtonForum");

            _btnTribune = FindWidget<LJUIButton>("LJUIButtonTribune");

            _toggleVoice = FindWidget<LJUIToggleButton>("LJUIToggleVoice");

            _toggleGetStren1Hint =
                FindWidget<LJUIToggleButton>("LJUIToggleGetStrength1");

            _toggleGetStren2Hint =
                FindWidget<LJUIToggleButton>("LJUIToggleGetStrength2");

            _toggleGetShop1Hint = FindWidget<LJUIToggleButton>("LJUIToggleShop1");

            _toggleGetShop2Hint = FindWidget<LJUIToggleButton>("LJUIToggleShop2");

            _toggleSkillHint = FindWidget<LJUIToggleButton>("LJUIToggleSkillMax");

            _toggleStrengthHint = FindWidget<LJUIToggleButton>("LJUIToggleStrengthMax");

            // The toggle named LJUIToggleGear is the one bound to the anti-aliasing handler and
            // setting.
            _toggleAniAliasing = FindWidget<LJUIToggleButton>("LJUIToggleGear");

            _toggleSilverBoxHint =
                FindWidget<LJUIToggleButton>("LJUIToggleGetSliverCase");

            _toggleGetStren3Hint =
                FindWidget<LJUIToggleButton>("LJUIToggleGetStrength3");

            _labelLinkAccount = FindWidget<LJUILabel>("LJUILabelChangeID");

            // The anti-aliasing toggle is hidden, but it is still bound below and still set from
            // the stored value in Show.
            _toggleAniAliasing.Visible = false;

            // Each toggle gets its own handler that copies only that toggle's state into the
            // matching LJPlayerSetting property.
            _toggleVoice.AddMsgHandler(OnVoiceToggle);

            _toggleGetStren1Hint.AddMsgHandler(OnGetStrength1HintToggle);

            _toggleGetStren2Hint.AddMsgHandler(OnGetStrength2HintToggle);

            _toggleGetShop1Hint.AddMsgHandler(OnGetShop1HintToggle);

            _toggleGetShop2Hint.AddMsgHandler(OnGetShop2HintToggle);

            _toggleSkillHint.AddMsgHandler(OnSkillHintToggle);

            _toggleStrengthHint.AddMsgHandler(OnStrengthHintToggle);

            _toggleAniAliasing.AddMsgHandler(OnAntiAliasing);

            _toggleSilverBoxHint.AddMsgHandler(OnSilverBoxHintToggle);

            _toggleGetStren3Hint.AddMsgHandler(OnGetStrength3HintToggle);

            // Every button handler except the change-ID one raises its event unconditionally.
            _btnClose.AddMsgHandler(OnCloseBtnClick);

            _btnActive.AddMsgHandler(OnActiveBtnClick);

            _btnBlack.AddMsgHandler(OnBlackBtnClick);

            _btnBack.AddMsgHandler(OnBackBtnClick);

            _btnLinkDevice.AddMsgHandler(OnLinkDeviceBtnClick);

            _btnSwitchServer.AddMsgHandler(OnSwitchServerBtnClick);

            _btnChangeId.AddMsgHandler(OnChangeIdBtnClick);

            _btnForum.AddMsgHandler(OnForumBtnClick);

            _btnTribune.AddMsgHandler(OnTribuneBtnClick);
            // Sets the change-ID button's enabled state from LJGlobal.notLoginAccount here at
            // init; Show does not call it again, so a later change to the flag needs another
            // SetLinkBtn call.
            SetLinkBtn();

            // Activate button visibility follows MfaceResVersion: 1 shows it, 0 hides it, and any
            // other value or a null game info leaves the visibility the widget already had.
            LJDtGameInfo gameinfo = LJUIUtils.Instance.GetGameInfo();
            if (gameinfo != null)
            {
                if (gameinfo.MfaceResVersion == 1)
                {
                    _btnActive.Visible = true;
                }
                else if (gameinfo.MfaceResVersion == 0)
                {
                    _btnActive.Visible = false;
                }
            }
        }

        /// <summary>
        /// Returns false without touching any widget when the base panel refuses to show; otherwise
        /// it pushes every stored setting into its toggle, so changes made elsewhere since the last
        /// show appear here.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg)) return false;
            _toggleVoice.SetToggleState(LJPlayerSetting.Instance.ToggleVoice);
            _toggleGetStren1Hint.SetToggleState(LJPlayerSetting.Instance.ToggleGetStren1Hint);
            _toggleGetStren2Hint.SetToggleState(LJPlayerSetting.Instance.ToggleGetStren2Hint);
            _toggleGetStren3Hint.SetToggleState(LJPlayerSetting.Instance.ToggleGetStren3Hint);
            _toggleGetShop1Hint.SetToggleState(LJPlayerSetting.Instance.ToggleGetShop1Hint);
            _toggleGetShop2Hint.SetToggleState(LJPlayerSetting.Instance.ToggleGetShop2Hint);
            _toggleSkillHint.SetToggleState(LJPlayerSetting.Instance.ToggleSkillHint);
            _toggleStrengthHint.SetToggleState(LJPlayerSetting.Instance.ToggleStrengthHint);
            _toggleAniAliasing.SetToggleState(LJPlayerSetting.Instance.ToggleAniAliasing);
            _toggleSilverBoxHint.SetToggleState(LJPlayerSetting.Instance.ToggleSilverBoxHint);
            _scroll.ResetPosition();
            return true;
        }

        /// <summary>
        /// Drops the widget references before the base teardown; no setting is saved here because
        /// each toggle handler already wrote its value when it changed.
        /// </summary>
        public override void Destroy()
        {
            _toggleVoice = null;

            _toggleGetStren1Hint = null;

            _toggleGetStren2Hint = null;

            _toggleGetShop1Hint = null;

            _toggleGetShop2Hint = null;

            _toggleSkillHint = null;

            _toggleStrengthHint = null;

            _toggleAniAliasing = null;

            _toggleSilverBoxHint = null;

            _btnActive = null;

            _btnBlack = null;

            _btnBack = null;

            _btnChangeId = null;

            _btnClose = null;

            _btnLinkDevice = null;

            _btnSwitchServer = null;

            _toggleSilverBoxHint = null;

            _toggleGetStren3Hint = null;

            _scroll = null;

            _labelLinkAccount = null;

            _btnForum = null;

            _btnTribune = null;
            base.Destroy();
        }

        #endregion

        #region Message handler

        /// <summary>
        /// Being public, it can be called again after LJGlobal.notLoginAccount changes; it enables
        /// the change-ID button only while that flag is true.
        /// </summary>
        public void SetLinkBtn()
        {
            if (LJGlobal.notLoginAccount)
            {
                _btnChangeId.SetEnable(true);
            }
            else
            {
                _btnChangeId.SetEnable(false);
            }
        }

        /// <summary>
        /// Besides storing the choice, it sets LJSound.SoundOn so the change applies to sound
        /// playback immediately, not only to the stored setting.
        /// </summary>
        private void OnVoiceToggle(object obj)
        {
            var check = _toggleVoice.GetToggleState();
            LJPlayerSetting.Instance.ToggleVoice = check;
            Mercenary2.Sound.LJSound.SoundOn = check;
        }

        /// <summary>
        /// Only stores the flag; nothing here applies anti-aliasing to rendering.
        /// </summary>
        private void OnAntiAliasing(object obj)
        {
            var check = _toggleAniAliasing.GetToggleState();
            LJPlayerSetting.Instance.ToggleAniAliasing = check;
        }

        /// <summary>
        /// The hint handlers all follow one pattern: read the toggle's current state and assign it
        /// to the same-named LJPlayerSetting property; the obj argument is ignored.
        /// </summary>
        private void OnGetStrength1HintToggle(object obj)
        {
            var check = _toggleGetStren1Hint.GetToggleState();
            LJPlayerSetting.Instance.ToggleGetStren1Hint = check;
        }

        private void OnGetStrength2HintToggle(object obj)
        {
            var check = _toggleGetStren2Hint.GetToggleState();
            LJPlayerSetting.Instance.ToggleGetStren2Hint = check;
        }

        private void OnGetStrength3HintToggle(object obj)
        {
            var check = _toggleGetStren3Hint.GetToggleState();
            LJPlayerSetting.Instance.ToggleGetStren3Hint = check;
        }

        private void OnGetShop1HintToggle(object obj)
        {
            var check = _toggleGetShop1Hint.GetToggleState();
            LJPlayerSetting.Instance.ToggleGetShop1Hint = check;
        }

        private void OnGetShop2HintToggle(object obj)
        {
            var check = _toggleGetShop2Hint.GetToggleState();
            LJPlayerSetting.Instance.ToggleGetShop2Hint = check;
        }

        private void OnSkillHintToggle(object obj)
        {
            var check = _toggleSkillHint.GetToggleState();
            LJPlayerSetting.Instance.ToggleSkillHint = check;
        }

        private void OnStrengthHintToggle(object obj)
        {
            var check = _toggleStrengthHint.GetToggleState();
            LJPlayerSetting.Instance.ToggleStrengthHint = check;
        }

        private void OnSilverBoxHintToggle(object obj)
        {
            var check = _toggleSilverBoxHint.GetToggleState();
            LJPlayerSetting.Instance.ToggleSilverBoxHint = check;
        }

        /// <summary>
        /// Handlers from here on only raise their event name through SendMessage; the obj argument
        /// is ignored.
        /// </summary>
        private void OnCloseBtnClick(object obj)
        {
            SendMessage(CloseBtnClickEvent);
        }

        private void OnActiveBtnClick(object obj)
        {
            SendMessage(ActivateBtnEvent);
        }

        private void OnBlackBtnClick(object obj)
        {
            SendMessage(BlackBtnClickEvent);
        }

        private void OnBackBtnClick(object obj)
        {
            SendMessage(BackBtnClickEvent);
        }

        /// <summary>
        /// Checks LJGlobal.notLoginAccount again at click time, so no event is raised if the flag
        /// turned false after SetLinkBtn enabled the button.
        /// </summary>
        private void OnChangeIdBtnClick(object obj)
        {
            if (LJGlobal.notLoginAccount)
            {
                SendMessage(ChangeIdBtnClickEvent);
            }
        }

        private void OnLinkDeviceBtnClick(object obj)
        {
            SendMessage(LinkDeviceBtnClickEvent);
        }

        private void OnSwitchServerBtnClick(object obj)
        {
            SendMessage(SwitchServerBtnClickEvent);
        }

        private void OnForumBtnClick(object obj)
        {
            SendMessage(ForumBtnClickEvent);
        }

        private void OnTribuneBtnClick(object obj)
        {
            SendMessage(TribuneBtnClickEvent);
        }

        #endregion
    }
}
