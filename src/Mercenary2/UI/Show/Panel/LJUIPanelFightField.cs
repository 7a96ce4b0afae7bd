/*
 * Runs the in-battle HUD panel: it binds named child widgets once, asks for config and player
 * data, and redraws the hero slots, the two prop buttons, the buff icons, the timer, the stage
 * progress and the boss health bar from events raised by LJUIDataFight. IntialValues finds the
 * widgets and sends the config queries. Show sends the queries for the current fight type and
 * subscribes to the fight events. OnDataQuery stores each reply and calls FillData whenever every
 * piece its fight type needs is present. Input flows back through LJUIDataFight Raise calls,
 * SendMessage events and Time.timeScale, while OnUpdate eases hero bars toward their targets each
 * frame and counts down buff controllers, which hold four seats and shift up when the front one
 * leaves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.Data;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Logic.Battle;
using Cymevel.Mercenary2.Logic.Guide;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelFightField : LJUIPanel
    {
        #region Message

        /// <summary>
        /// Event names passed to the panel's SendMessage. Only AutoBtnEvent and PauseBtnEvent are
        /// sent by this class; the hero buttons raise LJUIDataFight skill clicks instead of sending
        /// the five hero names.
        /// </summary>
        public const string AutoBtnEvent = "AutoBtnEvent";
        public const string PauseBtnEvent = "PauseBtnEvent";
        public const string Hero1BtnEvent = "Hero1BtnEvent";
        public const string Hero2BtnEvent = "Hero2BtnEvent";
        public const string Hero3BtnEvent = "Hero3BtnEvent";
        public const string Hero4BtnEvent = "Hero4BtnEvent";
        public const string Hero5BtnEvent = "Hero5BtnEvent";

        #endregion

        #region Member

        /// <summary>
        /// Name handed to ResetNGUITable at the end of FillData.
        /// </summary>
        private const string _tableName = "Item";
        private const int BuffMaxCout = 4;

        #endregion

        /// <summary>
        /// The panel id is passed straight to LJUIPanel; all widget binding happens later in
        /// IntialValues.
        /// </summary>
        public LJUIPanelFightField(int id)
            : base(id)
        {

        }
        #region LJUIPanel 接口实现

        /// <summary>
        /// Order matters here: _copyObject must be taken before FindPropsWidget deactivates the
        /// same "LJUIButtonBuff1" object, and the hero and prop wrappers must be filled before the
        /// queries at the end go out, because their replies lead to FillData, which indexes
        /// _fightHeroWrapperList and reads _props1 and _props2.
        /// </summary>
        public override void IntialValues()
        {
            // Template that CreateBuffObject copies for every buff icon; it keeps the inactive
            // state FindPropsWidget gives it, and each copy is switched on after cloning.
            _copyObject = FindChild("LJUIButtonBuff1", cachedTransform, false).gameObject;
            _goMoneyBox = FindChild("LJUIRightTop", cachedTransform, false).gameObject;
            _goProps = FindChild("LJUIButtonProp", cachedTransform, false).gameObject;

            _labelGainItem = FindWidget<LJUILabel>("LJUILabelGainItem", (UnityEngine.Transform)null, true);
            _labelGainMoney = FindWidget<LJUILabel>("LJUILabelGainMoney", (UnityEngine.Transform)null, true);

            _labelPage = FindWidget<LJUILabel>("LJUILabelMapTab", (UnityEngine.Transform)null, true);

            _labelTime = FindWidget<LJUILabel>("LJUILabelFightStop", (UnityEngine.Transform)null, true);

            _tooggleAutoFight = FindWidget<LJUIToggleButton>("LJUIToggleAuto", (UnityEngine.Transform)null, true);
            _tooggleAccFight = FindWidget<LJUIToggleButton>("LJUIToggleSpeed", (UnityEngine.Transform)null, true);
            // These two buttons sit where the auto and speed toggles would be; FillData shows each
            // one only while its toggle is hidden, and a click reports an error info id instead of
            // switching anything.
            _btnAutoFightCloseTips = FindWidget<LJUIButton>("LJUIButtonAuto", (UnityEngine.Transform)null, true);
            _btnAccFightCloseTips = FindWidget<LJUIButton>("LJUIButtonSpeed", (UnityEngine.Transform)null, true);
            _btnPause = FindWidget<LJUIButton>("LJUIButtonFightStop", (UnityEngine.Transform)null, true);

            _btnHero1 = FindWidget<LJUIButton>("LJUIButtonSelectHero1", (UnityEngine.Transform)null, true);
            _btnHero2 = FindWidget<LJUIButton>("LJUIButtonSelectHero2", (UnityEngine.Transform)null, true);
            _btnHero3 = FindWidget<LJUIButton>("LJUIButtonSelectHero3", (UnityEngine.Transform)null, true);
            _btnHero4 = FindWidget<LJUIButton>("LJUIButtonSelectHero4", (UnityEngine.Transform)null, true);
            _btnHero5 = FindWidget<LJUIButton>("LJUIButtonSelectHero5", (UnityEngine.Transform)null, true);

            _btnEat1 = FindWidget<LJUIButton>("LJUIIButtonSelect1", (UnityEngine.Transform)null, true);
            _btnEat2 = FindWidget<LJUIButton>("LJUIIButtonSelect2", (UnityEngine.Transform)null, true);
            _btnEat3 = FindWidget<LJUIButton>("LJUIIButtonSelect3", (UnityEngine.Transform)null, true);
            _btnEat4 = FindWidget<LJUIButton>("LJUIIButtonSelect4", (UnityEngine.Transform)null, true);
            _btnEat5 = FindWidget<LJUIButton>("LJUIIButtonSelect5", (UnityEngine.Transform)null, true);

            _btnGo = FindWidget<LJUIButton>("LJUIButtonGo", (UnityEngine.Transform)null, true);

            _imgTime = FindWidget<LJUIImage>("LJUIImageFightStop", (UnityEngine.Transform)null, true);

            _powerFullSound = FindWidget<LJUISound>("LJUIPowerFull", (UnityEngine.Transform)null, true);

            _labelEliteBossPage = FindWidget<LJUILabel>("LJUILabelMapTabBoss", (UnityEngine.Transform)null, true);
            _labelEliteBossName = FindWidget<LJUILabel>("LJUILabelBossName", (UnityEngine.Transform)null, true);
            _labelEliteBossHpRate = FindWidget<LJUILabel>("LJUILabelLeftProgress", (UnityEngine.Transform)null, true);
            _BarEliteBossHp = FindWidget<LJUIProgressBar>("LJUIProgressLeft", (UnityEngine.Transform)null, true);

            // Builds the five hero slot wrappers and the two prop wrappers, and turns the four
            // buff seat placeholders into seat positions.
            FindFightHeroWidget();
            FindPropsWidget();

            // The toggle handlers fire on user clicks, and FillData also calls OnClickBtnAcc and
            // OnClickBtnAuto with null to apply toggle states it set in code.
            _tooggleAccFight.AddMsgHandler(OnClickBtnAcc);
            _tooggleAutoFight.AddMsgHandler(OnClickBtnAuto);
            _btnAutoFightCloseTips.AddMsgHandler(OnClickAutoTips);
            _btnAccFightCloseTips.AddMsgHandler(OnClickAccTips);
            _btnPause.AddMsgHandler(OnClickBtnPause);

            // Hero buttons map to skill slots 0 to 4 in the same order as _fightHeroWrapperList,
            // so slot index, wrapper index and the index in hero events all line up.
            _btnHero1.AddMsgHandler(OnClickBtnHero1);
            _btnHero2.AddMsgHandler(OnClickBtnHero2);
            _btnHero3.AddMsgHandler(OnClickBtnHero3);
            _btnHero4.AddMsgHandler(OnClickBtnHero4);
            _btnHero5.AddMsgHandler(OnClickBtnHero5);

            _btnEat1.AddMsgHandler(OnClickBtnEat1);
            _btnEat2.AddMsgHandler(OnClickBtnEat2);
            _btnEat3.AddMsgHandler(OnClickBtnEat3);
            _btnEat4.AddMsgHandler(OnClickBtnEat4);
            _btnEat5.AddMsgHandler(OnClickBtnEat5);

            _btnGo.AddMsgHandler(OnClickGo);

            // Each query asks for a whole config table through QPAll. OnDataQuery sorts replies by
            // their runtime type, not by query id, so the order in which they arrive does not
            // matter.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(14,
                OnDataQuery, new LJDtQueryParam[] { new LJData.QPAll() }));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(15,
                OnDataQuery, new LJDtQueryParam[] { new LJData.QPAll() }));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(5,
                OnDataQuery, new LJDtQueryParam[] { new LJData.QPAll() }));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(45,
                OnDataQuery, new LJDtQueryParam[] { new LJData.QPAll() }));
        }

        //动态查找战斗英雄并为其注册事件
        private void FindFightHeroWidget()
        {
            // Slots are numbered 1 to 5 in widget names but stored at list index 0 to 4, which is
            // the index every hero event uses.
            for (int i = 1; i <= 5; ++i)
            {
                LJUIPanelFightField.FightHeroWrapper heroWrapper = new LJUIPanelFightField.FightHeroWrapper();
                heroWrapper.Go = FindChild("LJUIButtonSelectHero" + i, cachedTransform, false).gameObject;
                // The effect objects found here are toggled by PlayNuqi, PlayFullNuqi, StopNuqi,
                // PlayNuqiExplode and the low-HP warning in OnHeroHpChange.
                heroWrapper.GoPowerFullFrame = FindChild("TX_NuqiLow" + i, cachedTransform, false).gameObject;
                heroWrapper.GoSecondPowerFullFrame = FindChild("TX_NuqiHigh" + i, cachedTransform, false).gameObject;
                heroWrapper.GoPowerFullItem = FindChild("TX_Power" + i, cachedTransform, false).gameObject;
                heroWrapper.GoClickPowerFrame = FindChild("TX_NuqiE" + i, cachedTransform, false).gameObject;
                heroWrapper.GoBloodWorryFrame = FindChild("TX_hongse" + i, cachedTransform, false).gameObject;
                heroWrapper.GoBloodWorryItem = FindChild("TX_hongsexuelianghigh" + i, cachedTransform, false).gameObject;

                heroWrapper.IconPhoto = FindWidget<LJUIImage>("LJUIImageHeroIcon" + i, (UnityEngine.Transform)null, true);
                heroWrapper.IconQuality = FindWidget<LJUIImage>("LJUIImageSide" + i, (UnityEngine.Transform)null, true);
                heroWrapper.IconMpBg = FindWidget<LJUIImage>("LJUIImageForeMpBg" + i, (UnityEngine.Transform)null, true);
                heroWrapper.BarHp = FindWidget<LJUIProgressBar>("LJUIProgressHeroHp" + i, (UnityEngine.Transform)null, true);
                heroWrapper.BarMp = FindWidget<LJUIProgressBar>("LJUIProgressHeroMp" + i, (UnityEngine.Transform)null, true);
                heroWrapper.LabelLevel = FindWidget<LJUILabel>("LJUILabelHeroLevel" + i, (UnityEngine.Transform)null, true);

                for (int j = 1; j <= 5; ++j)
                {
                    // Star names put the star number first and the slot number last, so slot 2,
                    // star 3 is looked up as "3LJUIImageStar2".
                    string imageStarName = j + "LJUIImageStar" + i;
                    heroWrapper.IconStar[j - 1] = FindWidget<LJUIImage>(imageStarName, (UnityEngine.Transform)null, true);
                }
                // Per-slot table name; FightHeroWrapper.FillData resets this table after it
                // changes which stars are visible.
                heroWrapper.TableName = "LJUIStar" + i;
                _fightHeroWrapperList.Add(heroWrapper);
            }
        }

        //动态查找战斗道具栏，并为其注册Button行为
        private void FindPropsWidget()
        {
            // _props1 and _props2 are created with the field initializers, so here only their
            // widget references are filled in; ImgCD stays null for both.
            _props1.Go = FindChild("LJUIButtonProp1", cachedTransform, false).gameObject;
            _props1.ImgIcon = FindWidget<LJUIImage>("LJUIImageCircle1", (UnityEngine.Transform)null, true);
            _props1.ImgSide = FindWidget<LJUIImage>("LJUIImageFrame1", (UnityEngine.Transform)null, true);

            _props2.Go = FindChild("LJUIButtonProp2", cachedTransform, false).gameObject;
            _props2.ImgIcon = FindWidget<LJUIImage>("LJUIImageCircle2", (UnityEngine.Transform)null, true);
            _props2.ImgSide = FindWidget<LJUIImage>("LJUIImageFrame2", (UnityEngine.Transform)null, true);

            // The button objects share names with the Go objects above; clicks on either go to
            // OnClickBtnProps1 or OnClickBtnProps2.
            LJUIButton ljuibutton = FindWidget<LJUIButton>("LJUIButtonProp1", (UnityEngine.Transform)null, true);
            LJUIButton ljuibutton2 = FindWidget<LJUIButton>("LJUIButtonProp2", (UnityEngine.Transform)null, true);

            ljuibutton.AddMsgHandler(OnClickBtnProps1);
            ljuibutton2.AddMsgHandler(OnClickBtnProps2);

            // Buff placeholders 1 to 4 become seats 0 to 3. They are hidden because only their
            // transforms are used, as the targets of buff icon movement in GetSeatWorldPositon.
            for (int i = 1; i <= 4; ++i)
            {
                GameObject obj = FindChild("LJUIButtonBuff" + i, cachedTransform, false).gameObject;
                NGUITools.SetActiveSelf(obj, false);
                _seatPosition.Add(obj.transform);
            }
        }

        /// <summary>
        /// Returns false without doing anything else when the base Show refuses. Otherwise it
        /// queries the player base and hero data for every fight type, plus one extra query chosen
        /// by fight type. VirtualFight gets no extra query, since OnDataQuery needs only the
        /// configs and the player for it.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }

            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(184, OnDataQuery,
                new LJDtQueryParam[] { new LJDtPlayer.QPBase(), new LJDtPlayer.QPHero() }));

            // PVE and activity fights share LJDtPVEFight; its reply lands in _pveFight.
            if (LJUIHelperFight.Instance.FightType == LJFightType.PveFight
                || LJUIHelperFight.Instance.FightType == LJFightType.ActivityFgiht)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(185,
                  OnDataQuery, new LJDtQueryParam[] { new LJDtPVEFight.QPBegin() }));
            }

            // The expedition reply fills _expedition, which FillExpeditionHero reads for both
            // lineups.
            if (LJUIHelperFight.Instance.FightType == LJFightType.ExpeditionFight)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(190,
                  OnDataQuery, new LJDtQueryParam[] { new LJDtExpedition.QPExpeditionInfo() }));
            }

            // The alliance reply fills _alliancePdt; OnDataQuery waits for it only when the fight
            // type is AllianceFight.
            if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(202,
                  OnDataQuery, new LJDtQueryParam[] { new LJDtAllianceTuitu.QPAllianceTuitu() }));
            }

			//Send Story Trigger timeId= -1
			if (!isStorySend)
			{
				timeId = SetTimer(1, SendStoryTrigger);
				isStorySend = true;
			}

            // These handlers are added on every Show. Earlier subscriptions are removed first, so
            // each handler is added only once.
            UnsubscribeFightEvents();
            LJUIDataFight.Instance.OnFightTimeChange += OnFightTimeChange;
            LJUIDataFight.Instance.OnHeroHpChange += OnHeroHpChange;
            LJUIDataFight.Instance.OnHeroMpChange += OnHeroMpChange;
            LJUIDataFight.Instance.OnSkillStateChange += OnSkillStateChange;
            LJUIDataFight.Instance.OnSkillRelease += OnSkillRelease;
            LJUIDataFight.Instance.OnItemStateChange += OnPropsStateChange;
            LJUIDataFight.Instance.OnItemRelease += OnPropsRelease;
            LJUIDataFight.Instance.OnItemInit += OnPropsInit;
            LJUIDataFight.Instance.OnGetPropsPosition += OnGetPropsPostion;
            LJUIDataFight.Instance.OnItemQuickUse += OnPropsQuickUse;
            LJUIDataFight.Instance.OnProgressChange += OnProgressChange;
            LJUIDataFight.Instance.OnMoneyChange += OnMoneyChange;
            LJUIDataFight.Instance.OnGetMagicBox += OnGetMagicBox;
            LJUIDataFight.Instance.OnHeroDead += OnHeroDead;
            LJUIDataFight.Instance.OnFightEnd += OnFightEnd;
            LJUIDataFight.Instance.OnFightStart += OnFightStart;
            LJUIDataFight.Instance.OnFightOver += OnFightOver;

            // The elite boss handler sits apart from the list above but is also added and removed
            // by UnsubscribeFightEvents, keeping both lists in step.
            LJUIDataFight.Instance.OnEliteBossHpChange += OnEliteBossHpChange;

            LJUIUtils.Instance.EnableUI();
            return true;
        }

        /// <summary>
        /// Must list exactly the same handlers that Show adds; a handler left out here would keep a
        /// reference to this panel after Destroy and keep running on later fight events.
        /// </summary>
        private void UnsubscribeFightEvents()
        {
            LJUIDataFight.Instance.OnFightTimeChange -= OnFightTimeChange;
            LJUIDataFight.Instance.OnHeroHpChange -= OnHeroHpChange;
            LJUIDataFight.Instance.OnHeroMpChange -= OnHeroMpChange;
            LJUIDataFight.Instance.OnSkillStateChange -= OnSkillStateChange;
            LJUIDataFight.Instance.OnSkillRelease -= OnSkillRelease;
            LJUIDataFight.Instance.OnItemStateChange -= OnPropsStateChange;
            LJUIDataFight.Instance.OnItemRelease -= OnPropsRelease;
            LJUIDataFight.Instance.OnItemInit -= OnPropsInit;
            LJUIDataFight.Instance.OnGetPropsPosition -= OnGetPropsPostion;
            LJUIDataFight.Instance.OnItemQuickUse -= OnPropsQuickUse;
            LJUIDataFight.Instance.OnProgressChange -= OnProgressChange;
            LJUIDataFight.Instance.OnMoneyChange -= OnMoneyChange;
            LJUIDataFight.Instance.OnGetMagicBox -= OnGetMagicBox;
            LJUIDataFight.Instance.OnHeroDead -= OnHeroDead;
            LJUIDataFight.Instance.OnFightEnd -= OnFightEnd;
            LJUIDataFight.Instance.OnFightStart -= OnFightStart;
            LJUIDataFight.Instance.OnFightOver -= OnFightOver;
            LJUIDataFight.Instance.OnEliteBossHpChange -= OnEliteBossHpChange;
        }

        /// <summary>
        /// Eases each hero's bars toward its targets, then advances the buff controllers. Only the
        /// controller at list index 0 can leave in a given frame.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
            for (int i = 0; i < _fightHeroWrapperList.Count; ++i)
            {
                _fightHeroWrapperList[i].Update();
            }

            for (int i = 0; i < _buffControllers.Count; ++i)
            {
                // A controller at index 0 whose Update returns true leaves; the true results of
                // later controllers are ignored. A buff whose countdown ended in seat 2 therefore
                // stays on screen until the ones in front of it have gone.
                if (i == 0)
                {
                    if (_buffControllers[0].Update())
                    {
                        // Every remaining controller moves one seat up. Example: buffs in seats 0,
                        // 1 and 2; the first expires, the others move to seats 0 and 1, and
                        // GetSuitableSeat then reports seat 2 as free.
                        for (int j = i + 1; j < _buffControllers.Count; ++j)
                        {
                            _buffControllers[j].MoveUp();
                        }
                        _buffControllers[0].Release();
                        _buffControllers.RemoveAt(0);
                        // The break skips Update for the rest of the list this frame. When
                        // OnFightEnd flags every buff, the list empties at one controller per
                        // frame.
                        break;
                    }
                }
                else
                {
                    _buffControllers[i].Update();
                }
            }
        }

        /// <summary>
        /// While isScaleDone is false, Destroy only sets delayDestroy and returns, leaving the
        /// subscriptions and widgets in place. Once it proceeds, it unsubscribes first, so no fight
        /// event can reach a half-released panel.
        /// </summary>
        public override void Destroy()
        {
            if (!isScaleDone)
            {
                this.delayDestroy = true;
                return;
            }

            UnsubscribeFightEvents();

            _copyObject = null;
            _goMoneyBox = null;
            _goProps = null;

            _labelGainItem = null;
            _labelGainMoney = null;
            _labelPage = null;
            _labelTime = null;

            _tooggleAutoFight = null;
            _tooggleAccFight = null;
            _btnAutoFightCloseTips = null;
            _btnAccFightCloseTips = null;

            _btnPause = null;

            _btnHero1 = null;
            _btnHero2 = null;
            _btnHero3 = null;
            _btnHero4 = null;
            _btnHero5 = null;

            _btnGo = null;

            _powerFullSound = null;

            // Only some widgets own a Destroy call here; most are just dropped by nulling the
            // reference.
            if (_imgTime != null)
            {
                _imgTime.Destroy();
                _imgTime = null;
            }

            if (_props1 != null)
            {
                _props1.Release();
                _props1 = null;
            }

            if (_props2 != null)
            {
                _props2.Release();
                _props2 = null;
            }

            // Each hero wrapper destroys its own image widgets before the list is cleared and
            // dropped.
            if (_fightHeroWrapperList != null)
            {
                for (int i = 0; i < _fightHeroWrapperList.Count; ++i)
                {
                    _fightHeroWrapperList[i].Release();
                    _fightHeroWrapperList[i] = null;
                }
                _fightHeroWrapperList.Clear();
                _fightHeroWrapperList = null;
            }

            // BuffController.Release destroys each cloned buff GameObject and hides panel 74, so
            // no copies made by CreateBuffObject remain after the panel goes.
            if (_buffControllers != null)
            {
                for (int i = 0; i < _buffControllers.Count; ++i)
                {
                    _buffControllers[i].Release();
                }
                _buffControllers.Clear();
                _buffControllers = null;
            }

            if (_seatPosition != null)
            {
                _seatPosition.Clear();
                _seatPosition = null;
            }

            // The cached data objects are only dropped here, not released; the data layer that
            // returned them still holds them.
            _monsterCfg = null;
            _monsterTeamCfg = null;
            _battleSkillCfg = null;
            _playerMe = null;
            _pveFight = null;
            _expedition = null;

            _labelEliteBossPage = null;
            _labelEliteBossName = null;
            _BarEliteBossHp = null;
            _labelEliteBossHpRate = null;

            _modelCfg = null;

            base.Destroy();
        }

        #endregion

        #region Data 事件

        /// <summary>
        /// Called once for each query reply, in any order. It stores the reply in the field that
        /// matches its type, then checks whether the current fight type has everything it needs.
        /// Because the check runs on every reply, any reply that arrives after the set is complete
        /// (for example, a config table that comes in late) calls FillData again. FillData starts
        /// by clearing all hero slots, so repeated calls rebuild the panel rather than adding to
        /// it.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtMonsterCfg)
            {
                _monsterCfg = data as LJDtMonsterCfg;
            }

            if (data is LJDtMonsterTeamCfg)
            {
                _monsterTeamCfg = data as LJDtMonsterTeamCfg;
            }

            if (data is LJDtBattleSkillCfg)
            {
                _battleSkillCfg = data as LJDtBattleSkillCfg;
            }

            if (data is LJDtPlayerMe)
            {
                _playerMe = data as LJDtPlayerMe;
            }

            if (data is LJDtPVEFight)
            {
                _pveFight = data as LJDtPVEFight;
            }

            if (data is LJDtExpedition)
            {
                _expedition = data as LJDtExpedition;
            }

            if (data is LJDtModelCfg)
            {
                _modelCfg = data as LJDtModelCfg;
            }

            if (data is LJDtAllianceTuitu)
            {
                _alliancePdt = data as LJDtAllianceTuitu;
            }

            // PVE, activity and alliance fights share one branch. The pause button check inside it
            // runs on every reply, even when FillData was not called.
            if (LJUIHelperFight.Instance.FightType == LJFightType.PveFight
                || LJUIHelperFight.Instance.FightType == LJFightType.ActivityFgiht
                || LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
            {
                // PVE and activity fights rely on _pveFight, and alliance fights on _alliancePdt.
                // Each fight type waits only for its own data.
                if (LJUIHelperFight.Instance.FightType != LJFightType.AllianceFight
                    && _battleSkillCfg != null && _monsterCfg != null && _monsterTeamCfg != null
                    && _playerMe != null && _pveFight != null)
                {
                    FillData();
                }
                else if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight
                         && _battleSkillCfg != null && _monsterCfg != null && _monsterTeamCfg != null
                         && _playerMe != null && _alliancePdt != null)
                {
                    FillData();
                }

                // Set after the FillData calls, which make the pause button visible, so a fight
                // that will go back to the alliance keeps it hidden.
                if (LJUIDataFight.Instance.IsBackToAlliance)
                {
                    _btnPause.Visible = false;
                }
            }

            // Expedition fights need _expedition in place of _pveFight.
            if (LJUIHelperFight.Instance.FightType == LJFightType.ExpeditionFight
                && _battleSkillCfg != null && _monsterCfg != null && _monsterTeamCfg != null
                && _playerMe != null && _expedition != null)
            {
                FillData();
            }

            // Virtual fights need only the three config tables and the player; their hero slots
            // come from LJBattle, not from query data.
            if (LJUIHelperFight.Instance.FightType == LJFightType.VirtualFight
                && _battleSkillCfg != null && _monsterCfg != null && _monsterTeamCfg != null
                && _playerMe != null)
            {
                FillData();
            }
        }

        /// <summary>
        /// Resets the whole HUD to a default state, then lets each fight-type branch turn on
        /// toggles, restore saved toggle states and fill the hero slots. The toggles are applied
        /// last, through OnClickBtnAcc and OnClickBtnAuto, so Time.timeScale and the auto-fight
        /// flag match what the panel shows.
        /// </summary>
        private void FillData()
        {
            // The VIP level decides through GetVipTab whether auto-fight and speed-up are
            // unlocked; a null VIP tab leaves both locked.
            int playerViplevel = (int)_playerMe.VipLevel;

            for (int i = 0; i < _fightHeroWrapperList.Count; ++i)
            {
                // Clear sets each HeroId to -1, so slots that no branch below fills stay hidden
                // and are skipped by CopyHeros and the left-side copy in FillExpeditionHero.
                _fightHeroWrapperList[i].Clear();
            }

            // Default layout: the timer and pause are shown, both toggles are hidden behind their
            // close-tips buttons, and the gain counters start at "0".
            _labelTime.Visible = true;
            _imgTime.Visible = true;
            _btnPause.Visible = true;

            _tooggleAutoFight.Visible = false;
            _tooggleAccFight.Visible = false;
            _btnAutoFightCloseTips.Visible = true;
            _btnAccFightCloseTips.Visible = true;

            _goMoneyBox.SetActive(true);

            _labelGainItem.SetText("0");
            _labelGainMoney.SetText("0");
            _labelPage.SetText(string.Empty);
            _labelTime.SetText(string.Empty);

            // The props are filled with the items picked before the fight; an item id of 0 shows
            // an empty circle.
            _props1.FillData(LJUIDataProps.Instance.CurSelectProp1ItemId);
            _props2.FillData(LJUIDataProps.Instance.CurSelectProp2ItemId);

            _tooggleAccFight.SetToggleState(false);        //先都设为false，让下面自己去检测重置
            _tooggleAutoFight.SetToggleState(false);
            // The auto-fight flag is reset in LJUIDataFight as well, so a flag left on from an
            // earlier fight does not carry over while the toggle shows off.
            LJUIDataFight.Instance.RaiseAutoToggleClick(false);

            if (LJUIHelperFight.Instance.FightType == LJFightType.PveFight || LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
            {
                // Auto-fight unlocks either by a three-star clear of the current mission or by the
                // VIP tab; either one swaps the close-tips button for the real toggle.
                LJDtVipTab vipTab = LJUIUtils.Instance.GetVipTab(playerViplevel);
                //3星通关，自动开启，关闭关闭按钮（因为是条件开启）
                if (LJMapManager.Instance.GetCurMissionStar() == 3)
                {
                    _tooggleAutoFight.Visible = true;
                    _btnAutoFightCloseTips.Visible = false;
                }
                else if (vipTab != null && vipTab.AutoFight)
                {
                    _tooggleAutoFight.Visible = true;
                    _btnAutoFightCloseTips.Visible = false;
                }

                // In an alliance record both prop buttons are hidden and auto-fight is forced on;
                // OnClickBtnAuto keeps it on after this.
                if (LJUIHelperFight.Instance.IsAllianceRecord)
                {
                    _tooggleAutoFight.Visible = true;
                    _tooggleAutoFight.SetToggleState(true);

                    //屏蔽两个道具按钮
                    if (_props1.Go != null)
                    {
                        UIUtils.SetActive(_props1.Go, false);
                    }
                    if (_props2.Go !=null)
                    {
                        UIUtils.SetActive(_props2.Go, false);
                    }
                }

                //VIP开启了，直接显示加速开关
                if (vipTab != null && vipTab.ActivityQuicken)
                {
                    _tooggleAccFight.Visible = true;
                    _btnAccFightCloseTips.Visible = false;
                }

                //同一关卡，恢复上次的开关状态
                if (LJMapManager.Instance.GetCurMissionId() == LJUIDataFight.Instance.LastFightMissionId)
                {
                    // Restored states are applied only to the toggles here; the timeScale and the
                    // auto flag follow when OnClickBtnAcc and OnClickBtnAuto run at the end.
                    _tooggleAutoFight.SetToggleState(LJUIDataFight.Instance.LastFightIsAutoFight);
                    _tooggleAccFight.SetToggleState(LJUIDataFight.Instance.LastFightIsAccFight);
                }

                FillPveHero();
            }

            // Activity fights always show the auto toggle, and they keep their saved toggle states
            // under a separate set of LastActivity fields filled by OnFightOver.
            if (LJUIHelperFight.Instance.FightType == LJFightType.ActivityFgiht)
            {
                _tooggleAutoFight.Visible = true;
                _btnAutoFightCloseTips.Visible = false;

                LJDtVipTab vipTabCfg = LJUIUtils.Instance.GetVipTab(playerViplevel);

                if (vipTabCfg != null && vipTabCfg.ActivityQuicken)
                {
                    _tooggleAccFight.Visible = true;
                    _btnAccFightCloseTips.Visible = false;
                }

                //同一关卡，恢复上次的开关状态
                if (LJMapManager.Instance.GetCurMissionId() == LJUIDataFight.Instance.LastActivityFgihtMissionId)
                {
                    _tooggleAutoFight.SetToggleState(LJUIDataFight.Instance.LastActivityFightIsAutoFight);
                    _tooggleAccFight.SetToggleState(LJUIDataFight.Instance.LastActivityFightIsAccFight);
                }

                FillPveHero();
            }

            if (LJUIHelperFight.Instance.FightType == LJFightType.ExpeditionFight)
            {
                LJDtVipTab vipTabCfg = LJUIUtils.Instance.GetVipTab(playerViplevel);

                if (vipTabCfg != null && vipTabCfg.ActivityQuicken)
                {
                    _tooggleAccFight.Visible = true;
                    _btnAccFightCloseTips.Visible = false;
                }

                // Expedition fights hide the money counter, always allow auto-fight, and unlock
                // speed-up only through the VIP tab.
                _goMoneyBox.SetActive(false);
                _tooggleAutoFight.Visible = true;
                _btnAutoFightCloseTips.Visible = false;

                FillExpeditionHero();
            }

            // Virtual fights hide the prop bar, money, pause and timer, and fill the hero slots
            // from the battle's monster list.
            if (LJUIHelperFight.Instance.FightType == LJFightType.VirtualFight)
            {
                _goProps.SetActive(false);
                _goMoneyBox.SetActive(false);

                _btnPause.Visible = false;
                _labelTime.Visible = false;
                _imgTime.Visible = false;

                FillVirtualHero();
            }

            // Activity fights also reach RecordHeroExp, but only its PVE and alliance branches add
            // entries, so for them HerosExp is left empty.
            if (LJUIHelperFight.Instance.FightType == LJFightType.PveFight ||
                LJUIHelperFight.Instance.FightType == LJFightType.ActivityFgiht
                || LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
            {
                RecordHeroExp();
            }

            //屏蔽引导关id
            if (LJMapManager.Instance.GetCurMissionId() == 1001)
            {
                _btnPause.Visible = false;
            }

            // This runs after every branch, so any item layout change above is in place before the
            // table is reset.
            ResetNGUITable(_tableName);

            // Called with null only to apply the current toggle states. Example: a restored speed
            // toggle that is on sets Time.timeScale to 2. Because Time.deltaTime is scaled, that
            // also doubles the speed of bar easing and buff countdowns.
            OnClickBtnAcc(null);
            OnClickBtnAuto(null);
        }

        /// <summary>
        /// Lineup position i fills wrapper i. A lineup hero the player no longer has leaves that
        /// slot cleared, so the visible slots can have gaps.
        /// </summary>
        private void FillPveHero()
        {
            if (LJUIHelperFight.Instance.FightType == LJFightType.PveFight
                || LJUIHelperFight.Instance.FightType == LJFightType.ActivityFgiht)
            {
                for (int i = 0; i < _pveFight.LineupHeros.Count; ++i)
                {
                    int heroId = _pveFight.LineupHeros[i];
                    LJDtHero hero = _playerMe.GetHero(heroId);

                    if (hero != null)
                    {
                        _fightHeroWrapperList[i].FillData(this, hero.Id, hero.Tab.IconResId,
                                                          (byte)hero.Quality, hero.Level, (byte)hero.Star);
                    }
                }
            }
            else if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
            {
                //如果是布阵就用我的，如果是战报就用他的
                if (LJUIHelperFight.Instance.IsAllianceRecord)
                {
                    // For an alliance record the heroes come from converting the challenger string
                    // to a war character, not from the player's own heroes.
                    LJPlayerWarCharacter allianceWarCharacter = LJStringConvertToWarCharacter.ConvertWarCharacter(
                        _alliancePdt.Challenger, LJMapTypeEnum.None) as LJPlayerWarCharacter;

                    for (int i = 0; i < allianceWarCharacter.Heroes.Count; ++i)
                    {
                        LJDtHero hero = allianceWarCharacter.Heroes[i];

                        _fightHeroWrapperList[i].FillData(this, hero.Id, hero.Tab.IconResId,
                                                          (byte)hero.Quality, hero.Level, (byte)hero.Star);
                    }
                }
                else
                {
                    for (int i = 0; i < _alliancePdt.LineupHeros.Count; ++i)
                    {
                        int heroId = _alliancePdt.LineupHeros[i];
                        LJDtHero hero = _playerMe.GetHero(heroId);

                        if (hero != null)
                        {
                            _fightHeroWrapperList[i].FillData(this, hero.Id, hero.Tab.IconResId,
                                                              (byte)hero.Quality, hero.Level, (byte)hero.Star);
                        }
                    }
                }
            }

            // Copies every filled slot into LeftPartHeros after any branch has run.
            CopyHeros();
        }

        /// <summary>
        /// Fills the hero slots from the expedition lineup, then rebuilds both side lists: the left
        /// one from the filled slots and the right one from the enemy fighter's heroes.
        /// </summary>
        private void FillExpeditionHero()
        {
            int index = 0;

            // index and i advance together, so index always equals i and a skipped hero leaves its
            // own slot empty instead of moving later heroes forward.
            for (int i = 0; i < _expedition.LineupHeros.Count; ++index, ++i)
            {
                int heroId = _expedition.LineupHeros[i];
                LJDtHero hero = null;

                for (int j = 0; j < _playerMe.Heros.Count; ++j)       //扫描死亡英雄，死亡则不赋值
                {
                    if (_playerMe.Heros[j].Id == heroId)
                    {
                        hero = _playerMe.Heros[j];
                        break;
                    }
                }

                // A lineup id that does not match any of the player's heroes leaves the slot
                // cleared with HeroId -1.
                if (hero == null)
                {
                    continue;
                }

                _fightHeroWrapperList[index].FillData(this, hero.Id, hero.Tab.IconResId,
                                                      (byte)hero.Quality, hero.Level, (byte)hero.Star);
            }

            //自己的英雄
            LJUIDataFight.Instance.LeftPartHeros.Clear();
            // Both side lists are cleared here because expedition fights skip CopyMonsters; this
            // method is the only place that fills RightPartHeros for them.
            LJUIDataFight.Instance.RightPartHeros.Clear();
            for (int i = 0; i < _fightHeroWrapperList.Count; ++i)
            {
                // Cleared slots carry HeroId -1 and are left out, so LeftPartHeros holds only the
                // heroes actually shown.
                if (_fightHeroWrapperList[i].HeroId == -1)
                {
                    continue;
                }

                LJHeroElement heroEle = new LJHeroElement();
                heroEle.HeroId = _fightHeroWrapperList[i].HeroId;
                heroEle.HeroIconId = _fightHeroWrapperList[i].HeroIconId;
                heroEle.HeroQuality = _fightHeroWrapperList[i].HeroQuality;
                heroEle.HeroLevel = _fightHeroWrapperList[i].HeroLevel;
                heroEle.HeroStar = _fightHeroWrapperList[i].HeroStar;

                LJUIDataFight.Instance.LeftPartHeros.Add(heroEle);
            }

            //敌人的英雄
            for (int i = 0; i < _expedition.EnemyFighter._heros.Count; ++i)
            {
                // Enemy heroes are copied as they are, with no check for missing heroes and no
                // limit of five.
                LJDtHero hero = _expedition.EnemyFighter._heros[i];

                LJHeroElement heroEle = new LJHeroElement();
                heroEle.HeroId = hero.Id;
                heroEle.HeroIconId = hero.Tab.IconResId;
                heroEle.HeroQuality = (byte)hero.Quality;
                heroEle.HeroLevel = hero.Level;
                heroEle.HeroStar = (byte)hero.Star;

                LJUIDataFight.Instance.RightPartHeros.Add(heroEle);
            }
        }

        /// <summary>
        /// Works only when the current battle is an LJVirtaulBattle; any other battle instance
        /// leaves every slot cleared.
        /// </summary>
        private void FillVirtualHero()
        {
            LJVirtaulBattle battleManager = LJBattle.Instance as LJVirtaulBattle;
            if (battleManager != null)
            {
                List<LJDtMonsterTab> monsters = battleManager.GetMonsterTab();
                for (int i = 0; i < monsters.Count; ++i)
                {
                    LJDtMonsterTab monster = monsters[i];
                    // Monster i fills wrapper i, so the monster list is read on the assumption
                    // that it holds no more than the five slots.
                    _fightHeroWrapperList[i].FillData(this, monster.Id, monster.IconResId,
                        monster.Quality,monster.Level, monster.Star);
                }
            }
        }

        /// <summary>
        /// Records each lineup hero's level and experience before the fight. Heroes the player no
        /// longer has are skipped, so HerosExp can be shorter than the lineup.
        /// </summary>
        private void RecordHeroExp()
        {
            LJUIDataFight.Instance.HerosExp.Clear();

            if (LJUIHelperFight.Instance.FightType == LJFightType.PveFight)
            {
                for (int i = 0; i < _pveFight.LineupHeros.Count; ++i)
                {
                    int heroId = _pveFight.LineupHeros[i];
                    LJDtHero hero = _playerMe.GetHero(heroId);

                    if (hero != null)
                    {
                        LJHeroExp heroExp = new LJHeroExp();
                        heroExp.HeroId = hero.Id;
                        heroExp.HeroLevel = hero.Level;
                        heroExp.HeroExp = (int)hero.Exp;

                        LJUIDataFight.Instance.HerosExp.Add(heroExp);
                    }
                }
            }
            else if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
            {
                for (int i = 0; i < _alliancePdt.LineupHeros.Count; ++i)
                {
                    int heroId = _alliancePdt.LineupHeros[i];
                    LJDtHero hero = _playerMe.GetHero(heroId);

                    if (hero != null)
                    {
                        LJHeroExp heroExp = new LJHeroExp();
                        heroExp.HeroId = hero.Id;
                        heroExp.HeroLevel = hero.Level;
                        heroExp.HeroExp = (int)hero.Exp;

                        LJUIDataFight.Instance.HerosExp.Add(heroExp);
                    }
                }
            }
        }

        /// <summary>
        /// Builds LeftPartHeros from the visible slots in slot order. Cleared slots, marked by
        /// HeroId -1, are skipped.
        /// </summary>
        private void CopyHeros()
        {
            LJUIDataFight.Instance.LeftPartHeros.Clear();
            for (int i = 0; i < _fightHeroWrapperList.Count; ++i)
            {
                if (_fightHeroWrapperList[i].HeroId == -1)
                {
                    continue;
                }

                LJHeroElement heroEle = new LJHeroElement();
                heroEle.HeroId = _fightHeroWrapperList[i].HeroId;
                heroEle.HeroIconId = _fightHeroWrapperList[i].HeroIconId;
                heroEle.HeroQuality = _fightHeroWrapperList[i].HeroQuality;
                heroEle.HeroLevel = _fightHeroWrapperList[i].HeroLevel;
                heroEle.HeroStar = _fightHeroWrapperList[i].HeroStar;

                LJUIDataFight.Instance.LeftPartHeros.Add(heroEle);
            }
        }

        /// <summary>
        /// Rebuilds RightPartHeros from the monster team of the given stage. The list is cleared
        /// first, so an early return leaves it empty.
        /// </summary>
        private void CopyMonsters(int battleIndex)
        {
            LJUIDataFight.Instance.RightPartHeros.Clear();

            // curMissionId stays 0 for any fight type other than PVE and alliance.
            int curMissionId = 0;
            if (LJUIHelperFight.Instance.FightType == LJFightType.PveFight)
            {
                curMissionId = _pveFight.MissionId;
            }
            else if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
            {
                curMissionId = _alliancePdt.CurReqMissionId;
            }

            LJDtMissionTab missionTab = LJMapManager.Instance.GetMissionTab(curMissionId);
            if (missionTab == null)
            {
                return;
            }

            // battleIndex is zero-based: with three monster groups, indexes 0 to 2 are read and
            // index 3 returns.
            if (battleIndex + 1 > missionTab.MonsterGroupID.Count)
            {
                return;
            }

            int monsterTeamId = missionTab.MonsterGroupID[battleIndex];
            LJDtMonsterTeamTab monsterTeamTab = _monsterTeamCfg.GetTab(monsterTeamId) as LJDtMonsterTeamTab;

            if (monsterTeamTab == null)
            {
                return;
            }

            // A team has five fixed monster slots. A slot id of 0, or an id missing from the
            // monster config, adds nothing, so the list keeps the order of the slots that are
            // filled.
            ushort s1Id = monsterTeamTab.Monster1;
            ushort s2Id = monsterTeamTab.Monster2;
            ushort s3Id = monsterTeamTab.Monster3;
            ushort s4Id = monsterTeamTab.Monster4;
            ushort s5Id = monsterTeamTab.Monster5;

            if (s1Id != 0)
            {
                LJDtMonsterTab monsterTab = _monsterCfg.GetTab(s1Id) as LJDtMonsterTab;
                if (monsterTab != null)
                {
                    LJHeroElement heroEle = new LJHeroElement();
                    heroEle.HeroId = monsterTab.Id;
                    heroEle.HeroIconId = monsterTab.IconResId;
                    heroEle.HeroQuality = monsterTab.Quality;
                    heroEle.HeroLevel = monsterTab.Level;
                    heroEle.HeroStar = monsterTab.Star;

                    LJUIDataFight.Instance.RightPartHeros.Add(heroEle);
                }
            }

            if (s2Id != 0)
            {
                LJDtMonsterTab monsterTab = _monsterCfg.GetTab(s2Id) as LJDtMonsterTab;
                if (monsterTab != null)
                {
                    LJHeroElement heroEle = new LJHeroElement();
                    heroEle.HeroId = monsterTab.Id;
                    heroEle.HeroIconId = monsterTab.IconResId;
                    heroEle.HeroQuality = monsterTab.Quality;
                    heroEle.HeroLevel = monsterTab.Level;
                    heroEle.HeroStar = monsterTab.Star;

                    LJUIDataFight.Instance.RightPartHeros.Add(heroEle);
                }
            }

            if (s3Id != 0)
            {
                LJDtMonsterTab monsterTab = _monsterCfg.GetTab(s3Id) as LJDtMonsterTab;
                if (monsterTab != null)
                {
                    LJHeroElement heroEle = new LJHeroElement();
                    heroEle.HeroId = monsterTab.Id;
                    heroEle.HeroIconId = monsterTab.IconResId;
                    heroEle.HeroQuality = monsterTab.Quality;
                    heroEle.HeroLevel = monsterTab.Level;
                    heroEle.HeroStar = monsterTab.Star;

                    LJUIDataFight.Instance.RightPartHeros.Add(heroEle);
                }
            }

            if (s4Id != 0)
            {
                LJDtMonsterTab monsterTab = _monsterCfg.GetTab(s4Id) as LJDtMonsterTab;
                if (monsterTab != null)
                {
                    LJHeroElement heroEle = new LJHeroElement();
                    heroEle.HeroId = monsterTab.Id;
                    heroEle.HeroIconId = monsterTab.IconResId;
                    heroEle.HeroQuality = monsterTab.Quality;
                    heroEle.HeroLevel = monsterTab.Level;
                    heroEle.HeroStar = monsterTab.Star;

                    LJUIDataFight.Instance.RightPartHeros.Add(heroEle);
                }
            }

            if (s5Id != 0)
            {
                LJDtMonsterTab monsterTab = _monsterCfg.GetTab(s5Id) as LJDtMonsterTab;
                if (monsterTab != null)
                {
                    LJHeroElement heroEle = new LJHeroElement();
                    heroEle.HeroId = monsterTab.Id;
                    heroEle.HeroIconId = monsterTab.IconResId;
                    heroEle.HeroQuality = monsterTab.Quality;
                    heroEle.HeroLevel = monsterTab.Level;
                    heroEle.HeroStar = monsterTab.Star;

                    LJUIDataFight.Instance.RightPartHeros.Add(heroEle);
                }
            }
        }

        #endregion

        #region 控件事件

        /// <summary>
        /// Reads the toggle instead of the click argument, so it also works when called with null
        /// from FillData. The time scale it sets is global and stays in force until this runs
        /// again.
        /// </summary>
        private void OnClickBtnAcc(object obj)
        {
            bool state = _tooggleAccFight.GetToggleState();

            if (state)
            {
                Time.timeScale = 2f;
            }
            else
            {
                Time.timeScale = 1f;
            }
        }

        /// <summary>
        /// Also reached from FillData with a null argument.
        /// </summary>
        private void OnClickBtnAuto(object obj)
        {
            // During an alliance record the toggle is forced back on, and nothing is raised or
            // sent, so the user cannot switch auto-fight off.
            if (LJUIHelperFight.Instance.IsAllianceRecord)
            {
                _tooggleAutoFight.SetToggleState(true);
                return;
            }

            bool state = _tooggleAutoFight.GetToggleState();
            LJUIDataFight.Instance.RaiseAutoToggleClick(state);

            SendMessage(AutoBtnEvent);

			// Turning auto on while the Go button is showing presses Go at once, so the next stage
			// starts without waiting for a click.
			if (state && _btnGo.Visible) 
			{
				OnClickGo(null);
			}
        }

        private void OnClickBtnPause(object obj)
        {
            SendMessage(PauseBtnEvent);
        }

        /// <summary>
        /// Skill clicks are ignored during an alliance record; otherwise the slot index goes to
        /// LJUIDataFight.
        /// </summary>
        private void OnClickBtnHero1(object obj)
        {
            if (LJUIHelperFight.Instance.IsAllianceRecord)
            {
                return;
            }

            LJUIDataFight.Instance.RaiseSkillButtonClick(0);
        }

        private void OnClickBtnHero2(object obj)
        {
            if (LJUIHelperFight.Instance.IsAllianceRecord)
            {
                return;
            }

            LJUIDataFight.Instance.RaiseSkillButtonClick(1);
        }

        private void OnClickBtnHero3(object obj)
        {
            if (LJUIHelperFight.Instance.IsAllianceRecord)
            {
                return;
            }

            LJUIDataFight.Instance.RaiseSkillButtonClick(2);
        }

        private void OnClickBtnHero4(object obj)
        {
            if (LJUIHelperFight.Instance.IsAllianceRecord)
            {
                return;
            }

            LJUIDataFight.Instance.RaiseSkillButtonClick(3);
        }

        private void OnClickBtnHero5(object obj)
        {
            if (LJUIHelperFight.Instance.IsAllianceRecord)
            {
                return;
            }

            LJUIDataFight.Instance.RaiseSkillButtonClick(4);
        }

        private void OnClickBtnEat1(object obj)
        {

        }

        private void OnClickBtnEat2(object obj)
        {

        }

        private void OnClickBtnEat3(object obj)
        {

        }

        private void OnClickBtnEat4(object obj)
        {

        }

        private void OnClickBtnEat5(object obj)
        {

        }

        /// <summary>
        /// The click is always raised before the checks, so the error info is only shown to the
        /// user and does not stop the click. ItemId starts at -1 and FillData sets 0 for an empty
        /// slot; both count as empty and show error id 132. A filled slot clicked outside a fight
        /// shows error id 133.
        /// </summary>
        private void OnClickBtnProps1(object obj)
        {
            LJUIDataFight.Instance.RaiseItemButtonClick(0);
            if (_props1.ItemId <= 0)
            {
                LJUIUtils.Instance.ShowUIErrorInfo(132);
            }
            else if (!_isFighting)
            {
                LJUIUtils.Instance.ShowUIErrorInfo(133);
            }
        }

        private void OnClickBtnProps2(object obj)
        {
            LJUIDataFight.Instance.RaiseItemButtonClick(1);

            if (_props2.ItemId <= 0)
            {
                LJUIUtils.Instance.ShowUIErrorInfo(132);
            }
            else if (!_isFighting)
            {
                LJUIUtils.Instance.ShowUIErrorInfo(133);
            }
        }

        /// <summary>
        /// Go hides itself after the click; OnFightEnd shows it again for every fight type except
        /// expedition.
        /// </summary>
        private void OnClickGo(object obj)
        {
            LJUIDataFight.Instance.RaiseGoButtonClick();
            _btnGo.Visible = false;
        }

        private void OnClickAutoTips(object obj)
        {
            LJUIUtils.Instance.ShowUIErrorInfo(139);
        }

        private void OnClickAccTips(object obj)
        {
            LJUIUtils.Instance.ShowUIErrorInfo(140);
        }

        #endregion

        #region Data 控制 UI

        /// <summary>
        /// Example: 125 seconds gives min 2 and sec 5, shown as "02 : 05"; a negative time shows
        /// "00 : 00".
        /// </summary>
        private void OnFightTimeChange(int time)
        {
            if (time < 0)
                time = 0;
            int min = time / 60;
            int sec = time - (min * 60);

            string strTime = string.Format("{0:D2} : {1:D2}", min, sec);
            _labelTime.SetText(strTime);
        }

        /// <summary>
        /// SetHp only sets the target; OnUpdate eases the bar toward it. The warning effects use
        /// the value passed in, not the eased bar value.
        /// </summary>
        private void OnHeroHpChange(int index, float value)
        {
            if (_fightHeroWrapperList.Count == 0)
            {
                return;
            }

            _fightHeroWrapperList[index].SetHp(value);
            // The warning is on for values in (0, 0.2] and off above 0.2. At exactly 0 neither
            // branch runs, and SetDead hides the warning.
            if (value <= 0.2f && value > 0f)
            {
                if (!_fightHeroWrapperList[index].GoBloodWorryFrame.activeSelf)
                {
                    UIUtils.SetActive(_fightHeroWrapperList[index].GoBloodWorryFrame, true);
                }

                if (!_fightHeroWrapperList[index].GoBloodWorryItem.activeSelf)
                {
                    UIUtils.SetActive(_fightHeroWrapperList[index].GoBloodWorryItem, true);
                }
            }
            else if (value > 0.2f)
            {
                if (_fightHeroWrapperList[index].GoBloodWorryFrame.activeSelf)
                {
                    UIUtils.SetActive(_fightHeroWrapperList[index].GoBloodWorryFrame, false);
                }

                if (_fightHeroWrapperList[index].GoBloodWorryItem.activeSelf)
                {
                    UIUtils.SetActive(_fightHeroWrapperList[index].GoBloodWorryItem, false);
                }
            }
        }


        /// <summary>
        /// hp is a fraction from 0 to 1, and the label shows it truncated to a whole percent.
        /// Example: 0.005 is raised to 0.01 and shows "1%", so a living boss never shows "0%";
        /// 0.999 shows "99%".
        /// </summary>
        private void OnEliteBossHpChange(float hp)
        {
            if (hp < 0.01f && hp > 0.001f)
            {
                hp = 0.01f;
            }

            int hpRate = (int)(hp * 100);
            _labelEliteBossHpRate.SetText(hpRate + "%");

            _BarEliteBossHp.SetValue(hp);

            // At or below 0.001 the boss is treated as gone: the boss widgets are hidden and the
            // normal stage label comes back, the reverse of what OnProgressChange shows.
            if (hp <= 0.001f)
            {
                _labelEliteBossHpRate.SetVisible(false);
                _BarEliteBossHp.Visible = false;
                _labelEliteBossPage.SetVisible(false);
                _labelEliteBossName.SetVisible(false);
                _labelPage.SetVisible(true);
            }
        }

        /// <summary>
        /// The check runs before SetMp, so the sound plays only when the target goes from below 1
        /// to 1 or more. Values that stay at 1 or above do not play it again.
        /// </summary>
        private void OnHeroMpChange(int index, float value)
        {
            if (_fightHeroWrapperList.Count == 0)
            {
                return;
            }

            if (!_fightHeroWrapperList[index].IsFullMp() && value >= 1 && _powerFullSound != null)
            {
                _powerFullSound.Play();
            }
            _fightHeroWrapperList[index].SetMp(value);
        }

        /// <summary>
        /// Enable also reports the slot index to the guide manager and the guide event manager;
        /// Disable only stops the effects.
        /// </summary>
        private void OnSkillStateChange(int index, LJUISkillState skillState)
        {
            if (_fightHeroWrapperList.Count == 0)
            {
                return;
            }

            if (skillState == LJUISkillState.Disable)
            {
                _fightHeroWrapperList[index].StopNuqi();
            }
            else if (skillState == LJUISkillState.Enable)
            {
                _fightHeroWrapperList[index].PlayNuqi();

                LJUIUtils.Instance.SendMsgToGuideManager(GuideTriggerType.EmergyFull, index.ToString());
                LJGuideEventManager.GetSingleton.OnEnegyfull(index);
            }
        }

        /// <summary>
        /// The explode effect stays on until PlayNuqi or FillData turns it off.
        /// </summary>
        private void OnSkillRelease(int index)
        {
            if (_fightHeroWrapperList.Count == 0)
            {
                return;
            }

            _fightHeroWrapperList[index].PlayNuqiExplode();
            LJUIUtils.Instance.SendMsgToGuideManager(GuideTriggerType.OnReleaseSkill, index.ToString());
        }

        /// <summary>
        /// Returns without doing anything when cachedTransform is null. Index 0 means _props1 and 1
        /// means _props2; any other state value leaves the grey effect as it is.
        /// </summary>
        private void OnPropsStateChange(int index, LJUIItemState itemState)
        {
            if (cachedTransform == null)
            {
                return;
            }

            if (index == 0 && _props1 != null)
            {
                if (itemState == LJUIItemState.Enable)
                {
                    _props1.SetGrey(false);
                }

                if (itemState == LJUIItemState.Disbale)
                {
                    _props1.SetGrey(true);
                }
            }

            if (index == 1 && _props2 != null)
            {
                if (itemState == LJUIItemState.Enable)
                {
                    _props2.SetGrey(false);
                }
                if (itemState == LJUIItemState.Disbale)
                {
                    _props2.SetGrey(true);
                }
            }
        }

        /// <summary>
        /// OnPropsUse must run first: it reads the slot's ItemId to start the buff, and OnPropsInit
        /// then sets the slot to item 0, which shows an empty circle.
        /// </summary>
        private void OnPropsRelease(int index)
        {
            OnPropsUse(index);
            OnPropsInit(index, 0);
        }

        /// <summary>
        /// This lookup takes 1 for _props1 and 2 for _props2, and answers any other index,
        /// including 0, with Vector3.zero.
        /// </summary>
        private void OnGetPropsPostion(int index, out Vector3 pos)
        {
            if (index == 1 && _props1 != null && _props1.Go != null)
            {
                pos = _props1.Go.transform.position;
            }
            else if (index == 2 && _props2 != null && _props2.Go != null)
            {
                pos = _props2.Go.transform.position;
            }
            else
            {
                pos = Vector3.zero;
            }
        }

        /// <summary>
        /// Index 0 fills _props1 and index 1 fills _props2; an item id of 0 shows an empty slot.
        /// </summary>
        private void OnPropsInit(int index, int itemId)
        {
            if (index == 0 && _props1 != null)
            {
                _props1.FillData(itemId);
            }

            if (index == 1 && _props2 != null)
            {
                _props2.FillData(itemId);
            }
        }

        /// <summary>
        /// The seat is checked before any merge, so when all four seats are taken the item is
        /// dropped, even if a buff of the same item is already running.
        /// </summary>
        private void OnPropsQuickUse(int itemId)
        {
            int index = GetSuitableSeat();

            if (index == -1)
            {
                return;
            }

            float durationTime = GetPropsDurationTime(itemId);

            // The buff icon always starts its flight from the first prop button, whichever item
            // was used.
            Vector3 v = _props1.Go.transform.position;
            // Items with no positive duration add no buff. If a buff of the same item exists,
            // CombineExistBuff lengthens it instead of taking a new seat.
            if (durationTime > 0 && CombineExistBuff(itemId, durationTime) == false)
            {
                LJUIPanelFightField.BuffController bc = new LJUIPanelFightField.BuffController();
                LJUIPanelFightField.PropsWrapper pw = CreateBuffObject();

                bc.MoveEnter(this, pw, v, index, itemId, durationTime);
                _buffControllers.Add(bc);
            }

        }

        /// <summary>
        /// Each new stage clears every buff icon at once, without the one-per-frame removal
        /// OnUpdate does, and rebuilds the monster list for PVE, activity and alliance fights.
        /// </summary>
        private void OnProgressChange(int battleIndex, string curProgress, byte missiontype)
        {
            _labelPage.SetText(curProgress);

            if (_buffControllers != null)
            {
                for (int i = 0; i < _buffControllers.Count; ++i)
                {
                    _buffControllers[i].Release();
                }
                _buffControllers.Clear();
            }

            if (LJUIHelperFight.Instance.FightType == LJFightType.PveFight ||
                LJUIHelperFight.Instance.FightType == LJFightType.ActivityFgiht
                || LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
            {
                CopyMonsters(battleIndex);
            }

            // The boss bar shows only from stage index 2 on, with a boss model id set, and when
            // missiontype is 3; it starts full at "100%". _modelCfg is read without a null check
            // in this branch.
            if (battleIndex >= 2 && LJUIDataFight.Instance.nBossResID != 0
                                  && missiontype == 3)
            {
                _labelPage.SetVisible(false);
                _labelEliteBossPage.SetVisible(true);

                _labelEliteBossPage.SetText(curProgress);
                _labelEliteBossName.SetVisible(true);
                LJDtModelTab modelTab = _modelCfg.GetTab(LJUIDataFight.Instance.nBossResID) as LJDtModelTab;
                if (modelTab != null)
                {
                    _labelEliteBossName.SetTextByKeyWord(modelTab.Name, string.Empty, string.Empty);
                }

                _labelEliteBossHpRate.SetVisible(true);
                _labelEliteBossHpRate.SetText("100%");
                _BarEliteBossHp.Visible = true;
                _BarEliteBossHp.SetValue(1f);
                
            }
        }

        /// <summary>
        /// Both counters take running totals, not increments, so a repeated event just shows the
        /// same value again.
        /// </summary>
        private void OnMoneyChange(int totalMoney)
        {
            if (_labelGainMoney != null)
            {
                _labelGainMoney.SetText(totalMoney.ToString());
            }
        }

        private void OnGetMagicBox(int totalCount)
        {
            if (_labelGainItem != null)
            {
                _labelGainItem.SetText(totalCount.ToString());
            }
        }

        /// <summary>
        /// Only the slot is updated; the hero stays in LeftPartHeros.
        /// </summary>
        private void OnHeroDead(int index)
        {
            if (_fightHeroWrapperList.Count == 0)
            {
                return;
            }

            _fightHeroWrapperList[index].SetDead();
        }

        /// <summary>
        /// Marks the stage as ended: props can no longer be used, the next Show may send a new
        /// story trigger, and every buff is flagged to leave, which OnUpdate does one per frame.
        /// </summary>
        private void OnFightEnd()
        {
            _isFighting = false;
			isStorySend = false;

            // Expedition fights never show the Go button; the other fight types wait on it, or on
            // auto-fight, to start the next stage.
            if (LJUIHelperFight.Instance.FightType == LJFightType.ExpeditionFight)
            {
                _btnGo.Visible = false;
            }
            else
            {
                _btnGo.Visible = true;
                LJGuideEventManager.GetSingleton.OnGoDisplay();
            }

            // The story manager only hears about PVE data. _pveFight is also set for activity
            // fights, which send the same trigger.
            if (_pveFight != null)
            {
                StoryTriggerType type = StoryTriggerType.EndFight;
                LJUIUtils.Instance.SendMsgToStoryManager(type, (int)_pveFight.MissionId);
            }

            for (int i = 0; i < _buffControllers.Count; i++) 
            {
                _buffControllers[i].bBattleEnd = true;
            }
        }

        /// <summary>
        /// Fight start only allows prop use and tells the story manager about the mission when
        /// _pveFight is set.
        /// </summary>
        private void OnFightStart()
        {
            _isFighting = true;

            if (_pveFight != null)
            {
                StoryTriggerType type = StoryTriggerType.StartFight;
                LJUIUtils.Instance.SendMsgToStoryManager(type, (int)_pveFight.MissionId);
            }
        }

        /// <summary>
        /// Saves the toggle states under the current mission id so FillData can restore them when
        /// the same mission is entered again. PVE and activity fights each keep their own set.
        /// </summary>
        private void OnFightOver()
        {
            _isFighting = false;
            _btnPause.Visible = false;

            if (LJUIHelperFight.Instance.FightType == LJFightType.PveFight)
            {
                //战斗结束记录一下，下次进来可以重置一下开关状态
                LJUIDataFight.Instance.LastFightMissionId = LJMapManager.Instance.GetCurMissionId();
                LJUIDataFight.Instance.LastFightIsAutoFight = _tooggleAutoFight.GetToggleState();
                LJUIDataFight.Instance.LastFightIsAccFight = _tooggleAccFight.GetToggleState();
            }
            else if (LJUIHelperFight.Instance.FightType == LJFightType.ActivityFgiht)
            {
                LJUIDataFight.Instance.LastActivityFgihtMissionId = LJMapManager.Instance.GetCurMissionId();
                LJUIDataFight.Instance.LastActivityFightIsAutoFight = _tooggleAutoFight.GetToggleState();
                LJUIDataFight.Instance.LastActivityFightIsAccFight = _tooggleAccFight.GetToggleState();
            }
        }

        /// <summary>
        /// Works as a toggle. When no tips panel is shown, it fills the tip fields from the clicked
        /// buff's item and shows panel 74 at the buff's position. When one is shown, any buff click
        /// hides it instead.
        /// </summary>
        private void OnClickBuff(object obj)
        {
            if (!LJUIDataHero.Instance.skillTipsPanelShow)
            {
                if (obj is LJUIButton)
                {
                    LJUIButton button = obj as LJUIButton;
                    // userData holds the ButtonId that CreateBuffObject wrote as a string, so the
                    // clicked copy can be matched to its controller.
                    int buttonId = Convert.ToInt32(button.userData);
                    LJUIPanelFightField.BuffController bc = GetBuffController(buttonId);
                    if (bc != null)
                    {
                        LJDtPItemTab itemTab = LJUIUtils.Instance.GetItemTab(bc.ItemID);

                        if (itemTab != null)
                        {
                            LJUIDataHero.Instance.buffDesc = itemTab.Desc;
                            LJUIDataHero.Instance.isBuffTips = true;
                            LJUIDataHero.Instance.skillTipsLocation = bc.Props.Go.transform.position;
                            LJUIDataHero.Instance.skillTipsOffset =
                                NGUIMath.CalculateRelativeWidgetBounds(bc.Props.Go.transform).size;
                            LJUIUtils.Instance.ShowPanel(74, false, false, false);
                            LJUIDataHero.Instance.skillTipsPanelShow = true;
                        }
                    }
                }
            }
            else
            {
                // The flag is cleared before the hide message so the next click shows tips again.
                LJUIDataHero.Instance.skillTipsPanelShow = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(74));
            }
        }

        #endregion

        #region 业务逻辑处理

        //道具的CD到了处理
        private void OnPropsUse(int index)
        {
            // Same flow as OnPropsQuickUse, but the buff starts from whichever prop button was
            // used. With no free seat nothing is added, even if the item's buff is already
            // running.
            int seatIndex = GetSuitableSeat();
            if (seatIndex != -1)
            {
                if (index == 0)
                {
                    int itemId = _props1.ItemId;

                    float durationTime = GetPropsDurationTime(itemId);

                    Vector3 v = _props1.Go.transform.position;

                    // ItemId is read before OnPropsRelease resets the slot, which is why this
                    // method must run before OnPropsInit.
                    if (durationTime > 0 && CombineExistBuff(itemId, durationTime) == false)
                    {
                        LJUIPanelFightField.BuffController bc = new LJUIPanelFightField.BuffController();
                        LJUIPanelFightField.PropsWrapper pw = CreateBuffObject();

                        bc.MoveEnter(this, pw, v, seatIndex, itemId, durationTime);
                        _buffControllers.Add(bc);
                    }
                }

                if (index == 1)
                {
                    int itemId = _props2.ItemId;

                    float durationTime = GetPropsDurationTime(itemId);

                    Vector3 v = _props2.Go.transform.position;

                    if (durationTime > 0 && CombineExistBuff(itemId, durationTime) == false)
                    {
                        LJUIPanelFightField.BuffController bc = new LJUIPanelFightField.BuffController();
                        LJUIPanelFightField.PropsWrapper pw = CreateBuffObject();

                        bc.MoveEnter(this, pw, v, seatIndex, itemId, durationTime);
                        _buffControllers.Add(bc);
                    }
                }
            }
        }

        #endregion

        #region 辅助函数
        //增益控制器自我合并相同类型
        private bool CombineExistBuff(int itemId, float durationTime)
        {
            // Merging keeps one icon per item and adds the new duration to both values. Example: a
            // buff with DurationTime 10 and CDTime 4 left, merged with 10 more, becomes 20 and 14,
            // so its shade goes from 0.6 to 0.3 filled.
            for (int i = 0; i < _buffControllers.Count; ++i)
            {
                if (_buffControllers[i].ItemID == itemId)
                {
                    _buffControllers[i].DurationTime += durationTime;
                    _buffControllers[i].CDTime += durationTime;

                    return true;
                }
            }

            return false;
        }

        //获取道具持续时间
        private float GetPropsDurationTime(int itemId)
        {
            // Returns 0 when either the item or its battle skill is missing; callers treat 0 as no
            // buff.
            LJDtPItemTab itemTab = LJUIUtils.Instance.GetItemTab(itemId);
            if (itemTab == null)
            {
                return 0;
            }

            LJDtBattleSkillTab skillTab = _battleSkillCfg.GetTab(itemTab.BattleSkillId) as LJDtBattleSkillTab;
            if (skillTab == null)
            {
                return 0;
            }
            // The skill's EndTime is used as the buff length in seconds of scaled game time,
            // because BuffController counts it down with Time.deltaTime.
            return skillTab.EndTime;
        }

        /// <summary>
        /// Matches by the unique ButtonId, not by item or seat, since seats change as buffs move
        /// up.
        /// </summary>
        private LJUIPanelFightField.BuffController GetBuffController(int buttonId)
        {
            for (int i = 0; i < _buffControllers.Count; ++i)
            {
                if (_buffControllers[i].Props.ButtonId == buttonId)
                {
                    return _buffControllers[i];
                }
            }

            return null;
        }

        //取第一个空位作为技能的种植地
        private int GetSuitableSeat()
        {
            // Returns the lowest free seat from 0 to 3, or -1 when all four are taken. Example:
            // seats 0 and 2 taken gives 1.
            if (CheckSeatIsEmpty(0))
            {
                return 0;
            }

            if (CheckSeatIsEmpty(1))
            {
                return 1;
            }

            if (CheckSeatIsEmpty(2))
            {
                return 2;
            }

            if (CheckSeatIsEmpty(3))
            {
                return 3;
            }

            return -1;
        }

        //检测指定位置是否被占用
        private bool CheckSeatIsEmpty(int seatIndex)
        {
            // A seat counts as taken while any controller holds its index, including one still
            // flying in.
            for (int i = 0; i < _buffControllers.Count; ++i)
            {
                if (_buffControllers[i].SeatIndex == seatIndex)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Each call makes a new copy of the template and gives it a new ButtonId, so clicks can be
        /// traced back to this copy. Only these copies get an ImgCD.
        /// </summary>
        private LJUIPanelFightField.PropsWrapper CreateBuffObject()
        {
            // InvalidButtonId only ever goes up, so no two copies made by one panel share an id.
            ++InvalidButtonId;
            LJUIPanelFightField.PropsWrapper bw = new LJUIPanelFightField.PropsWrapper();

            bw.Go = UIUtils.CopyObject(_copyObject);
            bw.ImgIcon = FindWidget<LJUIImage>("LJUIImageBuff1", bw.Go.transform, false) as LJUIImage;
            bw.ImgSide = FindWidget<LJUIImage>("LJUIImageBuffSide1", bw.Go.transform, false) as LJUIImage;
            bw.ImgCD = FindWidget<LJUIImage>("LJUIImageBuffShade1", bw.Go.transform, false) as LJUIImage;
            bw.ButtonId = InvalidButtonId;
            // The button inside the copy is found by this name with its "(Clone)" suffix, and its
            // click is sent to OnClickBuff.
            LJUIButton button = FindWidget<LJUIButton>("LJUIButtonBuff1(Clone)", bw.Go.transform, false) as LJUIButton;
            button.AddMsgHandler(OnClickBuff);
            button.userData = InvalidButtonId.ToString();

            // The template was hidden by FindPropsWidget, so the copy's children are switched on
            // here.
            NGUITools.SetActiveChildren(bw.Go, true);

            return bw;
        }

        /// <summary>
        /// Valid seat indexes are 0 to 3, the four placeholders collected in FindPropsWidget.
        /// </summary>
        protected Vector3 GetSeatWorldPositon(int seatIndex)
        {
            return _seatPosition[seatIndex].transform.position;
        }

        #endregion

        #region component data
        //子组件

        public GameObject _copyObject;
        /// <summary>
        /// Both are switched off in some fight types by FillData.
        /// </summary>
        private GameObject _goMoneyBox;
        private GameObject _goProps;

        private LJUILabel _labelGainItem;
        private LJUILabel _labelGainMoney;
        private LJUILabel _labelPage;
        private LJUILabel _labelEliteBossPage;
        private LJUILabel _labelEliteBossName;
        private LJUILabel _labelEliteBossHpRate;
        public  LJUIProgressBar _BarEliteBossHp;
        private LJUILabel _labelTime;
        private LJUIToggleButton _tooggleAutoFight;
        private LJUIToggleButton _tooggleAccFight;
        private LJUIButton _btnAutoFightCloseTips;
        private LJUIButton _btnAccFightCloseTips;
        private LJUIButton _btnPause;
        private LJUIButton _btnHero1;
        private LJUIButton _btnHero2;
        private LJUIButton _btnHero3;
        private LJUIButton _btnHero4;
        private LJUIButton _btnHero5;
        private LJUIButton _btnEat1;
        private LJUIButton _btnEat2;
        private LJUIButton _btnEat3;
        private LJUIButton _btnEat4;
        private LJUIButton _btnEat5;
        private LJUIButton _btnGo;
        private LJUIImage _imgTime;

        private LJUISound _powerFullSound;

        //动态生成
        private List<LJUIPanelFightField.FightHeroWrapper> _fightHeroWrapperList = new List<LJUIPanelFightField.FightHeroWrapper>();

        /// <summary>
        /// Both prop wrappers exist from construction, so event handlers can check them for null
        /// after Destroy has run.
        /// </summary>
        private LJUIPanelFightField.PropsWrapper _props1 = new LJUIPanelFightField.PropsWrapper();
        private LJUIPanelFightField.PropsWrapper _props2 = new LJUIPanelFightField.PropsWrapper();

        //用来保存自己的道具增益效果
        private List<LJUIPanelFightField.BuffController> _buffControllers = new List<LJUIPanelFightField.BuffController>();

        /// <summary>
        /// Counter behind each buff copy's ButtonId, advanced by CreateBuffObject.
        /// </summary>
        private int InvalidButtonId;

        /// <summary>
        /// World-space targets for the buff seats, indexed 0 to 3.
        /// </summary>
        private List<Transform> _seatPosition = new List<Transform>();

        #region 数据类 CSV

        private LJDtMonsterCfg _monsterCfg;
        private LJDtMonsterTeamCfg _monsterTeamCfg;
        private LJDtBattleSkillCfg _battleSkillCfg;

        private LJDtPlayerMe _playerMe;
        private LJDtPVEFight _pveFight;
        private LJDtExpedition _expedition;

        private LJDtAllianceTuitu _alliancePdt;

        /// <summary>
        /// True only between OnFightStart and OnFightEnd or OnFightOver; outside that window prop
        /// clicks show an error.
        /// </summary>
        private bool _isFighting;

        private LJDtModelCfg _modelCfg;

        /// <summary>
        /// Id of the pending story trigger timer, or -1 when none is pending.
        /// </summary>
        private int timeId = -1;
        #endregion

        #endregion

        //战斗英雄包装
        private class FightHeroWrapper
        {
            /// <summary>
            /// 0 before the first fill and -1 after Clear; Update skips the slot for both, so bars
            /// move only for filled slots.
            /// </summary>
            public int HeroId = 0;
            public int HeroIconId = 0;
            public int HeroQuality = 0;
            public int HeroLevel = 0;
            public int HeroStar = 0;

            public GameObject GoBloodWorryFrame;
            public GameObject GoBloodWorryItem;

            public GameObject GoPowerFullFrame;
            public GameObject GoSecondPowerFullFrame;
            public GameObject GoPowerFullItem;
            public GameObject Go;
            public GameObject GoClickPowerFrame;
            public LJUIProgressBar BarHp;
            public LJUIProgressBar BarMp;
            public LJUIImage IconPhoto;
            public LJUIImage IconQuality;
            public LJUIImage IconMpBg;
            public LJUILabel LabelLevel;
            /// <summary>
            /// One image per star position, shown or hidden by FillData and SetDead.
            /// </summary>
            public LJUIImage[] IconStar = new LJUIImage[5];

            public string TableName;

            /// <summary>
            /// Which of the three MP tiers the bar is showing, from 1 to 3; UpdateMp moves it up or
            /// down one step at a time.
            /// </summary>
            private int _mpState = 1;
            private Color _state1Color = new Color(1, 1, 1);
            private Color _state2Color = new Color(1, 0.57f, 0.09f);
            private Color _state3Color = new Color(1, 0.16f, 0.05f);

            /// <summary>
            /// Targets set by SetHp and SetMp; the bars ease toward them in Update. _targetMp can
            /// go above 1, as the tier logic in UpdateMp uses values up to 3.
            /// </summary>
            private float _targetMp;
            private float _targetHp;

            /// <summary>
            /// Shows the slot, sets icon, quality frame, level and stars, and resets both bars to
            /// full HP and empty MP. _mpState is left as it was.
            /// </summary>
            public void FillData(LJUIPanel panel, int heroId, int heroIconId, int heroQuality,
                int heroLevel, int starCount)
            {
                HeroId = heroId;
                HeroIconId = heroIconId;
                HeroQuality = heroQuality;
                HeroLevel = heroLevel;
                HeroStar = starCount;

                UIUtils.SetActive(Go, true);

                if (IconPhoto != null)
                {
                    IconPhoto.SetGrey(false);
                    IconPhoto.SetIcon(heroIconId);
                }

                if (IconQuality != null)
                {
                    IconQuality.SetSpriteByName("UINewIconHeroQuality" + heroQuality);
                }

                ResetProgressBar();

                LabelLevel.SetText(heroLevel.ToString());
                // Example: starCount 3 shows stars 0 to 2 and hides 3 and 4.
                for (int i = 0; i < 5; ++i)
                {
                    LJUIImage icon = IconStar[i];
                    if (icon != null)
                    {
                        if (i < starCount)
                        {
                            icon.SetVisible(true);
                        }
                        else
                        {
                            icon.SetVisible(false);
                        }
                    }
                }

                // Reset after the stars change, so the table lays out only the visible stars.
                panel.ResetNGUITable(TableName);

                UIUtils.SetActive(GoPowerFullFrame, false);
                UIUtils.SetActive(GoClickPowerFrame, false);
            }

            /// <summary>
            /// Marks the slot empty with HeroId -1, which CopyHeros skips, and hides the slot with
            /// all its effects.
            /// </summary>
            public void Clear()
            {
                HeroId = -1;
                UIUtils.SetActive(Go, false);
                UIUtils.SetActive(GoPowerFullFrame, false);
                UIUtils.SetActive(GoSecondPowerFullFrame, false);
                UIUtils.SetActive(GoPowerFullItem, false);
                UIUtils.SetActive(GoClickPowerFrame, false);

                UIUtils.SetActive(GoBloodWorryFrame, false);
                UIUtils.SetActive(GoBloodWorryItem, false);
            }

            /// <summary>
            /// Destroys the image widgets the wrapper owns and drops its GameObject references.
            /// IconStar is null afterwards, so the wrapper cannot be filled again.
            /// </summary>
            public void Release()
            {
                Go = null;
                GoBloodWorryItem = null;
                GoPowerFullFrame = null;
                GoSecondPowerFullFrame = null;
                GoPowerFullItem = null;
                GoClickPowerFrame = null;
                BarHp = null;
                BarMp = null;

                if (IconPhoto != null)
                {
                    IconPhoto.Destroy();
                    IconPhoto = null;
                }

                if (IconQuality != null)
                {
                    IconQuality.Destroy();
                    IconQuality = null;
                }

                if (IconMpBg != null)
                {
                    IconMpBg.Destroy();
                    IconMpBg = null;
                }

                for (int i = 0; i < IconStar.Length; ++i)
                {
                    IconStar[i].Destroy();
                    IconStar[i] = null;
                }

                IconStar = null;
            }

            /// <summary>
            /// Greys the portrait, drops both targets to 0 so the bars ease down, and hides the
            /// effects and stars.
            /// </summary>
            public void SetDead()
            {
                IconPhoto.SetGrey(true);

                StopNuqi();
                SetHp(0);
                SetMp(0);

                UIUtils.SetActive(GoBloodWorryFrame, false);
                UIUtils.SetActive(GoBloodWorryItem, false);

                for (int i = 0; i < 5; ++i)
                {
                    LJUIImage icon = IconStar[i];

                    if (icon != null)
                    {
                        icon.SetVisible(false);
                    }
                }
            }

            public void SetHp(float value)
            {
                _targetHp = value;
            }

            /// <summary>
            /// A value of 3 or more also turns on the second full-power frame. Dropping below 3
            /// does not turn it off; StopNuqi does.
            /// </summary>
            public void SetMp(float value)
            {
                _targetMp = value;
                if (value >= 3f)
                {
                    PlayFullNuqi();
                }
            }

            /// <summary>
            /// Judged on the target, not on the eased bar value, so it turns true as soon as the
            /// event arrives.
            /// </summary>
            public bool IsFullMp()
            {
                return _targetMp >= 1f;
            }

            /// <summary>
            /// Turns on the full-power effects and clears the explode frame left by an earlier
            /// release.
            /// </summary>
            public void PlayNuqi()
            {
                UIUtils.SetActive(GoPowerFullFrame, true);
                UIUtils.SetActive(GoPowerFullItem, true);
                UIUtils.SetActive(GoClickPowerFrame, false);
            }

            public void PlayFullNuqi()
            {
                UIUtils.SetActive(GoSecondPowerFullFrame, true);
            }

            public void StopNuqi()
            {
                UIUtils.SetActive(GoPowerFullFrame, false);
                UIUtils.SetActive(GoSecondPowerFullFrame, false);
                UIUtils.SetActive(GoPowerFullItem, false);
            }

            public void PlayNuqiExplode()
            {
                UIUtils.SetActive(GoClickPowerFrame, true);
            }

            /// <summary>
            /// Both bars ease toward their targets each frame, but only for slots filled with a
            /// hero id above 0.
            /// </summary>
            public void Update()
            {
                if (HeroId <= 0)
                {
                    return;
                }

                UpdateHp();
                UpdateMp();
            }

            private void UpdateHp()
            {
                float hp = BarHp.GetValue();
                // Unity's Lerp clamps its factor to 1, so each frame the bar covers deltaTime * 5
                // of the remaining gap. At 60 fps that is about 8 percent, and the bar never
                // passes its target.
                hp = Mathf.Lerp(hp, _targetHp, Time.deltaTime * 5);
                BarHp.SetValue(hp);
            }

            /// <summary>
            /// The bar shows MP in tiers of 1, and _mpState picks the tier. Example: the target
            /// goes from 0 to 1.5 in tier 1; the bar eases past 1, the tier becomes 2 and the bar
            /// restarts at 0, now heading for 1.5 - 1 = 0.5.
            /// </summary>
            private void UpdateMp()
            {
                // The target for the current tier is the total target minus the tiers already
                // filled.
                float targetMp = _targetMp - ((_mpState - 1) * 1f);
                float mp = BarMp.GetValue();
                mp = Mathf.Lerp(mp, targetMp, Time.deltaTime * 5);
                BarMp.SetValue(mp);

                // The tier goes up only once the eased value passes 1, so a target of exactly 1
                // fills the bar without changing tier. Tier 3 is the top: past that the bar just
                // keeps the value.
                if (mp > 1f)
                {
                    if (_mpState < 3)
                    {
                        ++_mpState;
                        BarMp.SetValue(0);
                    }
                }
                else if (mp < 0)
                {
                    // When the target drops below the current tier, the tier steps down and the
                    // bar restarts full. Example: tier 2 with a target of 0.4 gives a target of
                    // -0.6, the bar passes 0, and tier 1 continues from 1 toward 0.4.
                    if (_mpState > 1)
                    {
                        --_mpState;
                        BarMp.SetValue(1f);
                    }
                }

                // Each tier gives the bar its own color. From tier 2 on, the background image
                // shows the color of the tier below it, so the filled tier stays visible behind
                // the bar.
                if (_mpState == 1)
                {
                    BarMp.SetColor(_state1Color);
                    IconMpBg.Visible = false;
                }

                if (_mpState == 2)
                {
                    BarMp.SetColor(_state2Color);
                    IconMpBg.SetColor(_state1Color);
                    IconMpBg.Visible = true;
                }

                if (_mpState == 3)
                {
                    BarMp.SetColor(_state3Color);
                    IconMpBg.SetColor(_state2Color);
                    IconMpBg.Visible = true;
                }
            }

            /// <summary>
            /// Bars start at full HP and empty MP with matching targets, so no easing animation
            /// plays when a slot is filled.
            /// </summary>
            private void ResetProgressBar()
            {
                BarHp.SetValue(1);
                BarMp.SetValue(0);
                _targetHp = 1f;
                _targetMp = 0;
            }
        }

        /// <summary>
        /// Holds one item icon: either one of the two prop buttons or a buff copy made by
        /// CreateBuffObject.
        /// </summary>
        private class PropsWrapper
        {
            public GameObject Go;
            public LJUIImage ImgIcon;
            public LJUIImage ImgSide;
            public LJUIImage ImgCD;
            /// <summary>
            /// -1 until FillData runs; 0 means an empty slot; both count as no item in
            /// OnClickBtnProps1 and OnClickBtnProps2.
            /// </summary>
            public int ItemId = -1;

            public int ButtonId;

            /// <summary>
            /// Item 0 shows the empty circle and hides the icon. An id with no item tab sets ItemId
            /// but leaves the frame and icon as they were.
            /// </summary>
            public void FillData(int itemId)
            {
                ItemId = itemId;

                if (ImgIcon != null)
                {
                    ImgIcon.SetTextureGreyEffect(false);
                }

                if (itemId == 0)
                {
                    string bgName = LJUIUtils.Instance.GetFightDropsCircleName(0);

                    ImgSide.SetSpriteByName(bgName);        //显示空item
                    ImgIcon.Visible = false;
                }
                else
                {
                    LJDtPItemTab itemTab = LJUIUtils.Instance.GetItemTab(itemId);

                    if (itemTab != null)
                    {
                        int iconId = itemTab.IconResId;
                        int itemQualityId = itemTab.Quality;
                        string bgName = LJUIUtils.Instance.GetFightDropsCircleName(itemQualityId);
                        ImgSide.SetSpriteByName(bgName);     //显示有道具的item圈圈“颜色边框"的显示规则

                        ImgIcon.SetMaskIcon(iconId, 159503);
                        ImgIcon.Visible = true;
                    }
                }
            }

            /// <summary>
            /// Destroys the images and drops the GameObject without destroying it;
            /// BuffController.Release destroys a buff copy's GameObject before it calls this.
            /// </summary>
            public void Release()
            {
                Go = null;

                if (ImgIcon != null)
                {
                    ImgIcon.Destroy();
                    ImgIcon = null;
                }

                if (ImgSide != null)
                {
                    ImgSide.Destroy();
                    ImgSide = null;
                }

                if (ImgCD != null)
                {
                    ImgCD.Destroy();
                    ImgCD = null;
                }
            }

            public void SetGrey(bool isGray)
            {
                if (ImgIcon != null)
                {
                    ImgIcon.SetTextureGreyEffect(isGray);
                }
            }

            public void SetVisible(bool isShow)
            {
                NGUITools.SetActiveSelf(Go, isShow);
            }

            /// <summary>
            /// ImgCD is assigned only in CreateBuffObject, and SetCD is called only from
            /// BuffController.Update on those copies.
            /// </summary>
            public void SetCD(float value)
            {
                ImgCD.SetFillValue(value);
            }
        }

        //系统Buff控制器
        private class BuffController
        {
            //enum
            private enum AnimState
            {
                /// <summary>
                /// Idle is the only state in which an expired countdown ends the buff; both move
                /// states return to Idle in OnMoveOver.
                /// </summary>
                Idle,
                MoveEnter,
                MoveUp,
            }

            /// <summary>
            /// Seconds for the flight from a prop button to a seat and for a one-seat move up.
            /// </summary>
            private const float MoveEnterDurationTime = 0.3f;
            private const float MoveSideDurationTime = 0.2f;

            //state
            private AnimState _animState;

            //member
            private LJUIPanelFightField _panel;

            /// <summary>
            /// Seat from 0 to 3 taken from GetSuitableSeat and lowered by MoveUp; it marks the seat
            /// as taken in CheckSeatIsEmpty.
            /// </summary>
            public int SeatIndex = -1;
            public LJUIPanelFightField.PropsWrapper Props;
            public int ItemID;
            /// <summary>
            /// DurationTime is the full length, used as the denominator for the shade, and CDTime
            /// is what remains; CombineExistBuff adds to both.
            /// </summary>
            public float DurationTime;
            public float CDTime;

            /// <summary>
            /// Set by OnFightEnd so the buff leaves on its next Update whatever its countdown or
            /// animation state.
            /// </summary>
            public bool bBattleEnd = false;

            /// <summary>
            /// Also hides panel 74 and clears the tips flag, so a tip left open for this buff does
            /// not remain. The copy's GameObject is destroyed here, and Props.Release then drops
            /// the reference.
            /// </summary>
            public void Release()
            {
                _panel = null;
                this.bBattleEnd = false;

                if (Props != null)
                {
                    LJUIUtils.Instance.HidePanel(74);
                    LJUIDataHero.Instance.skillTipsPanelShow = false;
                    UnityEngine.Object.Destroy(Props.Go);

                    Props.Release();
                    Props = null;
                }

            }

            //检查CD是否倒计时到终点
            public bool Update()
            {
                // Uses scaled time, so the countdown runs twice as fast while Time.timeScale is 2.
                CDTime -= Time.deltaTime;

                // The shade shows the used share of the duration. Example: DurationTime 10 with
                // CDTime 7.5 gives 0.75 and a shade fill of 0.25; a negative remainder is clamped
                // so the fill tops out at 1.
                float value = CDTime / DurationTime;
                if (value < 0)
                {
                    value = 0;
                }
                Props.SetCD(1 - value);

                // The end-of-battle flag is checked before the animation state, so even a buff
                // still moving is dropped.
                if (this.bBattleEnd)
                {
                    return true;
                }

                // While moving, an expired buff is kept until OnMoveOver sets Idle; the shade
                // keeps updating in the meantime.
                if (_animState != AnimState.Idle)
                {
                    return false;
                }

                if (CDTime <= 0)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Fills the copy with the item, then flies it from beginPosition to the seat; the
            /// panel reference is kept for the seat lookups in MoveUp.
            /// </summary>
            public void MoveEnter(LJUIPanelFightField panel, LJUIPanelFightField.PropsWrapper props,
                Vector3 beginPosition, int seatIndex, int itemID, float durationTime)
            {
                _panel = panel;
                Props = props;
                SeatIndex = seatIndex;
                ItemID = itemID;
                DurationTime = durationTime;
                CDTime = durationTime;
                Props.FillData(itemID);

                // The state is set before the move starts, so Update returns false until
                // OnMoveOver runs.
                _animState = AnimState.MoveEnter;
                Vector3 p1 = beginPosition;
                Vector3 p2 = _panel.GetSeatWorldPositon(seatIndex);
                LJUIActionUtils.MoveIconAction(Props.Go, p1, p2, MoveEnterDurationTime, OnMoveOver);
            }

            /// <summary>
            /// Seat 0 is already the top, so nothing moves; otherwise the buff takes the seat one
            /// above and animates from where it is now.
            /// </summary>
            public void MoveUp()
            {
                if (SeatIndex == 0)
                {
                    return;
                }

                --SeatIndex;
                _animState = AnimState.MoveUp;

                Vector3 p1 = Props.Go.transform.position;
                Vector3 p2 = _panel.GetSeatWorldPositon(SeatIndex);
                LJUIActionUtils.MoveIconAction(Props.Go, p1, p2, MoveSideDurationTime, OnMoveOver);
            }

            /// <summary>
            /// Callback from MoveIconAction for both moves; once Idle, the buff can expire.
            /// </summary>
            public void OnMoveOver()
            {
                _animState = AnimState.Idle;
            }
        }

		#region guide Step Send
		/// <summary>
		/// Timer callback scheduled from Show. It cancels its own timer and resets timeId, then
		/// sends an EnterScreen story trigger: id 10000 for virtual fights, or the mission id for
		/// PVE fights when _pveFight is set. Other fight types send nothing.
		/// </summary>
		void SendStoryTrigger (object obj)
		{
			CancelTimer (timeId);
			timeId = -1;
			if (LJUIHelperFight.Instance.FightType == LJFightType.VirtualFight)
			{
				LJUIUtils.Instance.SendMsgToStoryManager(StoryTriggerType.EnterScreen, 10000);
			} else if (LJUIHelperFight.Instance.FightType == LJFightType.PveFight && _pveFight != null)
			{//PVE
				LJUIUtils.Instance.SendMsgToStoryManager(StoryTriggerType.EnterScreen, (int)_pveFight.MissionId);
			} 
		}
		/// <summary>
		/// Set when the timer is scheduled and cleared by OnFightEnd, so at most one story trigger
		/// is sent per fight.
		/// </summary>
		private bool isStorySend = false;
		#endregion
    }
}
