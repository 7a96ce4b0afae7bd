/*
 * Drives the in-battle HUD: up to five hero portraits with HP and MP bars, two item slots, up to
 * four floating buff icons, a boss health bar and the countdown label. OnPanelShow subscribes to
 * LJUIDataFight events. A virtual fight is filled at once from the running battle; PVE and
 * alliance fights first send data queries, and OnDataQuery fills the panel once every needed reply
 * has arrived. The event handlers only set targets or toggle effects, and OnUpdate animates toward
 * those targets each frame while counting down buff lifetimes. Using an item creates a
 * BuffController that moves a cloned icon from the item slot to a free seat. FillData also writes
 * hero and boss snapshots into LJUIDataFight for the post-fight report.
 */
using System;
using UnityEngine;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Show;
using System.Collections.Generic;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Logic.Guide;
using Cymevel.Mercenary2.Logic.Battle;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// Hero slot i in _fightHeroWrapperList always answers to index i in the LJUIDataFight hero,
    /// skill and death events and in RaiseSkillButtonClick, so slot order and event indices must
    /// stay aligned.
    /// </summary>
    public class LJUIPanelVirtualFight : LJUIPanel
    {
        #region Properties

        /// <summary>
        /// Buff容器（4个位置）
        /// </summary>
        private const int BuffMaxCout = 4;

        /// <summary>
        /// Buff对象基
        /// </summary>
        public GameObject _copyObject = null;

        /// <summary>
        /// Buff Elements的背景图片
        /// </summary>
        private GameObject _goBuff = null;

        /// <summary>
        /// 道具条目
        /// </summary>
        private GameObject _goProps = null;

        /// <summary>
        /// 暂停按钮
        /// </summary>
        private GameObject _goPause = null;

        /// <summary>
        /// Boss显示
        /// </summary>
        private GameObject _goBoss = null;

        /// <summary>
        /// 剩余时间
        /// </summary>
        private LJUILabel _labelTime = null;

        /// <summary>
        /// 暂停按钮
        /// </summary>
        private LJUIButton _btnPause = null;

        /// <summary>
        /// 能量满的音效
        /// </summary>
        private LJUISound _powerFullSound = null;

        /// <summary>
        /// 英雄显示面板的一部分，更新英雄头像，血条，魔法条
        /// </summary>
        private List<FightHeroWrapper> _fightHeroWrapperList = new List<FightHeroWrapper>();

        /// <summary>
        /// 道具显示面板的一部分，更新道具Icon状态，资源，显隐
        /// </summary>
        private PropsWrapper _props1 = new PropsWrapper();

        /// <summary>
        /// 道具显示面板的一部分，更新道具Icon状态，资源，显隐
        /// </summary>
        private PropsWrapper _props2 = new PropsWrapper();

        /// <summary>
        /// 无效Id
        /// </summary>
        private int InvalidButtonId;

        /// <summary>
        /// Boss显示面板的一部分，更新显隐，进度条，名字（虚拟战斗）
        /// </summary>
        private BossWrapper _boss = new BossWrapper();

        /// <summary>
        /// 活跃Buffer状态列表
        /// </summary>
        private List<BuffController> _buffControllers = new List<BuffController>();

        /// <summary>
        /// Buff位置列表
        /// </summary>
        private List<Transform> _seatPosition = new List<Transform>();

        /// <summary>
        /// 副本数据
        /// </summary>
        private LJDtPVEFight _pveFight;

        /// <summary>
        /// 玩家数据
        /// </summary>
        private LJDtPlayerMe _playerMe;

        /// <summary>
        /// 战斗技能配置表
        /// </summary>
        private LJDtBattleSkillCfg _battleSkillCfg;

        /// <summary>
        /// 怪物配置表
        /// </summary>
        private LJDtMonsterCfg _monsterCfg;

        /// <summary>
        /// 武将模型配置表
        /// </summary>
        private LJDtModelCfg _modelCfg;

        /// <summary>
        /// 联盟副本数据
        /// </summary>
        private LJDtAllianceTuitu _allianceTuitu;

        /// <summary>
        /// Set by OnFightStart and cleared by OnFightEnd; it is read only by the item-button
        /// handlers, to pick which error message to show.
        /// </summary>
        private bool _isFighting = false;

        #endregion

        #region Init Values

        public LJUIPanelVirtualFight(int id) : base(id)
        {

        }

        /// <summary>
        /// Each widget is found by its name in the panel prefab, so renaming a child there requires
        /// the same change here. Every event handler dereferences fields filled by this method.
        /// </summary>
        public override void IntialValues()
        {
            _copyObject = FindChild("LJUIButtonBuff1", cachedTransform, false).gameObject;
            _goBuff = FindChild("LJUIBuff", cachedTransform, false).gameObject;
            _goProps = FindChild("LJUIButtonProp", cachedTransform, false).gameObject;
            _goPause = FindChild("LJUIButtonFightStop", cachedTransform, false).gameObject;
            _goBoss = FindChild("LJUIImageTopBoss", cachedTransform, false).gameObject;
            _labelTime = FindWidget<LJUILabel>("LJUILabelFightStop", (UnityEngine.Transform)null);
            _btnPause = FindWidget<LJUIButton>("LJUIButtonFightStop", (UnityEngine.Transform)null);
            _powerFullSound = FindWidget<LJUISound>("LJUIPowerFull", (UnityEngine.Transform)null);

            // The pause handler only opens the pause panel; the fight types decide separately
            // whether the button is visible.
            _btnPause.AddMsgHandler(OnClickBtnPause);

            // FindPropsWidget also hides the four buff seat objects, so the HUD starts with no
            // buff icons showing.
            FindFightHeroWidget();
            FindPropsWidget();
            FindBossWidget();
        }

        /// <summary>
        /// 寻找左下角英雄图标控件
        /// </summary>
        private void FindFightHeroWidget()
        {
            // Exactly five slots are built, and the names are 1-based while list indices are
            // 0-based: "LJUIButtonSelectHero1" becomes index 0.
            for (int i = 1; (i <= 5); i++)
            {
                var wrapper = new FightHeroWrapper();
                wrapper.Go = FindChild("LJUIButtonSelectHero" + i, cachedTransform, false).gameObject;
                wrapper.GoPowerFullFrame = FindChild("TX_NuqiLow" + i, cachedTransform, false).gameObject;
                wrapper.GoSecondPowerFullFrame = FindChild("TX_NuqiHigh" + i, cachedTransform, false).gameObject;
                wrapper.GoPowerFullItem = FindChild("TX_Power" + i, cachedTransform, false).gameObject;
                wrapper.GoClickPowerFrame = FindChild("TX_NuqiE" + i, cachedTransform, false).gameObject;
                wrapper.GoBloodWorryFrame = FindChild("TX_hongse" + i, cachedTransform, false).gameObject;
                wrapper.GoBloodWorryItem = FindChild("TX_hongsexuelianghigh" + i, cachedTransform, false).gameObject;
                wrapper.IconPhoto = FindWidget<LJUIImage>("LJUIImageHeroIcon" + i, (UnityEngine.Transform)null);
                wrapper.IconQuality = FindWidget<LJUIImage>("LJUIImageSide" + i, (UnityEngine.Transform)null);
                wrapper.IconMpBg = FindWidget<LJUIImage>("LJUIImageForeMpBg" + i, (UnityEngine.Transform)null);
                wrapper.BarHp = FindWidget<LJUIProgressBar>("LJUIProgressHeroHp" + i, (UnityEngine.Transform)null);
                wrapper.BarMp = FindWidget<LJUIProgressBar>("LJUIProgressHeroMp" + i, (UnityEngine.Transform)null);

                for (int j = 1; (j <= 5); j++)
                {
                    // The star number comes before the base name, so star 3 of slot 2 is looked up
                    // as "3LJUIImageStar2".
                    var imageName = (j + "LJUIImageStar" + i);
                    wrapper.IconStar[j - 1] = FindWidget<LJUIImage>(imageName, (UnityEngine.Transform)null);
                }

                // FillData passes this name to ResetNGUITable after changing star visibility, so
                // the star table is reset for the new star count.
                wrapper.TableName = "LJUIStar" + i;
                _fightHeroWrapperList.Add(wrapper);
            }

            // These buttons share their names with the wrappers' Go objects; each handler passes a
            // fixed zero-based index (hero button 1 raises index 0).
            var btnHero1 = FindWidget<LJUIButton>("LJUIButtonSelectHero1", (UnityEngine.Transform)null);
            var btnHero2 = FindWidget<LJUIButton>("LJUIButtonSelectHero2", (UnityEngine.Transform)null);
            var btnHero3 = FindWidget<LJUIButton>("LJUIButtonSelectHero3", (UnityEngine.Transform)null);
            var btnHero4 = FindWidget<LJUIButton>("LJUIButtonSelectHero4", (UnityEngine.Transform)null);
            var btnHero5 = FindWidget<LJUIButton>("LJUIButtonSelectHero5", (UnityEngine.Transform)null);

            btnHero1.AddMsgHandler(OnClickBtnHero1);
            btnHero2.AddMsgHandler(OnClickBtnHero2);
            btnHero3.AddMsgHandler(OnClickBtnHero3);
            btnHero4.AddMsgHandler(OnClickBtnHero4);
            btnHero5.AddMsgHandler(OnClickBtnHero5);
        }

        /// <summary>
        /// 寻找左上角道具状态控件
        /// </summary>
        private void FindPropsWidget()
        {
            //  找左上角道具的图标与边框
            _props1.Go = FindChild("LJUIButtonProp1", cachedTransform, false).gameObject;
            // _props1.Go's world position is also where every quick-use buff icon starts its move,
            // whichever slot the item came from.
            _props1.ImgIcon = FindWidget<LJUIImage>("LJUIImageCircle1", (UnityEngine.Transform)null);
            _props1.ImgSide = FindWidget<LJUIImage>("LJUIImageFrame1", (UnityEngine.Transform)null);

            //  找左上角道具的图标与边框
            _props2.Go = FindChild("LJUIButtonProp2", cachedTransform, false).gameObject;
            _props2.ImgIcon = FindWidget<LJUIImage>("LJUIImageCircle2", (UnityEngine.Transform)null);
            _props2.ImgSide = FindWidget<LJUIImage>("LJUIImageFrame2", (UnityEngine.Transform)null);

            var btnProps1 = FindWidget<LJUIButton>("LJUIButtonProp1", (UnityEngine.Transform)null);
            var btnProps2 = FindWidget<LJUIButton>("LJUIButtonProp2", (UnityEngine.Transform)null);
            btnProps1.AddMsgHandler(OnClickBtnProps1);
            btnProps2.AddMsgHandler(OnClickBtnProps2);

            //  找到buff位置点并存下来
            for (int i = 1; i <= BuffMaxCout; i++)
            {
                // Seats are kept only as target transforms for the buff icons. Seat 1 is the same
                // object that _copyObject holds, so the clone template is hidden here too, and
                // CreateBuffObject activates each clone's children.
                var go = FindChild("LJUIButtonBuff" + i, cachedTransform, false).gameObject;
                NGUITools.SetActiveSelf(go, false);
                _seatPosition.Add(go.transform);
            }
        }

        /// <summary>
        /// 寻找BOSS状态控件
        /// </summary>
        private void FindBossWidget()
        {
            // The boss root is the same object as _goBoss, which FillData toggles by fight type.
            _boss.Go = FindChild("LJUIImageTopBoss", cachedTransform, false).gameObject;
            _boss.LabelBossName = FindWidget<LJUILabel>("LJUILabelBossName", (UnityEngine.Transform)null);
            _boss.LabelBossHp = FindWidget<LJUILabel>("LJUILabelLeftProgress", (UnityEngine.Transform)null);
            _boss.BarBossHp = FindWidget<LJUIProgressBar>("LJUIProgressLeft", (UnityEngine.Transform)null);
        }

        #endregion

        #region Panel Stuffs

        /// <summary>
        /// Event subscriptions come before any fill, so updates raised while the data queries are
        /// pending still reach the wrappers, which start cleared or empty.
        /// </summary>
        public override void OnPanelShow()
        {
            // The hero handlers guard only against an empty wrapper list; they do not range-check
            // the index, so the battle must raise indices 0 to 4.
            LJUIDataFight.Instance.OnFightTimeChange += OnFightTimeChange;
            LJUIDataFight.Instance.OnHeroHpChange += OnHeroHpChange;
            LJUIDataFight.Instance.OnHeroMpChange += OnHeroMpChange;
            LJUIDataFight.Instance.OnBossHpChange += OnBossHpChange;
            LJUIDataFight.Instance.OnSkillStateChange += OnSkillStateChange;
            LJUIDataFight.Instance.OnSkillRelease += OnSkillRelease;
            LJUIDataFight.Instance.OnItemStateChange += OnPropsStateChange;
            LJUIDataFight.Instance.OnItemRelease += OnPropsRelease;
            LJUIDataFight.Instance.OnItemInit += OnPropsInit;
            LJUIDataFight.Instance.OnItemQuickUse += OnPropsQuickUse;
            LJUIDataFight.Instance.OnHeroDead += OnHeroDead;
            LJUIDataFight.Instance.OnFightEnd += OnFightEnd;
            LJUIDataFight.Instance.OnFightStart += OnFightStart;
            LJUIDataFight.Instance.OnFightOver += OnFightOver;

            //虚拟战斗需要的资源
            if (LJUIHelperFight.Instance.FightType == LJFightType.VirtualFight)
            {
                // The virtual fight needs none of the queried data: FillData reads monsters
                // straight from LJBattle.Instance and hides the props, boss and pause parts.
                FillData();
            }

            //pve战斗和联盟战斗的请求
            if ((LJUIHelperFight.Instance.FightType == LJFightType.PveFight) ||
                (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight))
            {
                // Player base and hero data are needed so the lineup ids can be resolved to heroes
                // with icon, quality, level, star and experience.
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe,
                       OnDataQuery, new LJDtPlayer.QPBase(),
                                    new LJDtPlayer.QPHero()));

                //pve请求
                if (LJUIHelperFight.Instance.FightType == LJFightType.PveFight)
                {
                    // The PVE begin data supplies the lineup for a PVE fight; an alliance fight
                    // takes its lineup from the alliance data instead, and OnDataQuery waits for
                    // whichever one matches the fight type.
                    LJGame.Instance.SendMessage(this, MsgTarget.Data,
                                    new LJMsgDtQuery(LJDataGlobal.IdDtPVEFight,
                                       OnDataQuery, new LJDtPVEFight.QPBegin()));
                }
                //联盟请求
                else if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
                {
                    LJGame.Instance.SendMessage(this, MsgTarget.Data,
                                   new LJMsgDtQuery(LJDataGlobal.IdDtAllianceTuitu,
                                                     OnDataQuery, new LJDtAllianceTuitu.QPAllianceTuitu()));
                }

                // The battle skill table is needed by GetPropsDurationTime to turn an item into a
                // buff duration.
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                                    new LJMsgDtQuery(LJDataGlobal.IdDtCfgBattleSkill,
                                       OnDataQuery, new LJData.QPAll()));

                // The monster and model tables are needed together: FillPveBoss goes from the boss
                // id to its monster entry, then to that entry's model for the displayed name.
                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                                    new LJMsgDtQuery(LJDataGlobal.IdDtCfgMonster,
                                       OnDataQuery, new LJData.QPAll()));

                LJGame.Instance.SendMessage(this, MsgTarget.Data,
                                    new LJMsgDtQuery(LJDataGlobal.IdDtCfgModel,
                                       OnDataQuery, new LJData.QPAll()));
            }
        }

        /// <summary>
        /// While the scale animation is still running, only delayDestroy is set and nothing is
        /// released.
        /// </summary>
        public override void Destroy()
        {
            if (isScaleDone == false)
            {
                delayDestroy = true;
                return;
            }

            // Once the lists below are set to null, OnUpdate and the event handlers that
            // dereference them must not run again on this panel.
            _copyObject = null;
            _goBuff = null;
            _goProps = null;
            _goPause = null;
            _goBoss = null;
            _labelTime = null;
            _btnPause = null;
            _powerFullSound = null;

            if (_fightHeroWrapperList != null)
            {
                for (int i = 0; i < _fightHeroWrapperList.Count; i++)
                {
                    // FightHeroWrapper.Release destroys the wrapper's image widgets as well as
                    // dropping its object references.
                    _fightHeroWrapperList[i].Release();
                }

                _fightHeroWrapperList.Clear();
                _fightHeroWrapperList = null;
            }

            if (_buffControllers != null)
            {
                for (int i = 0; i < _buffControllers.Count; i++)
                {
                    // BuffController.Release destroys the cloned buff objects and hides the skill
                    // tips panel.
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

            if (_boss != null)
            {
                _boss.Release();
                _boss = null;
            }

            _pveFight = null;
            _playerMe = null;
            _battleSkillCfg = null;
            _monsterCfg = null;
            _modelCfg = null;

            // base.Destroy runs last, after the wrappers have released their widgets.
            base.Destroy();
        }

        #endregion

        /// <summary>
        /// Hero wrappers interpolate their bars every frame. Buff controllers count down their
        /// lifetimes, but only the head of the list can be removed.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();

            // Empty hero slots return from their Update straight away, so iterating all five is
            // harmless.
            for (int i = 0; i < _fightHeroWrapperList.Count; i++)
            {
                _fightHeroWrapperList[i].Update();
            }

            // Buffs take the lowest free seat and leave only from the head, after which the rest
            // each move up one seat. This keeps list index equal to seat index.
            for (int i = 0; i < _buffControllers.Count; i++)
            {
                var bc = _buffControllers[i];

                if (i == 0)
                {
                    // When the head expires, the others shift down one seat and the head is
                    // released. The loop then breaks, so the other buffs skip their countdown for
                    // this frame. Example: buffs in seats 0, 1 and 2; the seat 0 buff ends, the
                    // others move to seats 0 and 1, and seat 2 is free for the next item.
                    if (bc.Update())
                    {
                        for (int j = i + 1; j < _buffControllers.Count; j++)
                        {
                            _buffControllers[j].MoveUp();
                        }

                        _buffControllers[0].Release();
                        _buffControllers.RemoveAt(0);
                        break;
                    }
                }
                else
                {
                    // A later buff whose time runs out is not removed here; its true return value
                    // is ignored, and it stays with its cooldown shade full until it reaches the
                    // head of the list.
                    bc.Update();
                }
            }
        }

        #region Data Fill

        /// <summary>
        /// 当前战斗的Data只要_pveFight，_playerMe，_battleSkillCfg，_monsterCfg都Set成功就会填充界面
        /// </summary>
        /// <param name="data"></param>
        private void OnDataQuery(LJData data)
        {
            // Replies can arrive in any order. Each one is stored by its runtime type, and the
            // completeness check below runs after every reply.
            if (data is LJDtBattleSkillCfg)
            {
                _battleSkillCfg = data as LJDtBattleSkillCfg;
            }

            if (data is LJDtMonsterCfg)
            {
                _monsterCfg = data as LJDtMonsterCfg;
            }

            if (data is LJDtPlayerMe)
            {
                _playerMe = data as LJDtPlayerMe;
            }

            if (data is LJDtPVEFight)
            {
                _pveFight = data as LJDtPVEFight;
            }

            if (data is LJDtModelCfg)
            {
                _modelCfg = data as LJDtModelCfg;
            }

            if (data is LJDtAllianceTuitu)
            {
                _allianceTuitu = data as LJDtAllianceTuitu;
            }




            // Non-alliance fights need the PVE fight data and alliance fights need the alliance
            // data; the three config tables and the player are needed in both. Any reply that
            // arrives after the set is complete calls FillData again, which clears and refills the
            // slots and the recorded lists.
            if (LJUIHelperFight.Instance.FightType != LJFightType.AllianceFight)
            {
                if ((_battleSkillCfg != null) && (_monsterCfg != null) &&
                    (_playerMe != null) && (_pveFight != null) && (_modelCfg != null))
                {
                    FillData();
                }
            }
            else
            {
                if ((_battleSkillCfg != null) && (_monsterCfg != null) &&
                    (_playerMe != null)
                    && (_allianceTuitu != null)
                    && (_modelCfg != null)
                    )
                {
                    FillData();
                }
            }
        }

        /// <summary>
        /// 填充界面
        /// </summary>
        private void FillData()
        {
            // The three fight types are tested independently; each one sets the visibility of the
            // props, boss and pause parts itself.
            if (LJUIHelperFight.Instance.FightType == LJFightType.VirtualFight)
            {
                NGUITools.SetActiveSelf(_goProps, false);
                NGUITools.SetActiveSelf(_goBoss, false);
                NGUITools.SetActiveSelf(_goPause, false);

                FillVirtualBoss();
            }

            if (LJUIHelperFight.Instance.FightType == LJFightType.PveFight)
            {
                NGUITools.SetActiveSelf(_goProps, true);
                NGUITools.SetActiveSelf(_goBoss, true);
                NGUITools.SetActiveSelf(_goPause, true);

                FillPveBoss();
                FillPveHeros();
                FillProps();
            }

            if (LJUIHelperFight.Instance.FightType == LJFightType.AllianceFight)
            {
                NGUITools.SetActiveSelf(_goProps, true);
                NGUITools.SetActiveSelf(_goBoss, true);
                NGUITools.SetActiveSelf(_goPause, true);

                FillPveBoss();
                FillAllianceHeros();
                FillProps();

                //暂停按钮一定是不显示的
                _btnPause.Visible = false;
            }
        }

        /// <summary>
        /// 虚拟战斗，填充英雄列表
        /// </summary>
        private void FillVirtualBoss()
        {
            // Every slot is cleared first, so slots that get no monster stay hidden with HeroId
            // -1.
            for (int i = 0; i < _fightHeroWrapperList.Count; i++)
            {
                _fightHeroWrapperList[i].Clear();
            }

            // The "as" cast yields null when the running battle is not a LJVirtaulBattle, and all
            // slots then stay cleared.
            LJVirtaulBattle battle = (LJBattle.Instance as LJVirtaulBattle);
            if (battle != null)
            {
                List<LJDtMonsterTab> monsterIdList = battle.GetMonsterTab();
                for (int i = 0; i < monsterIdList.Count; i++)
                {
                    // Only the first five monsters are shown, one per available slot.
                    if (i == 5)
                    {
                        break;
                    }

                    var monsterTab = monsterIdList[i];
                    _fightHeroWrapperList[i].FillData(this, monsterTab.Id, monsterTab.IconResId, monsterTab.Quality,
                                       monsterTab.Level, monsterTab.Star);
                }
            }
        }

        /// <summary>
        /// pve战斗，填充中间Boss
        /// </summary>
        private void FillPveBoss()
        {
            // The boss id comes from the maze preparation data; it goes through the monster table
            // to the model table to get the displayed name.
            int bossId = LJUIDataMazePrepare.Instance.CurBossId;

            var monsterTab = _monsterCfg.GetTab(bossId) as LJDtMonsterTab;
            var modelTab = _modelCfg.GetTab(monsterTab.ModelResId) as LJDtModelTab;

            // When the model entry is missing, the boss bar is left as it was.
            if (modelTab != null)
            {
                NGUITools.SetActiveSelf(_boss.Go, true);
                _boss.FillData(modelTab.Name);
                // Starting at 1 shows a full bar and "100%" before the first boss HP event
                // arrives.
                _boss.SetHp(1);
            }
        }

        private void FillAllianceHeros()
        {
            for (int i = 0; i < _fightHeroWrapperList.Count; i++)
            {
                _fightHeroWrapperList[i].Clear();
            }

            // With no lineup every slot stays cleared, and neither the experience record nor the
            // report copies are written.
            if (_allianceTuitu.LineupHeros == null)
            {
                return;
            }

            // Lineup position i fills slot i, so the lineup must hold at most five entries. An id
            // the player does not own leaves that slot cleared with HeroId -1.
            for (int i = 0; i < _allianceTuitu.LineupHeros.Count; ++i)
            {
                int id = _allianceTuitu.LineupHeros[i];
                var hero = _playerMe.GetHero(id);
                if (hero != null)
                {
                    // Quality and star are cast to byte here, so values above 255 wrap before they
                    // reach the wrapper.
                    _fightHeroWrapperList[i].FillData(this, hero.Id, hero.Tab.IconResId, (byte)hero.Quality, hero.Level, (byte)hero.Star);
                }
            }

            //记录所有英雄信息，战斗结束后得到经验用
            RecordAllianceTuituHeroExp();

            //拷贝英雄和怪物列表，联盟战斗结束后弹出战报用
            CopyHeros();
            // CopyHeros reads from the wrappers, so it must run after they have been filled above.
            CopyMonsters();
        }

        /// <summary>
        /// pve战斗，填充左下角英雄头像
        /// </summary>
        private void FillPveHeros()
        {
            for (int i = 0; i < _fightHeroWrapperList.Count; i++)
            {
                _fightHeroWrapperList[i].Clear();
            }

            // With no lineup, RecordHeroExp and the report copies below are skipped as well.
            if (_pveFight.LineupHeros == null)
            {
                //没有携带的英雄
                return;
            }

            // Lineup position i fills slot i, as in the alliance path.
            for (int i = 0; i < _pveFight.LineupHeros.Count; ++i)
            {
                int id = _pveFight.LineupHeros[i];
                var hero = _playerMe.GetHero(id);
                if (hero != null)
                {
                    _fightHeroWrapperList[i].FillData(this, hero.Id, hero.Tab.IconResId, (byte)hero.Quality, hero.Level, (byte)hero.Star);
                }
            }

            //记录所有英雄信息，战斗结束后得到经验用
            RecordHeroExp();

            //拷贝英雄和怪物列表，副本战斗结束后弹出战报用
            CopyHeros();
            CopyMonsters();
        }

        /// <summary>
        /// 填充左上角道具
        /// </summary>
        private void FillProps()
        {
            // The selected item ids come from LJUIDataProps. An id of 0 shows the default empty
            // frame.
            _props1.FillData(LJUIDataProps.Instance.CurSelectProp1ItemId);
            _props2.FillData(LJUIDataProps.Instance.CurSelectProp2ItemId);
        }

        /// <summary>
        /// 记录当前PVE战斗所有英雄的信息
        /// </summary>
        private void RecordHeroExp()
        {
            // Clearing first keeps a repeated FillData from adding the same heroes twice. The
            // record is taken before the fight so the result screen can compare against it.
            LJUIDataFight.Instance.HerosExp.Clear();
            for (int i = 0; i < _pveFight.LineupHeros.Count; ++i)
            {
                int id = _pveFight.LineupHeros[i];

                var heroTab = _playerMe.GetHero(id);
                if (heroTab != null)
                {
                    var heroExp = new LJHeroExp();
                    heroExp.HeroId = heroTab.Id;
                    heroExp.HeroLevel = heroTab.Level;
                    // Experience is narrowed to int here.
                    heroExp.HeroExp = (int)heroTab.Exp;
                    LJUIDataFight.Instance.HerosExp.Add(heroExp);
                }
            }
        }

        /// <summary>
        /// 记录当前联盟副本战斗所有英雄的信息
        /// </summary>
        private void RecordAllianceTuituHeroExp()
        {
            LJUIDataFight.Instance.HerosExp.Clear();
            for (int i = 0; i < _allianceTuitu.LineupHeros.Count; ++i)
            {
                int id = _allianceTuitu.LineupHeros[i];

                var heroTab = _playerMe.GetHero(id);
                if (heroTab != null)
                {
                    var heroExp = new LJHeroExp();
                    heroExp.HeroId = heroTab.Id;
                    heroExp.HeroLevel = heroTab.Level;
                    heroExp.HeroExp = (int)heroTab.Exp;
                    LJUIDataFight.Instance.HerosExp.Add(heroExp);
                }
            }
        }
        #endregion

        /// <summary>
        /// Only filled slots are copied, in slot order, for the left side of the report.
        /// </summary>
        private void CopyHeros()
        {
            LJUIDataFight.Instance.LeftPartHeros.Clear();
            for (int i = 0; i < _fightHeroWrapperList.Count; ++i)
            {
                //忽略没英雄的情况
                if (_fightHeroWrapperList[i].HeroId == -1)
                {
                    // -1 is the marker that FightHeroWrapper.Clear sets for an empty slot.
                    continue;
                }

                var heroElement = new LJHeroElement();
                heroElement.HeroId = (int)_fightHeroWrapperList[i].HeroId;
                heroElement.HeroIconId = (int)_fightHeroWrapperList[i].HeroIconId;
                heroElement.HeroQuality = _fightHeroWrapperList[i].HeroQuality;
                heroElement.HeroLevel = _fightHeroWrapperList[i].HeroLevel;
                heroElement.HeroStar = _fightHeroWrapperList[i].HeroStar;
                LJUIDataFight.Instance.LeftPartHeros.Add(heroElement);
            }
        }

        /// <summary>
        /// The right side of the report holds a single entry, the current boss, or nothing when its
        /// monster entry is missing.
        /// </summary>
        private void CopyMonsters()
        {
            LJUIDataFight.Instance.RightPartHeros.Clear();

            int bossId = LJUIDataMazePrepare.Instance.CurBossId;
            var monsterTab = _monsterCfg.GetTab(bossId) as LJDtMonsterTab;
            if (monsterTab != null)
            {
                var heroElement = new LJHeroElement();
                heroElement.HeroId = (int)monsterTab.Id;
                heroElement.HeroIconId = (int)monsterTab.IconResId;
                heroElement.HeroQuality = monsterTab.Quality;
                heroElement.HeroLevel = monsterTab.Level;
                heroElement.HeroStar = monsterTab.Star;
                LJUIDataFight.Instance.RightPartHeros.Add(heroElement);
            }
        }

        #region 控件事件

        /// <summary>
        /// 点击暂停按钮
        /// </summary>
        /// <param name="obj"></param>
        private void OnClickBtnPause(object obj)
        {
            // Opens the pause panel by id.
            LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.VirtualFightPause, true, false, false);
        }

        /// <summary>
        /// 点击英雄技能按钮
        /// </summary>
        /// <param name="obj"></param>
        private void OnClickBtnHero1(object obj)
        {
            // Each hero button raises its zero-based slot index; the battle side decides whether a
            // skill can actually be released.
            LJUIDataFight.Instance.RaiseSkillButtonClick(0);
        }
        private void OnClickBtnHero2(object obj)
        {
            LJUIDataFight.Instance.RaiseSkillButtonClick(1);
        }
        private void OnClickBtnHero3(object obj)
        {
            LJUIDataFight.Instance.RaiseSkillButtonClick(2);
        }
        private void OnClickBtnHero4(object obj)
        {
            LJUIDataFight.Instance.RaiseSkillButtonClick(3);
        }
        private void OnClickBtnHero5(object obj)
        {
            LJUIDataFight.Instance.RaiseSkillButtonClick(4);
        }

        /// <summary>
        /// 点击道具按钮
        /// </summary>
        /// <param name="obj"></param>
        private void OnClickBtnProps1(object obj)
        {
            // The click is forwarded before any check, so the battle side always sees it. The
            // messages below are only feedback to the player.
            LJUIDataFight.Instance.RaiseItemButtonClick(0);

            //没有道具
            if (_props1.ItemId <= 0)
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.NoPropsInFight);
            }
            //发现有道具，但是战斗没有开始
            else if (_isFighting == false)
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.NoFightCanUseProps);
            }
        }

        private void OnClickBtnProps2(object obj)
        {
            // Same flow as slot 1, for index 1.
            LJUIDataFight.Instance.RaiseItemButtonClick(1);

            //没有道具
            if (_props2.ItemId <= 0)
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.NoPropsInFight);
            }
            //发现有道具，但是战斗没有开始
            else if (_isFighting == false)
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.NoFightCanUseProps);
            }
        }
        #endregion

        #region NGUI Event

        /// <summary>
        /// The time is whole seconds. Negative values are clamped so the label stops at "00 : 00".
        /// </summary>
        private void OnFightTimeChange(int time)
        {
            if (time < 0)
            {
                time = 0;
            }

            // Example: 125 gives 2 minutes and 5 seconds, shown as "02 : 05". From 100 minutes up,
            // the minutes take three digits.
            int minName = time / 60;
            int secName = time - (60 * minName);

            var result = string.Format("{0:D2} : {1:D2}", minName, secName);
            _labelTime.SetText(result);
        }

        /// <summary>
        /// value is treated as the HP fraction. The low-HP warning shows for values above 0 and up
        /// to 0.2 and hides above 0.2; exactly 0 leaves it as it is.
        /// </summary>
        private void OnHeroHpChange(int index, float value)
        {
            if (_fightHeroWrapperList.Count == 0)
            {
                return;
            }

            // This only sets the target; the bar slides there in the wrapper's UpdateHp.
            _fightHeroWrapperList[index].SetHp(value);
            if (value <= 0.2f && value > 0.0f)
            {
                // The activeSelf checks only avoid repeating SetActive calls for effects that are
                // already in the wanted state.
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

        private void OnHeroMpChange(int index, float value)
        {
            if (_fightHeroWrapperList.Count == 0)
            {
                return;
            }

            // The sound must be checked before SetMp, because IsFullMp reads the previous target.
            // Example: previous 0.8 and new 1.2 plays the sound; a following 1.5 does not.
            if (!_fightHeroWrapperList[index].IsFullMp() && value >= 1 && _powerFullSound != null)
            {
                _powerFullSound.Play();
            }
            
            _fightHeroWrapperList[index].SetMp(value);
        }

        /// <summary>
        /// The index is ignored; there is a single boss bar.
        /// </summary>
        private void OnBossHpChange(int index, float value)
        {
            _boss.SetHp(value);
        }

        private void OnSkillStateChange(int index, LJUISkillState skillState)
        {
            if (_fightHeroWrapperList.Count == 0)
            {
                return;
            }

            // States other than Disable and Enable change nothing.
            if (skillState == LJUISkillState.Disable)
            {
                _fightHeroWrapperList[index].StopNuqi();
            }
            else if (skillState == LJUISkillState.Enable)
            {
                // Enable turns on the energy-full frame and notifies both the guide and the task
                // systems with the slot index.
                _fightHeroWrapperList[index].PlayNuqi();

                //引导事件
                LJGuideEventManager.GetSingleton.OnEnegyfull(index);

                //任务事件
                LJUIUtils.Instance.SendMsgToGuideManager(GuideTriggerType.EmergyFull, index.ToString());
            }
        }

        private void OnSkillRelease(int index)
        {
            if (_fightHeroWrapperList.Count == 0)
            {
                return;
            }

            // Shows the click-burst frame. StopNuqi does not hide it; the next PlayNuqi or
            // FillData does.
            _fightHeroWrapperList[index].PlayNuqiExplode();
            //任务事件
            LJUIUtils.Instance.SendMsgToGuideManager(GuideTriggerType.OnReleaseSkill, index.ToString());
        }

        private void OnPropsStateChange(int index, LJUIItemState itemState)
        {
            // Returns without changes when the panel has no transform.
            if (cachedTransform == null)
            {
                return;
            }

            if (index == 0)
            {
                if (_props1 == null)
                {
                    return;
                }

                if (itemState == LJUIItemState.Enable)
                {
                    _props1.SetGrey(false);
                }

                // Disbale is the enum member's spelling. Any state other than the two handled
                // leaves the icon unchanged.
                if (itemState == LJUIItemState.Disbale)
                {
                    _props1.SetGrey(true);
                }
            }

            if (index == 1)
            {
                if (_props2 == null)
                {
                    return;
                }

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
        /// Order matters: OnPropsUse reads the slot's current ItemId to build the buff before
        /// OnPropsInit resets the slot to 0. In the other order, item 0 would have no duration and
        /// no buff would appear.
        /// </summary>
        private void OnPropsRelease(int index)
        {
            OnPropsUse(index);
            OnPropsInit(index, 0);
        }

        private void OnPropsInit(int index, int itemId)
        {
            // Each slot updates only when its index matches and the wrapper still exists; other
            // indices are ignored.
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
        /// With all four seats taken the buff is dropped, even when an identical buff could have
        /// been extended.
        /// </summary>
        private void OnPropsQuickUse(int itemId)
        {
            int seatIndex = GetSuitableSeat();
            if (seatIndex == -1)
            {
                return;
            }

            // A duration of 0, meaning no item or skill entry, creates no buff.
            float duarationTime = GetPropsDurationTime(itemId);
            var beginPosition = _props1.Go.transform.position;
            //Combine与动作播放冲突，意味着时间轴成功播之后，动画才会继续播放，则Buff有了一定的缓存，不应该先合并

            if (duarationTime > 0 && !CombineExistBuff(itemId, duarationTime)) //  找到了id，但是合并时无效的
            {
                var bc = new BuffController();
                var props = CreateBuffObject();
                bc.MoveEnter(this, props, beginPosition, seatIndex, itemId, duarationTime);
                _buffControllers.Add(bc);
            }
        }

        private void OnHeroDead(int index)
        {
            //在左下角头像显示昏迷状态
            if (_fightHeroWrapperList.Count == 0)
            {
                return;
            }

            // Greys the portrait, hides the stars and sends both bars toward zero.
            _fightHeroWrapperList[index].SetDead();
        }

        private void OnFightStart()
        {
            _isFighting = true;
        }

        private void OnFightEnd()
        {
            _isFighting = false;
        }

        private void OnFightOver()
        {
            // Only the button widget is hidden, matching the alliance case in FillData.
            _btnPause.Visible = false;
        }
        #endregion
        #region Common Functions

        /// <summary>
        /// 左上角道具按钮
        /// </summary>
        /// <param name="obj"></param>
        private void OnClickBuff(object obj)
        {
            // 判断标志位 buff弹出
            // 标志位为false，一定会弹出提示
            // 标志位为true，则barrier事件发生
            // 关闭面板接管barrier，也就是弹出提示面板
            // 标志位为true，如果再次点击，不会弹出提示
            if (!LJUIDataHero.Instance.skillTipsPanelShow)
            {
                if ((obj as LJUIButton) != null)
                {
                    var btnBuff = (obj as LJUIButton);
                    //从userdata中获取搜索条件
                    int buttonId = Convert.ToInt32(btnBuff.userData);

                    var controller = GetBuffController(buttonId);
                    // A null controller, such as a buff already removed, or an item with no table
                    // entry, shows nothing and leaves the flag false.
                    if (controller != null)
                    {
                        var tab = LJUIUtils.Instance.GetItemTab(controller.ItemID);
                        if (tab != null)
                        {
                            LJUIDataHero.Instance.buffDesc = tab.Desc;
                            LJUIDataHero.Instance.isBuffTips = true;
                            // The tips panel is placed at the buff icon's world position and
                            // offset by its widget bounds, read through LJUIDataHero.
                            LJUIDataHero.Instance.skillTipsLocation = controller.Props.Go.transform.position;
                            LJUIDataHero.Instance.skillTipsOffset = NGUIMath.CalculateRelativeWidgetBounds(controller.Props.Go.transform).size;
                            LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.SkillTips, false, false, false);
                            //弹出提示面板
                            LJUIDataHero.Instance.skillTipsPanelShow = true;
                        }
                    }
                }
            }
            else
            {
                LJUIDataHero.Instance.skillTipsPanelShow = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)LJUIDefine.PanelId.SkillTips));
            }
        }

        /// <summary>
        /// 使用道具
        /// </summary>
        /// <param name="index"></param>
        private void OnPropsUse(int index)
        {
            // A seat is reserved before the slot index is checked, so a full set of seats drops
            // the use even when the buff could have been combined.
            int seatIndex = GetSuitableSeat();
            if (seatIndex == -1)
            {
                return;
            }

            if (index == 0)
            {
                int itemID = _props1.ItemId;
                // Items without a table entry or skill entry give 0 and create no buff.
                float duarationTime = GetPropsDurationTime(itemID);
                var beginPosition = _props1.Go.transform.position;

                //Combine与动作播放冲突，意味着时间轴成功播之后，动画才会继续播放，则Buff有了一定的缓存，不应该先合并
                if (duarationTime > 0 && !CombineExistBuff(itemID, duarationTime)) //  找到了id，但是合并时无效的
                {
                    var bc = new BuffController();
                    var props = CreateBuffObject();
                    bc.MoveEnter(this, props, beginPosition, seatIndex, itemID, duarationTime); 
                    _buffControllers.Add(bc);
                }
            }

            if (index == 1)
            {
                int itemID = _props2.ItemId;

                // Same flow as slot 0, starting from the second slot's position.
                float duarationTime = GetPropsDurationTime(itemID);
                var beginPosition = _props2.Go.transform.position;

                //Combine与动作播放冲突，意味着时间轴成功播之后，动画才会继续播放，则Buff有了一定的缓存，不应该先合并
                if (duarationTime > 0 && !CombineExistBuff(itemID, duarationTime)) //  找到了id，但是合并时无效的
                {
                    var bc = new BuffController();
                    var props = CreateBuffObject();
                    bc.MoveEnter(this, props, beginPosition, seatIndex, itemID, duarationTime);
                    _buffControllers.Add(bc);
                }
            }
        }

        /// <summary>
        /// 合并道具使用，返回是否有相同未结束道具产生，此时合并时间
        /// </summary>
        /// <param name="itemId"></param>
        /// <param name="durationTime"></param>
        /// <returns></returns>
        private bool CombineExistBuff(int itemId, float durationTime)
        {
            // Only the first buff with the same item id is extended; the return value tells
            // callers not to create a new one.
            for (int i = 0; i < _buffControllers.Count; ++i)
            {
                if (_buffControllers[i].ItemID == itemId)
                {
                    // Both the total and the remaining time grow by the new duration, so the shade
                    // fill stays consistent. Example: Duration 10 with 4 left, plus 10, gives
                    // Duration 20 and CDTime 14, so the fill becomes 1 - 14/20 = 0.3.
                    _buffControllers[i].DurationTime += durationTime;
                    _buffControllers[i].CDTime += durationTime;
                    return true;
                }
            }

            return false;
        }

        private float GetPropsDurationTime(int itemId)
        {
            // A missing item entry or a missing battle skill entry gives 0, which callers treat as
            // "no buff".
            var itemTab = LJUIUtils.Instance.GetItemTab(itemId);
            if (itemTab == null)
            {
                return 0.0f;
            }

            var battleSkillData = _battleSkillCfg.GetTab(itemTab.BattleSkillId) as LJDtBattleSkillTab;
            if (battleSkillData == null)
            {
                return 0.0f;
            }

            // The skill's EndTime is used directly as the buff's lifetime, in the same units that
            // BuffController.Update subtracts Time.deltaTime from.
            return battleSkillData.EndTime;
        }

        private BuffController GetBuffController(int buttonId)
        {
            // Matches on the unique ButtonId; returns null when the buff has already been removed.
            for (int i = 0; i < _buffControllers.Count; i++)
            {
                if (_buffControllers[i].Props.ButtonId == buttonId)
                {
                    return _buffControllers[i];
                }
            }

            return null;
        }

        /// <summary>
        /// 根据空位置返回坐标
        /// </summary>
        /// <returns></returns>
        private int GetSuitableSeat()
        {
            // Returns the lowest free seat, 0 to 3, or -1 when all are taken. These four checks
            // are written out, so they have to change together with BuffMaxCout.
            if (CheckSeatIsEmpty(0)) return 0;
            if (CheckSeatIsEmpty(1)) return 1;
            if (CheckSeatIsEmpty(2)) return 2;
            if (CheckSeatIsEmpty(3)) return 3;

            return -1;
        }

        private bool CheckSeatIsEmpty(int seatIndex)
        {
            // A seat counts as taken by any controller that holds it, including one still moving
            // in.
            for (int i = 0; i < _buffControllers.Count; i++)
            {
                if (_buffControllers[i].SeatIndex == seatIndex)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 上面道具的三角形浮动
        /// </summary> 
        private PropsWrapper CreateBuffObject()
        {
            // The counter makes each buff's ButtonId unique; the field starts at 0, so the first
            // buff gets 1.
            InvalidButtonId++;

            var props = new PropsWrapper();
            props.Go = UIUtils.CopyObject(_copyObject);
            // Child names end in "1" because every clone is copied from the Buff1 template.
            props.ImgIcon = FindWidget<LJUIImage>("LJUIImageBuff1", props.Go.transform, false);
            props.ImgSide = FindWidget<LJUIImage>("LJUIImageBuffSide1", props.Go.transform, false);
            props.ImgCD = FindWidget<LJUIImage>("LJUIImageBuffShade1", props.Go.transform, false);
            props.ButtonId = InvalidButtonId;

            // The button is looked up under the "(Clone)" name, so the copy must keep that name
            // for the click handler to be attached.
            var buttonBuff = FindWidget<LJUIButton>("LJUIButtonBuff1(Clone)", props.Go.transform, false);
            buttonBuff.AddMsgHandler(OnClickBuff);
            //userdata用于存放搜索条件在Barrier应用中可能用到
            buttonBuff.userData = InvalidButtonId.ToString();

            //记得把渲染打开，这样部分被驱动的控件才能显示出来

            NGUITools.SetActiveChildren(props.Go, true);
            return props;
        }
        protected Vector3 GetSeatWorldPositon(int seatIndex)
        {
            // The list already holds Transforms; .transform returns the same object.
            return _seatPosition[seatIndex].transform.position;
        }
        #endregion

        #region 辅助类（可独立出来）

        /// <summary>
        /// 英雄战斗面板的包裹器
        /// </summary>
        private class FightHeroWrapper
        {
            /// <summary>
            /// The warning effects shown while HP is at or below 0.2.
            /// </summary>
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
            /// <summary>
            /// -1 marks an empty slot (set by Clear). Update also skips 0, the default before any
            /// fill.
            /// </summary>
            public Int32 HeroId;
            public Int32 HeroIconId;
            public Int32 HeroQuality;
            public Int32 HeroLevel;
            public Int32 HeroStar;
            /// <summary>
            /// Star images for star counts 1 to 5, in order.
            /// </summary>
            public LJUIImage[] IconStar = new LJUIImage[5];
            public string TableName;

            /// <summary>
            /// The MP target can go up to 3, one unit per bar segment; the HP target is a 0 to 1
            /// fraction.
            /// </summary>
            private float _targetMp;
            private float _targetHp;
            /// <summary>
            /// Current MP segment, from 1 to 3. UpdateMp moves it up when the bar overflows and
            /// down when it underflows.
            /// </summary>
            private int _mpState = 1;
            /// <summary>
            /// Bar and background colors for segments 1, 2 and 3: white, orange and red.
            /// </summary>
            private Color _state1Color = new Color(1, 1, 1);
            private Color _state2Color = new Color(1, 0.57f, 0.09f);
            private Color _state3Color = new Color(1, 0.16f, 0.05f);

            /// <summary>
            /// Shows the slot and resets it to full HP and empty MP, with the glow frames off.
            /// </summary>
            public void FillData(LJUIPanel panel, int heroId, int heroIconId, int heroQuality, int heroLevel, int starCount)
            {
                HeroId = heroId;
                HeroIconId = heroIconId;
                HeroQuality = heroQuality;
                HeroLevel = heroLevel;
                HeroStar = starCount;

                //显示主界面
                UIUtils.SetActive(Go, true);

                //直接幻化图片
                if (IconPhoto != null)
                {
                    IconPhoto.SetGrey(false);
                    IconPhoto.SetIcon((int)heroIconId);
                }

                //直接幻化图片
                if (IconQuality != null)
                {
                    IconQuality.SetSpriteByName("UINewIconHeroQuality" + heroQuality);
                }

                ResetProgressBar();

                //直接幻化星星
                for (int i = 0; i < 5; i++)
                {
                    var star = IconStar[i];

                    if (star != null)
                    {
                        // A star is shown when its index is below starCount; for example,
                        // starCount 3 shows the first three and hides the last two.
                        if (i < starCount)
                        {
                            star.SetVisible(true);
                        }
                        else
                        {
                            star.SetVisible(false);
                        }
                    }
                }

                panel.ResetNGUITable(TableName);

                //重置能量和点击frame
                UIUtils.SetActive(GoPowerFullFrame, false);

                //重置能量和点击frame
                UIUtils.SetActive(GoClickPowerFrame, false);
            }

            public void Clear()
            {
                // The -1 marker is what CopyHeros skips and what makes Update return early.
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
            /// Dropping references and destroying widgets leaves the wrapper unusable afterwards.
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
            /// 每帧更新，由父容器调用
            /// </summary>
            public void Update()
            {
                // Skips empty slots (-1) and slots that were never filled (0).
                if (HeroId <= 0)
                {
                    return;
                }

                UpdateHp();
                UpdateMp();
            }

            /// <summary>
            /// 根据外部调用进行状态重置
            /// </summary>
            public void SetDead()
            {
                // The icon stays grey until the next FillData clears the grey effect.
                IconPhoto.SetGrey(true);

                StopNuqi();
                SetHp(0.0f);
                SetMp(0);

                for (int i = 0; i < 5; i++)
                {
                    var star = IconStar[i];

                    if (star != null)
                    {
                        star.SetVisible(false);
                    }
                }
            }

            /// <summary>
            /// 让Hp在Update中插值
            /// </summary>
            /// <param name="value"></param>
            public void SetHp(float value)
            {
                // The bar moves toward this target in UpdateHp; it is not set directly.
                _targetHp = value;
            }

            /// <summary>
            /// 让Mp插值调整的同时推动Mp的动画
            /// </summary>
            /// <param name="value"></param>
            public void SetMp(float value)
            {
                _targetMp = value;

                // A value of 3 or more means all three segments are full, so the second, stronger
                // glow is shown.
                if (value >= 3)
                {
                    PlayFullNuqi();
                }
            }

            /// <summary>
            /// Full means at least one whole segment; callers use it to detect crossing into full.
            /// </summary>
            public bool IsFullMp()
            {
                return (_targetMp >= 1.0f);
            }

            public void PlayNuqi()
            {
                UIUtils.SetActive(GoPowerFullFrame, true);
                UIUtils.SetActive(GoClickPowerFrame, false);
            }

            public void PlayFullNuqi()
            {
                // Only StopNuqi or Clear hides this frame again.
                GoSecondPowerFullFrame.SetActive(true);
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
            /// 进度条切换
            /// </summary>
            private void ResetProgressBar()
            {
                // The bars are set directly and the targets match them, so there is no slide on
                // refill.
                BarHp.SetValue(1);
                BarMp.SetValue(0);

                _targetHp = 1;
                _targetMp = 0;
            }

            /// <summary>
            /// 更新进度条值
            /// </summary>
            private void UpdateMp()
            {
                // Converts the total MP target into a position within the current segment.
                // Example: target 1.6 in segment 1 aims at 1.6; once the bar passes 1, the segment
                // becomes 2 and the bar restarts at 0 while aiming at 0.6.
                float targetMp = _targetMp - ((_mpState - 1) * 1.0f);

                float mpValue = BarMp.GetValue();
                // Eases the bar about a fifth of the remaining distance per unit of deltaTime
                // times five; at frame times of 0.2 or more the factor reaches 1 and the bar jumps
                // straight to the target.
                mpValue = Mathf.Lerp(mpValue, targetMp, Time.deltaTime * 5);
                BarMp.SetValue(mpValue);

                // Moving to a new segment resets the bar to its opposite end. Segment 3 does not
                // go higher, and segment 1 does not go lower.
                if (mpValue > 1)
                {
                    if (_mpState < 3)
                    {
                        _mpState++;
                        BarMp.SetValue(0);
                    }
                }
                else if (mpValue < 0)
                {
                    if (_mpState > 1)
                    {
                        _mpState--;
                        BarMp.SetValue(1);
                    }
                }

                // The background shows the previous segment's color behind the bar, so a player
                // can see that more than one segment is full.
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

            private void UpdateHp()
            {
                // Same easing as MP, with no segments.
                float hpValue = BarHp.GetValue();
                hpValue = Mathf.Lerp(hpValue, _targetHp, Time.deltaTime * 5);
                BarHp.SetValue(hpValue);
            }
        }

        /// <summary>
        /// 道具战斗面板的包裹器
        /// </summary>
        private class PropsWrapper
        {
            public GameObject Go;
            public LJUIImage ImgIcon;
            public LJUIImage ImgSide;
            public LJUIImage ImgCD;
            public int ItemId;
            public int ButtonId;

            public PropsWrapper()
            {
                // -1 means never filled. The click handlers treat it like 0, as no item.
                ItemId = -1;
            }

            public void FillData(int itemId)
            {
                // 0 means an empty slot: it shows the quality-0 frame and hides the icon.
                ItemId = itemId;

                if (ImgIcon != null)
                {
                    // Any earlier grey state is cleared on each fill.
                    ImgIcon.SetTextureGreyEffect(false);
                }

                if (itemId == 0)
                {
                    //  使用时给一个默认的边框
                    var res = LJUIUtils.Instance.GetFightDropsCircleName(0);
                    ImgSide.SetSpriteByName(res);
                    ImgIcon.Visible = false;

                }
                else
                {
                    // An id with no table entry leaves the frame and icon as they were. A -1 id
                    // also comes this way.
                    var tab = LJUIUtils.Instance.GetItemTab(itemId);
                    if (tab != null)
                    {
                        int iconId = tab.IconResId;
                        int quality = (int)tab.Quality;
                        var res = LJUIUtils.Instance.GetFightDropsCircleName(quality);
                        ImgSide.SetSpriteByName(res);
                        // The icon is drawn through the triangle mask used for buffs.
                        ImgIcon.SetMaskIcon(iconId, (Int32)LJUIMaskRes.BuffTrangle);
                        ImgIcon.Visible = true;
                    }
                }
            }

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

            public void SetCD(float value)
            {
                // value runs from 0 at the start of a buff to 1 when it expires, as
                // BuffController.Update computes it.
                ImgCD.SetFillValue(value);
            }
        }

        /// <summary>
        /// 战斗Buff容器
        /// 通过其他控件回调，修改控制器的资源
        /// </summary>
        private class BuffController
        {
            /// <summary>
            /// While the icon is moving in or shifting up, Update will not report the buff as
            /// finished.
            /// </summary>
            private enum AnimState
            {
                Idle,
                MoveEnter,
                MoveUp,
            }

            private LJUIPanelVirtualFight _panel;
            private AnimState _animState;
            public PropsWrapper Props;

            public int ItemID;
            public float DurationTime;
            public float CDTime;
            public int SeatIndex = -1;

            /// <summary>
            /// Move durations passed to MoveIconAction: the enter move from the item slot and the
            /// one-seat shift.
            /// </summary>
            private const float MoveEnterDurationTime = 0.3f;
            private const float MoveSideDurationTime = 0.2f;

            public void Release()
            {
                _panel = null;

                if (Props != null)
                {
                    // Releasing any buff closes the skill tips panel and clears its flag, even
                    // when the tip belongs to another buff.
                    LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.SkillTips);
                    LJUIDataHero.Instance.skillTipsPanelShow = false;
                    GameObject.Destroy(Props.Go);
                    Props.Release();
                    Props = null;
                }
            }

            /// <summary>
            /// 更新Buff状态
            /// </summary>
            public bool Update()
            {
                // The remaining time drops every frame; the shade fill is 1 minus the remaining
                // fraction. Example: Duration 10 with 2.5 left gives a fill of 0.75, and a
                // negative remainder shows as a full shade.
                CDTime -= Time.deltaTime;
                float percent = (CDTime / DurationTime);

                if (percent < 0)
                {
                    percent = 0;
                }

                Props.SetCD(1 - percent);

                //不准销毁的状态
                if (_animState != AnimState.Idle)
                {
                    return false;
                }

                //允许销毁
                if (CDTime <= 0)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// 触发进入动作
            /// </summary>
            /// <param name="panel"></param>
            /// <param name="props"></param>
            /// <param name="beginPosition"></param>
            /// <param name="seatIndex"></param>
            /// <param name="itemID"></param>
            /// <param name="durationTime"></param>
            public void MoveEnter(
                LJUIPanelVirtualFight panel,
                PropsWrapper props,
                Vector3 beginPosition,
                int seatIndex, int itemID,
                float durationTime)
            {

                // Remaining time starts equal to the total, so the shade starts empty.
                _panel = panel;
                Props = props;
                SeatIndex = seatIndex;
                ItemID = itemID;
                DurationTime = durationTime;
                CDTime = durationTime;
                // Shows the item's quality frame and masked icon on the clone before it moves.
                Props.FillData(itemID);

                _animState = AnimState.MoveEnter;

                var begin = beginPosition;
                var end = _panel.GetSeatWorldPositon(seatIndex);

                // The move goes from the item slot's world position to the seat. OnMoveOver puts
                // the controller back to Idle when it ends.
                LJUIActionUtils.MoveIconAction(
                Props.Go,
                begin, end,
                MoveEnterDurationTime,
                OnMoveOver, false);
            }

            /// <summary>
            /// 占位前移
            /// </summary>
            public void MoveUp()
            {
                // A buff already in seat 0 does not move. OnUpdate only calls this for buffs
                // behind the head, whose seats are 1 or higher.
                if (SeatIndex == 0)
                {
                    return;
                }

                SeatIndex--;
                _animState = AnimState.MoveUp;

                // The shift starts from the icon's current position, so a buff still moving in is
                // redirected from where it is.
                var begin = Props.Go.transform.position;
                var end = _panel.GetSeatWorldPositon(SeatIndex);

                LJUIActionUtils.MoveIconAction(
                Props.Go,
                begin, end,
                MoveSideDurationTime,
                OnMoveOver, false);
            }

            public void OnMoveOver()
            {
                // Allows Update to report expiry again.
                _animState = AnimState.Idle;
            }

        }

        /// <summary>
        /// 一般来说Boss的状态
        /// </summary>
        private class BossWrapper
        {
            public GameObject Go;
            public LJUILabel LabelBossName;
            public LJUILabel LabelBossHp;
            public LJUIProgressBar BarBossHp;

            public void FillData(string bossName)
            {
                UIUtils.SetActive(Go, true);

                // The model name is passed as a keyword for SetTextByKeyWord, not as literal text.
                LabelBossName.SetTextByKeyWord(bossName);
                BarBossHp.SetValue(1);
            }

            public void Release()
            {
                Go = null;
                LabelBossName = null;
                LabelBossHp = null;
                BarBossHp = null;
            }

            public void SetHp(float hp)
            {
                // Small positive values are raised to 0.01 so a boss that is still alive shows at
                // least "1%"; for example 0.004 shows "1%". Exactly 0 stays 0.
                if ((hp < 0.01f) && (hp > 0.000001f))
                {
                    hp = 0.01f;
                }

                // Shown as a percentage with up to two decimals; for example 0.5 shows "50%" and
                // 0.1234 shows "12.34%".
                var roundValue = Math.Round(hp * 100, 2);
                LabelBossHp.SetText(roundValue.ToString() + "%");
                BarBossHp.SetValue(hp);
            }
        }

        #endregion
    }
}
