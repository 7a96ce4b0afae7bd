/*
 * Shows the victory result panel after a fight: team level, exp and gold gains, a star rating or
 * win caption, per-hero experience bars and dropped rewards. IntialValues binds the widgets and
 * asks for two config data sets, and Show asks for the player and fight results. OnDataQuery keeps
 * each result, and only when all four data objects are present does FillData fill the slots and
 * set _isInit. From then on, OnUpdate animates each hero's experience bar and, for star-rated PVE
 * missions, shakes the battle camera once per earned star. Button clicks are passed on as event
 * strings through SendMessage.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// A panel with a fixed set of five hero slots and seven drop slots. The slots are built once
    /// in IntialValues and then cleared and refilled each time FillData runs.
    /// </summary>
    public class LJUIPanelFightWin : LJUIPanel
    {
        #region Constants

        /// <summary>
        /// Event names sent through SendMessage when the matching button is clicked.
        /// </summary>
        public const string DataBtnEvent = "DataBtnEvent";
        public const string RepeatBtnEvent = "RepeatBtnEvent";
        public const string NextBtnEvent = "NextBtnEvent";
        public const string EquipBtnEvent = "EquipBtnEvent";

        /// <summary>
        /// Slot counts. Widget names carry a 1-based suffix up to these values, for example
        /// LJUIButtonHeroIcon1 to LJUIButtonHeroIcon5.
        /// </summary>
        private const int MaxFightHeroCount = 5;
        private const int MaxDropEquipCount = 7;

        #endregion

        #region Widgets

        /// <summary>
        /// Effect and star-rating roots. FillData activates at most one of the three star roots,
        /// based on the fight's StarCount.
        /// </summary>
        public Transform _goWinEffect;
        public Transform _goOneStar;
        public Transform _goTwoStar;
        public Transform _goThreeStar;
        private LJUILabel _labelTeamLevel;
        private LJUILabel _labelTeamExp;
        private LJUILabel _labelMoney;
        private LJUIImage _imgWin;
        private LJUIButton _btnData;
        private LJUIButton _btnRestart;
        private LJUIButton _btnSina;
        private LJUIButton _btnQuit;
        private LJUISound _winSound;

        #endregion

        #region Fields

        /// <summary>
        /// One wrapper per slot, in widget-suffix order, so list index i matches suffix i + 1.
        /// </summary>
        private List<FightHeroWrapper> _fightHeroWrapperList = new List<FightHeroWrapper>();
        private List<DropEquipWrapper> _dropEquipWrapperList = new List<DropEquipWrapper>();

        /// <summary>
        /// Data objects delivered through OnDataQuery. FillData needs all four of them to be
        /// non-null.
        /// </summary>
        private LJDtPItemCfg _itemCfg;
        private LJDtEquipCfg _equipCfg;
        private LJDtPlayerMe _playerMe;
        private LJDtPVEFight _pveFight;

        /// <summary>
        /// Camera shake state. _shakeTimer builds up time between shakes, and _shakeCount counts
        /// the shakes played so far; OnUpdate compares it with StarCount.
        /// </summary>
        private LJShake _shake;
        private float _shakeTimer;
        private float _shakeCount;

        /// <summary>
        /// Highest hero level reachable at the player's current level. It stays 0 if no setting row
        /// is found.
        /// </summary>
        private int _heroLimitLevel;

        /// <summary>
        /// Set at the end of a complete FillData and cleared in Destroy. OnUpdate does nothing
        /// while it is false.
        /// </summary>
        private bool _isInit;

        #endregion

        #region Constructors

        public LJUIPanelFightWin(int id)
            : base(id)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Looks up every widget by name under cachedTransform, registers the click handlers and
        /// prepares the camera shake. It then sends the two config queries whose results
        /// OnDataQuery keeps.
        /// </summary>
        public override void IntialValues()
        {
            _goWinEffect = FindChild("TX_WIN", cachedTransform);
            _goOneStar = FindChild("win_1", cachedTransform);
            _goTwoStar = FindChild("win_2", cachedTransform);
            _goThreeStar = FindChild("win_3", cachedTransform);
            _labelTeamLevel = FindWidget<LJUILabel>("LJUILabelLevel");
            _labelTeamExp = FindWidget<LJUILabel>("LJUILabelExp");
            _labelMoney = FindWidget<LJUILabel>("LJUILabelMoney");
            _btnData = FindWidget<LJUIButton>("LJUIButtonData");
            _btnRestart = FindWidget<LJUIButton>("LJUIButtonRestart");
            _btnSina = FindWidget<LJUIButton>("LJUIButtonShareWeb");
            _btnQuit = FindWidget<LJUIButton>("LJUIButtonQuit");
            _imgWin     = FindWidget<LJUIImage>("LJUIImageLoseCaption");
            _winSound = FindWidget<LJUISound>("LJUIVictorySound");

            // Builds the hero and drop slot wrappers. Each drop wrapper is hidden straight away
            // through Clear.
            FindFightHeroWidget();
            FindDropEquipWidget();

            _btnData.AddMsgHandler(OnClickBtnData);
            _btnRestart.AddMsgHandler(OnClickBtnRepeat);
            _btnQuit.AddMsgHandler(OnClickBtnNext);
            _btnSina.AddMsgHandler(OnClickBtnSina);

            // The shake component sits on the scene's BattleCamera object. It is added if missing
            // and left disabled until Shake turns it on for the first time.
            var camera = GameObject.Find("BattleCamera");
            _shake = camera.transform.gameObject.GetComponent<LJShake>();
            if (_shake == null)
            {
                _shake = camera.transform.gameObject.AddComponent<LJShake>();
            }
            _shake.enabled = false;

            // Both queries use the same callback, so the order in which results arrive does not
            // matter.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(12, OnDataQuery, new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(16, OnDataQuery, new LJData.QPAll()));
        }

        /// <summary>
        /// Builds one FightHeroWrapper per hero slot. Its widgets are found by name with the slot
        /// number appended.
        /// </summary>
        private void FindFightHeroWidget()
        {
            for (int i = 1; i <= MaxFightHeroCount; i++)
            {
                FightHeroWrapper wrapper = new FightHeroWrapper();
                // The level-up effect is searched only under this slot's icon object, so each slot
                // gets its own effect.
                wrapper.Go = FindChild("LJUIButtonHeroIcon" + i, cachedTransform).gameObject;
                wrapper.GoTxLevelUp = FindChild("Tx_Ui_HeroLvUp", wrapper.Go.transform).gameObject;
                wrapper.LabelLevel = FindWidget<LJUILabel>("LJUILabelHeroLevel" + i);
                wrapper.LabelExp = FindWidget<LJUILabel>("LJUILabelGainExp" + i);
                wrapper.IconPhoto = FindWidget<LJUIImage>("LJUIImageSelectHeroIcon" + i);
                wrapper.IconQuality = FindWidget<LJUIImage>("LJUIImageHeroSide" + i);
                wrapper.IconBarTop = FindWidget<LJUIImage>("LJUIImageTop" + i);
                wrapper.IconBarDown = FindWidget<LJUIImage>("LJUIImageDown" + i);
                wrapper.BarExp = FindWidget<LJUIProgressBar>("LJUIProgressExp" + i);
                // Five star images per hero. Their names put the star number first and the slot
                // number last, for example 3LJUIImageEnemyStar2 for star 3 of slot 2.
                for (int j = 1; j < 6; j++)
                {
                    var img = FindWidget<LJUIImage>(j + "LJUIImageEnemyStar" + i);
                    wrapper.ImgStars.Add(img);
                }
                _fightHeroWrapperList.Add(wrapper);
            }
        }

        /// <summary>
        /// Builds one DropEquipWrapper per drop slot and hooks its icon button to OnClickEquip.
        /// </summary>
        private void FindDropEquipWidget()
        {
            for (int i = 1; i <= MaxDropEquipCount; i++)
            {
                DropEquipWrapper wrapper = new DropEquipWrapper();
                wrapper.Go = FindChild("Item" + i, cachedTransform).gameObject;
                wrapper.TrsIcon = FindChild("LJUIEquip" + i, cachedTransform);

                // The 1-based slot number is stored as the button's userData string, so the shared
                // click handler can tell which slot was pressed.
                LJUIButton btn = FindWidget<LJUIButton>("LJUIButtonEquipIcon" + i);
                btn.userData = i.ToString();
                btn.AddMsgHandler(OnClickEquip);

                wrapper.IconPhoto = FindWidget<LJUIImage>("LJUIImageEquip" + i);
                wrapper.IconQuality = FindWidget<LJUIImage>("LJUIImageEquipSide" + i);
                wrapper.LabelDropCount = FindWidget<LJUILabel>("LJUILabelEquipSum" + i);
                wrapper.IconFrag = FindWidget<LJUIImage>("LJUIImageChipIcon" + i);

                wrapper.Clear();

                _dropEquipWrapperList.Add(wrapper);
            }
        }

        /// <summary>
        /// Returns false without doing anything else when the base panel refuses to show. Otherwise
        /// it asks for the player and fight results and plays the victory sound.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }

            // Dims the background to half-transparent black behind the panel.
            fullBack.color = new Color(0, 0, 0, 0.5f);

            // Asks for the player's base and hero data. OnDataQuery stores the result as
            // _playerMe.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(184,
                                                                               OnDataQuery,
                                                                               new LJDtPlayer.QPBase(),
                                                                               new LJDtPlayer.QPHero()));

            // Asks for the fight's begin and end data. OnDataQuery stores the result as _pveFight.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(185,
                                                                               OnDataQuery,
                                                                               new LJDtPVEFight.QPBegin(),
                                                                               new LJDtPVEFight.QPEnd()));

            if (_winSound != null)
            {
                _winSound.Play();
            }
            return true;
        }

        /// <summary>
        /// Runs every frame once FillData has finished. It steps each hero's exp animation and, for
        /// PVE fights, plays the star-count camera shakes.
        /// </summary>
        public override void OnUpdate()
        {
            if (!_isInit)
            {
                return;
            }

            base.OnUpdate();

            // Cleared slots have HeroId 0 and return at once inside Update.
            for (int i = 0; i < _fightHeroWrapperList.Count; i++)
            {
                _fightHeroWrapperList[i].Update(_heroLimitLevel);
            }

            // No shake for a missing mission row or a Fumo mission. For other PVE missions,
            // shaking goes on until _shakeCount reaches StarCount, so a 3-star win shakes three
            // times.
            if (LJUIHelperFight.Instance.FightType == LJFightType.PveFight)
            {
                var tab = LJMapManager.Instance.GetMissionTab(_pveFight.MissionId);
                if (tab == null)
                {
                    return;
                }
                if (tab.MissionType == (int)TermMissionType.Fumo)
                {
                    return;
                }

                if (_shake != null)
                {
                    if (_pveFight.StarCount == 1 && _shakeCount < 1)
                    {
                        Shake();
                    }
                    if (_pveFight.StarCount == 2 && _shakeCount < 2)
                    {
                        Shake();
                    }
                    if (_pveFight.StarCount == 3 && _shakeCount < 3)
                    {
                        Shake();
                    }
                }
            }
        }

        /// <summary>
        /// Plays the next shake when enough time has built up. The first shake waits 0.7 s and each
        /// later one 0.3 s. For 3 stars, that puts shakes at about 0.7 s, 1.0 s and 1.3 s after
        /// OnUpdate first calls this.
        /// </summary>
        private void Shake()
        {
            _shakeTimer += Time.deltaTime;
            // The timer only advances while this method is being called, so time before FillData
            // finished does not count toward the first delay.
            if (_shakeCount == 0)
            {
                if (_shakeTimer >= 0.7f)
                {
                    _shakeTimer = 0;
                    _shakeCount++;
                    _shake.enabled = true;
                    _shake.Shake(2, 0.3f, 0.005f, LJShake.LJShakeMode.NORMAL);
                }
            }
            else if (_shakeTimer >= 0.3f)
            {
                // Resetting the timer here restarts the 0.3 s gap between shakes.
                _shakeTimer = 0;
                _shakeCount++;
                _shake.enabled = true;
                _shake.Shake(2, 0.3f, 0.005f, LJShake.LJShakeMode.NORMAL);
            }
        }

        /// <summary>
        /// Clearing _isInit first stops OnUpdate from touching slots that are about to be released.
        /// </summary>
        public override void Destroy()
        {
            _isInit = false;

            // While the scale animation is still running, cleanup is postponed by setting
            // delayDestroy and returning. Everything below runs only once isScaleDone is true.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            _labelTeamLevel = null;
            _labelTeamExp = null;
            _labelMoney = null;
            _btnData = null;
            _btnRestart = null;
            _btnSina = null;
            _btnQuit = null;
            _winSound = null;
            _goOneStar = null;
            _goTwoStar = null;
            _goThreeStar = null;

            // Each wrapper destroys its own icon images in Release before its entry and the list
            // itself are dropped.
            if (_fightHeroWrapperList != null)
            {
                for (int i = 0; i < _fightHeroWrapperList.Count; i++)
                {
                    _fightHeroWrapperList[i].Release();
                    _fightHeroWrapperList[i] = null;
                }
                _fightHeroWrapperList.Clear();
                _fightHeroWrapperList = null;
            }
            if (_dropEquipWrapperList != null)
            {
                for (int i = 0; i < _dropEquipWrapperList.Count; i++)
                {
                    _dropEquipWrapperList[i].Release();
                    _dropEquipWrapperList[i] = null;
                }
                _dropEquipWrapperList.Clear();
                _dropEquipWrapperList = null;
            }

            _itemCfg = null;
            _equipCfg = null;
            _playerMe = null;
            _pveFight = null;

            base.Destroy();
        }

        /// <summary>
        /// The win effect is hidden before the panel goes behind another one. SwitchTop turns it
        /// back on after the base call.
        /// </summary>
        public override void SwitchBack()
        {
            NGUITools.SetActiveSelf(_goWinEffect.gameObject, false);
            base.SwitchBack();
        }

        public override void SwitchTop()
        {
            base.SwitchTop();

            NGUITools.SetActiveSelf(_goWinEffect.gameObject, true);
        }

        /// <summary>
        /// Keeps each incoming data object by its type. Once all four are held, it fills the panel,
        /// and every later callback fills it again with the newest data.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPlayerMe)
            {
                _playerMe = data as LJDtPlayerMe;
            }
            if (data is LJDtPVEFight)
            {
                _pveFight = data as LJDtPVEFight;
            }
            if (data is LJDtPItemCfg)
            {
                _itemCfg = data as LJDtPItemCfg;
            }
            if (data is LJDtEquipCfg)
            {
                _equipCfg = data as LJDtEquipCfg;
            }

            if (_playerMe != null && _pveFight != null && _itemCfg != null && _equipCfg != null)
            {
                FillData();
            }
        }

        /// <summary>
        /// Rebuilds the whole display from _playerMe, _pveFight and the configs. The final step
        /// sets _isInit, which starts the animations in OnUpdate.
        /// </summary>
        private void FillData()
        {
            // Hiding every slot first means a refill leaves no slot from an earlier fill visible.
            for (int i = 0; i < _fightHeroWrapperList.Count; i++)
            {
                _fightHeroWrapperList[i].Clear();
            }
            for (int i = 0; i < _dropEquipWrapperList.Count; i++)
            {
                _dropEquipWrapperList[i].Clear();
            }

            _labelTeamLevel.SetText(string.Format("{0}", _playerMe.Level));
            _labelTeamExp.SetText(string.Format("+{0}", _pveFight.CharExp));
            _labelMoney.SetText(string.Format("+{0}", _pveFight.Gold));
            // The restart button, win caption and star roots start hidden. Only the branches below
            // turn them back on.
            _btnRestart.Visible = false;
            _imgWin.Visible     = false;
            _goOneStar.gameObject.SetActive(false);
            _goTwoStar.gameObject.SetActive(false);
            _goThreeStar.gameObject.SetActive(false);

            // If the mission row is missing, the method returns here. Heroes and drops stay
            // hidden, and _isInit stays false, so nothing animates.
            if (LJUIHelperFight.Instance.FightType == LJFightType.PveFight)
            {
                var tab = LJMapManager.Instance.GetMissionTab(_pveFight.MissionId);
                if (tab == null)
                {
                    return;
                }

                // Restart is offered only for Comon and NewComon missions.
                bool show = false;
                if (tab.MissionType == (int)TermMissionType.Comon)
                {
                    show = true;
                }
                if (tab.MissionType == (int)TermMissionType.NewComon)
                {
                    show = true;
                }
                _btnRestart.Visible = show;

                // Those two mission types show the star root that matches StarCount. A StarCount
                // outside 1 to 3 shows none.
                if (tab.MissionType == (int)TermMissionType.Comon || tab.MissionType == (int)TermMissionType.NewComon)
                {
                    if (_pveFight.StarCount == 3)
                    {
                        _goThreeStar.gameObject.SetActive(true);
                    }
                    if (_pveFight.StarCount == 2)
                    {
                        _goTwoStar.gameObject.SetActive(true);
                    }
                    if (_pveFight.StarCount == 1)
                    {
                        _goOneStar.gameObject.SetActive(true);
                    }
                }
                else
                {
                    // Other PVE mission types get the win caption instead of stars.
                    _imgWin.Visible = true;
                }
            }

            // Fights that are neither PveFight nor ActivityFgiht show only the labels, heroes and
            // drops.
            if (LJUIHelperFight.Instance.FightType == LJFightType.ActivityFgiht)
            {
                _imgWin.Visible = true;
            }

            // Hero slots are filled before _heroLimitLevel is read below, but nothing animates
            // until _isInit is set at the end.
            FillFightHeroWrapper();
            FillDropEquipWrapper();

            // 英雄等级上限
            var charTab = LJUIUtils.Instance.GetCharLevelSettingTab(_playerMe.Level);
            // If no setting row exists for the player's level, _heroLimitLevel keeps its old
            // value, which is 0 on the first fill. Every hero Update then returns early and the
            // bars stay still.
            if (charTab != null)
            {
                _heroLimitLevel = charTab.HeroLevel;
            }

            _isInit = true;
        }

        /// <summary>
        /// Puts each lineup hero into the slot with the same index, so lineup position i always
        /// fills slot i.
        /// </summary>
        private void FillFightHeroWrapper()
        {
            // Every hero slot is given the same exp gain, the fight's HeroExp cut to an int.
            int heroExp = (int)_pveFight.HeroExp;
            for (int i = 0; i < _pveFight.LineupHeros.Count; i++)
            {
                int heroId = _pveFight.LineupHeros[i];
                LJDtHero hero = _playerMe.GetHero(heroId);
                // A hero missing from the player data, or one with no exp record, leaves its slot
                // hidden. Later heroes do not move up to fill the gap.
                if (hero != null)
                {
                    LJHeroExp exp = GetHeroExp(hero.Id);
                    if (exp != null)
                    {
                        _fightHeroWrapperList[i].FillData(hero.Id, hero.Tab.IconResId, (byte)hero.Quality, (byte)hero.Star, heroExp, exp);
                    }
                }
            }
        }

        /// <summary>
        /// Shows only hero, item, equipment and material drops, packed into the drop slots from the
        /// left.
        /// </summary>
        private void FillDropEquipWrapper()
        {
            // j counts the drop slots used so far. It only grows for drops that found a config
            // row.
            int j = 0;
            for (int i = 0; i < _pveFight.DropGoods.Count; i++)
            {
                LJDtDropGood drop = _pveFight.DropGoods[i];
                DropGoodTypeEnum dropType = drop.Type;
                if (dropType == DropGoodTypeEnum.Hero || dropType == DropGoodTypeEnum.Item
                    || dropType == DropGoodTypeEnum.Equipment || dropType == DropGoodTypeEnum.Material)
                {
                    int itemId = drop.TabId;
                    int equipId = 0;
                    int dropIconId = 0;
                    int dropQuality = 0;
                    int dropCount = drop.Count;
                    LJItemTypeEnum itemType = LJItemTypeEnum.None;

                    // The drop id is looked up in both configs. If both have a row, the item row
                    // is read second and its values win.
                    var equipTab = _equipCfg.GetTab(itemId) as LJDtEquipTab;
                    if (equipTab != null)
                    {
                        equipId = equipTab.Id;
                        dropIconId = equipTab.IconResId;
                        dropQuality = equipTab.Quality;
                        itemType = LJItemTypeEnum.Equip;
                    }

                    var itemTab = _itemCfg.GetTab(itemId) as LJDtPItemTab;
                    if (itemTab != null)
                    {
                        equipId = itemTab.Id;
                        dropIconId = itemTab.IconResId;
                        dropQuality = itemTab.Quality;
                        itemType = (LJItemTypeEnum)itemTab.Type;
                    }

                    // Drops found in neither config are skipped and take up no slot.
                    if (equipTab == null && itemTab == null)
                    {
                        continue;
                    }

                    _dropEquipWrapperList[j].FillData(this, equipId, dropIconId, dropQuality, dropCount, itemType);

                    j++;
                }
            }
        }

        /// <summary>
        /// Linear search over the fight's exp records. Returns the first record with a matching
        /// HeroId, or null if there is none.
        /// </summary>
        private LJHeroExp GetHeroExp(int heroId)
        {
            for (int i = 0; i < LJUIDataFight.Instance.HerosExp.Count; i++)
            {
                LJHeroExp ex = LJUIDataFight.Instance.HerosExp[i];
                if (ex.HeroId == heroId)
                {
                    return ex;
                }
            }
            return null;
        }

        /// <summary>
        /// The Data, Restart and Quit buttons only raise their event strings. The Quit button is
        /// wired to NextBtnEvent.
        /// </summary>
        private void OnClickBtnData(object obj)
        {
            SendMessage(DataBtnEvent);
        }

        private void OnClickBtnRepeat(object obj)
        {
            SendMessage(RepeatBtnEvent);
        }

        private void OnClickBtnNext(object obj)
        {
            SendMessage(NextBtnEvent);
        }

        /// <summary>
        /// The button index is 1-based. The tooltip key is read from the id stored in the slot at
        /// that index, so it matches the drop shown in that slot.
        /// </summary>
        private void OnClickEquip(object obj)
        {
            // obj is the button that was clicked. Its userData holds the slot number set in
            // FindDropEquipWidget.
            LJUIButton btn = (LJUIButton)obj;
            int index = int.Parse(btn.userData);

            LJUIDataSign.Instance.itemKey = _dropEquipWrapperList[index - 1].EquipId.ToString();
            LJUIDataSign.Instance.TipsPosition = _dropEquipWrapperList[index-1].TrsIcon.position;
            // The icon size comes from the widget bounds of the whole slot object, and the
            // position from the icon transform. Both are stored together for the tooltip that
            // listens for EquipBtnEvent.
            LJUIDataSign.Instance.IconSize = NGUIMath.CalculateRelativeWidgetBounds(_dropEquipWrapperList[index - 1].Go.transform).size;
            LJUIDataSign.Instance.IconScreenPosition = UIUtils.ConvertLocationToScreen(cachedTransform, LJUIDataSign.Instance.TipsPosition, false);

            SendMessage(EquipBtnEvent);
        }

        /// <summary>
        /// Opens UI 101 as a non-modal panel that closes by itself.
        /// </summary>
        private void OnClickBtnSina(object obj)
        {
            LJMsgUIShow.MsgArg arg= new LJMsgUIShow.MsgArg();
            arg.IsModel = false;
            arg.IsCloseAuto = true;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow(101, arg));
        }

        #endregion

        #region Nested type: FightHeroWrapper

        /// <summary>
        /// Drives one hero slot. FillData sets the starting level, exp and stars. Update then
        /// animates the exp bar through Prepare, AnimationIn and AnimationOut, raising the level
        /// each time the bar fills.
        /// </summary>
        private class FightHeroWrapper
        {
            /// <summary>
            /// Prepare works out the next bar segment, AnimationIn fills the bar over one second,
            /// and AnimationOut stops all animation.
            /// </summary>
            private enum State
            {
                Prepare,
                AnimationIn,
                AnimationOut
            }

            public int HeroId;
            public GameObject Go;
            public GameObject GoTxLevelUp;
            public LJUILabel LabelLevel;
            public LJUILabel LabelExp;
            public LJUIProgressBar BarExp;
            public LJUIImage IconPhoto;
            public LJUIImage IconQuality;
            public LJUIImage IconBarTop;
            public LJUIImage IconBarDown;
            /// <summary>
            /// Holds five star images in star order. The first starCount of them are shown.
            /// </summary>
            public List<LJUIImage> ImgStars = new List<LJUIImage>();

            /// <summary>
            /// _increaseExp is the exp still to be animated. It goes down by the gap to the next
            /// level each time a segment is prepared.
            /// </summary>
            private int _increaseExp;
            private int _curExp;
            private int _curLevel;

            private State _state;
            private float _timer;
            private float _from;
            private float _to;

            /// <summary>
            /// Shows the slot and sets its starting state. A hero already at level 80 gets an empty
            /// bar, the max-exp text and no animation.
            /// </summary>
            public void FillData(int heroId, int heroIconId, int heroQuality, int starCount, int increaseExp, LJHeroExp heroExp)
            {
                HeroId = heroId;
                _state = State.Prepare;
                _increaseExp = increaseExp;
                _curLevel = heroExp.HeroLevel;
                _curExp = heroExp.HeroExp;

                UIUtils.SetActive(Go, true);
                if (LabelLevel != null)
                {
                    LabelLevel.SetText(_curLevel.ToString());
                }
                if (LabelExp != null)
                {
                    LabelExp.SetText(string.Format("+{0} Exp", increaseExp));
                }
                if (IconPhoto != null)
                {
                    IconPhoto.SetIcon(heroIconId);
                }
                if (IconQuality != null)
                {
                    IconQuality.SetSpriteByName("UINewIconHeroQuality" + heroQuality);
                }
                // Star i + 1 is visible only if it is at or below starCount. For example, 3 stars
                // shows images 0 to 2 and hides 3 and 4.
                for (int i = 0; i < ImgStars.Count; i++)
                {
                    LJUIImage img = ImgStars[i];
                    if (img == null)
                    {
                        continue;
                    }
                    if ((i + 1) <= starCount)
                    {
                        img.SetVisible(true);
                    }
                    else
                    {
                        img.SetVisible(false);
                    }
                }

                if (_curLevel == 80)
                {
                    BarExp.SetValue(0);
                    LabelExp.SetTextByKeyWord("HeroExpMax");
                    _state = State.AnimationOut;
                }
                else
                {
                    // For other levels the bar starts at the current fraction of that level's exp.
                    // With 40 of 100 exp, it starts at 0.4.
                    var tab = LJUIUtils.Instance.GetHeroLevelTab(_curLevel);
                    if (tab != null)
                    {
                        BarExp.SetValue(_curExp / (float)tab.Exp);
                    }
                }
            }

            /// <summary>
            /// Advances the exp animation by one frame. It does nothing for cleared slots, for
            /// levels at 80 or at the limit, and after AnimationOut.
            /// </summary>
            public void Update(int heroLimitLevel)
            {
                if (HeroId == 0)
                {
                    return;
                }

                if (_curLevel >= 80 || _curLevel >= heroLimitLevel)
                {
                    return;
                }

                if (_state == State.AnimationOut)
                {
                    return;
                }

                // Prepare works out one segment in a single frame and then falls through into
                // AnimationIn on that same frame.
                if (_state == State.Prepare)
                {
                    _timer = 0;
                    _from = 0;
                    _to = 0;

                    // If no level row is found, _from and _to stay 0 and _increaseExp is left
                    // unchanged, so the bar animates from 0 to 0.
                    var tab = LJUIUtils.Instance.GetHeroLevelTab(_curLevel);
                    if (tab != null)
                    {
                        int maxExp = (int)tab.Exp; // 百分之百的经验
                        _from = _curExp / (float)maxExp;
                        // Worked example with 100 max exp, 40 current and a 150 gain: _from = 0.4,
                        // _to = 1.9 clamped to 1, and the gap is 60, so 90 remains. After the
                        // level-up, the next segment goes from 0 to 0.9, and 90 - 100 = -10 ends
                        // the animation.
                        int gap = maxExp - _curExp;
                        _to = (_curExp + _increaseExp) / (float)maxExp;
                        _to = Mathf.Clamp(_to, 0, 1f); // 最多就百分之百
                        // 剩下可加的经验
                        _increaseExp -= gap;
                    }

                    // The timer is reset in Prepare, so each segment gets its own full one-second
                    // fill.
                    _state = State.AnimationIn;
                }
                if (_state == State.AnimationIn)
                {
                    // The fill lerps over one second. The frame after _timer passes 1 decides
                    // between levelling up and stopping.
                    if (_timer <= 1f)
                    {
                        _timer += Time.deltaTime;
                        float fillAmount = Mathf.Lerp(_from, _to, _timer / 1f);
                        BarExp.SetValue(fillAmount);
                    }
                    else if (_increaseExp >= 0)
                    {
                        // Zero or more exp left means the bar reached 100%. An exact fit, with 0
                        // left, still counts as a level-up.
                        if (_curLevel >= heroLimitLevel)
                        {
                            _state = State.AnimationOut;
                        }
                        else
                        {
                            _curExp = 0;
                            _curLevel++;
                            LabelLevel.SetText(_curLevel.ToString());
                            _state = State.Prepare;
                        }
                        // The level-up effect is turned on both after a level-up and when the hero
                        // reaches the limit.
                        GoTxLevelUp.SetActive(true);
                    }
                    else
                    {
                        // Negative remaining exp means the last segment stopped partway, so the
                        // animation ends there.
                        _state = State.AnimationOut;
                    }
                }
              
            }

            /// <summary>
            /// HeroId 0 marks the slot as empty, which makes Update return at once.
            /// </summary>
            public void Clear()
            {
                HeroId = 0;
                UIUtils.SetActive(Go, false);
            }

            /// <summary>
            /// Drops widget references and destroys the icon images owned by this slot.
            /// </summary>
            public void Release()
            {
                Go = null;
                GoTxLevelUp = null;
                LabelLevel = null;
                LabelExp = null;
                BarExp = null;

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
                if (IconBarTop != null)
                {
                    IconBarTop.Destroy();
                    IconBarTop = null;
                }
                if (IconBarDown != null)
                {
                    IconBarDown.Destroy();
                    IconBarDown = null;
                }

                if (ImgStars != null)
                {
                    ImgStars.Clear();
                    ImgStars = null;
                }
            }
        }

        #endregion

        #region Nested type: DropEquipWrapper

        /// <summary>
        /// One drop slot. EquipId keeps the config id shown in the slot so OnClickEquip can read it
        /// back.
        /// </summary>
        private class DropEquipWrapper
        {
            public int EquipId;
            public GameObject Go;
            public Transform TrsIcon;
            public LJUILabel LabelDropCount;
            public LJUIImage IconPhoto;
            public LJUIImage IconQuality;
            public LJUIImage IconFrag;

            /// <summary>
            /// Shows the slot with its icon, count and quality frame. The frame sprite name is
            /// chosen from the item type and quality.
            /// </summary>
            public void FillData(LJUIPanel panel, int equipId, int equipIconId, int equipQuality, int dropCount, LJItemTypeEnum itemType)
            {
                EquipId = equipId;
                if (Go != null)
                {
                    UIUtils.SetActive(Go, true);
                }
                if (LabelDropCount != null)
                {
                    LabelDropCount.SetText(dropCount.ToString());
                }
                if (IconPhoto != null)
                {
                    IconPhoto.SetIcon(equipIconId);
                }
                string prefix = LJUIUtils.Instance.GetItemBIconByQuality(itemType, (byte)equipQuality);
                if (IconQuality != null)
                {
                    IconQuality.SetSpriteByName(prefix);
                }
                if (IconFrag != null)
                {
                    // The fragment marker is shown only for HeroFrag and Frag item types.
                    IconFrag.Visible = itemType == LJItemTypeEnum.HeroFrag || itemType == LJItemTypeEnum.Frag;
                }
            }

            /// <summary>
            /// Hides the slot. EquipId keeps its last value until the next FillData.
            /// </summary>
            public void Clear()
            {
                UIUtils.SetActive(Go, false);
            }

            /// <summary>
            /// Drops widget references and destroys the photo and quality images.
            /// </summary>
            public void Release()
            {
                Go = null;
                TrsIcon = null;
                LabelDropCount = null;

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
            }
        }

        #endregion
    }
}
