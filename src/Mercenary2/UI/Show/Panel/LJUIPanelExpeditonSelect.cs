/*
 * Runs the expedition lineup screen, where the player picks up to five heroes and two battle items
 * against the current enemy team. IntialValues finds the widgets by name once and asks the data
 * layer for player and expedition data. OnDataQuery caches the replies and, once both are set,
 * FillData redraws four areas: the scroll list of eligible heroes, the five seats, the enemy
 * lineup and the item slots. Each LJReadyHeroWrapper's SeatIndex records who is seated, and its
 * moves animate a copied icon between the list and the seat transforms. The lineup is saved
 * through LJPlayerSetting on back, start and revive, and is reloaded and packed toward seat 0 on
 * the next fill.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// 编队界面
    /// </summary>
    public class LJUIPanelExpeditonSelect : LJUIPanel
    {
        /// <summary>
        /// Event name sent through SendMessage once a start passes the empty-team check and any
        /// confirmation; OnNextBtnClick sends it after disabling the UI.
        /// </summary>
        public const string NextBtnEvent = "NextBtnEvent";
        /// <summary>
        /// Event name sent by OnBackBtnClick, after the current lineup has been saved.
        /// </summary>
        public const string BackBtnEvent = "BackBtnEvent";

        #region 控件
        // ------------- 全局控件 --------------
        // 进入战斗按钮
        Widget.LJUIButton _btnNext;
        // 返回上一级按钮
        Widget.LJUIButton _btnBack;
        // 没有可战斗英雄文本
        Widget.LJUILabel _labelNoHero;
        // 战力文本
        Widget.LJUILabel _labelPowerInfo;
        // 敌人等级文本
        Widget.LJUILabel _labelEnemyLevel;
        // 敌人名称文本
        Widget.LJUILabel _labelEnemyName;
        // 敌人联盟文本
        Widget.LJUILabel _labelEnemyAlliance;
        // 满血免疫点击文本
        Widget.LJUILabel _immortalShieldLabel;
        // 近战英雄列表滚动层
        Widget.LJUIScrollist _scrollListHero;
        // 点击英雄选中时播放的声音
        Widget.LJUISound _soundClickHero;
        // 英雄类型分页
        Widget.LJUITab _tabGroup;
        // 关卡敌人头像
        Widget.LJUIImage _imgEnemyPhoto;
        // 关卡敌人头像外框
        Widget.LJUIImage _imgEnemySide;
        // 关卡
        Widget.LJUILabel _processLabel;
        // 道具更换按钮1
        Widget.LJUIButton _btnPropsChagne1;
        // 道具更换按钮2
        Widget.LJUIButton _btnPropsChagne2;
        // 道具卸下按钮1
        Widget.LJUIButton _btnPropsReduce1;
        // 道具卸下按钮2
        Widget.LJUIButton _btnPropsReduce2;
        // 道具添加按钮1
        Widget.LJUIButton _btnPropsAdd1;
        // 道具添加按钮2
        Widget.LJUIButton _btnPropsAdd2;

        // ------------- 宝箱、金币提示控件 --------------
        Widget.LJUILabel rewardLabel;
        /// <summary>
        /// rewardBtn opens the drop tips panel (tipsTran), whose goldLabel and eGoldLabel are found
        /// under tipsTran; egTipsTran is the expedition coin row, found from the panel root and
        /// shown only when the mission reward has coins.
        /// </summary>
        Widget.LJUIButton rewardBtn;
        Transform tipsTran;
        Widget.LJUILabel goldLabel;
        Widget.LJUILabel eGoldLabel;
        Transform egTipsTran;

        // ------------- 英雄队列控件 --------------
        List<LJReadyHeroWrapper> _readyHeroWrapperList = new List<LJReadyHeroWrapper>();
        // 可以战斗英雄位置列表
        List<Transform> _seatPosition = new List<Transform>();
        // 英雄声音
        Dictionary<int, Mercenary2.Sound.LJSound> _heroVoice = new Dictionary<int, Mercenary2.Sound.LJSound>();

        // ------------- 可选英雄列表控件 --------------
        List<LJFightHeroWrapper> _fightHeroWrapperList = new List<LJFightHeroWrapper>();

        // ------------- 敌人英雄列表控件 --------------
        List<LJEnemyHeroWrapper> _enemyHeroWrapperList = new List<LJEnemyHeroWrapper>();

        // ------------- 道具部件控件 --------------
        LJPropsWrapper _props1 = new LJPropsWrapper();
        /// <summary>
        /// Two fixed item slots, filled from LJUIDataProps.CurSelectProp1ItemId and
        /// CurSelectProp2ItemId; an id of 0 means the slot is empty.
        /// </summary>
        LJPropsWrapper _props2 = new LJPropsWrapper();
        #endregion

        /// <summary>
        /// Set when the start event is sent, right after the UI is disabled; while true, OnUpdate
        /// adds frame time to _timer.
        /// </summary>
        bool _isCd = false;
        /// <summary>
        /// Seconds since the start event; reset to 0 on every start, and once it reaches 7 OnUpdate
        /// turns the UI back on.
        /// </summary>
        float _timer = 0f;
        #region 逻辑
        // 当前选择的Tab页
        int _selectedTabIndex;
        // 玩家数据
        LJDtPlayerMe _playerMe;
        // 远征信息
        LJDtExpedition _dtExpedition;
        #endregion

        /// <summary>
        /// Only forwards the panel id to LJUIPanel; all widget lookups wait for IntialValues.
        /// </summary>
        public LJUIPanelExpeditonSelect(int id)
            : base(id)
        {
        }

        /// <summary>
        /// Widget names here must match the prefab, because each lookup result is used directly and
        /// most are dereferenced right away when a handler is attached. The add buttons share the
        /// change handlers, so an empty slot's add button and a filled slot's change button both
        /// open the item picker for that slot. The change handler registered under id 190 at the
        /// end is removed in Destroy with the same id and method, so the two calls must stay
        /// paired.
        /// </summary>
        public override void IntialValues()
        {
            _btnNext = FindWidget<Widget.LJUIButton>("LJUIButtonStart");
            _btnBack = FindWidget<Widget.LJUIButton>("LJUIButtonClose");
            _labelNoHero = FindWidget<Widget.LJUILabel>("LJUILabelNoHero");
            _labelPowerInfo = FindWidget<Widget.LJUILabel>("LJUILabelPowerInfo");
            _scrollListHero = FindWidget<Widget.LJUIScrollist>("LJUIScrollPanelHeroList");
            _tabGroup = FindWidget<Widget.LJUITab>("LJUITabGroup");
            _labelEnemyLevel = FindWidget<Widget.LJUILabel>("LJUILabelHerohostilityLevel");
            _labelEnemyName = FindWidget<Widget.LJUILabel>("LJUILabelName");
            _labelEnemyAlliance = FindWidget<Widget.LJUILabel>("LJUILabelAlliance");
            _imgEnemyPhoto = FindWidget<Widget.LJUIImage>("LJUIImageHeroIcon", "LJUIHead");
            _imgEnemySide = FindWidget<Widget.LJUIImage>("LJUIImageQualitySide");
            _immortalShieldLabel = FindWidget<Widget.LJUILabel>("LJUILabelReviveHero");
            _soundClickHero = FindWidget<Widget.LJUISound>("LJUISound");

            _processLabel = FindWidget<Widget.LJUILabel>("LJUILabelProgress");

            // 全屏背景
            Widget.LJUIImage imgFullBack = FindWidget<Widget.LJUIImage>("LJUIImageBackBg");

            // 寻找宝箱，金钱部件的控件
            rewardLabel = FindWidget<Widget.LJUILabel>("LJUILabelChest");
            rewardBtn = FindWidget<Widget.LJUIButton>("LJUIButtonChest");
            // Opens the drop tips; the handler reads _dtExpedition, so it depends on expedition
            // data having arrived first.
            rewardBtn.AddMsgHandler(OnRewardBtnClick);

            // The click area component is added at runtime to the reward button's object. It is
            // given OnRewardTipsClose, which deactivates tipsTran, and, two lines below, the tips
            // background sprite as areaBack.
            UIClickArea clickArea = rewardBtn.cachedTransform.gameObject.AddComponent<UIClickArea>();
            clickArea.closeHandler = OnRewardTipsClose;

            tipsTran = FindChild("LJUIPanelDropTips", cachedTransform);
            Transform areaTrans = FindChild("LJUIImageTips", tipsTran);
            clickArea.areaBack = areaTrans.GetComponent<UISprite>();

            // Both reward labels are searched under tipsTran, so the LJUIPanelDropTips lookup
            // above must succeed before these lines run.
            goldLabel = FindWidget<Widget.LJUILabel>("2LJUILabelGold",tipsTran);
            eGoldLabel = FindWidget<Widget.LJUILabel>("2LJUILabelExpeditionCoin", tipsTran);

            // Unlike the gold labels, the expedition coin row is found from the panel root, and
            // OnRewardBtnClick toggles it as a whole.
            egTipsTran = FindChild("2LJUIExpeditionCoin", cachedTransform);

            // 设置全屏背景
            UI.Utils.LJUIUtils.Instance.MakeFullBackImage(imgFullBack);

            // Builds the fixed wrapper lists: five seats, five enemy slots and two item slots.
            // FindFightHeroWidget also fills _seatPosition, so the seat count everywhere else is
            // the five seat transforms added here.
            FindFightHeroWidget();
            FindEnemyHeroWidget();
            FindPropsWidget();

            _btnNext.AddMsgHandler(OnNextBtnClick);
            _btnBack.AddMsgHandler(OnBackBtnClick);

            // 道具按钮
            _btnPropsChagne1 = FindWidget<Widget.LJUIButton>("LJUIButtonProp1");
            _btnPropsChagne2 = FindWidget<Widget.LJUIButton>("LJUIButtonProp2");
            // 往下拉的按钮
            _btnPropsReduce1 = FindWidget<Widget.LJUIButton>("LJUIButtonReduce1");
            _btnPropsReduce2 = FindWidget<Widget.LJUIButton>("LJUIButtonReduce2");
            // 往上加的按钮
            _btnPropsAdd1 = FindWidget<Widget.LJUIButton>("LJUIButtonAdd1");
            _btnPropsAdd2 = FindWidget<Widget.LJUIButton>("LJUIButtonAdd2");

            _btnPropsChagne1.AddMsgHandler(OnProps1ChangeBtnClick);
            _btnPropsChagne2.AddMsgHandler(OnProps2ChangeBtnClick);
            _btnPropsReduce1.AddMsgHandler(OnProps1ReduceBtnClick);
            _btnPropsReduce2.AddMsgHandler(OnProps2ReduceBtnClick);

            _btnPropsAdd1.AddMsgHandler(OnProps1ChangeBtnClick);
            _btnPropsAdd2.AddMsgHandler(OnProps2ChangeBtnClick);

            // The tab is selected before OnTabChange is attached, so this selection of
            // _selectedTabIndex (0 by default) cannot reach that handler.
            _tabGroup.SelectTab(_selectedTabIndex);
            _tabGroup.AddMsgHandler(OnTabChange);

            // The first query asks for everything with QPAll; like the later queries, it answers
            // through OnDataQuery, which redraws only when both player and expedition data are
            // cached.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new Message.LJMsgDtQuery(10, OnDataQuery, new LJData.QPAll()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new Message.LJMsgDtAddChangeHandler(190, OnDataChange));
        }
        /// <summary>
        /// Reward data comes from the shared LJUIDataExpedition.Rewards list, indexed by the
        /// current mission number, so the tips always show the reward of the mission on screen.
        /// </summary>
        private void OnRewardBtnClick(object obj)
        {
            UIUtils.SetActive(tipsTran.gameObject, true);
            UI.Data.LJUIDataExpedition.ExpeditionReward curReward = UI.Data.LJUIDataExpedition.Instance.Rewards[_dtExpedition.CurrentMission];
            goldLabel.SetText(curReward.Gold.ToString());
            // The coin row appears only for a nonzero ECoin; for example, a reward with Gold 500
            // and ECoin 0 shows the gold line and hides the coin row.
            if (curReward.ECoin != 0)
            {
                UIUtils.SetActive(egTipsTran.gameObject, true);
                eGoldLabel.SetText(curReward.ECoin.ToString());
            }
            else
            {
                UIUtils.SetActive(egTipsTran.gameObject, false);
            }
            // LJUITips is passed to UIUtils.LayoutChild after the coin row's visibility has
            // changed, so the layout is worked out from the rows that are actually active.
            Transform backTran = FindChild("LJUITips", tipsTran);
            UIUtils.LayoutChild(backTran);
        }
        /// <summary>
        /// Used as the click area's closeHandler; it only deactivates the tips panel and touches no
        /// reward data.
        /// </summary>
        private void OnRewardTipsClose(object obj)
        {
            UIUtils.SetActive(tipsTran.gameObject, false);
        }
        #region 界面控件逻辑
        /// <summary>
        /// Builds seats 0 to 4 from widgets with suffixes 1 to 5. Each seat button's userData is
        /// the zero-based seat index as a string, which OnFightHeroBtnClick parses back. Every seat
        /// transform is added to _seatPosition in the same order, so _seatPosition[i] is where a
        /// flying copy lands for seat i. Each wrapper starts cleared, with HeroId -1 and its object
        /// hidden.
        /// </summary>
        private void FindFightHeroWidget()
        {
            for (int i = 1; i <= 5; ++i)
            {
                LJFightHeroWrapper wrapper = new LJFightHeroWrapper();

                wrapper.Go = FindChild("LJUIButtonFightHero" + i, cachedTransform).gameObject;

                // Button
                Widget.LJUIButton btn = FindWidget<Widget.LJUIButton>("LJUIButtonFightHero" + i);
                btn.userData = (i - 1).ToString();
                btn.AddMsgHandler(OnFightHeroBtnClick);

                // Label
                wrapper.LabelLevel = FindWidget<Widget.LJUILabel>("LJUILabelHeroLevel" + i, wrapper.Go.transform);

                // Image
                wrapper.IconPhoto = FindWidget<Widget.LJUIImage>("LJUIImageHeroIcon" + i, wrapper.Go.transform);
                wrapper.IconQuality = FindWidget<Widget.LJUIImage>("LJUIImageHeroSide" + i, wrapper.Go.transform);

                // Bar
                wrapper.BarHp = FindWidget<Widget.LJUIProgressBar>("LJUIProgressSelectHeroHp" + i, wrapper.Go.transform);
                wrapper.BarMp = FindWidget<Widget.LJUIProgressBar>("LJUIProgressSelectHeroPower" + i, wrapper.Go.transform);

                for (int j = 1; j <= 5; ++j)
                {
                    // Star icons are named star number first, then seat suffix; for example, seat
                    // suffix 2's third star is "3LJUIImageEnemyStar2". They are found from the
                    // panel root, not under the seat object.
                    string iconName = j + "LJUIImageEnemyStar" + i;
                    wrapper.IconStar[j - 1] = FindWidget<Widget.LJUIImage>(iconName);
                }

                wrapper.TableName = "LJUISmallStar" + i;
                wrapper.Clear();

                _fightHeroWrapperList.Add(wrapper);
                _seatPosition.Add(wrapper.Go.transform);
            }
        }
        /// <summary>
        /// Builds the five enemy slots in the same way as the seats, but without buttons; enemy
        /// hero i is later drawn into slot i, and every slot starts cleared and hidden.
        /// </summary>
        private void FindEnemyHeroWidget()
        {
            for (int i = 1; i <= 5; ++i)
            {
                LJEnemyHeroWrapper wrapper = new LJEnemyHeroWrapper();

                wrapper.Go = FindChild("LJUIHero" + i, cachedTransform).gameObject;

                // Label
                wrapper.LabelDead = FindWidget<Widget.LJUILabel>("LJUILabelDie" + i, wrapper.Go.transform);
                wrapper.LabelLevel = FindWidget<Widget.LJUILabel>("LJUILabelLevelInfo" + i, wrapper.Go.transform);

                // Image
                wrapper.IconPhoto = FindWidget<Widget.LJUIImage>("LJUIImageEnemyHeroIcon" + i, wrapper.Go.transform);
                wrapper.IconQuality = FindWidget<Widget.LJUIImage>("LJUIImageQualityGray" + i, wrapper.Go.transform);
                wrapper.IconGrayBg = FindWidget<Widget.LJUIImage>("LJUIImageGrayBg" + i, wrapper.Go.transform);

                // Bar
                wrapper.BarHp = FindWidget<Widget.LJUIProgressBar>("LJUIProgressHp" + i, wrapper.Go.transform);
                wrapper.BarMp = FindWidget<Widget.LJUIProgressBar>("LJUIProgressPower" + i, wrapper.Go.transform);

                for (int j = 1; j <= 5; ++j)
                {
                    string iconName = j + "LJUIImageStar" + i;
                    wrapper.IconStar[j - 1] = FindWidget<Widget.LJUIImage>(iconName);
                }

                wrapper.TableName = "LJUIStar" + i;
                wrapper.Clear();

                _enemyHeroWrapperList.Add(wrapper);
            }
        }
        /// <summary>
        /// Wires the two item slots. The add sprite is found from the panel root, while its alpha
        /// tween sits on the add button's own object; LJPropsWrapper.FillData switches between the
        /// two.
        /// </summary>
        private void FindPropsWidget()
        {
            _props1.GoReduceBtn = FindChild("LJUIButtonReduce1", cachedTransform).gameObject;
            _props1.GoAddBtn = FindChild("LJUIButtonAdd1", cachedTransform).gameObject;
            _props1.ImgIcon = FindWidget<Widget.LJUIImage>("LJUIImageCircle1");
            _props1.ImgSide = FindWidget<Widget.LJUIImage>("LJUIImageFrame1");
            _props1.ImgLock = FindWidget<Widget.LJUIImage>("LJUIImageCurbChain1");

            _props1.sprPropsAdd = FindChild("LJUIImageAdd1", cachedTransform).gameObject.GetComponent<UISprite>();
            _props1.tweenPropsAdd = _props1.GoAddBtn.GetComponent<TweenAlpha>();

            _props2.GoReduceBtn = FindChild("LJUIButtonReduce2", cachedTransform).gameObject;
            _props2.GoAddBtn = FindChild("LJUIButtonAdd2", cachedTransform).gameObject;
            _props2.ImgIcon = FindWidget<Widget.LJUIImage>("LJUIImageCircle2");
            _props2.ImgSide = FindWidget<Widget.LJUIImage>("LJUIImageFrame2");
            _props2.ImgLock = FindWidget<Widget.LJUIImage>("LJUIImageCurbChain2");

            _props2.sprPropsAdd = FindChild("LJUIImageAdd2", cachedTransform).gameObject.GetComponent<UISprite>();
            _props2.tweenPropsAdd = _props2.GoAddBtn.GetComponent<TweenAlpha>();
        }
        #endregion

        #region 框架方法
        /// <summary>
        /// Nothing is queried when base.Show refuses. The two queries, hero plus bag under 184 and
        /// expedition info under 190, both answer OnDataQuery. Because the cached references stay
        /// set after the first fill, each reply triggers a full FillData again. LJUIDataFight is
        /// reset on every show.
        /// </summary>
        public override bool Show(Message.LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }

            LJGame.Instance.SendMessage(this, MsgTarget.Data, new Message.LJMsgDtQuery(184, OnDataQuery, new LJDtPlayer.QPHero(), new LJDtPlayerMe.QPBag()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new Message.LJMsgDtQuery(190, OnDataQuery, new LJDtExpedition.QPExpeditionInfo()));

            UI.Data.LJUIDataFight.Instance.Reset();

            return true;
        }

        /// <summary>
        /// Unloads every cached hero voice and empties the dictionary but keeps it, so PlayVoice
        /// loads voices again on the next show; only Destroy sets it to null.
        /// </summary>
        public override void Hide()
        {
            if (_heroVoice != null)
            {
                foreach (KeyValuePair<int, Mercenary2.Sound.LJSound> kvp in _heroVoice)
                {
                    kvp.Value.Unload(false);
                }
                _heroVoice.Clear();
            }

            base.Hide();
        }
        /// <summary>
        /// While the scale animation is unfinished, this only sets delayDestroy and skips all
        /// teardown below. Otherwise the data change handler is removed first, with the same id and
        /// method used in IntialValues. Then the voices are unloaded, and each wrapper list has
        /// Release called on every entry before it is cleared and set to null, so the wrappers
        /// destroy their own images.
        /// </summary>
        public override void Destroy()
        {
            if (!isScaleDone)
            {
                delayDestroy = true;
            }
            else
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new Message.LJMsgDtDelChangeHandler(190, OnDataChange));

                if (_heroVoice != null)
                {
                    foreach (KeyValuePair<int, Mercenary2.Sound.LJSound> kvp in _heroVoice)
                    {
                        kvp.Value.Unload(false);
                    }
                    _heroVoice.Clear();
                    _heroVoice = null;
                }
                _btnNext = null;
                _btnBack = null;
                _labelNoHero = null;
                _labelPowerInfo = null;
                _labelEnemyName = null;
                _processLabel = null;
                _labelEnemyAlliance = null;
                _immortalShieldLabel = null;
                _scrollListHero = null;
                _soundClickHero = null;
                _btnPropsChagne1 = null;
                _btnPropsChagne2 = null;
                _btnPropsReduce1 = null;
                _btnPropsReduce2 = null;
                _btnPropsAdd1 = null;
                _btnPropsAdd2 = null;

                _tabGroup = null;

                if (_imgEnemyPhoto != null)
                {
                    _imgEnemyPhoto.Destroy();
                    _imgEnemyPhoto = null;
                }
                if (_imgEnemySide != null)
                {
                    _imgEnemySide.Destroy();
                    _imgEnemySide = null;
                }

                if (_seatPosition != null)
                {
                    for (int i = 0; i < _seatPosition.Count; ++i)
                    {
                        _seatPosition[i] = null;
                    }
                    _seatPosition.Clear();
                    _seatPosition = null;
                }
                if (_readyHeroWrapperList != null)
                {
                    for (int i = 0; i < _readyHeroWrapperList.Count; ++i)
                    {
                        _readyHeroWrapperList[i].Release();
                        _readyHeroWrapperList[i] = null;
                    }
                    _readyHeroWrapperList.Clear();
                    _readyHeroWrapperList = null;
                }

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

                if (_enemyHeroWrapperList != null)
                {
                    for (int i = 0; i < _enemyHeroWrapperList.Count; ++i)
                    {
                        _enemyHeroWrapperList[i].Release();
                        _enemyHeroWrapperList[i] = null;
                    }
                    _enemyHeroWrapperList.Clear();
                    _enemyHeroWrapperList = null;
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

                _playerMe = null;
                _dtExpedition = null;

                base.Destroy();
            }
        }
        /// <summary>
        /// Redraws the item slots each time the panel comes back to the top, so a selection stored
        /// in LJUIDataProps while another panel was above shows up here. It reads _playerMe, so
        /// player data must already be cached.
        /// </summary>
        public override void SwitchTop()
        {
            base.SwitchTop();

            FillDropsWrapper();
        }
        #endregion
        /// <summary>
        /// Counts real frame time only while _isCd is set; at 60 frames per second, about 420
        /// frames pass before 7 seconds are reached, the flag clears and the UI is enabled again.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
            if (_isCd)
            {
                _timer += Time.deltaTime;
                if (_timer >= 7f)
                {
                    _isCd = false;
                    UI.Utils.LJUIUtils.Instance.EnableUI();
                }
            }
        }
        /// <summary>
        ///  数据响应
        /// </summary>
        /// <param name="data"></param>
        private void OnDataQuery(LJData data)
        {
            // A reply may carry either data type. Each one is cached on its own, and the screen is
            // filled only once both references are non-null, whichever arrives last.
            if (data is LJDtPlayerMe) { _playerMe = data as LJDtPlayerMe; }
            if (data is LJDtExpedition) { _dtExpedition = data as LJDtExpedition; }

            if (_playerMe != null
                && _dtExpedition != null)
            {
                FillData();
            }
        }

        /// <summary>
        /// Reacts only to relive results inside an expedition change. Each result lowers the shared
        /// RebornItemCount by one, shows a single-button success dialog using the "Yes" string, and
        /// asks again for expedition info under 190. The reply comes back through OnDataQuery,
        /// which refills the screen with the revived hero's new health. Two results in one change
        /// would lower the count twice.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (data is LJDtExpedition)
            {
                foreach (LJDtOperationParam tmpChangeParam in changeParams)
                {
                    if (tmpChangeParam is LJDtExpedition.OPExpeditionReliveRes)
                    {
                        UI.Data.LJUIDataExpedition.Instance.RebornItemCount--;

                        string no = UI.Utils.LJUIUtils.Instance.GetString("Yes");
                        string inf = UI.Utils.LJUIUtils.Instance.GetString("SucceedRevive");
                        UI.Utils.LJUIUtils.Instance.ShowUIDialog(inf, no, string.Empty, Data.DialogStyle.OK);
                        LJGame.Instance.SendMessage(this, MsgTarget.Data, new Message.LJMsgDtQuery(190, OnDataQuery, new LJDtExpedition.QPExpeditionInfo()));
                    }
                }
            }
        }

        /// <summary>
        /// 填充界面
        /// </summary>
        private void FillData()
        {
            // Order matters here. The ready list is rebuilt first because FillFightHeroWrapper
            // seats heroes by looking them up in it, and DiscardHero drops saved ids that are not
            // in it. Scroll items and seat widgets are cleared beforehand, so nothing from an
            // earlier fill stays visible.
            _readyHeroWrapperList.Clear();

            _scrollListHero.ClearItem();

            ClearAllFightHeroWrapper();

            FillReadyHeroWrapper();
            FillFightHeroWrapper();

            FillEnemyHeroWrapper();

            FillDropsWrapper();

            // The shield text shows the shared RebornItemCount, which OnDataChange lowers after
            // each successful revive.
            _immortalShieldLabel.SetText(UI.Utils.LJUIUtils.Instance.GetString("ImmortalShieldNum", UI.Data.LJUIDataExpedition.Instance.RebornItemCount.ToString()));
            rewardLabel.SetTextByKeyWord("GainAward2", string.Empty, string.Empty);
        }

        /// <summary>
        /// Keeps only owned heroes whose level is at least ExpeditionHeroLimit, orders them with
        /// LJUIPanelFightSelect.SortHero, and creates scroll items named "Item0" onward. The button
        /// userData i, the wrapper index and the heroInfoList index all stay equal, which the click
        /// handler and the second loop rely on.
        /// </summary>
        private void FillReadyHeroWrapper()
        {
            int heroLimit = GetHeroFightLimitLevel();
            List<LJDtHero> heroInfoList = new List<LJDtHero>();
            for (int i = 0; i < _playerMe.Heros.Count; ++i)
            {
                if (_playerMe.Heros[i].Level >= heroLimit)
                {
                    heroInfoList.Add(_playerMe.Heros[i]);
                }
            }
            heroInfoList = LJUIPanelFightSelect.SortHero(heroInfoList);

            // 当可用英雄不存在时 “战斗英雄不足”
            if (heroInfoList.Count > 0)
            {
                _labelNoHero.Visible = false;
            }
            else
            {
                _labelNoHero.Visible = true;
            }

            // Scroll items are created only when at least one hero qualifies; with none, the
            // no-hero label is shown and the list stays empty.
            if (heroInfoList.Count > 0)
            {
                _scrollListHero.CreateItems(heroInfoList.Count, "Item");
            }
            for (int i = 0; i < heroInfoList.Count; ++i)
            {
                LJReadyHeroWrapper wrapper = new LJReadyHeroWrapper();

                string itemName = "Item" + i;
                wrapper.Go = FindChild(itemName, cachedTransform).gameObject;

                // The revive effect under each item starts hidden; PlayReliveEffect shows it after
                // the player confirms a revive.
                wrapper.ReliveEffectObj = FindChild("Tx_Ui_Fuhuodun", wrapper.Go.transform).gameObject;
                wrapper.ReliveEffectObj.SetActive(false);

                Widget.LJUIButton btn = _scrollListHero.FindWidget<Widget.LJUIButton>(itemName, "LJUIButtonSelectHero");
                btn.userData = i.ToString();
                btn.AddMsgHandler(OnReadyHeroBtnClick);

                wrapper.LabelLevel = _scrollListHero.FindWidget<Widget.LJUILabel>(itemName, "LJUILabelSelectHeroLevel");
                wrapper.LabelDead = _scrollListHero.FindWidget<Widget.LJUILabel>(itemName, "LJUILabelHeroDie");
                wrapper.IconPhoto = _scrollListHero.FindWidget<Widget.LJUIImage>(itemName, "LJUIImageHeroIcon");
                wrapper.IconQuality = _scrollListHero.FindWidget<Widget.LJUIImage>(itemName, "LJUIImageSide");
                wrapper.IconSelected = _scrollListHero.FindWidget<Widget.LJUIImage>(itemName, "LJUIImageSelect");
                wrapper.IconGrayBg = _scrollListHero.FindWidget<Widget.LJUIImage>(itemName, "LJUIImageGrayBg");
                wrapper.BarHp = _scrollListHero.FindWidget<Widget.LJUIProgressBar>(itemName, "LJUIProgressSelectHeroHp");
                wrapper.BarMp = _scrollListHero.FindWidget<Widget.LJUIProgressBar>(itemName, "LJUIProgressSelectHeroPower");
                wrapper.ClickHeroSound = _soundClickHero;

                for (int j = 1; j <= 5; ++j)
                {
                    string iconName = j + "LJUIImageEnemyStar";
                    wrapper.IconStar[j - 1] = _scrollListHero.FindWidget<Widget.LJUIImage>(itemName, iconName);
                }

                wrapper.TableName = "LJUISmallStar";

                _readyHeroWrapperList.Add(wrapper);
            }

            // 填充Wrapper数据
            for (int i = 0; i < _readyHeroWrapperList.Count; ++i)
            {
                LJDtHero heroInfo = heroInfoList[i];
                int heroId = heroInfo.Id;
                int heroIconId = heroInfo.Tab.IconResId;
                int heroQuality = (byte)heroInfo.Quality;
                int heroLevel = heroInfo.Level;
                int starCount = (byte)heroInfo.Star;
                int fightPower = (int)heroInfo.FightPower;
                int attackRange = heroInfo.Tab.AttackRange;
                int standPosition = heroInfo.Tab.StandPosition;
                int chooseVoiceId = heroInfo.Tab.ChooseVoice;

                int maxHp = (int)heroInfo.HealthTotal;
                // The energy maximum is one battle-wide value from BattleTool, not a per-hero
                // stat. For example, with FinalSkillEnergy 1000 and curMp 250, mpPercent is 0.25.
                int maxMp = LogicBattleTool.BattleTool.Instance.FinalSkillEnergy;
                int curHp = 0;
                int curMp = 0;

                // Heroes with no record in MyFightedHeros have not fought in this expedition yet
                // and start at full health and zero energy. A recorded hero keeps its health, so
                // maxHp 2000 with CurHealth 500 gives hpPercent 0.25, and a record at 0 health
                // marks it dead.
                LJFighterInfo propFighterInfo = GetFightedHeroInfo(heroId);
                if (propFighterInfo != null)
                {
                    curHp = propFighterInfo.CurHealth;
                    curMp = propFighterInfo.CurEnergy;
                }
                else
                {
                    curHp = maxHp;
                    curMp = 0;
                }

                float hpPercent = ((float)curHp) / ((float)maxHp);
                float mpPercent = ((float)curMp) / ((float)maxMp);

                _readyHeroWrapperList[i].FillData(this, heroId, heroIconId, heroQuality, heroLevel, starCount, fightPower, attackRange, standPosition, chooseVoiceId, hpPercent, mpPercent, curHp, curMp);
                // Every ready hero starts unseated; its new wrapper has SeatIndex -1 until
                // FillFightHeroWrapper seats it.
                _readyHeroWrapperList[i].UnSelect();
            }
        }
        /// <summary>
        /// Reads the five saved seat ids, blanks and packs them with DiscardHero, then writes the
        /// cleaned list straight back. Each matching ready hero is seated by setting SeatIndex and
        /// calling FillSeat directly, with no flying animation, so the seats appear at once. Total
        /// power is then summed from the seated heroes.
        /// </summary>
        private void FillFightHeroWrapper()
        {
            int hero1;
            int hero2;
            int hero3;
            int hero4;
            int hero5;
            LJPlayerSetting.Instance.GetFightHeroId(out hero1, out hero2, out hero3, out hero4, out hero5);
            DiscardHero(ref hero1, ref hero2, ref hero3, ref hero4, ref hero5);
            LJPlayerSetting.Instance.SaveFightHeroId(hero1, hero2, hero3, hero4, hero5);
            // 默认选择上次选择的英雄
            // 当某个英雄没传上时，表示他不存在，不处理
            // 上传过的英雄可能被丢弃,此时只会传上这些英雄的Id
            for (int j = 0; j < _readyHeroWrapperList.Count; ++j)
            {
                LJReadyHeroWrapper readyHeroWrapper = _readyHeroWrapperList[j];
                int heroId = readyHeroWrapper.HeroId;
                if (heroId == hero1)
                {
                    FillSeat(0, heroId);
                    readyHeroWrapper.SeatIndex = 0;
                    readyHeroWrapper.Select();
                }
                if (heroId == hero2)
                {
                    FillSeat(1, heroId);
                    readyHeroWrapper.SeatIndex = 1;
                    readyHeroWrapper.Select();
                }
                if (heroId == hero3)
                {
                    FillSeat(2, heroId);
                    readyHeroWrapper.SeatIndex = 2;
                    readyHeroWrapper.Select();
                }
                if (heroId == hero4)
                {
                    FillSeat(3, heroId);
                    readyHeroWrapper.SeatIndex = 3;
                    readyHeroWrapper.Select();
                }
                if (heroId == hero5)
                {
                    FillSeat(4, heroId);
                    readyHeroWrapper.SeatIndex = 4;
                    readyHeroWrapper.Select();
                }
            }
            UpdateFightPower();
        }
        /// <summary>
        /// All five enemy slots are cleared first. If the enemy has no hero list, the method
        /// returns before any label is touched, so the name, level and progress labels keep their
        /// earlier text.
        /// </summary>
        private void FillEnemyHeroWrapper()
        {
            for (int i = 0; i < _enemyHeroWrapperList.Count; ++i)
            {
                _enemyHeroWrapperList[i].Clear();
            }
            if (_dtExpedition.EnemyFighter._player.Heroes == null)
            {
                return;
            }
            // 填充敌人信息
            string enemyName = _dtExpedition.EnemyFighter._player.Player.CharName;
            string enemyAlliance = _dtExpedition.EnemyFighter._player.Player.Alliance;
            int enemyLevel = _dtExpedition.EnemyFighter._player.Player.Level;
            int enemyIconId = _dtExpedition.EnemyFighter.IconId;
            bool isVip = (_dtExpedition.EnemyFighter.VipLevel == 0) ? false : true;

            _imgEnemyPhoto.SetIcon(enemyIconId);

            _labelEnemyName.SetText(enemyName);

            // Shows the mission as one-based out of a fixed 15; CurrentMission 3 displays "4-15".
            _processLabel.SetText((_dtExpedition.CurrentMission + 1) + "-15");

            // The enemy photo frame is shown only for a nonzero VipLevel.
            if (isVip)
            {
                _imgEnemySide.SetVisible(true);
            }
            else
            {
                _imgEnemySide.SetVisible(false);
            }

            _labelEnemyAlliance.SetText(enemyAlliance);
            _labelEnemyLevel.SetText(enemyLevel.ToString());

            // Enemy hero i pairs current health and energy from _player.Heroes[i] with HealthTotal
            // from _heros[i], so the two lists must line up by index. Index i also selects enemy
            // slot i, and only five slots exist. A hero at CurHealth 0 gets hpPercent 0, which the
            // slot draws as dead.
            for (int i = 0; i < _dtExpedition.EnemyFighter._player.Heroes.Count; ++i)
            {
                LJParseHero enemyHero = _dtExpedition.EnemyFighter._player.Heroes[i];
                LJDtHero enemyDyHeroTab = _dtExpedition.EnemyFighter._heros[i];

                int enemyHeroId = enemyHero.Id;
                int enemyHeroIconId = UI.Utils.LJUIUtils.Instance.GetHeroIconId(enemyHeroId);
                int enemyHeroQuality = (int)enemyHero.Quality;
                int enemyHeroLevel = enemyHero.Level;
                int enemyHeroStarCount = (int)enemyHero.Star;
                int enemyCurHealth = enemyHero.CurHealth;
                int enemyCurEnergy = enemyHero.CurEnergy;
                int enemyTotalHealth = (int)enemyDyHeroTab.HealthTotal;
                int enemyTotalEnergy = LogicBattleTool.BattleTool.Instance.FinalSkillEnergy;
                float hpPercent = ((float)enemyCurHealth) / enemyTotalHealth;
                float mpPercent = ((float)enemyCurEnergy) / enemyTotalEnergy;

                _enemyHeroWrapperList[i].FillData(this, enemyHeroId, enemyHeroIconId, enemyHeroQuality, enemyHeroLevel, enemyHeroStarCount, hpPercent, mpPercent);
            }
        }
        /// <summary>
        /// Counts bag entries of type BattleItem (entries, not item quantities). With none, both
        /// flags stay false; with two or more, both are true. With exactly one, a slot that already
        /// holds an item turns the other slot's flag off. For example, one battle item with slot 1
        /// filled gives Prop1 true and Prop2 false. The flags only decide whether an empty slot's
        /// add button animates.
        /// </summary>
        public void SetPropValue(out bool Prop1, out bool Prop2)
        {
            Prop1 = false;
            Prop2 = false;
            int num = 0;
            for (int i = 0; i < _playerMe.BagItems.Count; i++)
            {
                LJDtBagItem bagItem = _playerMe.BagItems[i];
                if (bagItem.ResType == Cymevel.MercenarySoldier2.Protocols.LJItemTypeEnum.BattleItem)
                {
                    num++;
                }
            }
            if (num >= 1)
            {
                Prop1 = true;
                Prop2 = true;
                if (num == 1)
                {
                    if (UI.Data.LJUIDataProps.Instance.CurSelectProp1ItemId != 0)
                    {
                        Prop2 = false;
                    }

                    if (UI.Data.LJUIDataProps.Instance.CurSelectProp2ItemId != 0)
                    {
                        Prop1 = false;
                    }
                }
            }
        }
        /// <summary>
        /// A stored selection whose item is no longer in the bag is reset to 0 before drawing.
        /// SetLock runs after FillData, so a locked state hides both add buttons even though
        /// FillData had just shown them for empty slots.
        /// </summary>
        private void FillDropsWrapper()
        {
            LJDtBagItem pProp1 = _playerMe.GetBagItem(UI.Data.LJUIDataProps.Instance.CurSelectProp1ItemId);
            if (pProp1 == null)
                UI.Data.LJUIDataProps.Instance.CurSelectProp1ItemId = 0;
            LJDtBagItem pProp2 = _playerMe.GetBagItem(UI.Data.LJUIDataProps.Instance.CurSelectProp2ItemId);
            if (pProp2 == null)
                UI.Data.LJUIDataProps.Instance.CurSelectProp2ItemId = 0;
            bool bProp1 = false;
            bool bProp2 = false;
            SetPropValue(out bProp1, out bProp2);
            _props1.FillData(UI.Data.LJUIDataProps.Instance.CurSelectProp1ItemId, bProp1);
            _props2.FillData(UI.Data.LJUIDataProps.Instance.CurSelectProp2ItemId, bProp2);
            if (LJHelperCheckOpen.Instance.CheckIsOpenJustRet(MercenarySoldier2.Protocols.LJFunTypeEnum.ItemMerge))
            {
                _props1.SetLock(false);
                _props2.SetLock(false);
            }
            else
            {
                _props1.SetLock(true);
                _props2.SetLock(true);
                NGUITools.SetActive(_props1.GoAddBtn, false);
                NGUITools.SetActive(_props2.GoAddBtn, false);
            }
        }

        // 选中预备英雄
        private void OnReadyHeroBtnClick(System.Object obj)
        {
            Widget.LJUIButton btnWidget = obj as Widget.LJUIButton;
            if (btnWidget == null)
            {
                return;
            }
            int buttonId = System.Convert.ToInt32(btnWidget.userData);

            OnReadyHeroBtnClickInternal(buttonId);
        }

        // 选中战斗英雄
        private void OnFightHeroBtnClick(System.Object obj)
        {
            Widget.LJUIButton btnWidget = obj as Widget.LJUIButton;
            if (btnWidget == null)
            {
                return;
            }
            int buttonId = System.Convert.ToInt32(btnWidget.userData);

            OnFightHeroBtnClickInternal(buttonId);
        }

        // 进入战斗按钮
        private void OnNextBtnClick(System.Object obj)
        {
            if (CheckSeatIsEmpty())
            {
                UI.Utils.LJUIUtils.Instance.ShowUIErrorInfo(21);
                return;
            }

            SaveFightHeroId();

            if (!LJUIPanelDialogEx.ToggleState && _readyHeroWrapperList.Count >= 5 && !CheckSeatIsFull())
            {
                UI.Utils.LJUIUtils.Instance.ShowPanel(130, true);
                // The callback starts the fight only when the dialog reports Ok; any other choice
                // leaves the panel as it is, with the lineup already saved.
                LJUIPanelDialogEx.SetCallBack(() =>
                {
                    if (LJUIPanelDialogEx.Operate == Data.OperateType.Ok)
                    {
                        _isCd = true;
                        _timer = 0f;
                        UI.Utils.LJUIUtils.Instance.DisableUI();
                        SendMessage(LJUIPanelExpeditonSelect.NextBtnEvent);
                    }
                });
            }
            else
            {
                _isCd = true;
                _timer = 0f;
                UI.Utils.LJUIUtils.Instance.DisableUI();
                SendMessage(LJUIPanelExpeditonSelect.NextBtnEvent);
            }
        }

        // 返回按钮
        private void OnBackBtnClick(System.Object obj)
        {
            SaveFightHeroId();

            SendMessage(LJUIPanelExpeditonSelect.BackBtnEvent);
        }

        // Tab变化
        private void OnTabChange(System.Object obj)
        {
            Widget.LJUITab _tabGroup = (Widget.LJUITab)obj;

            int selectedIndex = _tabGroup.GetSelectedIndex();
            if (_selectedTabIndex != selectedIndex)
            {
                _selectedTabIndex = selectedIndex;

                // 选中了全部
                if (_selectedTabIndex == 0)
                {
                    OnSelectHeroTab(0);
                }
                if (_selectedTabIndex == 1)
                {
                    OnSelectHeroTab(1);
                }
                if (_selectedTabIndex == 2)
                {
                    OnSelectHeroTab(2);
                }
                if (_selectedTabIndex == 3)
                {
                    OnSelectHeroTab(3);
                }
                if (_selectedTabIndex == 4)
                {
                }
            }
        }
        /// <summary>
        /// 改变使用的道具,更换
        /// </summary>
        /// <param name="obj"></param>
        private void OnProps1ChangeBtnClick(System.Object obj)
        {
            if (_props1.IsLock())
            {
                int OpenLevel = LJHelperCheckOpen.Instance.GetOpenLevel(MercenarySoldier2.Protocols.LJFunTypeEnum.ItemMerge);
                UI.Utils.LJUIUtils.Instance.ShowUIErrorInfo(78, OpenLevel.ToString());
                return;
            }
            UI.Data.LJUIDataProps.Instance.PrepChoosePropIndex = 1;
            UI.Utils.LJUIUtils.Instance.ShowPanel(114, true, true);
        }

        /// <summary>
        /// Same flow as slot 1, but records slot 2 in PrepChoosePropIndex.
        /// </summary>
        private void OnProps2ChangeBtnClick(System.Object obj)
        {
            if (_props2.IsLock())
            {
                int OpenLevel = LJHelperCheckOpen.Instance.GetOpenLevel(MercenarySoldier2.Protocols.LJFunTypeEnum.ItemMerge);
                UI.Utils.LJUIUtils.Instance.ShowUIErrorInfo(78, OpenLevel.ToString());
                return;
            }
            UI.Data.LJUIDataProps.Instance.PrepChoosePropIndex = 2;
            UI.Utils.LJUIUtils.Instance.ShowPanel(114, true, true);
        }
        /// <summary>
        /// 改变使用的道具,还回
        /// </summary>
        /// <param name="obj"></param>
        private void OnProps1ReduceBtnClick(System.Object obj)
        {
            if (_props1.IsLock())
            {
                return;
            }
            UI.Data.LJUIDataProps.Instance.CurSelectProp1ItemId = 0;
            bool bProp1 = false;
            bool bProp2 = false;
            SetPropValue(out bProp1, out bProp2);
            _props1.FillData(UI.Data.LJUIDataProps.Instance.CurSelectProp1ItemId, bProp1);
            _props2.FillData(UI.Data.LJUIDataProps.Instance.CurSelectProp2ItemId, bProp2);
        }
        /// <summary>
        /// Mirror of the slot 1 handler for slot 2; a locked slot ignores the click.
        /// </summary>
        private void OnProps2ReduceBtnClick(System.Object obj)
        {
            if (_props2.IsLock())
            {
                return;
            }
            UI.Data.LJUIDataProps.Instance.CurSelectProp2ItemId = 0;
            bool bProp1 = false;
            bool bProp2 = false;
            SetPropValue(out bProp1, out bProp2);
            _props1.FillData(UI.Data.LJUIDataProps.Instance.CurSelectProp1ItemId, bProp1);
            _props2.FillData(UI.Data.LJUIDataProps.Instance.CurSelectProp2ItemId, bProp2);
        }

        #region 私有方法
        // 选中预备英雄
        private void OnReadyHeroBtnClickInternal(int buttonId)
        {
            LJReadyHeroWrapper readyHeroWrapper = _readyHeroWrapperList[buttonId];

            int heroId = readyHeroWrapper.HeroId;

            int HeroOpen = UI.Utils.LJUIUtils.Instance.GetHeroTab(heroId).FightLevel;
            if (_playerMe.Level < HeroOpen)
            {
                UI.Utils.LJUIUtils.Instance.ShowUIErrorInfo(50, HeroOpen.ToString());
                return;
            }

            int limitLevel = GetHeroFightLimitLevel();
            if (readyHeroWrapper.HeroLevel < limitLevel)
            {
                UI.Utils.LJUIUtils.Instance.ShowUIErrorInfo(28, limitLevel.ToString());
                return;
            }

            if (CheckHeroIsDead(heroId))
            {
                if (CheckReliveCoinIsEnough())
                {
                    string inf = UI.Utils.LJUIUtils.Instance.GetString("confirmReliveHero");
                    string no = UI.Utils.LJUIUtils.Instance.GetString("Yes");
                    string shut = UI.Utils.LJUIUtils.Instance.GetString("No");
                    // Pressing Ok in the dialog starts the revive request and shows the effect at
                    // once, before the server result arrives in OnDataChange.
                    UI.Utils.LJUIUtils.Instance.ShowUIDialog(inf, no, shut, Data.DialogStyle.OK_CLOSE, (obj2) =>
                        {
                            if (UI.Data.LJUIDataDialog.Instance.operate == Data.OperateType.Ok)
                            {
                                RebornHero(heroId);
                                readyHeroWrapper.PlayReliveEffect();
                            }
                        }, false);
                }
                else
                {
                    UI.Utils.LJUIUtils.Instance.ShowUIErrorInfo(30);
                }
                return;
            }

            // Seats stay packed from 0. When a hero leaves, each later occupant moves one seat
            // lower, walking upward so that a hero who just moved into seat i is not found again
            // at i+1. For example, removing seat 1 from seats 0 to 3 moves seat 2 to 1, then seat
            // 3 to 2.
            int seatIndex = readyHeroWrapper.SeatIndex;
            if (seatIndex >= 0)
            {
                // 出队
                readyHeroWrapper.MoveLeave();

                // 空隙左移
                for (int i = seatIndex + 1; i < _seatPosition.Count; ++i)
                {
                    LJReadyHeroWrapper wrapper = GetSeatHeroWrapper(i);
                    if (wrapper != null)
                    {
                        wrapper.MoveRight();
                    }
                }
            }
            else
            {
                // 队伍满员
                if (CheckSeatIsFull())
                {
                    UI.Utils.LJUIUtils.Instance.ShowUIErrorInfo(20);
                    return;
                }

                // 入队：按站位优先顺序找到合适的位置，其后英雄右移
                int suitSeatIndex = GetSuitableSeatIndex(heroId);
                // The loop walks down from the last seat to the insertion seat, so each hero moves
                // into a seat already vacated and is not picked up twice. Because the team is not
                // full and seats are packed, seat 4 is empty, so no shift goes past it.
                for (int i = _seatPosition.Count - 1; i >= suitSeatIndex; --i)
                {
                    LJReadyHeroWrapper wrapper = GetSeatHeroWrapper(i);
                    if (wrapper != null)
                    {
                        wrapper.MoveLeft();
                    }
                }

                // The hero enters only after the shifts, so its target seat is free when FillSeat
                // draws it.
                readyHeroWrapper.MoveEnter(suitSeatIndex);
            }
        }

        // 选中战斗英雄
        private void OnFightHeroBtnClickInternal(int buttonId)
        {
            int seatIndex = buttonId;
            LJReadyHeroWrapper readyHeroWrapper = GetSeatHeroWrapper(seatIndex);
            if (readyHeroWrapper != null)
            {
                // 出队
                readyHeroWrapper.MoveLeave();

                // 空隙左移
                for (int i = seatIndex + 1; i < _seatPosition.Count; ++i)
                {
                    LJReadyHeroWrapper wrapper = GetSeatHeroWrapper(i);
                    if (wrapper != null)
                    {
                        wrapper.MoveRight();
                    }
                }
            }
        }

        // 选择英雄类型页面
        private void OnSelectHeroTab(int type)
        {
            if (_playerMe == null)
            {
                return;
            }

            for (int i = 0; i < _readyHeroWrapperList.Count; ++i)
            {
                if (type != 0
                    && _readyHeroWrapperList[i].AttackRange != type)
                {
                    _scrollListHero.HideItem(i);
                }
                else
                {
                    _scrollListHero.ShowItem(i);
                }
            }

            _scrollListHero.RefreshLayoutNoDelay();
        }

        // -----------------底层操作--------------------
        protected Vector3 GetSeatWorldPositon(int seatIndex)
        {
            return _seatPosition[seatIndex].position;
        }
        /// <summary>
        /// Linear search by hero id; returns null if the id is not among the ready heroes, which
        /// CheckHeroIsFight relies on.
        /// </summary>
        protected LJReadyHeroWrapper GetReadyHeroWrapper(int heroId)
        {
            for (int i = 0; i < _readyHeroWrapperList.Count; ++i)
            {
                LJReadyHeroWrapper wrapper = _readyHeroWrapperList[i];
                if (wrapper.HeroId == heroId)
                {
                    return wrapper;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the first ready hero whose SeatIndex equals the argument, or null if the seat is
        /// empty; callers pass seat numbers 0 to 4.
        /// </summary>
        protected LJReadyHeroWrapper GetSeatHeroWrapper(int seatIndex)
        {
            for (int i = 0; i < _readyHeroWrapperList.Count; ++i)
            {
                LJReadyHeroWrapper wrapper = _readyHeroWrapperList[i];
                if (wrapper.SeatIndex == seatIndex)
                {
                    return wrapper;
                }
            }
            return null;
        }
        protected void ClearAllFightHeroWrapper()
        {
            for (int i = 0; i < _fightHeroWrapperList.Count; ++i)
            {
                _fightHeroWrapperList[i].Clear();
            }
        }
        /// <summary>
        /// Hides any seat currently showing this hero; moves call it before drawing the hero in its
        /// new seat.
        /// </summary>
        protected void ClearFightHeroWrapper(int heroId)
        {
            for (int i = 0; i < _fightHeroWrapperList.Count; ++i)
            {
                LJFightHeroWrapper wrapper = _fightHeroWrapperList[i];
                if (wrapper.HeroId == heroId)
                {
                    wrapper.Clear();
                }
            }
        }
        /// <summary>
        /// Sums FightPower over seated heroes only; seats holding 1200 and 800 show "2000". Moves
        /// between seats do not call it because the total is unchanged.
        /// </summary>
        protected void UpdateFightPower()
        {
            int totalFightPower = 0;
            for (int i = 0; i < _readyHeroWrapperList.Count; ++i)
            {
                if (_readyHeroWrapperList[i].SeatIndex >= 0)
                {
                    totalFightPower += _readyHeroWrapperList[i].FightPower;
                }
            }
            _labelPowerInfo.SetText(totalFightPower.ToString());
        }

        /// <summary>
        /// 上阵操作
        /// </summary>
        /// <param name="seatIndex"></param>
        protected LJFightHeroWrapper FillSeat(int seatIndex, int heroId)
        {
            LJFightHeroWrapper fightHeroWrapper = _fightHeroWrapperList[seatIndex];
            LJReadyHeroWrapper readyHeroWrapper = GetReadyHeroWrapper(heroId);

            int heroIconId = readyHeroWrapper.HeroIconId;
            int heroQuality = readyHeroWrapper.HeroQuality;
            int heroLevel = readyHeroWrapper.HeroLevel;
            int starCount = readyHeroWrapper.StarCount;
            float hpPercent = readyHeroWrapper.HpPercent;
            float mpPercent = readyHeroWrapper.MpPercent;
            fightHeroWrapper.FillData(this, heroId, heroIconId, heroQuality, heroLevel, starCount, hpPercent, mpPercent);

            return fightHeroWrapper;
        }

        /// <summary>
        /// Only toggles the seat object; the seat's HeroId is kept, so a hidden seat still counts
        /// as holding its hero.
        /// </summary>
        protected void SetSeatVisible(int seatIndex, bool visible)
        {
            LJFightHeroWrapper fightHeroWrapper = _fightHeroWrapperList[seatIndex];
            fightHeroWrapper.SetVisible(visible);
        }

        // 队伍为空
        private bool CheckSeatIsEmpty()
        {
            return CheckValidSeatCount() == 0;
        }
        // 队伍满员
        private bool CheckSeatIsFull()
        {
            return CheckValidSeatCount() == 5;
        }

        // 计算合法队列数量
        private int CheckValidSeatCount()
        {
            int validCount = 0;

            for (int i = 0; i < _readyHeroWrapperList.Count; ++i)
            {
                LJReadyHeroWrapper wrapper = _readyHeroWrapperList[i];
                if (wrapper.SeatIndex != -1)
                {
                    ++validCount;
                }
            }
            return validCount;
        }

        // 获取合适的队列索引位置
        private int GetSuitableSeatIndex(int heroId)
        {
            for (int i = 0; i < _seatPosition.Count; ++i)
            {
                LJReadyHeroWrapper readyHeroWrapper = GetSeatHeroWrapper(i);
                if (readyHeroWrapper == null)
                {
                    return i;
                }

                LJReadyHeroWrapper heroWrapper = GetReadyHeroWrapper(heroId);
                if (heroWrapper.StandPosition < readyHeroWrapper.StandPosition)
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Stores the hero id in seats 0 to 4, using -1 for an empty seat; FillFightHeroWrapper
        /// reads the same five values back.
        /// </summary>
        private void SaveFightHeroId()
        {
            int hero1 = -1;
            int hero2 = -1;
            int hero3 = -1;
            int hero4 = -1;
            int hero5 = -1;

            LJReadyHeroWrapper readyHeroWrapper1 = GetSeatHeroWrapper(0);
            if (readyHeroWrapper1 != null)
            {
                hero1 = readyHeroWrapper1.HeroId;
            }

            LJReadyHeroWrapper readyHeroWrapper2 = GetSeatHeroWrapper(1);
            if (readyHeroWrapper2 != null)
            {
                hero2 = readyHeroWrapper2.HeroId;
            }

            LJReadyHeroWrapper readyHeroWrapper3 = GetSeatHeroWrapper(2);
            if (readyHeroWrapper3 != null)
            {
                hero3 = readyHeroWrapper3.HeroId;
            }

            LJReadyHeroWrapper readyHeroWrapper4 = GetSeatHeroWrapper(3);
            if (readyHeroWrapper4 != null)
            {
                hero4 = readyHeroWrapper4.HeroId;
            }

            LJReadyHeroWrapper readyHeroWrapper5 = GetSeatHeroWrapper(4);
            if (readyHeroWrapper5 != null)
            {
                hero5 = readyHeroWrapper5.HeroId;
            }

            LJPlayerSetting.Instance.SaveFightHeroId(hero1, hero2, hero3, hero4, hero5);
        }

        /// <summary>
        /// Null means the hero has no record in this expedition's MyFightedHeros, which callers
        /// treat as unhurt.
        /// </summary>
        private LJFighterInfo GetFightedHeroInfo(int heroId)
        {
            for (int i = 0; i < _dtExpedition.MyFightedHeros.Count; ++i)
            {
                LJFighterInfo propFighterInfo = _dtExpedition.MyFightedHeros[i];
                if (propFighterInfo.Id == heroId)
                {
                    return propFighterInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Each saved id other than -1 is blanked if the player no longer owns that hero, if its
        /// recorded health is at or below 0, or if it is missing from the ready list (for example,
        /// below the level limit). The checks are chained with else, so the first failing one
        /// blanks it.
        /// </summary>
        private void DiscardHero(ref int hero1, ref int hero2, ref int hero3, ref int hero4, ref int hero5)
        {
            if (hero1 != -1)
            {
                if (!CheckHeroIsValid(hero1))
                {
                    hero1 = -1;
                }
                else if (CheckHeroIsDead(hero1))
                {
                    hero1 = -1;
                }
                else if (!CheckHeroIsFight(hero1))
                {
                    hero1 = -1;
                }
            }
            if (hero2 != -1)
            {
                if (!CheckHeroIsValid(hero2))
                {
                    hero2 = -1;
                }
                else if (CheckHeroIsDead(hero2))
                {
                    hero2 = -1;
                }
                else if (!CheckHeroIsFight(hero2))
                {
                    hero2 = -1;
                }
            }
            if (hero3 != -1)
            {
                if (!CheckHeroIsValid(hero3))
                {
                    hero3 = -1;
                }
                else if (CheckHeroIsDead(hero3))
                {
                    hero3 = -1;
                }
                else if (!CheckHeroIsFight(hero3))
                {
                    hero3 = -1;
                }
            }
            if (hero4 != -1)
            {
                if (!CheckHeroIsValid(hero4))
                {
                    hero4 = -1;
                }
                else if (CheckHeroIsDead(hero4))
                {
                    hero4 = -1;
                }
                else if (!CheckHeroIsFight(hero4))
                {
                    hero4 = -1;
                }
            }
            if (hero5 != -1)
            {
                if (!CheckHeroIsValid(hero5))
                {
                    hero5 = -1;
                }
                else if (CheckHeroIsDead(hero5))
                {
                    hero5 = -1;
                }
                else if (!CheckHeroIsFight(hero5))
                {
                    hero5 = -1;
                }
            }


            // Four passes shift later ids into any -1 gap. For example, (7, -1, -1, 9, -1) becomes
            // (7, -1, 9, -1, -1) after the first pass and (7, 9, -1, -1, -1) after the second, so
            // the seats load packed from seat 0.
            for (int i = 1; i < 5; ++i)
            {
                if (hero1 == -1)
                {
                    hero1 = hero2;
                    hero2 = hero3;
                    hero3 = hero4;
                    hero4 = hero5;
                    hero5 = -1;
                }
                if (hero2 == -1)
                {
                    hero2 = hero3;
                    hero3 = hero4;
                    hero4 = hero5;
                    hero5 = -1;
                }
                if (hero3 == -1)
                {
                    hero3 = hero4;
                    hero4 = hero5;
                    hero5 = -1;
                }
                if (hero4 == -1)
                {
                    hero4 = hero5;
                    hero5 = -1;
                }
            }
        }

        /// <summary>
        /// 是否合法
        /// </summary>
        private bool CheckHeroIsValid(int heroId)
        {
            for (int i = 0; i < _playerMe.Heros.Count; ++i)
            {
                if (_playerMe.Heros[i].Id == heroId)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 是否死亡
        /// </summary>
        private bool CheckHeroIsDead(int heroId)
        {
            LJFighterInfo fightedHeroDeadline = GetFightedHeroInfo(heroId);
            if (fightedHeroDeadline == null)
            {
                return false;
            }
            return fightedHeroDeadline.CurHealth <= 0;
        }
        /// <summary>
        /// 是否在可选英雄列表中
        /// </summary>
        private bool CheckHeroIsFight(int heroId)
        {
            LJReadyHeroWrapper fightedHero = GetReadyHeroWrapper(heroId);
            return fightedHero != null;
        }

        /// <summary>
        /// 获取战斗限制等级
        /// </summary>
        private int GetHeroFightLimitLevel()
        {
            LJDtGameMasterTab dataGameMasterTab = UI.Utils.LJUIUtils.Instance.GetGameMasterTab();
            return dataGameMasterTab.ExpeditionHeroLimit;
        }
        /// <summary>
        /// 复活代币是否足够
        /// </summary>
        private bool CheckReliveCoinIsEnough()
        {
            int reliveCoinId = UI.Utils.LJUIUtils.Instance.GetGameMasterTab().ReviveSpend[0];
            int reliveCoinCost = UI.Utils.LJUIUtils.Instance.GetGameMasterTab().ReviveSpend[1];
            int reliveCoinCount = 0;
            for (int i = 0; i < _playerMe.BagItems.Count; ++i)
            {
                if (_playerMe.BagItems[i].ItemId == reliveCoinId)
                {
                    reliveCoinCount = _playerMe.BagItems[i].Number;
                    break;
                }
            }

            return reliveCoinCount >= reliveCoinCost;
        }

        /// <summary>
        /// The lineup is saved first, because the relive result triggers a new query and a full
        /// refill that reloads seats from the saved ids. The hero id is also stored in
        /// LJUIDataExpedition.RebornHero before the OPExpeditionRelive operation is sent under 190.
        /// </summary>
        private void RebornHero(int heroId)
        {
            SaveFightHeroId();
            UI.Data.LJUIDataExpedition.Instance.RebornHero = new UI.Data.LJUIDataExpedition.RebornHeroInfo();
            UI.Data.LJUIDataExpedition.Instance.RebornHero.HeroId = heroId;
            LJDtExpedition.OPExpeditionRelive opParam = new LJDtExpedition.OPExpeditionRelive();
            opParam.HeroId = heroId;
            opParam.IsLansquenet = false;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new Message.LJMsgDtOperation(190, opParam));
        }

        /// <summary>
        /// Voices are cached by sound id. The first request loads asynchronously and plays in the
        /// load callback, while later requests replay the cached sound; Hide unloads and empties
        /// the cache.
        /// </summary>
        public void PlayVoice(int soundId)
        {
            if (_heroVoice.ContainsKey(soundId))
            {
                _heroVoice[soundId].Play();
            }
            else
            {
                Mercenary2.Sound.LJSound voice = new Mercenary2.Sound.LJSound();
                voice.Load(soundId, () =>
                {
                    voice.Play();
                });
                _heroVoice.Add(soundId, voice);
            }
        }
        #endregion

        #region 子类
        /// <summary>
        /// One scroll list entry plus its place in the team: SeatIndex -1 means unseated, and 0 to
        /// 4 is a seat. Moves fly a temporary copy of the entry to or from a seat while the seat
        /// widget stays hidden, and OnMoveOver finishes the move. FillData must run first, because
        /// it sets _panel, which every move uses.
        /// </summary>
        protected class LJReadyHeroWrapper
        {
            /// <summary>
            /// Records which move is in flight, so that OnMoveOver knows whether to reveal a seat
            /// or update power.
            /// </summary>
            enum AnimState
            {
                Idle,
                MoveEnter = 1,
                MoveLeave = 2,
                MoveLeft = 3,
                MoveRight = 4,
            }

            /// <summary>
            /// MoveEnterSpeed is passed to MoveIconAction for entering and for sideways shifts, and
            /// MoveLeaveSpeed for leaving.
            /// </summary>
            const float MoveEnterSpeed = 0.3f;
            const float MoveLeaveSpeed = 0.2f;
            const float MoveSideSpeed = 0.3f;
            const float AlphaSpeed = 0.1f;

            AnimState _animState = AnimState.Idle;

            LJUIPanelExpeditonSelect _panel;

            // 当前动画操作的Copy节点
            GameObject _copy;

            // ---------英雄信息---------
            public int HeroId;
            public int HeroIconId;
            public int HeroQuality;
            public int HeroLevel;
            public int StarCount;
            public int FightPower;
            public int AttackRange;
            public int StandPosition;
            public int ChooseVoiceId;
            public float HpPercent;
            public float MpPercent;
            public int CurHp;
            /// <summary>
            /// Holds curMp from FillData.
            /// </summary>
            public int CruMp;

            public GameObject ReliveEffectObj;

            // 主控件
            public GameObject Go;
            public Widget.LJUILabel LabelLevel;
            public Widget.LJUILabel LabelDead;
            public Widget.LJUIImage IconPhoto;
            public Widget.LJUIImage IconQuality;
            public Widget.LJUIImage IconSelected;
            public Widget.LJUIImage IconGrayBg;
            /// <summary>
            /// Five star icon slots; FillData shows the first StarCount of them.
            /// </summary>
            public Widget.LJUIImage[] IconStar = new Widget.LJUIImage[5];

            public Widget.LJUIProgressBar BarHp;
            public Widget.LJUIProgressBar BarMp;

            // 点击时需要播放的音效
            public Widget.LJUISound ClickHeroSound;

            // 固定节点需要改变的属性
            public string TableName;

            // 英雄在队伍中的位置
            int _seatIndex = -1;

            /// <summary>
            /// The setter is used by FillFightHeroWrapper to seat a restored hero without an
            /// animation; moves change _seatIndex directly.
            /// </summary>
            public int SeatIndex
            {
                get { return _seatIndex; }
                set { _seatIndex = value; }
            }

            /// <summary>
            /// IsDead reads CurHp, so the fields are assigned before any dead check. The stars and
            /// the NGUI table named TableName are reset after visibility changes, so the visible
            /// stars are laid out again. A dead hero's bars are forced to 0 whatever percentages
            /// were passed.
            /// </summary>
            public void FillData(LJUIPanel panel, int heroId, int heroIconId, int heroQuality, int heroLevel, int starCount, int fightPower, int attackRange, int standPosition, int chooseVoiceId, float hpPercent, float mpPercent, int curHp, int curMp)
            {
                _panel = panel as LJUIPanelExpeditonSelect;

                HeroId = heroId;
                HeroIconId = heroIconId;
                HeroQuality = heroQuality;
                HeroLevel = heroLevel;
                StarCount = starCount;
                FightPower = fightPower;
                AttackRange = attackRange;
                StandPosition = standPosition;
                ChooseVoiceId = chooseVoiceId;
                HpPercent = hpPercent;
                MpPercent = mpPercent;
                CurHp = curHp;
                CruMp = curMp;

                if (LabelLevel != null)
                {
                    LabelLevel.SetText(heroLevel.ToString());
                }

                if (IsDead())
                {
                    IconGrayBg.Visible = true;
                    LabelDead.Visible = true;
                }
                else
                {
                    LabelDead.Visible = false;
                }


                if (IconPhoto != null)
                {
                    IconPhoto.SetIcon(heroIconId);
                }

                if (IconQuality != null)
                {
                    IconQuality.SetSpriteByName("UINewIconHeroQuality" + heroQuality);
                }

                UnSelect();

                // Star i is visible while i + 1 <= starCount; starCount 3 shows stars 0 to 2 and
                // hides 3 and 4.
                for (int i = 0; i < 5; ++i)
                {
                    Widget.LJUIImage widget = IconStar[i];
                    if (widget != null)
                    {
                        if (i + 1 <= starCount)
                        {
                            widget.SetVisible(true);
                        }
                        else
                        {
                            widget.SetVisible(false);
                        }
                    }
                }

                panel.ResetNGUITable(TableName);

                if (IsDead())
                {
                    BarHp.SetValue(0f);
                    BarMp.SetValue(0f);
                }
                else
                {
                    BarHp.SetValue(hpPercent);
                    BarMp.SetValue(mpPercent);
                }
            }

            /// <summary>
            /// Marks the wrapper empty with HeroId -1 and hides its object.
            /// </summary>
            public void Clear()
            {
                HeroId = -1;
                UIUtils.SetActive(Go, false);
            }

            /// <summary>
            /// Destroys the image widgets and drops every reference; IconStar entries are destroyed
            /// without a null check, so all five must have been found.
            /// </summary>
            public void Release()
            {
                _panel = null;
                _copy = null;
                ReliveEffectObj = null;
                Go = null;
                LabelLevel = null;
                LabelDead = null;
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
                if (IconSelected != null)
                {
                    IconSelected.Destroy();
                    IconSelected = null;
                }
                if (IconGrayBg != null)
                {
                    IconGrayBg.Destroy();
                    IconGrayBg = null;
                }

                if (IconStar != null)
                {
                    for (int i = 0; i < IconStar.Length; ++i)
                    {
                        IconStar[i].Destroy();
                        IconStar[i] = null;
                    }
                    IconStar = null;
                }

                BarHp = null;
                BarMp = null;
                ClickHeroSound = null;
            }

            /// <summary>
            /// The selection mark and the gray background are toggled together, and only when the
            /// selection image was found.
            /// </summary>
            public void Select()
            {
                if (IconSelected != null)
                {
                    IconSelected.SetVisible(true);
                    IconGrayBg.SetVisible(true);
                }
            }
            public void UnSelect()
            {
                if (IconSelected != null)
                {
                    IconSelected.SetVisible(false);
                    IconGrayBg.SetVisible(false);
                }
            }

            /// <summary>
            /// Heroes without an expedition record are filled with full health, so only recorded
            /// heroes at 0 health or below count as dead.
            /// </summary>
            public bool IsDead()
            {
                return CurHp <= 0;
            }
            public void PlayReliveEffect()
            {
                ReliveEffectObj.SetActive(true);
            }

            // 进入队列中
            public void MoveEnter(int seatIndex)
            {
                if (_copy == null)
                {
                    _copy = UIUtils.CopyObject(Go);

                    // 复制出来的需要隐藏一些东西
                    HideCopyObjectSomthing(_copy);
                }
                Select();

                _seatIndex = seatIndex;
                _animState = AnimState.MoveEnter;
                _panel.FillSeat(_seatIndex, HeroId);
                _panel.SetSeatVisible(_seatIndex, false);

                Vector3 from = _copy.transform.position;
                Vector3 to = _panel.GetSeatWorldPositon(seatIndex);
                LJUIActionUtils.MoveIconAction(_copy, from, to, MoveEnterSpeed, OnMoveOver);

                _panel.PlayVoice(ChooseVoiceId);
            }

            // 出队列中
            public void MoveLeave()
            {
                if (_copy == null)
                {
                    _copy = UIUtils.CopyObject(Go);
                    _copy.transform.position = _panel.GetSeatWorldPositon(_seatIndex);

                    // 复制出来的需要隐藏一些东西
                    HideCopyObjectSomthing(_copy);
                }
                UnSelect();

                _seatIndex = -1;
                _animState = AnimState.MoveLeave;
                _panel.ClearFightHeroWrapper(HeroId);

                Vector3 from = _copy.transform.position;
                Vector3 to = Go.transform.position;
                LJUIActionUtils.MoveIconAction(_copy, from, to, MoveLeaveSpeed, OnMoveOver);

                if (ClickHeroSound != null)
                {
                    ClickHeroSound.Play();
                }
            }

            // 向后移一位
            public void MoveLeft()
            {
                if (_seatIndex == -1
                    || _seatIndex == 4)
                {
                    return;
                }

                if (_copy == null)
                {
                    _copy = UIUtils.CopyObject(Go);
                    _copy.transform.position = _panel.GetSeatWorldPositon(_seatIndex);

                    // 复制出来的需要隐藏一些东西
                    HideCopyObjectSomthing(_copy);
                }

                _seatIndex = _seatIndex + 1;
                _animState = AnimState.MoveLeft;
                _panel.ClearFightHeroWrapper(HeroId);
                _panel.FillSeat(_seatIndex, HeroId);
                _panel.SetSeatVisible(_seatIndex, false);

                Vector3 from = _copy.transform.position;
                Vector3 to = _panel.GetSeatWorldPositon(_seatIndex);
                LJUIActionUtils.MoveIconAction(_copy, from, to, MoveEnterSpeed, OnMoveOver);
            }

            // 向前移一位
            public void MoveRight()
            {
                if (_seatIndex == -1
                    || _seatIndex == 0)
                {
                    return;
                }

                if (_copy == null)
                {
                    _copy = UIUtils.CopyObject(Go);
                    _copy.transform.position = _panel.GetSeatWorldPositon(_seatIndex);

                    // 复制出来的需要隐藏一些东西
                    HideCopyObjectSomthing(_copy);
                }

                _seatIndex = _seatIndex - 1;
                _animState = AnimState.MoveRight;
                _panel.ClearFightHeroWrapper(HeroId);
                _panel.FillSeat(_seatIndex, HeroId);
                _panel.SetSeatVisible(_seatIndex, false);

                Vector3 from = _copy.transform.position;
                Vector3 to = _panel.GetSeatWorldPositon(_seatIndex);
                LJUIActionUtils.MoveIconAction(_copy, from, to, MoveEnterSpeed, OnMoveOver);
            }

            /// <summary>
            /// Called when MoveIconAction finishes. Enter and leave update the total power, while
            /// enter and both shifts reveal the new seat. The copy is then destroyed and the state
            /// goes back to Idle, so the next move makes a fresh copy.
            /// </summary>
            public void OnMoveOver()
            {
                if (_animState == AnimState.MoveEnter)
                {
                    _panel.UpdateFightPower();
                    _panel.SetSeatVisible(_seatIndex, true);
                }
                else if (_animState == AnimState.MoveLeave)
                {
                    _panel.UpdateFightPower();
                }
                else if (_animState == AnimState.MoveLeft)
                {
                    _panel.SetSeatVisible(_seatIndex, true);
                }
                else if (_animState == AnimState.MoveRight)
                {
                    _panel.SetSeatVisible(_seatIndex, true);
                }
                GameObject.Destroy(_copy);
                _copy = null;
                _animState = AnimState.Idle;
            }
            /// <summary>
            /// The copy hides its selection mark and gray background, and its button loses
            /// colliders and scripts, so the flying copy takes no clicks.
            /// </summary>
            private void HideCopyObjectSomthing(GameObject copyObject)
            {
                GameObject selectObj = UI.Utils.LJUIUtils.Instance.FindChild("LJUIImageSelect", copyObject.transform).gameObject;
                UIUtils.SetActive(selectObj, false);

                GameObject grayBgObj = UI.Utils.LJUIUtils.Instance.FindChild("LJUIImageGrayBg", copyObject.transform).gameObject;
                UIUtils.SetActive(grayBgObj, false);

                GameObject btnObj = UI.Utils.LJUIUtils.Instance.FindChild("LJUIButtonSelectHero", copyObject.transform).gameObject;
                DisableAllCollider(btnObj);
                DisableAllScripts(btnObj);
            }

            /// <summary>
            /// Uses GetComponents, so only components on this object are disabled, not those on its
            /// children.
            /// </summary>
            private void DisableAllScripts(GameObject obj)
            {
                MonoBehaviour[] components = obj.GetComponents<MonoBehaviour>();
                for (int i = 0; i < components.Length; ++i)
                {
                    components[i].enabled = false;
                }
            }

            // 关闭所有碰撞
            private void DisableAllCollider(GameObject obj)
            {
                Collider[] components = obj.GetComponents<Collider>();
                for (int i = 0; i < components.Length; ++i)
                {
                    components[i].enabled = false;
                }
            }
        }
        /// <summary>
        /// Display for one seat, drawn from ready hero data by FillSeat; HeroId -1 marks an empty
        /// seat.
        /// </summary>
        protected class LJFightHeroWrapper
        {
            public GameObject Go;
            public Widget.LJUILabel LabelLevel;
            public Widget.LJUIImage IconPhoto;
            public Widget.LJUIImage IconQuality;
            public Widget.LJUIImage[] IconStar = new Widget.LJUIImage[5];

            public Widget.LJUIProgressBar BarHp;
            public Widget.LJUIProgressBar BarMp;

            public string TableName;
            public int HeroId = -1;

            public void FillData(LJUIPanel panel, int heroId, int heroIconId, int heroQuality, int heroLevel, int starCount, float hpPercent, float mpPercent)
            {
                HeroId = heroId;

                UIUtils.SetActive(Go, true);

                if (LabelLevel != null)
                {
                    LabelLevel.SetText(heroLevel.ToString());
                }

                if (IconPhoto != null)
                {
                    IconPhoto.SetIcon(heroIconId);
                }

                if (IconQuality != null)
                {
                    IconQuality.SetSpriteByName("UINewIconHeroQuality" + heroQuality);
                }

                for (int i = 0; i < 5; ++i)
                {
                    Widget.LJUIImage widget = IconStar[i];
                    if (widget != null)
                    {
                        // Shows the first starCount stars; this i < starCount test matches the
                        // ready wrapper's i + 1 <= starCount.
                        if (i < starCount)
                        {
                            widget.SetVisible(true);
                        }
                        else
                        {
                            widget.SetVisible(false);
                        }
                    }
                }

                panel.ResetNGUITable(TableName);

                BarHp.SetValue(hpPercent);
                BarMp.SetValue(mpPercent);
            }

            /// <summary>
            /// Empties the seat record and hides it; ClearFightHeroWrapper and FillData's earlier
            /// clears both rely on this.
            /// </summary>
            public void Clear()
            {
                HeroId = -1;
                UIUtils.SetActive(Go, false);
            }

            public void Release()
            {
                Go = null;
                LabelLevel = null;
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

                if (IconStar != null)
                {
                    for (int i = 0; i < IconStar.Length; ++i)
                    {
                        IconStar[i].Destroy();
                        IconStar[i] = null;
                    }
                    IconStar = null;
                }

                BarHp = null;
                BarMp = null;
            }

            /// <summary>
            /// Toggles only the object's active state; unlike Clear, HeroId is kept.
            /// </summary>
            public void SetVisible(bool visible)
            {
                UIUtils.SetActive(Go, visible);
            }
        }
        /// <summary>
        /// Display for one enemy slot, filled by FillEnemyHeroWrapper with slot index matching the
        /// enemy's list index.
        /// </summary>
        protected class LJEnemyHeroWrapper
        {
            public GameObject Go;
            public Widget.LJUILabel LabelDead;
            public Widget.LJUILabel LabelLevel;
            public Widget.LJUIImage IconPhoto;
            public Widget.LJUIImage IconQuality;
            public Widget.LJUIImage IconGrayBg;
            public Widget.LJUIImage[] IconStar = new Widget.LJUIImage[5];

            public Widget.LJUIProgressBar BarHp;
            public Widget.LJUIProgressBar BarMp;

            public string TableName;
            public int HeroId = -1;

            public void FillData(LJUIPanel panel, int heroId, int heroIconId, int heroQuality, int heroLevel, int starCount, float hpPercent, float mpPercent)
            {
                HeroId = heroId;

                UIUtils.SetActive(Go, true);

                if (LabelLevel != null)
                {
                    LabelLevel.SetText(heroLevel.ToString());
                }


                // Death is judged from the health fraction passed in, so any hpPercent at or below
                // 0 shows the dead label and gray background and zeroes both bars.
                if (hpPercent <= 0)
                {
                    if (LabelDead != null)
                    {
                        LabelDead.Visible = true;
                    }

                    if (IconGrayBg != null)
                    {
                        IconGrayBg.Visible = true;
                    }
                }
                else
                {
                    if (LabelDead != null)
                    {
                        LabelDead.Visible = false;
                    }

                    if (IconGrayBg != null)
                    {
                        IconGrayBg.Visible = false;
                    }
                }

                if (IconPhoto != null)
                {
                    IconPhoto.SetIcon(heroIconId);
                }

                if (IconQuality != null)
                {
                    IconQuality.SetSpriteByName("UINewIconHeroQuality" + heroQuality);
                }

                for (int i = 0; i < 5; ++i)
                {
                    Widget.LJUIImage widget = IconStar[i];
                    if (widget != null)
                    {
                        if (i < starCount)
                        {
                            widget.SetVisible(true);
                        }
                        else
                        {
                            widget.SetVisible(false);
                        }
                    }
                }

                panel.ResetNGUITable(TableName);

                if (hpPercent <= 0)
                {
                    BarHp.SetValue(0f);
                    BarMp.SetValue(0f);
                }
                else
                {
                    BarHp.SetValue(hpPercent);
                    BarMp.SetValue(mpPercent);
                }
            }

            public void Clear()
            {
                HeroId = -1;
                UIUtils.SetActive(Go, false);
            }

            public void Release()
            {
                Go = null;
                LabelDead = null;
                LabelLevel = null;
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
                if (IconGrayBg != null)
                {
                    IconGrayBg.Destroy();
                    IconGrayBg = null;
                }

                if (IconStar != null)
                {
                    for (int i = 0; i < IconStar.Length; ++i)
                    {
                        IconStar[i].Destroy();
                        IconStar[i] = null;
                    }
                    IconStar = null;
                }

                BarHp = null;
                BarMp = null;
            }
        }
        /// <summary>
        /// One battle item slot: an empty slot shows the add button, a filled slot shows the item
        /// icon and the reduce button, and the lock image doubles as the slot's lock flag.
        /// </summary>
        protected class LJPropsWrapper
        {
            public GameObject GoReduceBtn;//道具卸载
            public GameObject GoAddBtn;//道具增加
            public Widget.LJUIImage ImgIcon;//道具icon
            public Widget.LJUIImage ImgSide;//边框
            public Widget.LJUIImage ImgLock;//上锁，开启战斗内道具

            public UISprite sprPropsAdd;//道具添加按钮
            public TweenAlpha tweenPropsAdd;//道具添加按钮动画

            /// <summary>
            /// An itemId of 0 draws the empty slot. bProp false stops the add tween and sets the
            /// sprite to full alpha so it stays steady, while true starts the tween. A non-zero id
            /// with no item table entry changes nothing, so the slot keeps whatever it showed
            /// before.
            /// </summary>
            public void FillData(int itemId, bool bProp = false)
            {
                if (itemId == 0)
                {
                    string name = UI.Utils.LJUIUtils.Instance.GetFightDropsCircleName(0);
                    ImgSide.SetSpriteByName(name);
                    ImgIcon.Visible = false;
                    NGUITools.SetActive(GoReduceBtn, false);
                    NGUITools.SetActive(GoAddBtn, true);
                    if (!bProp)
                    {
                        tweenPropsAdd.enabled = false;
                        sprPropsAdd.alpha = 1f;
                    }
                    else
                    {
                        tweenPropsAdd.enabled = true;
                    }
                }
                else
                {
                    LJDtPItemTab itemTab = UI.Utils.LJUIUtils.Instance.GetItemTab(itemId);
                    if (itemTab != null)
                    {
                        int iconId = itemTab.IconResId;
                        int quality = itemTab.Quality;
                        string circleName = UI.Utils.LJUIUtils.Instance.GetFightDropsCircleName(quality);

                        ImgSide.SetSpriteByName(circleName);
                        ImgIcon.SetMaskIcon(iconId, 159503);
                        ImgIcon.Visible = true;

                        NGUITools.SetActive(GoReduceBtn, true);
                        NGUITools.SetActive(GoAddBtn, false);
                    }
                }
            }

            public void Release()
            {
                GoReduceBtn = null;
                GoAddBtn = null;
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
                if (ImgLock != null)
                {
                    ImgLock.Destroy();
                    ImgLock = null;
                }

                sprPropsAdd = null;
                tweenPropsAdd = null;
            }

            /// <summary>
            /// Only the lock image's visibility is set; nothing else records the lock.
            /// </summary>
            public void SetLock(bool isLock)
            {
                ImgLock.Visible = isLock;
            }

            /// <summary>
            /// Reads the lock back from ImgLock.Visible, which the change and reduce handlers check
            /// before acting.
            /// </summary>
            public bool IsLock()
            {
                return ImgLock.Visible;
            }
        }
        #endregion
    }
}
