/*
 * Drives the game's main screen: currency labels, a top money bar with switchable coin groups, a
 * slide-out right menu with notice badges, and buttons that forward clicks as panel messages.
 * IntialValues looks up every widget by child name, binds the click handlers and hides the badges.
 * Show sets panel depth, may schedule the menu to open, and queries the local player's data.
 * SetData chooses an action by the runtime type of the incoming UI data: refresh labels, play a
 * sound, update badges, open or close the menu, toggle the backdrop, or switch coin groups. All
 * menu state changes go through IsMenuOpen, which plays the open and close animations, writes the
 * state into LJUIDataUIMain and notifies the guide manager.
 */
using UnityEngine;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Manager;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Logic.Guide;
using Cymevel.Mercenary2.Behaviour;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelMain : LJUIPanel
    {
        public LJUIPanelMain(int id) : base(id) { }

        #region 界面定义和事件处理

        //界面事件定义
        public const string HeadBtnClickEvent = "HeadBtnClickEvent";
        /// <summary>
        /// Event names that the click handlers below pass to SendMessage.
        /// </summary>
        public const string HeroBtnClickEvent = "HeroBtnClickEvent";
        public const string SignBtnClickEvent = "SignBtnClickEvent";
        public const string BuyBtnClickEvent = "BuyBtnClickEvent";
        public const string MailBtnClickEvent = "MailBtnClickEvent";
        public const string BagBtnClickEvent = "BagBtnClickEvent";
        public const string MainTaskClickEvent = "MainTaskClickEvent";
        public const string DailyTaskClickEvent = "DailyTaskClickEvent";
        public const string BuyGoldBtnClickEvent = "BuyGoldBtnClickEvent";
        public const string BuyEnergyBtnClickEvent = "BuyEnergyBtnClickEvent";
        public const string BookBtnClickEvent = "BookBtnClickEvent";
        public const string JewelBtnClickEvent = "JewelBtnClickEvent";

        public const string PhysicalTipsBtnClickEvent = "PhysicalTipsBtnClickEvent";


		/// <summary>
		/// Toggle button that opens and closes the right menu; its visual state is kept in step by
		/// the IsMenuOpen setter.
		/// </summary>
		private LJUIToggleButton menuBtn;
		private bool isMenuOpen = false;
        /// <summary>
        /// While the guide holds the right menu, every assignment is ignored, so callers that set
        /// it and then read it back still see the old state. Assigning the current value does
        /// nothing, so the animation and guide event fire only on a real change.
        /// </summary>
        bool IsMenuOpen
        {
            get { return isMenuOpen; }
            set
            {
                //如果是被锁住 则不能执行动画
                if (LJUIDataUIMain.Instance.IsGuideControlRightMenu)
                {
                    return;
                }
                if(isMenuOpen != value)
                {
					isMenuOpen = value;
					// The field is already updated, so the toggle shows the new state.
					menuBtn.SetToggleState(IsMenuOpen);

                    // Writes the state into shared UI data so code outside this panel can read it.
                    LJUIDataUIMain.Instance.IsCurMenuOpen = isMenuOpen;

					if(isMenuOpen)
					{
						PlayAnimation("LJUIMain2", "LJUIMain2_Open");
					}
					else
					{
						PlayAnimation("LJUIMain2", "LJUIMain2_Close");
					}

                    // Reached only on a real change, so the guide sees one event per open or
                    // close.
                    LJGuideEventManager.GetSingleton.OnClickUI(isMenuOpen);
				}
            }
		}

		//重新刷新当前面板对象的参数
		public override void IntialValues ()
		{
            // Widgets are found by child name, so these strings must match the names in the
            // panel's hierarchy for the fields to be set.
            menuBtn = FindWidget<LJUIToggleButton> ("LJUIButtonMainControl");
            heroBtn = FindWidget<LJUIButton> ("LJUIButtonHero");
            diamondLabel = FindWidget<LJUILabel> ("LJUILabelJewel");
            glodLabel = FindWidget<LJUILabel> ("LJUILabelGold");
            strenLabel = FindWidget<LJUILabel> ("LJUILabelEnergy");

            arenaLabel = FindWidget<LJUILabel>("LJUILabelArena");//竞技场货币
            expeditionLabel = FindWidget<LJUILabel>("LJUILabelExpedition");//大转盘

            mainNoticeImage = FindWidget<LJUIImage> ("LJUIImageNotice0");
			bagBtn = FindWidget<LJUIButton> ("LJUIButtonBag");
            mainTaskBtn = FindWidget<LJUIButton> ("LJUIButtonTask");
            dailyTaskBtn = FindWidget<LJUIButton> ("LJUIButtonDaily");
            buyGoldBtn = FindWidget<LJUIButton> ("LJUIButtonGold");
            buyEnergyBtn = FindWidget<LJUIButton> ("LJUIButtonEnergy");
            bookBtn = FindWidget<LJUIButton> ("LJUIButton5");
            jewelBtn = FindWidget<LJUIButton> ("LJUIButtonJewel");

            physicalTipsBtn = FindWidget<LJUIButton> ("LJUIButtonCoin3");
            addPhysicalSound = FindWidget<LJUISound>("LJUISound");
			trsPhysicalImg = FindChild("LJUIImageCoimBg3", cachedTransform, false);

			//快捷暗箱
			rightMenuBack = FindWidget<LJUIImage>("RightBack");
			// The dim backdrop stays hidden until the menu opens while IsFullBack is true.
			rightMenuBack.SetVisible(false);

			//获取动画控制器
			ani = FindChild("LJUIMainAnimation", cachedTransform,false).GetComponent<Animation>();
			AniLenth = ani["UIAnimation_Main_Open"].length;

            //获取Transfrom
            rightMenuTran = FindChild("LJUIRight", cachedTransform, false);
            // rightTran is the right menu root: Show raises its UIPanel depth and OnUpdate polls
            // its Animation.
            rightTran = FindChild("LJUIMain2", cachedTransform, false);
			topMenuTran = FindChild ("LJUIMain1", cachedTransform, false);

            //绑定事件回调
            menuBtn.AddMsgHandler(OnMenuBtnClick);
            heroBtn.AddMsgHandler(OnOpenHero);
            bagBtn.AddMsgHandler (OnBagBtnClick);
            mainTaskBtn.AddMsgHandler (OnMainTaskBtnClick);
            dailyTaskBtn.AddMsgHandler (OnDailyTaskBtnClick);
            buyGoldBtn.AddMsgHandler (OnBuyGoldBtnClick);
            buyEnergyBtn.AddMsgHandler (OnBuyEnergyBtnClick);
            bookBtn.AddMsgHandler (OnBookBtnClick);
            jewelBtn.AddMsgHandler (OnJewelClick);
            physicalTipsBtn.AddMsgHandler(OnPhysicalTipsBtnClick);

            // Coin groups 1 to 3 are the normal currency set, group 4 the arena currency and group
            // 5 the expedition currency, as SetData switches them.
            goCoin1 = FindChild("LJUITopCoin1", cachedTransform, false).gameObject;
            goCoin2 = FindChild("LJUITopCoin2", cachedTransform, false).gameObject;
            goCoin3 = FindChild("LJUITopCoin3", cachedTransform, false).gameObject;
            goCoin4 = FindChild("LJUITopCoin4", cachedTransform, false).gameObject;
            goCoin5 = FindChild("LJUITopCoin5", cachedTransform, false).gameObject;

			//使用新的动画系统
			PlayAnimation("LJUIMain2","LJUIMain2_Close_Only");

			// The close-only animation above sets the menu's start pose without going through
			// IsMenuOpen, so no guide event is raised and the field stays false.
			heroNoticeImage = FindWidget<LJUIImage> ("LJUIImageNotice1");
			dailyTaskNoticeImage = FindWidget<LJUIImage> ("LJUIImageNotice4");
			mainTaskNoticeImage = FindWidget<LJUIImage> ("LJUIImageNotice3");

			// All badges start hidden; UpdateNoticeIcons and CheckMainNotice turn them on from
			// notice state later.
			heroNoticeImage.SetVisible (false);
			dailyTaskNoticeImage.SetVisible (false);
			mainTaskNoticeImage.SetVisible (false);
			mainNoticeImage.SetVisible (false);

			SetPanelDepth (201);

            // Must run after bookBtn is found, since it changes that button's children.
            CheckBookBtnSprite();
		}

        /// <summary>
        /// If the base class refuses to show, the method returns false before touching any widget
        /// or data.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (false == base.Show(arg))
            {
                return false;
            }

			//主界面的顶部菜单必须最先
			UIPanel rightPanel = rightTran.GetComponent<UIPanel>();
			UIPanel uiPanel = topMenuTran.GetComponent<UIPanel>();
			if (rightPanel != null && uiPanel != null)
			{
				// Puts the right menu one depth above the top bar, e.g. top bar depth 5 gives the
				// right menu 6, so it draws over it.
				rightPanel.depth = uiPanel.depth + 1;
			}

            // IsOpenMenu is a one-shot request: it is cleared at once, and the menu opens 0.5
            // seconds later in DelayPlayOpen.
            if(LJUIDataUIMain.Instance.IsOpenMenu)
            {
				appTimer = SetTimer(0.5f, DelayPlayOpen, false);
                LJUIDataUIMain.Instance.IsOpenMenu = false;
            }

            // Each show resets to the normal three-coin layout, the same one
            // MoneyState.Show3Normal selects.
            goCoin1.SetActive(true);
            goCoin2.SetActive(true);
            goCoin3.SetActive(true);
            goCoin4.SetActive(false);
            goCoin5.SetActive(false);

            // The query answers through OnDataQuery, which sets playerMe only when the result is
            // an LJDtPlayerMe.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new LJDtPlayer.QPBase()));

            //App打开注册推送
            LJRemotePushManager.Instance.LoadFinishRegisterGameServer();


            return true;
        }

        /// <summary>
        /// Also the callback that OnMenuBtnClick registers with UIUtils.AddAutoClose. It does its
        /// own work only while the menu is open.
        /// </summary>
        protected override void OnPanelCloseAuto(object obj)
        {
            base.OnPanelCloseAuto(obj);

            if (IsMenuOpen)
            {
                //相关说明 具体查看LJUIPanel.OnPanelCloseAuto方法上的说明
                IsMenuOpen = false;
                HideAllNotice();

                // The backdrop and collider are removed only in full-back mode, the only mode in
                // which they were added.
                if(LJUIDataMainOPMenuBack.Instance.IsFullBack)
                {
                    rightMenuBack.SetVisible(false);
                    UIUtils.CancelFullScreenCollider(cachedTransform);
                }
            }
        }


		public override void OnUpdate ()
		{
			base.OnUpdate ();

            // Updated every frame; the top bar timeout below compares against it.
            nowTime = LJTime.ServerTime;

            //全屏遮罩
            if (topMenuShow)
            {
                // Hides the top bar once more than delayTime seconds have passed since the map
                // state time and the map UI state is set. With a state time of 10:00:00 and now
                // 10:00:04, 4 > 3 hides it. The reset time and topMenuShow going false stop it
                // from repeating until ShowTopMenu runs.
                if ((nowTime - LJBhvMapFullBack.GetStateTime()).TotalSeconds > delayTime && LJBhvMapFullBack.GetMapUIState())
                {
                    LJBhvMapFullBack.SetStateTime(nowTime);
                    HideTopMenu();
                }
            }

            // While the right menu animates, the sprite chosen by CheckBookBtnSprite is applied
            // again every frame.
            if (rightTran.gameObject.animation.isPlaying)
            {
                bookBtn.cachedTransform.Find("LJUIImageDaily").gameObject.GetComponent<UISprite>().spriteName = bookBtnSpriteName;
            }
		}

		/// <summary>
		/// While scaling is not done, this only sets delayDestroy and returns; nothing is released
		/// on that call.
		/// </summary>
		public override void Destroy()
		{
			if (!isScaleDone)
			{
				delayDestroy = true;
				return;
			}

			if (addPhysicalSound != null)
			{
				addPhysicalSound.Destory();
				addPhysicalSound = null;
			}
			if (heroNoticeImage != null)
			{
				heroNoticeImage.Destroy();
				heroNoticeImage = null;
			}
			if (dailyTaskNoticeImage != null)
			{
				dailyTaskNoticeImage.Destroy();
				dailyTaskNoticeImage = null;
			}
			if (mainTaskNoticeImage != null)
			{
				mainTaskNoticeImage.Destroy();
				mainTaskNoticeImage = null;
			}
			if (mainNoticeImage != null)
			{
				mainNoticeImage.Destroy();
				mainNoticeImage = null;
			}

			// The coin groups are scene objects, so they are removed with Unity's Object.Destroy
			// rather than a widget Destroy.
			if (null != goCoin1)
			{
				Object.Destroy(goCoin1);
				goCoin1 = null;
			}
			if (null != goCoin2)
			{
				Object.Destroy(goCoin2);
				goCoin2 = null;
			}
			if (null != goCoin3)
			{
				Object.Destroy(goCoin3);
				goCoin3 = null;
			}
			if (null != goCoin4)
			{
				Object.Destroy(goCoin4);
				goCoin4 = null;
			}
			if (null != goCoin5)
			{
				Object.Destroy(goCoin5);
				goCoin5 = null;
			}

			// Clears the remaining widget references before the base class tears the panel down.
			menuBtn = null;
			heroBtn = null;
			diamondLabel = null;
			glodLabel = null;
			strenLabel = null;
			arenaLabel = null;
			expeditionLabel = null;
			bagBtn = null;
			mainTaskBtn = null;
			dailyTaskBtn = null;
			buyGoldBtn = null;
			buyEnergyBtn = null;
			bookBtn = null;
			jewelBtn = null;
			physicalTipsBtn = null;
			addPhysicalSound = null;
			heroNoticeImage = null;
			dailyTaskNoticeImage = null;
			mainTaskNoticeImage = null;
			mainNoticeImage = null;
			backTexture = null;

			base.Destroy();
		}

        /// <summary>
        /// 获取界面数据不为空
        /// </summary>
        /// <param name="data"></param>
        void OnDataQuery(LJData data)
        {
            // Any other data type is ignored and playerMe keeps its previous value.
            if (data is LJDtPlayerMe)
            {
                playerMe = data as LJDtPlayerMe;
            }
        }

        /// <summary>
        /// Does nothing if the bar is already shown. HideTopMenu has no such check and replays its
        /// animation every call.
        /// </summary>
        public void ShowTopMenu()
		{
			if (topMenuShow) 
			{
				return;
			}

			topMenuShow = true;
			ani.Play ("UIAnimation_Main_Open");
		}

        public void HideTopMenu()
		{
			topMenuShow = false;
			PlayAnimation("LJUIMainAnimation", "UIAnimation_Main_Close");
		}

        /// <summary>
        /// Covers the three menu badges only; the main-button badge is handled by CheckMainNotice.
        /// </summary>
        private void HideAllNotice()
        {
            heroNoticeImage.SetVisible(false);
            dailyTaskNoticeImage.SetVisible(false);
            mainTaskNoticeImage.SetVisible(false);
        }

        /// <summary>
        /// Three cases: full-back mode with the menu open sets the modal, non-full-back mode
        /// cancels it, and full-back mode with the menu closed leaves it as it is.
        /// </summary>
        private void CheckFullBack()
        {
            if(LJUIDataMainOPMenuBack.Instance.IsFullBack && IsMenuOpen)
            {
				SetModel(true,false);
				return;
            }

            if(!LJUIDataMainOPMenuBack.Instance.IsFullBack)
            {
				CanelModel();
				return;
            }
        }


        /// <summary>
        /// The toggle may be ignored while the guide holds the menu; the branches below then follow
        /// the unchanged state. IsFullBack is true exactly when the menu panel is not shown.
        /// </summary>
        void OnMenuBtnClick(object obj)
        {
            IsMenuOpen = !IsMenuOpen;

			if(!LJUIManager.IsPanelShow((byte)LJUIDefine.PanelId.LJUIPanelMenu))
			{			
				LJUIDataMainOPMenuBack.Instance.IsFullBack = true;
			}
			else
			{
				LJUIDataMainOPMenuBack.Instance.IsFullBack = false;
			}

            if (IsMenuOpen)
			{
				// Badges are refreshed on each open so they match the current notice state.
				UpdateNoticeIcons(LJUIDataUINotice.Instance);

				if(LJUIDataMainOPMenuBack.Instance.IsFullBack)
				{
					// The backdrop texture is made once and reused on later opens. The colour is
					// black with an alpha of 190 out of 255.
					if (rightMenuBack != null && backTexture == null) 
					{
						backTexture = new Texture2D (10, 10, TextureFormat.ARGB32, false);
						rightMenuBack.SetTexture (backTexture);
						rightMenuBack.SetColor (new Color(0,0,0,190f / 255f));
					}

					// The backdrop covers the screen, and OnPanelCloseAuto is registered with the
					// size of the right menu's widget bounds.
					rightMenuBack.SetFullScreen();
					rightMenuBack.SetVisible(true);

					UIUtils.AddAutoClose(NGUIMath.CalculateRelativeWidgetBounds(rightMenuTran).size,cachedTransform,OnPanelCloseAuto);    
				}
            }
            else
            {
				HideAllNotice();

				if(LJUIDataMainOPMenuBack.Instance.IsFullBack)
				{
					rightMenuBack.SetVisible(false);
					UIUtils.CancelFullScreenCollider(cachedTransform);
				}
            }

			// Runs after the toggle so the main badge hides while the menu is open and comes back
			// when it closes.
			CheckMainNotice();

            CheckBookBtnSprite();
        }

        /// <summary>
        /// The book button is greyed and disabled until the AvatarFirst resource update priority is
        /// done; both label children are switched so only one shows at a time.
        /// </summary>
        private void CheckBookBtnSprite()
        {
            if(!LJGame.Instance.ResUpdateManager.IsPriorityDone(LJResUpdatePriorityType.AvatarFirst))
            {
                bookBtnSpriteName = "UIButtonNewBookGray";

                bookBtn.cachedTransform.Find("LJUIImageDaily/LJUILabelMainPrint").gameObject.SetActive(false);
                bookBtn.cachedTransform.Find("LJUIImageDaily/LJUILabelMainPrintGray").gameObject.SetActive(true);
                bookBtn.SetEnable(false);
            }
            else
            {
                bookBtnSpriteName = "UIButtonNewBook";

                bookBtn.cachedTransform.Find("LJUIImageDaily/LJUILabelMainPrint").gameObject.SetActive(true);
                bookBtn.cachedTransform.Find("LJUIImageDaily/LJUILabelMainPrintGray").gameObject.SetActive(false);
                bookBtn.SetEnable(true);
            }
        }

		/// <summary>
		/// Hero, bag, both task buttons and book also drop the backdrop and its collider after
		/// sending; gold, energy and jewel only send their event.
		/// </summary>
		void OnOpenHero(object obj)
		{
			SendMessage (HeroBtnClickEvent);
			rightMenuBack.SetVisible(false);
			UIUtils.CancelFullScreenCollider(cachedTransform);
		}

		void OnBagBtnClick (object obj)
		{
			SendMessage (BagBtnClickEvent);
			rightMenuBack.SetVisible(false);
			UIUtils.CancelFullScreenCollider(cachedTransform);
		}

		void OnMainTaskBtnClick (object obj)
		{
			SendMessage (MainTaskClickEvent);
			rightMenuBack.SetVisible(false);
			UIUtils.CancelFullScreenCollider(cachedTransform);
		}

		void OnDailyTaskBtnClick (object obj)
		{
			SendMessage (DailyTaskClickEvent);
			rightMenuBack.SetVisible(false);
			UIUtils.CancelFullScreenCollider(cachedTransform);
		}

		void OnBuyGoldBtnClick (object obj)
		{
			SendMessage (BuyGoldBtnClickEvent);
		}

		void OnBuyEnergyBtnClick (object obj)
		{
			SendMessage (BuyEnergyBtnClickEvent);
		}

		void OnBookBtnClick (object obj)
		{
			SendMessage (BookBtnClickEvent);
			rightMenuBack.SetVisible(false);
			UIUtils.CancelFullScreenCollider(cachedTransform);
		}

		void OnJewelClick (object obj)
		{
			SendMessage (JewelBtnClickEvent);
		}

		void OnPhysicalTipsBtnClick(object obj)
		{
			// The tip position is stored before the message is sent, so whoever handles the event
			// can read it from LJUIDataPhysicalTip.
			LJUIDataPhysicalTip.Instance.tipsLocation = trsPhysicalImg.position;
			SendMessage(PhysicalTipsBtnClickEvent);
		}

		/// <summary>
		/// Only the first matching type branch runs. The result is true whenever the base accepts
		/// the data, even for types no branch handles.
		/// </summary>
		public override bool SetData (LJUIData data)
		{
			if (base.SetData (data)) 
			{
				if (data is LJUIDataMain)
				{
					UpdataInfo (data as LJUIDataMain);
				}
				else if (data is LJUIDataUIMain)
				{
					LJUIDataUIMain pData = data as LJUIDataUIMain;
					if (pData.IsPlayAddPhysicalSound) 
					{
						if (addPhysicalSound != null)
						{
							addPhysicalSound.Play();
						}
					}
				}
				else if (data is LJUIDataUINotice)
				{
					UpdateNoticeIcons(data as LJUIDataUINotice);
				}
				else if (data is LJUIDataMainOPMenu)
				{
					var menuData = data as LJUIDataMainOPMenu;

                    // Opens only when asked while closed. Any other case with the menu open closes
                    // it, including an open request while it is already open.
                    if (menuData.IsOpenMenu && !IsMenuOpen)
                    {
                        IsMenuOpen = true;

                        //重新刷新一遍图标数据（防止获取数据和打开界面有时间差）
                        UpdateNoticeIcons(LJUIDataUINotice.Instance);
                    }
                    else if (IsMenuOpen)
                    {
                        lastClosePanelId = menuData.OpenTriggerPanelId;
                        IsMenuOpen = false;
                        HideAllNotice();
                    }

					// Runs whichever branch was taken, so the main badge follows the new menu
					// state.
					CheckMainNotice();
				}
				else if (data is LJUIDataMainOPMenuBack)
				{
					// Applies the backdrop state already set on LJUIDataMainOPMenuBack.
					CheckFullBack();
				}
				else if (data is LJUIDataMainOPMenuClosePanel)
				{
				}
				else if (data is LJUIDataUITopMain)
				{
					var topMainData = data as LJUIDataUITopMain;

					// None hides the whole top bar; each other state shows it with exactly one
					// coin layout active. Any other value leaves the bar unchanged.
					if(topMainData.moneyPanelState == MoneyState.None)
					{
						UIUtils.SetActive(topMenuTran.gameObject,false);
					}
					else if(topMainData.moneyPanelState == MoneyState.Show3Normal)
					{
						UIUtils.SetActive(topMenuTran.gameObject,true);
                        UIUtils.SetActive(goCoin1.gameObject, true);
                        UIUtils.SetActive(goCoin2.gameObject, true);
                        UIUtils.SetActive(goCoin3.gameObject, true);
                        UIUtils.SetActive(goCoin4.gameObject, false);
                        UIUtils.SetActive(goCoin5.gameObject, false);
					}
					else if (topMainData.moneyPanelState == MoneyState.ShowArena)
					{

						UIUtils.SetActive(topMenuTran.gameObject,true);
                        UIUtils.SetActive(goCoin1.gameObject, false);
                        UIUtils.SetActive(goCoin2.gameObject, false);
                        UIUtils.SetActive(goCoin3.gameObject, false);
                        UIUtils.SetActive(goCoin4.gameObject, true);
                        UIUtils.SetActive(goCoin5.gameObject, false);
					}
                    else if (topMainData.moneyPanelState == MoneyState.ShowExpedition)
                    {

                        UIUtils.SetActive(topMenuTran.gameObject, true);
                        UIUtils.SetActive(goCoin1.gameObject, false);
                        UIUtils.SetActive(goCoin2.gameObject, false);
                        UIUtils.SetActive(goCoin3.gameObject, false);
                        UIUtils.SetActive(goCoin4.gameObject, false);
                        UIUtils.SetActive(goCoin5.gameObject, true);
                    }
				}

				return true;
			}

			return false;
		}

		private void UpdataInfo(LJUIDataMain data)
		{
			// Stamina is shown as current over max, e.g. curStren 30 and maxStren 60 give "30/60".
			diamondLabel.SetText(data.diamond.ToString());
			glodLabel.SetText(data.gold.ToString());
			strenLabel.SetText(data.curStren + "/" + data.maxStren);
			arenaLabel.SetText(data.arenaMoney.ToString ());
			expeditionLabel.SetText (data.expeditionMoney.ToString());
		}

		/// <summary>
		/// The hero badge shows if either HeroCanEquip or CanCallHero is set. Each task badge
		/// follows its own notice type, read from LJUIDataMain.Instance.
		/// </summary>
		private void UpdateNoticeIcons(LJUIDataUINotice noticeData)
		{
			heroNoticeImage.SetVisible (LJUIDataMain.Instance.GetNoticeTypeState(LJUIDataMain.NoticeType.HeroCanEquip) || LJUIDataMain.Instance.GetNoticeTypeState(LJUIDataMain.NoticeType.CanCallHero));
			dailyTaskNoticeImage.SetVisible (LJUIDataMain.Instance.GetNoticeTypeState(LJUIDataMain.NoticeType.HeroGetNewDaily));
            mainTaskNoticeImage.SetVisible(LJUIDataMain.Instance.GetNoticeTypeState(LJUIDataMain.NoticeType.HeroGetNewTask));

			CheckMainNotice();
		}

		/// <summary>
		/// Timer callback scheduled by Show; it opens the menu, cancels its own timer and resets
		/// the ID to -1.
		/// </summary>
		private void DelayPlayOpen(object obj)
		{
			IsMenuOpen = true;
			CancelTimer (appTimer);
			appTimer = -1;
			CheckMainNotice();
		}

		/// <summary>
		/// 检查主界面按钮的通知图标
		/// </summary>
		private void CheckMainNotice()
		{
			// The main badge shows if any of the four notice types is set. The guide is notified
			// each time the badge is shown, not only the first time.
			bool bShow = LJUIDataMain.Instance.GetNoticeTypeState(LJUIDataMain.NoticeType.HeroCanEquip) 
                || LJUIDataMain.Instance.GetNoticeTypeState(LJUIDataMain.NoticeType.HeroGetNewTask)
                || LJUIDataMain.Instance.GetNoticeTypeState(LJUIDataMain.NoticeType.HeroGetNewDaily)
                || LJUIDataMain.Instance.GetNoticeTypeState(LJUIDataMain.NoticeType.CanCallHero) ;
			//基于体验考虑，右菜单打开的时候，主界面上的通知图标就隐藏
			bShow = bShow && !IsMenuOpen;

            if (mainNoticeImage != null)
            {
                mainNoticeImage.SetVisible(bShow);

                if (bShow)
                {
                    LJGuideEventManager.GetSingleton.OnNoticeShow();
                }
            }
        }
		
#endregion

#region internal

		//自动隐藏菜单定时器ID
		private int appTimer = -1;

		private Cymevel.Mercenary2.UI.Show.Widget.LJUIButton heroBtn;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUILabel diamondLabel;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUILabel glodLabel;
		private Cymevel.Mercenary2.UI.Show.Widget.LJUILabel strenLabel;

		private Cymevel.Mercenary2.UI.Show.Widget.LJUILabel arenaLabel;
		private Cymevel.Mercenary2.UI.Show.Widget.LJUILabel expeditionLabel;

		private Cymevel.Mercenary2.UI.Show.Widget.LJUIButton bagBtn;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIButton mainTaskBtn;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIButton dailyTaskBtn;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIButton buyGoldBtn;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIButton buyEnergyBtn;
        private Cymevel.Mercenary2.UI.Show.Widget.LJUIButton bookBtn;
		private Cymevel.Mercenary2.UI.Show.Widget.LJUIButton jewelBtn;

		private Cymevel.Mercenary2.UI.Show.Widget.LJUIButton physicalTipsBtn;

		private Cymevel.Mercenary2.UI.Show.Widget.LJUISound addPhysicalSound;

		private Cymevel.Mercenary2.UI.Show.Widget.LJUIImage heroNoticeImage;
		private Cymevel.Mercenary2.UI.Show.Widget.LJUIImage dailyTaskNoticeImage;
		private Cymevel.Mercenary2.UI.Show.Widget.LJUIImage mainTaskNoticeImage;
		private Cymevel.Mercenary2.UI.Show.Widget.LJUIImage mainNoticeImage;

		private UnityEngine.Texture2D backTexture;
		private Cymevel.Mercenary2.UI.Show.Widget.LJUIImage rightMenuBack;

		private GameObject goCoin1;
        private GameObject goCoin2;
        private GameObject goCoin3;
		private GameObject goCoin4;
        private GameObject goCoin5;

		private Transform trsPhysicalImg;

		/// <summary>
		/// Starts true so the first timeout in OnUpdate can hide the top bar.
		/// </summary>
		private bool topMenuShow = true;
		private Animation ani;
		private float AniLenth;

		private Transform rightMenuTran;
		private Transform rightTran;
		private Transform topMenuTran;

		private Cymevel.Mercenary2.Data.LJDtPlayerMe playerMe;
		/// <summary>
		/// Seconds of map UI state after which OnUpdate hides the top bar.
		/// </summary>
		private float delayTime = 3;
		private System.DateTime nowTime = Cymevel.Mercenary2.LJTime.ServerTime;

		/// <summary>
		/// 上一次关闭的界面Id（暂时没用上）
		/// </summary>
		private int lastClosePanelId = -1;

		/// <summary>
		/// Set by CheckBookBtnSprite and applied again in OnUpdate while the right menu animates.
		/// </summary>
		private string bookBtnSpriteName;
		#endregion

	}	
}
