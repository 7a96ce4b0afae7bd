/*
 * Shows the details of one boss in the selected maze: its name, icon, 3D model, strategy text, up
 * to three skills and up to five recommended heroes. IntialValues binds the widgets and sends five
 * config-table queries. Each reply goes to OnDataQuery, which stores the table and calls FillData
 * once all five are held. FillData finds which boss slot of the selected castle entry matches the
 * current boss id, fills the labels and icons, and loads the model. OnModelOk then places the
 * model using the slot's transform strings. The Next button opens the prepare panel, and both
 * buttons hide this panel.
 */
#region

using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Character.UI;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using UnityEngine;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Main.Manager;
using Cymevel.Mercenary2.Main.Internal;

#endregion

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelMazeInfo : LJUIPanel
    {
        private LJUIButton _btnNext;
        private LJUIButton _btnBack;
        private LJUILabel _labelBossName;
        private LJUILabel _labelMazeStrategy;
        private LJUILabel _labelBossSkill1Name;
        private LJUILabel _labelBossSkill1Desc;
        private LJUILabel _labelBossSkill2Name;
        private LJUILabel _labelBossSkill2Desc;
        private LJUILabel _labelBossSkill3Name;
        private LJUILabel _labelBossSkill3Desc;
        private LJUIImage _iconBoss;
        private LJUIImage _iconHero1;
        private LJUIImage _iconHero2;
        private LJUIImage _iconHero3;
        private LJUIImage _iconHero4;
        private LJUIImage _iconHero5;
        private LJUIImage imageTx3d;

        /// <summary>
        /// Found by scene-wide name lookup, not under this panel. The numbering is reversed:
        /// _HeroObj1 is "LJUIHero5".
        /// </summary>
        private GameObject _HeroObj1;
        private GameObject _HeroObj2;
        private GameObject _HeroObj3;
        private GameObject _HeroObj4;
        private GameObject _HeroObj5;
        
        /// <summary>
        /// Each table stays null until its query reply arrives in OnDataQuery. FillData
        /// dereferences all of them, so it must not run before all five are set.
        /// </summary>
        private LJDtHeroCfg _heroCfg = null;
        private LJDtSkillCfg _skillCfg = null;
        private LJDtMonsterCfg _monsterCfg = null;
        private LJDtMonsterTeamCfg _monsterTeamCfg = null;
        private LJDtModelCfg _modelCfg = null;

        /// <summary>
        /// Holds the one loaded boss model. SetHeroModel unloads it before creating the next one.
        /// </summary>
        private LJUICharacter currentModelEntity;
        private LJBhvModelController modelController;
        private Transform modelCamera;

        /// <summary>
        /// Transform strings in "x|y|z" form, parsed by GetModelTransform. FillData overwrites them
        /// only when a boss slot matches. Otherwise they keep their values from an earlier FillData
        /// or these defaults. Empty position and rotation parse to the zero vector.
        /// </summary>
        private String BossModelPosition = String.Empty;
        private String BossModelScale = "1|1|1";
        private String BossModelRotation = String.Empty;

        public LJUIPanelMazeInfo(int id) : base(id)
        {
        }

        /// <summary>
        /// Runs the panel setup. It binds widgets, hooks the buttons, requests the config tables,
        /// and chooses which button is shown for the current game state.
        /// </summary>
        public override void IntialValues()
        {
            _btnNext = FindWidget<LJUIButton>("LJUIButtonStart");
            _btnBack = FindWidget<LJUIButton>("LJUIButtonClose");
            _labelBossName = FindWidget<LJUILabel>("LJUILabelFightTitle");
            _labelMazeStrategy = FindWidget<LJUILabel>("LJUILabelResource");
            _labelBossSkill1Name = FindWidget<LJUILabel>("LJUILabelSkillExplain1");
            _labelBossSkill1Desc = FindWidget<LJUILabel>("LJUILabelSkillExplain2");
            _labelBossSkill2Name = FindWidget<LJUILabel>("LJUILabelSkillExplain3");
            _labelBossSkill2Desc = FindWidget<LJUILabel>("LJUILabelSkillExplain4");
            _labelBossSkill3Name = FindWidget<LJUILabel>("LJUILabelSkillExplain5");
            _labelBossSkill3Desc = FindWidget<LJUILabel>("LJUILabelSkillExplain6");
            _iconBoss = FindWidget<LJUIImage>("LJUIImageBossIcon");
            // Icon numbering is also reversed, so _iconHero1 pairs with "LJUIImageIcon5", matching
            // _HeroObj1 below.
            _iconHero1 = FindWidget<LJUIImage>("LJUIImageIcon5");
            _iconHero2 = FindWidget<LJUIImage>("LJUIImageIcon4");
            _iconHero3 = FindWidget<LJUIImage>("LJUIImageIcon3");
            _iconHero4 = FindWidget<LJUIImage>("LJUIImageIcon2");
            _iconHero5 = FindWidget<LJUIImage>("LJUIImageIcon1");
            
            // GameObject.Find only returns active objects, so these must be active in the scene
            // when this runs, or the field is null and FillData's SetActive calls fail.
            _HeroObj1 = GameObject.Find("LJUIHero5");
            _HeroObj2 = GameObject.Find("LJUIHero4");
            _HeroObj3 = GameObject.Find("LJUIHero3");
            _HeroObj4 = GameObject.Find("LJUIHero2");
            _HeroObj5 = GameObject.Find("LJUIHero1");

            // The controller on "ModelScene" is later handed the boss model's transform in
            // OnModelOk.
            modelController = FindChild("ModelScene", cachedTransform).GetComponent<LJBhvModelController>();

            _btnNext.AddMsgHandler(OnNextBtnClick);
            _btnBack.AddMsgHandler(OnBackBtnClick);

            // The five replies can arrive in any order. OnDataQuery waits for all of them before
            // filling the panel.
            LJGame.Instance.SendMessage(this,
                MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtCfgMonster, OnDataQuery, new LJData.QPAll()));

            LJGame.Instance.SendMessage(this,
                MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtCfgSkill, OnDataQuery, new LJData.QPAll()));

            LJGame.Instance.SendMessage(this,
                MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtCfgHero, OnDataQuery, new LJData.QPAll()));

            LJGame.Instance.SendMessage(this,
                MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtCfgMonsterTeam, OnDataQuery, new LJData.QPAll()));

            LJGame.Instance.SendMessage(this,
                MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtCfgModel, OnDataQuery, new LJData.QPAll()));

            // In the dungeon battle run state only Next is shown, which leads on to the prepare
            // panel. In any other state, or when there is no main object, only Back is shown.
            LJMain main = LJGame.Instance.GetMain();
            if (main != null && main.GetRunState().GetType() == typeof(LJMSDungeonsBattle))
            {
                _btnNext.Visible = true;
                _btnBack.Visible = false;
            }
            else
            {
                _btnNext.Visible = false;
                _btnBack.Visible = true;
            }

        }

        /// <summary>
        /// Replaces any previous boss model with a new character for modelId. The transform is
        /// applied only when the load reports back through OnModelOk.
        /// </summary>
        private void SetHeroModel(int modelId)
        {
            if (currentModelEntity != null)
            {
                currentModelEntity.Unload();
                currentModelEntity = null;
            }

            currentModelEntity = new LJUICharacter();
            currentModelEntity.Load(modelId, OnModelOk);
        }

        /// <summary>
        /// Parents the model under "BindPoint" first, so the local rotation, position and scale set
        /// next are relative to that bind point.
        /// </summary>
        private void OnModelOk()
        {
            AddChild("BindPoint", currentModelEntity.GameObj.transform);
            // For example, a rotation string "0|180|0" gives localEulerAngles (0, 180, 0). An
            // empty position string gives the bind point's origin.
            Vector3 modelRotation = GetModelTransform(BossModelRotation);
            Vector3 modelScale = GetModelTransform(BossModelScale);
            Vector3 modelPosition = GetModelTransform(BossModelPosition);
            currentModelEntity.GameObj.transform.localEulerAngles = modelRotation;
            currentModelEntity.GameObj.transform.localPosition = modelPosition;
            currentModelEntity.GameObj.transform.localScale = modelScale;
            
            UIUtils.ClearTranformCollider(currentModelEntity.GameObj.transform, false);
            NGUITools.SetActive(currentModelEntity.GameObj, true);
            // Hands the loaded model to the scene's model controller.
            modelController.SetControlObject(currentModelEntity.GameObj.transform);
        }

        /// <summary>
        /// Parses an "x|y|z" string into a Vector3. A null or empty string, or one that does not
        /// split into exactly three floats, gives Vector3.zero. For example, "1|2" gives zero and
        /// "1|1|1" gives one. An empty scale string therefore gives a zero scale.
        /// </summary>
        private Vector3 GetModelTransform(String str)
        {
            Vector3 result = Vector3.zero;
            if (!String.IsNullOrEmpty(str))
            {
                List<float> list = LJStringConverter.StringToList<float>(str, '|');
                if (list.Count == 3)
                {
                    result = new Vector3(list[0], list[1], list[2]);
                    return result;
                }
            }
            return result;
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            // If the base panel refuses to show, this returns false without touching the camera.
            if (!base.Show(arg)) return false;
            resetCameraPosition();
            return true;
        }

        /// <summary>
        /// Sets the model camera's scale to the inverse of the UIRoot scale, so the camera's world
        /// scale works out to one. For example, a root scale of 0.0025 on every axis gives a camera
        /// scale of 400.
        /// </summary>
        private void resetCameraPosition()
        {
            modelCamera = FindChild("Camera", cachedTransform);
            UIRoot root = NGUITools.FindInParents<UIRoot>(cachedTransform.gameObject);
            Transform currentTransform = root.transform;
            modelCamera.localScale = new Vector3(1/currentTransform.localScale.x, 1/currentTransform.localScale.y, 1/currentTransform.localScale.z);
        }

        public override void Destroy()
        {
            // If the scale step has not finished, this only marks delayDestroy and returns, so
            // nothing below is released on that call.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            // Removes the player-data change handler that routes to OnDataChange.
            LJGame.Instance.SendMessage(this,
                MsgTarget.Data,
                new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));

            _btnNext = null;
            _btnBack = null;

            _labelBossName = null;
            _labelMazeStrategy = null;
            _labelBossSkill1Name = null;
            _labelBossSkill1Desc = null;
            _labelBossSkill2Name = null;
            _labelBossSkill2Desc = null;
            _labelBossSkill3Name = null;
            _labelBossSkill3Desc = null;
            _iconBoss = null;

            _heroCfg = null;
            _skillCfg = null;
            _monsterCfg = null;
            _monsterTeamCfg = null;
            _modelCfg = null;

            _iconHero1 = null;
            _iconHero2 = null;
            _iconHero3 = null;
            _iconHero4 = null;
            _iconHero5 = null;

            _HeroObj1 = null;
            _HeroObj2 = null;
            _HeroObj3 = null;
            _HeroObj4 = null;
            _HeroObj5 = null;

            // Every widget and table reference is cleared before the base panel tears itself down.
            base.Destroy();
        }

        /// <summary>
        /// Fills the panel for the boss whose id is LJUIDataMazePrepare.Instance.CurBossId, using
        /// the castle entry at selectMazeIndex. An index of 0 means nothing is selected, and the
        /// method returns. The five boss slots are checked in order, and a later match overrides an
        /// earlier one.
        /// </summary>
        private void FillData()
        {
            if (LJUIDataMaze.Instance.selectMazeIndex == 0)
                return;

            LJDtMysticCastleCfg mysticCastleCfg = LJUIUtils.Instance.GetMysticCastleCfg();
            LJDtMysticCastleTab mysticCastle = mysticCastleCfg.GetTab(LJUIDataMaze.Instance.selectMazeIndex) as LJDtMysticCastleTab;

            List<int> selectSkillsIDs = null;
            List<int> selectRecommendHeroIDs = null;
            
            // For each slot, the slot's team is looked up and its Monster1 is taken as that slot's
            // boss. monsterId is reset to 0 before each slot so a missing team tab does not reuse
            // the previous slot's id. A boss id of 0 would still match such a slot.
            int monsterId = 0;
            String labelBossStrategy = String.Empty;
            int bossId = LJUIDataMazePrepare.Instance.CurBossId;

            LJDtMonsterTeamTab monsterTeamTab = _monsterTeamCfg.GetTab(mysticCastle.Boss1TeamID) as LJDtMonsterTeamTab;
            if (monsterTeamTab != null)
            {
                monsterId = monsterTeamTab.Monster1;
            }
            if( bossId == monsterId)
            {
                selectSkillsIDs = mysticCastle.Boss1SkillIDs;
                selectRecommendHeroIDs = mysticCastle.Boss1RecommendHeroIDs;
                labelBossStrategy = mysticCastle.Boss1RecommendText;

                BossModelPosition = mysticCastle.Boss1ModelPosition;
                BossModelScale = mysticCastle.Boss1ModelScale;
                BossModelRotation = mysticCastle.Boss1ModelRotation;
            }

            // Slot 2 follows the same pattern as slot 1, with its own team, skills, heroes, text
            // and transform.
            monsterId = 0;
            monsterTeamTab = _monsterTeamCfg.GetTab(mysticCastle.Boss2TeamID) as LJDtMonsterTeamTab;
            if (monsterTeamTab != null)
            {
                monsterId = monsterTeamTab.Monster1;
            }
            if (bossId == monsterId)
            {
                selectSkillsIDs = mysticCastle.Boss2SkillIDs;
                selectRecommendHeroIDs = mysticCastle.Boss2RecommendHeroIDs;
                labelBossStrategy = mysticCastle.Boss2RecommendText;

                BossModelPosition = mysticCastle.Boss2ModelPosition;
                BossModelScale = mysticCastle.Boss2ModelScale;
                BossModelRotation = mysticCastle.Boss2ModelRotation;
            }

            monsterId = 0;
            monsterTeamTab = _monsterTeamCfg.GetTab(mysticCastle.Boss3TeamID) as LJDtMonsterTeamTab;
            if (monsterTeamTab != null)
            {
                monsterId = monsterTeamTab.Monster1;
            }
            if (bossId == monsterId)
            {
                selectSkillsIDs = mysticCastle.Boss3SkillIDs;
                selectRecommendHeroIDs = mysticCastle.Boss3RecommendHeroIDs;
                labelBossStrategy = mysticCastle.Boss3RecommendText;

                BossModelPosition = mysticCastle.Boss3ModelPosition;
                BossModelScale = mysticCastle.Boss3ModelScale;
                BossModelRotation = mysticCastle.Boss3ModelRotation;
            }

            monsterId = 0;
            monsterTeamTab = _monsterTeamCfg.GetTab(mysticCastle.Boss4TeamID) as LJDtMonsterTeamTab;
            if (monsterTeamTab != null)
            {
                monsterId = monsterTeamTab.Monster1;
            }
            if (bossId == monsterId)
            {
                selectSkillsIDs = mysticCastle.Boss4SkillIDs;
                selectRecommendHeroIDs = mysticCastle.Boss4RecommendHeroIDs;
                labelBossStrategy = mysticCastle.Boss4RecommendText;

                BossModelPosition = mysticCastle.Boss4ModelPosition;
                BossModelScale = mysticCastle.Boss4ModelScale;
                BossModelRotation = mysticCastle.Boss4ModelRotation;
            }

            monsterId = 0;
            monsterTeamTab = _monsterTeamCfg.GetTab(mysticCastle.Boss5TeamID) as LJDtMonsterTeamTab;
            if (monsterTeamTab != null)
            {
                monsterId = monsterTeamTab.Monster1;
            }
            if (bossId == monsterId)
            {
                selectSkillsIDs = mysticCastle.Boss5SkillIDs;
                selectRecommendHeroIDs = mysticCastle.Boss5RecommendHeroIDs;
                labelBossStrategy = mysticCastle.Boss5RecommendText;

                BossModelPosition = mysticCastle.Boss5ModelPosition;
                BossModelScale = mysticCastle.Boss5ModelScale;
                BossModelRotation = mysticCastle.Boss5ModelRotation;
            }

            // If no slot matched, the strategy text is empty here, and the skill and hero lists
            // below stay null.
            _labelMazeStrategy.SetTextByKeyWord(labelBossStrategy, string.Empty, String.Empty);

            // Only list positions 0 to 2 fill a skill label pair; any further ids are looked up
            // but not shown. An id with no skill tab leaves that pair's earlier text unchanged,
            // because labels are never cleared.
            if (selectSkillsIDs != null)
            {
                for (int i = 0; i < selectSkillsIDs.Count; i++)
                {
                    int id = selectSkillsIDs[i];
                    LJDtSkillTab tab = _skillCfg.GetTab(id) as LJDtSkillTab;
                    if (tab != null)
                    {
                        if (i == 0)
                        {
                            _labelBossSkill1Name.SetTextByKeyWord(tab.Name, string.Empty, String.Empty);
                            _labelBossSkill1Desc.SetTextByKeyWord(tab.Desc, string.Empty, String.Empty);
                        }
                        if(i == 1)
                        {
                            _labelBossSkill2Name.SetTextByKeyWord(tab.Name, string.Empty, String.Empty);
                            _labelBossSkill2Desc.SetTextByKeyWord(tab.Desc, string.Empty, String.Empty);
                        }
                        if (i == 2)
                        {
                            _labelBossSkill3Name.SetTextByKeyWord(tab.Name, string.Empty, String.Empty);
                            _labelBossSkill3Desc.SetTextByKeyWord(tab.Desc, string.Empty, String.Empty);
                        }
                    }
                }
            }

            // All five hero slots are hidden first, and then only the slots with a recommended
            // hero are shown again. The position in the list fixes the slot, so an id with no hero
            // tab leaves a hidden gap. Entries past index 4 are ignored.
            _HeroObj1.SetActive(false);
            _HeroObj2.SetActive(false);
            _HeroObj3.SetActive(false);
            _HeroObj4.SetActive(false);
            _HeroObj5.SetActive(false);
            if (selectRecommendHeroIDs != null)
            {
                for (int i = 0; i < selectRecommendHeroIDs.Count; i++)
                {
                    int id = selectRecommendHeroIDs[i];
                    LJDtHeroTab tab = _heroCfg.GetTab(id) as LJDtHeroTab;
                    if (tab != null)
                    {
                        if(i == 0)
                        {
                            _HeroObj1.SetActive(true);
                            _iconHero1.SetIcon(tab.IconResId);
                        }
                        if(i == 1)
                        {
                            _HeroObj2.SetActive(true);
                            _iconHero2.SetIcon(tab.IconResId);
                        }
                        if(i == 2)
                        {
                            _HeroObj3.SetActive(true);
                            _iconHero3.SetIcon(tab.IconResId);
                        }
                        if (i == 3)
                        {
                            _HeroObj4.SetActive(true);
                            _iconHero4.SetIcon(tab.IconResId);
                        }
                        if (i == 4)
                        {
                            _HeroObj5.SetActive(true);
                            _iconHero5.SetIcon(tab.IconResId);
                        }
                    }
                }
            }

            // Only a positive boss id loads the name, icon and model. Each such fill also starts a
            // fresh FightInfo for the prepare step.
            if (LJUIDataMazePrepare.Instance.CurBossId > 0)
            {
                LJUIDataMazePrepare.Instance.FightInfo = new MazePrepareFightInfo();

                LJDtMonsterTab monsterTab = _monsterCfg.GetTab(LJUIDataMazePrepare.Instance.CurBossId) as LJDtMonsterTab;
                if (monsterTab != null)
                {
                    // The boss name shown is the model table's name for the monster's ModelResId.
                    // The same id is passed to SetHeroModel.
                    LJDtModelTab modelTab = _modelCfg.GetTab(monsterTab.ModelResId) as LJDtModelTab;
                    if (modelTab != null)
                    {
                        _labelBossName.SetTextByKeyWord(modelTab.Name, string.Empty, String.Empty);
                    }
                    _iconBoss.SetIcon(monsterTab.IconResId);
                    SetHeroModel(monsterTab.ModelResId);
                }
            }
        }

        /// <summary>
        /// Opens the maze prepare panel with IsModel and IsCloseAuto both false. It points the
        /// minimap at the team's move center, then hides this panel.
        /// </summary>
        private void OnNextBtnClick(object obj)
        {
            LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
            arg.IsModel = false;
            arg.IsCloseAuto = false;
            LJGame.Instance.SendMessage(this,
                MsgTarget.UI,
                new LJMsgUIShow((byte)LJUIDefine.PanelId.MazePrepare, arg));

            LJBhvMiniMapTexture.Instance.SetLookTarget(LJUIDataMaze.Instance.teamMoveCenter);
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.MazeInfo);
        }

        private void OnBackBtnClick(object obj)
        {
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.MazeInfo);
        }

        /// <summary>
        /// Handles changes to the local player's data. A money change re-queries the player's base
        /// data. A wipe-out result hides this panel and records a wipe for the current map and
        /// mission. The wipe count is the number of sweep results. It then re-queries the player's
        /// map data. The map id, mission id and count are cast to UInt16, so values above 65535
        /// wrap.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            LJDtPlayerMe dtPlayerMe = data as LJDtPlayerMe;
            if (dtPlayerMe != null)
            {
                foreach (LJDtOperationParam operationParam in changeParams)
                {
                    if (operationParam is LJDtPlayer.OpMoney)
                    {
                        LJGame.Instance.SendMessage(this,
                            MsgTarget.Data,
                            new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe,
                                OnDataQuery, new LJDtPlayer.QPBase()));
                    }

                    if(operationParam is LJDtPlayerMe.OPWipeOutRes)
                    {
                        LJUIUtils.Instance.HidePanel( (byte)LJUIDefine.PanelId.MazeInfo);

                        UInt16 mapId = (UInt16)LJMapManager.Instance.GetCurMapId();
                        UInt16 missionId = (UInt16)LJMapManager.Instance.GetCurMissionId();

                        LJDtPlayerMe.OPWipeOutRes op = operationParam as LJDtPlayerMe.OPWipeOutRes;
                        UInt16 count = (UInt16)op.Res.SweepResults.Count;

                        dtPlayerMe.OnMissionWipe(mapId, missionId, count);

                        LJGame.Instance.SendMessage(this,
                            MsgTarget.Data,
                            new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe,
                                OnDataQuery, new LJDtPlayerMe.QPPVEMap()));
                    }
                }
            }
        }

        /// <summary>
        /// Receives every query reply sent with this callback, including the player-data queries
        /// from OnDataChange, which match none of the table types below. Once all five tables are
        /// held, every later reply calls FillData again and redraws the panel.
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

            if (data is LJDtSkillCfg)
            {
                _skillCfg = data as LJDtSkillCfg;
            }

            if (data is LJDtHeroCfg)
            {
                _heroCfg = data as LJDtHeroCfg;
            }

            if (data is LJDtModelCfg)
            {
                _modelCfg = data as LJDtModelCfg;
            }

            if (_monsterCfg != null &&
               _monsterTeamCfg != null &&
               _skillCfg != null &&
               _heroCfg != null &&
               _modelCfg != null)
            {
                FillData();
            }
        }
    }
}
