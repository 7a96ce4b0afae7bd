/*
 * Shows the player's profile and settings screen. It looks up its labels, images and buttons,
 * turns each button press into a named string message for its logic, and fills the labels from
 * queried data. IntialValues queries 19 and 184 and subscribes to changes on 184, and every Show
 * queries 184 again for base info. OnDataQuery caches the level config and the player as each
 * answer arrives and fills the screen once both are held. Renames and photo changes update the
 * name and photo in place, and Destroy unsubscribes before it releases the widgets.
 */
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Cymevel.Mercenary2.UI.Show.Panel {
    public class LJUIPanelSetting : LJUIPanel {
        /// <summary>
        /// These names match the literals the button handlers below send, and the panel's logic
        /// compares against those exact strings.
        /// </summary>
        public const string CloseBtnEvent = "CloseBtnEvent";

        public const string ChangeNameBtnEvent = "ChangeNameBtnEvent";

        public const string ChangePhotoBtnEvent = "ChangePhotoBtnEvent";

        public const string GameSettingBtnClickEvent = "GameSettingBtnClickEvent";

        public const string GameLanguageBtnClickEvet = "GameLanguageBtnClickEvet";

        public const string NoticeBtnClickEvent = "NoticeBtnClickEvent";

        public const string HelpBtnClickEvent = "HelpBtnClickEvent";

        private LJUIImage _imgPhoto;

        private LJUIImage _imgSide;

        private LJUILabel _labelPlayerName;

        private LJUILabel _labelTeamLevel;

        private LJUILabel _labelTeamExp;

        private LJUILabel _labelHeroMaxLevel;

        private LJUILabel _labelPlayerId;

        private LJUILabel _labelAllianceName;

        private LJUILabel _labelAllianceId;

        private LJUILabel _labelLanguageInfo;

        private LJUIButton _btnClose;

        private LJUIButton _btnChangeName;

        private LJUIButton _btnChangePhoto;

        private LJUIButton _btnGameSetting;

        private LJUIButton _btnLanuageSetting;

        private LJUIButton _btnNotice;

        private LJUIButton _btnHelp;

        /// <summary>
        /// A red dot found under the help button; it is hidden at setup and switched by
        /// ShowRedPipNotice.
        /// </summary>
        private LJUIImage _imgHelpShiftNotice;

        /// <summary>
        /// Set by OnDataQuery. FillData runs only while both this and _playerMe are non-null.
        /// </summary>
        private LJDtPCharLevelSettingCfg _levelSettingCfg;
        private LJDtPlayerMe _playerMe;
        public LJUIPanelSetting(int id)
            : base(id) {
        }

        public override void IntialValues() {
            _imgPhoto = base.FindWidget<LJUIImage>("LJUIImageHeadIcon", (UnityEngine.Transform)null, true);
            _imgSide = base.FindWidget<LJUIImage>("LJUIImageHeadSide", (UnityEngine.Transform)null, true);
            _labelPlayerName = base.FindWidget<LJUILabel>("LJUILabelPeopleName", (UnityEngine.Transform)null, true);
            _labelTeamLevel = base.FindWidget<LJUILabel>("LJUILabelLevelInfo", (UnityEngine.Transform)null, true);
            _labelTeamExp = base.FindWidget<LJUILabel>("LJUILabelExpInfo", (UnityEngine.Transform)null, true);
            _labelHeroMaxLevel = base.FindWidget<LJUILabel>("LJUILabelHeroLevelInfo", (UnityEngine.Transform)null, true);
            _labelPlayerId = base.FindWidget<LJUILabel>("LJUILabelGameIdInfo", (UnityEngine.Transform)null, true);
            _labelAllianceName = base.FindWidget<LJUILabel>("LJUILabelAllianceNameInfo", (UnityEngine.Transform)null, true);
            _labelAllianceId = base.FindWidget<LJUILabel>("LJUILabelAllianceIdInfo", (UnityEngine.Transform)null, true);
            _labelLanguageInfo = base.FindWidget<LJUILabel>("LJUILabelLanguageInfo", (UnityEngine.Transform)null, true);
            _btnClose = this.FindWidget<LJUIButton>("LJUIButtonClose", (UnityEngine.Transform)null, true);
            _btnChangeName = this.FindWidget<LJUIButton>("LJUIButtonChangeName", (UnityEngine.Transform)null, true);
            _btnChangePhoto = this.FindWidget<LJUIButton>("LJUIButtonChangeIcon", (UnityEngine.Transform)null, true);
            _btnGameSetting = this.FindWidget<LJUIButton>("LJUIButtonSystemSetting", (UnityEngine.Transform)null, true);
            _btnLanuageSetting = this.FindWidget<LJUIButton>("LJUIButtonChangeLanguage", (UnityEngine.Transform)null, true);
            _btnNotice = this.FindWidget<LJUIButton>("LJUIButtonNotice", (UnityEngine.Transform)null, true);
            _btnHelp = this.FindWidget<LJUIButton>("LJUIButtonSystemHelp", (UnityEngine.Transform)null, true);
            // The search is limited to the help button's transform, so _btnHelp must be looked up
            // first.
            _imgHelpShiftNotice = this.FindWidget<LJUIImage>("LJUIImageNotice", _btnHelp.cachedTransform, true);
            // The dot starts hidden until ShowRedPipNotice(true) is called.
            _imgHelpShiftNotice.Visible = false;
            _btnClose.AddMsgHandler(new LJUIEventWidget.MessageListener(OnCloseBtnClick));
            _btnChangeName.AddMsgHandler(new LJUIEventWidget.MessageListener(OnChangeNameBtnClick));
            _btnChangePhoto.AddMsgHandler(new LJUIEventWidget.MessageListener(OnChangePhotoBtnClick));
            _btnGameSetting.AddMsgHandler(new LJUIEventWidget.MessageListener(OnGameSettingBtnClick));
            _btnLanuageSetting.AddMsgHandler(new LJUIEventWidget.MessageListener(OnLanguageSettingBtnClick));
            _btnNotice.AddMsgHandler(new LJUIEventWidget.MessageListener(OnNoticeBtnClick));
            _btnHelp.AddMsgHandler(new LJUIEventWidget.MessageListener(OnHelpBtnClick));
            // Query 19 for all entries answers through OnDataQuery, the same callback as the base
            // query sent in Show, so whichever answer completes the pair of caches triggers
            // FillData.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(19, OnDataQuery, new LJDtQueryParam[]
			{
				new LJData.QPAll()
			}));
            // The chat info answer goes to OnDataQueried, which only copies the black list, so it
            // does not fill the screen.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(184, OnDataQueried, new LJDtQueryParam[]
			{
				new LJDtPlayerMe.QPChatInfo()
			}));
            // The handler is registered once here, and the matching removal is in Destroy.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(184, OnDataChange));
        }
        /// <summary>
        /// Returns false without querying when the base show refuses. Otherwise it queries 184 on
        /// every show, so once the config is cached each show fills the screen again with the
        /// current player values.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg) {

            if(!base.Show(arg)) {
                return false;
            }
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(184, OnDataQuery, new LJDtQueryParam[]
			{
				new LJDtPlayer.QPBase()
			}));
            return true;
        }

        public override void Hide() {
            base.Hide();
        }



        /// <summary>
        /// Switches the help button's red dot. Calling this after Destroy throws, because Destroy
        /// nulls the image.
        /// </summary>
        public void ShowRedPipNotice(bool show) {
            this._imgHelpShiftNotice.Visible = show;
        }

        /// <summary>
        /// While the scale animation is unfinished, this only sets delayDestroy and returns,
        /// leaving every widget and the change handler in place.
        /// </summary>
        public override void Destroy() {
            if(!this.isScaleDone) {
                this.delayDestroy = true;
                return;
            }
            // Removal uses a new delegate for the same method, which matches the handler added in
            // IntialValues; unsubscribing first stops change callbacks from reaching widgets that
            // are about to be nulled.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(184, new DataChangeHandler(this.OnDataChange)));
            // Only the three images are destroyed; labels and buttons are just dropped, and
            // base.Destroy runs last.
            if(this._imgPhoto != null) {
                this._imgPhoto.Destroy();
                this._imgPhoto = null;
            }
            if(this._imgSide != null) {
                this._imgSide.Destroy();
                this._imgSide = null;
            }
            if(this._imgHelpShiftNotice != null) {
                this._imgHelpShiftNotice.Destroy();
                this._imgHelpShiftNotice = null;
            }
            this._labelPlayerName = null;
            this._labelTeamLevel = null;
            this._labelTeamExp = null;
            this._labelHeroMaxLevel = null;
            this._labelPlayerId = null;
            this._labelAllianceName = null;
            this._labelAllianceId = null;
            this._labelLanguageInfo = null;
            this._btnClose = null;
            this._btnChangeName = null;
            this._btnChangePhoto = null;
            this._btnNotice = null;
            this._btnHelp = null;
            this._levelSettingCfg = null;
            this._playerMe = null;
            base.Destroy();
        }

        /// <summary>
        /// Only LJDtPlayerMe changes are handled. Every param in the batch is checked for both
        /// kinds, so one batch can update the name label and the photo together.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams) {
            if(data is LJDtPlayerMe) {
                for(int i = 0; i < changeParams.Count; i++) {
                    LJDtOperationParam param = changeParams[i];
                    if(param is LJDtPlayer.OPCharRenameRes) {
                        LJDtPlayer.OPCharRenameRes opReName = param as LJDtPlayer.OPCharRenameRes;
                        this._labelPlayerName.SetText(opReName.Res.NewName, 0);
                    }
                    if(param is LJDtPlayer.OPCharChangePhotoRes) {
                        LJDtPlayer.OPCharChangePhotoRes opChangePhoto = param as LJDtPlayer.OPCharChangePhotoRes;
                        this._imgPhoto.SetIcon(opChangePhoto.Res.NewIconId);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the player's black list into the chat data only when the chat data has none, so
        /// an existing list is never replaced here.
        /// </summary>
        private void OnDataQueried(LJData data) {
            if(data is LJDtPlayerMe) {
                if(LJUIDataChat.Instance.BlackList == null) {
                    LJUIDataChat.Instance.BlackList = (data as LJDtPlayerMe).BlackList;
                }
            }
        }

        /// <summary>
        /// Each answer fills at most one cache, and the arrival order does not matter. FillData
        /// runs on the answer that completes the pair and again on every later answer of either
        /// kind.
        /// </summary>
        private void OnDataQuery(LJData data) {
            if(data is LJDtPCharLevelSettingCfg) {
                this._levelSettingCfg = (data as LJDtPCharLevelSettingCfg);
            }
            if(data is LJDtPlayerMe) {
                LJDtPlayerMe dtPlayerMe = data as LJDtPlayerMe;
                this._playerMe = dtPlayerMe;
            }
            if(this._levelSettingCfg != null && this._playerMe != null) {
                this.FillData();
            }
        }

        /// <summary>
        /// Builds every displayed value from the two caches; the level tab supplies the hero level
        /// cap.
        /// </summary>
        private void FillData() {
            int level = this._playerMe.Level;
            // The tab is looked up by the player's level, and the as cast yields null for a
            // missing tab or a tab of another type. The config must therefore hold an
            // LJDtPCharLevelSettingTab for every reachable level, or reading HeroLevel below
            // throws.
            LJDtPCharLevelSettingTab tab = this._levelSettingCfg.GetTab(level) as LJDtPCharLevelSettingTab;
            int iconId = this._playerMe.HeadIconResId;
            string playerName = this._playerMe.Name;
            string playerLevel = level.ToString();
            string teamExp = this._playerMe.Exp.ToString();
            string herolevel = tab.HeroLevel.ToString();
            string playerId = this._playerMe.CharId;
            string allianceName = this._playerMe.AllianceName;
            string allianceId = this._playerMe.AllianceId.ToString();
            // Any nonzero VIP level selects the VIP frame, and zero selects the quality-1 frame.
            if(this._playerMe.VipLevel != 0) {
                this._imgSide.SetSpriteByName("UINewIconVipSide");
            } else {
                this._imgSide.SetSpriteByName("UINewIconHeroQuality1");
            }
            this._imgPhoto.SetIcon(iconId);
            this._labelPlayerName.SetText(playerName, 0);
            this._labelTeamLevel.SetText(playerLevel, 0);
            // Shown as current over next: Exp 350 with LevelUpExp 500 reads "350/500".
            this._labelTeamExp.SetText(teamExp + "/" + this._playerMe.LevelUpExp, 0);
            this._labelHeroMaxLevel.SetText(herolevel, 0);
            this._labelPlayerId.SetText(playerId, 0);
            this._labelAllianceName.SetText(allianceName, 0);
            // An alliance id of 0 shows an empty label; any other id shows as its digits, so 1024
            // reads "1024".
            this._labelAllianceId.SetText(allianceId.Equals("0") ? string.Empty : allianceId, 0);
            // The language label is set from the current language keyword, with empty strings for
            // the two extra arguments.
            this._labelLanguageInfo.SetTextByKeyWord(LJLanguageSetting.Instance.GetCurLanuageKeyWord(), string.Empty, string.Empty);
        }

        /// <summary>
        /// Each button handler only forwards its message name to the logic, and the panel itself
        /// does no work on a click.
        /// </summary>
        private void OnCloseBtnClick(object obj) {
            base.SendMessage("CloseBtnEvent");
        }

        private void OnChangeNameBtnClick(object obj) {
            base.SendMessage("ChangeNameBtnEvent");
        }

        private void OnChangePhotoBtnClick(object obj) {
            base.SendMessage("ChangePhotoBtnEvent");
        }
        private void OnGameSettingBtnClick(object obj) {
            base.SendMessage("GameSettingBtnClickEvent");
        }

        private void OnLanguageSettingBtnClick(object obj) {
            base.SendMessage("GameLanguageBtnClickEvet");
        }

        private void OnNoticeBtnClick(object obj) {
            base.SendMessage("NoticeBtnClickEvent");
        }

        private void OnHelpBtnClick(object obj) {
            base.SendMessage("HelpBtnClickEvent");
        }
    }
}
