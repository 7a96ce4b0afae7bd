/*
 * Runs the screen where the player places up to five heroes in seats for a battle and picks two
 * battle items. Show sends a data query, and its callback OnDataQuery keeps the player data and
 * calls FillData, which rebuilds the sorted hero roster in the scroll list, restores the saved
 * lineup into the seats and refreshes the item slots; the fill, click and item methods all read
 * that player data, so they depend on the query having returned. The lineup itself is held in the
 * SeatIndex of each roster wrapper, while the seat wrappers only display it. The Move methods of a
 * roster wrapper update both and fly a copy of the icon between roster and seat. The Next and Back
 * handlers write the lineup to player settings or to the arena defend lineup and then raise
 * NextBtnEvent or BackBtnEvent, while the item slots read and write the selected item ids kept in
 * LJUIDataProps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Sound;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
	/// <summary>
	/// 英雄布阵界面
	/// </summary>
	public class LJUIPanelFightSelect : LJUIPanel
	{
		/// <summary>
		/// 开始按钮被点击事件
		/// </summary>
		public const string NextBtnEvent = "NextBtnEvent";

		/// <summary>
		/// 关闭按钮被点击事件
		/// </summary>
		public const string BackBtnEvent = "BackBtnEvent";
		
		/// <summary>
		/// 战斗英雄数目
		/// </summary>
		private const int FightSeatCount = 5;

		/// <summary>
		/// 英雄星级数目
		/// </summary>
		private const int ReadyHeroStarCount = 5;
		
		/// <summary>
		/// 英雄容器名字
		/// </summary>
		private const string ItemName = "LJUIButtonSelectHero";

		private GameObject _goProps;
		/// <summary>
		/// Effect object that IntialValues finds and hides as soon as the panel is set up.
		/// </summary>
		private GameObject _goOut;
		private LJUIButton _btnNext;
		private LJUIButton _btnBack;
		private LJUIButton _btnPropsChagne1;
		private LJUIButton _btnPropsChagne2;
		private LJUIButton _btnPropsReduce1;
		private LJUIButton _btnPropsReduce2;
		private LJUIButton _btnPropsAdd1;
		private LJUIButton _btnPropsAdd2;
		private LJUILabel _labelPowerInfo;
		private LJUILabel _labelLock;
		/// <summary>
		/// Scroll list of roster items; item i is named ItemName + i and lines up with entry i of
		/// _readyHeroWrapperList.
		/// </summary>
		private LJUIScrollist _scrollListHero;
		private LJUISound _soundClickHero;
		/// <summary>
		/// Hero type tabs: index 0 shows every roster hero, and 1 to 3 show only heroes whose
		/// AttackRange equals the index (see OnSelectHeroTab).
		/// </summary>
		private LJUITab _tabGroup;
		private LJUILabel descLabel;
		/// <summary>
		/// Null until OnDataQuery receives the player data; FillData, SetPropValue,
		/// FillDropsWrapper and CheckHeroIsValid dereference it.
		/// </summary>
		private LJDtPlayerMe _playerMe;
		private int _selectedTabIndex;
		/// <summary>
		/// Id of the alliance countdown timer, or -1 when none has been started.
		/// </summary>
		private int timerId = -1;
		/// <summary>
		/// Voice cache keyed by sound id, so a hero's voice loads once and is replayed on later
		/// clicks; Hide and Destroy unload and empty it.
		/// </summary>
		private Dictionary<int, LJSound> _heroVoice = new Dictionary<int, LJSound>();
		/// <summary>
		/// World transforms of the seat objects, indexed by 0-based seat index; its Count bounds
		/// the shifting loops and GetSuitableSeatIndex.
		/// </summary>
		private List<Transform> _seatPosition = new List<Transform>();
		/// <summary>
		/// One wrapper per roster hero in sorted order; the list index is the roster button's
		/// userData. A wrapper's SeatIndex is the lineup state that the save, count and power
		/// methods read.
		/// </summary>
		private List<LJReadyHeroWrapper> _readyHeroWrapperList = new List<LJReadyHeroWrapper>();
		/// <summary>
		/// One display wrapper per seat, indexed by seat index; it shows the hero placed there but
		/// holds no lineup state of its own.
		/// </summary>
		private List<LJFightHeroWrapper> _fightHeroWrapperList = new List<LJFightHeroWrapper>();
		/// <summary>
		/// Item slot 1 and slot 2; each wrapper is filled from the matching selected item id in
		/// LJUIDataProps.
		/// </summary>
		private LJPropsWrapper _props1 = new LJPropsWrapper();
		private LJPropsWrapper _props2 = new LJPropsWrapper();
		
        public LJUIPanelFightSelect(int id) : base(id) {}
        /// <summary>
        /// Looks up the fixed widgets by name and wires their handlers. The seat wrappers and seat
        /// positions are built here once, while roster items are built later by FillData, because
        /// the roster size is only known after the data query.
        /// </summary>
        public override void IntialValues()
        {
            //找道具格子子节点
		    _goProps = FindChild("LJUIButtonProp", cachedTransform, false).gameObject;

		    //找Out对象
		    _goOut = FindChild("Tx_Ui_Getout", cachedTransform, false).gameObject;

			//开始按钮
		    _btnNext = FindWidget<LJUIButton>("LJUIButtonStart");
		    _btnBack = FindWidget<LJUIButton>("LJUIButtonClose");

			//战斗力
		    _labelPowerInfo = FindWidget<LJUILabel>("LJUILabelPowerInfo");
			//道具
		    _labelLock = FindWidget<LJUILabel>("LJUILabelReneWal");

			//英雄列表
		    _scrollListHero = FindWidget<LJUIScrollist>("LJUIScrollPanelHeroList");

			//点击英雄音效
		    _soundClickHero = FindWidget<LJUISound>("LJUISound");

			//英雄种类的页签
		    _tabGroup = FindWidget<LJUITab>("LJUITab");
            descLabel = FindWidget<LJUILabel>("LJUILabelFightInfo");

			//隐藏Out对象
		    NGUITools.SetActive(_goOut, false);

		    // Builds the seat wrappers before anything can call FillSeat or GetSeatWorldPositon,
		    // which index these lists directly.
		    FindFightHeroWidget();
		    FindPropsWidget();

		    _btnNext.AddMsgHandler(OnNextBtnClick);
		    _btnBack.AddMsgHandler(OnBackBtnClick);

		    // The slot, reduce and add buttons are looked up here, after FindPropsWidget has
		    // already taken the reduce and add GameObjects for the slot wrappers.
		    _btnPropsChagne1 = FindWidget<LJUIButton>("LJUIButtonProp1");
		    _btnPropsChagne2 = FindWidget<LJUIButton>("LJUIButtonProp2");
		    _btnPropsReduce1 = FindWidget<LJUIButton>("LJUIButtonReduce1");
		    _btnPropsReduce2 = FindWidget<LJUIButton>("LJUIButtonReduce2");
		    _btnPropsAdd1 = FindWidget<LJUIButton>("LJUIButtonAdd1");
		    _btnPropsAdd2 = FindWidget<LJUIButton>("LJUIButtonAdd2");

		    _btnPropsChagne1.AddMsgHandler(OnProps1ChangeBtnClick);
		    _btnPropsChagne2.AddMsgHandler(OnProps2ChangeBtnClick);
		    _btnPropsReduce1.AddMsgHandler(OnProps1ReduceBtnClick);
		    _btnPropsReduce2.AddMsgHandler(OnProps2ReduceBtnClick);
		    // The add buttons reuse the change handlers, so tapping the add icon does the same as
		    // tapping the slot.
		    _btnPropsAdd1.AddMsgHandler(OnProps1ChangeBtnClick);
		    _btnPropsAdd2.AddMsgHandler(OnProps2ChangeBtnClick);

		    // Restores the tab kept in _selectedTabIndex (0 on first open) before the change
		    // handler is attached.
		    _tabGroup.SelectTab(_selectedTabIndex);
		    _tabGroup.AddMsgHandler(OnTabChange);
		    
        }

        /// <summary>
		/// 初始化已上阵英雄
		/// </summary>
		private void FindFightHeroWidget()
		{
			// Widget names carry 1-based seat numbers, while the button's userData and the list
			// positions use the 0-based seat index i - 1.
			for (int i = 1; i <= FightSeatCount; i++)
			{
				LJFightHeroWrapper formationFightHero = new LJFightHeroWrapper();
				formationFightHero.Go = FindChild("LJUIButtonFightHero" + i, cachedTransform, false).gameObject;

				LJUIButton btnSeat = FindWidget<LJUIButton>("LJUIButtonFightHero" + i);
				// Read back by OnFightHeroBtnClick through Convert.ToInt32 to know which seat was
				// tapped.
				btnSeat.userData = (i - 1).ToString();
				btnSeat.AddMsgHandler(OnFightHeroBtnClick);

				formationFightHero.LabelLevel = FindWidget<LJUILabel>("LJUILabelHeroLevel" + i);
				formationFightHero.IconPhoto = FindWidget<LJUIImage>("LJUIImageHeroIcon" + i);
				formationFightHero.IconQuality = FindWidget<LJUIImage>("LJUIImageHeroSide" + i);

				for (int j = 1; j <= LJUIPanelFightSelect.ReadyHeroStarCount; j++)
				{
					// Star names put the star number first and the seat number last, so star 3 of
					// seat 2 is "3LJUIImageEnemyStar2".
					string name = j + "LJUIImageEnemyStar" + i;
					formationFightHero.IconStar[j - 1] = FindWidget<LJUIImage>(name);
				}

				// Name of the table that lays out this seat's stars; FillData passes it to
				// ResetNGUITable after toggling stars.
				formationFightHero.TableName = "LJUISmallStar" + i;

				// Starts the seat empty and hidden (HeroId -1) until FillFightHeroWrapper seats
				// the saved heroes.
				formationFightHero.Clear();
				_fightHeroWrapperList.Add(formationFightHero);

				// Added in the same order as the wrappers, so seat index i gives both the view and
				// its world position.
				_seatPosition.Add(formationFightHero.Go.transform);
			}
		}
		
		/// <summary>
		/// 初始化道具格子
		/// </summary>
		private void FindPropsWidget()
		{
			// Slot 1 widgets use suffix 1 and slot 2 widgets suffix 2; the reduce and add
			// GameObjects are shown and hidden by LJPropsWrapper.FillData and FillDropsWrapper.
			_props1.GoReduceBtn = FindChild("LJUIButtonReduce1", cachedTransform, false).gameObject;
			_props1.GoAddBtn = FindChild("LJUIButtonAdd1", cachedTransform, false).gameObject;

			_props1.ImgIcon = FindWidget<LJUIImage>("LJUIImageCircle1");
			_props1.ImgSide = FindWidget<LJUIImage>("LJUIImageFrame1");
			_props1.ImgLock = FindWidget<LJUIImage>("LJUIImageCurbChain1");
            _props1.sprPropsAdd = FindChild("LJUIImageAdd1", cachedTransform, false).gameObject.GetComponent<UISprite>();
            // Alpha tween on the add button; LJPropsWrapper.FillData switches it on to pulse the
            // add icon when a battle item is available for an empty slot.
            _props1.tweenPropsAdd = _props1.GoAddBtn.GetComponent<TweenAlpha>();
			
			
			
			_props2.GoReduceBtn = FindChild("LJUIButtonReduce2", cachedTransform, false).gameObject;
			_props2.GoAddBtn = FindChild("LJUIButtonAdd2", cachedTransform, false).gameObject;
			
			_props2.ImgIcon = FindWidget<LJUIImage>("LJUIImageCircle2");
			_props2.ImgSide = FindWidget<LJUIImage>("LJUIImageFrame2");
			_props2.ImgLock = FindWidget<LJUIImage>("LJUIImageCurbChain2");
            _props2.sprPropsAdd = FindChild("LJUIImageAdd2", cachedTransform, false).gameObject.GetComponent<UISprite>();
            _props2.tweenPropsAdd = _props2.GoAddBtn.GetComponent<TweenAlpha>();
		}
		
		
		
		/// <summary>
		/// Returns false without querying if the base panel refuses to show. Otherwise it asks for
		/// hero and bag data; the panel is filled only when OnDataQuery is called back, not here.
		/// </summary>
		public override bool Show(LJMsgUIShow.MsgArg arg)
		{
			if (!base.Show(arg))
			{
				return false;
			}
			//查询角色信息
			LJMsgDtQuery msgQuery = new LJMsgDtQuery(
				184,
				OnDataQuery,
				new LJDtPlayer.QPHero(),
				new LJDtPlayerMe.QPBag()
			);
			LJGame.Instance.SendMessage(this, MsgTarget.Data, msgQuery);
			return true;
		}
		
		/// <summary>
		/// Unloads every cached hero voice and empties the cache, so the next visit loads voices
		/// again on first click.
		/// </summary>
		public override void Hide()
		{
			if(_heroVoice != null)
			{
				foreach(var sound in _heroVoice)
				{
					sound.Value.Unload(false);
				}
				_heroVoice.Clear();
			}
			base.Hide();
		}
		
		/// <summary>
		/// While the scale animation is still running, only delayDestroy is set and nothing is
		/// released on this call. Otherwise every widget reference is dropped and the wrappers
		/// release their own widgets and any in-flight icon copy.
		/// </summary>
		public override void Destroy()
		{
			if (isScaleDone == false)
			{
				delayDestroy = true;
				return;
			}
			_goProps = null;

			_goOut = null;

			_btnNext = null;
			_btnBack = null;

			_btnPropsChagne1 = null;
			_btnPropsChagne2 = null;
			_btnPropsReduce1 = null;
			_btnPropsReduce2 = null;
			_btnPropsAdd1 = null;
			_btnPropsAdd2 = null;

			_labelPowerInfo = null;
			_labelLock = null;

			_scrollListHero = null;

			_soundClickHero = null;

			_tabGroup = null;

			_playerMe = null;

			if(_heroVoice != null)
			{
				foreach(var sound in _heroVoice)
				{
					sound.Value.Unload(false);
				}
				_heroVoice.Clear();
				_heroVoice = null;
			}
			if(_seatPosition != null)
			{
				for (int i = 0; i < _seatPosition.Count; i++)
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
					// Release destroys the wrapper's icon widgets and any copy still flying, and
					// clears Go so a late OnMoveOver returns early.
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
			if(_props1 != null)
			{
				_props1.Release();
				_props1 = null;
			}
			if(_props2 != null)
			{
				_props2.Release();
				_props2 = null;
			}
			base.Destroy();
		}
		
		/// <summary>
		/// Re-reads the selected item ids when the panel comes back on top, so an item chosen while
		/// another panel was shown appears in the slots.
		/// </summary>
		public override void SwitchTop()
		{
			base.SwitchTop();
			FillDropsWrapper();
		}
		
		/// <summary>
		/// Keeps the player data when the callback delivers LJDtPlayerMe. Once it is set, any
		/// further callback also reruns FillData and rebuilds the whole panel.
		/// </summary>
		private void OnDataQuery(LJData data)
		{
			if (data is LJDtPlayerMe)
			{
				_playerMe = data as LJDtPlayerMe;
			}
			if (_playerMe != null) //全部数据查询完成
			{
				FillData();
			}
		}
		
		/// <summary>
		/// Resets roster, scroll items and seat views first, then fills the roster before the
		/// seats, because FillSeat looks heroes up in the roster wrappers; item slots come last.
		/// </summary>
		private void FillData()
		{
			//界面统一刷新
			_readyHeroWrapperList.Clear();
			_scrollListHero.ClearItem();
			ClearAllFightHeroWrapper();
		
			
			//待命英雄数据
			FillReadyHeroWrapper();
			
			//布阵英雄数据
			FillFightHeroWrapper();
			
			FillDropsWrapper();
		}
		
		
		/// <summary>
		/// 初始化待命英雄数据
		/// </summary>
		private void FillReadyHeroWrapper()
		{
            // Builds the roster source: in an activity fight whose camp is limited, only heroes
            // whose table camp equals the activity's camp are kept; in any other case every owned
            // hero is used.
            List<LJDtHero> heroList = new List<LJDtHero>();
            if (LJUIHelperFight.Instance.FightType == LJFightType.ActivityFgiht)
            {
                if (LJUIDataEveryday.Instance.GetActivityUIData().CampInfo.IsLimit)
                {
                    for (int i = 0; i < _playerMe.Heros.Count; ++i)
                    {
                        if (_playerMe.Heros[i].Tab.Camp == (int)LJUIDataEveryday.Instance.GetActivityUIData().CampInfo.BelongCamp)
                        {
                            heroList.Add(_playerMe.Heros[i]);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < _playerMe.Heros.Count; ++i)
                    {
                        heroList.Add(_playerMe.Heros[i]);
                    }
                }
            }
            else
            {
                for (int i = 0; i < _playerMe.Heros.Count; ++i)
                {
                    heroList.Add(_playerMe.Heros[i]);
                }
			}
			// Orders the roster by level, then fight power, both descending; roster indices and
			// button userData follow this order.
			heroList = SortHero(heroList);
			if(heroList.Count > 0)
			{
				// Scroll items are only created when there is at least one hero.
				_scrollListHero.CreateItems(heroList.Count, ItemName);
			}
			for(int i = 0; i < heroList.Count; ++i)
			{
				LJReadyHeroWrapper readyHero = new LJReadyHeroWrapper();
				string itemKeyName = ItemName + i;
				// Each roster item is looked up by name, e.g. "LJUIButtonSelectHero0" for the
				// first sorted hero.
				readyHero.Go = FindChild(itemKeyName, cachedTransform, false).gameObject;
				LJUIButton btnSeat = _scrollListHero.FindWidget<LJUIButton>(itemKeyName, ItemName + i);
				// The roster index stored here is parsed back in OnReadyHeroBtnClick to pick the
				// wrapper.
				btnSeat.userData = i.ToString();
				btnSeat.AddMsgHandler(OnReadyHeroBtnClick);
				readyHero.LabelLevel = _scrollListHero.FindWidget<LJUILabel>(itemKeyName, "LJUILabelSelectHeroLevel");
				readyHero.IconPhoto = _scrollListHero.FindWidget<LJUIImage>(itemKeyName, "LJUIImageHeroIcon");
				readyHero.IconQuality = _scrollListHero.FindWidget<LJUIImage>(itemKeyName, "LJUIImageSide");
				readyHero.IconSelected = _scrollListHero.FindWidget<LJUIImage>(itemKeyName, "LJUIImageSelect");
				readyHero.IconGrayBg = _scrollListHero.FindWidget<LJUIImage>(itemKeyName, "LJUIImageGrayBg");
				// Every roster item shares the same click sound, which MoveLeave plays.
				readyHero.SoundHeroClick = _soundClickHero;
				for(int j = 1; j <= LJUIPanelFightSelect.ReadyHeroStarCount; ++j)
				{
					// Roster stars are named by star number only, e.g. "2LJUIImageEnemyStar", and
					// found inside the item.
					string starName = j + "LJUIImageEnemyStar";
					readyHero.IconStar[j - 1] = _scrollListHero.FindWidget<LJUIImage>(itemKeyName, starName);
				}
				readyHero.TableName = "LJUISmallStar";
				_readyHeroWrapperList.Add(readyHero);
			}
			// Second pass: wrapper i and heroList[i] share the same sorted position, so data fills
			// the right item.
			for (int i = 0; i < _readyHeroWrapperList.Count; i++)
			{
				LJDtHero hero 			= heroList[i];
				int 	heroId            = hero.Id;
				int 	heroIconId        = hero.Tab.IconResId;
				int 	heroQuality       = (int) hero.Quality;
				int 	heroLevel         = hero.Level;
				int 	starCount         = (int) hero.Star;
				int 	fightPower        = (int) hero.FightPower;
				int 	heroAttackRange   = hero.Tab.AttackRange;
				int 	standPosition     = hero.Tab.StandPosition;
			 	int 	chooseVoiceId 		= hero.Tab.ChooseVoice;
			 	_readyHeroWrapperList[i].FillData(this, heroId, heroIconId, heroQuality, heroLevel, starCount, fightPower, heroAttackRange, standPosition, chooseVoiceId);

				_readyHeroWrapperList[i].UnSelect();
			}
			
			//为其他界面提供按英雄查找头像对象的方法
			LJUIDataHeroList.Instance.GetFightItemById = GetFightItemByHeroId;
		}

		/// <summary>
		/// Linear search of the roster; returns the icon photo's GameObject, or null when the hero
		/// is not in the roster, for example when an activity camp limit filtered it out.
		/// </summary>
		public GameObject GetFightItemByHeroId(int id)
		{
			foreach(var item in _readyHeroWrapperList)
			{
				if(item.HeroId == id)
				{
					return item.IconPhoto.cachedTransform.gameObject;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Remaining time is the alliance enter time plus one minute minus server time; entered 35
		/// seconds ago gives 25, shown through its Seconds part. At zero or below the timer is
		/// cancelled, the default hint is restored, Next is hidden and a panel is closed.
		/// </summary>
		private void OnTimerTick(object obj)
		{
            var timeSpan        = LJUIDataAllianceTuituData.Instance.EnterTime.Value.AddMinutes(1) - LJTime.ServerTime;
            if (timeSpan.TotalSeconds <= 0.0)
            {
                CancelTimer(timerId);
                descLabel.SetTextByKeyWord("SelectEnterOnTheStageHero",string.Empty,string.Empty);
                _btnNext.Visible = false;
                // 活动挑战时间到了自动返回
                LJUIUtils.Instance.HidePanel(15);
                return;
            }
            descLabel.SetTextByKeyWord("AllianceTimeCountdown", timeSpan.Seconds.ToString(),string.Empty);
		}
		
		/// <summary>
		/// 初始化默认上阵英雄数据
		/// </summary>
		private void FillFightHeroWrapper()
		{
			// Chooses where the saved lineup comes from, removes heroes the player no longer owns,
			// stores the cleaned list back outside defend mode, then seats the matching roster
			// heroes.
			int hero1;
			int hero2;
			int hero3;
			int hero4;
			int hero5;
			// Arena defend mode edits the defend lineup held in LJUIDataArena instead of the saved
			// fight lineup.
			if (LJUIDataArena.Instance.IsChangeDefendHeroMode)
			{
				hero1 = LJUIDataArena.Instance.DefendHero1;
				hero2 = LJUIDataArena.Instance.DefendHero2;
				hero3 = LJUIDataArena.Instance.DefendHero3;
				hero4 = LJUIDataArena.Instance.DefendHero4;
				hero5 = LJUIDataArena.Instance.DefendHero5;
			}
			else
			{
			    var fightType = LJUIHelperFight.Instance.FightType;
				// Temporarily switches the fight type to AllianceFight when returning to an
				// alliance fight, and restores it right after, so the lineup is read under that
				// type without changing the current one.
				if(LJUIDataFight.Instance.IsBackToAlliance) LJUIHelperFight.Instance.FightType = LJFightType.AllianceFight;
				LJPlayerSetting.Instance.GetFightHeroId(out hero1, out hero2, out hero3, out hero4, out hero5);
                LJUIHelperFight.Instance.FightType = fightType;
                // The countdown runs only when returning to an alliance fight that is not a
                // shortcut mission and an enter time exists; any earlier timer is cancelled first
                // so only one ticks.
                if (LJUIDataFight.Instance.IsBackToAlliance && !LJUIHelperFight.Instance.IsShortcutMission)
			    {
			        if (LJUIDataAllianceTuituData.Instance.EnterTime != null)
			        {
			            if (timerId != -1)
			                CancelTimer(timerId);
			            timerId = SetTimer(0.2f, OnTimerTick, false);
			        }
			    }
                else
                {
                    // Outside the alliance countdown case the info label gets the default hint; in
                    // defend mode it is not set here.
                    descLabel.SetTextByKeyWord("SelectEnterOnTheStageHero", string.Empty, string.Empty);
                }
			}
			// Replaces ids not owned by the player with -1 and moves the remaining ids forward.
			DiscardHero(ref hero1, ref hero2, ref hero3, ref hero4, ref hero5);
			if(!LJUIDataArena.Instance.IsChangeDefendHeroMode)
			{
				var fightType = LJUIHelperFight.Instance.FightType;
				// Same temporary fight type switch as for loading, so the cleaned lineup is saved
				// under the type it was read with.
				if(LJUIDataFight.Instance.IsBackToAlliance) LJUIHelperFight.Instance.FightType = LJFightType.AllianceFight;
				LJPlayerSetting.Instance.SaveFightHeroId(hero1,hero2,hero3,hero4,hero5);
                LJUIHelperFight.Instance.FightType = fightType;
			}
			
			// Seats only heroes found in the roster; a saved id missing from the roster, such as a
			// hero filtered out by the camp limit, leaves its seat empty.
			for(int i = 0; i < _readyHeroWrapperList.Count; i++)
			{
				LJReadyHeroWrapper hero = _readyHeroWrapperList[i];
				int id 	= hero.HeroId;
				
				if(id == hero1)
				{
					FillSeat(0, id);
					hero.SeatIndex= 0;
					hero.Select();
				}
				
				if(id == hero2)
				{
					FillSeat(1, id);
					hero.SeatIndex = 1;
					hero.Select();
				}
				
				if(id == hero3)
				{
					FillSeat(2, id);
					hero.SeatIndex = 2;
					hero.Select();
				}
				
				if(id == hero4)
				{
				    FillSeat(3, id);
					hero.SeatIndex = 3;
					hero.Select();
				}
				
				if(id == hero5)
				{
					FillSeat(4, id);
					hero.SeatIndex = 4;
					hero.Select();
				}
			}
			
			// Shows the summed fight power of the restored lineup.
			UpdateFightPower();
		}
		
        /// <summary>
        /// Counts bag entries of battle item type and decides for each slot whether its add icon
        /// should pulse. None gives false for both, two or more give true for both. With exactly
        /// one, a slot already holding an item turns off the other slot's flag, e.g. item selected
        /// in slot 1 gives (true, false).
        /// </summary>
        public void SetPropValue(out bool Prop1 ,out bool Prop2)
        {
            Prop1 = false;
            Prop2 = false;
            int itemCunt = 0;
            for (int i = 0; i < _playerMe.BagItems.Count; ++i)
            {
                var item = _playerMe.BagItems[i];
                if (item.ResType == LJItemTypeEnum.BattleItem)
                {
                    ++itemCunt;
                }
            }
            
            if (itemCunt >= 1)
            {
                Prop1 = true;
                Prop2 = true;
                if (itemCunt == 1)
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
        }

		/// <summary>
		/// 初始化道具格子
		/// </summary>
		private void FillDropsWrapper()
		{
            // Any selected item id no longer found in the bag is reset to 0, which the slots show
            // as empty.
            LJDtBagItem item = _playerMe.GetBagItem(LJUIDataProps.Instance.CurSelectProp1ItemId);
            if (item == null)
            {
                LJUIDataProps.Instance.CurSelectProp1ItemId = 0;
            }
            LJDtBagItem item2 = _playerMe.GetBagItem(LJUIDataProps.Instance.CurSelectProp2ItemId);
            if (item2 == null)
            {
                LJUIDataProps.Instance.CurSelectProp2ItemId = 0;
            }

            bool _props1AddBtn = false;
            bool _props2AddBtn = false;

            SetPropValue(out _props1AddBtn, out _props2AddBtn);

            // Slots are filled before the lock step below, so the lock step's hiding of the add
            // buttons overrides what FillData showed.
            _props1.FillData(LJUIDataProps.Instance.CurSelectProp1ItemId, _props1AddBtn);
			_props2.FillData(LJUIDataProps.Instance.CurSelectProp2ItemId, _props2AddBtn);

			// PvP and plunder fights always lock both slots; other fights lock them until the
			// ItemMerge function is open.
			if(LJUIHelperFight.Instance.FightType == LJFightType.PvpFight || LJUIHelperFight.Instance.FightType == LJFightType.PlunderFight)
			{
				_props1.SetLock(true);
				_props2.SetLock(true);
				_labelLock.Visible = true;
			    NGUITools.SetActive(_props1.GoAddBtn, false); 
                NGUITools.SetActive(_props2.GoAddBtn, false); 
			}
			else
			{
			    if (LJHelperCheckOpen.Instance.CheckIsOpenJustRet(LJFunTypeEnum.ItemMerge))
			    {
			        _props1.SetLock(false);
			        _props2.SetLock(false);
			        _labelLock.Visible = false;
			    }
			    else
			    {
			        _props1.SetLock(true);
			        _props2.SetLock(true);
			        NGUITools.SetActive(_props1.GoAddBtn, false);
			        NGUITools.SetActive(_props2.GoAddBtn, false);
			        _labelLock.Visible = true;
			    }

			}
		}
		
		
		/// <summary>
		/// Insertion sort into a new list: each hero is inserted before the first entry with lower
		/// level, or with equal level and lower fight power, else appended. Input
		/// (10,500),(12,300),(10,800) as (level,power) gives [B], then [B,A], then [B,C,A]. Equal
		/// level and power keep input order; an empty input returns an empty list.
		/// </summary>
		public static List<LJDtHero> SortHero(List<LJDtHero> heros)
		{
			List<LJDtHero> heroList = new List<LJDtHero>();
			for(int i = 0; i < heros.Count; ++i)
			{
				LJDtHero hero = heros[i];
				if(heroList.Count == 0)
				{
					heroList.Add(hero);
				}
				else
				{
					bool heroInsert = true;
			        for(int j = 0; j < heroList.Count; ++j)
			        {
				        LJDtHero heroTemp = heroList[j];
				        if(hero.Level > heroTemp.Level)
				        {
					        heroList.Insert(j, hero);
					        heroInsert = false;
					        break;
				        }
				        else if(hero.Level == heroTemp.Level)
				        {
				        	if(hero.FightPower > heroTemp.FightPower) 
				        	{
						        heroList.Insert(j, hero);
						        heroInsert = false;
						        break;
				        	}
				        }
			        }
			        if(heroInsert)
			        {
						heroList.Add(hero);
		     	    }
				}	
		    }
		    return heroList;
		}
		
		
		/// <summary>
		/// userData holds the roster index given when the item was built; clicks from anything
		/// other than an LJUIButton are ignored.
		/// </summary>
		private void OnReadyHeroBtnClick(System.Object obj)
		{
			LJUIButton formationHeroButton = obj as LJUIButton;
			if (formationHeroButton == null) return;
			int buttonId = Convert.ToInt32(formationHeroButton.userData);
			OnReadyHeroBtnClickInternal(buttonId);
		}
		
		/// <summary>
		/// userData holds the 0-based seat index given in FindFightHeroWidget.
		/// </summary>
		private void OnFightHeroBtnClick(System.Object obj)
		{
			LJUIButton btnFightHero = obj as LJUIButton;
			if (btnFightHero == null) return;
			int buttonId = Convert.ToInt32(btnFightHero.userData);
			OnFightHeroBtnClickInternal(buttonId);
		}

		/// <summary>
		/// Defend mode saves the defend lineup, sends it and closes without checking for an empty
		/// lineup. Otherwise an empty lineup shows an error and saves nothing, and a non-empty one
		/// is saved before the event.
		/// </summary>
		private void OnNextBtnClick(System.Object obj)
		{
			// The fight type is set to AllianceFight and left that way, matching the type
			// FillFightHeroWrapper used when it loaded this lineup.
			if(LJUIDataFight.Instance.IsBackToAlliance)
				LJUIHelperFight.Instance.FightType = LJFightType.AllianceFight;
			
			//修改防守英雄模式
			if(LJUIDataArena.Instance.IsChangeDefendHeroMode)
			{
				LJUIDataArena.Instance.IsChangeDefendHeroMode = false;
				SaveDefendHeroId();
				LJUIUtils.Instance.HidePanel(15);
				return;
			}

			//检查是否为空
			if (CheckSeatIsEmpty())
			{
				LJUIUtils.Instance.ShowUIErrorInfo(21);
				return;
			}
			
			//修改防守英雄模式
			if(LJUIDataArena.Instance.IsChangeDefendHeroMode)
			{
				LJUIDataArena.Instance.IsChangeDefendHeroMode = false;
				SaveDefendHeroId();
			}
			else
			{
				//保存布阵英雄
				SaveFightHeroId();
			}
			
			//发送事件
            if (!LJUIPanelDialogEx.ToggleState &&
                _readyHeroWrapperList.Count >= 5 && 
                !CheckSeatIsFull())
            {
                LJUIUtils.Instance.ShowPanel(130, true);
                LJUIPanelDialogEx.SetCallBack(()=>
                {
                    if (LJUIPanelDialogEx.Operate == OperateType.Ok)
                    {
                        SendMessage(NextBtnEvent);
                    }
                });
            }
            else
            {
                SendMessage(NextBtnEvent);
            }
		}
		
		/// <summary>
		/// In defend mode the flag is cleared and the edited defend lineup is not saved; otherwise
		/// the current lineup is saved before BackBtnEvent is raised.
		/// </summary>
		private void OnBackBtnClick(System.Object obj)
		{
			//修改防守英雄模式
			if(LJUIDataArena.Instance.IsChangeDefendHeroMode)
			{
				LJUIDataArena.Instance.IsChangeDefendHeroMode = false;
			}
			else
			{
				//保存布阵英雄
				SaveFightHeroId();
			}
			//发送事件
			SendMessage(BackBtnEvent);
		}

		/// <summary>
		/// Only a change of index refilters the roster; tabs 0 to 3 each map to the same type
		/// number.
		/// </summary>
		private void OnTabChange(System.Object obj)
		{
			LJUITab _tab = (LJUITab)obj;
			int _index = _tab.GetSelectedIndex();
			if (_selectedTabIndex != _index)
			{
				_selectedTabIndex = _index;
				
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
			}
			
		}

		//点击道具1更改按钮
		private void OnProps1ChangeBtnClick(System.Object obj)
		{
			// A locked slot only explains itself outside PvP and plunder, showing the level that
			// opens ItemMerge, since in those fights the lock is unconditional. An open slot
			// records which slot is being chosen in PrepChoosePropIndex and opens another panel.
			if (_props1.IsLock())
			{
				//战役/流浪才有锁
				if(LJUIHelperFight.Instance.FightType != LJFightType.PvpFight && LJUIHelperFight.Instance.FightType != LJFightType.PlunderFight)
				{
					int needLevel = LJHelperCheckOpen.Instance.GetOpenLevel(LJFunTypeEnum.ItemMerge);
				    LJUIUtils.Instance.ShowUIErrorInfo(78, needLevel.ToString());
				}
			}
			else
			{
				LJUIDataProps.Instance.PrepChoosePropIndex = 1;
				LJUIUtils.Instance.ShowPanel(114, true, true);
			}
		}
		
		//点击道具2更改按钮
		private void OnProps2ChangeBtnClick(System.Object obj)
		{  
			if (_props2.IsLock())
			{
				//战役/流浪才有锁
				if (LJUIHelperFight.Instance.FightType != LJFightType.PvpFight && LJUIHelperFight.Instance.FightType != LJFightType.PlunderFight)
				{
					int needLevel = LJHelperCheckOpen.Instance.GetOpenLevel(LJFunTypeEnum.ItemMerge);
						LJUIUtils.Instance.ShowUIErrorInfo(78, needLevel.ToString());
				}
			}
			else
            {
				LJUIDataProps.Instance.PrepChoosePropIndex = 2;
				LJUIUtils.Instance.ShowPanel(114, true, true);
			}
		}
		
		//点击道具1的卸载按钮
		private void OnProps1ReduceBtnClick(System.Object obj)
		{
			// Locked slots ignore the tap. Both slots are refilled because emptying slot 1 can
			// change slot 2's add flag in the one-battle-item case of SetPropValue.
			if (_props1.IsLock()) return;
			//道具为空
			LJUIDataProps.Instance.CurSelectProp1ItemId = 0;
            bool _props1AddBtn = false ;
            bool _props2AddBtn = false;

            SetPropValue(out _props1AddBtn, out _props2AddBtn);
            _props1.FillData(LJUIDataProps.Instance.CurSelectProp1ItemId,_props1AddBtn);
			_props2.FillData(LJUIDataProps.Instance.CurSelectProp2ItemId,_props2AddBtn);
		}
		
		//点击道具2的卸载按钮
		private void OnProps2ReduceBtnClick(System.Object obj)
		{
			// Mirror of the slot 1 handler for slot 2; both slots are refreshed for the same
			// reason.
			if (_props2.IsLock()) return;
			//道具为空
			LJUIDataProps.Instance.CurSelectProp2ItemId = 0;
            bool _props1AddBtn = false;
            bool _props2AddBtn = false;

            SetPropValue(out _props1AddBtn, out _props2AddBtn);
            _props1.FillData(LJUIDataProps.Instance.CurSelectProp1ItemId,_props1AddBtn);
			_props2.FillData(LJUIDataProps.Instance.CurSelectProp2ItemId,_props2AddBtn);
		}


		/// <summary>
		/// Heroes below the hero table's FightLevel cannot be moved. A seated hero leaves and the
		/// heroes behind it each move back one seat, e.g. [A,B,C,-,-] minus A becomes [B,C,-,-,-].
		/// An unseated hero takes the seat from GetSuitableSeatIndex after the heroes from the last
		/// seat down to that seat each move forward by one.
		/// </summary>
		private void OnReadyHeroBtnClickInternal(int buttonId)
		{
			LJReadyHeroWrapper readyHero = _readyHeroWrapperList[buttonId];
			int sendBuildHeroId = readyHero.HeroId;
			
			//检验战斗中开启英雄的等级
			int fightLevel 		= LJUIUtils.Instance.GetHeroTab(sendBuildHeroId).FightLevel;
			if(_playerMe.Level < fightLevel)
			{
				LJUIUtils.Instance.ShowUIErrorInfo(50, fightLevel.ToString());
				return;
			}
			
			
			int formationIndex		= readyHero.SeatIndex;
			if (formationIndex >= 0) //已上阵
			{
				// In defend mode the last seated hero cannot be removed, so the defend lineup
				// never becomes empty.
				if (LJUIDataArena.Instance.IsChangeDefendHeroMode && CheckValidSeatCount() == 1)
				{
					LJUIUtils.Instance.ShowUIErrorInfo(8);
					return;
				}
				readyHero.MoveLeave();
				// Ascending order matters: seat j moves into j - 1, which the previous step has
				// just freed.
				for (int j = formationIndex + 1; j < _seatPosition.Count; j++)
				{
					LJReadyHeroWrapper hero = GetSeatHeroWrapper(j);
					if (hero != null) hero.MoveRight();
				}
			}
			else //未上阵
			{
				// SeatIndex changes at the start of each move, so a full count also covers heroes
				// still animating into seats.
				if (CheckSeatIsFull()) //阵位全满
				{
					LJUIUtils.Instance.ShowUIErrorInfo(20);
					return;
				}

				//找到英雄合适的位置
				int suitableSeatIndex = GetSuitableSeatIndex(sendBuildHeroId);
				// Descending order frees each target seat before it is filled; the last seat is
				// empty here because the lineup is not full and stays packed to the front.
				// Example: [A(1),C(3)] plus B(2) gives index 1, C moves to seat 2, B enters seat
				// 1.
				for (int j = _seatPosition.Count - 1; j >= suitableSeatIndex; j--)
				{
					LJReadyHeroWrapper hero = GetSeatHeroWrapper(j);
					if (hero != null) hero.MoveLeft();
				}
				readyHero.MoveEnter(suitableSeatIndex);
			}
		}
		
		/// <summary>
		/// Tapping an empty seat does nothing; otherwise the seated hero is removed with the same
		/// rules and shifting as tapping it in the roster.
		/// </summary>
		private void OnFightHeroBtnClickInternal(int buttonId)
		{
			int formationIndex = buttonId;
			LJReadyHeroWrapper readyHero = GetSeatHeroWrapper(formationIndex);
			if (readyHero != null)
			{
				if (LJUIDataArena.Instance.IsChangeDefendHeroMode && CheckValidSeatCount() == 1)
				{
					LJUIUtils.Instance.ShowUIErrorInfo(8);
					return;
				}
				readyHero.MoveLeave();
				for (int i = formationIndex + 1; i < _seatPosition.Count; i++)
				{
					LJReadyHeroWrapper hero = GetSeatHeroWrapper(i);
					if (hero != null) hero.MoveRight();
				}
			}
		}
		
		
        /// <summary>
        /// Hides items that do not match instead of rebuilding, so item indices, userData and
        /// wrapper positions stay aligned; then refreshes the layout and scroll position.
        /// </summary>
        private void OnSelectHeroTab(int type)
        {
        	if(_playerMe == null)  return;
			for(int i = 0; i < _readyHeroWrapperList.Count; i++)
			{
				LJReadyHeroWrapper hero = _readyHeroWrapperList[i];
				if(type != 0)
				{
					if(hero.AttackRange != type)
					{
						_scrollListHero.HideItem(i);
						continue;
					}
				}
				_scrollListHero.ShowItem(i);
			}
			//刷新
			_scrollListHero.RefreshLayoutNoDelay();
			_scrollListHero.ResetPosition();
        }
		
		/// <summary>
		/// Expects a valid seat index from 0 to the seat count minus one.
		/// </summary>
		protected Vector3 GetSeatWorldPositon(int seatIndex)
		{
			return _seatPosition[seatIndex].position;
		}
		
		protected LJReadyHeroWrapper GetReadyHeroWrapper(int heroId)
		{
			for (int i = 0; i < _readyHeroWrapperList.Count; i++)
			{
				LJReadyHeroWrapper hero = _readyHeroWrapperList[i];
				if (hero.HeroId == heroId)
				{
					return hero;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Linear search by SeatIndex; passing -1 would return the first unseated hero, so callers
		/// pass real seat indices.
		/// </summary>
		protected LJReadyHeroWrapper GetSeatHeroWrapper(int seatIndex)
		{
			for (int i = 0; i < _readyHeroWrapperList.Count; i++)
			{
				LJReadyHeroWrapper hero = _readyHeroWrapperList[i];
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
		/// Clears any seat view currently showing the hero, which hides it and marks it empty.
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
		
		/// <summary>
		/// 更新阵容战斗力
		/// </summary>
		protected void UpdateFightPower()
		{
			// Sums FightPower of roster heroes with a seat, e.g. 1200 and 800 show "2000". Called
			// after fills and when an enter or leave animation lands, so the label changes when
			// the icon arrives.
			int formationPower = 0;
			for (int i = 0; i < _readyHeroWrapperList.Count; i++)
			{
				if (_readyHeroWrapperList[i].SeatIndex >= 0)
				{
					formationPower += _readyHeroWrapperList[i].FightPower;
				}
			}
			_labelPowerInfo.SetText((formationPower).ToString());
		}

		/// <summary>
		/// 初始化上阵英雄
		/// </summary>
		protected LJFightHeroWrapper FillSeat(int seatIndex, int heroId)
		{
			// Copies display data from the roster wrapper into the seat view; the hero must be in
			// the roster, as FillSeat reads the wrapper without a null check.
			LJFightHeroWrapper seatHeroView = _fightHeroWrapperList[seatIndex];
			
			LJReadyHeroWrapper hero = GetReadyHeroWrapper(heroId);
			
			int heroIconId = hero.HeroIconId;

			int heroQuality = hero.HeroQuality;
			
			int heroLevel = hero.HeroLevel;
			
			int starCount = hero.StarCount;

			seatHeroView.FillData(this, heroId, heroIconId, heroQuality, heroLevel, starCount);
			
			return seatHeroView;
		}

		/// <summary>
		/// Lets the Move methods hide a filled seat while the flying copy is on its way and show it
		/// again when it lands.
		/// </summary>
		protected void SetSeatVisible(int seatIndex, bool visible)
		{
			LJFightHeroWrapper seatHeroView = _fightHeroWrapperList[seatIndex];
			seatHeroView.SetVisible(visible);
		}

		/// <summary>
		/// 阵位是否为空
		/// </summary>
		private bool CheckSeatIsEmpty()
		{
			return CheckValidSeatCount() == 0;
		}

		/// <summary>
		/// 阵位是否全满
		/// </summary>
		private bool CheckSeatIsFull()
		{
			return CheckValidSeatCount() == FightSeatCount;
		}

		/// <summary>
		/// 已上阵英雄数目
		/// </summary>
		private int CheckValidSeatCount()
		{
			// Counts roster heroes with any seat, including ones still animating, since SeatIndex
			// changes when a move starts.
			int count = 0;
			for (int i = 0; i < _readyHeroWrapperList.Count; i++)
			{
				LJReadyHeroWrapper hero = _readyHeroWrapperList[i];
				if (hero.SeatIndex != -1)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// 按站位找到英雄合适的阵位
		/// </summary>
		private int GetSuitableSeatIndex(int heroId)
		{
			// Returns the first empty seat, or the first seat whose hero has a larger
			// StandPosition, keeping seats ordered by StandPosition with ties in arrival order.
			// The fallback 0 is only reached when every seat is taken, which the caller rules out.
			for (int i = 0; i < _seatPosition.Count; i++)
			{
				LJReadyHeroWrapper seatHero = GetSeatHeroWrapper(i);
				if (seatHero == null)
				{
					return i;
				}
				LJReadyHeroWrapper hero = GetReadyHeroWrapper(heroId);
				if (hero.StandPosition < seatHero.StandPosition)
				{
					return i;
				}
			}
			return 0;
		}

		/// <summary>
		/// 保存布阵英雄
		/// </summary>
		private void SaveFightHeroId()
		{
			// Empty seats are saved as -1, so the stored lineup keeps seat positions.
			int hero1 = -1;
			int hero2 = -1;
			int hero3 = -1;
			int hero4 = -1;
			int hero5 = -1;

			LJReadyHeroWrapper seat1 = GetSeatHeroWrapper(0);
			if (seat1 != null) hero1 = seat1.HeroId;
			LJReadyHeroWrapper seat2 = GetSeatHeroWrapper(1);
			if (seat2 != null) hero2 = seat2.HeroId;
			LJReadyHeroWrapper seat3 = GetSeatHeroWrapper(2);
			if (seat3 != null) hero3 = seat3.HeroId;
			LJReadyHeroWrapper seat4 = GetSeatHeroWrapper(3);
			if (seat4 != null) hero4 = seat4.HeroId;
			LJReadyHeroWrapper seat5 = GetSeatHeroWrapper(4);
			if (seat5 != null) hero5 = seat5.HeroId;

			LJPlayerSetting.Instance.SaveFightHeroId(hero1, hero2, hero3, hero4, hero5);
		}

		/// <summary>
		/// 保存防守英雄并发送竞技场阵容
		/// </summary>
		private void SaveDefendHeroId()
		{
			// The arena data keeps all five values including -1, but the request sent to the data
			// side lists only positive ids, in seat order.
			int hero1 = -1;
			int hero2 = -1;
			int hero3 = -1;
			int hero4 = -1;
			int hero5 = -1;

			LJReadyHeroWrapper seat1 = GetSeatHeroWrapper(0);
			if (seat1 != null) hero1 = seat1.HeroId;
			LJReadyHeroWrapper seat2 = GetSeatHeroWrapper(1);
			if (seat2 != null) hero2 = seat2.HeroId;
			LJReadyHeroWrapper seat3 = GetSeatHeroWrapper(2);
			if (seat3 != null) hero3 = seat3.HeroId;
			LJReadyHeroWrapper seat4 = GetSeatHeroWrapper(3);
			if (seat4 != null) hero4 = seat4.HeroId;
			LJReadyHeroWrapper seat5 = GetSeatHeroWrapper(4);
			if (seat5 != null) hero5 = seat5.HeroId;

			LJUIDataArena.Instance.DefendHero1 = hero1;
			LJUIDataArena.Instance.DefendHero2 = hero2;
			LJUIDataArena.Instance.DefendHero3 = hero3;
			LJUIDataArena.Instance.DefendHero4 = hero4;
			LJUIDataArena.Instance.DefendHero5 = hero5;

			LJDtArena.OPArenaLineup lineup = new LJDtArena.OPArenaLineup();
			if (hero1 > 0) lineup.heroId.Add(hero1);
			if (hero2 > 0) lineup.heroId.Add(hero2);
			if (hero3 > 0) lineup.heroId.Add(hero3);
			if (hero4 > 0) lineup.heroId.Add(hero4);
			if (hero5 > 0) lineup.heroId.Add(hero5);

			LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(188, new LJDtOperationParam[] { lineup }));
		}

		/// <summary>
		/// 去掉无效英雄并向前补位
		/// </summary>
		private void DiscardHero(ref int hero1, ref int hero2, ref int hero3, ref int hero4, ref int hero5)
		{
			// Owned ids are kept and others become -1. Each of four passes shifts later ids left
			// past a gap, enough to pack any layout; (-1,-1,7,-1,9) becomes (-1,7,9,-1,-1) after
			// one pass and (7,9,-1,-1,-1) after the next.
			if (hero1 != -1 && !CheckHeroIsValid(hero1)) hero1 = -1;
			if (hero2 != -1 && !CheckHeroIsValid(hero2)) hero2 = -1;
			if (hero3 != -1 && !CheckHeroIsValid(hero3)) hero3 = -1;
			if (hero4 != -1 && !CheckHeroIsValid(hero4)) hero4 = -1;
			if (hero5 != -1 && !CheckHeroIsValid(hero5)) hero5 = -1;

			for (int i = 1; i < FightSeatCount; i++)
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
		/// Checks against all owned heroes, not the filtered roster, so a hero hidden by a camp
		/// limit still counts as valid.
		/// </summary>
		private bool CheckHeroIsValid(int heroId)
		{
			for (int i = 0; i < _playerMe.Heros.Count; i++)
			{
				if (_playerMe.Heros[i].Id == heroId)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 播放英雄语音
		/// </summary>
		public void PlayVoice(int soundId)
		{
			// A new sound is added to the cache before its load finishes, so a repeat click takes
			// the cached branch instead of loading the voice a second time; the first play happens
			// in the load callback.
			if (_heroVoice.ContainsKey(soundId))
			{
				_heroVoice[soundId].Play();
			}
			else
			{
				LJSound voice = new LJSound();
				voice.Load(soundId, () =>
				{
					voice.Play();
				});
				_heroVoice.Add(soundId, voice);
			}
		}
		
		/// <summary>
		/// 英雄信息组件
		/// </summary>
		protected class LJReadyHeroWrapper
		{
			/// <summary>
			/// Records which move is in flight, so OnMoveOver knows what to do when the copy
			/// arrives.
			/// </summary>
			private enum AnimState
			{
				Idle,
				MoveEnter,
				MoveLeave,
				MoveLeft,
				MoveRight
			}
			
			/// <summary>
			/// 英雄进入阵位时间
			/// </summary>
			private const float MoveEnterSpeed = 0.3f;
			
			/// <summary>
			/// 英雄下阵时间
			/// </summary>
			private const float MoveLeaveSpeed = 0.2f;
			
			/// <summary>
			/// 英雄排序时移动时间
			/// </summary>
			private const float MoveSideSpeed = 0.3f;
			
			/// <summary>
			/// 显隐时间
			/// </summary>
			private const float AlphaSpeed = 0.1f;
			
			private AnimState _animState = AnimState.Idle;
			private LJUIPanelFightSelect _panel;
			/// <summary>
			/// Clone of the roster item that flies between roster and seat; null while idle. A move
			/// started during another move reuses it and flies on from its current position.
			/// </summary>
			private GameObject _copy;
			
			public int HeroId;
			public int HeroIconId;
			public int HeroQuality;
			public int HeroLevel;
			public int StarCount;
			public int FightPower;
			public int AttackRange;
			public int StandPosition;
			public int ChooseVoiceId;
			public Cymevel.Mercenary2.UI.Show.Widget.LJUIImage[] IconStar = new Cymevel.Mercenary2.UI.Show.Widget.LJUIImage[5];
			
			public GameObject Go;
			public Cymevel.Mercenary2.UI.Show.Widget.LJUILabel LabelLevel;
			public Cymevel.Mercenary2.UI.Show.Widget.LJUIImage IconPhoto;
			public Cymevel.Mercenary2.UI.Show.Widget.LJUIImage IconQuality;
			public Cymevel.Mercenary2.UI.Show.Widget.LJUIImage IconSelected;
			public Cymevel.Mercenary2.UI.Show.Widget.LJUIImage IconGrayBg;
			public Cymevel.Mercenary2.UI.Show.Widget.LJUISound SoundHeroClick;
			
			public string TableName;
			
			/// <summary>
			///	上阵下标（-1:待命）
			/// </summary>
			private int _seatIndex = -1;
			
			public int SeatIndex
			{
				get { return _seatIndex; }
				set { _seatIndex = value; }
			}
			
			/// <summary>
			/// Stores the panel the Move methods call back into, sets level, icon and quality
			/// frame, clears the selected look and shows the first starCount stars, e.g. 3 shows
			/// stars 1 to 3 and hides 4 and 5.
			/// </summary>
			public void FillData(LJUIPanel panel,int heroId, int heroIconId, int heroQuality, int heroLevel, int starCount, int fightPower, int attackRange, int standPosition, int chooseVoiceId)
			{
				_panel= panel as LJUIPanelFightSelect;
				HeroId 			= heroId;
				HeroIconId 		= heroIconId;
				HeroQuality 	= heroQuality;
				HeroLevel 		= heroLevel;
				StarCount 		= starCount;
				FightPower 		= fightPower;
				AttackRange	 	= attackRange;
				StandPosition	= standPosition;
				ChooseVoiceId	= chooseVoiceId;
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
				UnSelect();
				for (int i = 0; i < LJUIPanelFightSelect.ReadyHeroStarCount; i++)
				{
					LJUIImage star = IconStar[i];
					if (star != null)
					{
						if (i + 1 <= starCount)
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
			
			/// <summary>
			/// Only IconSelected is null-checked; the gray background is shown together with it.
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
			/// Destroys the flying copy and the icon widgets; setting Go to null makes a pending
			/// OnMoveOver return early.
			/// </summary>
			public void Release()
			{
				_panel = null;
				if(_copy != null)
				{
					NGUITools.Destroy(_copy);
					_copy = null;
				}
				Go = null;
				LabelLevel = null;
				if(IconPhoto != null)
				{
					IconPhoto.Destroy();
					IconPhoto = null;
				}
				if(IconQuality != null)
				{
					IconQuality.Destroy();
					IconQuality = null;
				}
				if(IconSelected != null)
				{
					IconSelected.Destroy();
					IconSelected = null;
				}
				if(IconGrayBg != null)
				{
					IconGrayBg.Destroy();
					IconGrayBg = null;
				}
				for(int i = 0 ; i < IconStar.Length; ++i)
				{
					IconStar[i].Destroy();
					IconStar[i] = null;
				}
				IconStar = null;
				SoundHeroClick = null;
			}
			
			/// <summary>
			/// Shows the out effect on the original and its copy; the original's effect is hidden
			/// again when the move ends. The seat is filled at once but kept hidden until the copy
			/// lands, and the hero's voice is played.
			/// </summary>
			public void MoveEnter(int seatIndex)
			{
				if (_copy == null)
				{
					_copy = UIUtils.CopyObject(Go);
					Transform tranGetOut = Go.transform.FindChild("Tx_Ui_Getout");
					tranGetOut.gameObject.SetActive(true);
					Transform tranOut = _copy.transform.FindChild("Tx_Ui_Getout");
					tranOut.gameObject.SetActive(true);
					HideCopyObjectSomthing(_copy);
				}
				Select();
				_seatIndex = seatIndex;
				_animState = AnimState.MoveEnter;
				_panel.FillSeat(_seatIndex, HeroId);
				_panel.SetSeatVisible(_seatIndex, false);
				Vector3 srcPosition = _copy.transform.position;
				Vector3 desPosition = _panel.GetSeatWorldPositon(seatIndex);
				LJUIActionUtils.MoveIconAction(_copy, srcPosition, desPosition, MoveEnterSpeed, OnMoveOver);
				_panel.PlayVoice(ChooseVoiceId);
			}
			
			public void MoveLeave()
			{
				// The copy must be placed at the current seat before _seatIndex becomes -1 below.
				if (_copy == null)
				{
					_copy = UIUtils.CopyObject(Go);
					_copy.transform.position = _panel.GetSeatWorldPositon(_seatIndex);
					HideCopyObjectSomthing(_copy);
				}
				UnSelect();
				_seatIndex = -1;
				_animState = AnimState.MoveLeave;
				// The seat view is cleared at once; only the fight power waits for the animation
				// to end.
				_panel.ClearFightHeroWrapper(HeroId);
				Vector3 srcPosition = _copy.transform.position;
				Vector3 desPosition = Go.transform.position;
				LJUIActionUtils.MoveIconAction(_copy, srcPosition, desPosition, MoveLeaveSpeed, OnMoveOver);
				
				if (SoundHeroClick != null)
				{
					SoundHeroClick.Play();
				}
			}
			
			/// <summary>
			/// Moves the hero one seat up, to make room for an entering hero; it does nothing for
			/// an unseated hero or one in the last seat (4).
			/// </summary>
			public void MoveLeft()
			{
				if (_seatIndex == -1 || _seatIndex == 4) return;
				
				if (_copy == null)
				{
					_copy = UIUtils.CopyObject(Go);
					_copy.transform.position = _panel.GetSeatWorldPositon(_seatIndex);
					HideCopyObjectSomthing(_copy);
				}
				_seatIndex++;
				_animState = AnimState.MoveLeft;
				_panel.ClearFightHeroWrapper(HeroId);
				_panel.FillSeat(_seatIndex, HeroId);
				_panel.SetSeatVisible(_seatIndex, false);
				Vector3 srcPosition = _copy.transform.position;
				Vector3 desPosition = _panel.GetSeatWorldPositon(_seatIndex);

				LJUIActionUtils.MoveIconAction(_copy, srcPosition, desPosition, MoveEnterSpeed, OnMoveOver);
			}

			/// <summary>
			/// Moves the hero one seat down, filling a gap left by a leaving hero; it does nothing
			/// for an unseated hero or one in seat 0.
			/// </summary>
			public void MoveRight()
			{
				if (_seatIndex == -1 || _seatIndex == 0) return;
				if (_copy == null)
				{
					_copy = UIUtils.CopyObject(Go);
					_copy.transform.position = _panel.GetSeatWorldPositon(_seatIndex);
					HideCopyObjectSomthing(_copy);
				}
				_seatIndex--;
				_animState = AnimState.MoveRight;
				_panel.ClearFightHeroWrapper(HeroId);
				_panel.FillSeat(_seatIndex, HeroId);
				_panel.SetSeatVisible(_seatIndex, false);
				Vector3 srcPosition = _copy.transform.position;
				Vector3 desPosition = _panel.GetSeatWorldPositon(_seatIndex);

				LJUIActionUtils.MoveIconAction(_copy, srcPosition, desPosition, MoveEnterSpeed, OnMoveOver);
			}

			/// <summary>
			/// Finishes whichever move was last started: shows the destination seat and updates
			/// power as the state needs, then destroys the copy and returns to Idle.
			/// </summary>
			public void OnMoveOver()
			{
				//Release()可能早于OnMoveOver
				if (Go == null)   return;
				if (_animState == AnimState.MoveEnter)
				{
					_panel.UpdateFightPower();
					_panel.SetSeatVisible(_seatIndex, true);
					Transform tranGetOut = Go.transform.FindChild("Tx_Ui_Getout");
					tranGetOut.gameObject.SetActive(false);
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
			
			/// <summary>
			/// Removes the selected and gray overlays from the copy and disables the colliders and
			/// scripts on the copy's root object, so the flying copy does not look selected or
			/// react like the real item.
			/// </summary>
			private void HideCopyObjectSomthing(GameObject copyObject)
			{
				GameObject goSeleteCopy = LJUIUtils.Instance.FindChild("LJUIImageSelect", copyObject.transform, false).gameObject;
				UIUtils.SetActive(goSeleteCopy, false);
				GameObject goMaskCopy = LJUIUtils.Instance.FindChild("LJUIImageGrayBg", copyObject.transform, false).gameObject;
				UIUtils.SetActive(goMaskCopy, false);
				DisableAllCollider(copyObject);
				DisableAllScripts(copyObject);
			}
			
			private void DisableAllScripts(GameObject obj)
			{
				MonoBehaviour[] mbs = obj.GetComponents<MonoBehaviour>();
				for (int i = 0; i < mbs.Length; i++)
				{
					mbs[i].enabled = false;
				}
			}

			private void DisableAllCollider(GameObject obj)
			{
				Collider[] cols = obj.GetComponents<Collider>();
				for (int i = 0; i < cols.Length; i++)
				{
					cols[i].enabled = false;
				}
			}
		}
		
		/// <summary>
		/// 已上阵英雄组件
		/// </summary>
		protected class LJFightHeroWrapper
		{
			/// <summary>
			/// HeroId -1 marks an empty seat.
			/// </summary>
			public GameObject Go;
			public int HeroId = -1;
			public Cymevel.Mercenary2.UI.Show.Widget.LJUILabel LabelLevel;
			public Cymevel.Mercenary2.UI.Show.Widget.LJUIImage IconPhoto;
			public Cymevel.Mercenary2.UI.Show.Widget.LJUIImage IconQuality;
			public Cymevel.Mercenary2.UI.Show.Widget.LJUIImage[] IconStar = new Cymevel.Mercenary2.UI.Show.Widget.LJUIImage[5];
			public string TableName;
			
			/// <summary>
			/// Activates the seat object; the Move methods hide it again right after when an
			/// animation is pending.
			/// </summary>
			public void FillData(LJUIPanel panel, int heroId, int heroIconId, int heroQuality, int heroLevel, int starCount)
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
				// Same star rule as the roster wrapper: star i is visible when i is below
				// starCount.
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
				if(IconPhoto != null)
				{
					IconPhoto.Destroy();
					IconPhoto = null;
				}
				if(IconQuality != null)
				{
					IconQuality.Destroy();
					IconQuality = null;
				}
				for(int i = 0 ; i < IconStar.Length; ++i)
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
			public Cymevel.Mercenary2.UI.Show.Widget.LJUIImage ImgIcon;
			public Cymevel.Mercenary2.UI.Show.Widget.LJUIImage ImgSide;
			public Cymevel.Mercenary2.UI.Show.Widget.LJUIImage ImgLock;
            public UISprite sprPropsAdd;
            public TweenAlpha tweenPropsAdd;
			
			/// <summary>
			/// Item id 0 means an empty slot: default frame, no icon, add shown, reduce hidden.
			/// bProp turns the add pulse on; otherwise the tween stops and alpha is set to 1 so the
			/// icon does not stay half faded. A non-zero id with no item table entry leaves the
			/// slot unchanged.
			/// </summary>
			public void FillData(int itemId, bool bProp= false)
			{
				if (itemId == 0)
				{
					string sideName = LJUIUtils.Instance.GetFightDropsCircleName(0);
					ImgSide.SetSpriteByName(sideName);
					ImgIcon.Visible = false;
					NGUITools.SetActive(GoReduceBtn, false);
					NGUITools.SetActive(GoAddBtn, true);
				    if (!bProp)
				    {
				        tweenPropsAdd.enabled = false;
				        sprPropsAdd.alpha = 1;
				    }
				    else
				    {
                        tweenPropsAdd.enabled = true;
				    }
				}
				else
				{
					LJDtPItemTab tab = LJUIUtils.Instance.GetItemTab(itemId);
					if (tab != null)
					{
						int iconId = tab.IconResId;
						int quality = tab.Quality;
						string sideName = LJUIUtils.Instance.GetFightDropsCircleName(quality);
						ImgSide.SetSpriteByName(sideName);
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
				if(ImgIcon != null)
				{
					ImgIcon.Destroy();
					ImgIcon = null;
				}
				if(ImgSide != null)
				{
					ImgSide.Destroy();
					ImgSide = null;
				}
				if(ImgLock != null)
				{
					ImgLock.Destroy();
					ImgLock = null;
				}
                sprPropsAdd = null;
                tweenPropsAdd = null;
			}

			/// <summary>
			/// The lock state is the visibility of the lock image, so IsLock returns whatever
			/// SetLock last set.
			/// </summary>
			public void SetLock(bool isLock)
			{
				ImgLock.Visible = isLock;
			}

			public bool IsLock()
			{
			    return ImgLock.Visible;
			}
		}
   }
}
