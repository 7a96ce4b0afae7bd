/*
 * Shows the arena main screen: the player's rank, remaining challenges, five defending heroes with
 * their summed fight power, and up to three opponents to challenge. Show sends async data queries,
 * and OnDataQuery stores the player and arena data; only once both are present does FillData fill
 * the widgets and set _isInit, which lets OnUpdate run. One multi-purpose button is switched by
 * UpdateButtonState between changing opponents, resetting the cooldown and buying a ticket, and
 * its handler confirms costly actions through ShowDialog and DislogCallback. Arena change
 * notifications trigger a re-query, which refills the screen. Destroy unregisters the handler and
 * releases the widgets.
 */
#region using

using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;

#endregion

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelArenaMain : LJUIPanel
    {
        #region Constants

        /// <summary>
        /// Event names raised through the panel's SendMessage by the click handlers below, one per
        /// button action.
        /// </summary>
        public const string BtnBackEvent = "BtnBackEvent";
        public const string BtnRankingEvent = "BtnRankingEvent";
        public const string BtnRecordEvent = "BtnRecordEvent";
        public const string BtnRuleEvent = "BtnRuleEvent";
        public const string BtnShopEvent = "BtnShopEvent";
        public const string BtnSetDefendTeamEvent = "BtnSetDefendTeamEvent";
        public const string BtnChallengeEvent = "BtnChallengeEvent";

        #endregion

        #region Fields

        /// <summary>
        /// Labels for the player's own rank, summed defender fight power, remaining/total
        /// challenges, cooldown countdown and the diamond cost shown under the multi-purpose
        /// button.
        /// </summary>
        private LJUILabel _labelRankingNum;
        private LJUILabel _labelFightPowerNum;
        private LJUILabel _labelRemainNum;
        private LJUILabel _labelCd;
        private LJUILabel _labelCost;
        /// <summary>
        /// Shown only when the player's rank is 1, in place of the opponent slots.
        /// </summary>
        private LJUILabel _labelTopOne;

        private LJUIButton _btnBack;
        private LJUIButton _btnRanking;
        private LJUIButton _btnRecord;
        private LJUIButton _btnRule;
        private LJUIButton _btnShop;
        /// <summary>
        /// The multi-purpose button whose title, cost label and click behaviour follow
        /// _buttonState.
        /// </summary>
        private LJUIButton _btnRefresh;
        private LJUIButton _btnSetDefendTeam;

        /// <summary>
        /// Diamond icon beside _labelCost, visible only in the BuyTicket and ResetCd states.
        /// </summary>
        private LJUIImage _imgDiamond;

        /// <summary>
        /// Unread-record marker; its visibility is kept in LJPlayerSetting so it survives closing
        /// the panel.
        /// </summary>
        private LJUIImage _imgRecordNotice;

        /// <summary>
        /// Three opponent slots, built in FindDefenderWidget and indexed by the zero-based userData
        /// of their buttons.
        /// </summary>
        private List<DefenderWrapper> _defnederWrappers = new List<DefenderWrapper>();
        /// <summary>
        /// Five defending-hero seats, built in FindDefnedHeroWidget; a seat with HeroId -1 is
        /// empty.
        /// </summary>
        private List<DefendHeroWrapper> _defendHeroWrappers = new List<DefendHeroWrapper>();
        /// <summary>
        /// Ticket price tiers, built on the first OnDataQuery call and null until then;
        /// GetRefreshMoney depends on them being filled.
        /// </summary>
        private List<RefreshWrapper> _refreshWrappers;

        /// <summary>
        /// Both data objects are set by OnDataQuery, and FillData runs only once both are non-null.
        /// </summary>
        private LJDtPlayerMe _dtPlayerMe;
        private LJDtArena _dtArena;
        /// <summary>
        /// Set only in UpdateButtonState; it decides what the multi-purpose button and the
        /// challenge buttons do.
        /// </summary>
        private ButtonState _buttonState;

        /// <summary>
        /// Reset-cooldown cost from ArenaResetMoney and ticket cost from the price tiers, both
        /// parsed in FillData.
        /// </summary>
        private int _resetCdCostType;
        private int _resetCdCostValue;
        private int _buyTicketCostType;
        private int _buyTicketCostValue;

        /// <summary>
        /// Seconds since Show or since the last opponent change, capped near 1 in OnUpdate;
        /// changing opponents needs at least 1 second.
        /// </summary>
        private float _timer;

        /// <summary>
        /// Remembers which dialog ShowDialog opened so DislogCallback knows which action the OK
        /// answer confirms.
        /// </summary>
        private DialogType _dialogType;

        /// <summary>
        /// False until the first FillData and again from the start of Destroy; while false OnUpdate
        /// returns early, so the countdown never reads missing arena data.
        /// </summary>
        private bool _isInit;

        #endregion

        #region Constructors
        public LJUIPanelArenaMain(int id) : base(id)
        {
            
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Looks up every widget by its name in the panel, attaches click handlers, builds the hero
        /// and opponent slots, and registers OnDataChange for arena changes. Destroy removes that
        /// registration.
        /// </summary>
        public override void IntialValues()
        {
            _labelRankingNum = FindWidget<LJUILabel>("LJUILabelRankingNum");
            _labelFightPowerNum = FindWidget<LJUILabel>("LJUILabelPowerInfo");
            _labelRemainNum = FindWidget<LJUILabel>("LJUILabelArenaNumberInfo");
            _labelCd = FindWidget<LJUILabel>("LJUILabelArenaCd");
            _labelCost = FindWidget<LJUILabel>("LJUILabelMoney");
            _labelTopOne = FindWidget<LJUILabel>("LJUILabelTopOne");

            _imgDiamond = FindWidget<LJUIImage>("LJUIImageDiamondCoin");

            _btnBack = FindWidget<LJUIButton>("LJUIButtonClose");
            _btnRanking = FindWidget<LJUIButton>("LJUIButtonRank");
            _btnRecord = FindWidget<LJUIButton>("LJUIButtonRecord");

            _imgRecordNotice = FindWidget<LJUIImage>("LJUIImageNotice");
            // The record marker starts from the persisted setting, so a record added while the
            // panel was closed is still flagged.
            _imgRecordNotice.SetVisible(LJPlayerSetting.Instance.ArenaRecordNotice);

            _btnRule = FindWidget<LJUIButton>("LJUIButtonRule");
            _btnShop = FindWidget<LJUIButton>("LJUIButtonReward");
            _btnRefresh = FindWidget<LJUIButton>("LJUIBttonRefresh");
            _btnSetDefendTeam = FindWidget<LJUIButton>("LJUIButtonAdjust");

            _labelCd.SetText(string.Empty);
            _labelCost.SetText(string.Empty);

            // The multi-purpose button and diamond stay hidden until UpdateButtonState runs with
            // real data.
            _btnRefresh.Visible = false;
            _imgDiamond.Visible = false;

            _btnBack.AddMsgHandler(OnBtnBackClick);
            _btnRanking.AddMsgHandler(OnBtnRankingClick);
            _btnRecord.AddMsgHandler(OnBtnRecordClick);
            _btnRule.AddMsgHandler(OnBtnRuleClick);
            _btnShop.AddMsgHandler(OnBtnShopClick);
            _btnRefresh.AddMsgHandler(OnBtnFunctionClick);
            _btnSetDefendTeam.AddMsgHandler(OnBtnSetDefendTeamClick);

            FindDefnedHeroWidget();
            FindDefenderWidget();
            
            LJGame.Instance.SendMessage(
                this,
                MsgTarget.Data,
                new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtArena, OnDataChange));
        }

        /// <summary>
        /// Builds the five defending-hero seats. Star widgets are named with the star number first
        /// and the seat number last, so star 3 of seat 2 is "3LJUIImageEnemyStar2". Each seat
        /// starts cleared and hidden.
        /// </summary>
        private void FindDefnedHeroWidget()
        {
            for (int i = 1; i <= 5; i++)
            {
                DefendHeroWrapper defendHeroWrapper = new DefendHeroWrapper();
                defendHeroWrapper.Go = FindChild("LJUIButtonHeroIcon" + i, cachedTransform).gameObject;

                defendHeroWrapper.LabelLevel = FindWidget<LJUILabel>("LJUILabelHeroLevel" + i);
                defendHeroWrapper.IconLevelBg = FindWidget<LJUIImage>("LJUIImageLevel" + i);
                defendHeroWrapper.IconPhoto = FindWidget<LJUIImage>("LJUIImageHeroIcon" + i);
                defendHeroWrapper.IconQuality = FindWidget<LJUIImage>("LJUIImageHeroSide" + i);

                for (int j = 1; j <= 5; j++)
                {
                    string widget = j + "LJUIImageEnemyStar" + i;
                    defendHeroWrapper.IconStar[j - 1] = FindWidget<LJUIImage>(widget);
                }

                // Name of the per-seat table that DefendHeroWrapper.FillData asks the panel to
                // reset after it changes star visibility.
                defendHeroWrapper.TableName = "LJUISmallStar" + i;
                defendHeroWrapper.Clear();
                _defendHeroWrappers.Add(defendHeroWrapper);
            }
        }

        /// <summary>
        /// Builds the three opponent slots. The challenge and photo buttons of slot i carry "i-1"
        /// as userData, so their handlers can index _defnederWrappers from zero.
        /// </summary>
        private void FindDefenderWidget()
        {
            const int maxCount = 3;
            for (int i = 1; i <= maxCount; i++)
            {
                DefenderWrapper defenderWrapper = new DefenderWrapper();
                defenderWrapper.Go = FindChild("LJUIChallenge" + i, cachedTransform).gameObject;
                
                LJUIButton challengeBtn = FindWidget<LJUIButton>("LJUIButtonChallenge" + i);
                challengeBtn.userData = (i - 1).ToString();
                challengeBtn.AddMsgHandler(OnBtnChallengeClick);

                LJUIButton enemyPhotoBtn = FindWidget<LJUIButton>("LJUIButtonChaHeroIcon" + i);
                enemyPhotoBtn.userData = (i - 1).ToString();
                enemyPhotoBtn.AddMsgHandler(OnBtnEnemyPhotoClick);

                defenderWrapper.LabelPlayerLevel = FindWidget<LJUILabel>("LJUILabelChaHeroLevel" + i);
                defenderWrapper.LabelPlayerName = FindWidget<LJUILabel>("LJUILabelArmyName" + i);
                defenderWrapper.LabelPlayerFightPower = FindWidget<LJUILabel>("LJUILabelPowerInfo" + i);
                defenderWrapper.LabelPlayerRanking = FindWidget<LJUILabel>("LJUILabelRankInfo" + i);
                defenderWrapper.ImgPhoto = FindWidget<LJUIImage>("LJUIImageChaHeroIcon" + i);
                defenderWrapper.ImgSide = FindWidget<LJUIImage>("LJUIImageChaHeroSide" + i);
                defenderWrapper.Clear();
                _defnederWrappers.Add(defenderWrapper);
            }
        }

        /// <summary>
        /// Queries arena data and player data (base info plus heroes) each time the panel opens;
        /// the answers arrive in OnDataQuery. If the base Show fails, no query is sent.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }

            //刷新竞技场数据
            if (LJUIDataArena.Instance.IsNeedRefreshArena)
            {
                // The flag is cleared before the query, so the forced refresh is asked for once
                // per request of it.
                LJUIDataArena.Instance.IsNeedRefreshArena = false;
                LJDtArena.QPArenaBase queryParam = new LJDtArena.QPArenaBase();
                queryParam.Refresh = true;
                LJGame.Instance.SendMessage(
                this,
                MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtArena, OnDataQuery, queryParam));
            }
            else
            {
                LJGame.Instance.SendMessage(
                this,
                MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtArena, OnDataQuery, new LJDtArena.QPArenaBase()));
            }
            LJGame.Instance.SendMessage(
                this,
                MsgTarget.Data,
                new LJMsgDtQuery(
                    LJDataGlobal.IdDtPlayerMe,
                    OnDataQuery,
                    new LJDtPlayer.QPBase(),
                    new LJDtPlayer.QPHero()));
            // Restarting the timer blocks opponent changes for the first second after opening.
            _timer = 0;


            //重置后更新数据
            if (LJResetManager.Instance.GetState(LJResetManager.ResetType.Arena))
            {
                LJDtArena.QPArenaBase queryParam = new LJDtArena.QPArenaBase();
                queryParam.Refresh = true;
                LJGame.Instance.SendMessage(
                    this,
                    MsgTarget.Data,
                    new LJMsgDtQuery(LJDataGlobal.IdDtArena, OnDataQuery, queryParam));
            }
            return true;
        }

        /// <summary>
        /// Runs each frame once data is filled. In the ResetCd state it updates the countdown text,
        /// and when server time reaches CoolDownTime it calls UpdateButtonState so the button
        /// leaves that state.
        /// </summary>
        public override void OnUpdate()
        {
            if (!_isInit)
            {
                return;
            }
            base.OnUpdate();
            if (_buttonState == ButtonState.ResetCd)
            {
                var endTime = _dtArena.ArenaMyInfo.CoolDownTime;
                if (LJTime.ServerTime >= endTime)
                {
                    UpdateButtonState();
                }
                else
                {
                    TimeSpan span = endTime - LJTime.ServerTime;
                    string text = LJUIUtils.Instance.GetString("AfterKeepFight");
                    // Shows the minutes and seconds parts of the remaining span as two digits
                    // each; 2 min 5 s becomes "02 : 05" under the localized heading.
                    string str = string.Format("{0}\n{1:D2} : {2:D2}", text, span.Minutes, span.Seconds);
                    _labelCd.SetText(str);
                }
            }

            // Counts up only to just past 1 second, which is all OnBtnFunctionClick checks.
            if (_timer < 1f)
            {
                _timer += Time.deltaTime;
            }
        }

        /// <summary>
        /// Clears _isInit first, so updates stop even when the teardown is put off. While
        /// isScaleDone is false it only sets delayDestroy and returns, and none of the cleanup
        /// below runs on this call.
        /// </summary>
        public override void Destroy()
        {
            _isInit = false;
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            // Unregisters the arena change handler added in IntialValues.
            LJGame.Instance.SendMessage(
                this,
                MsgTarget.Data,
                new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtArena, OnDataChange));

            // Labels and buttons are only dropped, while the images and the slot wrappers below
            // are destroyed through their own Destroy or Release.
            _labelRankingNum = null;
            _labelFightPowerNum = null;
            _labelRemainNum = null;
            _labelCd = null;
            _labelCost = null;
            _labelTopOne = null;

            _btnBack = null;
            _btnRanking = null;
            _btnRecord = null;
            _btnRule = null;
            _btnShop = null;
            _btnRefresh = null;
            _btnSetDefendTeam = null;

            if (_imgRecordNotice != null)
            {
                _imgRecordNotice.Destroy();
                _imgRecordNotice = null;
            }
            if (_imgDiamond != null)
            {
                _imgDiamond.Destroy();
                _imgDiamond = null;
            }

            if (_defnederWrappers != null)
            {
                for (int i = 0; i < _defnederWrappers.Count; i++)
                {
                    _defnederWrappers[i].Release();
                    _defnederWrappers[i] = null;
                }
                _defnederWrappers.Clear();
                _defnederWrappers = null;
            }

            if (_defendHeroWrappers != null)
            {
                for (int i = 0; i < _defendHeroWrappers.Count; i++)
                {
                    _defendHeroWrappers[i].Release();
                    _defendHeroWrappers[i] = null;
                }
                _defendHeroWrappers.Clear();
                _defendHeroWrappers = null;
            }

            if (_refreshWrappers != null)
            {
                _refreshWrappers.Clear();
                _refreshWrappers = null;
            }

            _dtPlayerMe = null;
            _dtArena = null;
            base.Destroy();
        }

        #endregion

        #region Callback Methods
        /// <summary>
        /// Receives each async query answer. It parses the ticket price tiers on the first call,
        /// keeps whichever data object arrived, and fills the screen once both are known. After
        /// that, any later answer refills the whole screen at once.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (_refreshWrappers == null)
            {
                _refreshWrappers = new List<RefreshWrapper>();
                LJDtGameMasterTab gameMasterTab = LJUIUtils.Instance.GetGameMasterTab();
                // ArenaRefreshMoney is comma-separated tiers of "count|costType|costValue", for
                // example "1|2|10,3|2|20"; each tier must have all three integers or
                // Convert.ToInt32 throws.
                string[] refreshMoney = gameMasterTab.ArenaRefreshMoney.Split(',');
                for (int i = 0; i < refreshMoney.Length; i++)
                {
                    string[] type = refreshMoney[i].Split('|');
                    RefreshWrapper refreshWrapper = new RefreshWrapper();
                    refreshWrapper.RfreshCount = Convert.ToInt32(type[0]);
                    refreshWrapper.CostType = Convert.ToInt32(type[1]);
                    refreshWrapper.CostValue = Convert.ToInt32(type[2]);
                    _refreshWrappers.Add(refreshWrapper);
                }
            }

            if (data is LJDtPlayerMe)
            {
                _dtPlayerMe = data as LJDtPlayerMe;
            }

            if (data is LJDtArena)
            {
                _dtArena = data as LJDtArena;
            }

            //在所有数据异步返回后再填充界面
            if (_dtPlayerMe != null && _dtArena != null)
            {
                FillData();
            }
        }

        /// <summary>
        /// Reacts to arena data changes. An update event re-queries the arena, which comes back
        /// through OnDataQuery and refills the screen, and a new record shows the record marker.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (data is LJDtArena)
            {
                for (int i = 0; i < changeParams.Count; i++)
                {
                    LJDtOperationParam changeParam = changeParams[i];

                    if (changeParam is LJDtArena.OPArenaUpdateEvent)
                    {
                        LJGame.Instance.SendMessage(
                            this,
                            MsgTarget.Data,
                            new LJMsgDtQuery(
                                LJDataGlobal.IdDtArena,
                                OnDataQuery,
                                new LJDtArena.QPArenaBase()));
                    }
                    else if (changeParam is LJDtArena.OPArenaRecordAdd)
                    {
                        _imgRecordNotice.SetVisible(true);
                    }
                }
            }
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Fills the whole screen from _dtPlayerMe and _dtArena. It needs the price tiers from
        /// OnDataQuery, and it sets _isInit last so OnUpdate starts only with filled state.
        /// </summary>
        private void FillData()
        {
            LJDtGameMasterTab gameMasterTab = LJUIUtils.Instance.GetGameMasterTab();
            // ArenaResetMoney holds one "costType|costValue" pair; only the value is shown and
            // compared against diamonds.
            string[] resetCont = gameMasterTab.ArenaResetMoney.Split('|');
            _resetCdCostType = Convert.ToInt32(resetCont[0]);
            _resetCdCostValue = Convert.ToInt32(resetCont[1]);

            // BuyTicketTimes is the number of tickets already bought today, and GetRefreshMoney
            // prices the next one.
            GetRefreshMoney(_dtArena.ArenaMyInfo.BuyTicketTimes, out _buyTicketCostType, out _buyTicketCostValue);

            int totalCount = gameMasterTab.ArenaTimes;
            int remainCount = _dtArena.ArenaMyInfo.RemainTimes;
            // Shown as "remaining/total", for example 3 left of 5 gives "3/5".
            _labelRemainNum.SetText(string.Format("{0}/{1}", remainCount, totalCount));

            int rankNum = _dtArena.ArenaMyPlayerInfo.Rank;
            _labelRankingNum.SetText(rankNum.ToString());

            UpdateButtonState();

            FillDefendHeroWrapper();
            FillDefenderWrapper();

            _isInit = true;
        }

        /// <summary>
        /// Clears all five seats, then fills each from the defending hero IDs held in
        /// LJUIDataArena, and updates the fight power total after every seat is set.
        /// </summary>
        private void FillDefendHeroWrapper()
        {
            ClearDefendHero();

            FillDefendHeroData(LJUIDataArena.Instance.DefendHero1, 0);
            FillDefendHeroData(LJUIDataArena.Instance.DefendHero2, 1);
            FillDefendHeroData(LJUIDataArena.Instance.DefendHero3, 2);
            FillDefendHeroData(LJUIDataArena.Instance.DefendHero4, 3);
            FillDefendHeroData(LJUIDataArena.Instance.DefendHero5, 4);

            UpdateFightPower();
        }

        /// <summary>
        /// A heroId of -1 marks an empty seat. Otherwise it looks the hero up in the player's hero
        /// list, and if no hero matches, the seat stays cleared from ClearDefendHero.
        /// </summary>
        private void FillDefendHeroData(int heroId, int seatIndex)
        {
            if (heroId == -1)
            {
                _defendHeroWrappers[seatIndex].Clear();
            }
            else
            {
                for (int i = 0; i < _dtPlayerMe.Heros.Count; i++)
                {
                    LJDtHero dtHero = _dtPlayerMe.Heros[i];
                    if (dtHero.Id == heroId)
                    {
                        int heroIconId = dtHero.Tab.IconResId;
                        // Quality and Star are narrowed to byte before widening to int; the
                        // quality picks the frame sprite and the star count picks how many stars
                        // are visible.
                        int heroQuality = (byte)dtHero.Quality;
                        int heroLevel = dtHero.Level;
                        int starCount = (byte)dtHero.Star;
                        int fightPower = (int)dtHero.FightPower;
                        _defendHeroWrappers[seatIndex].FillData(this, heroId, heroIconId, heroQuality, heroLevel, starCount, fightPower);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Hides all three opponent slots, then fills one slot per entry of ArenaDefenders in
        /// order, unless the player is ranked 1. In that case only the top-one label shows and
        /// every slot stays hidden.
        /// </summary>
        private void FillDefenderWrapper()
        {
            for (int i = 0; i < _defnederWrappers.Count; i++)
            {
                _defnederWrappers[i].Clear();
            }

            //排名第一就没有挑战了
            int bestRank = _dtArena.ArenaMyPlayerInfo.Rank;
            if (bestRank == 1)
            {
                _labelTopOne.Visible = true;
            }
            else
            {
                _labelTopOne.Visible = false;
                for (int i = 0; i < _dtArena.ArenaDefenders.Count; i++)
                {
                    LJArenaPlayerInfo player = _dtArena.ArenaDefenders[i];
                    string playerId = player.HeroInfo.Player.CharId;
                    // Any VIP rank other than None gets the VIP frame in DefenderWrapper.FillData.
                    bool isVip = player.VipRank != Cymevel.MercenarySoldier2.Protocols.LJVipRankEnum.None;
                    int photoId = player.Icon;
                    int playerLevel = player.HeroInfo.Player.Level;
                    string playerName = player.HeroInfo.Player.CharName;
                    int playerFightPower = player.HeroInfo.Player.FighteValue;
                    int rankNum = player.Rank;
                    // Defender i goes into slot i, and there are three slots.
                    _defnederWrappers[i].FillData(playerId, isVip, photoId, playerLevel, playerName, playerFightPower, rankNum);
                }
            }
        }

        private void OnBtnBackClick(object data)
        {
            SendMessage(BtnBackEvent);
        }

        private void OnBtnRankingClick(object data)
        {
            SendMessage(BtnRankingEvent);
        }

        /// <summary>
        /// Opening the records also clears the marker and stores that choice in the player
        /// settings, so it stays hidden until OnDataChange sees a new record.
        /// </summary>
        private void OnBtnRecordClick(object data)
        {
            SendMessage(BtnRecordEvent);
            _imgRecordNotice.SetVisible(false);
            LJPlayerSetting.Instance.ArenaRecordNotice = false;
        }

        private void OnBtnRuleClick(object data)
        {
            SendMessage(BtnRuleEvent);
        }

        private void OnBtnShopClick(object data)
        {
            SendMessage(BtnShopEvent);
        }

        /// <summary>
        /// Handles the multi-purpose button by _buttonState. The three checks are separate ifs, but
        /// none changes the state, so only one branch runs per click.
        /// </summary>
        private void OnBtnFunctionClick(object data)
        {
            // Opponent changes are limited to one per second by _timer, which restarts on each
            // change.
            if (_buttonState == ButtonState.ChangeEnemy && _timer >= 1f)
            {
                _timer = 0f;
                LJDtArena.OPArenaChangeEnemy operationParam = new LJDtArena.OPArenaChangeEnemy();
                LJGame.Instance.SendMessage(
                    this,
                    MsgTarget.Data,
                    new LJMsgDtOperation(LJDataGlobal.IdDtArena, operationParam));
            }

            if (_buttonState == ButtonState.BuyTicket)
            {
                // A ticket is offered only if the player has enough diamonds for the current tier
                // price; otherwise an error is shown and no dialog opens.
                if (_dtPlayerMe.Diamond >= _buyTicketCostValue)
                {
                    ShowDialog(DialogType.BuyTicket);
                }
                else
                {
                    LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.Error_Diamond);
                }
            }

            if (_buttonState == ButtonState.ResetCd)
            {
                // If the VIP table entry forbids resets, the player is offered VIP instead. With
                // resets allowed but too few diamonds, VIP levels below 15 are offered diamonds,
                // and level 15 or more gets the cooldown error.
                if (CheckCanResetCD())
                {
                    if (_dtPlayerMe.Diamond >= _resetCdCostValue)
                    {
                        ShowDialog(DialogType.ResetCd);
                    }
                    else
                    {
                        if ((int)_dtPlayerMe.VipLevel < 15)
                        {
                            ShowDialog(DialogType.BuyDiamond);
                        }
                        else
                        {
                            LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.Error_ChallengeCd);
                        }
                    }
                }
                else
                {
                    ShowDialog(DialogType.BuyVip);
                }
            }
        }

        private void OnBtnSetDefendTeamClick(object data)
        {
            SendMessage(BtnSetDefendTeamEvent);
        }

        /// <summary>
        /// Challenges the opponent in the clicked slot only when the button state is ChangeEnemy;
        /// every other state shows the cooldown or ticket error. The handler gets the clicked
        /// button as data.
        /// </summary>
        private void OnBtnChallengeClick(object data)
        {
            if (_buttonState == ButtonState.ChangeEnemy)
            {
                LJUIButton joyButton = data as LJUIButton;
                int index = Convert.ToInt32(joyButton.userData);
                // The chosen opponent's ID and rank go into LJUIDataArena before BtnChallengeEvent
                // is raised, so whatever handles the event can read them.
                LJUIDataArena.Instance.CurEnemyPlayerId = _defnederWrappers[index].PlayerId;
                LJUIDataArena.Instance.CurEnemyPlayerRank = _defnederWrappers[index].PlayerRank;
                SendMessage(BtnChallengeEvent);
            }
            else if (_buttonState == ButtonState.ResetCd)
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.Error_ChallengeCd);
            }
            else if (_buttonState == ButtonState.BuyTicket)
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.Error_BuyTicket);
            }
            else if (_buttonState == ButtonState.Hide)
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.Error_BuyTicket);
            }
        }

        /// <summary>
        /// Stores the clicked opponent's ID in LJUIDataArena and opens the HeroHornor panel as a
        /// modal that closes automatically.
        /// </summary>
        private void OnBtnEnemyPhotoClick(object data)
        {
            LJUIButton joyButton = data as LJUIButton;
            int index = Convert.ToInt32(joyButton.userData);
            LJUIDataArena.Instance.CurShowPlayerId = _defnederWrappers[index].PlayerId;
            LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
            arg.IsModel = true;
            arg.IsCloseAuto = true;
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((byte)LJUIDefine.PanelId.HeroHornor, arg));
        }

        /// <summary>
        /// Prices the next ticket from the tiers, which must be in ascending count order. The next
        /// purchase number (current + 1) matches tier i when it is at least tier i's count and
        /// below tier i+1's. If no earlier tier matches, the last tier is used. With tiers 1,3,6: 3
        /// bought gives 4 and the second tier, while 7 bought gives 8 and the last tier. With no
        /// tiers the result is 0, 0.
        /// </summary>
        private void GetRefreshMoney(int curRefreshCount, out int costType, out int costValue)
        {
            costType = 0;
            costValue = 0;
            curRefreshCount++;
            for (int i = 0; i < _refreshWrappers.Count; i++)
            {
                if (i == _refreshWrappers.Count - 1)
                {
                    costType = _refreshWrappers[i].CostType;
                    costValue = _refreshWrappers[i].CostValue;
                }
                else
                {
                    if (curRefreshCount >= _refreshWrappers[i].RfreshCount &&
                        curRefreshCount < _refreshWrappers[i + 1].RfreshCount)
                    {
                        costType = _refreshWrappers[i].CostType;
                        costValue = _refreshWrappers[i].CostValue;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Works out the button state from VIP, remaining challenges and cooldown, then updates the
        /// button, labels and diamond icon to match. With no VIP table entry the state stays Hide.
        /// </summary>
        private void UpdateButtonState()
        {
            _buttonState = ButtonState.Hide;
            int vipLevel = (int)_dtPlayerMe.VipLevel;
            LJDtVipTab vipTab = LJUIUtils.Instance.GetVipTab(vipLevel);
            if (vipTab != null)
            {
                // With no challenges left, buying is offered until the VIP level's daily ticket
                // limit is reached; at or past the limit everything hides.
                if (_dtArena.ArenaMyInfo.RemainTimes == 0)
                {
                    _buttonState = ButtonState.BuyTicket;
                    if (_dtArena.ArenaMyInfo.BuyTicketTimes >= vipTab.ArenaBuyTicketLimit)
                    {
                        _buttonState = ButtonState.Hide;
                    }
                }
                else
                {
                    // While server time is before CoolDownTime the player must wait or pay to
                    // reset; once it passes, opponents can be changed.
                    var endTime = _dtArena.ArenaMyInfo.CoolDownTime;
                    if (LJTime.ServerTime < endTime)
                    {
                        _buttonState = ButtonState.ResetCd;
                    }
                    else
                    {
                        _buttonState = ButtonState.ChangeEnemy;
                    }
                }
            }

            if (_buttonState == ButtonState.Hide)
            {
                _btnRefresh.Visible = false;
                _labelCd.SetText(string.Empty);
                _labelCost.SetText(string.Empty);
                _imgDiamond.Visible = false;
            }
            else if (_buttonState == ButtonState.ChangeEnemy)
            {
                _btnRefresh.Visible = true;
                string buttonTitle = LJUIUtils.Instance.GetString("ArenaChangeEnemy");
                _btnRefresh.SetText(buttonTitle, string.Empty, string.Empty);
                _labelCd.SetText(string.Empty);
                _labelCost.SetText(string.Empty);
                _imgDiamond.Visible = false;
            }
            else if (_buttonState == ButtonState.BuyTicket)
            {
                _btnRefresh.Visible = true;
                string buttonTitle = LJUIUtils.Instance.GetString("AreanBuyTitck");
                _btnRefresh.SetText(buttonTitle, string.Empty, string.Empty);
                _labelCd.SetText(string.Empty);
                _labelCost.SetText(_buyTicketCostValue.ToString());
                _imgDiamond.Visible = true;
            }
            else if (_buttonState == ButtonState.ResetCd)
            {
                _btnRefresh.Visible = true;
                string buttonTitle = LJUIUtils.Instance.GetString("ArenaReset");
                _btnRefresh.SetText(buttonTitle, string.Empty, string.Empty);
                // The countdown text is cleared here and rewritten by OnUpdate on the next frame.
                _labelCd.SetText(string.Empty);
                _labelCost.SetText(_resetCdCostValue.ToString());
                _imgDiamond.Visible = true;
            }
        }

        /// <summary>
        /// Sums the fight power of occupied seats only; seats at 1200, 800 and -1 (empty) give
        /// 2000.
        /// </summary>
        private void UpdateFightPower()
        {
            int totalFightPower = 0;
            for (int i = 0; i < _defendHeroWrappers.Count; i++)
            {
                if (_defendHeroWrappers[i].HeroId != -1)
                {
                    totalFightPower += _defendHeroWrappers[i].FightPower;
                }
            }
            _labelFightPowerNum.SetText(totalFightPower.ToString());
        }

        private void ClearDefendHero()
        {
            for (int i = 0; i < _defendHeroWrappers.Count; i++)
            {
                _defendHeroWrappers[i].Clear();
            }
        }

        /// <summary>
        /// Saves the dialog type for DislogCallback, builds the localized body text with the
        /// current price, purchase count and VIP limit where they apply, and opens a yes/no dialog.
        /// </summary>
        private void ShowDialog(DialogType dialogType)
        {
            _dialogType = dialogType;
            string body = string.Empty;
            if (_dialogType == DialogType.ResetCd)
            {
                body = LJUIUtils.Instance.GetString("ResetSpend", _resetCdCostValue.ToString());
            }
            else if (_dialogType == DialogType.BuyTicket)
            {
                string buyTicketTimes = _dtArena.ArenaMyInfo.BuyTicketTimes.ToString();
                LJDtVipTab vipTab = LJUIUtils.Instance.GetVipTab((int)_dtPlayerMe.VipLevel);
                // Without a VIP table entry the limit is shown as an empty string.
                string buyTicketLimitTimes = vipTab == null ? string.Empty : vipTab.ArenaBuyTicketLimit.ToString();
                body = LJUIUtils.Instance.GetString("TicketSpend", new string[] { _buyTicketCostValue.ToString(), buyTicketTimes, buyTicketLimitTimes });
            }
            else if (_dialogType == DialogType.BuyVip)
            {
                body = LJUIUtils.Instance.GetString("OpenArenaReset");
            }
            else if (_dialogType == DialogType.BuyDiamond)
            {
                body = LJUIUtils.Instance.GetString("DiamondLack");
            }
            
            string ok = LJUIUtils.Instance.GetString("Yes");
            string cancel = LJUIUtils.Instance.GetString("No");
            LJUIUtils.Instance.ShowUIDialog(body, ok, cancel, DialogStyle.OK_CLOSE, DislogCallback, false);
        }


        /// <summary>
        /// Acts only when the shared dialog data reports OK. It then sends the reset or
        /// ticket-purchase operation, or opens the recharge panel for the VIP and diamond dialogs.
        /// </summary>
        private void DislogCallback(object obj)
        {
            if (LJUIDataDialog.Instance.operate != OperateType.Ok)
            {
                return;
            }

            if (_dialogType == DialogType.ResetCd)
            {
                LJDtArena.OPArenaResetCd operationParam = new LJDtArena.OPArenaResetCd();
                LJGame.Instance.SendMessage(
                    this,
                    MsgTarget.Data,
                    new LJMsgDtOperation(LJDataGlobal.IdDtArena, operationParam));
            }
            else if (_dialogType == DialogType.BuyTicket)
            {
                LJDtArena.OPArenaBuyTicket operationParam = new LJDtArena.OPArenaBuyTicket();
                LJGame.Instance.SendMessage(
                    this,
                    MsgTarget.Data,
                    new LJMsgDtOperation(LJDataGlobal.IdDtArena, operationParam));
            }
            else if (_dialogType == DialogType.BuyVip || _dialogType == DialogType.BuyDiamond)
            {
                LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.Recharge);
            }
        }

        /// <summary>
        /// Reset is allowed when the VIP entry's ArenaReset is above zero, and also when there is
        /// no VIP entry.
        /// </summary>
        private bool CheckCanResetCD()
        {
            bool ret = true;
            int vipLevel = (int)_dtPlayerMe.VipLevel;
            LJDtVipTab vipTab = LJUIUtils.Instance.GetVipTab(vipLevel);
            if (vipTab != null)
            {
                ret = vipTab.ArenaReset > 0;
            }
            return ret;
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// States of the multi-purpose button: Hide when nothing can be done, ChangeEnemy when
        /// challenges are ready, ResetCd during cooldown, and BuyTicket when challenges are used
        /// up.
        /// </summary>
        private enum ButtonState
        {
            Hide,
            ChangeEnemy,
            ResetCd,
            BuyTicket
        }

        /// <summary>
        /// Dialogs that OnBtnFunctionClick can open; None is only the default before the first
        /// dialog.
        /// </summary>
        private enum DialogType
        {
            None,
            ResetCd,
            BuyTicket,
            BuyVip,
            BuyDiamond,
        }

        /// <summary>
        /// One opponent slot's widgets plus the ID and rank passed to LJUIDataArena when that slot
        /// is challenged.
        /// </summary>
        private class DefenderWrapper
        {
            public string PlayerId;
            public int PlayerRank;
            public GameObject Go;
            public LJUILabel LabelPlayerLevel;
            public LJUILabel LabelPlayerName;
            public LJUILabel LabelPlayerFightPower;
            public LJUILabel LabelPlayerRanking;
            public LJUIImage ImgPhoto;
            public LJUIImage ImgSide;


            /// <summary>
            /// Stores the ID and rank, shows the slot, and sets each widget that was found; the
            /// side frame is the VIP frame or the plain quality-1 frame.
            /// </summary>
            public void FillData(string playerId, bool isVip, int photoId, int playerLevel, string playerName, int playerFightPower, int rankNum)
            {
                PlayerId = playerId;
                PlayerRank = rankNum;
                UIUtils.SetActive(Go, true);
                if (LabelPlayerLevel != null)
                {
                    LabelPlayerLevel.SetText(playerLevel.ToString());
                }
                if (LabelPlayerName != null)
                {
                    LabelPlayerName.SetText(playerName);
                }
                if (LabelPlayerFightPower != null)
                {
                    LabelPlayerFightPower.SetText(playerFightPower.ToString());
                }
                if (LabelPlayerRanking != null)
                {
                    LabelPlayerRanking.SetText(rankNum.ToString());
                }
                if (ImgPhoto != null)
                {
                    ImgPhoto.SetIcon(photoId);
                }
                if (ImgSide != null)
                {
                    if (isVip)
                    {
                        ImgSide.SetSpriteByName("UINewIconVipSide");
                    }
                    else
                    {
                        ImgSide.SetSpriteByName("UINewIconHeroQuality1");
                    }
                }
            }

            /// <summary>
            /// Hides the slot and empties PlayerId; PlayerRank keeps its last value.
            /// </summary>
            public void Clear()
            {
                PlayerId = string.Empty;
                UIUtils.SetActive(Go, false);
            }

            /// <summary>
            /// Drops the widget references and destroys the two images; called once per slot from
            /// the panel's Destroy.
            /// </summary>
            public void Release()
            {
                Go = null;
                LabelPlayerLevel = null;
                LabelPlayerName = null;
                LabelPlayerFightPower = null;
                LabelPlayerRanking = null;
                if (ImgPhoto != null)
                {
                    ImgPhoto.Destroy();
                    ImgPhoto = null;
                }
                if (ImgSide != null)
                {
                    ImgSide.Destroy();
                    ImgSide = null;
                }
            }
        }

        /// <summary>
        /// One defending-hero seat: the hero's stats plus its widgets. HeroId -1 marks an empty
        /// seat, which UpdateFightPower skips.
        /// </summary>
        private class DefendHeroWrapper
        {
            public int HeroId = -1;
            public int HeroIconId;
            public int HeroQuality;
            public int HeroLevel;
            public int StarCount;
            public int FightPower;

            public GameObject Go;
            public LJUILabel LabelLevel;
            public LJUIImage IconLevelBg;
            public LJUIImage IconPhoto;
            public LJUIImage IconQuality;
            /// <summary>
            /// Holds five star images, filled in FindDefnedHeroWidget in star order.
            /// </summary>
            public LJUIImage[] IconStar = new LJUIImage[5];
            public string TableName;

            /// <summary>
            /// Stores the hero's stats, shows the seat and sets its widgets. The panel is passed in
            /// so its star table can be reset once visibility changes.
            /// </summary>
            public void FillData(LJUIPanel panel, int heroId, int heroIconId, int heroQuality, int heroLevel, int starCount, int fightPower)
            {
                HeroId = heroId;
                HeroIconId = heroIconId;
                HeroQuality = heroQuality;
                HeroLevel = heroLevel;
                StarCount = starCount;
                FightPower = fightPower;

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
                for (int i = 0; i < 5; i++)
                {
                    var starIcon = IconStar[i];
                    if (starIcon != null)
                    {
                        // Shows the first starCount stars; 3 stars shows stars 1 to 3 and hides 4
                        // and 5.
                        if (i < starCount)
                        {
                            starIcon.SetVisible(true);
                        }
                        else
                        {
                            starIcon.SetVisible(false);
                        }
                    }
                }

                panel.ResetNGUITable(TableName);
            }

            /// <summary>
            /// Marks the seat empty and hides it, which removes its power from the total on the
            /// next UpdateFightPower.
            /// </summary>
            public void Clear()
            {
                HeroId = -1;
                UIUtils.SetActive(Go, false);
            }

            /// <summary>
            /// Destroys the images, including every star, and drops all references; the seat is
            /// unusable afterwards.
            /// </summary>
            public void Release()
            {
                Go = null;
                LabelLevel = null;
                if (IconLevelBg != null)
                {
                    IconLevelBg.Destroy();
                    IconLevelBg = null;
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
                for (int i = 0; i < IconStar.Length; i++)
                {
                    IconStar[i].Destroy();
                    IconStar[i] = null;
                }
                IconStar = null;
            }

            public void SetVisible(bool visible)
            {
                UIUtils.SetActive(Go, visible);
            }
        }
        
        /// <summary>
        /// One ticket price tier from ArenaRefreshMoney: the purchase number it starts at, the cost
        /// type, and the cost value.
        /// </summary>
        private class RefreshWrapper
        {
            public int RfreshCount;
            public int CostType;
            public int CostValue;
        }
        #endregion
    }
}
