/*
 * Shows a book page for the hero chosen in LJUIDataBook, with three tabs (info, skills, equipment)
 * and a 3D model that can act out a skill against a second model. Show sends three data queries,
 * and OnDataQuery keeps each answer; once the skill config is held it calls FillData, which sets
 * _isInit so OnUpdate starts working. FillData fills one of three nested wrapper classes for the
 * selected tab and clears the other two. The info and skill wrappers call back into FillHeroModel,
 * while the equipment wrapper hides the model. Page buttons change the hero and refill the page
 * inside LJBookMaker capture callbacks, and skill buttons either play an action on click or open a
 * tips panel on hold, which OnUpdate closes 0.3 seconds later.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Behaviour;
using Cymevel.Mercenary2.Character;
using Cymevel.Mercenary2.Character.Mercenary.Fighter;
using Cymevel.Mercenary2.Character.UI;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Effect;
using Cymevel.Mercenary2.Logic.Battle;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// Book panel for one hero; the nested wrappers hold the widgets of each tab and share the
    /// current hero id read from LJUIDataBook.
    /// </summary>
    public class LJUIPanelBookHeroGroup : LJUIPanel
    {
        /** 事件名 **/
        public const string ClickBackBtnEvent = "ClickBackBtnEvent";
        /// <summary>
        /// Both event names are sent through SendMessage by the back and change buttons; the panel
        /// itself takes no other action on them.
        /// </summary>
        public const string ClickChangeBtnEvent = "ClickChangeBtnEvent";

        /** 页面控件 **/
        private LJUIButton _btnBack = null;
        private LJUIButton _btnChange = null;
        private LJUIButton _btnLeftPage = null;
        private LJUIButton _btnRightPage = null;
        private LJUITab _tabGroup = null;
        private GameObject _heroModelGo = null;
        private GameObject _modelBindGo = null;
        private GameObject _targetBindGo = null;
        /// <summary>
        /// Gets the live model's transform in OnHeroModelLoaded, through SetControlObject.
        /// </summary>
        private LJBhvModelController _modelController = null;
        /// <summary>
        /// Fighter built from the hero's ModelResId; it is the attacker in battle and the actor of
        /// PlaySkillAction.
        /// </summary>
        private LJUIFighter _modelEntity = null;
        /// <summary>
        /// Second fighter, loaded from the fixed resource id 116003; it is the defender in battle
        /// and is repeated in the target list of a skill action.
        /// </summary>
        private LJUIFighter _targetEntity = null;
        /// <summary>
        /// Rebuilt on every hero change in FillHeroModel; OnUpdate advances its effects and sound
        /// each frame, and Destroy clears them.
        /// </summary>
        private LJSingleBattle battle = null;

        /**配置表**/
        LJDtSkillCfg _cfgSkill = null;
        /// <summary>
        /// Can still be null after _cfgSkill arrives, because each query answers on its own;
        /// PlaySkillAction checks for this.
        /// </summary>
        LJDtBattleSkillCfg _cfgBattleSkill = null;
        LJDtSkillActionCfg _cfgSkillAction = null;

        /** 页面数据 **/
        private int _selectedTabIndex = 0;              //当前选中TAB页
        /// <summary>
        /// Starts at 0 and is set before the model loads, so a second FillHeroModel call with the
        /// same id returns early even while the first load is still running.
        /// </summary>
        private int _curModelHeroId = 0;                //当前加载3D模型的ID

        /** 页面逻辑 **/
        private HeroInfoWrapper _heroInfoWrapper = new HeroInfoWrapper();
        private HeroSkillWrapper _heroSkillWrapper = new HeroSkillWrapper();
        private HeroEquipWrapper _heroEquipWrapper = new HeroEquipWrapper();
        /// <summary>
        /// Set by a Hold on a skill button and reset when the tips panel closes; while it is true,
        /// a Click does not play the skill action.
        /// </summary>
        private bool holdBtn = false;

        //延时显示控制
        private System.DateTime time = LJTime.ServerTime;

        /// <summary>
        /// False until FillData has run once and again from Destroy; OnUpdate does nothing while it
        /// is false.
        /// </summary>
        private bool _isInit = false;

        /// <summary>
        /// The panel id is passed through to LJUIPanel unchanged.
        /// </summary>
        public LJUIPanelBookHeroGroup(int id)
            : base(id)
        {
        }

        //初始化值
        public override void IntialValues()
        {
            //查找组件
            _btnBack = FindWidget<LJUIButton>("LJUIButtonClose");
            // Every later method relies on these lookups, so IntialValues must run before Show's
            // data answers arrive.
            _btnChange = FindWidget<LJUIButton>("LJUIButtonChange");
            _btnLeftPage = FindWidget<LJUIButton>("LJUIButtonLeft");
            _btnRightPage = FindWidget<LJUIButton>("LJUIButtonRight");
            _tabGroup = FindWidget<LJUITab>("LJUITabGroup");

            // Each wrapper gets its widgets and its Panel back-reference here; the skill and
            // equipment finders also register their button handlers.
            FindHeroInfoWidget();
            FindHeroSkillWidget();
            FindHeroEquipWidget();

            // The model root, its bind point and the target bind point are looked up by child name
            // under the panel's own transform.
            _heroModelGo = FindChild("HeroModel", cachedTransform).gameObject;
            _modelBindGo = FindChild("ModelBindPoint", cachedTransform).gameObject;
            _targetBindGo = FindChild("TargetBindPoint", cachedTransform).gameObject;
            // The controller on the model root is later pointed at the loaded model's transform.
            _modelController = _heroModelGo.GetComponent<LJBhvModelController>();

            //默认显示
            _tabGroup.SelectTab(_selectedTabIndex);

            //注册事件
            _tabGroup.AddMsgHandler(OnTabChange);
            _btnBack.AddMsgHandler(OnClickBackBtn);
            _btnChange.AddMsgHandler(OnClickChangeBtn);
            _btnLeftPage.AddMsgHandler(OnClickLeftPageBtn);
            _btnRightPage.AddMsgHandler(OnClickRightPageBtn);
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            // If the base refuses to show, no queries are sent and the panel stays uninitialized.
            if (!base.Show(arg))
            {
                return false;
            }

            // Three queries, ids 4, 5 and 6, each answered through OnDataQuery; the order of the
            // answers does not matter there.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(4, OnDataQuery, new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(5, OnDataQuery, new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(6, OnDataQuery, new LJData.QPAll()));
            return true;
        }

        //每帧Update
        public override void OnUpdate()
        {
            // Before the first FillData, or after Destroy has begun, even base.OnUpdate is
            // skipped.
            if (!_isInit)
            {
                return;
            }

            base.OnUpdate();
            if (_modelEntity != null)
            {
                // Moves the model's animation along each frame through UpdateEditor.
                _modelEntity.UpdateEditor();
            }

            if (battle != null)
            {
                battle.UpdateEffectAndSound(Time.deltaTime);
            }

            // The tips panel flag lives on the shared LJUIDataHero instance, so this panel closes
            // panel 74 no matter who raised the flag.
            if (LJUIDataHero.Instance.skillTipsPanelShow == true)
            {
                // Example: a Hold at 10.0 s sets time; if no new Hold comes, the frame after 10.3
                // s hides panel 74 and resets holdBtn so the next Click plays again.
                if ((LJTime.ServerTime - time).TotalSeconds > 0.3f)
                {
                    LJUIDataHero.Instance.skillTipsPanelShow = false;
                    holdBtn = false;
                    LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide(74));
                }
            }
        }

        //销毁
        public override void Destroy()
        {
            // Cleared first so OnUpdate stops even when the destroy is put off below.
            _isInit = false;

            // While the base reports that scaling is not done, the destroy is flagged with
            // delayDestroy and nothing is released yet.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            _btnBack = null;
            _btnChange = null;
            _btnLeftPage = null;
            _btnRightPage = null;
            _tabGroup = null;
            _heroModelGo = null;
            _modelBindGo = null;
            _targetBindGo = null;
            _modelController = null;

            // Each wrapper destroys its own images in Release and drops its reference to this
            // panel.
            if (_heroInfoWrapper != null)
            {
                _heroInfoWrapper.Release();
                _heroInfoWrapper = null;
            }
            if (_heroSkillWrapper != null)
            {
                _heroSkillWrapper.Release();
                _heroSkillWrapper = null;
            }
            if (_heroEquipWrapper != null)
            {
                _heroEquipWrapper.Release();
                _heroEquipWrapper = null;
            }

            _cfgSkill = null;
            _cfgBattleSkill = null;
            _cfgSkillAction = null;

            // Effects and sound are removed before the two fighters are destroyed.
            if (battle != null)
            {
                battle.DestroyEffectAndSound();
                battle = null;
            }
            if (_modelEntity != null)
            {
                _modelEntity.Destroy();
                _modelEntity = null;
            }
            if (_targetEntity != null)
            {
                _targetEntity.Destroy();
                _targetEntity = null;
            }
            // Base teardown runs last, after all fields that point into the panel's hierarchy are
            // cleared.
            base.Destroy();
        }

        /// <summary>
        /// Binds the info tab's group and labels by name; the three type images are shown or hidden
        /// per hero profession later.
        /// </summary>
        private void FindHeroInfoWidget()
        {
            _heroInfoWrapper.Panel = this;
            _heroInfoWrapper.Go = FindChild("LJUIGroupInfo", cachedTransform).gameObject;
            _heroInfoWrapper.LabelHeroName = FindWidget<LJUILabel>("LJUILabelHeroInfoName1");
            _heroInfoWrapper.LabelHeroIntro = FindWidget<LJUILabel>("LJUILabelHeroIntroduce");
            _heroInfoWrapper.LabelStrNum = FindWidget<LJUILabel>("LJUILabelPowerInfo");
            _heroInfoWrapper.LabelAgiNum = FindWidget<LJUILabel>("LJUILabelBrainInfo");
            _heroInfoWrapper.LabelIntNum = FindWidget<LJUILabel>("LJUILabelQuickInfo");
            _heroInfoWrapper.ImgHeroType1 = FindWidget<LJUIImage>("LJUIImageInfoType1");
            _heroInfoWrapper.ImgHeroType2 = FindWidget<LJUIImage>("LJUIImageInfoType2");
            _heroInfoWrapper.ImgHeroType3 = FindWidget<LJUIImage>("LJUIImageInfoType3");
        }

        /// <summary>
        /// Binds the skill tab: four name labels, four icons, four play markers and the three
        /// profession images.
        /// </summary>
        private void FindHeroSkillWidget()
        {
            _heroSkillWrapper.Panel = this;
            _heroSkillWrapper.Go = FindChild("LJUIGroupSkill", cachedTransform).gameObject;
            // Parent transform whose x and z become the tips panel position.
            _heroSkillWrapper.TrsSkills = FindChild("LJUISkill2", cachedTransform);
            _heroSkillWrapper.LabelHeroName = FindWidget<LJUILabel>("LJUILabelHeroSkillName1");
            _heroSkillWrapper.LabelSkill1 = FindWidget<LJUILabel>("LJUILabelSkillName1");
            _heroSkillWrapper.LabelSkill2 = FindWidget<LJUILabel>("LJUILabelSkillName2");
            _heroSkillWrapper.LabelSkill3 = FindWidget<LJUILabel>("LJUILabelSkillName3");
            _heroSkillWrapper.LabelSkill4 = FindWidget<LJUILabel>("LJUILabelSkillName4");
            _heroSkillWrapper.ImgSkill1 = FindWidget<LJUIImage>("LJUIImageSkill1");
            _heroSkillWrapper.ImgSkill2 = FindWidget<LJUIImage>("LJUIImageSkill2");
            _heroSkillWrapper.ImgSkill3 = FindWidget<LJUIImage>("LJUIImageSkill3");
            _heroSkillWrapper.ImgSkill4 = FindWidget<LJUIImage>("LJUIImageSkill4");
            _heroSkillWrapper.ImgSkillPlay1 = FindWidget<LJUIImage>("LJUIImagePlay1");
            _heroSkillWrapper.ImgSkillPlay2 = FindWidget<LJUIImage>("LJUIImagePlay2");
            _heroSkillWrapper.ImgSkillPlay3 = FindWidget<LJUIImage>("LJUIImagePlay3");
            _heroSkillWrapper.ImgSkillPlay4 = FindWidget<LJUIImage>("LJUIImagePlay4");
            _heroSkillWrapper.ImgHeroType1 = FindWidget<LJUIImage>("LJUIImageSkillType1");
            _heroSkillWrapper.ImgHeroType2 = FindWidget<LJUIImage>("LJUIImageSkillType2");
            _heroSkillWrapper.ImgHeroType3 = FindWidget<LJUIImage>("LJUIImageSkillType3");
            // Trs1 is the first skill button and Trs2 the third; GetSkillTrs maps skills 1 and 2
            // to Trs1 and 3 and 4 to Trs2 to give the tips panel its y value.
            _heroSkillWrapper.Trs1 = FindChild("LJUIButtonSkill1", cachedTransform);
            _heroSkillWrapper.Trs2 = FindChild("LJUIButtonSkill3", cachedTransform);

            // Wires buttons LJUIButtonSkill1 to LJUIButtonSkill4; userData holds the 1-based slot
            // as text, which GetSkillId and GetSkillTrs read back.
            for (int i = 1; i < 5; i++)
            {
                LJUIButton btn = FindWidget<LJUIButton>("LJUIButtonSkill" + i);
                // BothClick_Hold lets one button report either Click or Hold, which
                // OnClickSkillBtn tells apart with GetButtonState.
                btn.SetOPType(LJUIButton.OperateType.BothClick_Hold);
                btn.userData = i.ToString();
                btn.AddMsgHandler(OnClickSkillBtn);
            }
        }

        /// <summary>
        /// Binds the equipment tab: 13 hero icons, 13 selection arrows and 6 equipment slots,
        /// matching the array sizes declared in HeroEquipWrapper.
        /// </summary>
        private void FindHeroEquipWidget()
        {
            _heroEquipWrapper.Panel = this;
            _heroEquipWrapper.Go = FindChild("LJUIGroupEquip", cachedTransform).gameObject;
            _heroEquipWrapper.LabelHeroName = FindWidget<LJUILabel>("LJUILabelEquipHeroName2");
            _heroEquipWrapper.ImgHeroType1 = FindWidget<LJUIImage>("LJUIImageEquipType1");
            _heroEquipWrapper.ImgHeroType2 = FindWidget<LJUIImage>("LJUIImageEquipType2");
            _heroEquipWrapper.ImgHeroType3 = FindWidget<LJUIImage>("LJUIImageEquipType3");

            for (int i = 0; i < _heroEquipWrapper.ImgHeroIcons.Length; i++)
            {
                int index = i + 1;
                _heroEquipWrapper.ImgHeroIcons[i] = FindWidget<LJUIImage>("LJUIImageHeroIcon" + index);
            }

            // The loop bound comes from ImgHeroIcons; both arrays hold 13 entries, so each arrow
            // index is covered.
            for (int i = 0; i < _heroEquipWrapper.ImgHeroIcons.Length; i++)
            {
                int index = i + 1;
                _heroEquipWrapper.ImgHeroSelect[i] = FindWidget<LJUIImage>("LJUIImageTargetArrow" + index);
            }

            for (int i = 0; i < _heroEquipWrapper.Equips.Length; i++)
            {
                int index = i + 1;
                // Slots are created here, so Equips holds only nulls until this method has run.
                _heroEquipWrapper.Equips[i] = new EquipWrapper();
                _heroEquipWrapper.Equips[i].ImgPhoto = FindWidget<LJUIImage>("LJUIImageEquipIcon" + index);
                _heroEquipWrapper.Equips[i].ImgQuality = FindWidget<LJUIImage>("LJUIImageEquipSide" + index);
            }

            // Quality buttons carry a 1-based index as userData; OnClickQualityBtn uses it
            // directly as the hero quality, so button 1 selects quality 1 and arrow 0.
            for (int i = 0;i < _heroEquipWrapper.ImgHeroIcons.Length;i++ )
            {
                int index = i + 1;
                LJUIButton btn = FindWidget<LJUIButton>("LJUIButtonFightHero" + index);
                btn.userData = index.ToString();
                btn.AddMsgHandler(OnClickQualityBtn);
            }

            // Equipment buttons carry a 0-based index as userData, because OnClickEquipBtn uses it
            // straight as an Equips index.
            for (int i = 0; i < _heroEquipWrapper.Equips.Length; i++)
            {
                int index = i + 1;
                LJUIButton btn = FindWidget<LJUIButton>("LJUIButtonSelectEquip" + index);
                btn.userData = i.ToString();
                btn.AddMsgHandler(OnClickEquipBtn);
            }
        }

        /// <summary>
        /// Called once per query answer; a config is kept by its runtime type, so answers can come
        /// in any order.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtSkillCfg)
            {
                _cfgSkill = data as LJDtSkillCfg;
            }

            if (data is LJDtBattleSkillCfg)
            {
                _cfgBattleSkill = data as LJDtBattleSkillCfg;
            }

            if (data is LJDtSkillActionCfg)
            {
                _cfgSkillAction = data as LJDtSkillActionCfg;
            }

            // Once the skill config is held, every later answer refills the page again, so
            // FillData can run up to three times after Show.
            if (_cfgSkill != null)
            {
                FillData();
            }
        }

        /// <summary>
        /// Fills the wrapper for the selected tab from LJUIDataBook.CurCheckHeroId and hides the
        /// other two; a tab index other than 0, 1 or 2 fills none but still marks the panel ready.
        /// </summary>
        private void FillData()
        {
            // Returns without setting _isInit when the panel's transform is already gone.
            if (cachedTransform == null)
            {
                return;
            }

            //英雄信息
            if (_selectedTabIndex == 0)
            {
                _heroInfoWrapper.FillData(LJUIDataBook.Instance.CurCheckHeroId);
                _heroSkillWrapper.Clear();
                _heroEquipWrapper.Clear();
            }

            //英雄技能
            if (_selectedTabIndex == 1)
            {
                _heroInfoWrapper.Clear();
                _heroSkillWrapper.FillData(LJUIDataBook.Instance.CurCheckHeroId, _cfgSkill);
                _heroEquipWrapper.Clear();
            }

            //英雄装备
            if (_selectedTabIndex == 2)
            {
                _heroInfoWrapper.Clear();
                _heroSkillWrapper.Clear();
                // Only the equipment tab reads the selected quality, which OnClickQualityBtn
                // changes.
                _heroEquipWrapper.FillData(LJUIDataBook.Instance.CurCheckHeroId, LJUIDataBook.Instance.CurCheckHeroQuality);
            }

            // From here on OnUpdate runs and the skill and page buttons act on loaded data.
            _isInit = true;
        }
        
        /// <summary>
        /// Shows the model root, then rebuilds the model and target only when the hero changes; a
        /// hero with no table entry leaves the old model in place and _curModelHeroId unchanged.
        /// </summary>
        public void FillHeroModel(int heroId)
        {
            UIUtils.SetActive(_heroModelGo, true);

            //切换英雄
            if (heroId == _curModelHeroId)
            {
                return;
            }

            //加载3D模型
            LJDtHeroTab heroTab = LJUIUtils.Instance.GetHeroTab(heroId);
            if (heroTab == null)
            {
                return;
            }

            _curModelHeroId = heroId;

            // The old fighters and effects are destroyed before new ones replace them, since their
            // references are overwritten just below.
            if (_modelEntity != null)
            {
                _modelEntity.Destroy();
            }

            if (_targetEntity != null)
            {
                _targetEntity.Destroy();
            }

            if (battle != null)
            {
                battle.DestroyEffectAndSound();
            }

            _modelEntity = new LJUIFighter();
            // Loading ends in OnHeroModelLoaded, which positions the new model and starts its
            // stand animation.
            _modelEntity.Load(heroTab.ModelResId, OnHeroModelLoaded);

            _targetEntity = new LJUIFighter();
            _targetEntity.Load(116003, OnTargetlLoaded);

            // The battle pairs the model as attacker with the target as defender; OnUpdate drives
            // its effects and sound.
            List<LJFighter> attackers = new List<LJFighter>();
            List<LJFighter> defenders = new List<LJFighter>();
            attackers.Add(_modelEntity);
            defenders.Add(_targetEntity);
            battle = new LJSingleBattle(attackers, defenders);

        }

        /// <summary>
        /// Hides the model root only; the loaded fighters and _curModelHeroId stay as they are, so
        /// returning to the info or skill tab for the same hero shows the model without reloading.
        /// </summary>
        public void UnFillHeroModel()
        {
            UIUtils.SetActive(_heroModelGo, false);
        }

        /// <summary>
        /// Places the bind point from the hero table, then attaches the model under it at zero
        /// offset and unit scale.
        /// </summary>
        private void OnHeroModelLoaded()
        {
            //按照book图片的位置与远近设置模型
            LJDtHeroTab heroTab = LJUIUtils.Instance.GetHeroTab(_curModelHeroId);
            if(heroTab != null)
            {
                // BookUIZoom holds scale, x and y in that order; for example {1.2, 0.5, -1} puts
                // the bind point at (0.5, -1, 7) with uniform scale 1.2.
                float scale = heroTab.BookUIZoom[0];
                float x = heroTab.BookUIZoom[1];
                float y = heroTab.BookUIZoom[2];

                _modelBindGo.transform.localPosition = new Vector3(x,y,7);
                _modelBindGo.transform.localScale = new Vector3(scale, scale, scale);
            }

            AddChild("ModelBindPoint", _modelEntity.GameObj.transform);
            _modelEntity.GameObj.transform.localPosition = Vector3.zero;
            _modelEntity.GameObj.transform.localScale = Vector3.one;
            NGUITools.SetActive(_modelEntity.GameObj, true);
            // Layer 9 is applied to the whole model root after the model is attached, so the new
            // children get it too.
            NGUITools.SetLayer(_heroModelGo, 9);
            LJBhvShadow shadow = _modelEntity.GameObj.transform.GetComponentInChildren<LJBhvShadow>();
            // The model's shadow object, if it has one, is turned off.
            if (shadow != null)
            {
                shadow.transform.gameObject.SetActive(false);
            }
            // Starts the stand animation once the model exists; PlayHeroModelAnim and
            // PauseHeroModelAnim later toggle its pause.
            _modelEntity.entity.PlayAnim("stand", (byte)2, 1.0f, (int)FighterAnimationLayer.Stand);

            _modelController.SetControlObject(_modelEntity.entity.Trans);
        }

        /// <summary>
        /// The target is attached at zero offset; PlaySkillAction moves its bind point, not the
        /// target itself.
        /// </summary>
        private void OnTargetlLoaded()
        {
            AddChild("TargetBindPoint", _targetEntity.GameObj.transform);
            _targetEntity.GameObj.transform.localPosition = Vector3.zero;
            _targetEntity.GameObj.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Looks up the skill, its battle skill and its action in turn; a missing link at any step,
        /// or a running action, ignores the tap.
        /// </summary>
        private void PlaySkillAction(int skillid)
        {
            // This runs only after a click, which needs _isInit, and that in turn needs _cfgSkill.
            // _cfgBattleSkill and _cfgSkillAction can still be null if their queries have not
            // answered yet; the tap is then ignored.
            LJDtSkillTab tabSkill = _cfgSkill.GetTab(skillid) as LJDtSkillTab;
            if (tabSkill == null || _cfgBattleSkill == null || _cfgSkillAction == null)
            {
                return;
            }

            LJDtBattleSkillTab tabBattle = _cfgBattleSkill.GetTab(tabSkill.BattleSkillId) as LJDtBattleSkillTab;
            if (tabBattle == null)
            {
                return;
            }

            LJDtSkillActionTab tabAction = _cfgSkillAction.GetTab(tabBattle.ActionId) as LJDtSkillActionTab;
            if (tabAction == null)
            {
                return;
            }

            if (_modelEntity.ActionPlayer.IsPlaying())
            {
                return;
            }

            // The target bind point is pushed along local z by UiShowDistance, so each skill sets
            // its own gap between model and target.
            _targetBindGo.transform.localPosition = Vector3.forward * tabBattle.UiShowDistance;

            // The model comes first, then the target once per DemageTime entry; for example three
            // entries give [model, target, target, target].
            List<LJFighter> targets = new List<LJFighter>();
            targets.Add(_modelEntity);
            for (int i = 0; i < tabBattle.DemageTime.Count; ++i)
            {
                targets.Add(_targetEntity);
            }

            _modelEntity.ActionPlayer.PlayAction(tabAction, targets, false);
        }

        /// <summary>
        /// Both pause helpers check cachedTransform but not _modelEntity, so they need a model to
        /// have been created by an earlier fill.
        /// </summary>
        private void PlayHeroModelAnim()
        {
            if (cachedTransform == null)
            {
                return;
            }

            _modelEntity.entity.SetAnimPause(false);
        }

        private void PauseHeroModelAnim()
        {
            if (cachedTransform == null)
            {
                return;
            }

            _modelEntity.entity.SetAnimPause(true);
        }

        private void OnClickBackBtn(object data)
        {
            SendMessage(ClickBackBtnEvent);
        }

        private void OnClickChangeBtn(object data)
        {
            SendMessage(ClickChangeBtnEvent);
        }

        /**
         * 向左翻页
         */
        private void OnClickLeftPageBtn(object data)
        {
            // Moves LJUIDataBook to the previous hero before any capture, so FillData in the
            // callback reads the new id.
            LJUIDataBook.Instance.CheckLeftSideHero();

            // Page buttons stay disabled until the new-page capture callback re-enables them.
            DisableWidget();

            // Inside the old-page capture the content is refilled and the model paused; the
            // new-page capture callback then resumes the model and re-enables the buttons.
            LJBookMaker.Instance.CaptureOldTex(delegate()
            {
                FillData();
                PauseHeroModelAnim();
            });

            // The last argument differs between the two page buttons: true here and false for the
            // right page.
            LJBookMaker.Instance.CaptureNewTex(null, delegate()
            {
                PlayHeroModelAnim();
                EnableWidget();
            }, true);
        }

        /**
         * 向右翻页
         */
        private void OnClickRightPageBtn(object data)
        {
            // Same sequence as the left page, with the next hero and false as the last capture
            // argument.
            LJUIDataBook.Instance.CheckRightSideHero();

            DisableWidget();

            LJBookMaker.Instance.CaptureOldTex(delegate()
            {
                FillData();
                PauseHeroModelAnim();
            });

            LJBookMaker.Instance.CaptureNewTex(null
                , delegate()
                {
                    PlayHeroModelAnim();
                    EnableWidget();
                }, false);
        }

        /// <summary>
        /// Stores the chosen quality (1 to 13, from userData) and refills the current tab; only the
        /// equipment tab reads it.
        /// </summary>
        private void OnClickQualityBtn(object data)
        {
            LJUIButton btn = data as LJUIButton;
            // Convert.ToInt32 on the text "1" to "13" gives the quality;
            // HeroEquipWrapper.FillLeftData uses quality minus 1 as the arrow index.
            int quality = Convert.ToInt32(btn.userData);

            LJUIDataBook.Instance.CurCheckHeroQuality = quality;
            FillData();
        }

        /// <summary>
        /// Stores the equipment id of the tapped slot on LJUIDataBook, then opens panel 73.
        /// </summary>
        private void OnClickEquipBtn(object data)
        {
            LJUIButton btn = data as LJUIButton;
            int index = Convert.ToInt32(btn.userData);

            // The id is the one the slot last received in EquipWrapper.FillData, which can be 0
            // when the quality has no entry for that slot.
            LJUIDataBook.Instance.CurCheckEquipId = _heroEquipWrapper.Equips[index].EquipId;
            LJUIUtils.Instance.ShowPanel(73, true, true, false);
        }

        /// <summary>
        /// Reads the 1-based slot from userData; a Click plays the skill action, and a Hold fills
        /// LJUIDataHero and shows panel 74.
        /// </summary>
        private void OnClickSkillBtn(object data)
        {
            LJUIButton btn = data as LJUIButton;
            int index = Convert.ToInt32(btn.userData);

            // A Click right after a Hold is skipped because holdBtn stays true until OnUpdate
            // closes the tips.
            if (btn.GetButtonState() == LJUIButton.OperateType.Click && holdBtn == false)
            {
                //单击播放动画 
                int skillId = _heroSkillWrapper.GetSkillId(index);
                PlaySkillAction(skillId);
            }
            else if (btn.GetButtonState() == LJUIButton.OperateType.Hold)
            {
                //点击技能显示tips面板
                time = LJTime.ServerTime;
                holdBtn = true;
                // The tips data is built only once per open panel; later Hold events only refresh
                // the time.
                if (LJUIDataHero.Instance.skillTipsPanelShow == false)
                {
                    LJUIDataHero.Instance.skillTipsPanelShow = true;
                    int skillId = _heroSkillWrapper.GetSkillId(index);
                    LJDtSkillTab tabSkill = _cfgSkill.GetTab(skillId) as LJDtSkillTab;
                    if (tabSkill == null)
                    {
                        // With no skill entry the flag is reset at once, so no panel is shown and
                        // OnUpdate has nothing to close.
                        LJUIDataHero.Instance.skillTipsPanelShow = false;
                        holdBtn = false;
                        return;
                    }

                    HeroSkill heroSkill = new HeroSkill();
                    heroSkill.skillDesc = tabSkill.Desc;
                    heroSkill.minuteDesc = tabSkill.MinuteDesc;

                    LJUIDataHero.Instance.isBuffTips = false;
                    LJUIDataHero.Instance.skillInfo = heroSkill;
                    LJUIDataHero.Instance.nowSkillLevel = 1;
                    // x and z come from the skill group's transform and y from the button group of
                    // the held skill, so the tips line up with that row.
                    LJUIDataHero.Instance.skillTipsLocation = new Vector3(_heroSkillWrapper.TrsSkills.position.x, _heroSkillWrapper.GetSkillTrs(index).position.y, _heroSkillWrapper.TrsSkills.position.z);
                    LJUIDataHero.Instance.TipsOnRight = false;
                    // The size of the button group's widget bounds is passed on for the tips
                    // layout.
                    LJUIDataHero.Instance.skillTipsOffset = NGUIMath.CalculateRelativeWidgetBounds(_heroSkillWrapper.GetSkillTrs(index)).size;

                    LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
                    arg.IsModel = false;
                    arg.IsCloseAuto = false;
                    arg.obj = LJUIDataDialog.Instance;

                    LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(74, arg));
                }
            }
        }

        /// <summary>
        /// Refills only when the index really changes; reselecting the same tab does nothing.
        /// </summary>
        private void OnTabChange(object obj)
        {
            LJUITab tab = (LJUITab)obj;
            int tabIndex = tab.GetSelectedIndex();
            if (_selectedTabIndex == tabIndex)
            {
                return;
            }

            _selectedTabIndex = tabIndex;
            FillData();
        }

        #region 辅助方法

        /// <summary>
        /// Skipped once the panel's transform is gone, because the button fields may no longer be
        /// valid.
        /// </summary>
        private void DisableWidget()
        {
            if(cachedTransform == null)
            {
                return;
            }

            _btnLeftPage.SetEnable(false);
            _btnRightPage.SetEnable(false);
        }

        /// <summary>
        /// Clears cached effects and unloads unused assets before the cachedTransform check, so
        /// this cleanup runs even when the panel is already gone.
        /// </summary>
        private void EnableWidget()
        {
            LJEffect.CacheManager().ClearCacheEffect();
            Resources.UnloadUnusedAssets();

            if (cachedTransform == null)
            {
                return;
            }

            _btnLeftPage.SetEnable(true);
            _btnRightPage.SetEnable(true);
        }

        #endregion

        #region Data Class

        /// <summary>
        /// 英雄信息数据。
        /// </summary>
        private class HeroInfoWrapper
        {
            /// <summary>
            /// Set on fill and reset to -1 on Clear.
            /// </summary>
            public int HeroId = 0;

            /** 组件外围 **/
            public LJUIPanelBookHeroGroup Panel = null;
            public GameObject Go = null;

            /** 组件内部 **/
            public LJUILabel LabelHeroName = null;
            public LJUILabel LabelHeroIntro = null;
            public LJUILabel LabelStrNum = null;
            public LJUILabel LabelAgiNum = null;
            public LJUILabel LabelIntNum = null;
            public LJUIImage ImgHeroType1 = null;
            public LJUIImage ImgHeroType2 = null;
            public LJUIImage ImgHeroType3 = null;

            //填充数据
            public void FillData(int heroId)
            {
                HeroId = heroId;

                UIUtils.SetActive(Go, true);
                FillLeftData(heroId);
                FillRightData(heroId);
            }

            //填充左值
            public void FillLeftData(int heroId)
            {
                //加载人物模型
                Panel.FillHeroModel(LJUIDataBook.Instance.CurCheckHeroId);

                //读取表数据
                LJDtHeroTab tab = LJUIUtils.Instance.GetHeroTab(heroId);
                if (tab == null)
                {
                    return;
                }

                //英雄名字
                if (LabelHeroName != null)
                {
                    LabelHeroName.SetTextByKeyWord(tab.Name);
                }

                //英雄类型
                ImgHeroType1.Visible = false;
                ImgHeroType2.Visible = false;
                ImgHeroType3.Visible = false;
                int type = (int)tab.Profession;
                if (type == 1)
                {
                    ImgHeroType1.Visible = true;
                }
                if (type == 2)
                {
                    ImgHeroType2.Visible = true;
                }
                if (type == 3)
                {
                    ImgHeroType3.Visible = true;
                }
            }

            /**
             * 填充右值
             * heroId：英雄Id
             */
            public void FillRightData(int heroId)
            {
                // Each label is checked for null, so a missing widget is skipped instead of
                // stopping the fill.
                LJDtHeroTab tab = LJUIUtils.Instance.GetHeroTab(heroId);
                if (tab == null)
                {
                    return;
                }

                if (LabelHeroIntro != null)
                {
                    LabelHeroIntro.SetTextByKeyWord(tab.Desc);
                }

                if (LabelStrNum != null)
                {
                    LabelStrNum.SetText(tab.StrengthAdd.ToString(), 0);
                }

                if (LabelAgiNum != null)
                {
                    LabelAgiNum.SetText(tab.AgilityAdd.ToString(), 0);
                }

                if (LabelIntNum != null)
                {
                    LabelIntNum.SetText(tab.IntelligenceAdd.ToString(), 0);
                }
            }

            //清空
            public void Clear()
            {
                HeroId = -1;
                UIUtils.SetActive(Go, false);
            }

            //释放
            public void Release()
            {
                Panel = null;
                Go = null;
                LabelHeroName = null;
                LabelHeroIntro = null;
                LabelStrNum = null;
                LabelAgiNum = null;
                LabelIntNum = null;
                if (ImgHeroType1 != null)
                {
                    ImgHeroType1.Destroy();
                    ImgHeroType1 = null;
                }
                if (ImgHeroType2 != null)
                {
                    ImgHeroType2.Destroy();
                    ImgHeroType2 = null;
                }
                if (ImgHeroType3 != null)
                {
                    ImgHeroType3.Destroy();
                    ImgHeroType3 = null;
                }
            }
        }

        /// <summary>
        /// 英雄技能数据。
        /// </summary>
        private class HeroSkillWrapper
        {
            /** 当前英雄的ID **/
            public int HeroId = 0;

            /** 技能的ID **/
            public int Skill1 = 0;
            public int Skill2 = 0;
            public int Skill3 = 0;
            public int Skill4 = 0;

            /** 组件外围 **/
            public LJUIPanelBookHeroGroup Panel = null;
            public GameObject Go = null;
            public Transform TrsSkills = null;
            public Transform Trs1 = null;
            public Transform Trs2 = null;

            /** 组件内部 **/
            public LJUILabel LabelHeroName = null;
            public LJUILabel LabelSkill1 = null;
            public LJUILabel LabelSkill2 = null;
            public LJUILabel LabelSkill3 = null;
            public LJUILabel LabelSkill4 = null;
            public LJUIImage ImgSkill1 = null;
            public LJUIImage ImgSkill2 = null;
            public LJUIImage ImgSkill3 = null;
            public LJUIImage ImgSkill4 = null;
            public LJUIImage ImgHeroType1 = null;
            public LJUIImage ImgHeroType2 = null;
            public LJUIImage ImgHeroType3 = null;
            public LJUIImage ImgSkillPlay1 = null;
            public LJUIImage ImgSkillPlay2 = null;
            public LJUIImage ImgSkillPlay3 = null;
            public LJUIImage ImgSkillPlay4 = null;

            /// <summary>
            /// Shows the group, loads or shows the model, then fills the name, type and four skill
            /// slots.
            /// </summary>
            public void FillData(int heroId, LJDtSkillCfg skillCfg)
            {
                HeroId = heroId;

                UIUtils.SetActive(Go, true);
                FillLeftData(heroId, skillCfg);
                FillRightData(heroId, skillCfg);
            }

            public void FillLeftData(int heroId, LJDtSkillCfg skillCfg)
            {
                //加载人物模型
                Panel.FillHeroModel(LJUIDataBook.Instance.CurCheckHeroId);

                //读取表数据
                LJDtHeroTab tab = LJUIUtils.Instance.GetHeroTab(heroId);
                if (tab == null)
                {
                    return;
                }

                //英雄名字
                if (LabelHeroName != null)
                {
                    LabelHeroName.SetTextByKeyWord(tab.Name);
                }

                //英雄类型
                ImgHeroType1.Visible = false;
                ImgHeroType2.Visible = false;
                ImgHeroType3.Visible = false;
                int type = (int)tab.Profession;
                if (type == 1)
                {
                    ImgHeroType1.Visible = true;
                }
                if (type == 2)
                {
                    ImgHeroType2.Visible = true;
                }
                if (type == 3)
                {
                    ImgHeroType3.Visible = true;
                }
            }

            public void FillRightData(int heroId, LJDtSkillCfg skillCfg)
            {
                LJDtHeroTab heroTab = LJUIUtils.Instance.GetHeroTab(heroId);
                if (heroTab == null)
                {
                    return;
                }

                // Slots 1 to 4 take GetSkillByType with types 2 to 5, each with the same second
                // argument, 1.
                Skill1 = heroTab.GetSkillByType(2, (byte)1);
                Skill2 = heroTab.GetSkillByType(3, (byte)1);
                Skill3 = heroTab.GetSkillByType(4, (byte)1);
                Skill4 = heroTab.GetSkillByType(5, (byte)1);

                // A skill id with no entry leaves that slot's label, icon and play marker as the
                // previous hero left them.
                LJDtSkillTab skillTab1 = skillCfg.GetTab(Skill1) as LJDtSkillTab;
                if (skillTab1 != null)
                {
                    LabelSkill1.SetTextByKeyWord(skillTab1.Name);
                    ImgSkill1.SetIcon(skillTab1.IconResId);
                    // The play marker is visible only when the skill has a battle skill id, which
                    // PlaySkillAction needs to find an action.
                    if(skillTab1.BattleSkillId == 0)
                    {
                        ImgSkillPlay1.SetVisible(false);
                    }
                    else
                    {
                        ImgSkillPlay1.SetVisible(true);
                    }
                }

                LJDtSkillTab skillTab2 = skillCfg.GetTab(Skill2) as LJDtSkillTab;
                if (skillTab2 != null)
                {
                    LabelSkill2.SetTextByKeyWord(skillTab2.Name);
                    ImgSkill2.SetIcon(skillTab2.IconResId);
                    if (skillTab2.BattleSkillId == 0)
                    {
                        ImgSkillPlay2.SetVisible(false);
                    }
                    else
                    {
                        ImgSkillPlay2.SetVisible(true);
                    }
                }

                LJDtSkillTab skillTab3 = skillCfg.GetTab(Skill3) as LJDtSkillTab;
                if (skillTab3 != null)
                {
                    LabelSkill3.SetTextByKeyWord(skillTab3.Name);
                    ImgSkill3.SetIcon(skillTab3.IconResId);
                    if (skillTab3.BattleSkillId == 0)
                    {
                        ImgSkillPlay3.SetVisible(false);
                    }
                    else
                    {
                        ImgSkillPlay3.SetVisible(true);
                    }
                }

                LJDtSkillTab skillTab4 = skillCfg.GetTab(Skill4) as LJDtSkillTab;
                if (skillTab4 != null)
                {
                    LabelSkill4.SetTextByKeyWord(skillTab4.Name);
                    ImgSkill4.SetIcon(skillTab4.IconResId);
                    if (skillTab4.BattleSkillId == 0)
                    {
                        ImgSkillPlay4.SetVisible(false);
                    }
                    else
                    {
                        ImgSkillPlay4.SetVisible(true);
                    }
                }
            }

            //清空
            public void Clear()
            {
                HeroId = -1;
                UIUtils.SetActive(Go, false);
            }

            //释放
            public void Release()
            {
                Panel = null;
                Go = null;
                TrsSkills = null;
                Trs1 = null;
                Trs2 = null;
                LabelHeroName = null;
                LabelSkill1 = null;
                LabelSkill2 = null;
                LabelSkill3 = null;
                LabelSkill4 = null;
                if (ImgSkill1 != null)
                {
                    ImgSkill1.Destroy();
                    ImgSkill1 = null;
                }
                if (ImgSkill2 != null)
                {
                    ImgSkill2.Destroy();
                    ImgSkill2 = null;
                }
                if (ImgSkill3 != null)
                {
                    ImgSkill3.Destroy();
                    ImgSkill3 = null;
                }
                if (ImgSkill4 != null)
                {
                    ImgSkill4.Destroy();
                    ImgSkill4 = null;
                }
                if (ImgHeroType1 != null)
                {
                    ImgHeroType1.Destroy();
                    ImgHeroType1 = null;
                }
                if (ImgHeroType2 != null)
                {
                    ImgHeroType2.Destroy();
                    ImgHeroType2 = null;
                }
                if (ImgHeroType3 != null)
                {
                    ImgHeroType3.Destroy();
                    ImgHeroType3 = null;
                }
                if (ImgSkillPlay1 != null)
                {
                    ImgSkillPlay1.Destroy();
                    ImgSkillPlay1 = null;
                }
                if (ImgSkillPlay2 != null)
                {
                    ImgSkillPlay2.Destroy();
                    ImgSkillPlay2 = null;
                }
                if (ImgSkillPlay3 != null)
                {
                    ImgSkillPlay3.Destroy();
                    ImgSkillPlay3 = null;
                }
                if (ImgSkillPlay4 != null)
                {
                    ImgSkillPlay4.Destroy();
                    ImgSkillPlay4 = null;
                }
            }

            /// <summary>
            /// Maps slot 1 to 4 to the stored skill id; any other index gives 0.
            /// </summary>
            public int GetSkillId(int index)
            {
                if (index == 1)
                {
                    return Skill1;
                }
                if (index == 2)
                {
                    return Skill2;
                }
                if (index == 3)
                {
                    return Skill3;
                }
                if (index == 4)
                {
                    return Skill4;
                }
                return 0;
            }

            /// <summary>
            /// Slots 1 and 2 share Trs1 and slots 3 and 4 share Trs2; any other index falls back to
            /// Trs1.
            /// </summary>
            public Transform GetSkillTrs(int index)
            {
                if (index == 1)
                {
                    return Trs1;
                }
                if (index == 2)
                {
                    return Trs1;
                }
                if (index == 3)
                {
                    return Trs2;
                }
                if (index == 4)
                {
                    return Trs2;
                }
                return Trs1;
            }
        }

        /// <summary>
        /// 英雄装备数据。
        /// </summary>
        private class HeroEquipWrapper
        {
            /** 当前英雄的ID **/
            public int HeroId = 0;
            /// <summary>
            /// Selected quality; 0 after Clear, and 1 to 13 while filled.
            /// </summary>
            public int HeroQuality = 0;

            /** 组件外围 **/
            public LJUIPanelBookHeroGroup Panel = null;
            public GameObject Go = null;

            /** 组件内部 **/
            public LJUILabel LabelHeroName = null;
            public LJUIImage ImgHeroType1 = null;
            public LJUIImage ImgHeroType2 = null;
            public LJUIImage ImgHeroType3 = null;
            /// <summary>
            /// 13 hero icons and 13 arrows, one per quality; 6 equipment slots, one per
            /// EquipmentPos table.
            /// </summary>
            public LJUIImage[] ImgHeroIcons = new LJUIImage[13];
            public LJUIImage[] ImgHeroSelect = new LJUIImage[13];
            public EquipWrapper[] Equips = new EquipWrapper[6];

            /// <summary>
            /// Hides the model, then fills the name, type, icons and arrow on the left and the six
            /// equipment slots on the right.
            /// </summary>
            public void FillData(int heroId, int heroQuality)
            {
                HeroId = heroId;
                HeroQuality = heroQuality;

                UIUtils.SetActive(Go, true);
                FillLeftData(heroId, heroQuality);
                FillRightData(heroId, heroQuality);
            }

            public void FillLeftData(int heroId, int heroQuality)
            {
                //隐藏人物模型
                Panel.UnFillHeroModel();

                //读取表数据
                LJDtHeroTab tab = LJUIUtils.Instance.GetHeroTab(heroId);
                if (tab == null)
                {
                    return;
                }

                //英雄名字
                if (LabelHeroName != null)
                {
                    LabelHeroName.SetTextByKeyWord(tab.Name);
                }

                //英雄类型
                ImgHeroType1.Visible = false;
                ImgHeroType2.Visible = false;
                ImgHeroType3.Visible = false;
                int type = (int)tab.Profession;
                if (type == 1)
                {
                    ImgHeroType1.Visible = true;
                }
                if (type == 2)
                {
                    ImgHeroType2.Visible = true;
                }
                if (type == 3)
                {
                    ImgHeroType3.Visible = true;
                }

                //满血武将后面的图标
                for (int i = 0; i < ImgHeroIcons.Length; i++)
                {
                    // Every one of the 13 icons shows the same hero icon; only the arrow marks the
                    // chosen quality.
                    ImgHeroIcons[i].SetIcon(tab.IconResId);
                }

                for (int i = 0; i < ImgHeroIcons.Length; i++)
                {
                    ImgHeroSelect[i].Visible = false;
                }
                // heroQuality must be 1 to 13 here; for example quality 4 shows arrow 3, and 0 or
                // more than 13 would be out of the array's range.
                ImgHeroSelect[heroQuality - 1].Visible = true;
            }

            public void FillRightData(int heroId, int heroQuality)
            {
                LJDtHeroTab tab = LJUIUtils.Instance.GetHeroTab(heroId);
                if(tab == null)
                {
                    return;
                }

                //装备
                for (int i = 0; i < Equips.Length; i++)
                {
                    int index = i + 1;
                    ushort equipId = 0;

                    if (index == 1)
                    {
                        tab.EquipmentPos1.TryGetValue((byte)heroQuality, out equipId);
                    }
                    if (index == 2)
                    {
                        tab.EquipmentPos2.TryGetValue((byte)heroQuality, out equipId);
                    }
                    if (index == 3)
                    {
                        tab.EquipmentPos3.TryGetValue((byte)heroQuality, out equipId);
                    }
                    if (index == 4)
                    {
                        tab.EquipmentPos4.TryGetValue((byte)heroQuality, out equipId);
                    }
                    if (index == 5)
                    {
                        tab.EquipmentPos5.TryGetValue((byte)heroQuality, out equipId);
                    }
                    if (index == 6)
                    {
                        tab.EquipmentPos6.TryGetValue((byte)heroQuality, out equipId);
                    }

                    Equips[i].FillData(equipId);
                }
            }

            //清空
            public void Clear()
            {
                // HeroId goes to -1 as in the other wrappers, and HeroQuality goes back to 0.
                HeroId = -1;
                HeroQuality = 0;
                UIUtils.SetActive(Go, false);
            }

            //释放
            public void Release()
            {
                Panel = null;
                Go = null;
                LabelHeroName = null;
                if (ImgHeroType1 != null)
                {
                    ImgHeroType1.Destroy();
                    ImgHeroType1 = null;
                }
                if (ImgHeroType2 != null)
                {
                    ImgHeroType2.Destroy();
                    ImgHeroType2 = null;
                }
                if (ImgHeroType3 != null)
                {
                    ImgHeroType3.Destroy();
                    ImgHeroType3 = null;
                }
                // The arrays are dropped after their elements are destroyed, so this wrapper
                // cannot be filled again after Release.
                if (ImgHeroIcons != null)
                {
                    for (int i = 0;i < ImgHeroIcons.Length;i++ )
                    {
                        ImgHeroIcons[i].Destroy();
                        ImgHeroIcons[i] = null;
                    }
                    ImgHeroIcons = null;
                }
                if (ImgHeroSelect != null)
                {
                    for (int i = 0; i < ImgHeroSelect.Length; i++)
                    {
                        ImgHeroSelect[i].Destroy();
                        ImgHeroSelect[i] = null;
                    }
                    ImgHeroSelect = null;
                }
                if (Equips != null)
                {
                    for (int i = 0;i < Equips.Length;i++)
                    {
                        Equips[i].Release();
                        Equips[i] = null;
                    }
                    Equips = null;
                }
            }
        }

        /// <summary>
        /// 装备对象
        /// </summary>
        private class EquipWrapper
        {
            /// <summary>
            /// Kept even when no equipment entry is found, so OnClickEquipBtn always reads the last
            /// id given.
            /// </summary>
            public int EquipId = 0;
            public LJUIImage ImgPhoto = null;
            public LJUIImage ImgQuality = null;

            /// <summary>
            /// Looks up the equipment entry; without one the images keep what they showed before.
            /// </summary>
            public void FillData(int equipId)
            {
                EquipId = equipId;
                LJDtEquipTab tabEquip = LJUIUtils.Instance.GetEquipTab(equipId);
                if (tabEquip == null)
                {
                    return;
                }

                if (ImgPhoto != null)
                {
                    ImgPhoto.SetIcon(tabEquip.IconResId);
                }

                if (ImgQuality != null)
                {
                    // The frame sprite is chosen by item type and the equipment's quality.
                    string icon = LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.Equip, tabEquip.Quality);
                    ImgQuality.SetSpriteByName(icon);
                }
            }

            /// <summary>
            /// Destroys both images; EquipId is kept.
            /// </summary>
            public void Release()
            {
                if (ImgPhoto != null)
                {
                    ImgPhoto.Destroy();
                    ImgPhoto = null;
                }
                if (ImgQuality != null)
                {
                    ImgQuality.Destroy();
                    ImgQuality = null;
                }
            }
        }

        #endregion
    }
}
