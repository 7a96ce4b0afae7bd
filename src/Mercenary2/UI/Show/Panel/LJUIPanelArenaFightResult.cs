/*
 * Shows the result of an arena fight. Show sends two data queries, one for arena data and one for
 * the player's own data. Both replies land in OnDataQuery, which caches each one and runs FillData
 * only once both are present. FillData reads the fight record and fills up to five hero slots: the
 * defender's heroes when the player is the defender, and the challenger's heroes only when the
 * challenger won. It then switches the win and lose views and, one frame later, may open the
 * rank-up panel. Each button ends the fight through the fight helper with its own end action.
 */
using UnityEngine;
using System.Collections.Generic;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.UI.Show;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Behaviour;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.UI.Data;


namespace Cymevel.Mercenary2.UI.Show.Panel
{
	public class LJUIPanelArenaFightResult : LJUIPanel
	{
		public LJUIPanelArenaFightResult(int id): base(id)
		{
		}


        /// <summary>
        /// Holds the widgets of one hero slot. FillData shows the slot and sets its widgets, Clear
        /// hides it and sets HeroId to -1, and Release destroys the image widgets it holds.
        /// </summary>
        class HeroWrapper
        {
            public int HeroId;
            public GameObject Go;
            public LJUILabel LabelLevel;
            public LJUIImage IconPhoto;
            public LJUIImage IconQuality;
            public string TableName;
            /// <summary>
            /// Five star images per slot; FillData and IntialValues only use indexes 0 to 4.
            /// </summary>
            public LJUIImage[] IconStar = new LJUIImage[5];

            public void  FillData(LJUIPanel panel, int heroId, int heroIconId, int heroQuality, int heroLevel, int starCount)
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
                    IconQuality.SetSpriteByName(string.Format("UINewIconHeroQuality{0}", heroQuality));
                }

                // Stars at an index below starCount are shown and the rest are hidden. For
                // example, starCount 3 shows indexes 0 to 2 and hides 3 and 4. A starCount above 5
                // shows all five stars, and null entries are skipped.
                for (int i = 0; i < 5; i++)
                {
                    LJUIImage img = IconStar[i];

                    if (img != null)
                    {
                        if (i < starCount)
                        {
                            img.SetVisible(true);
                        }
                        else
                        {
                            img.SetVisible(false);
                        }
                    }
                }

                // Resets the slot's star table, named in TableName, after the star visibility has
                // changed.
                panel.ResetNGUITable(TableName);
            }

            public void Clear()
            {
                HeroId = -1;
                UIUtils.SetActive(Go, false);
            }

            /// <summary>
            /// Go and LabelLevel are only dropped, while the images are destroyed. IconStar ends up
            /// null, so a later FillData on this wrapper would fail at the star loop.
            /// </summary>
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

                for (int i = 0; i < IconStar.Length; i++)
                {
                    if (IconStar[i] != null)
                    {
                        IconStar[i].Destroy();
                    }
                    IconStar[i] = null;
                }
                IconStar = null;
            }
        }
		
		#region 初始化
		
		private GameObject _goWin;
		
		private GameObject _goLost;
		
		//退出
		private LJUIButton _btnQuit;
		
		//再次挑战
		private LJUIButton _btnReplay;
		
		private LJUIButton _btnData;
		
		private GameObject _uiLose;
		
		private GameObject _uiLeftHero;
		
		//技能符文引导按钮
		private LJUIButton _btnGuideSkill;
		
		//星级引导
		private LJUIButton _btnGuideStar;
		
		//升级引导
		private LJUIButton _btnGuideUpgrade;
		
		private LJUIButton _btnGuideSumUp;
		
		/// <summary>
		/// IntialValues fills this with five wrappers; widget slot number i ends up at list index
		/// i-1.
		/// </summary>
		private List<HeroWrapper> _heros = new List<HeroWrapper>();
		
		public override void IntialValues()
		{
			_goWin = FindChild( "LJUILeftWin" , cachedTransform, false).gameObject;
			
			_goLost = FindChild( "LJUILeftLose" , cachedTransform, false).gameObject;
			
			_btnQuit = FindWidget<LJUIButton>( "LJUIButtonClose");
			
			_btnReplay = FindWidget<LJUIButton>( "LJUIButtonRepeat");
			
			_btnData = FindWidget<LJUIButton>( "LJUIButtonData");
			
			_uiLose = FindChild( "LJUILose" , cachedTransform, false).gameObject;
			
			_uiLeftHero = FindChild( "LJUILeftHero" , cachedTransform, false).gameObject;
			
			_btnGuideSkill = FindWidget<LJUIButton>( "1LJUIButtonGuideSkill");
			
			_btnGuideStar = FindWidget<LJUIButton>( "2LJUIButtonGuideStar");
			
			_btnGuideUpgrade = FindWidget<LJUIButton>( "3LJUIButtonGuideUpgrade");
			
			_btnGuideSumUp = FindWidget<LJUIButton>( "4LJUIButtonGuideSumUp");
			
			// Widget names use 1-based slot numbers. Star names put the star index first and the
			// slot second, so slot 2, star 3 is "3LJUIImageStar2".
			for (int i = 1; i <= 5; i++)
			{
				HeroWrapper hero = new HeroWrapper();
				
				hero.Go = FindChild( string.Format("LJUIHero{0}", i) , cachedTransform, false).gameObject;
				
				hero.LabelLevel = FindWidget<LJUILabel>(string.Format("LJUILabelLevelInfo{0}", i));
				
				hero.IconPhoto = FindWidget<LJUIImage>(string.Format("LJUIImageHeroIcon{0}", i));
				
				hero.IconQuality = FindWidget<LJUIImage>(string.Format("LJUIImageQualityGray{0}", i));
				
				for (int j = 1; j <= 5; j++)
				{
					string imgName = string.Format("{0}LJUIImageStar{1}", j, i);
					
					hero.IconStar[j - 1] = FindWidget<LJUIImage>(imgName);
				}
				
				hero.TableName = string.Format("LJUIStar{0}", i);
				
				_heros.Add(hero);
			}
			
			_btnQuit.AddMsgHandler(OnBtnQuitClick);
			
			_btnReplay.AddMsgHandler(OnBtnReplayClick);
			
			_btnData.AddMsgHandler(OnBtnDataClick);
			
			// All four guide buttons share one handler, so the panel cannot tell which of them was
			// clicked.
			_btnGuideSkill.AddMsgHandler(OnBtnGuideClick);
			
			_btnGuideStar.AddMsgHandler(OnBtnGuideClick);
			
			_btnGuideUpgrade.AddMsgHandler(OnBtnGuideClick);
			
			_btnGuideSumUp.AddMsgHandler(OnBtnGuideClick);
		}
		
		#endregion
		
		#region show
		
		/// <summary>
		/// Both queries use OnDataQuery as their callback. The order of the replies does not
		/// matter, because FillData waits until both caches are set.
		/// </summary>
		public override bool Show(LJMsgUIShow.MsgArg arg)
		{
			if (!base.Show(arg))
				return false;
			
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
			                            new LJMsgDtQuery(LJDataGlobal.IdDtArena, OnDataQuery, new LJDtArena.QPArenaBase()));
			
			LJGame.Instance.SendMessage(this, MsgTarget.Data,
			                            new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new LJDtPlayer.QPHero()));
			return true;
		}
		#endregion
		
		#region destroy
		
		/// <summary>
		/// Until the scale animation is done, this only sets delayDestroy and returns, leaving
		/// every reference in place.
		/// </summary>
		public override void Destroy()
		{
			if (!isScaleDone)
			{
				delayDestroy = true;
				return;
			}
			
			_goWin = null;
			
			_goLost = null;
			
			_btnQuit = null;
			
			_btnReplay = null;
			
			_btnData = null;
			
			_uiLose = null;
			
			_uiLeftHero = null;
			
			_btnGuideSkill = null;
			
			_btnGuideStar = null;
			
			_btnGuideUpgrade = null;
			
			_btnGuideSumUp = null;
			// Each wrapper is released and its entry set to null before the list itself is cleared
			// and dropped.
			if (_heros != null)
			{
				for (int i = 0; i < _heros.Count; i++)
				{
					_heros[i].Release();
					_heros[i] = null;
				}

				_heros.Clear();
				_heros = null;
			}
			
			_dtArena = null;
			
			_dtPlayerMe = null;
			
			base.Destroy();
		}
		
		#endregion
		
		#region 数据
		
		private LJDtArena _dtArena;
		
		private LJDtPlayerMe _dtPlayerMe;
		
		/// <summary>
		/// One callback serves both queries, and type tests choose which cache to set. A reply that
		/// arrives after both caches are set runs FillData again.
		/// </summary>
		private void OnDataQuery(LJData data)
		{
			if (data is LJDtArena)
			{
				_dtArena = data as LJDtArena;
			}
			if (data is LJDtPlayerMe)
			{
				_dtPlayerMe = data as LJDtPlayerMe;
			}
			
			if (_dtArena != null && _dtPlayerMe != null)
				FillData();
		}
		
		private void FillData()
		{
			string charId = _dtPlayerMe.CharId;
			
			LJArenaRecordInfo info = _dtArena.ArenFightInfo.RecordInfo;
			
			// Returns without filling slots or scheduling the rank-up panel when either id is
			// empty or the player is neither side of the record.
			if (string.IsNullOrEmpty(info.ChalengerId) || string.IsNullOrEmpty(info.DefenderId))
				return;
			
			if (charId != info.ChalengerId && charId != info.DefenderId)
				return;
			
			// "enemy" is always the defender and "me" is always the challenger, whoever the local
			// player is.
			string enemyId = info.DefenderId;
			
			string enemyName = info.DefenderName;
			
			int enemyIconId = info.DefenderIcon;
			
			int enemyLelvel = info.DefenderLevel;
			
			bool enemyIsVip = info.DefenderVip != LJVipRankEnum.None;
			
			// The winner is matched by id, so a WinerId that matches neither side leaves both
			// flags false and shows the lose view.
			bool enemyIsWin = info.WinerId == info.DefenderId;
			
			
			string meId = info.ChalengerId;
			
			string meName = info.ChalengerName;
			
			int meIconId = info.ChallengerIcon;
			
			int meLevel = info.ChallengerLevel;
			
			bool meIsVip = info.ChallengerVip != LJVipRankEnum.None;
			
			bool meIsWin = info.WinerId == info.ChalengerId;
			
			
			// All five slots are hidden first, so slots without a hero stay hidden.
			for (int i = 0; i < _heros.Count; i++)
			{
				_heros[i].Clear();
			}
			
			
			//判断我是否防守者
			if (charId == enemyId)
			{
				
				//填充防守者的武将信息
				for (int i = 0; i < _dtArena.ArenFightInfo.DefendHeros.Count; i++)
				{
					// The hero at list index i goes into slot i.
					LJDtHero hero = _dtArena.ArenFightInfo.DefendHeros[i];
					
					int heroId = hero.Id;
					
					int heroIconId = LJUIUtils.Instance.GetHeroIconId(heroId);
					
					int heroLevel = hero.Level;
					
					int heroQuality = (int)hero.Quality;
					
					int heroStarCount = (int)hero.Star;
					
					_heros[i].FillData(this, heroId, heroIconId, heroQuality, heroLevel, heroStarCount);
				}
				
				// Seen from the defender's side, the win view shows when the defender won.
				// _uiLeftHero and _uiLose are not changed in this branch.
				NGUITools.SetActiveSelf(_goWin, enemyIsWin);
				NGUITools.SetActiveSelf(_goLost, !enemyIsWin);
			}
			else
			{
				
				//填充攻擊者武将信息
				if (meIsWin)
				{
					// Challenger heroes are shown only when the challenger wins. On a loss the
					// slots stay hidden and _uiLose is shown instead.
					for (int i = 0; i < _dtArena.ArenFightInfo.ChallengerHeros.Count; i++)
					{
						LJDtHero hero = _dtArena.ArenFightInfo.ChallengerHeros[i];
						
						int heroId = hero.Id;
						
						int heroIconId = LJUIUtils.Instance.GetHeroIconId(heroId);
						
						int heroLevel = hero.Level;
						
						int heroQuality = (int)hero.Quality;
						
						int heroStarCount = (int)hero.Star;
						
						_heros[i].FillData(this, heroId, heroIconId, heroQuality, heroLevel, heroStarCount);
					}
				}
				
				NGUITools.SetActiveSelf(_goWin, meIsWin);
				NGUITools.SetActiveSelf(_goLost, !meIsWin);
				NGUITools.SetActiveSelf(_uiLeftHero, meIsWin);
				NGUITools.SetActiveSelf(_uiLose, !meIsWin);
			}
			
			// Waits one frame before possibly opening the rank-up panel.
			LJBhvDelaySystem.Instance.DelayFrame(ShowUpPanel, 1);
		}
		
		private void ShowUpPanel()
		{
			// Opens the rank-up panel only for PvP fights, and only when the arena data flags a
			// rank-up.
			if (LJUIHelperFight.Instance.FightType == LJFightType.PvpFight && LJUIDataArena.Instance.IsShowRankUpPanel)
			{
				LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.ArenaHistoryRank, true, true, false);
			}
		}
		#endregion
		
		#region Button事件
		
		/// <summary>
		/// Quit ends the fight with the FightAgain action, while replay uses PvpFightReplay.
		/// </summary>
		private void OnBtnQuitClick(object data)
		{
            LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.FightAgain);
		}
		
		private void OnBtnReplayClick(object data)
		{
			LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.PvpFightReplay);
		}
		
		private void OnBtnDataClick(object data)
		{
			LJUIUtils.Instance.ShowPanel((int) LJUIDefine.PanelId.BattleData, true, false, false);
		}
		
		/// <summary>
		/// Every guide button sets Skill as the panel to jump to and then ends the fight with
		/// StayCity.
		/// </summary>
		private void OnBtnGuideClick(object data)
		{
			LJUIDataFight.Instance.fightLoseSkipToPanel = (int)LJUIDefine.PanelId.Skill;

            LJUIHelperFight.Instance.OnFightEnd(LJFightEndAction.StayCity);
		}
		#endregion
	}
}
