/*
 * Lets the player enter or confirm a character name. At init it binds the three buttons and
 * queries the character-creation config, which holds the name length limit; SetData with an
 * LJUIDataSetting fills the input with the current name. OK validates the text in order (empty,
 * too long, bad word, contains a space), showing an error and stopping at the first failure. Only
 * a name that passes is stored in LJUIDataSetting, followed by the OK event and the end of the
 * listed guide events. Cancel and Random only raise their events.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Logic.Guide;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    using Message;
    using Data;
    using UI.Show.Widget;
    using Utils;

    public class LJUIPanelName : LJUIPanel
    {
        #region Public Event Messages

        public const string OkBtnClickEvent = "OkBtnClickEvent";

        public const string CanelBtnClickEvent = "CanelBtnClickEvent";

        public const string RandomBtnClickEvent = "RandomBtnClickEvent";

        #endregion

        #region Private Fields

        private LJUIInput _intputName;

        private LJUIButton _btnOk;
        private LJUIButton _btnCancel;
        private LJUIButton _btnRandom;
        private LJUILabel _cdChangeNameLabel;
        private LJDtCreateCharSettingCfg _cfgCharSetting;

        #endregion

        #region C-Tors

        public LJUIPanelName(int id)
            : base(id)
        {
        }

        #endregion

        #region Override Methods

        public override void IntialValues()
        {
            _intputName = FindWidget<LJUIInput>("LJUIInputSignName");
            _btnOk = FindWidget<LJUIButton>("LJUIButtonOk");
            _btnCancel = FindWidget<LJUIButton>("LJUIButtonCancel");
            _btnRandom = FindWidget<LJUIButton>("LJUIButtonRandom");
            _cdChangeNameLabel = FindWidget<LJUILabel>("LJUILabelSignNameChange");
            // The change-name label is hidden while the guide is in its change-name state and
            // shown otherwise; this is decided once, at init.
            _cdChangeNameLabel.SetVisible(!Singleton<LJGuideEventManager>.GetSingleton.IsInChangeNameGuideState());
            _btnOk.AddMsgHandler(OnOkBtnClick);
            _btnCancel.AddMsgHandler(OnCanelBtnClick);
            _btnRandom.AddMsgHandler(OnRandonBtnClick);

            LJGame.Instance.SendMessage(
                this,
                MsgTarget.Data,
                new LJMsgDtQuery(
                    48,
                    OnDataQuery,
                    new LJData.QPAll()
                    ));
        }

        /// <summary>
        /// Returns the base result; FillData runs only when the base accepts the data and the data
        /// is an LJUIDataSetting.
        /// </summary>
        public override bool SetData(LJUIData data)
        {
            if (base.SetData(data))
            {
                if (data is LJUIDataSetting)
                {
                    FillData();
                }
                return true;
            }
            return false;
        }

        public override void Destroy()
        {
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            _intputName = null;
            _btnOk = null;
            _btnCancel = null;
            _btnRandom = null;
            _cfgCharSetting = null;
            _cdChangeNameLabel = null;
            base.Destroy();
        }
        #endregion

        #region message handler

        /// <summary>
        /// Keeps only the character-creation config; until it arrives, OK clicks do nothing.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtCreateCharSettingCfg)
            {
                _cfgCharSetting = data as LJDtCreateCharSettingCfg;
            }
        }

        private void FillData()
        {
            _intputName.SetText(LJUIDataSetting.Instance.PlayerName);

            // On the first fill, the FirstOpen field is absent, so Cancel is disabled and the
            // field is saved. Later opens keep Cancel enabled, while a first-time player must
            // confirm a name with OK, which re-enables Cancel.
            if (!LJPlayerSetting.Instance.HasFields(FirstOpen, true))
            {
                _btnCancel.SetEnable(false);
                LJPlayerSetting.Instance.SaveField(FirstOpen, FirstOpen, true);
            }
        }

        private const string FirstOpen = "FirstOpen";

        private void OnOkBtnClick(object obj)
        {
            // With no config loaded, the click is ignored without showing any error.
            if (_cfgCharSetting == null) return;

            //char max len
            var inputName = _intputName.GetText();
            if (string.IsNullOrEmpty(inputName))
            {
                LJUIUtils.Instance.ShowUIErrorInfo(69);
                return;
            }
            var charSettingTab = _cfgCharSetting.GetTab(0) as LJDtCreateCharSettingTab;
            // Length counts UTF-16 chars: with NameLength 8, a nine-char name shows error 70 with
            // "8". A missing tab skips this check.
            if (charSettingTab != null && inputName.Length > charSettingTab.NameLength)
            {
                LJUIUtils.Instance.ShowUIErrorInfo(70, charSettingTab.NameLength.ToString());
                return;
            }

            //char filter
            var badNameRes = false;
            // Only the out flag is used; the stored name is the unchanged input, not the replaced
            // text.
            LJUIDataChatWorldsReplace.Instance.ReplaceBadWord(inputName, out badNameRes);
            if (badNameRes)
            {
                LJUIUtils.Instance.ShowUIErrorInfo(51);
                return;
            }
            if (inputName.Contains(" "))
            {
                LJUIUtils.Instance.ShowUIErrorInfo(128);
                return;
            }

            LJUIDataSetting.Instance.PlayerName = inputName;
            _btnCancel.SetEnable(true);
            SendMessage(OkBtnClickEvent);

            // Runs only after a name has passed every check and been stored.
            Singleton<LJGuideEventManager>.GetSingleton.EndGuideEvent("900|901|902|903");
        }

        private void OnCanelBtnClick(object obj)
        {
            SendMessage(CanelBtnClickEvent);
        }

        private void OnRandonBtnClick(object obj)
        {
            SendMessage(RandomBtnClickEvent);
        }


        #endregion

    }
}
