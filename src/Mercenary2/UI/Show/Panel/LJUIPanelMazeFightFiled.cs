/*
 * Drives the maze battle screen: five main hero slots, five substitute slots, a boss bar, two item
 * buttons and up to four timed buff badges. IntialValues binds widgets into wrapper objects and
 * requests config data; Show subscribes to LJUIDataFight events and requests player and maze data.
 * OnDataQuery keeps each reply and calls FillData whenever a reply arrives and everything the
 * fight type needs is present. Fight events set target HP and MP values, and OnUpdate eases the
 * bars toward them each frame and counts the buff badges down. Dragging a hero between a main and
 * a substitute slot locks both and raises a change request, and OnHeroChangeReplay swaps the two
 * slots' displayed state using the slot numbers stored when the request was made.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Logic.Battle;
using Cymevel.Mercenary2.Logic.Guide;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Sound;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /**
     * 战斗界面
     */

    public class LJUIPanelMazeFightFiled : LJUIPanel
    {

        /// <summary>
        /// NGUI table name passed to ResetNGUITable at the end of FillData so the layout is
        /// recomputed after slots are shown or hidden.
        /// </summary>
        private const string _tableName = "Item";
        /// <summary>
        /// Counter bumped by CreateBuffObject, so each buff badge gets a distinct id starting at 1.
        /// The id is stored both in PropsWrapper.ButtonId and in the button's user data, and
        /// GetBuffController matches the two when a badge is clicked.
        /// </summary>
        private int InvalidButtonId;
        /// <summary>
        /// Number of buff seat placeholders collected in FindPropsWidget; GetSuitableSeat checks
        /// seats 0 to 3 one by one, matching this count.
        /// </summary>
        private const int BuffMaxCout = 4;
        /// <summary>
        /// Slot numbers 1 to 5 map to Main and 6 and above to Sub (see GetHeroFightType). Swaps are
        /// only allowed between the two groups.
        /// </summary>
        private enum HeroFightType
        {
            Main = 0,
            Sub,
        }

        #region panel component

        /// <summary>
        /// Template for buff badges, cloned by CreateBuffObject. It is also the first buff seat
        /// placeholder, which FindPropsWidget hides, so only clones are ever visible.
        /// </summary>
        public GameObject _copyObject;
        private GameObject _goSubHeroGroup;

        private LJUILabel _labelTime;
        private LJUIButton _btnPause;
        private LJUIToggleButton _btnSwitch;

        /// <summary>
        /// Index 0 to 4 matches slot numbers 1 to 5 and the zero-based hero index used by
        /// LJUIDataFight HP, MP, skill and death events.
        /// </summary>
        private List<HeroWrapper> _mainHeroWrappers = new List<HeroWrapper>();
        /// <summary>
        /// Index 0 to 4 matches slot numbers 6 to 10 and the index used by the wait-hero MP event
        /// and OnHeroUnLock.
        /// </summary>
        private List<HeroWrapper> _subHeroWrappers = new List<HeroWrapper>();

        private LJUISound _powerFullSound;

        /// <summary>
        /// Active buff badges in seat order. OnUpdate only removes the front entry, so a badge that
        /// expires further back waits until it reaches the front.
        /// </summary>
        private List<BuffController> _buffControllers = new List<BuffController>();
        /// <summary>
        /// World positions of the four seat placeholders, read by GetSeatWorldPositon when a badge
        /// moves into or up a seat.
        /// </summary>
        private List<Transform> _seatPosition = new List<Transform>();

        /// <summary>
        /// Item buttons for item index 0 and 1 in the LJUIDataFight item events; _props1's position
        /// is also the start point for quick-use badges.
        /// </summary>
        private PropsWrapper _props1 = new PropsWrapper();
        private PropsWrapper _props2 = new PropsWrapper();

        private BossWrapper _boss = new BossWrapper();

        #endregion

        #region member field

        /// <summary>
        /// Config and player data filled in by OnDataQuery; FillBossData, GetPropsDurationTime and
        /// GetDtHero read them without null checks, so they are only used after FillData has run.
        /// </summary>
        private LJDtMonsterCfg _monsterCfg;
        private LJDtModelCfg _modelCfg;
        private LJDtBattleSkillCfg _battleSkillCfg;
        private LJDtPlayerMe _playerMe;

        /// <summary>
        /// Source of the assist hero list used by GetDtHero. It is only requested in non-virtual
        /// fights, and only FillHeroData, which runs in that branch, reaches it.
        /// </summary>
        private LJDtMazeLogic _maze;

        /// <summary>
        /// Slot numbers (1 to 10) of the pending swap, set in OnSlotHappen. OnHeroChangeReplay uses
        /// these instead of the indices it is passed.
        /// </summary>
        private int _curSourceSlotIndex = 0;
        private int _curTargetSlotIndex = 0;

        private Animation _anim;

        /// <summary>
        /// Set by OnFightStart and cleared by the end and over events; it is only used to pick the
        /// FightStop error when an item button is clicked.
        /// </summary>
        private bool _isFighting = false;

        private bool isStorySend = false;

        #endregion

        #region constructor method

        private int timeId = -1;

        public LJUIPanelMazeFightFiled(int id)
            : base(id) { }

        #endregion

        #region life cycle method
        /// <summary>
        /// Binds widgets and builds all hero, item and boss wrappers, then asks the data layer for
        /// the player, monster, battle skill and model configs. Each reply comes back through
        /// OnDataQuery.
        /// </summary>
        public override void IntialValues()
        {
            _copyObject = FindChild("LJUIButtonBuff1", cachedTransform, false).gameObject;
            _goSubHeroGroup = FindChild("2LJUIHeroIcon", cachedTransform, false).gameObject;

            _labelTime = FindWidget<LJUILabel>("LJUILabelFightStop");
            _btnPause = FindWidget<LJUIButton>("LJUIButtonFightStop");
            _btnSwitch = FindWidget<LJUIToggleButton>("LJUIToggleConatract");
            _powerFullSound = FindWidget<LJUISound>("LJUIPowerFull");

            _btnPause.AddMsgHandler(OnClickBtnPause);
            _btnSwitch.AddMsgHandler(OnClickBtnSwitch);

            // The same GameObject1 container that FindHeroWidget uses for main slots in boss
            // fights. Its Animation holds the MazeFightOn and MazeFightOff clips driven by the
            // switch button, and WrapMode.Once makes each clip play through a single time.
            Transform go = FindChild("GameObject1", cachedTransform);
            _anim = go.GetComponent<Animation>();
            _anim.wrapMode = WrapMode.Once;
            FindHeroWidget();
            FindPropsWidget();
            FindBossWidget();
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtCfgMonster, OnDataQuery, new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtCfgBattleSkill, OnDataQuery, new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtCfgModel, OnDataQuery, new LJData.QPAll()));
        }

        /// <summary>
        /// While the base panel's scale transition is unfinished, only delayDestroy is flagged and
        /// nothing is released. Otherwise the shared fight data is reset, every wrapper releases
        /// its widgets, the lists are nulled, and base.Destroy runs last.
        /// </summary>
        public override void Destroy()
        {
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            // Resets the LJUIDataFight singleton whose events Show subscribed to.
            LJUIDataFight.Instance.Reset();

            _copyObject = null;
            _goSubHeroGroup = null;
            _labelTime = null;
            _btnPause = null;
            _btnSwitch = null;
            _powerFullSound = null;
            _playerMe = null;
            _maze = null;
            _monsterCfg = null;
            _modelCfg = null;
            _battleSkillCfg = null;
            _playerMe = null;
            _maze = null;

            if (_mainHeroWrappers != null)
            {
                for (int i = 0; i < _mainHeroWrappers.Count; i++)
                {
                    _mainHeroWrappers[i].Release();
                }
                _mainHeroWrappers.Clear();
                _mainHeroWrappers = null;
            }

            if (_subHeroWrappers != null)
            {
                for (int i = 0; i < _subHeroWrappers.Count; i++)
                {
                    _subHeroWrappers[i].Release();
                }
                _subHeroWrappers.Clear();
                _subHeroWrappers = null;
            }

            // Releasing a controller also destroys its cloned badge object and closes the buff
            // tips panel.
            if (_buffControllers != null)
            {
                for (int i = 0; i < _buffControllers.Count; i++)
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
            base.Destroy();
        }

        /// <summary>
        /// Boss fights put main slots under GameObject1 and other fights under GameObject2, and the
        /// unused container is hidden. Main slots 1 to 5 are searched inside the chosen container,
        /// while substitute slots 6 to 10 are searched from the panel root. Each slot's user data
        /// is its slot number as a string, which OnSlotHappen parses back.
        /// </summary>
        private void FindHeroWidget()
        {
            Transform box1 = FindChild("GameObject1", cachedTransform);
            Transform box2 = FindChild("GameObject2", cachedTransform);
            int bossId = LJUIDataMazePrepare.Instance.CurBossId;

            Transform box = null;
            if (bossId > 0)
            {
                box = box1;
                NGUITools.SetActiveSelf(box2.gameObject, false);
            }
            else
            {
                box = box2;
                NGUITools.SetActiveSelf(box1.gameObject, false);
            }

            for (int i = 1; i <= 5; i++)
            {
                HeroWrapper wrapper = new HeroWrapper();
                wrapper.Go = FindChild("LJUIButtonSelectHero" + i, box, false).gameObject;

                wrapper.GoPowerFullFrame = FindChild("TX_NuqiLow" + i, box, false).gameObject;
                wrapper.GoSecondPowerFullFrame = FindChild("TX_NuqiHigh" + i, box, false).gameObject;
                wrapper.GoPowerFullItem = FindChild("TX_Power" + i, box, false).gameObject;
                wrapper.GoClickPowerFrame = FindChild("TX_NuqiE" + i, box, false).gameObject;
                wrapper.GoBloodWorryFrame = FindChild("TX_hongse" + i, box, false).gameObject;
                wrapper.GoBloodWorryItem = FindChild("TX_hongsexuelianghigh" + i, box, false).gameObject;


                wrapper.IconPhoto = FindWidget<LJUIImage>("LJUIImageHeroIcon" + i, box, true);
                wrapper.IconQuality = FindWidget<LJUIImage>("LJUIImageSide" + i, box, true);
                wrapper.IconMpBg = FindWidget<LJUIImage>("LJUIImageForeMpBg" + i, box, true);
                wrapper.IconCoolDown = FindWidget<LJUIImage>("LJUIImageCoolinq" + i, box, true);
                wrapper.IconLock = FindWidget<LJUIImage>("LJUIPanleShadeBack" + i, box, true);

                wrapper.BarHp = FindWidget<LJUIProgressBar>("LJUIProgressHeroHp" + i, box, true);
                wrapper.BarMp = FindWidget<LJUIProgressBar>("LJUIProgressHeroMp" + i, box, true);

                wrapper.Slot = FindWidget<LJUISlot>("LJUIButtonSelectHero" + i, box, false);
                wrapper.Slot.SetUserData(i.ToString());
                wrapper.Slot.AddMsgHandler(OnSlotHappen);
                // Main slots accept interaction only in boss fights that have more than five fight
                // heroes, that is, when substitutes exist. For example, 7 heroes make them
                // available and 5 leave them unavailable.
                if (bossId > 0)
                {

                    if (LJUIDataMaze.Instance.FightHeroId.Count > 5)
                    {
                        wrapper.Slot.SetAvailable(true);
                    }
                    else
                    {
                        wrapper.Slot.SetAvailable(false);
                    }
                }
                else
                {
                    wrapper.Slot.SetAvailable(false);
                }

                // Star images are named by star number first, then slot number; for slot 3 the
                // second star is "2LJUIImageStar3".
                for (int j = 1; j <= 5; j++)
                {
                    string imageName = j + "LJUIImageStar" + i;
                    wrapper.IconStar[j - 1] = FindWidget<LJUIImage>(imageName, box, true);
                }
                // Per-slot star table name, re-laid out in HeroWrapper.FillData after the star
                // count changes.
                wrapper.TableName = "LJUIStar" + i;
                _mainHeroWrappers.Add(wrapper);
            }

            // Substitute slots get the same widgets from the panel root, but no SetAvailable call
            // is made for them here.
            for (int i = 6; i <= 10; i++)
            {
                HeroWrapper wrapper = new HeroWrapper();
                wrapper.Go = FindChild("LJUIButtonSelectHero" + i, cachedTransform, false).gameObject;

                wrapper.GoPowerFullFrame = FindChild("TX_NuqiLow" + i, cachedTransform, false).gameObject;
                wrapper.GoSecondPowerFullFrame = FindChild("TX_NuqiHigh" + i, cachedTransform, false).gameObject;
                wrapper.GoPowerFullItem = FindChild("TX_Power" + i, cachedTransform, false).gameObject;
                wrapper.GoClickPowerFrame = FindChild("TX_NuqiE" + i, cachedTransform, false).gameObject;
                wrapper.GoBloodWorryFrame = FindChild("TX_hongse" + i, cachedTransform, false).gameObject;
                wrapper.GoBloodWorryItem = FindChild("TX_hongsexuelianghigh" + i, cachedTransform, false).gameObject;

                wrapper.IconPhoto = FindWidget<LJUIImage>("LJUIImageHeroIcon" + i);
                wrapper.IconQuality = FindWidget<LJUIImage>("LJUIImageSide" + i);
                wrapper.IconMpBg = FindWidget<LJUIImage>("LJUIImageForeMpBg" + i);
                wrapper.IconCoolDown = FindWidget<LJUIImage>("LJUIImageCoolinq" + i);
                wrapper.IconLock = FindWidget<LJUIImage>("LJUIPanleShadeBack" + i);

                wrapper.BarHp = FindWidget<LJUIProgressBar>("LJUIProgressHeroHp" + i);
                wrapper.BarMp = FindWidget<LJUIProgressBar>("LJUIProgressHeroMp" + i);

                wrapper.Slot = FindWidget<LJUISlot>("LJUIButtonSelectHero" + i, cachedTransform, false);
                wrapper.Slot.SetUserData(i.ToString());
                wrapper.Slot.AddMsgHandler(OnSlotHappen);

                for (int j = 1; j <= 5; j++)
                {
                    string imageName = j + "LJUIImageStar" + i;
                    wrapper.IconStar[j - 1] = FindWidget<LJUIImage>(imageName);
                }

                wrapper.TableName = "LJUIStar" + i;
                _subHeroWrappers.Add(wrapper);
            }
        }

        /// <summary>
        /// Binds the two item buttons to their click handlers, then hides the four buff seat
        /// placeholders and keeps their transforms, which serve only as target positions for
        /// badges.
        /// </summary>
        private void FindPropsWidget()
        {
            _props1.Go = FindChild("LJUIButtonProp1", cachedTransform, false).gameObject;
            _props1.ImgIcon = FindWidget<LJUIImage>("LJUIImageCircle1");
            _props1.ImgSide = FindWidget<LJUIImage>("LJUIImageFrame1");

            _props2.Go = FindChild("LJUIButtonProp2", cachedTransform, false).gameObject;
            _props2.ImgIcon = FindWidget<LJUIImage>("LJUIImageCircle2");
            _props2.ImgSide = FindWidget<LJUIImage>("LJUIImageFrame2");

            LJUIButton props1Btn = FindWidget<LJUIButton>("LJUIButtonProp1");
            LJUIButton props2Btn = FindWidget<LJUIButton>("LJUIButtonProp2");

            props1Btn.AddMsgHandler(OnClickBtnProps1);
            props2Btn.AddMsgHandler(OnClickBtnProps2);

            for (int i = 1; i <= BuffMaxCout; i++)
            {
                GameObject go = FindChild("LJUIButtonBuff" + i, cachedTransform, false).gameObject;
                NGUITools.SetActiveSelf(go, false);
                _seatPosition.Add(go.transform);
            }
        }

        /// <summary>
        /// Binds the boss name label, percentage label and HP bar; BossWrapper.SetHp writes both
        /// the label and the bar.
        /// </summary>
        void FindBossWidget()
        {
            _boss.Go = FindChild("LJUIImageTopBoss", cachedTransform, false).gameObject;
            _boss.LabelBossName = FindWidget<LJUILabel>("LJUILabelBossName");
            _boss.LabelBossHp = FindWidget<LJUILabel>("LJUILabelLeftProgress");
            _boss.BarBossHp = FindWidget<LJUIProgressBar>("LJUIProgressLeft");
        }


        /// <summary>
        /// Returns false without subscribing when the base Show fails. Otherwise it hooks every
        /// fight event, requests hero data (and maze logic outside virtual fights), hides pause in
        /// virtual fights, and calls OnFightStart directly so _isFighting is true as soon as the
        /// panel is shown.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }

            LJUIDataFight.Instance.OnFightTimeChange += new OnTimeChange(OnFightTimeChange);
            LJUIDataFight.Instance.OnHeroHpChange += new OnValueChange(OnHeroHpChange);
            LJUIDataFight.Instance.OnHeroMpChange += new OnValueChange(OnHeroMpChange);
            LJUIDataFight.Instance.OnWaitHeroMpChange += new OnValueChange(OnWaitHeroMpChange);
            LJUIDataFight.Instance.OnBossHpChange += new OnValueChange(OnBossHpChange);
            LJUIDataFight.Instance.OnSkillStateChange += new OnSkillStateChange(OnSkillStateChange);
            LJUIDataFight.Instance.OnSkillRelease += new OnSkillRelease(OnSkillRelease);
            LJUIDataFight.Instance.OnItemStateChange += new OnItemStateChange(OnPropsStateChange);
            LJUIDataFight.Instance.OnItemRelease += new OnItemRelease(OnPropsRelease);
            LJUIDataFight.Instance.OnItemInit += new OnItemInit(OnPropsInit);
            LJUIDataFight.Instance.OnGetPropsPosition += new OnGetPropsPosition(OnGetPropsPostion);
            LJUIDataFight.Instance.OnItemQuickUse += new OnItemQuickUse(OnPropsQuickUse);
            LJUIDataFight.Instance.OnHeroDead += new OnHeroDead(OnHeroDead);
            LJUIDataFight.Instance.OnHeroChangeReplay += new OnHeroChangeReplay(OnHeroChangeReplay);
            LJUIDataFight.Instance.OnHeroUnLock += new OnHeroUnLock(OnHeroUnLock);
            LJUIDataFight.Instance.OnFightEnd += new OnFightEnd(OnFightEnd);
            LJUIDataFight.Instance.OnFightStart += new OnFightStart(OnFightStart);
            LJUIDataFight.Instance.OnFightOver += OnFightOver;

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new LJDtPlayer.QPBase(), new LJDtPlayer.QPHero()));

            // Maze logic is skipped for virtual fights, matching OnDataQuery, which then does not
            // wait for _maze before calling FillData.
            if (LJUIHelperFight.Instance.FightType != LJFightType.VirtualFight)
            {

                LJGame.Instance.SendMessage(this, MsgTarget.Data,
            new LJMsgDtQuery(LJDataGlobal.IdDtMazeLogic, OnDataQuery, new LJDtMazeLogic.QPMazeLogicInfo()));

            }

            if (LJUIHelperFight.Instance.FightType == LJFightType.VirtualFight)
            {
                _btnPause.Visible = false;
            }

            OnFightStart();
            return true;
        }

        /// <summary>
        /// Each frame the hero wrappers ease their HP and MP bars toward their targets, and the
        /// buff badges count down.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
            for (int i = 0; i < _mainHeroWrappers.Count; i++)
            {
                _mainHeroWrappers[i].Update();
            }

            for (int i = 0; i < _subHeroWrappers.Count; i++)
            {
                _subHeroWrappers[i].Update();
            }

            // Only badge 0 can expire here. When its Update reports done, every later badge moves
            // up one seat, badge 0 is released and removed, and the loop breaks so the shifted
            // badges skip this frame. For example, badges in seats 0, 1, 2 become seats 0, 1 after
            // the front expires. The return values of later badges are ignored.
            for (int i = 0; i < _buffControllers.Count; i++)
            {
                if (i == 0)
                {
                    if (_buffControllers[0].Update())
                    {
                        //开始上移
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
                    _buffControllers[i].Update();
                }
            }
        }

        /// <summary>
        /// Shared reply callback for every data query; each reply is stored by its runtime type.
        /// Virtual fights need the four configs and player data, and other fights also need maze
        /// logic. Because Show queries player data again, a reply arriving after everything is
        /// already present calls FillData again, which rebuilds the whole display.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPlayerMe)
            {
                _playerMe = data as LJDtPlayerMe;
            }
            if (data is LJDtMazeLogic)
            {
                _maze = data as LJDtMazeLogic;
            }
            if (data is LJDtMonsterCfg)
            {
                _monsterCfg = data as LJDtMonsterCfg;
            }
            if (data is LJDtBattleSkillCfg)
            {
                _battleSkillCfg = data as LJDtBattleSkillCfg;
            }
            if (data is LJDtModelCfg)
            {
                _modelCfg = data as LJDtModelCfg;
            }
            if (LJUIHelperFight.Instance.FightType == LJFightType.VirtualFight)
            {
                if (_battleSkillCfg != null && _playerMe != null && _monsterCfg != null && _modelCfg != null)//来自虚拟副本
                {
                    FillData();
                }

            }
            else
            {
                if (_battleSkillCfg != null && _playerMe != null && _maze != null && _monsterCfg != null &&
          _modelCfg != null)
                {
                    FillData();
                }
            }
        }

        /// <summary>
        /// Hides all ten slots and resets pause, timer, switch and both item buttons to empty
        /// (FillData(0)). It then either fills the slots from the virtual battle's monsters or
        /// fills heroes and the boss bar from maze data.
        /// </summary>
        private void FillData()
        {

            for (int i = 0; i < _mainHeroWrappers.Count; i++)
            {
                _mainHeroWrappers[i].Clear();
            }

            for (int i = 0; i < _subHeroWrappers.Count; i++)
            {
                _subHeroWrappers[i].Clear();
            }

            _btnPause.Visible = true;
            _labelTime.Visible = true;
            _labelTime.SetText(string.Empty);

            // Toggle state true corresponds to the MazeFightOn clip in OnClickBtnSwitch.
            _btnSwitch.SetToggleState(true);
            _btnSwitch.Visible = true;

            _props1.FillData(0);
            _props2.FillData(0);

            // Virtual fights hide the boss bar and both item buttons and show monsters in the hero
            // slots.
            if (LJUIHelperFight.Instance.FightType == LJFightType.VirtualFight)
            {
                _btnSwitch.Visible = true;
                NGUITools.SetActiveSelf(this._boss.Go, false);
                _props1.SetVisible(false);
                _props2.SetVisible(false);
                this.FillVirtualData();
            }
            else
            {
                //boss战
                int bossId = LJUIDataMazePrepare.Instance.CurBossId;
                // In a boss fight the switch is shown, and the On clip played, only when more than
                // five fight heroes exist, so substitute slots are filled.
                if (bossId > 0)
                {
                    NGUITools.SetActiveSelf(this._boss.Go, true);  //显示boss栏

                    bool result = LJUIDataMaze.Instance.FightHeroId.Count > 5;//显示伙伴
                    if (result)
                    {
                        this._anim.Play("UIAnimation_MazeFightOn");
                    }

                    _btnSwitch.Visible = result;
                }
                else
                {
                    NGUITools.SetActiveSelf(this._boss.Go, false);  //不显示boss栏
                    _btnSwitch.Visible = false;
                }

                this.FillHeroData();
                this.FillBossData(bossId);
            }
            ResetNGUITable(_tableName);
        }

        /// <summary>
        /// The FightHeroId order decides placement: entries 0 to 4 go to main slots and entries 5
        /// and up to substitute slot i - 5. A list longer than ten is skipped entirely, which keeps
        /// the substitute index within 0 to 4. With 7 ids, substitutes 0 and 1 are filled and 2 to
        /// 4 stay hidden from the earlier Clear. An id that GetDtHero cannot resolve also leaves
        /// its slot hidden.
        /// </summary>
        private void FillHeroData()
        {
            if (LJUIDataMaze.Instance.FightHeroId.Count > 10)
            {
                return;
            }
            for (int i = 0; i < LJUIDataMaze.Instance.FightHeroId.Count; i++)
            {
                int heroId = LJUIDataMaze.Instance.FightHeroId[i];

                if (i <= 4)
                {

                    LJDtHero dtHero = GetDtHero(heroId);
                    if (dtHero != null)
                    {
                        _mainHeroWrappers[i].FillData(this, dtHero.Id, dtHero.Tab.IconResId, (byte)dtHero.Quality, dtHero.Level, (byte)dtHero.Star);
                    }
                }
                else
                {
                    LJDtHero dtHero = GetDtHero(heroId);
                    if (dtHero != null)
                    {
                        _subHeroWrappers[i - 5].FillData(this, dtHero.Id, dtHero.Tab.IconResId,
                              (byte)dtHero.Quality, dtHero.Level, (byte)dtHero.Star);
                    }
                }
     
            }
        }

        /// <summary>
        /// Follows boss id to monster tab, then monster ModelResId to model tab, and shows the
        /// model's name. It returns early, leaving the bar as FillData set it, when the id is not
        /// positive or a tab is missing.
        /// </summary>
        private void FillBossData(int bossId)
        {
            if (bossId <= 0)
            {
                return;
            }

            LJDtMonsterTab monsterTab = _monsterCfg.GetTab(bossId) as LJDtMonsterTab;
            if (monsterTab == null)
            {
                return;
            }
            LJDtModelTab modelTab = this._modelCfg.GetTab(monsterTab.ModelResId) as LJDtModelTab;
            if (modelTab != null)
            {
                NGUITools.SetActiveSelf(this._boss.Go, true);
                this._boss.FillData(modelTab.Name);

                //初始状态设置为1
                this._boss.SetHp(1f);
            }
        }

        /// <summary>
        /// Only runs when LJBattle.Instance is an LJVirtaulBattle. Monsters are placed in the same
        /// order and split as FillHeroData places heroes: the first five in main slots, the rest in
        /// substitute slot i - 5.
        /// </summary>
        private void FillVirtualData()
        {

            var battle = LJBattle.Instance as LJVirtaulBattle;
            if (battle != null)
            {
                var monsters = battle.GetMonsterTab();
                for (int i = 0; i < monsters.Count; i++)
                {
                    var monster = monsters[i];
                    if (i <= 4)
                    {
                        _mainHeroWrappers[i].FillData(this, monster.Id, monster.IconResId, monster.Quality, monster.Level, monster.Star);
                    }
                    else
                    {
                        _subHeroWrappers[i - 5].FillData(this, monster.Id, monster.IconResId, monster.Quality, monster.Level, monster.Star);
                    }
                }

            }
        }

        #endregion

        #region button callback method

        private void OnClickBtnPause(object obj)
        {
            LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.FightPause);
        }

        /// <summary>
        /// Stops the On clip first so the clip chosen from the toggle state starts cleanly: true
        /// plays On and false plays Off.
        /// </summary>
        private void OnClickBtnSwitch(object obj)
        {
            bool state = _btnSwitch.GetToggleState();
            _anim.Stop("UIAnimation_MazeFightOn");
            if (state)
            {
                _anim.Play("UIAnimation_MazeFightOn");
            }
            else
            {
                _anim.Play("UIAnimation_MazeFightOff");
            }
        }

        /// <summary>
        /// The click is always forwarded to the fight data as item 0 before any check. Afterwards
        /// an empty button (ItemId 0 after FillData(0), or -1 before any fill) shows UIEmpty, and a
        /// filled button outside a fight shows FightStop. The actual use comes back through
        /// OnItemRelease.
        /// </summary>
        private void OnClickBtnProps1(object obj)
        {
            LJUIDataFight.Instance.RaiseItemButtonClick(0);

            if (_props1.ItemId <= 0)
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.UIEmpty);
            }
            else if (!_isFighting)
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.FightStop);
            }
        }

        /// <summary>
        /// Same as the first item button, forwarded as item 1 and checked against _props2.
        /// </summary>
        private void OnClickBtnProps2(object obj)
        {
            LJUIDataFight.Instance.RaiseItemButtonClick(1);

            if (_props2.ItemId <= 0)
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.UIEmpty);
            }
            else if (!_isFighting)
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.FightStop);
            }
        }

        /// <summary>
        /// Handles the two slot operations. Attach is a drop of one slot onto another, and Click is
        /// a tap on a single slot. Slot numbers come from the string user data set in
        /// FindHeroWidget.
        /// </summary>
        private void OnSlotHappen(object obj)
        {
            LJUISlot slot = obj as LJUISlot;
            if (slot == null)
            {
                return;
            }

            //换人
            if (slot.GetOpType() == UISlot.SlotOperateType.Attach)
            {
                string sourceSlotIndexString = slot.GetSourceSlotUserData();
                string targetSlotIndexString = slot.GetMeSlotUserData();

                int sourceSlotIndex = Convert.ToInt32(sourceSlotIndexString);
                int targetSlotIndex = Convert.ToInt32(targetSlotIndexString);

                //区分是队伍1还是队伍2 主修还是副修

                HeroFightType sourceType = GetHeroFightType(sourceSlotIndex);
                HeroFightType targetType = GetHeroFightType(targetSlotIndex);

                HeroWrapper sourceHero = GetHeroBySlotIndex(sourceSlotIndex);
                HeroWrapper targetHero = GetHeroBySlotIndex(targetSlotIndex);

                // A swap needs one main and one substitute slot, an unlocked target, a living
                // source, and both slots enabled. Otherwise the drop is ignored with no request
                // sent.
                if (sourceType == targetType || targetHero.isLock)
                {
                    return;
                }

                if (sourceHero.IsDead() || !sourceHero.Slot.IsEnable() || !targetHero.Slot.IsEnable())
                {
                    return;
                }

                // Both slots stay locked until the server reply. OnHeroChangeReplay unlocks them
                // on failure, and the stored slot numbers tell it which wrappers to swap.
                sourceHero.SetLock(true);
                targetHero.SetLock(true);

                this._curSourceSlotIndex = sourceSlotIndex;
                this._curTargetSlotIndex = targetSlotIndex;

                //发送出事件 听服务器的回调
                if (sourceType == HeroFightType.Main)
                {
                    // The main-group index is always passed first, whichever way the drag went.
                    // Dragging slot 7 onto slot 2 and dragging slot 2 onto slot 7 both raise
                    // RaiseHeroChange(1, 1).
                    LJUIDataFight.Instance.RaiseHeroChange(ConvertSlotIndexToHeroIndex(sourceSlotIndex),
                                              ConvertSlotIndexToHeroIndex(targetSlotIndex));

                }
                else
                {
                    LJUIDataFight.Instance.RaiseHeroChange(ConvertSlotIndexToHeroIndex(targetSlotIndex),
                                              ConvertSlotIndexToHeroIndex(sourceSlotIndex));
                }
            }

            //点击技能
            if (slot.GetOpType() == UISlot.SlotOperateType.Click)
            {

                // A locked slot ignores taps. Only main slots raise a skill click, with a
                // zero-based index, so slot 3 becomes 2, and taps on substitutes do nothing.
                int index = Convert.ToInt32(slot.GetMeSlotUserData());
                HeroWrapper sourceHero = GetHeroBySlotIndex(index);

                if (sourceHero.isLock)
                {
                    return;
                }

                HeroFightType type = GetHeroFightType(index);


                if (type == HeroFightType.Main)
                {
                    LJUIDataFight.Instance.RaiseSkillButtonClick(index - 1);
                }
            }
        }

        /// <summary>
        /// Maps slot numbers 1 to 5 and 6 to 10 to zero-based index 0 to 4 within their group; slot
        /// 8 becomes 2.
        /// </summary>
        private int ConvertSlotIndexToHeroIndex(int slotIndex)
        {
            if (slotIndex <= 5)
            {
                slotIndex -= 1;
                return slotIndex;
            }
            else
            {
                slotIndex -= 5;
                slotIndex -= 1;
                return slotIndex;
            }
        }


        /// <summary>
        /// Uses the same mapping as ConvertSlotIndexToHeroIndex to pick the wrapper. A slot number
        /// outside 1 to 10 makes the List indexer throw ArgumentOutOfRangeException.
        /// </summary>
        private HeroWrapper GetHeroBySlotIndex(int slotIndex)
        {
            if (slotIndex <= 5)
            {
                slotIndex -= 1;
                return _mainHeroWrappers[slotIndex];
            }
            else
            {
                slotIndex -= 5;
                slotIndex -= 1;
                return _subHeroWrappers[slotIndex];
            }
        }

        private HeroFightType GetHeroFightType(int index)
        {
            if (index <= 5)
            {
                return HeroFightType.Main;
            }
            else
            {
                return HeroFightType.Sub;
            }
        }

        #endregion

        #region data callback method

        /// <summary>
        /// Negative seconds are clamped to 0, then split into minutes and seconds with at least two
        /// digits each. For example, 125 becomes "02 : 05" and 6000 becomes "100 : 00".
        /// </summary>
        private void OnFightTimeChange(int time)
        {
            if (time < 0)
            {
                time = 0;
            }

            //切成分和秒
            int min = time / 60;
            int second = time - min * 60;


            string s = string.Format("{0:D2} : {1:D2}", min, second);

            if (_labelTime != null)
            {
                _labelTime.SetText(s);
            }

        }

        /// <summary>
        /// The value is the HP fraction from 0 to 1 and becomes the bar's easing target. The red
        /// warning shows for 0 &lt; value ≤ 0.2 (for example 0.15) and hides above 0.2 (for example
        /// 0.35). At exactly 0 the warning is left as it is, and SetDead hides it when the death
        /// event arrives.
        /// </summary>
        private void OnHeroHpChange(int index, float value)
        {
            if (_mainHeroWrappers.Count == 0)
            {
                return;
            }
            _mainHeroWrappers[index].NextHp = value;
            if (value <= 0.2f && value > 0f)
            {
                if (!_mainHeroWrappers[index].GoBloodWorryFrame.activeSelf)
                {
                    UIUtils.SetActive(_mainHeroWrappers[index].GoBloodWorryFrame, true);
                }
                if (!_mainHeroWrappers[index].GoBloodWorryItem.activeSelf)
                {
                    UIUtils.SetActive(_mainHeroWrappers[index].GoBloodWorryItem, true);
                }
            }
            else if (value > 0.2f)
            {
                if (_mainHeroWrappers[index].GoBloodWorryFrame.activeSelf)
                {
                    UIUtils.SetActive(_mainHeroWrappers[index].GoBloodWorryFrame, false);
                }
                if (_mainHeroWrappers[index].GoBloodWorryItem.activeSelf)
                {
                    UIUtils.SetActive(_mainHeroWrappers[index].GoBloodWorryItem, false);
                }
            }
        }

        /// <summary>
        /// The value is total MP across three tiers, from 0 to 3. IsFullMp reads the previous
        /// NextMp, so the sound plays only when MP crosses from below 1 to at least 1; this check
        /// must come before NextMp is overwritten. For example, 0.8 then 1.2 plays it, and 1.2 then
        /// 1.5 does not. At 3 or more the second full frame is shown.
        /// </summary>
        private void OnHeroMpChange(int index, float value)
        {
            if (_mainHeroWrappers.Count == 0)
            {
                return;
            }
            if (!_mainHeroWrappers[index].IsFullMp() && value >= 1f)
            {
                if (_powerFullSound != null)
                {
                    _powerFullSound.Play();
                }
            }

            if (value >= 3)
            {
                _mainHeroWrappers[index].PlayFullNuqi();

            }

            _mainHeroWrappers[index].NextMp = value;
        }

        /// <summary>
        /// Same tier, sound and full-frame logic as OnHeroMpChange, applied to the substitute
        /// slots.
        /// </summary>
        private void OnWaitHeroMpChange(int index, float value)
        {
            if (this._subHeroWrappers == null || this._subHeroWrappers.Count == 0)
            {
                return;
            }


            if (!_subHeroWrappers[index].IsFullMp() && value >= 1f)
            {
                if (_powerFullSound != null)
                {
                    _powerFullSound.Play();
                }
            }

            if (value >= 3)
            {
                _subHeroWrappers[index].PlayFullNuqi();

            }
            _subHeroWrappers[index].NextMp = value;
        }

        /// <summary>
        /// The boss bar is single, so the index is ignored.
        /// </summary>
        private void OnBossHpChange(int index, float value)
        {
            _boss.SetHp(value);
        }

        /// <summary>
        /// Disable hides both full-MP frames and the power item, while Enable shows the first
        /// frame, hides the release frame, and notifies the guide manager with the hero index.
        /// </summary>
        private void OnSkillStateChange(int index, LJUISkillState skillState)
        {
            if (_mainHeroWrappers.Count == 0)
            {
                return;
            }

            if (skillState == LJUISkillState.Disable)
            {
                _mainHeroWrappers[index].StopNuqi();
            }
            if (skillState == LJUISkillState.Enable)
            {
                _mainHeroWrappers[index].PlayNuqi();

                LJUIUtils.Instance.SendMsgToGuideManager(GuideTriggerType.EmergyFull, index.ToString());
            }
        }

        /// <summary>
        /// Shows the release frame for the hero whose skill fired and notifies the guide manager
        /// with its index.
        /// </summary>
        private void OnSkillRelease(int index)
        {
            if (_mainHeroWrappers.Count == 0) return;
            _mainHeroWrappers[index].PlayNuqiExplode();

            LJUIUtils.Instance.SendMsgToGuideManager(GuideTriggerType.OnReleaseSkill, index.ToString());

        }

        /// <summary>
        /// Greys or restores the icon of item button 0 or 1. A missing cachedTransform means the
        /// panel is gone, so nothing is touched.
        /// </summary>
        private void OnPropsStateChange(int index, LJUIItemState itemState)
        {

            //界面消失
            if (this.cachedTransform == null)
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
        /// OnPropsUse must run first because it reads the button's ItemId to create the badge, and
        /// OnPropsInit(index, 0) then empties the button.
        /// </summary>
        private void OnPropsRelease(int index)
        {
            OnPropsUse(index);

            OnPropsInit(index, 0);
        }

        /// <summary>
        /// Returns the world position of item button 0 only; any other index, or a missing button,
        /// yields Vector3.zero.
        /// </summary>
        private void OnGetPropsPostion(int index, out Vector3 pos)
        {
            if (index == 0 && _props1 != null && _props1.Go != null)
            {
                pos = _props1.Go.transform.position;
            }
            else
            {
                pos = Vector3.zero;
            }
        }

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
        /// Handles an item used without its button. The badge always starts from item button 0's
        /// position. When all four seats are taken the method returns before CombineExistBuff runs,
        /// so an existing badge for the same item is not extended either. A duration of 0 creates
        /// no badge.
        /// </summary>
        private void OnPropsQuickUse(int itemId)
        {
            int seat = GetSuitableSeat();
            if (seat == -1)
            {
                return;
            }
            float time = GetPropsDurationTime(itemId);

            Vector3 beginPosition = _props1.Go.transform.position;
            if (time > 0 && !CombineExistBuff(itemId, time))
            {
                BuffController controller = new BuffController();
                PropsWrapper props = CreateBuffObject();
                controller.MoveEnter(this, props, beginPosition, seat, itemId, time);
                _buffControllers.Add(controller);
            }
        }

        /// <summary>
        /// allDead stays true only when no main wrapper is already marked dead. This wrapper's
        /// SetDead runs after the check, so in a boss fight the first death sends the guide event
        /// pointing from substitute slot 0 to the dying slot. The substitute list always holds five
        /// wrappers after FindHeroWidget, so the Count test only fails after Destroy.
        /// </summary>
        private void OnHeroDead(int index)
        {
            bool allDead = true;
            for (int i = 0; i < _mainHeroWrappers.Count; i++)
            {
                if (_mainHeroWrappers[i].IsDead())
                {
                    allDead = false;
                }
            }

            int bossId = LJUIDataMazePrepare.Instance.CurBossId;
            if (allDead && _subHeroWrappers.Count != 0 && bossId != 0)
            {
                Singleton<LJGuideEventManager>.GetSingleton.OnHeroDeadInDungeonBoss(_subHeroWrappers[0].Go.transform, _mainHeroWrappers[index].Go.transform);
            }

            if (_mainHeroWrappers.Count == 0)
            {
                return;
            }

            _mainHeroWrappers[index].SetDead();
        }

        /// <summary>
        /// The mainIndex and subIndex arguments are not used; the wrappers come from the slot
        /// numbers stored in OnSlotHappen. On failure both locks are released. On success the locks
        /// stay set, because FillData hides the lock icon but leaves isLock and slot availability
        /// unchanged until OnHeroUnLock.
        /// </summary>
        private void OnHeroChangeReplay(int mainIndex, int subIndex, bool result)
        {
            HeroWrapper mainHero = GetHeroBySlotIndex(_curSourceSlotIndex);
            HeroWrapper subHero = GetHeroBySlotIndex(_curTargetSlotIndex);


            if (!result)
            {
                mainHero.SetLock(false);
                subHero.SetLock(false);
            }

            if (result)
            {
                //原先mainHero的数据
                bool mainDead = mainHero.IsDead();
                int mainHeroId = mainHero.HeroId;
                int mainHeroIconId = mainHero.HeroIconId;
                int mainHeroQulity = mainHero.HeroQuality;
                int mainHeroLevel = mainHero.HeroLevel;
                int mainHeroStar = mainHero.HeroStar;
                float mainHp = mainHero.BarHp.GetValue();
                float mainMp = mainHero.BarMp.GetValue();
                int mainState = mainHero.MpState;
                float mainNextHp = mainHero.NextHp;
                float mainNextMp = mainHero.NextMp;

                //赋值 
                bool subDead = subHero.IsDead();
                int subHeroId = subHero.HeroId;
                int subHeroIconId = subHero.HeroIconId;
                int subHeroQulity = subHero.HeroQuality;
                int subHeroLevel = subHero.HeroLevel;
                int subHeroStar = subHero.HeroStar;
                float subHp = subHero.BarHp.GetValue();
                float subMp = subHero.BarMp.GetValue();
                int subState = subHero.MpState;
                float subNextHp = subHero.NextHp;
                float subNextMp = subHero.NextMp;

                // After FillData the copied bar values, MP tier and targets are restored, and
                // Update runs one easing step right away with them.
                mainHero.FillData(this, subHeroId, subHeroIconId, subHeroQulity, subHeroLevel, subHeroStar);
                mainHero.BarHp.SetValue(subHp);
                mainHero.BarMp.SetValue(subMp);
                mainHero.MpState = subState;
                mainHero.NextHp = subNextHp;
                mainHero.NextMp = subNextMp;
                mainHero.Update(); //消除timeline
                // SetDead greys the icon and zeroes the targets. The living branch clears any dead
                // flag the slot held before, and FillData has already removed the grey.
                if (subDead)
                {
                    mainHero.SetDead();
                }
                else
                {
                    mainHero.SetIsDead(subDead);
                }


                subHero.FillData(this, mainHeroId, mainHeroIconId, mainHeroQulity, mainHeroLevel, mainHeroStar);
                subHero.BarHp.SetValue(mainHp);
                subHero.BarMp.SetValue(mainMp);
                subHero.MpState = mainState;
                subHero.NextHp = mainNextHp;
                subHero.NextMp = mainNextMp;
                subHero.Update(); //消除timeline
                if (mainDead == true)
                {
                    subHero.SetDead();
                }
                else
                {
                    subHero.SetIsDead(mainDead);
                }

                //替换后播放语音，临时添加
                LJDtHeroTab tab = LJUIUtils.Instance.GetHeroTab(subHero.HeroId);
                PlayVoice(tab.ChooseVoice);

                //替换后发送引导消息(不出现)
                if (LJGlobal.guiderTargetObj != null && LJGlobal.isGuider)
                {
                    Singleton<LJGuideEventManager>.GetSingleton.OnClick(cachedTransform.gameObject);
                }
            }
        }

        /// <summary>
        /// Each call creates a new LJSound and plays it from the load callback; the lambda keeps a
        /// reference to that instance until loading finishes.
        /// </summary>
        private void PlayVoice(int soundId)
        {
            var voice = new LJSound();

            voice.Load(soundId, () => { voice.Play(); });
        }


        /// <summary>
        /// Indices are zero-based within each group; this is where a successful swap's locks are
        /// released.
        /// </summary>
        private void OnHeroUnLock(int mainIndex, int subIndex)
        {
            _mainHeroWrappers[mainIndex].SetLock(false);
            _subHeroWrappers[subIndex].SetLock(false);
        }

        /// <summary>
        /// Marks the fight as running, which changes item button feedback, and sends the
        /// start-fight story trigger with a constant id rather than CurBossId.
        /// </summary>
        private void OnFightStart()
        {
            _isFighting = true;

            StoryTriggerType storyType = StoryTriggerType.StartFight;
            int bossId = 10000;

            LJUIUtils.Instance.SendMsgToStoryManager(storyType, bossId);
        }

        private void OnFightEnd()
        {
            _isFighting = false;
        }

        private void OnFightOver()
        {
            _isFighting = false;
        }

        /// <summary>
        /// Toggles the buff tips panel through the shared skillTipsPanelShow flag. When the panel
        /// is closed, the badge is found by the id in its button user data, and the item
        /// description, badge position and widget bounds size are stored in LJUIDataHero before the
        /// panel opens. When the panel is open, any badge click closes it.
        /// </summary>
        private void OnClickBuff(object obj)
        {
            if (!LJUIDataHero.Instance.skillTipsPanelShow)
            {
                if (obj is LJUIButton)
                {
                    LJUIButton btn = obj as LJUIButton;
                    int btnIndex = Convert.ToInt32(btn.userData);
                    BuffController controller = GetBuffController(btnIndex);
                    if (controller != null)
                    {
                        LJDtPItemTab itemTab = LJUIUtils.Instance.GetItemTab(controller.ItemID);
                        if (itemTab != null)
                        {
                            LJUIDataHero.Instance.buffDesc = itemTab.Desc;
                            LJUIDataHero.Instance.isBuffTips = true;
                            LJUIDataHero.Instance.skillTipsLocation = controller.Props.Go.transform.position;
                            LJUIDataHero.Instance.skillTipsOffset = NGUIMath.CalculateRelativeWidgetBounds(controller.Props.Go.transform).size;
                            LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.FightSkillTips, false, false, false);

                            LJUIDataHero.Instance.skillTipsPanelShow = true;
                        }
                    }
                }
            }
            else
            {
                LJUIDataHero.Instance.skillTipsPanelShow = false;
                LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)LJUIDefine.PanelId.FightSkillTips));
            }
        }

        /// <summary>
        /// Same badge flow as OnPropsQuickUse, but the item and start position come from button 0
        /// or 1. With no free seat nothing happens, and no existing badge is extended.
        /// </summary>
        private void OnPropsUse(int index)
        {
            int seat = GetSuitableSeat();
            if (seat != -1)
            {
                if (index == 0)
                {
                    int itemID = this._props1.ItemId;
                    float time = GetPropsDurationTime(itemID);
                    Vector3 beginPngosition = _props1.Go.transform.position;
                    if (time > 0 && !CombineExistBuff(itemID, time))
                    {
                        BuffController controller = new BuffController();
                        PropsWrapper props = CreateBuffObject();
                        controller.MoveEnter(this, props, beginPngosition, seat, itemID, time);
                        _buffControllers.Add(controller);
                        //新产生一个道具铭牌
                    }

                }
                if (index == 1)
                {
                    int itemID = this._props2.ItemId;
                    float time = GetPropsDurationTime(itemID);
                    Vector3 beginPngosition = _props2.Go.transform.position;
                    if (time > 0 && !CombineExistBuff(itemID, time))
                    {
                        BuffController controller = new BuffController();
                        PropsWrapper props = CreateBuffObject();
                        controller.MoveEnter(this, props, beginPngosition, seat, itemID, time);
                        _buffControllers.Add(controller);
                        //新产生一个道具铭牌
                    }

                }
            }
        }

        /// <summary>
        /// Extends the first badge with the same item. Adding to both DurationTime and CDTime keeps
        /// the countdown consistent: a 10 s badge with 4 s left (fill 0.6) given 10 s more becomes
        /// 20 s with 14 s left (fill 0.3).
        /// </summary>
        private bool CombineExistBuff(int itemId, float durationTime)
        {
            for (int i = 0; i < this._buffControllers.Count; i++)
            {
                if (this._buffControllers[i].ItemID == itemId)
                {
                    this._buffControllers[i].DurationTime += durationTime;
                    this._buffControllers[i].CDTime += durationTime;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Duration is the EndTime of the item's battle skill. A missing item or skill tab yields
        /// 0, which every caller treats as no badge, and this also keeps BuffController.Update from
        /// dividing by zero.
        /// </summary>
        private float GetPropsDurationTime(int itemId)
        {
            var itemTab = LJUIUtils.Instance.GetItemTab(itemId);
            if (itemTab == null)
            {
                return 0f;
            }

            var skillTab = _battleSkillCfg.GetTab(itemTab.BattleSkillId) as LJDtBattleSkillTab;
            if (skillTab == null)
            {
                return 0f;
            }

            return skillTab.EndTime;
        }
        #endregion

        #region controller method

        /// <summary>
        /// Linear search by badge id; returns null when the badge was already removed, and
        /// OnClickBuff then does nothing.
        /// </summary>
        private BuffController GetBuffController(int buttonId)
        {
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
        /// Lowest free seat from 0 to 3, or -1 when all four are taken; with seats 0 and 2 occupied
        /// it returns 1.
        /// </summary>
        private int GetSuitableSeat()
        {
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

        /// <summary>
        /// A seat is free when no active controller claims it.
        /// </summary>
        private bool CheckSeatIsEmpty(int seatIndex)
        {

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
        /// Clones the badge template, binds its icon, frame and cooldown images, and gives the
        /// button the next id as user data. The button is looked up under the copied object's name,
        /// which carries the (Clone) suffix.
        /// </summary>
        private PropsWrapper CreateBuffObject()
        {
            InvalidButtonId++;

            PropsWrapper newWrapper = new PropsWrapper();

            newWrapper.Go = UIUtils.CopyObject(_copyObject);
            newWrapper.ImgIcon = FindWidget<LJUIImage>("LJUIImageBuff1", newWrapper.Go.transform, false);
            newWrapper.ImgSide = FindWidget<LJUIImage>("LJUIImageBuffSide1", newWrapper.Go.transform, false);
            newWrapper.ImgCD = FindWidget<LJUIImage>("LJUIImageBuffShade1", newWrapper.Go.transform, false);
            newWrapper.ButtonId = this.InvalidButtonId;
            LJUIButton btn = FindWidget<LJUIButton>("LJUIButtonBuff1(Clone)", newWrapper.Go.transform, false);
            btn.AddMsgHandler(OnClickBuff);
            btn.userData = InvalidButtonId.ToString();
            NGUITools.SetActiveChildren(newWrapper.Go, true);
            return newWrapper;
        }


        /// <summary>
        /// Protected so the nested BuffController can place badges; the valid seat range is 0 to 3.
        /// </summary>
        protected Vector3 GetSeatWorldPositon(int seatIndex)
        {
            return _seatPosition[seatIndex].transform.position;
        }


        /// <summary>
        /// Assist heroes listed in the maze logic take priority over the player's own heroes with
        /// the same id. Maze logic must be loaded, because IsAssistHero reads _maze.
        /// </summary>
        private LJDtHero GetDtHero(int heroId)
        {
            LJDtHero dtHero = null;
            if (IsAssistHero(heroId))
            {
                dtHero = GetAssistHero(heroId);
            }
            else
            {
                dtHero = _playerMe.GetHero(heroId);
            }
            return dtHero;
        }

        private bool IsAssistHero(int heroId)
        {
            if (_maze.AssistHero == null)
            {
                return false;

            }
            for (int i = 0; i < _maze.AssistHero.Count; i++)
            {
                if (_maze.AssistHero[i].Id == heroId)
                {
                    return true;
                }
            }
            return false;
        }

        private LJDtHero GetAssistHero(int heroId)
        {
            if (_maze.AssistHero == null)
            {
                return null;
            }
            for (int i = 0; i < _maze.AssistHero.Count; i++)
            {
                if (_maze.AssistHero[i].Id == heroId)
                {
                    return _maze.AssistHero[i];
                }
            }
            return null;
        }

        #endregion

        private void SendStoryTrigger(object obj)
        {
            var battle = LJBattle.Instance as LJDungeonsBattle;
            if (battle != null && battle.IsVirtualBattle)
            {
                StoryTriggerType storyType = StoryTriggerType.EnterScreen;
                int bossId = 10000;

                LJUIUtils.Instance.SendMsgToStoryManager(storyType, bossId);
            }
        }

        #region hero wrapper class

        /// <summary>
        /// One hero slot: cached identity for swapping, widget references, HP and MP targets that
        /// Update eases toward, a 1 to 3 MP tier shown by colour, and lock and death flags.
        /// </summary>
        private class HeroWrapper
        {
            /// <summary>
            /// 英雄Id
            /// </summary>
            public int HeroId;

            /// <summary>
            /// 英雄头像id
            /// </summary>
            public int HeroIconId;

            /// <summary>
            /// 英雄品阶
            /// </summary>
            public int HeroQuality;

            /// <summary>
            /// 英雄等级
            /// </summary>
            public int HeroLevel;

            public int HeroStar;

            /// <summary>
            /// Current MP tier from 1 to 3; BarMp shows only the fraction within this tier.
            /// </summary>
            public int MpState = 1;

            /// <summary>
            /// Target MP in tier units from 0 to 3, set by the MP events; IsFullMp compares it with
            /// 1.
            /// </summary>
            public float NextMp;

            /// <summary>
            /// Target HP fraction from 0 to 1, approached by UpdateHp.
            /// </summary>
            public float NextHp;

            public GameObject GoBloodWorryFrame;
            public GameObject GoBloodWorryItem;

            public GameObject GoPowerFullFrame;

            public GameObject GoSecondPowerFullFrame;

            public GameObject GoPowerFullItem;
            public GameObject Go;

            public GameObject GoClickPowerFrame;

            public LJUISlot Slot;

            /// <summary>
            /// 血条
            /// </summary>
            public LJUIProgressBar BarHp;

            /// <summary>
            /// 蓝条
            /// </summary>
            public LJUIProgressBar BarMp;

            /// <summary>
            /// 英雄头像
            /// </summary>
            public LJUIImage IconPhoto;

            /// <summary>
            /// 英雄框
            /// </summary>
            public LJUIImage IconQuality;

            public LJUIImage IconMpBg;

            public LJUIImage[] IconStar = new LJUIImage[5];
            /// <summary>
            /// 冷却圈
            /// </summary>
            public LJUIImage IconCoolDown;

            /// <summary>
            /// 战斗英雄面板锁定
            /// </summary>
            public LJUIImage IconLock;

            public string TableName;

            /// <summary>
            /// 是否替换中
            /// </summary>
            public bool isChanging;

            /// <summary>
            /// 替换锁定等待时间
            /// </summary>
            public float waitTime;

            /// <summary>
            /// 是否锁住
            /// </summary>
            public bool isLock;

            /// <summary>
            /// 是否死亡
            /// </summary>

            private bool _isDead = false;

            /// <summary>
            /// Tier colours: white for tier 1, orange for tier 2, red for tier 3. In UpdateMp the
            /// previous tier's colour is shown behind the bar.
            /// </summary>
            private UnityEngine.Color _state1Color = new Color(1.0f, 1.0f, 1.0f);
            private UnityEngine.Color _state2Color = new Color(1.0f, 0.57f, 0.09f);
            private UnityEngine.Color _state3Color = new Color(1.0f, 0.16f, 0.05f);

            /// <summary>
            /// Shows the slot, hides cooldown and lock icons, removes the grey, sets the quality
            /// frame by name, and resets bars to full HP and empty MP. It shows the first starCount
            /// of the five stars and then re-lays the star table. It does not touch _isDead, isLock
            /// or MpState, which OnHeroChangeReplay sets itself.
            /// </summary>
            public void FillData(LJUIPanel panel, int heroId, int heroIconId, int heroQuality, int heroLevel, int starCount)
            {

                this.HeroId = heroId;
                this.HeroIconId = heroIconId;
                this.HeroQuality = heroQuality;
                this.HeroLevel = heroLevel;
                this.HeroStar = starCount;

                UIUtils.SetActive(Go, true);
                IconCoolDown.Visible = false;
                IconLock.Visible = false;

                if (IconPhoto != null)
                {
                    IconPhoto.SetGrey(false);
                    IconPhoto.SetIcon(heroIconId);
                }
                if (IconQuality != null)
                {
                    IconQuality.SetSpriteByName("UINewIconHeroQuality" + heroQuality);
                }

                this.ResetProgressBar();
                for (int i = 0; i < 5; i++)
                {
                    LJUIImage iconStar = IconStar[i];
                    if (iconStar != null)
                    {
                        if (i < starCount)
                        {
                            iconStar.SetVisible(true);
                        }
                        else
                        {
                            iconStar.SetVisible(false);
                        }
                    }
                }
                panel.ResetNGUITable(TableName);

                UIUtils.SetActive(GoPowerFullFrame, false);
                UIUtils.SetActive(GoClickPowerFrame, false);
            }

            /// <summary>
            /// HeroId -1 makes Update skip this slot until FillData runs; all effect objects are
            /// hidden.
            /// </summary>
            public void Clear()
            {
                this.HeroId = -1;
                this.waitTime = 0f;
                this.isChanging = false;
                UIUtils.SetActive(Go, false);
                UIUtils.SetActive(GoPowerFullFrame, false);
                UIUtils.SetActive(GoSecondPowerFullFrame, false);
                UIUtils.SetActive(GoPowerFullItem, false);
                UIUtils.SetActive(GoClickPowerFrame, false);
                UIUtils.SetActive(GoBloodWorryFrame, false);
                UIUtils.SetActive(GoBloodWorryItem, false);
            }

            /// <summary>
            /// Destroys the wrapped widgets and drops references; it runs from the panel's Destroy.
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

                if (Slot != null)
                {
                    Slot.Destroy();
                    Slot = null;
                }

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
                if (IconCoolDown != null)
                {
                    IconCoolDown.Destroy();
                    IconCoolDown = null;
                }
                if (IconLock != null)
                {
                    IconLock.Destroy();
                    IconLock = null;
                }
                for (int i = 0; i < IconStar.Length; i++)
                {
                    IconStar[i].Destroy();
                    IconStar[i] = null;
                }
                IconStar = null;
            }

            /// <summary>
            /// Greys the icon, hides the MP and HP warning effects and stars, and zeroes both
            /// targets, so the bars ease to empty.
            /// </summary>
            public void SetDead()
            {
                IconPhoto.SetGrey(true);
                StopNuqi();
                NextHp = 0f;
                NextMp = 0f;
                _isDead = true;
                UIUtils.SetActive(GoBloodWorryFrame, false);
                UIUtils.SetActive(GoBloodWorryItem, false);
                for (int i = 0; i < 5; i++)
                {
                    LJUIImage iconStar = IconStar[i];
                    if (iconStar != null)
                    {
                        iconStar.SetVisible(false);
                    }
                }
            }

            /// <summary>
            /// Locking blocks the slot and shows the shade; OnSlotHappen also checks isLock before
            /// any swap or skill click.
            /// </summary>
            public void SetLock(bool bIsLock)
            {
                isLock = bIsLock;
                Slot.SetAvailable(!bIsLock);
                IconLock.Visible = bIsLock;
            }

            public bool IsDead()
            {
                return _isDead;
            }


            public void SetIsDead(bool isDead)
            {
                _isDead = isDead;
            }

            /// <summary>
            /// Checks the target rather than the bar, so it reflects the last event even before the
            /// bar catches up.
            /// </summary>
            public bool IsFullMp()
            {
                return NextMp >= 1f;
            }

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
            /// Empty slots (HeroId ≤ 0) are skipped. HP always eases, while MP eases only when no
            /// swap wait is running.
            /// </summary>
            public void Update()
            {
                if (HeroId <= 0)
                {
                    return;
                }

                UpdateHp();

                if (!isChanging)
                {
                    if (waitTime > 0)
                    {
                        waitTime -= Time.deltaTime;
                    }
                    else
                    {
                        UpdateMp();
                    }
                }
            }

            /// <summary>
            /// Mathf.Lerp clamps its t, so deltaTime × 5 closes about 8% of the gap per frame at 60
            /// fps and jumps straight to the target when the frame time reaches 0.2 s.
            /// </summary>
            private void UpdateHp()
            {
                float hpValue = BarHp.GetValue();
                hpValue = UnityEngine.Mathf.Lerp(hpValue, NextHp, Time.deltaTime * 5f);
                BarHp.SetValue(hpValue);
            }

            /// <summary>
            /// The target within the tier is NextMp minus the completed tiers. With NextMp 1.4 in
            /// tier 1 the bar eases past 1, the tier becomes 2, the bar restarts at 0, and the
            /// target becomes 0.4. With NextMp 0.5 in tier 2 the target is -0.5, so once the eased
            /// value drops below 0 the tier becomes 1 and the bar restarts at 1. Tiers stay within
            /// 1 to 3, and the checks use the local eased value.
            /// </summary>
            private void UpdateMp()
            {

                float targetStateValue = NextMp - (MpState - 1) * 1f;
                float stateValue = BarMp.GetValue();
                stateValue = UnityEngine.Mathf.Lerp(stateValue, targetStateValue, Time.deltaTime * 5f);
                BarMp.SetValue(stateValue);

                if (stateValue > 1f)
                {
                    if (MpState < 3)
                    {
                        MpState += 1;
                        BarMp.SetValue(0f);
                    }
                }
                else if (stateValue < 0)
                {
                    if (MpState > 1)
                    {
                        MpState -= 1;
                        BarMp.SetValue(1f);
                    }
                }
                if (MpState == 1)
                {
                    BarMp.SetColor(_state1Color);
                    IconMpBg.Visible = false;

                }
                if (MpState == 2)
                {
                    BarMp.SetColor(_state2Color);
                    IconMpBg.SetColor(_state1Color);
                    IconMpBg.Visible = true;
                }
                if (MpState == 3)
                {
                    BarMp.SetColor(_state3Color);
                    IconMpBg.SetColor(_state2Color);
                    IconMpBg.Visible = true;
                }
            }
            /// <summary>
            /// Used by FillData so a newly shown hero starts at full HP and empty MP with matching
            /// targets.
            /// </summary>
            private void ResetProgressBar()
            {
                BarHp.SetValue(1f);
                BarMp.SetValue(0f);
                NextHp = 1f;
                NextMp = 0f;
            }
        }

        #endregion

        #region boss wrapper class

        private class BossWrapper
        {
            public GameObject Go;

            public LJUILabel LabelBossName;

            public LJUILabel LabelBossHp;

            public LJUIProgressBar BarBossHp;

            public void FillData(string bossName)
            {
                UIUtils.SetActive(this.Go, true);
                // The name is resolved through SetTextByKeyWord using the model name as the key.
                this.LabelBossName.SetTextByKeyWord(bossName, string.Empty, string.Empty);
                this.BarBossHp.SetValue(1f);
            }

            public void Release()
            {
                Go = null;
                LabelBossName = null;
                LabelBossHp = null;
                BarBossHp = null;
            }

            /// <summary>
            /// Tiny positive fractions are raised to 0.01, so a living boss never reads 0%. The
            /// label shows the percentage rounded to two decimals: 0.00005 shows "1%", 0.5 shows
            /// "50%" and 0 shows "0%".
            /// </summary>
            public void SetHp(float hp)
            {
                if (hp < 0.01f && hp > 0.000001f)
                {
                    hp = 0.01f;
                }

                double per = Math.Round(hp * 100, 2);
                this.LabelBossHp.SetText(per.ToString() + "%");
                this.BarBossHp.SetValue(hp);
            }
        }

        #endregion

        #region props wrapper class

        /// <summary>
        /// Used both for the two item buttons and for cloned buff badges; only badges have ImgCD
        /// and a ButtonId.
        /// </summary>
        private class PropsWrapper
        {
            public GameObject Go;

            public LJUIImage ImgIcon;

            public LJUIImage ImgSide;

            public LJUIImage ImgCD;

            public int ButtonId;

            public PropsWrapper()
            {
            }

            /// <summary>
            /// -1 until FillData first runs and 0 for an empty button; the click handlers treat
            /// both as empty.
            /// </summary>
            public int ItemId = -1;

            /// <summary>
            /// Item 0 shows the quality-0 frame with the icon hidden. An unknown item id still
            /// updates ItemId but leaves the previous sprites as they were.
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
                    string sideSpriteName = LJUIUtils.Instance.GetFightDropsCircleName(0);
                    ImgSide.SetSpriteByName(sideSpriteName);
                    ImgIcon.Visible = false;
                }
                else
                {
                    LJDtPItemTab itemTab = LJUIUtils.Instance.GetItemTab(itemId);
                    if (itemTab != null)
                    {
                        int iconId = itemTab.IconResId;
                        int quality = itemTab.Quality;

                        string sideSpriteName = LJUIUtils.Instance.GetFightDropsCircleName(quality);
                        ImgSide.SetSpriteByName(sideSpriteName);
                        ImgIcon.SetMaskIcon(iconId, 159503);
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

            /// <summary>
            /// Fill value from 0 to 1 set by BuffController.Update, where 1 means the buff has run
            /// out.
            /// </summary>
            public void SetCD(float value)
            {
                ImgCD.SetFillValue(value);
            }
        }

        #endregion

        #region buff class

        /// <summary>
        /// One buff badge: MoveEnter flies it from a start position to its seat, then Idle lets
        /// Update report expiry, and MoveUp shifts it one seat closer to the front. Seats and
        /// ItemID drive seat lookup and stacking in the panel.
        /// </summary>
        private class BuffController
        {
            private enum AnimState
            {
                Idle,
                MoveEnter,
                MoveUp


            }
            /// <summary>
            /// Flight times in seconds: 0.3 s into a seat and 0.2 s when moving up.
            /// </summary>
            private const float MoveEnterDurationTime = 0.3f;

            private const float MoveSideDurationTime = 0.2f;



            private AnimState _animState;
            private LJUIPanelMazeFightFiled _panel;
            public PropsWrapper Props;

            public int SeatIndex = -1;
            public int ItemID;
            public float DurationTime;
            public float CDTime;

            public BuffController() { }

            /// <summary>
            /// Closes the tips panel and clears its flag, since the panel may be showing this
            /// badge, then destroys the cloned badge object.
            /// </summary>
            public void Release()
            {
                _panel = null;
                if (Props != null)
                {
                    LJUIUtils.Instance.HidePanel((int)LJUIDefine.PanelId.FightSkillTips);
                    LJUIDataHero.Instance.skillTipsPanelShow = false;
                    GameObject.Destroy(Props.Go);
                    Props.Release();
                    Props = null;
                }
            }

            /// <summary>
            ///  数值不断减少
            /// </summary>
            public bool Update()
            {
                // The shade fills with the elapsed fraction: a duration of 8 s with 6 s left gives
                // 0.25. Expiry is reported only when the badge is idle, so a badge still flying
                // into or up a seat finishes its move first.
                CDTime -= Time.deltaTime;
                float percentage = CDTime / DurationTime;
                if (percentage < 0f)
                {
                    percentage = 0f;
                }
                Props.SetCD(1f - percentage);

                if (_animState != AnimState.Idle)
                {
                    return false;
                }
                else if (CDTime <= 0f)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Starts the countdown at the full duration, fills the badge with the item, and
            /// animates it to its seat; OnMoveOver returns it to Idle when the flight ends.
            /// </summary>
            public void MoveEnter(LJUIPanelMazeFightFiled panel, PropsWrapper props, Vector3 beginPosition, int seatIndex,
                int itemID, float durationTime)
            {
                _panel = panel;

                Props = props;

                SeatIndex = seatIndex;

                ItemID = itemID;

                DurationTime = durationTime;
                CDTime = durationTime;

                Props.FillData(itemID);
                _animState = AnimState.MoveEnter;

                Vector3 beginWPosition = beginPosition;
                Vector3 endWPosition = _panel.GetSeatWorldPositon(seatIndex);
                LJUIActionUtils.MoveIconAction(Props.Go, beginWPosition, endWPosition, MoveEnterDurationTime, OnMoveOver, false);
            }

            /// <summary>
            /// A badge already in seat 0 stays put. Otherwise it takes the next seat up and flies
            /// there from its current position.
            /// </summary>
            public void MoveUp()
            {
                if (SeatIndex == 0)
                {
                    return;
                }

                SeatIndex -= 1;
                _animState = AnimState.MoveUp;

                Vector3 beginWPosition = Props.Go.transform.position;
                Vector3 endWPosition = _panel.GetSeatWorldPositon(SeatIndex);
                LJUIActionUtils.MoveIconAction(Props.Go, beginWPosition, endWPosition, MoveSideDurationTime, OnMoveOver, false);
            }

            /// <summary>
            /// Completion callback passed to MoveIconAction; once Idle, Update can report the badge
            /// as expired.
            /// </summary>
            public void OnMoveOver()
            {
                _animState = AnimState.Idle;
            }
        }

        #endregion
    }

}
