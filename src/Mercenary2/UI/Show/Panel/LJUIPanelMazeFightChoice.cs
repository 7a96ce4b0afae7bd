/*
 * Lets the player pick heroes for a maze fight across ten seats, team one on seats 0–4 and team
 * two on 5–9, plus two battle-item slots. On show it queries player, friends and maze-logic data.
 * Once all three answer, FillData lists the heroes from LJUIDataMaze.Instance.FightHeroId plus the
 * maze assist heroes, and reseats team one. LJReadyHeroWrapper owns each candidate's seat index
 * and animates an icon copy into or out of seats, shifting neighbours to keep stand-position
 * order. Start writes the chosen ids back to FightHeroId, sorted per team, and hides the panel; a
 * maze enter-info change starts the fight.
 */
namespace Cymevel.Mercenary2.UI.Show.Panel
{
    using Cymevel.Mercenary2.Data;
    using Cymevel.Mercenary2.Data.ProtectedData;
    using Cymevel.Mercenary2.Sound;
    using Cymevel.Mercenary2.UI.Data;
    using Cymevel.Mercenary2.UI.Show.Widget;
    using Cymevel.Mercenary2.UI.Utils;
    using UnityEngine;
    using LJFunTypeEnum = Cymevel.MercenarySoldier2.Protocols.LJFunTypeEnum;
    using System;
    using System.Collections.Generic;

    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Logic.Battle;

    //*************************************************************************
    //    进入迷宫战斗临时面板
    //*************************************************************************
    public class LJUIPanelMazeFightChoice : LJUIPanel
    {
        /// <summary>
        /// Total seat count across both teams. MaxFightHero / 2, which is 5, is the boundary
        /// between team one's seats 0–4 and team two's seats 5–9. FindFightHeroWidget creates
        /// exactly one LJFightHeroWrapper per seat from this value.
        /// </summary>
        private const int MaxFightHero = 10; // 最大出战英雄数量
        /// <summary>
        /// Candidate items are looked up by this prefix followed by their list index, e.g.
        /// "LJUIButtonSelectHero3" for the fourth candidate. The same prefixed name is also used as
        /// the button name inside each item.
        /// </summary>
        private const string ItemName = "LJUIButtonSelectHero";

        /// <summary>
        /// Cache of loaded choose-voices keyed by sound id, filled lazily by PlayVoice. Hide and
        /// Destroy unload every entry and empty it, so a voice is loaded again on its next use
        /// after the panel hides.
        /// </summary>
        private Dictionary<int, LJSound> _heroVoice = new Dictionary<int, LJSound>();

        private GameObject _goProps;
        private GameObject _goOut;
        private GameObject _goTema1, _goTema2;
        private LJUIButton _btnNext;
        private LJUIButton _btnBack;
        private LJUIButton _btnPropsChagne1;
        private LJUIButton _btnPropsChagne2;
        private LJUIButton _btnPropsReduce1;
        private LJUIButton _btnPropsReduce2;
        private LJUIButton _btnPropsAdd1;
        private LJUIButton _btnPropsAdd2;
        private LJUILabel _labelPowerInfo;
        private LJUIScrollist _scrollListHero;
        private LJUISound _soundClickHero;
        private LJUITab _tabGroup;
        private LJUITab _tabGroupTeam;
        /// <summary>
        /// Seat anchors in seat order 0–9, taken from the seat buttons' own transforms. The flying
        /// icon copies use these world positions as their start or end points.
        /// </summary>
        private List<Transform> _seatPosition = new List<Transform>();
        /// <summary>
        /// Candidates in scroll-list order. A wrapper's index here equals the number stored in its
        /// item button's userData, which is how a click is mapped back to its wrapper.
        /// </summary>
        private List<LJReadyHeroWrapper> _readyHeroWrapperList = new List<LJReadyHeroWrapper>();
        /// <summary>
        /// One wrapper per seat, indexed by seat number. A HeroId of -1 marks an empty seat, and
        /// SendFightMessage only collects seats whose HeroId is above 0.
        /// </summary>
        private List<LJFightHeroWrapper> _fightHeroWrapperList = new List<LJFightHeroWrapper>();
        /// <summary>
        /// Ids of candidates not sitting in team one. FillFightHeroWrapper rebuilds it, removals
        /// add to it, team-one entries take ids out of it, and SendFightMessage copies its first
        /// five entries into the HeroId of seats 5–9.
        /// </summary>
        private List<int> BackupFighterID = new List<int>();

        private LJDtPlayerMe _playerMe;
        private LJDtMazeLogic _dtMaze;
        private LJDtFriends _dtFriends;

        /// <summary>
        /// The two battle-item slot wrappers. The change handlers write 1 or 2 to
        /// PrepChoosePropIndex before opening the item choice panel, to say which slot the choice
        /// is for.
        /// </summary>
        private LJPropsWrapper _props1 = new LJPropsWrapper();
        private LJPropsWrapper _props2 = new LJPropsWrapper();

        /// <summary>
        /// Last class tab index seen by OnTabChange. Only indexes 0–4 trigger a list filter; any
        /// other index is stored but leaves the current filter in place.
        /// </summary>
        private int _selectedTabIndex;
        /// <summary>
        /// 0 while team one is being edited and 1 for team two. It decides which half of the seats
        /// candidate clicks and seat clicks act on, and which neighbours shift.
        /// </summary>
        private int _selectedTeamIndex;

        /// <summary>
        /// When set, SwitchTop sends the fight message the next time the panel becomes the top
        /// panel, and clears the flag first so the message is sent once.
        /// </summary>
        private bool _delayJoinMaze = false;

        //===============================
        //    层次结构和系统函数
        //===============================
        public LJUIPanelMazeFightChoice(int id) : base(id)
        {
        }


        //-- 初始化
        public override void IntialValues()
        {
            // 抓控件对象
            _goProps = FindChild("LJUIButtonProp", cachedTransform).gameObject;
            _goOut = FindChild("Tx_Ui_Getout", cachedTransform).gameObject;
            _goTema1 = FindChild("LJUIEnterHeroIconTeam1", cachedTransform).gameObject;
            _goTema2 = FindChild("LJUIEnterHeroIconTeam2", cachedTransform).gameObject;
            _btnNext = FindWidget<LJUIButton>("LJUIButtonStart");
            _btnBack = FindWidget<LJUIButton>("LJUIButtonClose");
            _btnPropsChagne1 = FindWidget<LJUIButton>("LJUIButtonProp1");
            _btnPropsChagne2 = FindWidget<LJUIButton>("LJUIButtonProp2");
            _btnPropsReduce1 = FindWidget<LJUIButton>("LJUIButtonReduce1");
            _btnPropsReduce2 = FindWidget<LJUIButton>("LJUIButtonReduce2");
            _btnPropsAdd1 = FindWidget<LJUIButton>("LJUIButtonAdd1");
            _btnPropsAdd2 = FindWidget<LJUIButton>("LJUIButtonAdd2");
            _scrollListHero = FindWidget<LJUIScrollist>("LJUIScrollPanelHeroList");
            _soundClickHero = FindWidget<LJUISound>("LJUISound");
            _tabGroup = FindWidget<LJUITab>("LJUITab");
            _tabGroupTeam = FindWidget<LJUITab>("LJUITabGroup");

            // The item slots stay hidden until FillDropsWrapper activates them, because filling
            // them needs the player's bag data.
            NGUITools.SetActiveSelf(_goProps, false);
            // 出战英雄和宝具的UI Wrapper初始化
            FindFightHeroWidget();
            // Both calls only collect widgets and create the seat and slot wrappers. They must run
            // before any data answer arrives, since FillData writes into these wrappers.
            FindPropsWidget();

            // 初始化空间
            _btnNext.AddMsgHandler(OnNextBtnClick);
            _btnBack.AddMsgHandler(OnBackBtnClick);
            _btnPropsChagne1.AddMsgHandler(OnProps1ChangeBtnClick);
            _btnPropsChagne2.AddMsgHandler(OnProps2ChangeBtnClick);
            _btnPropsReduce1.AddMsgHandler(OnProps1ReduceBtnClick);
            _btnPropsReduce2.AddMsgHandler(OnProps2ReduceBtnClick);
            // The add buttons share the change handlers, so tapping either the slot or its plus
            // sign opens the item choice panel for that slot, subject to the same lock check.
            _btnPropsAdd1.AddMsgHandler(OnProps1ChangeBtnClick);
            _btnPropsAdd2.AddMsgHandler(OnProps2ChangeBtnClick);

            // Each selection is made before its handler is added, so these initial selections
            // cannot reach OnTabChange or OnTeamChange.
            _tabGroup.SelectTab(_selectedTabIndex);
            _tabGroup.AddMsgHandler(OnTabChange);
            _tabGroupTeam.SelectTab(_selectedTeamIndex);
            _tabGroupTeam.AddMsgHandler(OnTeamChange);

            // The back button is shown only for the special boss case; otherwise the panel offers
            // no back button.
            if (LJUIDataMazePrepare.Instance.SpecialBoss)
            {
                _btnBack.Visible = true;
            }
            else
            {
                _btnBack.Visible = false;
            }

            NGUITools.SetActive(_goOut, false);
            // Team two's seat icons start hidden and team one's shown, matching the initial
            // _selectedTeamIndex of 0.
            NGUITools.SetActive(_goTema2, false);
            // Registers OnDataChange for maze-logic changes. Destroy sends the matching removal;
            // the two must stay paired so that no change callback reaches a destroyed panel.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtMazeLogic, OnDataChange));
        }


        // 查找出战英雄的UI Widget
        private void FindFightHeroWidget()
        {
            for (int i = 1; i <= MaxFightHero; i++)
            {
                LJFightHeroWrapper wrapper = new LJFightHeroWrapper();
                wrapper.Go = FindChild("LJUIButtonFightHero" + i, cachedTransform).gameObject;
                LJUIButton btn = FindWidget<LJUIButton>("LJUIButtonFightHero" + i);
                // Widget names count seats from 1 and the code from 0. Seat widget
                // "LJUIButtonFightHero3" stores "2", which OnFightHeroBtnClick parses back with
                // Convert.ToInt32 as the seat index.
                btn.userData = (i - 1).ToString();
                btn.AddMsgHandler(OnFightHeroBtnClick);
                wrapper.LabelLevel = FindWidget<LJUILabel>("LJUILabelHeroLevel" + i);
                wrapper.IconPhoto = FindWidget<LJUIImage>("LJUIImageHeroIcon" + i);
                wrapper.IconQuality = FindWidget<LJUIImage>("LJUIImageHeroSide" + i);
                wrapper.IconAssistSign = FindWidget<LJUIImage>("LJUIImageFriendStatus" + i);
                wrapper.IconFriendSign = FindWidget<LJUIImage>("LJUIImageTrueFriendStatus" + i);
                for (int star = 1; star <= 5; star++)
                {
                    // Star widgets carry the star number in front and the seat number after, so
                    // star 3 of seat 7 is looked up as "3LJUIImageEnemyStar7".
                    string path = star + "LJUIImageEnemyStar" + i;
                    wrapper.IconStar[star - 1] = FindWidget<LJUIImage>(path);
                }
                wrapper.TableName = "LJUISmallStar" + i;
                
                // This adds the wrapper's initial HeroId of -1, which gives ten -1 entries in
                // total. FillFightHeroWrapper clears BackupFighterID before it relies on the list.
                BackupFighterID.Add(wrapper.HeroId);
                wrapper.Clear();
                _fightHeroWrapperList.Add(wrapper);
                // Seat wrappers and seat anchors are appended together, so _seatPosition[i] and
                // _fightHeroWrapperList[i] refer to the same seat.
                _seatPosition.Add(wrapper.Go.transform);
            }
        }



        //设置宝具UI界面
        private void FindPropsWidget()
        {
            // Each slot keeps both button objects so LJPropsWrapper.FillData can switch between
            // the add and reduce states. It also keeps the add sprite and its TweenAlpha, which
            // are turned on or off depending on whether an item can still be chosen.
            _props1.GoReduceBtn = FindChild("LJUIButtonReduce1", cachedTransform).gameObject;
            _props1.GoAddBtn = FindChild("LJUIButtonAdd1", cachedTransform).gameObject;
            _props1.ImgIcon = FindWidget<LJUIImage>("LJUIImageCircle1");
            _props1.ImgSide = FindWidget<LJUIImage>("LJUIImageFrame1");
            _props1.ImgLock = FindWidget<LJUIImage>("LJUIImageCurbChain1");
            _props1.sprPropsAdd = FindChild("LJUIImageAdd1", cachedTransform).gameObject.GetComponent<UISprite>();
            _props1.tweenPropsAdd = _props1.GoAddBtn.GetComponent<TweenAlpha>();

            _props2.GoReduceBtn = FindChild("LJUIButtonReduce2", cachedTransform).gameObject;
            _props2.GoAddBtn = FindChild("LJUIButtonAdd2", cachedTransform).gameObject;
            _props2.ImgIcon = FindWidget<LJUIImage>("LJUIImageCircle2");
            _props2.ImgSide = FindWidget<LJUIImage>("LJUIImageFrame2");
            _props2.ImgLock = FindWidget<LJUIImage>("LJUIImageCurbChain2");
            _props2.sprPropsAdd = FindChild("LJUIImageAdd2", cachedTransform).gameObject.GetComponent<UISprite>();
            _props2.tweenPropsAdd = _props2.GoAddBtn.GetComponent<TweenAlpha>();
        }


        // 显示
        public override void OnPanelShow()
        {
            // These are three independent queries. Each answer lands in OnDataQuery, which waits
            // until player, friends and maze data are all held before filling the panel.
            LJMsgDtQuery msg = new LJMsgDtQuery(
                LJDataGlobal.IdDtPlayerMe,
                OnDataQuery,
                new LJDtPlayer.QPHero(),
                new LJDtPlayerMe.QPBag()
                );
            LJGame.Instance.SendMessage(this, MsgTarget.Data, msg);

            LJMsgDtQuery msgFriendsInfo = new LJMsgDtQuery(
                LJDataGlobal.IdDtFriends,
                OnDataQuery,
                new LJDtFriends.QPFriends());
            LJGame.Instance.SendMessage(this, MsgTarget.Data, msgFriendsInfo);

            // 不是镜像战斗时，刷新援助英雄
            {
                LJDtMazeLogic.QPMazeAssist assistQp = new LJDtMazeLogic.QPMazeAssist();
                // The assist query is sent in every fight type, and only its Refresh flag depends
                // on VirtualFight. This means _dtMaze is still set and FillData can still run in a
                // virtual fight.
                assistQp.Refresh = LJUIHelperFight.Instance.FightType != LJFightType.VirtualFight;
                LJMsgDtQuery msgAssistInfo = new LJMsgDtQuery(
                    LJDataGlobal.IdDtMazeLogic,
                    OnDataQuery,
                    assistQp
                    );
                LJGame.Instance.SendMessage(this, MsgTarget.Data, msgAssistInfo);
            }
            Debug.Log("Show Maze Select Panel");
        }

        public override void Hide()
        {
            // Every cached voice is unloaded and the cache is emptied each time the panel hides.
            // PlayVoice then loads a voice again when it is first needed after the next show.
            if (_heroVoice != null)
            {
                foreach(KeyValuePair<int, LJSound> item in _heroVoice)
                {
                    item.Value.Unload(false);
                }
                _heroVoice.Clear();
            }

            base.Hide();
        }

        //-- 销毁
        public override void Destroy()
        {
            // While the scale animation is still running, this call only sets delayDestroy.
            // Nothing is released or unregistered in that case.
            if (!isScaleDone) //切换全屏时,面板动画播放没有播完,避免卡死/crash
            {
                delayDestroy = true;
                return;
            }

            // This undoes the registration made in IntialValues. Because it sits after the early
            // return, a deferred destroy keeps the change handler registered until a later Destroy
            // call gets past the check.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtMazeLogic, OnDataChange));


            _goProps = null;
            _goOut = null;
            _btnNext = null;
            _btnBack = null;
            _labelPowerInfo = null;
            _scrollListHero = null;
            _soundClickHero = null;
            _tabGroup = null;
            _playerMe = null;
            _btnPropsChagne1 = null;
            _btnPropsChagne2 = null;
            _btnPropsReduce1 = null;
            _btnPropsReduce2 = null;
            _btnPropsAdd1 = null;
            _btnPropsAdd2 = null;

            // Voices are unloaded here as in Hide, so a destroy that has no Hide before it still
            // releases them.
            if (_heroVoice != null)
            {
                foreach (KeyValuePair<int, LJSound> item in _heroVoice)
                {
                    item.Value.Unload(false);
                }
                _heroVoice.Clear();
                _heroVoice = null;
            }
            if (_seatPosition != null)
            {
                for(int i = 0; i < _seatPosition.Count; i++)
                {
                    _seatPosition[i] = null;
                }
                _seatPosition.Clear();
                _seatPosition = null;
            }
            if (_readyHeroWrapperList != null)
            {
                for (int i = 0; i < _readyHeroWrapperList.Count; i++)
                {
                    // Release destroys each wrapper's image widgets, not just the references to
                    // them, so no wrapper may be used after this loop.
                    _readyHeroWrapperList[i].Release();
                    _readyHeroWrapperList[i] = null;
                }
                _readyHeroWrapperList.Clear();
                _readyHeroWrapperList = null;
            }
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
            // The slot wrappers likewise destroy their icon, frame and lock images before being
            // dropped.
            if(_props1 != null)
            {
                _props1.Release();
                _props1 = null;
            }
            if (_props2 != null)
            {
                _props2.Release();
                _props2 = null;
            }
            base.Destroy();
        }


        //当Panel所有挂卸载结束的时候会调用
        public override void SwitchTop()
        {
            // FillDropsWrapper runs again here so the slots reflect any selection that
            // LJUIDataProps received while another panel was on top.
            base.SwitchTop();
            FillDropsWrapper();
            if (_delayJoinMaze)
            {
                _delayJoinMaze = false;
                SendFightMessage();
            }
        }


        // 数据更新时外部调用
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            // Only maze-logic changes are handled. GoToFight runs once for each OPMazeEnterInfoRes
            // in the batch, not once per batch.
            LJDtMazeLogic mazeInfo = data as LJDtMazeLogic;
            if (mazeInfo != null)
            {
                foreach (var param in changeParams)
                {
                    if (param is LJDtMazeLogic.OPMazeEnterInfoRes)
                    {
                        LJUIHelperFight.Instance.GoToFight(LJFightType.MazeFight, "ImmediateMazeFight");
                    }
                }
            }
        }


        // 读取数据完成
        private void OnDataQuery(LJData data)
        {
            // Answers can arrive in any order, so each data type is kept as it arrives. The checks
            // are independent because one call carries exactly one data object.
            if (data is LJDtPlayerMe)
            {
                _playerMe = data as LJDtPlayerMe;
            }

            if (data is LJDtMazeLogic)
            {
                _dtMaze = data as LJDtMazeLogic;
            }

            if (data is LJDtFriends)
            {
                _dtFriends = data as LJDtFriends;
            }

            // got all the needed data, fill the data
            if (_playerMe != null && _dtMaze!=null && _dtFriends!=null)
            {
                // FillData runs on the answer that completes the set. It also runs again on any
                // later answer, since nothing here clears the three fields.
                FillData();
            }
        }

        //-- 填充数据
        private void FillData()
        {
            // FillData rebuilds from scratch: clearing the candidate list, the scroll items and
            // every seat first keeps a second run from stacking duplicate wrappers.
            _readyHeroWrapperList.Clear();
            _scrollListHero.ClearItem();
            ClearAllFightHeroWrapper();

            // Candidates must exist before seats are filled, because FillFightHeroWrapper matches
            // stored ids against _readyHeroWrapperList and copies display data from it.
            FillReadyHeroWrapper();
            FillFightHeroWrapper();
            FillDropsWrapper();
            // Type 5 shows every candidate, whatever class tab was last selected.
            OnSelectHeroTab(5);
        }

        private void FillReadyHeroWrapper()
        {
            List<LJDtHero> heroList = new List<LJDtHero>();
            //主角 
            for (int i = 0; i < LJUIDataMaze.Instance.FightHeroId.Count; i++)
            {
                // Only own heroes already listed in FightHeroId become candidates, in that list's
                // order. An own hero whose id is also an assist hero's id is skipped, so that id
                // appears once, as the assist entry.
                int heroId = LJUIDataMaze.Instance.FightHeroId[i];

                foreach (LJDtHero hero in _playerMe.Heros)
                {
                    if (hero.Id == heroId)
                    {
                        //需要排除好友的英雄，当做是好友的
                        if (!IsMazeAssistHero(heroId))
                        {
                            heroList.Add(hero);
                            break;
                        }
                    }
                }
            }
            //好友
            for (int i = 0; i < _dtMaze.AssistHero.Count; i++)
            {
                // Every assist hero is appended. SortHero from the fight-select panel then sets
                // the final order, and the item indices below follow it.
                heroList.Add(_dtMaze.AssistHero[i]);
            }
            heroList = LJUIPanelFightSelect.SortHero(heroList);
            if (heroList.Count > 0)
            {
                // Items are created only for a non-empty list. With no heroes, the scroll list
                // stays empty and both loops below do nothing.
                _scrollListHero.CreateItems(heroList.Count, ItemName);
            }

            for (int i = 0; i < heroList.Count; i++)
            {
                LJReadyHeroWrapper wrapper = new LJReadyHeroWrapper();
                string itemName = ItemName + i;
                // Item i is found by the prefix plus i, and its button's userData is i. This links
                // a click to _readyHeroWrapperList[i], which is filled from heroList[i].
                wrapper.Go = FindChild(itemName, cachedTransform).gameObject;
                LJUIButton btn = _scrollListHero.FindWidget<LJUIButton>(itemName, ItemName + i);
                btn.userData = i.ToString();
                btn.AddMsgHandler(OnReadyHeroBtnClick);
                wrapper.LabelLevel = _scrollListHero.FindWidget<LJUILabel>(itemName, "LJUILabelSelectHeroLevel");
                wrapper.LabelAssistName = _scrollListHero.FindWidget<LJUILabel>(itemName, "LJUILabelSelectFriendName");
                wrapper.IconPhoto = _scrollListHero.FindWidget<LJUIImage>(itemName, "LJUIImageHeroIcon");
                wrapper.IconQuality = _scrollListHero.FindWidget<LJUIImage>(itemName, "LJUIImageSide");
                wrapper.IconSelected = _scrollListHero.FindWidget<LJUIImage>(itemName, "LJUIImageSelect");
                wrapper.IconGrayBg = _scrollListHero.FindWidget<LJUIImage>(itemName, "LJUIImageGrayBg");
                wrapper.IconAssistSign = _scrollListHero.FindWidget<LJUIImage>(itemName, "LJUIImageFriendStatus");
                wrapper.IconFriendSign = _scrollListHero.FindWidget<LJUIImage>(itemName, "LJUIImageTrueFriendStatus");
                wrapper.SoundHeroClick = _soundClickHero;
                wrapper.TableName = "LJUISmallStar";
                for (int star = 1; star <= 5; star++)
                {
                    string path = star + "LJUIImageEnemyStar";
                    wrapper.IconStar[star - 1] = _scrollListHero.FindWidget<LJUIImage>(itemName, path);
                }
                _readyHeroWrapperList.Add(wrapper);
            }

            // This second pass fills each wrapper from heroList at the same index. Own heroes
            // carry the player's CharId and an empty name, while assist heroes carry their owner's
            // id and name.
            for (int i = 0; i < _readyHeroWrapperList.Count; i++)
            {
                LJDtHero hero = heroList[i];
                int heroId = hero.Id;
                if (!IsMazeAssistHero(heroId))
                {
                    //常规
                    int heroResId = hero.Tab.IconResId;
                    int heroQuality = (byte)hero.Quality;
                    int heroLevel = hero.Level;
                    int star = (byte)hero.Star;
                    int fightPower = (int)hero.FightPower;
                    int attackRange = hero.Tab.AttackRange;
                    int standPos = hero.Tab.StandPosition;
                    int chooseVoiceId = hero.Tab.ChooseVoice;
                    bool isAssist = false;
                    bool isFriend = false;
                    string charId = _playerMe.CharId;
                    string charName = string.Empty;
                    _readyHeroWrapperList[i].FillData(this, heroId, heroResId, heroQuality, heroLevel, star, fightPower, attackRange, standPos, chooseVoiceId, isAssist, isFriend, charId, charName);
                }
                else
                {
                    //好友
                    string friendCharId = string.Empty;
                    string friendCharName = string.Empty;
                    // The owner is found by scanning AssistHero for this hero id. The scan stops
                    // at the first null entry, so id and name stay empty when the match lies past
                    // a null.
                    for (int j = 0; j < _dtMaze.AssistHero.Count; j++)
                    {
                        if (_dtMaze.AssistHero[j] == null)
                        {
                            break;
                        }

                        LJPDtHero pHero = null;
                        if (_dtMaze.AssistHero[j] is LJPDtHero)
                        {
                            pHero = _dtMaze.AssistHero[j] as LJPDtHero;
                        }
                        if (pHero.Id == heroId)
                        {
                            friendCharId = pHero.charID;
                            friendCharName = pHero.charName;
                            break;
                        }
                    }

                    int heroResId = hero.Tab.IconResId;
                    int heroQuality = (byte)hero.Quality;
                    int heroLevel = hero.Level;
                    int star = (byte)hero.Star;
                    int fightPower = (int)hero.FightPower;
                    int attackRange = hero.Tab.AttackRange;
                    int standPos = hero.Tab.StandPosition;
                    int chooseVoiceId = hero.Tab.ChooseVoice;
                    bool isAssist = true;
                    // The friend flag is looked up by the owner's char id found above. It only
                    // controls whether the friend sign shows.
                    bool isFriend = _dtFriends.IsFriend(friendCharId);
                    _readyHeroWrapperList[i].FillData(this, heroId, heroResId, heroQuality, heroLevel, star, fightPower, attackRange, standPos, chooseVoiceId, isAssist, isFriend, friendCharId, friendCharName);
                }
                // Every candidate starts unselected. FillFightHeroWrapper selects the ones it puts
                // into seats.
                _readyHeroWrapperList[i].UnSelect();
            }
        }


        //返回该ID是否是好友英雄
        private bool IsMazeAssistHero(int heroID)
        {
            // This is a linear scan matching by hero id only. Any own hero sharing an id with an
            // assist hero is therefore treated as an assist hero throughout the panel.
            for (int j = 0; j < _dtMaze.AssistHero.Count; j++)
            {
                if (heroID == _dtMaze.AssistHero[j].Id)
                {
                    return true;
                }
            }
            return false;
        }

        //追加好友援助英雄
        private void FillAssistHero()
        {
            if (_dtMaze.AssistInfo == null)
            {
                return;
            }

            // New items go after the existing candidates. The index starts at the current count
            // and rises once per wrapper, so item names, userData and list positions stay aligned.
            int index = _readyHeroWrapperList.Count;
            for (int i = 0; i < _dtMaze.AssistInfo.Count; i++, index++)
            {
                int heroId = _dtMaze.AssistInfo[i].HeroId;
                LJDtHeroTab heroTab = LJUIUtils.Instance.GetHeroTab(heroId);
                if (heroTab == null || string.IsNullOrEmpty(_dtMaze.AssistInfo[i].CharId))
                {
                    // The loop stops at the first entry whose hero has no table row or whose owner
                    // id is empty; later entries are not added.
                    break;
                }

                string itemName = ItemName + index;
                GameObject go = _scrollListHero.AppendItem(ItemName, -1);
                LJReadyHeroWrapper wrapper = new LJReadyHeroWrapper();
                wrapper.Go = go;
                LJUIButton btn = _scrollListHero.FindWidget<LJUIButton>(itemName, ItemName + index);
                btn.userData = index.ToString();
                btn.AddMsgHandler(OnReadyHeroBtnClick);
                wrapper.LabelLevel = _scrollListHero.FindWidget<LJUILabel>(itemName, "LJUILabelSelectHeroLevel");
                wrapper.LabelAssistName = _scrollListHero.FindWidget<LJUILabel>(itemName, "LJUILabelSelectFriendName");
                wrapper.IconPhoto = _scrollListHero.FindWidget<LJUIImage>(itemName, "LJUIImageHeroIcon");
                wrapper.IconQuality = _scrollListHero.FindWidget<LJUIImage>(itemName, "LJUIImageSide");
                wrapper.IconSelected = _scrollListHero.FindWidget<LJUIImage>(itemName, "LJUIImageSelect");
                wrapper.IconGrayBg = _scrollListHero.FindWidget<LJUIImage>(itemName, "LJUIImageGrayBg");
                wrapper.IconAssistSign = _scrollListHero.FindWidget<LJUIImage>(itemName, "LJUIImageFriendStatus");
                wrapper.IconFriendSign = _scrollListHero.FindWidget<LJUIImage>(itemName, "LJUIImageTrueFriendStatus");
                wrapper.SoundHeroClick = _soundClickHero;
                wrapper.TableName = "LJUISmallStar";
                for (int star = 1; star <= 5; star++)
                {
                    string path = star + "LJUIImageEnemyStar";
                    wrapper.IconStar[star - 1] = _scrollListHero.FindWidget<LJUIImage>(itemName, path);
                }
                _readyHeroWrapperList.Add(wrapper);

                string charId = _dtMaze.AssistInfo[i].CharId;
                string charName = _dtMaze.AssistInfo[i].CharName;
                int heroResId = heroTab.IconResId;
                int heroQuality = (int)_dtMaze.AssistInfo[i].Quality;
                int heroLevel = _dtMaze.AssistInfo[i].Level;
                int starCount = (int)_dtMaze.AssistInfo[i].Star;
                int fightPower = _dtMaze.AssistInfo[i].FightValue;
                int attackRange = heroTab.AttackRange;
                int standPos = heroTab.StandPosition;
                int chooseVoiceId = heroTab.ChooseVoice;
                bool isFriend = _dtFriends.IsFriend(charId);
                // Since index started at Count and rises by one per wrapper added, the wrapper
                // just added sits at this index.
                _readyHeroWrapperList[index].FillData(this, heroId, heroResId, heroQuality, heroLevel, starCount, fightPower, attackRange, standPos, chooseVoiceId, true, isFriend, charId, charName);
                _readyHeroWrapperList[index].UnSelect();
            }
        }

        private void FillFightHeroWrapper()
        {
            int hero1 = -1;
            int hero2 = -1;
            int hero3 = -1;
            int hero4 = -1;
            int hero5 = -1;
            int hero6 = -1;
            int hero7 = -1;
            int hero8 = -1;
            int hero9 = -1;
            int hero10 = -1;
            // The first ten stored ids go to hero1..hero10 in order, and slots without an id stay
            // -1. For example, a stored list of seven ids leaves hero8 to hero10 at -1.
            for (int i = 0; i < LJUIDataMaze.Instance.FightHeroId.Count; i++)
            {
                int heroId = LJUIDataMaze.Instance.FightHeroId[i];
                if (i == 0)
                {
                    hero1 = heroId;
                }
                if (i == 1)
                {
                    hero2 = heroId;
                }
                if (i == 2)
                {
                    hero3 = heroId;
                }
                if (i == 3)
                {
                    hero4 = heroId;
                }
                if (i == 4)
                {
                    hero5 = heroId;
                }
                if (i == 5)
                {
                    hero6 = heroId;
                }
                if (i == 6)
                {
                    hero7 = heroId;
                }
                if (i == 7)
                {
                    hero8 = heroId;
                }
                if (i == 8)
                {
                    hero9 = heroId;
                }
                if (i == 9)
                {
                    hero10 = heroId;
                }
            }

            // DiscardHero sets ids that are no longer valid to -1 and packs each group of five to
            // the front. For example, [7, -1, 9, -1, 3] becomes [7, 9, 3, -1, -1].
            DiscardHero(ref hero1, ref hero2, ref hero3, ref hero4, ref hero5);
            DiscardHero(ref hero6, ref hero7, ref hero8, ref hero9, ref hero10);
            // The list is rebuilt below: every candidate not matched to one of the first five ids
            // is added to BackupFighterID.
            BackupFighterID.Clear();

            for (int i = 0; i < _readyHeroWrapperList.Count; i++)
            {
                LJReadyHeroWrapper heroWrapper = _readyHeroWrapperList[i];
                bool isAssist = heroWrapper.IsAssist;
                int heroId = heroWrapper.HeroId;
                string charId = heroWrapper.CharId;
                // Matching is by hero id only. Seats are filled directly without animation, and
                // SeatIndex is set on the candidate so later clicks know where it sits.
                if (heroId == hero1)
                {
                    FillSeat(0, heroId, charId);
                    heroWrapper.SeatIndex = 0;
                    heroWrapper.Select();
                }
                else if (heroId == hero2)
                {
                    FillSeat(1, heroId, charId);
                    heroWrapper.SeatIndex = 1;
                    heroWrapper.Select();
                }
                else if (heroId == hero3)
                {
                    FillSeat(2, heroId, charId);
                    heroWrapper.SeatIndex = 2;
                    heroWrapper.Select();
                }
                else if (heroId == hero4)
                {
                    FillSeat(3, heroId, charId);
                    heroWrapper.SeatIndex = 3;
                    heroWrapper.Select();
                }
                else if (heroId == hero5)
                {
                    FillSeat(4, heroId, charId);
                    heroWrapper.SeatIndex = 4;
                    heroWrapper.Select();
                }
                else
                {
                    BackupFighterID.Add(heroId);
                }
            }
            UpdateFightPower();
        }

        //显示勾选道具宝具后的效果
        public void SetPropValue(out bool Prop1, out bool Prop2)
        {
            // This counts bag entries of type BattleItem, not item quantities.
            Prop1 = false;
            Prop2 = false;
            int battleItemNum = 0;
            for (int i = 0; i < _playerMe.BagItems.Count; ++i)
            {
                LJDtBagItem item = _playerMe.BagItems[i];
                if (item.ResType == Cymevel.MercenarySoldier2.Protocols.LJItemTypeEnum.BattleItem)
                {
                    battleItemNum++;
                }
            }
            // The flags matter only for an empty slot, because LJPropsWrapper.FillData ignores
            // them otherwise. With no battle items both are false; with two or more both are true.
            // With exactly one entry and slot 1 holding it, Prop2 becomes false, so empty slot 2
            // gets no add tween.
            if (battleItemNum >= 1)
            {
                Prop1 = true;
                Prop2 = true;
            }
            if (battleItemNum == 1)
            {
                if (LJUIDataProps.Instance.CurSelectProp1ItemId != 0)
                {
                    Prop2 = false;
                }
                if (LJUIDataProps.Instance.CurSelectProp2ItemId != 0)
                {
                    Prop1 = false;
                }
            }
        }

        private void FillDropsWrapper()
        {
            NGUITools.SetActiveSelf(_goProps, true);
            // A selection whose bag item is gone, so that GetBagItem returns null, is reset to 0.
            // Every other check treats 0 as an empty slot.
            LJDtBagItem item1 = _playerMe.GetBagItem(LJUIDataProps.Instance.CurSelectProp1ItemId);
            if (item1 == null)
            {
                LJUIDataProps.Instance.CurSelectProp1ItemId = 0;
            }
            LJDtBagItem item2 = _playerMe.GetBagItem(LJUIDataProps.Instance.CurSelectProp2ItemId);
            if (item2 == null)
            {
                LJUIDataProps.Instance.CurSelectProp2ItemId = 0;
            }

            bool Prop1;
            bool Prop2;
            SetPropValue(out Prop1, out Prop2);

            _props1.FillData(LJUIDataProps.Instance.CurSelectProp1ItemId, Prop1);
            _props2.FillData(LJUIDataProps.Instance.CurSelectProp2ItemId, Prop2);
            // The lock is applied after FillData because FillData reactivates an empty slot's add
            // button. The locked branch then hides both add buttons again.
            if (LJHelperCheckOpen.Instance.CheckIsOpenJustRet(Cymevel.MercenarySoldier2.Protocols.LJFunTypeEnum.ItemMerge))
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

        //-------------------------------
        private void OnReadyHeroBtnClick(object obj)
        {
            // userData holds the candidate's list index as text.
            LJUIButton btn = obj as LJUIButton;
            if (btn == null)
            {
                return;
            }

            int buttonId = Convert.ToInt32(btn.userData);
            OnReadyHeroBtnClickInternal(buttonId);

        }

        private void OnFightHeroBtnClick(object obj)
        {
            LJUIButton btn = obj as LJUIButton;
            if (btn == null)
            {
                return;
            }

            int buttonId = Convert.ToInt32(btn.userData);
            OnFightHeroBtnClickInternal(buttonId);
        }

        private void OnNextBtnClick(object obj)
        {
            // Start requires all five team-one seats to be filled; team two may be partial or
            // empty.
            if (!CheckTeam0SeatIsFull())
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.NeedFiveMainHeroInFightTeam, string.Empty);
                return;
            }
            SendFightMessage();
        }

        private void SendFightMessage()
        {
            LJUIDataMaze.Instance.FightHeroId.Clear();
            // BackupFighterID's first five entries go into the HeroId of seats 5–9 in order, and
            // entries past the fifth fail the bound check. For example, backups [11, 12] set seats
            // 5 and 6, and seats 7–9 keep their own HeroId.
            for (int i = 0; i < BackupFighterID.Count; i++)
            {
                if (i + MaxFightHero / 2 < _fightHeroWrapperList.Count)
                {
                    _fightHeroWrapperList[i + MaxFightHero / 2].HeroId = BackupFighterID[i];
                }
            }
            // FightHeroId becomes the seat ids in seat order, skipping any seat whose HeroId is
            // not above 0.
            for (int i = 0; i < _fightHeroWrapperList.Count; i++)
            {
                LJFightHeroWrapper heroWrapper = _fightHeroWrapperList[i];
                if (heroWrapper.HeroId > 0)
                {
                    LJUIDataMaze.Instance.FightHeroId.Add(heroWrapper.HeroId);
                }
            }

            // The sort must come after the rebuild, since it reads FightHeroId and then replaces
            // its contents.
            SortHero();
            // Only a dungeons battle is notified. For any other battle type the cast yields null,
            // and just the hide message is sent.
            LJDungeonsBattle battle = LJBattle.Instance as LJDungeonsBattle;
            if (battle != null)
            {
                battle.ClickSelectFighter();
            }

            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIHide((int)LJUIDefine.PanelId.MazeFightChoice));
        }

        //发送战斗排布
        private void SortHero()
        {
            // The first five ids (index 0–4) form team one and the rest form team two. Each group
            // is sorted by StandPosition from the hero table and written back with team one first.
            List<HeroWrapper> fightSeatOne = new List<HeroWrapper>();
            List<HeroWrapper> fightSeatTwo = new List<HeroWrapper>();
            for (int i = 0; i < LJUIDataMaze.Instance.FightHeroId.Count; i++)
            {
                HeroWrapper hw = new HeroWrapper();
                hw.HeroId = LJUIDataMaze.Instance.FightHeroId[i];
                hw.StandPosition = LJUIUtils.Instance.GetHeroTab(hw.HeroId).StandPosition;
                if (i <= 4)
                {
                    fightSeatOne.Add(hw);
                }
                else
                {
                    fightSeatTwo.Add(hw);
                }
            }
            if (fightSeatOne.Count != 0)
            {
                // List.Sort is not a stable sort, so heroes with equal StandPosition may change
                // their relative order.
                fightSeatOne.Sort(delegate (HeroWrapper hero1, HeroWrapper hero2){
                    return hero1.StandPosition.CompareTo(hero2.StandPosition);
                });
            }
            if (fightSeatTwo.Count != 0)
            {
                fightSeatTwo.Sort(delegate (HeroWrapper hero1, HeroWrapper hero2){
                    return hero1.StandPosition.CompareTo(hero2.StandPosition);
                });
            }
            LJUIDataMaze.Instance.FightHeroId.Clear();
            for (int i = 0; i < fightSeatOne.Count; i++)
            {
                LJUIDataMaze.Instance.FightHeroId.Add(fightSeatOne[i].HeroId);
            }
            for (int i = 0; i < fightSeatTwo.Count; i++)
            {
                LJUIDataMaze.Instance.FightHeroId.Add(fightSeatTwo[i].HeroId);
            }
        }

        private void OnBackBtnClick(object obj)
        {
            // 隐藏自己，是显示迷宫选择面板
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.MazeFightChoice);
            // After hiding itself, the panel shows the maze mission panel.
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.MazeShowMission, true, false, false);
        }

        private void OnTabChange(object obj) //职业选择
        {
            // The cast assumes the message object is the tab itself.
            LJUITab tab = (LJUITab)obj;
            int index = tab.GetSelectedIndex();

            if (_selectedTabIndex != index)
            {
                _selectedTabIndex = index;

                // Indexes 0–4 pass straight through as the filter type: 0 shows own heroes, 4
                // shows assist heroes, and 1–3 show own heroes by attack range.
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
                    OnSelectHeroTab(4);
                }
            }
        }

        private void OnTeamChange(object obj) // 组队选择
        {
            LJUITab tab = (LJUITab)obj;
            int index = tab.GetSelectedIndex();

            if (_selectedTeamIndex != index)
            {
                _selectedTeamIndex = index;

                // Team tab index 0 or 1 maps to OnSelectTeamTab's team number 1 or 2.
                if (_selectedTeamIndex == 0)
                {
                    OnSelectTeamTab(1);
                }
                if (_selectedTeamIndex == 1)
                {
                    OnSelectTeamTab(2);
                }
            }
        }

        //打开宝具选择面板
        private void OnProps1ChangeBtnClick(object obj)
        {
            // The lock state lives only in ImgLock's visibility, which FillDropsWrapper sets from
            // the ItemMerge open check. When locked, the error shows the level at which the
            // function opens.
            if (_props1.IsLock())
            {
                int openLevel = LJHelperCheckOpen.Instance.GetOpenLevel(Cymevel.MercenarySoldier2.Protocols.LJFunTypeEnum.ItemMerge);
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.IntensifyPropLock, openLevel.ToString());
                return;
            }
            // Records that the choice is for slot 1 before the choice panel opens.
            LJUIDataProps.Instance.PrepChoosePropIndex = 1;
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.FightPropChoice, true, true, false);
        }

        private void OnProps2ChangeBtnClick(object obj)
        {
            if (_props2.IsLock())
            {
                int openLevel = LJHelperCheckOpen.Instance.GetOpenLevel(Cymevel.MercenarySoldier2.Protocols.LJFunTypeEnum.ItemMerge);
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.IntensifyPropLock, openLevel.ToString());
                return;
            }
            LJUIDataProps.Instance.PrepChoosePropIndex = 2;
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.FightPropChoice, true, true, false);
        }

        private void OnProps1ReduceBtnClick(object obj)
        {
            if (_props1.IsLock())
            {
                return;
            }

            // Both slots are refilled because SetPropValue's flag for one slot depends on whether
            // the other slot holds an item.
            LJUIDataProps.Instance.CurSelectProp1ItemId = 0;

            bool Prop1;
            bool Prop2;
            SetPropValue(out Prop1, out Prop2);

            _props1.FillData(LJUIDataProps.Instance.CurSelectProp1ItemId, Prop1);
            _props2.FillData(LJUIDataProps.Instance.CurSelectProp2ItemId, Prop2);
        }

        private void OnProps2ReduceBtnClick(object obj)
        {
            if (_props2.IsLock())
            {
                return;
            }

            LJUIDataProps.Instance.CurSelectProp2ItemId = 0;

            bool Prop1;
            bool Prop2;
            SetPropValue(out Prop1, out Prop2);

            _props1.FillData(LJUIDataProps.Instance.CurSelectProp1ItemId, Prop1);
            _props2.FillData(LJUIDataProps.Instance.CurSelectProp2ItemId, Prop2);
        }

        private void OnReadyHeroBtnClickInternal(int buttonId)
        {
            // buttonId indexes the candidate list. The checks below run in order, and the first
            // one that fails shows its error and ends the click.
            LJReadyHeroWrapper heroWrapper = _readyHeroWrapperList[buttonId];
            int heroId = heroWrapper.HeroId;
            string charId = heroWrapper.CharId;
            bool isAssist = heroWrapper.IsAssist;
            // 第二队需要第一队已满
            if (_selectedTeamIndex == 1 && !CheckTeam0SeatIsFull())
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.NeedFiveMainHeroInFightTeam, string.Empty);
                return;
            }

            // 检查是否满足开放等级限制
            int needOpenLevel = LJUIUtils.Instance.GetHeroTab(heroId).FightLevel;
            // The level gate and the team-two gate both run before the seated check, so they apply
            // to removing a hero as well as to adding one.
            if (_playerMe.Level < needOpenLevel)
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.HeroLevelNotReach, needOpenLevel.ToString());
                return;
            }

            // An own hero can be added only while fewer than 8 own heroes are seated across both
            // teams. A seated hero skips this check, so removing is always allowed.
            if (!isAssist && heroWrapper.SeatIndex < 0 && GetMyFightHeroNum() >= 8)
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.MazeFightMainHeroMax, string.Empty);
                return;
            }

            int seatIndex = heroWrapper.SeatIndex;
            if (seatIndex >= 0)
            {
                // 从出战位置退出
                if (_selectedTeamIndex == 0 && seatIndex >= 5)
                {
                    // A seated hero can be removed only while its own team is selected. A click on
                    // the other team's seated hero does nothing.
                    return;
                }
                if (_selectedTeamIndex == 1 && seatIndex < 5)
                {
                    return;
                }

                // After a hero leaves, the heroes on later seats shift one seat lower. The loop
                // goes in ascending order so each vacated seat is refilled by the next hero. For
                // example, with A to E on seats 0–4, removing B moves C from 2 to 1, D from 3 to 2
                // and E from 4 to 3.
                heroWrapper.MoveLeave();
                BackupFighterID.Add(heroId);
                if (_selectedTeamIndex == 0)
                {
                    for (int i = seatIndex + 1; i < 5; i++)
                    {
                        LJReadyHeroWrapper right = GetSeatHeroWrapper(i);
                        if (right != null)
                        {
                            right.MoveRight();
                        }
                    }
                }
                if (_selectedTeamIndex == 1)
                {
                    // For team two the shift runs up to seat 9, the last seat.
                    for (int i = seatIndex + 1; i < MaxFightHero; i++)
                    {
                        LJReadyHeroWrapper right = GetSeatHeroWrapper(i);
                        if (right != null)
                        {
                            right.MoveRight();
                        }
                    }
                }
                return;
            }
            // 加入出战位置
            if (_selectedTeamIndex == 0 && CheckTeam0SeatIsFull())
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.MazeFireHeroMax, string.Empty);
                return;
            }
            if (_selectedTeamIndex == 1 && CheckTeam1SeatIsFull())
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.MazeFireHeroMax, string.Empty);
                return;
            }
            // 检查出战英雄是否已达到数量限制
            if (isAssist && GetAssistFightHeroNum() >= LJUIUtils.Instance.GetGameMasterTab().FriendCount)
            {
                // Reached when the number of seated assist heroes across both teams already equals
                // the game master FriendCount.
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.AssitHeroIsMax, string.Empty);
                return;
            }

            // 检查是否已有好友英雄已上阵
            if (CheckHasSameFightHero(heroId, charId))
            {
                // Reached when a hero with the same id but a different owner is already seated.
                // Without this check, two copies of one hero could be seated.
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.AssitHeroIsEnter, string.Empty);
                return;
            }

            // 按照站位排序插入
            if (_selectedTeamIndex == 0)
            {
                // Insertion keeps stand-position order. Heroes from the target seat onward move
                // one seat higher, walking from the last seat down so no two heroes share a seat
                // along the way. For example, with seats 0–2 at positions 1, 3 and 5, a new
                // position-2 hero gets index 1: seat 2 moves to 3, seat 1 to 2, and the new hero
                // enters seat 1.
                int suitableIndex = GetTeam0SuitableSeatIndex(heroId);
                for (int i = _seatPosition.Count - 1; i >= suitableIndex; i--)
                {
                    LJReadyHeroWrapper heroWrapperExist = GetSeatHeroWrapper(i);
                    // The i < 5 condition keeps team-two heroes from being shifted by a team-one
                    // insert.
                    if (heroWrapperExist != null && i < 5)
                    {
                        heroWrapperExist.MoveLeft();
                    }
                }
                heroWrapper.MoveEnter(suitableIndex);
                // Only a team-one entry takes the id out of BackupFighterID.
                BackupFighterID.Remove(heroId);
            }
            if (_selectedTeamIndex == 1)
            {
                int suitableIndex = GetTeam1SuitableSeatIndex(heroId);
                for (int i = _seatPosition.Count - 1; i >= suitableIndex; i--)
                {
                    LJReadyHeroWrapper heroWrapperExist = GetSeatHeroWrapper(i);
                    // The i >= 5 condition keeps the shift inside team two.
                    if (heroWrapperExist != null && i >= 5)
                    {
                        heroWrapperExist.MoveLeft();
                    }
                }
                heroWrapper.MoveEnter(suitableIndex);
            }
        }

        private void OnFightHeroBtnClickInternal(int buttonId)
        {
            // The seat button's userData is the seat index itself.
            int seatIndex = buttonId;
            LJReadyHeroWrapper heroWrapper = GetSeatHeroWrapper(seatIndex);
            if (heroWrapper != null)
            {
                heroWrapper.MoveLeave();
                BackupFighterID.Add(heroWrapper.HeroId);
                // The team that closes the gap is chosen from _selectedTeamIndex, not from the
                // clicked seat's number.
                if (_selectedTeamIndex == 0)
                {
                    for (int i = seatIndex + 1; i < _seatPosition.Count; i++)
                    {
                        LJReadyHeroWrapper right = GetSeatHeroWrapper(i);
                        if (right != null && i < 5)
                        {
                            right.MoveRight();
                        }
                    }
                }
                if (_selectedTeamIndex == 1)
                {
                    for (int i = seatIndex + 1; i < _seatPosition.Count; i++)
                    {
                        LJReadyHeroWrapper right = GetSeatHeroWrapper(i);
                        if (right != null && i >= 5)
                        {
                            right.MoveRight();
                        }
                    }
                }

            }
        }

        // 显示隐藏不同的tab
        private void OnSelectHeroTab(int type)
        {
            // Returns early when player data has not arrived yet.
            if (_playerMe == null)
            {
                return;
            }

            // type == 0 表示只保留 主宴厅 的英雄
            // type == 4 表示只保留 好友宴厅 的英雄
            // type == 5 表示全显示
            // 其他表示根据不同的职业显示不同的英雄
            for (int i = 0; i < _readyHeroWrapperList.Count; i++)
            {
                if (type == 0)
                {
                    if (!_readyHeroWrapperList[i].IsAssist)
                    {
                        _scrollListHero.ShowItem(i);
                    }
                    else
                    {
                        _scrollListHero.HideItem(i);
                    }
                }
                else if (type == 4)
                {
                    if (_readyHeroWrapperList[i].IsAssist)
                    {
                        _scrollListHero.ShowItem(i);
                    }
                    else
                    {
                        _scrollListHero.HideItem(i);
                    }
                }
                else if (type == 5)
                {
                    _scrollListHero.ShowItem(i);
                }
                else
                {
                    // Class tabs show only own heroes whose AttackRange equals the tab type;
                    // assist heroes never appear under them.
                    if (_readyHeroWrapperList[i].AttackRange == type && !_readyHeroWrapperList[i].IsAssist)
                    {
                        _scrollListHero.ShowItem(i);
                    }
                    else
                    {
                        _scrollListHero.HideItem(i);
                    }
                }
            }
            // The layout is refreshed once, after all the show and hide calls.
            _scrollListHero.RefreshLayoutNoDelay();
        }

        private void OnSelectTeamTab(int teamIndex)
        {
            if (teamIndex == 1)
            {
                NGUITools.SetActive(_goTema1, true);
                NGUITools.SetActive(_goTema2, false);
            }
            if (teamIndex == 2)
            {
                NGUITools.SetActive(_goTema1, false);
                NGUITools.SetActive(_goTema2, true);
            }
        }


        protected Vector3 GetSeatWorldPositon(int seatIndex)
        {
            // A seat's world position is where a flying copy starts or ends.
            return _seatPosition[seatIndex].position;
        }

        protected LJReadyHeroWrapper GetReadyHeroWrapper(int heroId)
        {
            for (int i = 0; i < _readyHeroWrapperList.Count; i++)
            {
                LJReadyHeroWrapper hero = _readyHeroWrapperList[i];
                // Matches by id only, so when two owners share a hero id, the first listed wrapper
                // is returned.
                if (hero.HeroId == heroId)
                {
                    return hero;
                }
            }
            return null;
        }

        protected LJReadyHeroWrapper GetReadyHeroWrapper(int heroId, string charId)
        {
            for (int i = 0; i < _readyHeroWrapperList.Count; i++)
            {
                LJReadyHeroWrapper hero = _readyHeroWrapperList[i];
                // Matches by both id and owner, which tells apart the same hero lent by different
                // owners.
                if (hero.HeroId == heroId && hero.CharId == charId)
                {
                    return hero;
                }
            }
            return null;
        }

        protected LJReadyHeroWrapper GetSeatHeroWrapper(int seatIndex)
        {
            for (int i = 0; i < _readyHeroWrapperList.Count; i++)
            {
                LJReadyHeroWrapper hero = _readyHeroWrapperList[i];
                // The click rules keep at most one candidate per seat, so the first match is that
                // seat's hero. Null means the seat is empty.
                if (hero.SeatIndex == seatIndex)
                {
                    return hero;
                }
            }
            return null;
        }

        protected void ClearAllFightHeroWrapper()
        {
            for (int i = 0; i < _fightHeroWrapperList.Count; i++)
            {
                _fightHeroWrapperList[i].Clear();
            }
        }

        /// <summary>
        /// Clears every seat carrying this id. The move methods call it before filling a new seat,
        /// so a hero is never shown on two seats at once.
        /// </summary>
        protected void ClearFightHeroWrapper(int heroId)
        {
            for (int i = 0; i < _fightHeroWrapperList.Count; i++)
            {
                LJFightHeroWrapper hero = _fightHeroWrapperList[i];
                if (hero.HeroId == heroId)
                {
                    hero.Clear();
                }
            }
        }

        protected void UpdateFightPower()
        {
            int power = 0;
            for (int i = 0; i < _readyHeroWrapperList.Count; i++)
            {
                int seatIndex = _readyHeroWrapperList[i].SeatIndex;
                if (seatIndex >= 0 && seatIndex <= 5)
                {
                    power += _readyHeroWrapperList[i].FightPower;
                }
            }
        }

        protected LJFightHeroWrapper FillSeat(int seatIndex, int heroId, string charId)
        {
            // Display data is copied from the candidate found by id and owner. The seat wrapper is
            // filled and activated here, and the animation paths hide it again until their copy
            // lands.
            LJFightHeroWrapper heroWrapper = _fightHeroWrapperList[seatIndex];
            LJReadyHeroWrapper heroWrapperExist = GetReadyHeroWrapper(heroId, charId);
            int heroIconId = heroWrapperExist.HeroIconId;
            int heroQuality = heroWrapperExist.HeroQuality;
            int level = heroWrapperExist.HeroLevel;
            int starCount = heroWrapperExist.StarCount;
            bool isAssist = heroWrapperExist.IsAssist;
            bool isFriend = heroWrapperExist.IsFriend;
            heroWrapper.FillData(this, heroId, heroIconId, heroQuality, level, starCount, isAssist, isFriend, charId);
            return heroWrapper;
        }

        protected void SetSeatVisible(int seatIndex, bool visible)
        {
            LJFightHeroWrapper heroWrapper = _fightHeroWrapperList[seatIndex];
            heroWrapper.SetVisible(visible);
        }

        protected void PlayVoice(int soundId)
        {
            // The first request for a voice loads it and plays it in the load callback. Later
            // requests play the cached sound directly.
            if (_heroVoice.ContainsKey(soundId))
            {
                _heroVoice[soundId].Play();
            }
            else
            {
                LJSound voice = new LJSound();
                voice.Load(soundId, delegate
                {
                    voice.Play();
                });

                _heroVoice.Add(soundId, voice);
            }
        }


        //好友出战英雄的人数
        private int GetAssistFightHeroNum()
        {
            int num = 0;
            for (int i = 0; i < _readyHeroWrapperList.Count; i++)
            {
                // A hero counts as seated when its SeatIndex is not -1, in either team.
                if (_readyHeroWrapperList[i].IsAssist && _readyHeroWrapperList[i].SeatIndex != -1)
                {
                    num++;
                }
            }
            return num;
        }

        //自己出战英雄的人数
        private int GetMyFightHeroNum()
        {
            int num = 0;
            for (int i = 0; i < _readyHeroWrapperList.Count; i++)
            {
                if (!_readyHeroWrapperList[i].IsAssist && _readyHeroWrapperList[i].SeatIndex != -1)
                {
                    num++;
                }
            }
            return num;
        }

        private bool CheckHasSameFightHero(int heroId, string charId)
        {
            bool hasSame = false;
            for (int i = 0; i < _readyHeroWrapperList.Count; i++)
            {
                // True when a hero with this id is seated under a different owner id.
                if (_readyHeroWrapperList[i].HeroId == heroId && _readyHeroWrapperList[i].CharId != charId && _readyHeroWrapperList[i].SeatIndex != -1)
                {
                    hasSame = true;
                    break;
                }
            }
            return hasSame;
        }

        private bool CheckTeam0SeatIsEmpty()
        {
            return CheckTeam0ValidSeatCount() == 0;
        }

        private bool CheckTeam1SeatIsEmpty()
        {
            return CheckTeam1ValidSeatCount() == 0;
        }

        private bool CheckTeam0SeatIsFull()
        {
            // A team counts as full at exactly five seated heroes.
            return CheckTeam0ValidSeatCount() == 5;
        }
        private bool CheckTeam1SeatIsFull()
        {
            return CheckTeam1ValidSeatCount() == 5;
        }

        private int CheckTeam0ValidSeatCount()
        {
            int num = 0;
            for (int i = 0; i < _readyHeroWrapperList.Count; i++)
            {
                LJReadyHeroWrapper heroWrapper = _readyHeroWrapperList[i];
                if (heroWrapper.SeatIndex != -1 && heroWrapper.SeatIndex < 5)
                {
                    num++;
                }
            }
            return num;
        }

        private int CheckTeam1ValidSeatCount()
        {
            int num = 0;
            for (int i = 0; i < _readyHeroWrapperList.Count; i++)
            {
                LJReadyHeroWrapper heroWrapper = _readyHeroWrapperList[i];
                if (heroWrapper.SeatIndex != -1 && heroWrapper.SeatIndex >= 5)
                {
                    num++;
                }
            }
            return num;
        }

        private int GetTeam0SuitableSeatIndex(int heroId)
        {
            // Returns the first empty seat, or the first seated hero with a strictly higher
            // StandPosition, so a newcomer goes after heroes with an equal position. For example,
            // seats at positions 2, 2 and 4 with a new position-2 hero return seat 2.
            for (int i = 0; i < 5; i++)
            {
                LJReadyHeroWrapper heroWrapper = GetSeatHeroWrapper(i);
                if (heroWrapper == null)
                {
                    return i;
                }
                LJReadyHeroWrapper heroToAdd = GetReadyHeroWrapper(heroId);
                if (heroToAdd.StandPosition < heroWrapper.StandPosition)
                {
                    return i;
                }
            }
            // Returns 0 when all five seats hold lower or equal positions. The caller reaches this
            // only after checking that team one is not full.
            return 0;
        }

        private int GetTeam1SuitableSeatIndex(int heroId)
        {
            // Same search as for team one, but over seats 5–9.
            for (int i = 5; i < MaxFightHero; i++)
            {
                LJReadyHeroWrapper heroWrapper = GetSeatHeroWrapper(i);
                if (heroWrapper == null)
                {
                    return i;
                }
                LJReadyHeroWrapper heroToAdd = GetReadyHeroWrapper(heroId);
                if (heroToAdd.StandPosition < heroWrapper.StandPosition)
                {
                    return i;
                }
            }
            return 0;
        }

        //修正战斗排序
        private void DiscardHero(ref int hero1, ref int hero2, ref int hero3, ref int hero4, ref int hero5)
        {
            // Ids that are neither own heroes nor assist heroes become -1 before the group is
            // packed.
            if (hero1 != -1 && !CheckHeroIsValid(hero1))
            {
                hero1 = -1;
            }
            if (hero2 != -1 && !CheckHeroIsValid(hero2))
            {
                hero2 = -1;
            }
            if (hero3 != -1 && !CheckHeroIsValid(hero3))
            {
                hero3 = -1;
            }
            if (hero4 != -1 && !CheckHeroIsValid(hero4))
            {
                hero4 = -1;
            }
            if (hero5 != -1 && !CheckHeroIsValid(hero5))
            {
                hero5 = -1;
            }

            // Each pass shifts later ids forward into each gap it meets. Four passes are enough to
            // move every -1 to the end of the five slots.
            for (int i = 1; i < 5; i++) //4次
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

        private bool CheckHeroIsValid(int heroId)
        {
            //自己的英雄
            bool isValid = false;
            // The result is true when the id is in the player's hero list or in the assist list.
            for (int i = 0; i < _playerMe.Heros.Count; i++)
            {
                if (_playerMe.Heros[i].Id == heroId)
                {
                    //不是自己，那可能就是好友的英雄.
                    if (!IsMazeAssistHero(heroId))
                    {
                        isValid = true;
                        break;
                    }
                }
            }
            //好友的英雄
            if (!isValid)
            {
                if (IsMazeAssistHero(heroId))
                {
                    isValid = true;
                }
            }
            return isValid;
        }



        //英雄 UI 包装
        protected class LJReadyHeroWrapper
        {
            /// <summary>
            /// Durations passed to LJUIActionUtils.MoveIconAction for entering a seat, leaving a
            /// seat and shifting sideways.
            /// </summary>
            private const float MoveEnterSpeed = 0.3f;
            private const float MoveLeaveSpeed = 0.2f;
            private const float MoveSideSpeed = 0.3f;
            private const float AlphaSpeed = 0.1f;

            public int HeroId;
            public int HeroIconId;
            public int HeroQuality;
            public int HeroLevel;
            public int StarCount;
            public int FightPower;
            public int AttackRange;
            public int StandPosition;
            public int ChooseVoiceId;
            public bool IsAssist;
            public bool IsFriend;
            public string CharId;
            public string CharName;

            public GameObject Go;
            public LJUILabel LabelLevel;
            public LJUILabel LabelAssistName;
            public LJUIImage IconPhoto;
            public LJUIImage IconQuality;
            public LJUIImage IconSelected;
            public LJUIImage IconGrayBg;
            public LJUIImage IconAssistSign;
            public LJUIImage IconFriendSign;
            public LJUIImage[] IconStar = new LJUIImage[5];
            public LJUISound SoundHeroClick;
            public string TableName;

            public int SeatIndex
            {
                get
                {
                    return _seatIndex;
                }
                set
                {
                    _seatIndex = value;
                }
            }
            /// <summary>
            /// -1 means not seated; 0–4 is a team-one seat and 5–9 a team-two seat.
            /// </summary>
            private int _seatIndex = -1;

            /// <summary>
            /// Records which move is in flight, so that OnMoveOver can choose the matching
            /// finishing step.
            /// </summary>
            private AnimState _animState;
            private LJUIPanelMazeFightChoice _panel;
            /// <summary>
            /// The flying copy of Go. It is null when no animation runs, and it is reused from its
            /// current position if a new move starts before the last one finished.
            /// </summary>
            private GameObject _copy;

            public void FillData(LJUIPanel panel, int heroId, int heroIconId, int heroQuality, int heroLevel, int starCount,
                int fightPower, int attackRange, int standPosition, int chooseVoiceId, bool isAssist, bool isFriend, string charId, string charName)
            {
                // The panel is stored so the move methods can fill, clear and position seats and
                // play voices.
                _panel = panel as LJUIPanelMazeFightChoice;

                HeroId = heroId;
                HeroIconId = heroIconId;
                HeroQuality = heroQuality;
                HeroLevel = heroLevel;
                StarCount = starCount;
                FightPower = fightPower;
                AttackRange = attackRange;
                StandPosition = standPosition;
                ChooseVoiceId = chooseVoiceId;
                IsAssist = isAssist;
                IsFriend = isFriend;
                CharId = charId;
                CharName = charName;

                int butttonPosition = 0;
                // butttonPosition is this hero's index in FightHeroId and defaults to 0 when the
                // hero is absent. The owner name shows only for an assist hero below index 5. For
                // example, an assist hero at index 6 has its name hidden, while one missing from
                // the list shows it.
                for (int i = 0; i < LJUIDataMaze.Instance.FightHeroId.Count; i++)
                {
                    if (LJUIDataMaze.Instance.FightHeroId[i] == heroId)
                    {
                        butttonPosition = i;
                        break;
                    }
                }

                if (IsAssist && butttonPosition < 5)
                {
                    LabelAssistName.Visible = true;
                    LabelAssistName.SetText(charName, 0);
                    IconAssistSign.Visible = false;
                    IconFriendSign.Visible = isFriend;
                }
                else
                {
                    LabelAssistName.Visible = false;
                    IconAssistSign.Visible = false;
                    IconFriendSign.Visible = false;
                }


                // 英雄信息
                LabelLevel.SetText(heroLevel.ToString(), 0);
                IconPhoto.SetIcon(heroIconId);
                IconQuality.SetSpriteByName("UINewIconHeroQuality" + heroQuality);
                UnSelect();

                // Star i is visible when i + 1 is at most starCount, so three stars shows the
                // first three images.
                for (int i = 0; i < 5; i++)
                {
                    LJUIImage star = IconStar[i];
                    if (star != null)
                    {
                        if ((i + 1) <= starCount)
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
            }




            public LJReadyHeroWrapper()
            {

            }


            /// <summary>
            /// The gray background is toggled together with the select mark, but only the select
            /// mark is null-checked.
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

            public void Release()
            {
                _panel = null;
                _copy = null;
                Go = null;
                LabelLevel = null;
                LabelAssistName = null;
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
                if (IconAssistSign != null)
                {
                    IconAssistSign.Destroy();
                    IconAssistSign = null;
                }
                if (IconFriendSign != null)
                {
                    IconFriendSign.Destroy();
                    IconFriendSign = null;
                }
                for (int i = 0; i < IconStar.Length; i++)
                {
                    IconStar[i].Destroy();
                    IconStar[i] = null;
                }
                IconStar = null;
                SoundHeroClick = null;
            }


            /// <summary>
            /// The copy starts at the list item's position and flies to the seat. The seat is
            /// filled at once but hidden until OnMoveOver shows it, so during the flight only the
            /// copy is visible.
            /// </summary>
            public void MoveEnter(int seatIndex)
            {
                if (_copy == null)
                {
                    _copy = UIUtils.CopyObject(Go);
                    Transform tx_out = Go.transform.FindChild("Tx_Ui_Getout");
                    // Tx_Ui_Getout is turned on for both the original and the copy. OnMoveOver
                    // turns the original's off again once the copy has landed.
                    tx_out.gameObject.SetActive(true);
                    Transform tx_out2 = _copy.transform.FindChild("Tx_Ui_Getout");
                    tx_out2.gameObject.SetActive(true);
                    HideCopyObjectSomthing(_copy);
                }
                Select();
                _seatIndex = seatIndex;
                _animState = AnimState.MoveEnter;
                _panel.FillSeat(_seatIndex, HeroId, CharId);
                _panel.SetSeatVisible(_seatIndex, false);
                Vector3 start = _copy.transform.position;
                Vector3 end = _panel.GetSeatWorldPositon(seatIndex);
                LJUIActionUtils.MoveIconAction(_copy, start, end, MoveEnterSpeed, OnMoveOver);
                // Plays the hero's choose-voice through the panel's cache on every entry.
                _panel.PlayVoice(ChooseVoiceId);
            }


            public void MoveLeave()
            {
                if (_copy == null)
                {
                    _copy = UIUtils.CopyObject(Go);
                    // A new copy starts at the current seat, so _seatIndex must be read here
                    // before it is set to -1 below.
                    _copy.transform.position = _panel.GetSeatWorldPositon(_seatIndex);
                    HideCopyObjectSomthing(_copy);
                }
                UnSelect();
                _seatIndex = -1;
                _animState = AnimState.MoveLeave;
                // The seat is cleared immediately, and the copy then flies back to the list item.
                _panel.ClearFightHeroWrapper(HeroId);

                Vector3 start = _copy.transform.position;
                Vector3 end = Go.transform.position;
                LJUIActionUtils.MoveIconAction(_copy, start, end, MoveLeaveSpeed, OnMoveOver);
                if (SoundHeroClick != null)
                {
                    SoundHeroClick.Play();
                }
            }


            public void MoveLeft()
            {
                // MoveLeft moves the hero one seat higher. It refuses when the hero is unseated or
                // at seat 4, so team one never spills into seat 5.
                if (_seatIndex == -1 || _seatIndex == 4)
                {
                    return;
                }

                if (_copy == null)
                {
                    _copy = UIUtils.CopyObject(Go);
                    _copy.transform.position = _panel.GetSeatWorldPositon(_seatIndex);
                    HideCopyObjectSomthing(_copy);
                }

                _seatIndex++;
                _animState = AnimState.MoveLeft;
                _panel.ClearFightHeroWrapper(HeroId);
                _panel.FillSeat(_seatIndex, HeroId, CharId);
                _panel.SetSeatVisible(_seatIndex, false);

                Vector3 start = _copy.transform.position;
                Vector3 end = _panel.GetSeatWorldPositon(_seatIndex);
                LJUIActionUtils.MoveIconAction(_copy, start, end, MoveSideSpeed, OnMoveOver);
            }


            public void MoveRight()
            {
                // MoveRight moves the hero one seat lower. It refuses when the hero is unseated or
                // at seat 0.
                if (_seatIndex == -1 || _seatIndex == 0)
                {
                    return;
                }

                if (_copy == null)
                {
                    _copy = UIUtils.CopyObject(Go);
                    _copy.transform.position = _panel.GetSeatWorldPositon(_seatIndex);
                    HideCopyObjectSomthing(_copy);
                }

                _seatIndex--;
                _animState = AnimState.MoveRight;
                _panel.ClearFightHeroWrapper(HeroId);
                _panel.FillSeat(_seatIndex, HeroId, CharId);
                _panel.SetSeatVisible(_seatIndex, false);

                Vector3 start = _copy.transform.position;
                Vector3 end = _panel.GetSeatWorldPositon(_seatIndex);
                LJUIActionUtils.MoveIconAction(_copy, start, end, MoveSideSpeed, OnMoveOver);
            }

            public void OnMoveOver()
            {
                // An entry shows the filled seat and hides the original's marker. Side moves show
                // the new seat, and a leave only updates power. In every case the copy is
                // destroyed and the state returns to Idle.
                if (_animState == AnimState.MoveEnter)
                {
                    // 更新战斗力，显示位置朝阵位上的HeroWrapper，隐藏临时表演用的Wrapper
                    _panel.UpdateFightPower();
                    _panel.SetSeatVisible(_seatIndex, true);

                    Transform tx_out = Go.transform.FindChild("Tx_Ui_Getout");
                    tx_out.gameObject.SetActive(false);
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
                UnityEngine.Object.Destroy(_copy);
                _copy = null;
                _animState = AnimState.Idle;
            }



            private void HideCopyObjectSomthing(GameObject copyObject)
            {
                // The copy drops its selection visuals and its input handling, so it cannot be
                // clicked or react while it flies.
                GameObject imageSelect = LJUIUtils.Instance.FindChild("LJUIImageSelect", copyObject.transform, false).gameObject;
                UIUtils.SetActive(imageSelect, false);

                GameObject imageGray = LJUIUtils.Instance.FindChild("LJUIImageGrayBg", copyObject.transform, false).gameObject;
                UIUtils.SetActive(imageGray, false);

                DisableAllCollider(copyObject);
                DisableAllScripts(copyObject);
            }

            private void DisableAllScripts(GameObject obj)
            {
                // GetComponents reads only the copy's root object, so scripts on its child objects
                // stay enabled.
                MonoBehaviour[] list = obj.GetComponents<MonoBehaviour>();
                for (int i = 0; i < list.Length; i++)
                {
                    list[i].enabled = false;
                }
            }

            private void DisableAllCollider(GameObject obj)
            {
                // 关闭Collider
                Collider[] list = obj.GetComponents<Collider>();
                for (int i = 0; i < list.Length; i++)
                {
                    list[i].enabled = false;
                }
            }

            private enum AnimState
            {
                Idle,
                MoveEnter,
                MoveLeave,
                MoveLeft,
                MoveRight,
            }
        }

        //出战英雄 UI 包装
        protected class LJFightHeroWrapper
        {
            /// <summary>
            /// -1 marks an empty seat. Clear restores this value, and SendFightMessage collects
            /// only HeroId values above 0.
            /// </summary>
            public int HeroId = -1;
            public bool IsAssist;
            public string CharId = string.Empty;
            public GameObject Go;
            public LJUILabel LabelLevel;
            public LJUIImage IconPhoto;
            public LJUIImage IconQuality;
            public LJUIImage IconAssistSign;
            public LJUIImage IconFriendSign;
            public LJUIImage[] IconStar = new LJUIImage[5];
            public string TableName;


            public void FillData(LJUIPanel panel, int heroId, int heroIconId, int heroQuality, int heroLevel, int starCount,
                bool isAssist, bool isFriend, string charId)
            {
                HeroId = heroId;
                IsAssist = isAssist;
                CharId = charId;
                UIUtils.SetActive(Go, true);

                // 英雄信息
                LabelLevel.SetText(heroLevel.ToString(), 0);
                IconPhoto.SetIcon(heroIconId);
                IconQuality.SetSpriteByName("UINewIconHeroQuality" + heroQuality);

                // The friend sign shows only for assist heroes whose owner is a friend; the assist
                // sign stays hidden in both cases.
                if (IsAssist)
                {
                    IconAssistSign.Visible = false;
                    IconFriendSign.Visible = isFriend;
                }
                else
                {
                    IconAssistSign.Visible = false;
                    IconFriendSign.Visible = false;
                }

                for (int i = 0; i < 5; i++)
                {
                    LJUIImage star = IconStar[i];
                    if (star != null)
                    {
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
            }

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
                if (IconAssistSign != null)
                {
                    IconAssistSign.Destroy();
                    IconAssistSign = null;
                }
                if (IconFriendSign != null)
                {
                    IconFriendSign.Destroy();
                    IconFriendSign = null;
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

        protected class LJPropsWrapper
        {
            public GameObject GoReduceBtn;
            public GameObject GoAddBtn;
            public LJUIImage ImgIcon;
            public LJUIImage ImgSide;
            public LJUIImage ImgLock;
            public UISprite sprPropsAdd;
            public TweenAlpha tweenPropsAdd;

            public void FillData(int itemId, bool bProp = false)
            {
                if (itemId == 0) // 未选择道具，按需播放TweenAlpha
                {
                    // An empty slot uses the frame for quality 0, hides the icon and shows the add
                    // button instead of the reduce button.
                    string circleName = LJUIUtils.Instance.GetFightDropsCircleName(0);
                    ImgSide.SetSpriteByName(circleName);
                    ImgIcon.Visible = false;
                    NGUITools.SetActive(GoReduceBtn, false);
                    NGUITools.SetActive(GoAddBtn, true);
                    if (!bProp)
                    {
                        tweenPropsAdd.enabled = false;
                        sprPropsAdd.alpha = 1.0f;
                    }
                    else
                    {
                        tweenPropsAdd.enabled = true;
                    }
                    
                }
                else // 已选择道具，没有Tween效果
                {
                    // If the item has no table row, the slot keeps whatever it showed before.
                    LJDtPItemTab itemTab = LJUIUtils.Instance.GetItemTab(itemId);
                    if (itemTab != null)
                    {
                        int resId = itemTab.IconResId;
                        int quality = itemTab.Quality;
                        string circleName = LJUIUtils.Instance.GetFightDropsCircleName(quality);
                        ImgSide.SetSpriteByName(circleName);
                        ImgIcon.SetMaskIcon(resId, 159503);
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

            public void SetLock(bool isLock)
            {
                ImgLock.Visible = isLock;
            }

            /// <summary>
            /// The lock state exists only as ImgLock's visibility, so SetLock and IsLock must go
            /// through the same image.
            /// </summary>
            public bool IsLock()
            {
                return ImgLock.Visible;
            }
        }

        private class HeroWrapper
        {
            /// <summary>
            /// Pairs a hero id with its table stand position so SortHero can order each team.
            /// </summary>
            public int HeroId;
            public int StandPosition;
        }
    }

}
