/*
 * Drives the on-screen display of an arena fight. It looks up the panel's widgets once and
 * collects the player and fight records through two data queries. Once both answers are in, it
 * fills the two side banners and the five hero slots. Fight events from LJUIDataFight, subscribed
 * in Show and removed in Destroy, address the slots by index and set HP and MP targets, low-HP
 * warnings, Nuqi effects and death. Each frame OnUpdate lets every slot ease its bars toward those
 * targets, but only after FillData has set _isInit.
 */
#region Using Directives

using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Message;
using UnityEngine;
using Color = UnityEngine.Color;

#endregion

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelArenaFight : LJUIPanel
    {
        /// <summary>
        /// Holds one hero slot's widgets and bar animation state; the panel owns five of them,
        /// built in FindFightHeroWidget and addressed by the same index the fight events carry.
        /// </summary>
        private class FightHeroWrapper
        {
            /// <summary>
            /// Set by FillData and set to -1 by Clear; Update animates the bars only while it is
            /// above zero, so empty slots stay idle.
            /// </summary>
            public int HeroId;
            public GameObject GoBloodWorryFrame;
            public GameObject GoBloodWorryItem;
            public GameObject GoPowerFullFrame;
            public GameObject GoPowerFullItem;
			public GameObject Go;
            public GameObject GoClickPowerFrame;

            public LJUIProgressBar BarHp;
	        public LJUIProgressBar BarMp;

            public LJUIImage IconPhoto;
            public LJUIImage IconQuality;

            public LJUIImage IconBackHp;
            public LJUIImage IconForeHp;

            public LJUIImage IconBackMp;
            public LJUIImage IconForeMp;

            /// <summary>
            /// Name of the NGUI table holding this slot's stars, passed to the panel's
            /// ResetNGUITable after star visibility changes so the table lays out only the visible
            /// ones.
            /// </summary>
            public string TableName;

            public LJUIImage[] IconStar = new LJUIImage[5];

            /// <summary>
            /// _curHp and _curMp are the values shown on the bars, _changeHp and _changeMp the
            /// targets the events set, and the timers count seconds since each target last changed.
            /// </summary>
            private float _curHp;
            private float _curMp;

            private float _changeHp;
            private float _changeMp;

            private float _hpTimer;
            private float _mpTimer;

            /// <summary>
            /// Shows the slot and draws one hero: ungreyed photo, quality frame, full HP, empty MP
            /// and the first starCount of the five stars; starCount 3 shows stars 0 to 2 and hides
            /// 3 and 4. Nuqi frames are switched off so a reused slot starts plain.
            /// </summary>
            public void FillData(LJUIPanel panel, int heroId, int heroIconId, int heroQuality, int starCount)
            {
                HeroId = heroId;
                UIUtils.SetActive(Go, true);

                if (IconPhoto != null)
                {
                    IconPhoto.SetGrey(false);
			        IconPhoto.SetIcon(heroIconId);
                }
                if (IconQuality != null)
                {
			        // The sprite name carries the quality number, so quality 3 picks
			        // "UINewIconHeroQuality3".
			        IconQuality.SetSpriteByName(string.Format("UINewIconHeroQuality{0}", heroQuality));
                }

                ResetProgressBar();

                for (int i = 0; i < 5; i++)
		        {
                    LJUIImage image = IconStar[i];
			        if (image != null)
			        {
				        if (i < starCount)
				        {
					        image.SetVisible(true);
				        }
				        else
				        {
					        image.SetVisible(false);
				        }
			        }
                }
                // Runs after the star loop so the table re-lays out only the stars left visible.
                panel.ResetNGUITable(TableName);
                
                UIUtils.SetActive(GoPowerFullFrame, false);
                UIUtils.SetActive(GoClickPowerFrame, false);
            }

			/// <summary>
			/// Hides the slot and all its effects; the -1 id also stops Update from touching the
			/// bars.
			/// </summary>
			public void Clear()
			{
				HeroId = -1;
				UIUtils.SetActive(Go, false);
                UIUtils.SetActive(GoPowerFullFrame, false);
                UIUtils.SetActive(GoPowerFullItem, false);
                UIUtils.SetActive(GoClickPowerFrame, false);
                UIUtils.SetActive(GoBloodWorryFrame, false);
                UIUtils.SetActive(GoBloodWorryItem, false);
			}

            /// <summary>
            /// Drops the GameObject and bar references and destroys each image widget the slot
            /// holds, including every star; the slot is not usable afterwards.
            /// </summary>
            public void Release()
            {
                GoBloodWorryFrame = null;
                GoBloodWorryItem = null;
                GoPowerFullFrame = null;
                GoPowerFullItem = null;
                Go = null;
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
                if (IconBackHp != null)
                {
                    IconBackHp.Destroy();
                    IconBackHp = null;
                }
                if (IconForeHp != null)
                {
                    IconForeHp.Destroy();
                    IconForeHp = null;
                }
                if (IconBackMp != null)
                {
                    IconBackMp.Destroy();
                    IconBackMp = null;
                }
                if (IconForeMp != null)
                {
                    IconForeMp.Destroy();
                    IconForeMp = null;
                }
                for (int i = 0; i < IconStar.Length; i++)
		        {
			        IconStar[i].Destroy();
			        IconStar[i] = null;
		        }
                IconStar = null;
            }

            /// <summary>
            /// Greys the photo, turns off Nuqi and low-HP effects, hides the stars and sets both
            /// targets to zero, so Update drains the bars rather than emptying them at once.
            /// </summary>
            public void SetDead()
            {
                IconPhoto.SetGrey(true);
                StopNuqi();
                SetHp(0);
                SetMp(0);
                UIUtils.SetActive(GoBloodWorryFrame, false);
                UIUtils.SetActive(GoBloodWorryItem, false);
                for (int i = 0; i < 5; i++)
		        {
			        LJUIImage image = IconStar[i];
			        if (image != null)
			        {
				        image.SetVisible(false);
			        }
		        }
            }

			/// <summary>
			/// Sets both bars and their targets together, HP full at 1 and MP empty at 0, with
			/// zeroed timers, so no easing plays when a slot is filled.
			/// </summary>
			public void ResetProgressBar()
			{
                BarHp.SetValue(1);
                BarMp.SetValue(0);

				_curHp = 1;
				_curMp = 0;

				_changeHp = _curHp;
				_changeMp = _curMp;

				_hpTimer = 0;
				_mpTimer = 0;
			}

			/// <summary>
			/// Only records the target and restarts the timer; Update moves the bar. The null check
			/// keeps a slot without an HP bar from taking targets, and SetMp does the same for MP.
			/// </summary>
			public void SetHp(float value)
			{
				if (BarHp != null)
				{
					_changeHp = value;
					_hpTimer = 0;
				}
			}

			public void SetMp(float value)
			{
				if (BarMp != null)
				{
					_changeMp = value;
					_mpTimer = 0;
				}
            }

            /// <summary>
            /// Shows the full-power effects and hides the click effect so an earlier release burst
            /// doesn't stay on.
            /// </summary>
            public void PlayNuqi()
            {
                UIUtils.SetActive(GoPowerFullFrame, true);
                UIUtils.SetActive(GoPowerFullItem, true);
                UIUtils.SetActive(GoClickPowerFrame, false);
            }

            public void StopNuqi()
            {
                UIUtils.SetActive(GoPowerFullFrame, false);
                UIUtils.SetActive(GoPowerFullItem, false);
            }

            public void PlayNuqiExplode()
            {
                UIUtils.SetActive(GoClickPowerFrame, true);
            }

            /// <summary>
            /// Lerp clamps its step to 0..1, so each frame the bar covers a fraction of the
            /// remaining gap equal to the seconds since the target changed, landing on the target
            /// once a full second has passed; at 0.1 s a bar at 1.0 heading for 0.5 shows 0.95.
            /// </summary>
            public void Update()
            {
                if (HeroId <= 0) return;
                _hpTimer += Time.deltaTime;
                _curHp = Mathf.Lerp(_curHp, _changeHp, _hpTimer);
                BarHp.SetValue(_curHp);

                _mpTimer += Time.deltaTime;
                _curMp = Mathf.Lerp(_curMp, _changeMp, _mpTimer);
                BarMp.SetValue(_curMp);
            }
        }

        /// <summary>
        /// Name of the table the panel resets at the end of FillData.
        /// </summary>
        private const string TabName = "Item";

        /// <summary>
        /// Pause objects: the first is shown in a live PvP fight, the second in a replay;
        /// _btnFightPause is the button widget found under the second one's name.
        /// </summary>
        private GameObject _goFightPause1;
        private GameObject _goFightPause2;

        private LJUIButton _btnFightPause;

        private LJUILabel _labelLeftName;
        private LJUILabel _labelRightName;

        /// <summary>
        /// Time labels for those two modes; OnFightTimeChange writes only the one for the current
        /// fight type.
        /// </summary>
        private LJUILabel _labelTime1;
        private LJUILabel _labelTime2;

        private LJUILabel _labelPlayRecord;

        private LJUIImage _imgLeftPhoto;
        private LJUIImage _imgLeftSide;
        private LJUIImage _imgRightPhoto;
        private LJUIImage _imgRightSide;

        /// <summary>
        /// The five slots in order, index 0 to 4 matching the index the fight events pass.
        /// </summary>
        private List<FightHeroWrapper> _fightHeroWrapperList = new List<FightHeroWrapper>();

        private LJDtPlayerMe _dtPlayerMe;
        private LJArenaFightInfo _fightInfo;

        /// <summary>
        /// Gates OnUpdate: false until FillData has run, and set false again in Destroy.
        /// </summary>
        private bool _isInit;

        public LJUIPanelArenaFight(int id) : base(id)
        {
        }

        /// <summary>
        /// Looks up every widget by name in the panel's hierarchy and builds the five hero slots;
        /// Show's subscriptions and FillData rely on these references.
        /// </summary>
        public override void IntialValues()
        {
            _goFightPause1 = FindChild("LJUIButtonFightStop", cachedTransform).gameObject;
            _goFightPause2 = FindChild("LJUIButtonFightStopTrue", cachedTransform).gameObject;

            _labelLeftName = FindWidget<LJUILabel>("LJUILabelLeft");
            _labelRightName = FindWidget<LJUILabel>("LJUILabelRight");

            _labelTime1 = FindWidget<LJUILabel>("LJUILabelFightStop");
            _labelTime2 = FindWidget<LJUILabel>("LJUILabelFightStopTrue");

            _labelPlayRecord = FindWidget<LJUILabel>("LJUILabelPlayRecord");

            _imgLeftPhoto = FindWidget<LJUIImage>("LJUIImageChaHeroIcon1");
            _imgLeftSide = FindWidget<LJUIImage>("LJUIImageChaHeroSide1");
            _imgRightPhoto = FindWidget<LJUIImage>("LJUIImageChaHeroIcon2");
            _imgRightSide = FindWidget<LJUIImage>("LJUIImageChaHeroSide2");

            _btnFightPause = FindWidget<LJUIButton>("LJUIButtonFightStopTrue");
            _btnFightPause.AddMsgHandler(OnBtnPauseClick);

            FindFightHeroWidget();
        }

        /// <summary>
        /// Builds slots 1 to 5 from widgets whose names end in the slot number, adding them in
        /// order so slot i sits at list index i-1.
        /// </summary>
        private void FindFightHeroWidget()
        {
            for (int i = 1; i <= 5; i++)
            {
                FightHeroWrapper wrapper = new FightHeroWrapper();

			    wrapper.Go = FindChild("LJUIButtonSelectHero" + i, cachedTransform).gameObject;
                wrapper.GoPowerFullFrame = FindChild("TX_NuqiLow" + i, cachedTransform).gameObject;
                wrapper.GoClickPowerFrame = FindChild("TX_NuqiE" + i, cachedTransform).gameObject;
                wrapper.GoPowerFullItem = FindChild("TX_Power" + i, cachedTransform).gameObject;

                wrapper.GoBloodWorryFrame = FindChild("TX_hongse" + i, cachedTransform).gameObject;
                wrapper.GoBloodWorryItem = FindChild("TX_hongsexuelianghigh" + i, cachedTransform).gameObject;

                wrapper.IconPhoto = FindWidget<LJUIImage>("LJUIImageHeroIcon" + i);
                wrapper.IconQuality = FindWidget<LJUIImage>("LJUIImageSide" + i);

                wrapper.IconBackHp = FindWidget<LJUIImage>("LJUIImageBackHp" + i);
                wrapper.IconForeHp = FindWidget<LJUIImage>("LJUIImageForeHp" + i);

                wrapper.IconBackMp = FindWidget<LJUIImage>("LJUIImageBackMp" + i);
                wrapper.IconForeMp = FindWidget<LJUIImage>("LJUIImageForeMp" + i);

                wrapper.BarHp = FindWidget<LJUIProgressBar>("LJUIProgressHeroHp" + i);
                wrapper.BarMp = FindWidget<LJUIProgressBar>("LJUIProgressHeroMp" + i);

                for (int j = 1; j <= 5; j++)
                {
                    // The star number comes first and the slot number last, so star 3 of slot 2 is
                    // "3LJUIImageStar2"; stars fill IconStar from index 0.
                    string starName = j + "LJUIImageStar" + i;
                    wrapper.IconStar[j - 1] = FindWidget<LJUIImage>(starName);
                }

                wrapper.TableName = "LJUIStar" + i;

                _fightHeroWrapperList.Add(wrapper);
            }
        }

        /// <summary>
        /// Returns false without querying or subscribing when the base refuses to show. Otherwise
        /// it sends the player query and the fight query, both answered in OnDataQuery, then hooks
        /// the fight events.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg)) return false;

            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                                        new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe,
                                                         OnDataQuery,
                                                         new LJDtPlayer.QPBase()));

            QueryFightInfo();

            // The fight events index into _fightHeroWrapperList, which holds the five slots from
            // IntialValues. Earlier subscriptions are removed first, so each is added only once.
            UnsubscribeFightEvents();
            LJUIDataFight.Instance.OnFightTimeChange += OnFightTimeChange;
            LJUIDataFight.Instance.OnHeroHpChange += OnHeroHpChange;
            LJUIDataFight.Instance.OnHeroMpChange += OnHeroMpChange;
            LJUIDataFight.Instance.OnSkillStateChange += OnSkillStateChange;
            LJUIDataFight.Instance.OnSkillRelease += OnSkillRelease;
            LJUIDataFight.Instance.OnHeroDead += OnHeroDead;

            return true;
        }

        private void UnsubscribeFightEvents()
        {
            LJUIDataFight.Instance.OnFightTimeChange -= OnFightTimeChange;
            LJUIDataFight.Instance.OnHeroHpChange -= OnHeroHpChange;
            LJUIDataFight.Instance.OnHeroMpChange -= OnHeroMpChange;
            LJUIDataFight.Instance.OnSkillStateChange -= OnSkillStateChange;
            LJUIDataFight.Instance.OnSkillRelease -= OnSkillRelease;
            LJUIDataFight.Instance.OnHeroDead -= OnHeroDead;
        }

        /// <summary>
        /// Returns before the base update until FillData has run, so slots are not animated before
        /// they hold heroes.
        /// </summary>
        public override void OnUpdate()
        {
            if (!_isInit) return;
            base.OnUpdate();

            for (int i = 0; i < _fightHeroWrapperList.Count; i++)
            {
                _fightHeroWrapperList[i].Update();
            }
        }

        /// <summary>
        /// _isInit is cleared before the deferral check, so OnUpdate stops even while isScaleDone
        /// is false and delayDestroy is set. When it proceeds, the fight events are removed first
        /// so no handler indexes the released slot list.
        /// </summary>
        public override void Destroy()
        {
            _isInit = false;
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            UnsubscribeFightEvents();

            _goFightPause1 = null;
            _goFightPause2 = null;

            _btnFightPause = null;

            _labelLeftName = null;
            _labelRightName = null;

            _labelTime1 = null;
            _labelTime2 = null;

            _labelPlayRecord = null;

            if (_imgLeftPhoto != null)
            {
                _imgLeftPhoto.Destroy();
                _imgLeftPhoto = null;
            }
            if (_imgLeftSide != null)
            {
                _imgLeftSide.Destroy();
                _imgLeftSide = null;
            }
            if (_imgRightPhoto != null)
            {
                _imgRightPhoto.Destroy();
                _imgRightPhoto = null;
            }
            if (_imgRightSide != null)
            {
                _imgRightSide.Destroy();
                _imgRightSide = null;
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

            _dtPlayerMe = null;
            _fightInfo = null;

            base.Destroy();
        }

        /// <summary>
        /// The two sides are the arena's fight; a fight of other sides queries its own data and
        /// answers them from it in FightInfoOf.
        /// </summary>
        protected virtual void QueryFightInfo()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                                        new LJMsgDtQuery(LJDataGlobal.IdDtArena,
                                                         OnDataQuery,
                                                         new LJDtArena.QPArenaBase()));
        }

        /// <summary>
        /// Picks the fight record out of a query answer; any answer that isn't LJDtArena yields
        /// null, so the player answer leaves _fightInfo alone.
        /// </summary>
        protected virtual LJArenaFightInfo FightInfoOf(LJData data)
        {
            return data is LJDtArena ? (data as LJDtArena).ArenFightInfo : null;
        }

        /// <summary>
        /// Receives both query answers in either order, keeping each by its type, and calls
        /// FillData only once both are present; an answer arriving after that refills the panel
        /// with the stored pair.
        /// </summary>
        protected void OnDataQuery(LJData data)
        {
            LJArenaFightInfo fightInfo = FightInfoOf(data);
            if (fightInfo != null)
            {
                _fightInfo = fightInfo;
            }
            if (data is LJDtPlayerMe)
            {
                _dtPlayerMe = data as LJDtPlayerMe;
            }

            if (_fightInfo != null && _dtPlayerMe != null)
            {
                FillData();
            }
        }

        /// <summary>
        /// Clears all five slots first so any slot without a hero stays hidden. It then sets the
        /// pause controls for live or replay fights, draws both player banners and fills slots from
        /// the current player's side. Last it rebuilds LJUIDataFight's left and right hero lists
        /// before setting _isInit.
        /// </summary>
        private void FillData()
        {
            for (int i = 0; i < _fightHeroWrapperList.Count; i++)
            {
                _fightHeroWrapperList[i].Clear();
            }

            _labelTime1.SetText(string.Empty, 0);
            _labelTime2.SetText(string.Empty, 0);

            // These are two separate checks, so for any other fight type both pause objects and
            // the replay label keep their earlier state.
            if (LJUIHelperFight.Instance.FightType == LJFightType.PvpFight)
            {
                UIUtils.SetActive(_goFightPause1, true);
                UIUtils.SetActive(_goFightPause2, false);

                _labelPlayRecord.Visible = false;
            }
            if (LJUIHelperFight.Instance.FightType == LJFightType.PvpReplayFight)
            {
                UIUtils.SetActive(_goFightPause1, false);
                UIUtils.SetActive(_goFightPause2, true);

                _labelPlayRecord.Visible = true;
            }

            _labelLeftName.SetText(_fightInfo.RecordInfo.ChalengerName, 0);
            _imgLeftPhoto.SetIcon(_fightInfo.RecordInfo.ChallengerIcon);
            // A VIP value of 0 gets the plain quality-1 frame and any other value the VIP frame;
            // the right side below follows the same rule.
            if (_fightInfo.RecordInfo.ChallengerVip == 0)
            {
                _imgLeftSide.SetSpriteByName("UINewIconHeroQuality1");
            }
            else
            {
                _imgLeftSide.SetSpriteByName("UINewIconVipSide");
            }

            _labelRightName.SetText(_fightInfo.RecordInfo.DefenderName, 0);
            _imgRightPhoto.SetIcon(_fightInfo.RecordInfo.DefenderIcon);
            if (_fightInfo.RecordInfo.DefenderVip == 0)
            {
                _imgRightSide.SetSpriteByName("UINewIconHeroQuality1");
            }
            else
            {
                _imgRightSide.SetSpriteByName("UINewIconVipSide");
            }

            // Slots show only the side the current player is on, hero i into slot i, so each hero
            // list is expected to hold at most five entries. If the player is neither defender nor
            // challenger, no slot is filled.
            if (_dtPlayerMe.CharId == _fightInfo.RecordInfo.DefenderId)
            {
                for (int i = 0; i < _fightInfo.DefendHeros.Count; i++)
                {
                    LJDtHero dataHero = _fightInfo.DefendHeros[i];
                    int heroId = dataHero.Id;
                    // The icon id comes from the hero id here, while the LJUIDataFight lists take
                    // it from the hero's Tab.
                    int heroIconId = LJUIUtils.Instance.GetHeroIconId(heroId);
                    int heroQuality = (byte)dataHero.Quality;
                    int starCount = (byte) dataHero.Star;

                    _fightHeroWrapperList[i].FillData(this, heroId, heroIconId, heroQuality, starCount);
                }
            }

            if (_dtPlayerMe.CharId == _fightInfo.RecordInfo.ChalengerId)
            {
                for (int i = 0; i < _fightInfo.ChallengerHeros.Count; i++)
                {
                    LJDtHero dataHero = _fightInfo.ChallengerHeros[i];
                    int heroId = dataHero.Id;
                    int heroIconId = LJUIUtils.Instance.GetHeroIconId(heroId);
                    int heroQuality = (byte)dataHero.Quality;
                    int starCount = (byte)dataHero.Star;

                    _fightHeroWrapperList[i].FillData(this, heroId, heroIconId, heroQuality, starCount);
                }
            }

            // Cleared before filling so repeated FillData calls don't pile up entries; the left
            // list gets the current player's side and the right list the opponent's.
            LJUIDataFight.Instance.LeftPartHeros.Clear();
            LJUIDataFight.Instance.RightPartHeros.Clear();

            if (_dtPlayerMe.CharId == _fightInfo.RecordInfo.DefenderId)
            {
                FillLeftPartHeroData(_fightInfo.DefendHeros);
                FillRightPartHeroData(_fightInfo.ChallengerHeros);
            }
            if (_dtPlayerMe.CharId == _fightInfo.RecordInfo.ChalengerId)
            {
                FillLeftPartHeroData(_fightInfo.ChallengerHeros);
                FillRightPartHeroData(_fightInfo.DefendHeros);
            }

            ResetNGUITable(TabName);

            _isInit = true;
        }

        /// <summary>
        /// Copies each hero's id, icon, quality, level and star count into a new LJHeroElement
        /// appended to LJUIDataFight's left list, keeping the given order; FillRightPartHeroData
        /// does the same for the right list.
        /// </summary>
        private void FillLeftPartHeroData(List<LJDtHero> heros)
        {
            for (int i = 0; i < heros.Count; i++)
            {
                var heroData = heros[i];
                LJHeroElement heroElement = new LJHeroElement();
                heroElement.HeroId = heroData.Id;
                heroElement.HeroIconId = heroData.Tab.IconResId;
                heroElement.HeroQuality = (byte)heroData.Quality;
                heroElement.HeroLevel = heroData.Level;
                heroElement.HeroStar = (byte)heroData.Star;
                LJUIDataFight.Instance.LeftPartHeros.Add(heroElement);
            }
        }

        private void FillRightPartHeroData(List<LJDtHero> heros)
        {
            for (int i = 0; i < heros.Count; i++)
            {
                var heroData = heros[i];
                LJHeroElement heroElement = new LJHeroElement();
                heroElement.HeroId = heroData.Id;
                heroElement.HeroIconId = heroData.Tab.IconResId;
                heroElement.HeroQuality = (byte)heroData.Quality;
                heroElement.HeroLevel = heroData.Level;
                heroElement.HeroStar = (byte)heroData.Star;
                LJUIDataFight.Instance.RightPartHeros.Add(heroElement);
            }
        }

        private void OnBtnPauseClick(object obj)
        {
            LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.ArenaFightPause, true);
        }

        /// <summary>
        /// Clamps negative time to zero and shows it as two-digit s and m; 125 gives s = 2, m = 5
        /// and "02 : 05". Only the label for the current fight type is updated.
        /// </summary>
        private void OnFightTimeChange(int time)
        {
            if (time < 0)
            {
                time = 0;
            }

            int s = time / 60;
            int m = time - s * 60;
            string str = string.Format("{0:D2} : {1:D2}", s, m);
            if (LJUIHelperFight.Instance.FightType == LJFightType.PvpFight)
            {
                _labelTime1.SetText(str, 0);
            }
            if (LJUIHelperFight.Instance.FightType == LJFightType.PvpReplayFight)
            {
                _labelTime2.SetText(str, 0);
            }
        }

        /// <summary>
        /// Sets the slot's HP target, then switches the low-HP effects: on for values above 0 up to
        /// 0.2, so 0.2 itself warns, and off above 0.2. At 0 or below, neither branch runs and the
        /// effects stay as they were; SetDead hides them.
        /// </summary>
        private void OnHeroHpChange(int index, float value)
        {
            _fightHeroWrapperList[index].SetHp(value);

            if(0.2f >= value && value > 0f)
            {
                // The activeSelf checks skip SetActive when the object is already in the wanted
                // state.
                if(!_fightHeroWrapperList[index].GoBloodWorryFrame.activeSelf)
                {
                    UIUtils.SetActive(_fightHeroWrapperList[index].GoBloodWorryFrame, true);
                }

                if (!_fightHeroWrapperList[index].GoBloodWorryItem.activeSelf)
                {
                    UIUtils.SetActive(_fightHeroWrapperList[index].GoBloodWorryItem, true);
                }             
            }
            else if(value > 0.2f)
            {
                if(_fightHeroWrapperList[index].GoBloodWorryFrame.activeSelf)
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
            _fightHeroWrapperList[index].SetMp(value);
        }

        /// <summary>
        /// Enable starts the slot's Nuqi effect and sends the slot index as text to the guide
        /// manager; Disable stops it; other states change nothing.
        /// </summary>
        private void OnSkillStateChange(int index, LJUISkillState skillState)
        {
            if(skillState == LJUISkillState.Disable)
            {
                _fightHeroWrapperList[index].StopNuqi();
            }
            else if(skillState == LJUISkillState.Enable)
            {
                _fightHeroWrapperList[index].PlayNuqi();
                LJUIUtils.Instance.SendMsgToGuideManager(GuideTriggerType.EmergyFull, index + "");
            }
        }

        /// <summary>
        /// Shows the release effect, which stays on until PlayNuqi, FillData or Clear hides it, and
        /// reports the slot index to the guide manager.
        /// </summary>
        private void OnSkillRelease(int index)
        {
            _fightHeroWrapperList[index].PlayNuqiExplode();
            LJUIUtils.Instance.SendMsgToGuideManager(GuideTriggerType.OnReleaseSkill, index + "");
        }

        /// <summary>
        /// The index must be a slot index from 0 to 4, as for every fight event handled here.
        /// </summary>
        private void OnHeroDead(int index)
        {
            _fightHeroWrapperList[index].SetDead();
        }
    }
}
