/*
 * Drives the fight map screen. IntialValues looks up the child widgets by name and attaches the
 * button and tab handlers. Show hooks the map camera's swipe behaviour and subscribes to the
 * pass-box-state event on LJUIDataFight. SetData fills the page and name labels, the arrow
 * visibility, the star count and the chest animation from the LJUIDataMap singleton. The general
 * map (tab 0) and elite map (tab 1) are tracked in _selectedIndex and applied through tabSelect,
 * while back, arrow, swipe and tab actions leave the panel as string messages through SendMessage.
 */
using System;
using UnityEngine;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Behaviour;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelFightMap : LJUIPanel
    {
        #region Methods: override
        /// <summary>
        /// Resolves every widget and child object by its name under cachedTransform. The other
        /// methods read these fields, so this must run before Show, SetData or any handler.
        /// </summary>
        public override void IntialValues()
        {
            _btnBack = FindWidget<LJUIButton>("LJUIButtonClose");
            _btnLeft = FindWidget<LJUIButton>("LJUIButtonLeft");
            _btnRight = FindWidget<LJUIButton>("LJUIButtonRight");
            _btnCase = FindWidget<LJUIButton>("LJUIButtonCase");
            _goAnimation = FindChild("LJUIImageCase", cachedTransform).gameObject;
            _tuitu_baoxiang_a = FindChild("Tuitu_baoxiang_a", cachedTransform).gameObject;
            _tuitu_baoxiang_b = FindChild("Tuitu_baoxiang_b", cachedTransform).gameObject;
            _goBox = FindChild("LJUIStar", cachedTransform).gameObject;
            _uiCase = (FindChild("LJUICase", cachedTransform)).gameObject;

            _btnElite = FindWidget<LJUIToggleButton>("2LJUIToggleSelect");

            _labelMapPage = this.FindWidget<LJUILabel>("LJUILabelPage");
            _labelMapName = this.FindWidget<LJUILabel>("LJUILabelScene");
            _labelStar = this.FindWidget<LJUILabel>("LJUILabelStarValue");
            _imgBox = this.FindWidget<LJUIImage>("LJUIImageCase");
            _tabGroup = FindWidget<LJUITab>("LJUITabGroup");

            _effect = this.FindChild("Tx_Ui_HeroLvUp", cachedTransform).gameObject;

            _labelSelectUp = this.FindWidget<LJUILabel>("LJUILabelSelectUp1");
            _labelSelectDown = this.FindWidget<LJUILabel>("LJUILabelSelectDown1");

            _labelEliteSelectUp = this.FindWidget<LJUILabel>("LJUILabelSelectUp2");
            _labelEliteSelectDown = this.FindWidget<LJUILabel>("LJUILabelSelectDown2");

            _imgStar3 = FindWidget<LJUIImage>("LJUIImageStar3");




            _btnBack.AddMsgHandler(OnBackBtnClick);
            _btnLeft.AddMsgHandler(OnLeftBtnClick);
            _btnRight.AddMsgHandler(OnRightBtnClick);
            _btnCase.AddMsgHandler(OnCaseBtnClick);
             // The initial tab is selected before OnTabChange is attached, so that handler is not
             // yet registered for this first selection.
             _tabGroup.SelectTab(_selectedIndex);
            _tabGroup.AddMsgHandler(OnTabChange);
           

            // The arrows stay hidden until SetData reads EnableLeftButton and EnableRightButton.
            // OnSlideLeft and OnSlideRight check Visible, so swipes are ignored until then too.
            _btnLeft.Visible = false;
            _btnRight.Visible = false;

            // With _selectedIndex still 0, this applies the general-map widget layout.
            tabSelect(_selectedIndex);

            var transform = FindChild("Tuitu_Map", cachedTransform);
            _objTuiTu = transform.gameObject;
            // NGUITools.SetLayer applies the layer to the object and all its children.
            NGUITools.SetLayer(transform.gameObject, 12);
        }

        /// <summary>
        /// Returns false without wiring anything if the base panel refuses to show.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (base.Show(arg) == false)
                return false;

            // Swipe callbacks are registered only when the camera carries an LJBhvSlide component.
            GameObject mapCamera = GameObject.Find("MapCamera");
            _bhvSlide = mapCamera.GetComponent<LJBhvSlide>();
            if (_bhvSlide != null)
            {
                _bhvSlide.SetSlideLeftCallback(OnSlideLeft);
                _bhvSlide.SetSlideRightCallback(OnSlideRight);
            }

            // Paired with the unsubscription in Destroy.
            LJUIDataFight.Instance.OnPveFightPassBoxState += PassBoxState;

            // When returning to the alliance, the star box and the whole tab group are hidden.
            if (LJUIDataFight.Instance.IsBackToAlliance)
            {
                UIUtils.SetActive(_goBox, false);
                UIUtils.SetActive(_tabGroup.cachedTransform.gameObject, false);
            }
            
            return true;
        }

        /// <summary>
        /// Handler for LJUIDataFight.OnPveFightPassBoxState. The null check skips the call once
        /// Destroy has cleared _goBox.
        /// </summary>
        public  void PassBoxState(bool show)
        {
            if(_goBox!=null)
            {
                _goBox.SetActive(show);
            }
        }

        /// <summary>
        /// Only LJUIDataMap data triggers a refresh, and the values are read from
        /// LJUIDataMap.Instance, not from the argument. Other data types still return true as long
        /// as the base accepted them.
        /// </summary>
        public override bool SetData(LJUIData data)
        {
            if (base.SetData(data))
            {
                if (data is LJUIDataMap)
                {
                    _labelMapPage.SetText(LJUIDataMap.Instance.MapPage);
                    if (LJUIDataFight.Instance.IsBackToAlliance)
                    {
                        _labelMapName.SetVisible(false);
                    }
                    else
                    {
                        _labelMapName.SetVisible(true);
                        _labelMapName.SetTextByKeyWord(LJUIDataMap.Instance.MapName);
                    }
                    
                    _btnLeft.Visible = LJUIDataMap.Instance.EnableLeftButton;
                    _btnRight.Visible = LJUIDataMap.Instance.EnableRightButton;

                    // For example, 5 kept stars out of 12 gives "5/12".
                    string strStar = string.Format("{0}/{1}", LJUIDataMap.Instance.MapKeepStarCount, LJUIDataMap.Instance.MapMaxStarCount);
                    _labelStar.SetText(strStar);

                    UpdateBoxEffect();

                    // The current map type decides the tab. Any other type keeps the previous
                    // _selectedIndex. _selectedIndex is assigned before SelectTab, so if the tab
                    // raises OnTabChange, the equality check there finds no change and sends no
                    // message.
                    if (LJMapManager.Instance.GetCurMapType() == LJMapType.General)
                    {
                        _selectedIndex = 0;
                        _tabGroup.SelectTab(_selectedIndex);
                    }
                    else if (LJMapManager.Instance.GetCurMapType() == LJMapType.Elite)
                    {
                        _selectedIndex = 1;
                        _tabGroup.SelectTab(_selectedIndex);
                    }

                    tabSelect(_selectedIndex);
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// While scaling is unfinished, nothing is released: only delayDestroy is set and the
        /// method returns early.
        /// </summary>
        public override void Destroy()
        {
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            _btnBack = null;
            _btnLeft = null;
            _btnRight = null;
            _btnCase = null;

            _btnElite = null;

            _labelMapPage = null;
            _labelMapName = null;
            _labelStar = null;
            _labelSelectUp = null;
            _labelSelectDown = null;
            _labelEliteSelectUp = null;
            _labelEliteSelectDown = null;

            // Only these two widgets are destroyed explicitly; the other widget fields are just
            // dereferenced.
            if (_imgBox != null)
            {
                _imgBox.Destroy();
                _imgBox = null;
            }

            if (_imgStar3 != null)
            {
                _imgStar3.Destroy();
                _imgStar3 = null;
            }

            _tabGroup = null;
            _bhvSlide = null;

            _goBox = null;

            _effect = null;
            _tuitu_baoxiang_a = null;
            _tuitu_baoxiang_b = null;
            _goAnimation = null;
            // Setting the parent to null detaches the case object from this panel's hierarchy
            // before the reference is dropped.
            _uiCase.transform.parent = null;
            _uiCase = null;
            _objTuiTu = null;

            // Unsubscribes so that later pass-box events no longer reach this panel.
            LJUIDataFight.Instance.OnPveFightPassBoxState -= PassBoxState;
            base.Destroy();
        }

        /// <summary>
        /// Chooses one of three chest states. If every gift is taken, it shows the open sprite with
        /// no effect and plays "open". If some gift can be claimed, it shows the closed sprite with
        /// the effect on and plays "Tips". Otherwise it shows the closed sprite with no effect and
        /// plays "Start".
        /// </summary>
        private void UpdateBoxEffect()
        {
            if (LJUIDataMap.Instance.IsGetAllGift())
            {
                _imgBox.SetSpriteByName("UINewIconPassCaseOpen");
                _effect.SetActive(false);
                playAnimation("open");
            }
            else
            {
                _imgBox.SetSpriteByName("UINewIconPassCase");
                if (LJUIDataMap.Instance.IsCanGetAnyGift())
                {
                    _effect.SetActive(true);

                    playAnimation("Tips");
                }
                else
                {
                    _effect.SetActive(false);
                    playAnimation("Start");
                }
            }
        }

        void playAnimation(string name)
        {
            // Plays a clip by name on the legacy Animation component of the LJUIImageCase object,
            // so these clip names must exist there.
            _goAnimation.animation.Play(name);
        }

        /// <summary>
        /// The highlight effect is turned off while another panel covers this one.
        /// </summary>
        public override void SwitchBack()
        {
            base.SwitchBack();

            _effect.SetActive(false);
        }

        /// <summary>
        /// When the panel returns to the top, the chest state is recomputed because gift data may
        /// have changed in the meantime.
        /// </summary>
        public override void SwitchTop()
        {
            base.SwitchTop();

            UpdateBoxEffect();
        }
        #endregion

        #region Methods
        private void OnBackBtnClick(System.Object obj)
        {
            SendMessage(BackBtnEvent);
        }

        private void OnLeftBtnClick(System.Object obj)
        {
            SendMessage(LeftBtnEvent);
        }

        private void OnRightBtnClick(System.Object obj)
        {
            SendMessage(RightBtnEvent);
        }

        /// <summary>
        /// The message argument is the tab group itself. Reselecting the current index does
        /// nothing.
        /// </summary>
        private void OnTabChange(System.Object obj)
        {
            LJUITab tabGroup = (LJUITab)obj;

            int selectIndex = tabGroup.GetSelectedIndex();
            if (_selectedIndex != selectIndex)
            {
                _selectedIndex = selectIndex;

                if (_selectedIndex == 0)
                {
                    SendMessage(GeneralMapTabEvent);
                    tabSelect(0);
                }
                if (_selectedIndex == 1)
                {
                    // If elite maps are locked, it shows error 138 and forces the tab back to 0
                    // without sending any message. _selectedIndex is reset to 0 so that it matches
                    // the tab.
                    if (!LJUIDataMap.Instance.EnableEliteToggleButton)
                    {
                        LJUIUtils.Instance.ShowUIErrorInfo(138);
                        tabGroup.SelectTab(0);
                        _selectedIndex = 0;
                        return;
                     }
                     SendMessage(EliteMapTabEvent);
                        tabSelect(1);
                }
                
            }
        }

        /// <summary>
        /// Index 0 shows the case, the star image, the star label, SelectDown1 and SelectUp2. Any
        /// other index, for example 1, hides those and shows SelectUp1 and SelectDown2.
        /// </summary>
        private void tabSelect(int idx)
        {
            bool idx0=idx == 0;
            _uiCase.SetActive(idx0);
            _imgStar3.SetVisible(idx0);
            _labelStar.SetVisible(idx0);
            _labelSelectUp.SetVisible(!idx0);
            _labelSelectDown.SetVisible(idx0);
            _labelEliteSelectUp.SetVisible(idx0);
            _labelEliteSelectDown.SetVisible(!idx0);
        }

        /// <summary>
        /// Opens panel 102 with the given flags.
        /// </summary>
        private void OnCaseBtnClick(System.Object obj)
        {
            LJUIUtils.Instance.ShowPanel(102, true, true, false);
        }

        /// <summary>
        /// A swipe pages the map only while the matching arrow is visible, so swipes cannot go past
        /// where the buttons are hidden.
        /// </summary>
        private void OnSlideLeft()
        {
            if (_btnLeft.Visible) 
            {
                SendMessage(LeftBtnEvent);
            }
        }

        private void OnSlideRight()
        {
            if (_btnRight.Visible) 
            {
                SendMessage(RightBtnEvent);
            }
        }
        #endregion
        #region Properties
        /// <summary>
        /// Message names sent through SendMessage. Listeners match these strings, so changing a
        /// value changes what they receive.
        /// </summary>
        public const string BackBtnEvent = "BackBtnEvent";
        public const string LeftBtnEvent = "LeftBtnEvent";
        public const string RightBtnEvent = "RightBtnEvent";
        public const string GeneralMapTabEvent = "GeneralMapTabEvent";
        public const string EliteMapTabEvent = "EliteMapTabEvent";
        #endregion

        #region ConstructorDestructor
        /// <summary>
        /// The panel id is passed straight to the base panel.
        /// </summary>
        public LJUIPanelFightMap(int id)
            : base(id)
        {
        }
        #endregion

        #region Fields
        private LJUIButton _btnBack = null;
        private LJUIButton _btnLeft = null;
        private LJUIButton _btnRight = null;
        private LJUIButton _btnCase = null;

        private LJUIToggleButton _btnElite = null;

        private LJUILabel _labelMapPage = null;
        private LJUILabel _labelMapName = null;
        private LJUILabel _labelStar = null;

        private LJUIImage _imgBox = null;

        private LJUITab _tabGroup = null;

        private LJBhvSlide _bhvSlide = null;

        private GameObject _effect = null;
        private GameObject _goBox = null;

        private GameObject _uiCase = null;

        private GameObject _tuitu_baoxiang_a;
        private GameObject _tuitu_baoxiang_b;
        private GameObject _goAnimation;
        private LJUILabel _labelSelectUp;
        private LJUILabel _labelSelectDown;
        private LJUILabel _labelEliteSelectUp;
        private LJUILabel _labelEliteSelectDown;
        private LJUIImage _imgStar3;
        private GameObject _objTuiTu;

        /// <summary>
        /// 0 means the general map and 1 the elite map. It is kept in step with _tabGroup by
        /// SetData and OnTabChange.
        /// </summary>
        int _selectedIndex = 0;
        #endregion
    }
}
