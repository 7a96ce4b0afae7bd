/*
 * Drives the maze-fight team selection screen: a scrolling list of ready heroes (the player's own
 * heroes, sorted, followed by assist heroes from the maze data), ten fight seats split into a
 * first team on seats 0-4 and a second team on seats 5-9, and two battle-item slots. When the
 * panel is shown it sends three data queries, and OnDataQuery rebuilds everything once player,
 * maze and friend data have all answered, restoring seats from the hero ids kept in LJUIDataMaze.
 * Each ready entry's SeatIndex is the single record of who sits where. Clicks change it at once,
 * then animate a temporary clone between list item and seat, and OnMoveOver finishes the seat
 * display when the clone lands. The start button runs validation, optional dialogs and a
 * make-friend step before SendFightMessage stores the team and sends the enter request; an
 * OPMazeEnterInfoRes change then opens the fight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.Sound;
using Cymevel.Mercenary2.Logic.Guide;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// Panel with the list and seat widgets. IntialValues must run before OnPanelShow, because
    /// every later step indexes the seat list and the widget references it builds.
    /// </summary>
    public class LJUIPanelMazeSelect : LJUIPanel
    {
        #region Internal Variables
        /// <summary>
        /// One entry in the hero scroll list, either an own hero or an assist hero. Its SeatIndex
        /// says which fight seat it occupies, and the seat widgets only mirror that value for
        /// display.
        /// </summary>
        protected class LJReadyHeroWrapper
        {
            /// <summary>
            /// Records which move is in flight, so OnMoveOver knows which follow-up to run when the
            /// clone arrives.
            /// </summary>
            private enum AnimState
            {
                Idle,
                MoveEnter,
                MoveLeave,
                MoveLeft,
                MoveRight,
            }
            
            /// <summary>
            /// Passed as the timing argument of LJUIActionUtils.MoveIconAction for entering a seat,
            /// leaving it, and shifting one seat sideways.
            /// </summary>
            private const float MoveEnterSpeed  = 0.3f;
            private const float MoveLeaveSpeed  = 0.2f;
            private const float MoveSideSpeed   = 0.3f;
            private const float AlphaSpeed      = 0.1f;
                                    
            /// <summary>
            /// Display and rule data copied in by FillData. StandPosition orders heroes inside a
            /// team, AttackRange drives the list filter tabs 1-3, and FightPower feeds the
            /// first-team total.
            /// </summary>
            public int HeroId;
            public int HeroIconId;
            public int HeroQuality;
            public int HeroLevel;
            public int StarCount;
            public int FightPower;
            public int AttackRange;
            public int StandPosition;
            public int ChooseVoiceId;
            
            /// <summary>
            /// True for heroes lent by another character. For own heroes CharId is the player's own
            /// CharId, so HeroId plus CharId tells an own hero apart from an assist copy of the
            /// same hero.
            /// </summary>
            public bool IsAssist;
            public bool IsFriend;
            public string CharId;
            public string CharName;
            
            /// <summary>
            /// Root of the list item. MoveEnter clones it, and MoveLeave uses its position as the
            /// place the clone returns to.
            /// </summary>
            public GameObject        Go;
            public LJUILabel        LabelLevel;
            public LJUILabel        LabelAssistName;
            public LJUIImage        IconPhoto;
            public LJUIImage        IconQuality;
            public LJUIImage        IconSelected;
            public LJUIImage        IconGrayBg;
            public LJUIImage        IconAssistSign;
            public LJUIImage        IconFriendSign;
            /// <summary>
            /// The panel-wide click sound shared by every entry; it is played when a hero leaves a
            /// seat.
            /// </summary>
            public LJUISound        SoundHeroClick;
            public string           TableName;
            
            /// <summary>
            /// Five star slots, index 0 for the first star. FillData skips any slot that is null.
            /// </summary>
            public LJUIImage[]      IconStar = new LJUIImage[5];
            
            /// <summary>
            /// -1 means not seated. Values 0-4 are first-team seats and 5-9 are second-team seats.
            /// It changes as soon as a move starts, not when the animation ends, so the team counts
            /// and seat lookups already see the new seat while the clone is still moving.
            /// </summary>
            private int _seatIndex = -1;
            private AnimState _animState;
            private LJUIPanelMazeSelect _panel;
            /// <summary>
            /// Clone that is animated while the real list item stays in place. It is destroyed in
            /// OnMoveOver. While it exists, a new move reuses it from wherever it currently is.
            /// </summary>
            private GameObject _copy;
            
            public LJReadyHeroWrapper()
            {}
            
            public int SeatIndex
            {
                get { return _seatIndex; }
                set { _seatIndex = value; }
            }

            /// <summary>
            /// The panel arrives as LJUIPanel and is cast to this panel type for the later seat
            /// calls. Refilling always calls UnSelect, so a reused entry never keeps an old
            /// highlight; callers that want it selected call Select afterwards.
            /// </summary>
            public void FillData(LJUIPanel panel, int heroId, int heroIconId, int heroQuality, int heroLevel, int starCount, int fightPower, int attackRange, int standPosition, int chooseVoiceId, bool isAssist, bool isFriend, string charId, string charName)
            {
                _panel                  = panel as LJUIPanelMazeSelect;
                HeroId                  = heroId;
                HeroIconId              = heroIconId;
                HeroQuality             = heroQuality;
                HeroLevel               = heroLevel;
                StarCount               = starCount;
                FightPower              = fightPower;
                AttackRange             = attackRange;
                StandPosition           = standPosition;
                ChooseVoiceId           = chooseVoiceId;
                IsAssist                = isAssist;
                IsFriend                = isFriend;
                CharId                  = charId;
                CharName                = charName;
                
                // Assist entries show the owner's name, and show the friend sign only when that
                // owner is a friend. The assist sign is hidden on both branches.
                if (IsAssist)
                {
                    LabelAssistName.Visible     = true;
                    LabelAssistName.SetText(charName);
                    IconAssistSign.Visible      = false;
                    IconFriendSign.Visible      = isFriend;
                }
                else
                {
                    LabelAssistName.Visible     = false;
                    IconAssistSign.Visible      = false;
                    IconFriendSign.Visible      = false;
                }
                
                LabelLevel.SetText(heroLevel.ToString());
                IconPhoto.SetIcon(heroIconId);
                IconQuality.SetSpriteByName("UINewIconHeroQuality" + heroQuality);
                
                // In case switch arrtibute should unselect
                UnSelect();

                for (int i = 0; i < 5; i++)
                {
                    LJUIImage starImage = IconStar[i];
                    if (starImage == null)
                        continue;
                    
                    // The first starCount slots are shown. For example, with starCount 3, i = 0, 1
                    // and 2 pass (i + 1 <= 3) and slots 3 and 4 are hidden.
                    if (i + 1 <= starCount)
                    {
                        starImage.SetVisible(true);
                    }
                    else
                    {
                        starImage.SetVisible(false);
                    }
                }
                
                // Asks the panel to reset the table named by TableName after the star visibility
                // has changed.
                panel.ResetNGUITable(TableName);
            }

            /// <summary>
            /// Turns on the selection frame and the gray background together. Only IconSelected is
            /// null-checked; IconGrayBg is found at the same time by the panel.
            /// </summary>
            public void Select()
            {
                if ( null != IconSelected )
                {
                    IconSelected.SetVisible(true);
                    IconGrayBg.SetVisible(true);
                }
            }
            
            public void UnSelect()
            {
                if ( null != IconSelected )
                {
                    IconSelected.SetVisible(false);
                    IconGrayBg.SetVisible(false);
                }
            }

            /// <summary>
            /// Destroys the image wrappers and drops the other references. Go and the shared click
            /// sound are not destroyed here, only released.
            /// </summary>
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
            /// Seats this hero at seatIndex. The seat widget is filled right away but kept hidden,
            /// and it is shown by OnMoveOver once the clone lands on it. The choose voice starts
            /// together with the movement.
            /// </summary>
            public void MoveEnter(int seatIndex)
            {
                // Copy Object
                if (_copy == null)
                {
                    // The clone is made before the effect child is turned on, so the effect has to
                    // be activated on the original and on the clone separately. The original's
                    // effect is turned off again in OnMoveOver.
                    _copy = UIUtils.CopyObject(Go);
                    Transform goOut = Go.transform.FindChild("Tx_Ui_Getout");
                    goOut.gameObject.SetActive(true);
                    Transform goOutCopy = _copy.transform.FindChild("Tx_Ui_Getout");
                    goOutCopy.gameObject.SetActive(true);
                    HideCopyObjectSomthing(_copy);
                }

                Select();
                _seatIndex = seatIndex;
                _animState = AnimState.MoveEnter;
                // FillSeat finds this entry by HeroId and CharId, not by seat, so the seat index
                // must be stored first only for the hidden-seat call below.
                _panel.FillSeat(_seatIndex, HeroId, CharId);
                _panel.SetSeatVisible(_seatIndex, false);

                Vector3 startPos                = _copy.transform.position;
                // The clone starts from the list item (or from wherever a running move left it)
                // and flies to the seat's world position.
                Vector3 endPos                  = _panel.GetSeatWorldPositon(seatIndex);
                
                LJUIActionUtils.MoveIconAction(_copy, startPos, endPos, MoveEnterSpeed, OnMoveOver);
                _panel.PlayVoice(ChooseVoiceId);
            }

            /// <summary>
            /// Takes the hero out of its seat. The clone starts on the seat and flies back to the
            /// list item. The seat widget is cleared at once, and the fight power label is
            /// refreshed when the clone arrives.
            /// </summary>
            public void MoveLeave()
            {
                // Copy Object
                if (_copy == null)
                {
                    _copy = UIUtils.CopyObject(Go);
                    _copy.transform.position = _panel.GetSeatWorldPositon(_seatIndex);
                    HideCopyObjectSomthing(_copy);
                }

                UnSelect();
                _seatIndex = -1;
                _animState = AnimState.MoveLeave;
                // Clears every seat widget that holds this HeroId. Seating rules keep one seated
                // entry per HeroId, so this only empties the hero's own seat.
                _panel.ClearFightHeroWrapper(HeroId);
                
                Vector3 startPos                = _copy.transform.position;
                Vector3 endPos                  = Go.transform.position;
                
                LJUIActionUtils.MoveIconAction(_copy, startPos, endPos, MoveLeaveSpeed, OnMoveOver);
                
                if (SoundHeroClick != null)
                {
                    SoundHeroClick.Play();
                }
            }

            /// <summary>
            /// Shifts the hero one seat up (index + 1) to make room for an insert. It does nothing
            /// when the hero is unseated or on seat 4, the last first-team seat. The old seat
            /// widget is cleared by hero id and the new one is filled hidden until the clone lands.
            /// </summary>
            public void MoveLeft()
            {
                if (_seatIndex == -1 || _seatIndex == 4)
                    return;
                
                // Copy Object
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
                
                Vector3 startPos                = _copy.transform.position;
                Vector3 endPos                  = _panel.GetSeatWorldPositon(_seatIndex);
                
                LJUIActionUtils.MoveIconAction(_copy, startPos, endPos, MoveSideSpeed, OnMoveOver);
            }

            /// <summary>
            /// Shifts the hero one seat down (index - 1) to close a gap left by a removal. It does
            /// nothing when the hero is unseated or already on seat 0. For example, with seats 0-3
            /// filled and seat 1 removed, the heroes on seats 2 and 3 move to 1 and 2.
            /// </summary>
            public void MoveRight()
            {
                if (_seatIndex == -1 || _seatIndex == 0)
                    return;
                
                // Copy Object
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
                
                Vector3 startPos                = _copy.transform.position;
                Vector3 endPos                  = _panel.GetSeatWorldPositon(_seatIndex);
                
                LJUIActionUtils.MoveIconAction(_copy, startPos, endPos, MoveSideSpeed, OnMoveOver);  
            }
            
            /// <summary>
            /// Completion callback passed to MoveIconAction. Enter refreshes the power total,
            /// reveals the seat and turns off the list item's effect. Leave only refreshes the
            /// power, because its seat was cleared at the start. Sideways moves reveal the new
            /// seat. Every case then destroys the clone and returns to Idle.
            /// </summary>
            public void OnMoveOver()
            {
                if (_animState == AnimState.MoveEnter)
                {
                    _panel.UpdateFightPower();
                    _panel.SetSeatVisible(_seatIndex, true);
                    Transform goOut = Go.transform.FindChild("Tx_Ui_Getout");
                    goOut.gameObject.SetActive(false);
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
            /// Makes the clone look and behave like a plain picture. It hides the selection frame
            /// and gray background children, then disables colliders and MonoBehaviours. The last
            /// two act on the clone's root object only, so it cannot be clicked and the root's
            /// scripts do not run while it moves.
            /// </summary>
            private void HideCopyObjectSomthing(GameObject copyObject)
            {
                GameObject select            = LJUIUtils.Instance.FindChild("LJUIImageSelect", copyObject.transform, false).gameObject;
                UIUtils.SetActive(select, false);
                GameObject grayBg            = LJUIUtils.Instance.FindChild("LJUIImageGrayBg", copyObject.transform, false).gameObject;
                UIUtils.SetActive(grayBg, false);
                DisableAllCollider(copyObject);
                DisableAllScripts(copyObject);
            }

            private void DisableAllScripts( GameObject obj )
            {
                MonoBehaviour [] mono = obj.GetComponents<MonoBehaviour>();
                for ( int i = 0; i < mono.Length; i++ )
                {
                    mono[i].enabled = false;
                }
            }

            private void DisableAllCollider( GameObject obj )
            {
                Collider [] collider = obj.GetComponents<Collider>();
                for ( int i = 0; i < collider.Length; i++ )
                {
                    collider[i].enabled = false;
                }
            }
        }
        
        /// <summary>
        /// One of the ten seat widgets. HeroId -1 marks an empty seat, and SendFightMessage and
        /// CheckMakeFriend treat only HeroId &gt; 0 as occupied.
        /// </summary>
        protected class LJFightHeroWrapper
        {
            public int              HeroId = -1;
            public bool             IsAssist;
            public string           CharId = string.Empty;
            public GameObject        Go;
            public LJUILabel        LabelLevel;
            public LJUIImage        IconPhoto;
            public LJUIImage        IconQuality;
            public LJUIImage        IconAssistSign;
            public LJUIImage        IconFriendSign;
            public string           TableName;
            
            public LJUIImage[]      IconStar = new LJUIImage[5];
            
            public LJFightHeroWrapper()
            {}

            /// <summary>
            /// Activates the seat and shows the hero's level, icon, quality frame, friend sign and
            /// stars. Callers that animate an arrival hide the seat again right after this call.
            /// Star rule: slot i is shown when i &lt; starCount, the same result as the ready list.
            /// </summary>
            public void FillData(LJUIPanel panel, int heroId, int heroIconId, int heroQuality, int heroLevel, int starCount, bool isAssist, bool isFriend, string charId)
            {
                HeroId              = heroId;
                IsAssist        = isAssist;
                CharId          = charId;
                UIUtils.SetActive(Go, true);
                LabelLevel.SetText(heroLevel.ToString());
                IconPhoto.SetIcon(heroIconId);
                IconQuality.SetSpriteByName("UINewIconHeroQuality" + heroQuality);

                if (IsAssist)
                {
                    IconAssistSign.Visible  = false;
                    IconFriendSign.Visible  = isFriend;
                }
                else
                {
                    IconAssistSign.Visible  = false;
                    IconFriendSign.Visible  = false;
                }

                for (int i = 0; i < 5; i++)
                {
                    LJUIImage starImage = IconStar[i];
                    if (starImage == null)
                        continue;
                    if (i < starCount)
                    {
                        starImage.SetVisible(true);
                    }
                    else
                    {
                        starImage.SetVisible(false);
                    }
                }

                panel.ResetNGUITable(TableName);
            }
            
            /// <summary>
            /// Marks the seat empty and hides it. IsAssist and CharId keep their old values, so
            /// every reader checks HeroId before using them.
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
        
        /// <summary>
        /// One of the two battle-item slots. It has an add button when empty, a reduce button when
        /// filled, and a chain image whose visibility is the lock state.
        /// </summary>
        protected class LJPropsWrapper
        {
            public GameObject GoReduceBtn;
            public GameObject GoAddBtn;
            public LJUIImage ImgIcon;
            public LJUIImage ImgSide;
            public LJUIImage ImgLock;
            public UISprite sprPropsAdd;
            public TweenAlpha tweenPropsAdd;
            
            public LJPropsWrapper()
            {}

            /// <summary>
            /// itemId 0 means an empty slot. In that case bProp only decides whether the add
            /// button's alpha tween runs. When the tween is off, the add sprite's alpha is forced
            /// to 1 so it is not left at a partial value. For a nonzero id whose item table is
            /// missing, nothing on the slot changes.
            /// </summary>
            public void FillData(int itemId, bool bProp = false)
            {
                if (itemId == 0)
                {
                    string side = LJUIUtils.Instance.GetFightDropsCircleName(0);
                    ImgSide.SetSpriteByName(side);
                    ImgIcon.Visible   = false;
                    NGUITools.SetActive(GoReduceBtn,  false);
                    NGUITools.SetActive(GoAddBtn,     true);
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
                    LJDtPItemTab itemTab = LJUIUtils.Instance.GetItemTab(itemId);
                    if (itemTab != null)
                    {
                        int iconResId       = itemTab.IconResId;
                        int quality         = itemTab.Quality;
                        string side         = LJUIUtils.Instance.GetFightDropsCircleName(quality);

                        ImgSide.SetSpriteByName(side);
                        // Shows the item's icon through SetMaskIcon and shows the reduce button
                        // instead of the add button.
                        ImgIcon.SetMaskIcon(iconResId, 159503);
                        ImgIcon.Visible = true;
                        NGUITools.SetActive(GoReduceBtn,  true);
                        NGUITools.SetActive(GoAddBtn,     false);
                    }
                }
            }
            
            public void Release()
            {
                GoReduceBtn = null;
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
            /// The lock state is stored only in the chain image's visibility, and IsLock reads it
            /// back from there.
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
        #endregion

        #region Constants
        
        /// <summary>
        /// Two teams of five. Seat indices 0-4 form the first team and 5-9 the second, and the team
        /// checks compare against 5.
        /// </summary>
        private const int MaxFightHero                  = 10;
        /// <summary>
        /// Prefab name of a hero list item. Created items are found by this name plus their list
        /// index, which is also the button's userData.
        /// </summary>
        private const string ItemName                   = "LJUIButtonSelectHero";

        #endregion

        #region Declaration
        #region Widget Components
        private GameObject                  _goProps;
        private GameObject                  _goOut;
        private GameObject                  _goTema1;
        private GameObject                  _goTema2;
        private LJUIButton                 _btnNext;
        private LJUIButton                 _btnBack;
        private LJUILabel                  _labelPowerInfo;
        private LJUIScrollist              _scrollListHero;
        private LJUISound                  _soundClickHero;
        private LJUITab                    _tabGroup;
        private LJUITab                    _tabGroupTeam;
        private LJUIButton                  _btnPropsAdd1;
        private LJUIButton                  _btnPropsAdd2;
        #endregion
        
        #region Data
        /// <summary>
        /// Cache of loaded choose voices, keyed by sound id. Hide and Destroy unload it.
        /// </summary>
        private Dictionary<int, LJSound>    _heroVoice = new Dictionary<int, LJSound>();
        /// <summary>
        /// Transforms of the ten seat buttons in seat order. These are the targets of every seat
        /// animation.
        /// </summary>
        private List<Transform>             _seatPosition = new List<Transform>();
        private LJDtPlayerMe                _playerMe;
        private LJDtMazeLogic               _dtMaze;
        private LJDtFriends                 _dtFriends;
        /// <summary>
        /// Index equals the scroll item index and the button userData. Own heroes come first, then
        /// assist heroes.
        /// </summary>
        private List<LJReadyHeroWrapper>    _readyHeroWrapperList = new List<LJReadyHeroWrapper>();
        /// <summary>
        /// Index equals the seat index, filled in order by FindFightHeroWidget.
        /// </summary>
        private List<LJFightHeroWrapper>    _fightHeroWrapperList = new List<LJFightHeroWrapper>();
        private LJPropsWrapper              _props1 = new LJPropsWrapper();
        private LJPropsWrapper              _props2 = new LJPropsWrapper();
                
        /// <summary>
        /// _selectedTabIndex is the list filter: 0 own heroes, 1-3 own heroes by attack range, 4
        /// assists. _selectedTeamIndex is 0 for the seats 0-4 view and 1 for the seats 5-9 view.
        /// </summary>
        private int                         _selectedTabIndex;
        private int                         _selectedTeamIndex;
        
        /// <summary>
        /// Set when the make-friend panel is opened before joining. SwitchTop sends the fight
        /// message once this panel is on top again.
        /// </summary>
        private bool                        _delayJoinMaze;
        #endregion
        #endregion

        #region Methods
        
        public LJUIPanelMazeSelect( int id )
            : base( id )
        { }
        
        /// <summary>
        /// Binds widgets by name, builds the ten seat wrappers and the two item slots, hooks the
        /// click handlers and tabs, and registers OnDataChange for maze logic data. Destroy removes
        /// that handler again.
        /// </summary>
        public override void IntialValues()
        {
            _goProps        = FindChild( "LJUIButtonProp", this.cachedTransform, false ).gameObject;
            _goOut          = FindChild( "Tx_Ui_Getout", this.cachedTransform, false ).gameObject;
            _goTema1        = FindChild( "LJUIEnterHeroIconTeam1", this.cachedTransform, false ).gameObject;
            _goTema2        = FindChild( "LJUIEnterHeroIconTeam2", this.cachedTransform, false ).gameObject;
            
            _btnNext        = FindWidget<LJUIButton>( "LJUIButtonStart" );
            _btnBack        = FindWidget<LJUIButton>( "LJUIButtonClose" );
            LJUIButton btnPropsChange1 = FindWidget<LJUIButton>( "LJUIButtonProp1");
            LJUIButton btnPropsChange2 = FindWidget<LJUIButton>( "LJUIButtonProp2");
            LJUIButton btnPropsReduce1 = FindWidget<LJUIButton>( "LJUIButtonReduce1");
            LJUIButton btnPropsReduce2 = FindWidget<LJUIButton>( "LJUIButtonReduce2");
            _btnPropsAdd1    = FindWidget<LJUIButton>( "LJUIButtonAdd1");
            _btnPropsAdd2    = FindWidget<LJUIButton>( "LJUIButtonAdd2");
            _labelPowerInfo = FindWidget<LJUILabel>  ( "LJUILabelPowerInfo" );
            _scrollListHero = FindWidget<LJUIScrollist>( "LJUIScrollPanelHeroList" );
            _soundClickHero = FindWidget<LJUISound>  ( "LJUISound" );
            _tabGroup       = FindWidget<LJUITab>    ( "LJUITab" );
            _tabGroupTeam   = FindWidget<LJUITab>    ( "LJUITabGroup" );

            // The power total starts at 0 until FillFightHeroWrapper computes it.
            _labelPowerInfo.SetText("0");
            
            // The item slots stay hidden until FillDropsWrapper runs with bag data.
            NGUITools.SetActiveSelf(_goProps, false);
            
            FindFightHeroWidget();
            FindPropsWidget();
            
            _btnNext.AddMsgHandler( OnNextBtnClick );
            _btnBack.AddMsgHandler( OnBackBtnClick );
            btnPropsChange1.AddMsgHandler(OnProps1ChangeBtnClick);
            btnPropsChange2.AddMsgHandler(OnProps2ChangeBtnClick);
            btnPropsReduce1.AddMsgHandler(OnProps1ReduceBtnClick);
            btnPropsReduce2.AddMsgHandler(OnProps2ReduceBtnClick);
            _btnPropsAdd1.AddMsgHandler(OnProps1ChangeBtnClick);
            _btnPropsAdd2.AddMsgHandler(OnProps2ChangeBtnClick);
            
            // Both selected indexes are still at their default of 0 here, so the first filter tab
            // and the first team view start selected.
            _tabGroup.SelectTab( _selectedTabIndex );
            _tabGroup.AddMsgHandler( OnTabChange );
            
            _tabGroupTeam.SelectTab( _selectedTeamIndex );
            _tabGroupTeam.AddMsgHandler( OnTeamChange );
            
            NGUITools.SetActive(_goOut, false);
            // Only the first team's seat group is shown at start, matching team index 0.
            NGUITools.SetActive(_goTema2, false);
            
            // Subscribes to changes of the maze logic data so the enter result can open the fight.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtMazeLogic, OnDataChange));
        }

        /// <summary>
        /// Widget names are numbered 1-10, while userData stores the zero-based seat index, so a
        /// click maps straight to a seat. Star names put the star number first: with j = 3 and i =
        /// 7, "3LJUIImageEnemyStar7" becomes IconStar[2] of seat index 6. Each seat starts cleared
        /// and hidden.
        /// </summary>
        private void FindFightHeroWidget()
        {
            for (int i = 1; i <= MaxFightHero; i++)
            {
                // Create LJ Wrapper
                LJFightHeroWrapper wrapper  = new LJFightHeroWrapper();
                
                // Find Widget
                wrapper.Go                  = FindChild("LJUIButtonFightHero" + i, this.cachedTransform, false).gameObject;
                LJUIButton btnFightSlot     = FindWidget<LJUIButton>( "LJUIButtonFightHero" + i );
                btnFightSlot.userData       = (i - 1).ToString();
                btnFightSlot.AddMsgHandler  ( OnFightHeroBtnClick );
                wrapper.LabelLevel          = FindWidget<LJUILabel>  ( "LJUILabelHeroLevel"        + i );
                wrapper.IconPhoto           = FindWidget<LJUIImage>  ( "LJUIImageHeroIcon"         + i );
                wrapper.IconQuality         = FindWidget<LJUIImage>  ( "LJUIImageHeroSide"         + i );
                wrapper.IconAssistSign      = FindWidget<LJUIImage>  ( "LJUIImageFriendStatus"     + i );
                wrapper.IconFriendSign      = FindWidget<LJUIImage>  ( "LJUIImageTrueFriendStatus" + i );
                for (int j = 1; j <= 5; j++)
                {
                    string imageStar        = j + "LJUIImageEnemyStar" + i;
                    wrapper.IconStar[j - 1] = FindWidget<LJUIImage>  ( imageStar );
                }
                
                wrapper.TableName           = "LJUISmallStar" + i;
                
                // Clear Value
                wrapper.Clear();
                
                // Add In List
                _fightHeroWrapperList.Add(wrapper);

                // Fill Up The Seat To Move Position
                _seatPosition.Add(wrapper.Go.transform);
            }
        }

        /// <summary>
        /// Binds slot 1 and slot 2 by their numbered widget names. The tween comes from the add
        /// button object and the sprite from its "LJUIImageAdd" child.
        /// </summary>
        private void FindPropsWidget()
        {
            _props1.GoReduceBtn = FindChild("LJUIButtonReduce1", this.cachedTransform, false).gameObject;
            _props1.GoAddBtn = FindChild("LJUIButtonAdd1", this.cachedTransform, false).gameObject;
            _props1.ImgIcon     = FindWidget<LJUIImage>("LJUIImageCircle1");
            _props1.ImgSide     = FindWidget<LJUIImage>("LJUIImageFrame1");
            _props1.ImgLock     = FindWidget<LJUIImage>("LJUIImageCurbChain1");
            _props1.sprPropsAdd = FindChild("LJUIImageAdd1", this.cachedTransform, false).gameObject.GetComponent<UISprite>();
            _props1.tweenPropsAdd = _props1.GoAddBtn.GetComponent<TweenAlpha>();

            _props2.GoReduceBtn = FindChild("LJUIButtonReduce2", this.cachedTransform, false).gameObject;
            _props2.GoAddBtn = FindChild("LJUIButtonAdd2", this.cachedTransform, false).gameObject;
            _props2.ImgIcon     = FindWidget<LJUIImage>("LJUIImageCircle2");
            _props2.ImgSide     = FindWidget<LJUIImage>("LJUIImageFrame2");
            _props2.ImgLock     = FindWidget<LJUIImage>("LJUIImageCurbChain2");
            _props2.sprPropsAdd = FindChild("LJUIImageAdd2", this.cachedTransform, false).gameObject.GetComponent<UISprite>();
            _props2.tweenPropsAdd = _props2.GoAddBtn.GetComponent<TweenAlpha>();
        }

        /// <summary>
        /// The three answers may come back in any order, and each one goes through OnDataQuery.
        /// </summary>
        public override void OnPanelShow()
        {
            // Asks for the player's heroes and bag together. The bag is read later by the item
            // slots and by SetPropValue.
            LJMsgDtQuery msgPlayer = new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery,
                new LJDtQueryParam[] { new LJDtPlayer.QPHero(), new LJDtPlayerMe.QPBag() });
            LJGame.Instance.SendMessage(this, MsgTarget.Data, msgPlayer);
            
            LJMsgDtQuery msgFriends = new LJMsgDtQuery(LJDataGlobal.IdDtFriends, OnDataQuery,
                new LJDtQueryParam[] { new LJDtFriends.QPFriends() });
            LJGame.Instance.SendMessage(this, MsgTarget.Data, msgFriends);
            
            // Only in Normal fight we refresh delegate
            {
                LJDtMazeLogic.QPMazeAssist refresh = new LJDtMazeLogic.QPMazeAssist();
                refresh.Refresh = LJUIHelperFight.Instance.FightType != LJFightType.VirtualFight;
                // In a normal fight the assist list is requested with Refresh set, so each showing
                // asks for fresh assist data; a mirror fight takes the data already loaded.
                LJMsgDtQuery msgDtMaze = new LJMsgDtQuery(LJDataGlobal.IdDtMazeLogic, OnDataQuery,
                    new LJDtQueryParam[] { refresh });
                LJGame.Instance.SendMessage(this, MsgTarget.Data, msgDtMaze);
            }
            
            Debug.Log("Show Maze Select Panel");
        }
        
        /// <summary>
        /// Unloads the cached voices and empties the cache, so the next showing loads them again.
        /// The dictionary itself is kept.
        /// </summary>
        public override void Hide()
        {
            if (null != _heroVoice)
            {
                foreach (KeyValuePair<int, LJSound> pair in _heroVoice)
                {
                    pair.Value.Unload();
                }

                _heroVoice.Clear();
            }
                        
            base.Hide();
        }
        
        /// <summary>
        /// While the panel's scale animation is not done, it only sets delayDestroy and returns.
        /// Otherwise it unsubscribes first, releases every wrapper and drops the references before
        /// calling the base Destroy.
        /// </summary>
        public override void Destroy()
        {
            if (!isScaleDone)
            {
                this.delayDestroy = true;
                return;
            }
            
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
            _btnPropsAdd1 = null;
            _btnPropsAdd2 = null;
            
            if (null != _heroVoice)
            {
                foreach (KeyValuePair<int, LJSound> pair in _heroVoice)
                {
                    pair.Value.Unload();
                }

                _heroVoice.Clear();
                _heroVoice = null;
            }

            if (_seatPosition != null)
            {
                for (int i = 0; i < _seatPosition.Count; i++ )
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
            base.Destroy();
        }

        /// <summary>
        /// Runs each time this panel comes back on top. Refilling the item slots picks up whatever
        /// ids LJUIDataProps holds after the props panel, and a join deferred by CheckMakeFriend is
        /// sent now.
        /// </summary>
        public override void SwitchTop()
        {
            base.SwitchTop();
            FillDropsWrapper();
            
            if (_delayJoinMaze)
            {
                _delayJoinMaze = false;
                SendFightMessage();
            }
        }
        #endregion

        #region Message Handler
        /// <summary>
        /// Reacts only to OPMazeEnterInfoRes entries in the change list, opening a maze fight for
        /// each one found.
        /// </summary>
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            LJDtMazeLogic dtMaze = data as LJDtMazeLogic;
            if (dtMaze == null)
                return;
            
            foreach (LJDtOperationParam op in changeParams)
            {
                if (op is LJDtMazeLogic.OPMazeEnterInfoRes)
                {
                    LJUIHelperFight.Instance.GoToFight(LJFightType.MazeFight, "ImmediateMazeFight");
                }
            }
        }
        
        /// <summary>
        /// Keeps each answer and rebuilds only once all three references are set. The references
        /// are never cleared, so on a later showing each of the three answers triggers another full
        /// rebuild.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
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

            if (_playerMe != null && _dtMaze != null && _dtFriends != null)
            {
                FillData();
            }
        }

        /// <summary>
        /// Order matters. The ready list must be built before the seats, because
        /// FillFightHeroWrapper finds seated heroes among the ready entries. Filling the seats also
        /// computes the power total.
        /// </summary>
        private void FillData()
        {
            // Clear
            _readyHeroWrapperList.Clear();
            _scrollListHero.ClearItem();
            ClearAllFightHeroWrapper();

            // Fill Right Scroll List Hero
            FillReadyHeroWrapper();

            // Fill Left Fight Hero List
            FillFightHeroWrapper();

            // Fill Drops
            FillDropsWrapper();

            // Show My Team Hero
            OnSelectHeroTab(0);
        }

        /// <summary>
        /// Builds one list item per own hero in sorted order. A first loop binds widgets and a
        /// second fills data, and both use the same index into the sorted list. Assist entries are
        /// appended after them.
        /// </summary>
        private void FillReadyHeroWrapper()
        {
            List<LJDtHero> playerHeroList = new List<LJDtHero>();
            
            for (int i = 0; i < _playerMe.Heros.Count; i++)
            {
                playerHeroList.Add(_playerMe.Heros[i]);
            }
            
            // The sorted list replaces the copy, so scroll item i, ready entry i and
            // playerHeroList[i] all refer to the same hero.
            playerHeroList = LJUIPanelFightSelect.SortHero(playerHeroList);
            
            // No items are created for an empty hero list; the assists are still appended by
            // FillAssistHero.
            if (playerHeroList.Count > 0)
            {
                _scrollListHero.CreateItems(playerHeroList.Count, ItemName);
            }
            
            for (int i = 0; i < playerHeroList.Count; i++)
            {
                LJReadyHeroWrapper wrapper  = new LJReadyHeroWrapper();
                
                string itemStr              = ItemName + i;
                wrapper.Go                  = FindChild(itemStr, this.cachedTransform, false).gameObject;
                LJUIButton btnHero          = _scrollListHero.FindWidget<LJUIButton>( itemStr, ItemName + i );
                btnHero.userData            = i.ToString();
                btnHero.AddMsgHandler       ( OnReadyHeroBtnClick );
                wrapper.LabelLevel          = _scrollListHero.FindWidget<LJUILabel>  ( itemStr, "LJUILabelSelectHeroLevel" );
                wrapper.LabelAssistName     = _scrollListHero.FindWidget<LJUILabel>  ( itemStr, "LJUILabelSelectFriendName" );
                wrapper.IconPhoto           = _scrollListHero.FindWidget<LJUIImage>  ( itemStr, "LJUIImageHeroIcon" );
                wrapper.IconQuality         = _scrollListHero.FindWidget<LJUIImage>  ( itemStr, "LJUIImageSide" );
                wrapper.IconSelected        = _scrollListHero.FindWidget<LJUIImage>  ( itemStr, "LJUIImageSelect" );
                wrapper.IconGrayBg          = _scrollListHero.FindWidget<LJUIImage>  ( itemStr, "LJUIImageGrayBg" );
                wrapper.IconAssistSign      = _scrollListHero.FindWidget<LJUIImage>  ( itemStr, "LJUIImageFriendStatus" );
                wrapper.IconFriendSign      = _scrollListHero.FindWidget<LJUIImage>  ( itemStr, "LJUIImageTrueFriendStatus" );
                wrapper.SoundHeroClick      = _soundClickHero;
                wrapper.TableName           = "LJUISmallStar";
                for (int j = 1; j <= 5; j++)
                {
                    string imageStar        = j + "LJUIImageEnemyStar";
                    wrapper.IconStar[j - 1] = _scrollListHero.FindWidget<LJUIImage>  ( itemStr, imageStar );
                }
                
                _readyHeroWrapperList.Add(wrapper);
            }
            
            for (int i = 0; i < _readyHeroWrapperList.Count; i++)
            {
                LJDtHero hero = playerHeroList[i];
                
                int heroId = hero.Id;
                int iconId = hero.Tab.IconResId;
                int quality = (int)hero.Quality;
                int heroLevel = hero.Level;
                int star  = (int)hero.Star;
                int power = (int)hero.FightPower;
                int attackType  = hero.Tab.AttackRange;
                int standPosition = hero.Tab.StandPosition;
                int chooseVoice = hero.Tab.ChooseVoice;
                
                // Own heroes get isAssist false, no friend sign, the player's CharId and an empty
                // owner name.
                _readyHeroWrapperList[i].FillData(this, heroId, iconId, quality, heroLevel, star, power, attackType, standPosition, chooseVoice, false, false, _playerMe.CharId, string.Empty);
                _readyHeroWrapperList[i].UnSelect();
            }

            FillAssistHero();
        }

        /// <summary>
        /// Appends one list item per assist entry, numbered on from the own heroes. With 12 own
        /// heroes, the first assist is item 12. The loop breaks at the first entry with an unknown
        /// hero table or an empty CharId, so that entry and every one after it are left out.
        /// </summary>
        private void FillAssistHero()
        {
            if (_dtMaze.AssistInfo == null)
                return;
            
            int i = _readyHeroWrapperList.Count;
            int j = 0;
            for (; j < _dtMaze.AssistInfo.Count; j++)
            {
                int heroId      = _dtMaze.AssistInfo[j].HeroId;
                LJDtHeroTab tab = LJUIUtils.Instance.GetHeroTab(heroId);
                if (tab == null || string.IsNullOrEmpty(_dtMaze.AssistInfo[j].CharId))
                    break;
                
                string itemStr              = ItemName + i;
                GameObject cellObj          = _scrollListHero.AppendItem(ItemName);
                LJReadyHeroWrapper wrapper  = new LJReadyHeroWrapper();
                wrapper.Go                  = cellObj;
                LJUIButton btnHero          = _scrollListHero.FindWidget<LJUIButton>( itemStr, ItemName + i );
                btnHero.userData            = i.ToString();
                btnHero.AddMsgHandler       ( OnReadyHeroBtnClick );
                wrapper.LabelLevel          = _scrollListHero.FindWidget<LJUILabel>  ( itemStr, "LJUILabelSelectHeroLevel" );
                wrapper.LabelAssistName     = _scrollListHero.FindWidget<LJUILabel>  ( itemStr, "LJUILabelSelectFriendName" );
                wrapper.IconPhoto           = _scrollListHero.FindWidget<LJUIImage>  ( itemStr, "LJUIImageHeroIcon" );
                wrapper.IconQuality         = _scrollListHero.FindWidget<LJUIImage>  ( itemStr, "LJUIImageSide" );
                wrapper.IconSelected        = _scrollListHero.FindWidget<LJUIImage>  ( itemStr, "LJUIImageSelect" );
                wrapper.IconGrayBg          = _scrollListHero.FindWidget<LJUIImage>  ( itemStr, "LJUIImageGrayBg" );
                wrapper.IconAssistSign      = _scrollListHero.FindWidget<LJUIImage>  ( itemStr, "LJUIImageFriendStatus" );
                wrapper.IconFriendSign      = _scrollListHero.FindWidget<LJUIImage>  ( itemStr, "LJUIImageTrueFriendStatus" );
                wrapper.SoundHeroClick      = _soundClickHero;
                wrapper.TableName           = "LJUISmallStar";
                for (int k = 1; k <= 5; k++)
                {
                    string imageStar        = k + "LJUIImageEnemyStar";
                    wrapper.IconStar[k - 1] = _scrollListHero.FindWidget<LJUIImage>  ( itemStr, imageStar );
                }
                
                _readyHeroWrapperList.Add(wrapper);
                
                string charId    = _dtMaze.AssistInfo[j].CharId;
                string charName  = _dtMaze.AssistInfo[j].CharName;
                int    iconResId = tab.IconResId;
                int    quality   = (int)_dtMaze.AssistInfo[j].Quality;
                int    level     = _dtMaze.AssistInfo[j].Level;
                int    star      = (int)_dtMaze.AssistInfo[j].Star;
                int    power     = _dtMaze.AssistInfo[j].FightValue;
                int    attackType   = tab.AttackRange;
                int    standPosition = tab.StandPosition;
                int    chooseVoice = tab.ChooseVoice;
                // Whether the owner is a friend decides the friend sign on the list item and later
                // on the seat.
                bool   isFriend  = _dtFriends.IsFriend(charId);
                
                _readyHeroWrapperList[i].FillData(this, heroId, iconResId, quality, level, star, power, attackType, standPosition, chooseVoice, true, isFriend, charId, charName);
                _readyHeroWrapperList[i].UnSelect();
                
                i++;
            }
        }

        /// <summary>
        /// Restores seats from LJUIDataMaze.Instance.FightHeroId, which SendFightMessage filled
        /// with own heroes in seat order. Only the first ten ids are read, and missing ones stay
        /// -1. Each half of five is cleaned by DiscardHero. For example, [7, 3, 9] where hero 3 is
        /// no longer owned becomes 7 on seat 0 and 9 on seat 1.
        /// </summary>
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
            for (int i = 0; i < LJUIDataMaze.Instance.FightHeroId.Count; i++)
            {
                int heroId = LJUIDataMaze.Instance.FightHeroId[i];
                if (i == 0) 
                    hero1 = heroId;
                if (i == 1) 
                    hero2 = heroId;
                if (i == 2) 
                    hero3 = heroId;
                if (i == 3) 
                    hero4 = heroId;
                if (i == 4) 
                    hero5 = heroId;
                if (i == 5) 
                    hero6 = heroId;
                if (i == 6) 
                    hero7 = heroId;
                if (i == 7) 
                    hero8 = heroId;
                if (i == 8) 
                    hero9 = heroId;
                if (i == 9) 
                    hero10 = heroId;
            }
            
            DiscardHero(ref hero1, ref hero2, ref hero3, ref hero4, ref hero5);
            DiscardHero(ref hero6, ref hero7, ref hero8, ref hero9, ref hero10);
            
            // Assist entries are never restored; only own heroes whose id matches a saved slot get
            // that seat and the selection highlight.
            for (int i = 0; i < _readyHeroWrapperList.Count; i++)
            {
                LJReadyHeroWrapper wrapper = _readyHeroWrapperList[i];
                bool isAssist = wrapper.IsAssist;
                int heroId = wrapper.HeroId;
                string charId = wrapper.CharId;
                if (isAssist)
                {
                    continue;
                }
                if (heroId == hero1)
                {
                    FillSeat(0, heroId, charId);
                    wrapper.SeatIndex = 0;
                    wrapper.Select();
                }
                if (heroId == hero2)
                {
                    FillSeat(1, heroId, charId);
                    wrapper.SeatIndex = 1;
                    wrapper.Select();
                }
                if (heroId == hero3)
                {
                    FillSeat(2, heroId, charId);
                    wrapper.SeatIndex = 2;
                    wrapper.Select();
                }
                if (heroId == hero4)
                {
                    FillSeat(3, heroId, charId);
                    wrapper.SeatIndex = 3;
                    wrapper.Select();
                }
                if (heroId == hero5)
                {
                    FillSeat(4, heroId, charId);
                    wrapper.SeatIndex = 4;
                    wrapper.Select();
                }
                if (heroId == hero6)
                {
                    FillSeat(5, heroId, charId);
                    wrapper.SeatIndex = 5;
                    wrapper.Select();
                }
                if (heroId == hero7)
                {
                    FillSeat(6, heroId, charId);
                    wrapper.SeatIndex = 6;
                    wrapper.Select();
                }
                if (heroId == hero8)
                {
                    FillSeat(7, heroId, charId);
                    wrapper.SeatIndex = 7;
                    wrapper.Select();
                }
                if (heroId == hero9)
                {
                    FillSeat(8, heroId, charId);
                    wrapper.SeatIndex = 8;
                    wrapper.Select();
                }
                if (heroId == hero10)
                {
                    FillSeat(9, heroId, charId);
                    wrapper.SeatIndex = 9;
                    wrapper.Select();
                }
            }
            
            UpdateFightPower();
        }
        
        /// <summary>
        /// Counts bag entries of type BattleItem (entries, not their quantity). With none, both
        /// flags stay false. With two or more, both are true. With exactly one, a slot already
        /// holding an item turns off the other slot's flag: if slot 1 holds it, Prop1 is true and
        /// Prop2 is false, so the empty slot 2 does not run its add tween.
        /// </summary>
        public void SetPropValue(out bool Prop1, out bool Prop2)
        {
            Prop1 = false;
            Prop2 = false;

            int iCount = 0;
            for (int i = 0; i < _playerMe.BagItems.Count; i++)
            {
                LJDtBagItem bagItem = _playerMe.BagItems[i];
                if (bagItem.ResType == LJItemTypeEnum.BattleItem)
                {
                    iCount ++;
                }
            }
            if ( iCount >= 1 )
            {
                Prop1 = true;
                Prop2 = true;
                if (iCount == 1)
                {
                    if (LJUIDataProps.Instance.CurSelectProp1ItemId != 0)
                    {
                        Prop2 = false;
                    }
                    if ( LJUIDataProps.Instance.CurSelectProp2ItemId != 0)
                    {
                        Prop1 = false;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the item slots and resets any selected id whose item is no longer in the bag to 0
        /// (empty). It then fills both slots with the SetPropValue flags and locks both unless the
        /// ItemMerge function is open.
        /// </summary>
        private void FillDropsWrapper()
        {
            NGUITools.SetActiveSelf(_goProps, true);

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

            bool bProp1 = false;
            bool bProp2 = false;
            SetPropValue(out bProp1, out bProp2);

            _props1.FillData(LJUIDataProps.Instance.CurSelectProp1ItemId, bProp1);
            _props2.FillData(LJUIDataProps.Instance.CurSelectProp2ItemId, bProp2);
            
            if (LJHelperCheckOpen.Instance.CheckIsOpenJustRet(LJFunTypeEnum.ItemMerge))
            {
                _props1.SetLock(false);
                _props2.SetLock(false);
            }
            else
            {
                _props1.SetLock(true);
                _props2.SetLock(true);        
            }
        }
        
        /// <summary>
        /// userData holds the ready list index as a string. Senders that are not buttons are
        /// ignored.
        /// </summary>
        private void OnReadyHeroBtnClick(object obj)
        {
            LJUIButton btn = obj as LJUIButton;
            if (btn == null)
                return;
            
            int buttonId = Convert.ToInt32(btn.userData);
            
            OnReadyHeroBtnClickInternal(buttonId);
        }
        
        /// <summary>
        /// userData holds the zero-based seat index set in FindFightHeroWidget.
        /// </summary>
        private void OnFightHeroBtnClick(object obj)
        {
            LJUIButton btn = obj as LJUIButton;
            if (btn == null)
                return;
            
            int buttonId = Convert.ToInt32(btn.userData);
            
            OnFightHeroBtnClickInternal(buttonId);
        }

        /// <summary>
        /// The first team must have all five seats filled; otherwise an error is shown. When there
        /// are more than five ready entries (assists included) and the second team is empty, a
        /// yes/no dialog asks first, and only Ok continues to CheckMainTeam.
        /// </summary>
        private void OnNextBtnClick(object obj)
        {
            if (!CheckTeam0SeatIsFull())
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.MainTeamNotEnough);
                return;
            }

            if (CheckTeam0SeatIsEmpty())
            {
                LJUIUtils.Instance.ShowUIErrorInfo(21);
                return;
            }

            if (!CheckTeam0SeatIsFull() && !CheckTeam1SeatIsEmpty())
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.MainTeamNotEnough);
                return;
            }

            if (_readyHeroWrapperList.Count > 5 && CheckTeam1SeatIsEmpty())
            {
                string dialogContent    = LJUIUtils.Instance.GetString("AlternateLack");
                string yes              = LJUIUtils.Instance.GetString("Yes");
                string no               = LJUIUtils.Instance.GetString("No");
                LJUIUtils.Instance.ShowUIDialogYesNo(dialogContent, yes, no, (data) =>
                    {
                        OperateType operate = LJUIDataDialog.Instance.operate;
                        if (operate == OperateType.Ok)
                        {
                            CheckMainTeam();
                        }
                        return;
                    });
            }
            else
            {
                CheckMainTeam();
            }
        }

        /// <summary>
        /// Opens the DialogEx panel when its ToggleState is off, there are at least five ready
        /// entries and the first team is not full. Only Ok continues. In every other case it moves
        /// straight to CheckMakeFriend.
        /// </summary>
        private void CheckMainTeam()
        {
            if (!LJUIPanelDialogEx.ToggleState && _readyHeroWrapperList.Count >= 5 && !CheckTeam0SeatIsFull())
            {
                LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.DialogEx, true, false);
                LJUIPanelDialogEx.SetCallBack(() =>
                    {
                        if (LJUIPanelDialogEx.Operate == OperateType.Ok)
                        {
                            CheckMakeFriend();
                        }
                        return;
                    });
            }
            else
            {
                CheckMakeFriend();
            }
        }

        /// <summary>
        /// Collects the owners of seated assist heroes who are not yet friends into
        /// LJUIDataFriend.AssistPlayer, clearing the list first. If any are found, the make-friend
        /// panel opens and the join waits for SwitchTop; otherwise the fight message goes out now.
        /// </summary>
        private void CheckMakeFriend()
        {
            LJUIDataFriend.Instance.AssistPlayer.Clear();
            for (int i = 0; i < _fightHeroWrapperList.Count; i++)
            {
                LJFightHeroWrapper wrapper = _fightHeroWrapperList[i];
                if (wrapper.HeroId > 0 && wrapper.IsAssist)
                {
                    if (_dtFriends.IsFriend(wrapper.CharId))
                        continue;
                    LJUIDataFriend.Instance.AssistPlayer.Add(wrapper.CharId);
                }
            }

            if (LJUIDataFriend.Instance.AssistPlayer.Count != 0)
            {
                _delayJoinMaze = true;
                LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.MakeFriend, true, true);
                return;
            }
            
            SendFightMessage();
        }

        /// <summary>
        /// Rebuilds the shared team data from the seats in index order 0-9, skipping empty seats.
        /// Own heroes go into FightHeroId (also read by FillFightHeroWrapper on the next showing).
        /// Assists become LJPveFriend entries of type Assist and are recorded in FightAssistHeroId
        /// keyed by hero id.
        /// </summary>
        private void SendFightMessage()
        {
            LJUIDataMaze.Instance.FightHeroId.Clear();
            LJUIDataMaze.Instance.FightAssistHeroId.Clear();
            List<LJPveFriend> friends = new List<LJPveFriend>();
            for (int i = 0; i < _fightHeroWrapperList.Count; i++)
            {
                LJFightHeroWrapper wrapper = _fightHeroWrapperList[i];
                if (wrapper.HeroId > 0)
                {
                    if (wrapper.IsAssist)
                    {
                        LJPveFriend friend = new LJPveFriend();
                        friend.CharId = wrapper.CharId;
                        friend.HeroId = wrapper.HeroId;
                        friend.Type = (int)LJFriendTypeEnum.Assist;
                        friends.Add(friend);
                        friend = null;
                        LJUIDataMaze.Instance.FightAssistHeroId[wrapper.HeroId] = wrapper.HeroId;
                    }
                    else
                    {
                        LJUIDataMaze.Instance.FightHeroId.Add(wrapper.HeroId);
                    }
                }
            }
            LJDtMazeLogic.OPMazeEnterInfo dtInfo = new LJDtMazeLogic.OPMazeEnterInfo();
            // The request holds the same list object as LJUIDataMaze.Instance.FightHeroId. The
            // maze quality comes from the stored selectMazeQuality.
            dtInfo.Heros    = LJUIDataMaze.Instance.FightHeroId;
            dtInfo.Friends  = friends;
            friends         = null;
            dtInfo.Quality  = (LJQualityEnum)LJUIDataMaze.Instance.selectMazeQuality;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtMazeLogic, dtInfo));
        }
        
        private void OnBackBtnClick(object obj)
        {
            LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.MazeSelect);
        }
        
        /// <summary>
        /// Only a change of index is acted on, and tab indexes 0-4 map directly to the filter types
        /// of OnSelectHeroTab.
        /// </summary>
        private void OnTabChange(object obj)
        {
            LJUITab tabGroup = (LJUITab)obj;
            int selectIndex = tabGroup.GetSelectedIndex();
            if (_selectedTabIndex != selectIndex)
            {
                _selectedTabIndex = selectIndex;
                if (_selectedTabIndex == 0)
                {
                    OnSelectHeroTab(0);
                }
                else if (_selectedTabIndex == 1)
                {
                    OnSelectHeroTab(1);
                }
                else if (_selectedTabIndex == 2)
                {
                    OnSelectHeroTab(2);
                }
                else if (_selectedTabIndex == 3)
                {
                    OnSelectHeroTab(3);
                }
                else if (_selectedTabIndex == 4)
                {
                    OnSelectHeroTab(4);
                }
            }
        }
        
        /// <summary>
        /// Team tab index 0 shows seat group 1 and index 1 shows seat group 2. _selectedTeamIndex
        /// also decides which seats a click affects.
        /// </summary>
        private void OnTeamChange(object obj)
        {
            LJUITab tabGroup = (LJUITab)obj;
            int selectIndex = tabGroup.GetSelectedIndex();
            if (_selectedTeamIndex != selectIndex)
            {
                _selectedTeamIndex = selectIndex;
                if (_selectedTeamIndex == 0)
                {
                    OnSelectTeamTab(1);
                }
                else if (_selectedTeamIndex == 1)
                {
                    OnSelectTeamTab(2);
                }
            }
        }

        /// <summary>
        /// A locked slot shows the ItemMerge open level in an error. Otherwise the slot number is
        /// recorded in PrepChoosePropIndex and the props panel opens. The choice is shown when
        /// SwitchTop refills the slots.
        /// </summary>
        private void OnProps1ChangeBtnClick(object obj)
        {
            if (_props1.IsLock() == true)
            {
                int openLevel = LJHelperCheckOpen.Instance.GetOpenLevel(LJFunTypeEnum.ItemMerge);
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.ItemMergeCond, openLevel.ToString());
                return;
            }

            LJUIDataProps.Instance.PrepChoosePropIndex = 1;
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.Props, true, true);
        }
        
        private void OnProps2ChangeBtnClick(object obj)
        {
            if (_props2.IsLock() == true)
            {
                int openLevel = LJHelperCheckOpen.Instance.GetOpenLevel(LJFunTypeEnum.ItemMerge);
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.ItemMergeCond, openLevel.ToString());
                return;
            }

            LJUIDataProps.Instance.PrepChoosePropIndex = 2;
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.Props, true, true);
        }

        /// <summary>
        /// Empties slot 1, then refills both slots, because SetPropValue's flags depend on what
        /// both slots hold.
        /// </summary>
        private void OnProps1ReduceBtnClick(object obj)
        {
            if (_props1.IsLock() == true)
            {
                return;
            }

            LJUIDataProps.Instance.CurSelectProp1ItemId = 0;

            bool bProp1 = false;
            bool bProp2 = false;
            SetPropValue(out bProp1, out bProp2);

            _props1.FillData(LJUIDataProps.Instance.CurSelectProp1ItemId, bProp1);
            _props2.FillData(LJUIDataProps.Instance.CurSelectProp2ItemId, bProp2);
        }
        
        /// <summary>
        /// Same as slot 1: empties slot 2 and refills both slots.
        /// </summary>
        private void OnProps2ReduceBtnClick(object obj)
        {
            if (_props2.IsLock() == true)
                return;

            LJUIDataProps.Instance.CurSelectProp2ItemId = 0;

            bool bProp1 = false;
            bool bProp2 = false;
            SetPropValue(out bProp1, out bProp2);

            _props1.FillData(LJUIDataProps.Instance.CurSelectProp1ItemId, bProp1);
            _props2.FillData(LJUIDataProps.Instance.CurSelectProp2ItemId, bProp2);
        }
        
        /// <summary>
        /// Central seating rule. A seated hero is removed only if its seat belongs to the team in
        /// view, and later seats of that team then move down by one. An unseated hero must pass
        /// every check in order, each showing an error and stopping on failure, before it is
        /// inserted.
        /// </summary>
        private void OnReadyHeroBtnClickInternal(int buttonId)
        {
            LJReadyHeroWrapper wrapper = _readyHeroWrapperList[buttonId];
            int heroId = wrapper.HeroId;
            string charId = wrapper.CharId;
            bool isAssist = wrapper.IsAssist;
            int seatIndex = wrapper.SeatIndex;
            
            // Click on the selected hero, move it leave
            if (seatIndex >= 0)
            {
                if (_selectedTeamIndex == 0 && seatIndex >= 5)
                {
                    return;
                }
                if (_selectedTeamIndex == 1 && seatIndex < 5)
                {
                    return;
                }

                wrapper.MoveLeave();
                
                if (_selectedTeamIndex == 0)
                {
                    // Ascending order matters: each later hero moves into the seat freed just
                    // before it.
                    for (int i = seatIndex + 1; i < 5; i++)
                    {
                        LJReadyHeroWrapper sameSeatWrapper = GetSeatHeroWrapper(i);
                        if (sameSeatWrapper != null)
                        {
                            sameSeatWrapper.MoveRight();
                        }
                    }
                }

                if (_selectedTeamIndex == 1)
                {
                    for (int i = seatIndex + 1; i < MaxFightHero; i++)
                    {
                        LJReadyHeroWrapper sameSeatWrapper = GetSeatHeroWrapper(i);
                        if (sameSeatWrapper != null)
                        {
                            sameSeatWrapper.MoveRight();
                        }
                    }
                }
                
                return;
            }

            // The second team can only be filled after the first team has all five seats.
            if (_selectedTeamIndex == 1 && !CheckTeam0SeatIsFull())
            {
                LJUIUtils.Instance.ShowUIErrorInfo(77);
                return;
            }

            LJDtHeroTab heroTab = LJUIUtils.Instance.GetHeroTab(heroId);
            int heroOpenLevel = heroTab.FightLevel;
            if (_playerMe.Level < heroOpenLevel)
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.FightHeroOpenLev, heroOpenLevel.ToString());
                return;
            }
            
            // No more than eight own heroes may be seated across both teams. The count already
            // includes heroes still animating, because SeatIndex changes immediately.
            if (!isAssist && GetMyFightHeroNum() >= 8)
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.MazeMaxMainHero);
                return;
            }
            
            if ( _selectedTeamIndex == 0 && CheckTeam0SeatIsFull()
                || _selectedTeamIndex == 1 && CheckTeam1SeatIsFull())
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.MazeFightFull);
                return;
            }
            
            // If attribute is friends friend, equip friend position
            if (isAssist && GetAssistFightHeroNum() >= LJUIUtils.Instance.GetGameMasterTab().FriendCount)
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.CannotSelMoreAssistant);
                return;
            }
            
            // Common policy, could not select same hero
            if (CheckHasSameFightHero(heroId, charId))
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)LJUIErrorID.CannotChooseSameNature);
                return;
            }

            // Inserting keeps the team ordered by StandPosition. For example, with seats 0-2 at
            // StandPosition 1, 3 and 5 and a new hero at 2, the suitable seat is 1. The loop moves
            // seat 2 to 3 and then seat 1 to 2, and the new hero enters seat 1, giving 1, 2, 3, 5.
            if (_selectedTeamIndex == 0)
            {
                int suitableSeatIndex = GetTeam0SuitableSeatIndex(heroId);
                // Walking from the highest seat down moves each hero into a seat already vacated,
                // so two entries never share a SeatIndex while GetSeatHeroWrapper is searching.
                for (int i = _seatPosition.Count - 1; i >= suitableSeatIndex; i--)
                {
                    LJReadyHeroWrapper sameSeatWrapper = GetSeatHeroWrapper(i);
                    if (sameSeatWrapper != null && i < 5)
                    {
                        sameSeatWrapper.MoveLeft();
                    }
                }
                
                wrapper.MoveEnter(suitableSeatIndex);
            }
            if (_selectedTeamIndex == 1)
            {
                int suitableSeatIndex = GetTeam1SuitableSeatIndex(heroId);
                for (int i = _seatPosition.Count - 1; i >= suitableSeatIndex; i--)
                {
                    LJReadyHeroWrapper sameSeatWrapper = GetSeatHeroWrapper(i);
                    if (sameSeatWrapper != null && i >= 5)
                    {
                        sameSeatWrapper.MoveLeft();
                    }
                }
                
                wrapper.MoveEnter(suitableSeatIndex);
            }
            
            // Fires the guide event whenever the first team reaches five after a click; the count
            // includes the hero still flying in.
            if (CheckTeam0ValidSeatCount() == 5)
            {
                Singleton<LJGuideEventManager>.GetSingleton.OnMazeFightField();
            }
        }

        /// <summary>
        /// Clicking an occupied seat empties it, and later seats of the team in view move down by
        /// one. Clicking an empty seat does nothing.
        /// </summary>
        private void OnFightHeroBtnClickInternal(int buttonId)
        {
            int seatIndex = buttonId;
            LJReadyHeroWrapper wrapper = GetSeatHeroWrapper(seatIndex);
            
            // Click on the selected hero, move it leave
            if (wrapper != null)
            {
                wrapper.MoveLeave();
     
                if (_selectedTeamIndex == 0)
                {
                    for (int i = seatIndex + 1; i < _seatPosition.Count; i++)
                    {
                        LJReadyHeroWrapper sameSeatWrapper = GetSeatHeroWrapper(i);
                        if (sameSeatWrapper != null && i < 5)
                        {
                            sameSeatWrapper.MoveRight();
                        }
                    }
                }

                if (_selectedTeamIndex == 1)
                {
                    for (int i = seatIndex + 1; i < _seatPosition.Count; i++)
                    {
                        LJReadyHeroWrapper sameSeatWrapper = GetSeatHeroWrapper(i);
                        if (sameSeatWrapper != null && i >= 5)
                        {
                            sameSeatWrapper.MoveRight();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Filters the list by index. Type 0 shows own heroes, 4 shows assists, and 1-3 show own
        /// heroes whose AttackRange equals the type. It does nothing before player data has
        /// arrived.
        /// </summary>
        private void OnSelectHeroTab(int type)
        {
            if (_playerMe == null)
                return;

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
                else
                {
                    if (_readyHeroWrapperList[i].AttackRange == type  && !_readyHeroWrapperList[i].IsAssist)
                    {
                        _scrollListHero.ShowItem(i);
                    }
                    else
                    {
                        _scrollListHero.HideItem(i);
                    }
                }
            }
            
            // Lays the list out again at once after the items are shown and hidden.
            _scrollListHero.RefreshLayoutNoDelay();
        }

        /// <summary>
        /// Only switches which seat group is visible; seat contents and SeatIndex values are
        /// untouched.
        /// </summary>
        private void OnSelectTeamTab(int type)
        {
            if (type == 1)
            {
                NGUITools.SetActive(_goTema1, true);
                NGUITools.SetActive(_goTema2, false);
            }

            if (type == 2)
            {
                NGUITools.SetActive(_goTema1, false);
                NGUITools.SetActive(_goTema2, true);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// seatIndex must be 0-9, an index into _seatPosition.
        /// </summary>
        protected Vector3 GetSeatWorldPositon(int seatIndex)
        {
            return _seatPosition[seatIndex].position;
        }

        /// <summary>
        /// Returns the first entry with this HeroId regardless of owner. Own heroes come first in
        /// the list, so one of them wins over an assist of the same hero.
        /// </summary>
        protected LJReadyHeroWrapper GetReadyHeroWrapper(int heroId)
        {
            for (int i = 0; i < _readyHeroWrapperList.Count; i++)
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
        /// Matches owner as well, so it tells the player's own hero apart from an assist copy of
        /// the same hero.
        /// </summary>
        protected LJReadyHeroWrapper GetReadyHeroWrapper(int heroId, string charId)
        {
            for (int i = 0; i < _readyHeroWrapperList.Count; i++)
            {
                LJReadyHeroWrapper wrapper = _readyHeroWrapperList[i];
                if (wrapper.HeroId == heroId && wrapper.CharId == charId)
                {
                    return wrapper;
                }
            }

            return null;
        }

        /// <summary>
        /// Linear search for the entry that holds the seat; returns null for an empty seat.
        /// </summary>
        protected LJReadyHeroWrapper GetSeatHeroWrapper(int seatIndex)
        {
            for (int i = 0; i < _readyHeroWrapperList.Count; i++)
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
            for (int i = 0; i < _fightHeroWrapperList.Count; i++)
            {
                _fightHeroWrapperList[i].Clear();
            }
        }

        /// <summary>
        /// Clears every seat showing this hero id. The move methods call it before filling the new
        /// seat.
        /// </summary>
        protected void ClearFightHeroWrapper(int heroId)
        {
            for (int i = 0; i < _fightHeroWrapperList.Count; i++)
            {
                LJFightHeroWrapper wrapper = _fightHeroWrapperList[i];
                if (wrapper.HeroId == heroId)
                {
                    wrapper.Clear();
                }
            }
        }

        /// <summary>
        /// Only the first team (seats 0-4) is counted. For example, powers 1000 and 1200 on seats 0
        /// and 1 plus 900 on seat 6 give "2200".
        /// </summary>
        protected void UpdateFightPower()
        {
            int totalFightPower = 0;
            for (int i = 0; i < _readyHeroWrapperList.Count; i++)
            {
                int seatIndex = _readyHeroWrapperList[i].SeatIndex;
                if ( seatIndex >= 0 && seatIndex < 5 )
                {
                    totalFightPower += _readyHeroWrapperList[i].FightPower;
                }
            }
            
            _labelPowerInfo.SetText(totalFightPower.ToString());
        }

        /// <summary>
        /// Copies display data from the matching ready entry into the seat widget, which FillData
        /// also activates. Callers that animate the arrival hide it again right after.
        /// </summary>
        protected LJFightHeroWrapper FillSeat(int seatIndex, int heroId, string charId)
        {
            LJFightHeroWrapper wrapper               = _fightHeroWrapperList[seatIndex];
            LJReadyHeroWrapper readyWrapper = GetReadyHeroWrapper(heroId, charId);
            int iconId                      = readyWrapper.HeroIconId;
            int quality                     = readyWrapper.HeroQuality;
            int level                       = readyWrapper.HeroLevel;
            int star                        = readyWrapper.StarCount;
            bool isAssist                   = readyWrapper.IsAssist;
            bool isFriend                   = readyWrapper.IsFriend;
            wrapper.FillData(this, heroId, iconId, quality, level, star, isAssist, isFriend, charId);
            return wrapper;
        }

        protected void SetSeatVisible(int seatIndex, bool visible)
        {
            LJFightHeroWrapper wrapper = _fightHeroWrapperList[seatIndex];
            wrapper.SetVisible(visible);
        }

        /// <summary>
        /// A cached voice is replayed directly. A new one is added to the cache before loading
        /// finishes and plays from the load callback, so a second request during loading finds the
        /// cached entry and calls Play on it.
        /// </summary>
        protected void PlayVoice(int soundId)
        {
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
        /// Seated assist heroes in either team.
        /// </summary>
        private int GetAssistFightHeroNum()
        {
            int num = 0;
            for (int i = 0; i < _readyHeroWrapperList.Count; i++)
            {
                if (_readyHeroWrapperList[i].IsAssist 
                    && _readyHeroWrapperList[i].SeatIndex != -1)
                {
                    num++;
                }
            }
            return num;
        }
        
        /// <summary>
        /// Seated own heroes in either team, compared against the limit of eight.
        /// </summary>
        private int GetMyFightHeroNum()
        {
            int num = 0;
            for (int i = 0; i < _readyHeroWrapperList.Count; i++)
            {
                if (!_readyHeroWrapperList[i].IsAssist 
                    && _readyHeroWrapperList[i].SeatIndex != -1)
                {
                    num++;
                }
            }
            return num;
        }
        
        /// <summary>
        /// True when the same hero is already seated from a different owner, for example the
        /// player's hero 15 seated while an assist hero 15 is clicked. The clicked entry itself is
        /// unseated at this point, so it never matches itself.
        /// </summary>
        private bool CheckHasSameFightHero(int heroId, string charId)
        {
            bool hasSame = false;
            for (int i = 0; i < _readyHeroWrapperList.Count; i++)
            {
               if (  _readyHeroWrapperList[i].HeroId == heroId 
                  && _readyHeroWrapperList[i].CharId != charId 
                  && _readyHeroWrapperList[i].SeatIndex != -1)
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
            return CheckTeam0ValidSeatCount() == 5;
        }

        private bool CheckTeam1SeatIsFull()
        {
            return CheckTeam1ValidSeatCount() == 5;
        }
        
        /// <summary>
        /// Seat counts per team are taken from SeatIndex, not from the seat widgets, so they change
        /// as soon as a move starts.
        /// </summary>
        private int CheckTeam0ValidSeatCount()
        {
            int validCount = 0;
            for (int i = 0; i < _readyHeroWrapperList.Count; i++)
            {
                LJReadyHeroWrapper wrapper = _readyHeroWrapperList[i];
                if (wrapper.SeatIndex != -1 && wrapper.SeatIndex < 5)
                {
                    validCount++;
                }
            }
            return validCount;
        }

        private int CheckTeam1ValidSeatCount()
        {
            int validCount = 0;
            for (int i = 0; i < _readyHeroWrapperList.Count; i++)
            {
                LJReadyHeroWrapper wrapper = _readyHeroWrapperList[i];
                if (wrapper.SeatIndex != -1 && wrapper.SeatIndex >= 5)
                {
                    validCount++;
                }
            }
            return validCount;
        }

        /// <summary>
        /// Returns the first empty seat among 0-4, or the first seat whose hero has a larger
        /// StandPosition, so an equal StandPosition goes after the existing hero. Callers reach
        /// this only after the team-full check.
        /// </summary>
        private int GetTeam0SuitableSeatIndex(int heroId)
        {
            for (int i = 0; i < 5; i++)
            {
                LJReadyHeroWrapper seatWrapper = GetSeatHeroWrapper(i);
                if (seatWrapper == null)
                {
                    return i;
                }

                LJReadyHeroWrapper heroWrapper = GetReadyHeroWrapper(heroId);
                if (heroWrapper.StandPosition < seatWrapper.StandPosition)
                {
                    return i;
                }
            }
            
            return 0;
        }
        
        /// <summary>
        /// Same rule over seats 5-9 for the second team.
        /// </summary>
        private int GetTeam1SuitableSeatIndex(int heroId)
        {
            for (int i = 5; i < MaxFightHero; i++)
            {
                LJReadyHeroWrapper seatWrapper = GetSeatHeroWrapper(i);
                if (seatWrapper == null)
                {
                    return i;
                }

                LJReadyHeroWrapper heroWrapper = GetReadyHeroWrapper(heroId);
                if (heroWrapper.StandPosition < seatWrapper.StandPosition)
                {
                    return i;
                }
            }
            
            return 0;
        }
            
        /// <summary>
        /// Sets ids the player no longer owns to -1, then compacts the five so gaps move to the
        /// end. Four passes are enough for any layout: (-1, 4, -1, 8, -1) becomes (4, 8, -1, -1,
        /// -1).
        /// </summary>
        private void DiscardHero(ref int hero1, ref int hero2, ref int hero3, ref int hero4, ref int hero5)
        {
            if (hero1 != -1 && !CheckHeroIsValid(hero1))
            { hero1 = -1; }
            if (hero2 != -1 && !CheckHeroIsValid(hero2))
            { hero2 = -1; }
            if (hero3 != -1 && !CheckHeroIsValid(hero3))
            { hero3 = -1; }
            if (hero4 != -1 && !CheckHeroIsValid(hero4))
            { hero4 = -1; }
            if (hero5 != -1 && !CheckHeroIsValid(hero5))
            { hero5 = -1; }

            for (int i = 1; i < 5; i++)
            {
                if ( hero1 == -1 )
                {
                    hero1 = hero2;
                    hero2 = hero3;
                    hero3 = hero4;
                    hero4 = hero5;
                    hero5 = -1;
                }
                if ( hero2 == -1 )
                {
                    hero2 = hero3;
                    hero3 = hero4;
                    hero4 = hero5;
                    hero5 = -1;
                }
                if ( hero3 == -1 )
                {
                    hero3 = hero4;
                    hero4 = hero5;
                    hero5 = -1;
                }
                if ( hero4 == -1 )
                {
                    hero4 = hero5;
                    hero5 = -1;
                }
            }
        }
        
        /// <summary>
        /// Linear search over the player's current heroes.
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
        #endregion
    }
}
