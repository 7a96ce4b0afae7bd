/*
 * Shows a hero book as two facing pages of six hero slots each. PrepareData filters
 * LJUIDataBook.Instance.AllHeros by the selected tab into _showHeros, computes the page counts and
 * resets to the first spread. FillData then hides all twelve slots and refills them from
 * _curLeftPage and _curRightPage. A page turn comes from the arrow buttons or from a horizontal
 * swipe detected in OnUpdate. Either way both pages shift by two and LJBookMaker callbacks run,
 * while _turnOverBook and the disabled arrows block another turn until the new-texture callback
 * re-enables them. Clicking a slot stores its HeroId in LJUIDataBook.Instance.CurCheckHeroId and
 * opens the hero detail panel.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelBookHeroMainEx : LJUIPanel
    {
        /// <summary>
        /// One on-page hero slot: its root object, portrait and five star images. Only the portrait
        /// is null-checked in FillData, so all five star images must be present before a slot is
        /// filled.
        /// </summary>
        class HeroWrapper
        {
            public int HeroId;
            public GameObject Go;
            public LJUIImage ImgPhoto;
            public Transform starTran;
            public LJUIImage ImgStar1;
            public LJUIImage ImgStar2;
            public LJUIImage ImgStar3;
            public LJUIImage ImgStar4;
            public LJUIImage ImgStar5;

            public void FillData(int heroId, int heroIconId, int heroType, int initStar)
            {
                HeroId = heroId;

                if (ImgPhoto != null)
                {
                    ImgPhoto.SetIcon(heroIconId);
                }

                ImgStar1.Visible = false;
                ImgStar2.Visible = false;
                ImgStar3.Visible = false;
                ImgStar4.Visible = false;
                ImgStar5.Visible = false;

                // Stars turn on cumulatively. For example, initStar 3 shows stars 1 to 3, any
                // value of 5 or more shows all five, and 0 or a negative value shows none.
                if (initStar > 0)
                {
                    ImgStar1.Visible = true;
                }

                if (initStar > 1)
                {
                    ImgStar2.Visible = true;
                }

                if (initStar > 2)
                {
                    ImgStar3.Visible = true;
                }

                if (initStar > 3)
                {
                    ImgStar4.Visible = true;
                }

                if (initStar > 4)
                {
                    ImgStar5.Visible = true;
                }

                // Runs after every star's visibility is set, so the star container is laid out for
                // this hero's count.
                UIUtils.LayoutChild(starTran, false);

                UIUtils.SetActive(Go, true);
            }

            public void Clear()
            {
                // -1 marks an empty slot. FillData overwrites it when the slot receives a hero.
                HeroId = -1;
                UIUtils.SetActive(Go, false);
            }

            /// <summary>
            /// Destroys the widgets and drops the references. After this, FillData on the same
            /// wrapper would fail on the null star images.
            /// </summary>
            public void Release()
            {
                Go = null;

                if (ImgPhoto != null)
                {
                    ImgPhoto.Destroy();
                    ImgPhoto = null;
                }

                if (ImgStar1 != null)
                {
                    ImgStar1.Destroy();
                    ImgStar1 = null;
                }

                if (ImgStar2 != null)
                {
                    ImgStar2.Destroy();
                    ImgStar2 = null;
                }

                if (ImgStar3 != null)
                {
                    ImgStar3.Destroy();
                    ImgStar3 = null;
                }

                if (ImgStar4 != null)
                {
                    ImgStar4.Destroy();
                    ImgStar4 = null;
                }

                if (ImgStar5 != null)
                {
                    ImgStar5.Destroy();
                    ImgStar5 = null;
                }
            }
        }

        /// <summary>
        /// Message names sent through SendMessage when the back and change buttons are clicked.
        /// </summary>
        public const string ClickBackBtnEvent = "ClickBackBtnEvent";
        public const string ClickChangeBtnEvent = "ClickChangeBtnEvent";
        /// <summary>
        /// Slots per page; a spread ("cover") is two pages, or 12 heroes.
        /// </summary>
        private const int OnePageHeroCount = 6;
        /// <summary>
        /// A press only starts a swipe when the raycast hits an object with exactly this name.
        /// </summary>
        private const string ColliderName = "HeroBookCollider";
        //bottom
        private LJUIButton _btnBack;
        private LJUIButton _btnChange;
        //left
        private LJUIButton _btnLeftPage;
        //right
        private LJUIButton _btnRightPage;

        private LJUIButton _btnChangeMode;

        /// <summary>
        /// The position of a wrapper in each list equals the userData of its button, 0 to 5, which
        /// the hero click handlers use as the index.
        /// </summary>
        private List<HeroWrapper> _leftHeroWrapper = new List<HeroWrapper>();
        private List<HeroWrapper> _rightHeroWrapper = new List<HeroWrapper>();

        private LJUITab _tabGroup;
        private int _selectedTabIndex;

        private List<LJUIDataBook.HeroData> _showHeros = new List<LJUIDataBook.HeroData>();
        /// <summary>
        /// Number of non-empty six-hero pages, set by PrepareData.
        /// </summary>
        private int _maxPage = 0;
        private int _maxCover = 0;
        /// <summary>
        /// _curCover is the 1-based spread number. Both page indices are zero-based and always one
        /// apart: the left page is even, the right page is odd, and each turn moves both by 2.
        /// </summary>
        private int _curCover = 1;
        private int _curLeftPage = 0;
        private int _curRightPage = 1;
        private float _mouseStartX = 0;
        /// <summary>
        /// Minimum horizontal drag, in screen pixels, that counts as a swipe.
        /// </summary>
        private float _checkX = 30f;//直线滑动距离
        private Camera _uiCamera;
        /// <summary>
        /// True only while a press that started on the book collider is still held.
        /// </summary>
        private bool _isControl = false;

        //翻书是否已做完
        private bool _turnOverBook = true;

        public LJUIPanelBookHeroMainEx(int id)
            : base(id)
        {

        }

        public override void IntialValues()
        {
            _btnBack = this.FindWidget<LJUIButton>("LJUIButtonClose");
            _btnChange = this.FindWidget<LJUIButton>("LJUIButtonChange");
            _btnLeftPage = this.FindWidget<LJUIButton>("LJUIButtonLeft");
            _btnRightPage = this.FindWidget<LJUIButton>("LJUIButtonRight");
            _btnChangeMode = this.FindWidget<LJUIButton>("LJUIButtonChangeHead");

            _tabGroup = this.FindWidget<LJUITab>("LJUITabGroup");
            // The initial tab is selected before OnTabChange is attached, so this selection cannot
            // reach that handler.
            _tabGroup.SelectTab(_selectedTabIndex);

            _tabGroup.AddMsgHandler(OnTabChange);


            _btnBack.AddMsgHandler(OnClickBackBtn);
            _btnChange.AddMsgHandler(OnClickChangeBtn);
            _btnLeftPage.AddMsgHandler(OnClickLeftPageBtn);
            _btnRightPage.AddMsgHandler(OnClickRightPageBtn);
            _btnChangeMode.AddMsgHandler(OnClickChangeModeBtn);

            //left page
            int dataIndex = 0;
            for (int i = 1; i <= OnePageHeroCount; ++i)
            {
                HeroWrapper wrapper = new HeroWrapper();
                wrapper.Go = FindChild("LJUIButtonFightHero" + i, cachedTransform).gameObject;
                wrapper.ImgPhoto = FindWidget<LJUIImage>("LJUIImageHeroIcon" + i);
                wrapper.starTran = FindChild("LJUIStar" + i, cachedTransform);
                wrapper.ImgStar1 = FindWidget<LJUIImage>("1LJUIImageStar" + i);
                wrapper.ImgStar2 = FindWidget<LJUIImage>("2LJUIImageStar" + i);
                wrapper.ImgStar3 = FindWidget<LJUIImage>("3LJUIImageStar" + i);
                wrapper.ImgStar4 = FindWidget<LJUIImage>("4LJUIImageStar" + i);
                wrapper.ImgStar5 = FindWidget<LJUIImage>("5LJUIImageStar" + i);

                LJUIButton btn = FindWidget<LJUIButton>("LJUIButtonFightHero" + i);
                btn.userData = dataIndex.ToString();
                btn.AddMsgHandler(OnClickLeftHeroPhotoBtn);

                _leftHeroWrapper.Add(wrapper);
                ++dataIndex;
            }

            //right page
            dataIndex = 0;
            for (int i = 7; i <= OnePageHeroCount * 2; ++i)
            {
                HeroWrapper wrapper = new HeroWrapper();
                wrapper.Go = FindChild("LJUIButtonFightHero" + i, cachedTransform).gameObject;
                wrapper.ImgPhoto = FindWidget<LJUIImage>("LJUIImageHeroIcon" + i);
                wrapper.starTran = FindChild("LJUIStar" + i, cachedTransform);
                wrapper.ImgStar1 = FindWidget<LJUIImage>("1LJUIImageStar" + i);
                wrapper.ImgStar2 = FindWidget<LJUIImage>("2LJUIImageStar" + i);
                wrapper.ImgStar3 = FindWidget<LJUIImage>("3LJUIImageStar" + i);
                wrapper.ImgStar4 = FindWidget<LJUIImage>("4LJUIImageStar" + i);
                wrapper.ImgStar5 = FindWidget<LJUIImage>("5LJUIImageStar" + i);

                LJUIButton btn = FindWidget<LJUIButton>("LJUIButtonFightHero" + i);
                btn.userData = dataIndex.ToString();
                btn.AddMsgHandler(OnClickRightHeroPhotoBtn);

                _rightHeroWrapper.Add(wrapper);
                ++dataIndex;
            }

            // OnUpdate raycasts through this camera, so a GameObject named "UICamera" with a
            // Camera component must exist when the panel initialises.
            _uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();

            _turnOverBook = true;
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
                return false;

            // Every Show rebuilds the list and returns to the first spread, pages 0 and 1.
            PrepareData();
            FillData();

            return true;
        }

        public override void Destroy()
        {
            // While scaling is not done, only delayDestroy is set and nothing is released on this
            // call.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            _btnBack = null;
            _btnChange = null;
            _btnLeftPage = null;
            _btnRightPage = null;
            _tabGroup = null;

            // Each wrapper is released before the list is cleared, so its widgets are destroyed
            // and not merely dereferenced.
            if (_leftHeroWrapper != null)
            {
                for (int i = 0; i < _leftHeroWrapper.Count; i++)
                {
                    _leftHeroWrapper[i].Release();
                    _leftHeroWrapper[i] = null;
                }

                _leftHeroWrapper.Clear();
                _leftHeroWrapper = null;
            }

            if (_rightHeroWrapper != null)
            {
                for (int i = 0; i < _rightHeroWrapper.Count; i++)
                {
                    _rightHeroWrapper[i].Release();
                    _rightHeroWrapper[i] = null;
                }

                _rightHeroWrapper.Clear();
                _rightHeroWrapper = null;
            }

            if (_showHeros != null)
            {
                _showHeros.Clear();
                _showHeros = null;
            }

            base.Destroy();
        }

        public override void OnUpdate()
        {
            if (Input.GetMouseButtonDown(0))
            {
                _isControl = false;

                Ray ray = _uiCamera.ScreenPointToRay(Input.mousePosition);
                // Mask 256 is bit 8 alone, so only colliders on Unity layer 8 are hit.
                int layerMask = 256;
                RaycastHit[] hits = Physics.RaycastAll(ray, 10000f, layerMask);

                for (int i = 0; i < hits.Length; ++i)
                {
                    if (hits[i].collider.gameObject.name == ColliderName)
                    {
                        _mouseStartX = Input.mousePosition.x;
                        _isControl = true;
                        break;
                    }
                }
            }
            else if (_isControl && Input.GetMouseButtonUp(0))
            {
                // A drag to the right turns back and a drag to the left turns forward. For
                // example, pressing at x=100 and releasing at 150 gives 50 > 30, so the left-page
                // handler runs; releasing at 80 gives -20, inside ±30, so there is no turn. Null
                // is passed because the page handlers ignore their argument.
                float dif = Input.mousePosition.x - _mouseStartX;
                if (dif > _checkX)
                {
                    OnClickLeftPageBtn(null);
                }
                else if (dif < -_checkX)
                {
                    OnClickRightPageBtn(null);
                }

                _isControl = false;
            }
        }

        private void OnDataQuery(LJData data)
        {
        }

        private void PrepareData()
        {
            // Resets to the first spread so a tab change never leaves the pages pointing past the
            // new, possibly shorter list.
            _showHeros.Clear();
            _curCover = 1;
            _curLeftPage = 0;
            _curRightPage = 1;

            // Tab 0 keeps every hero, tabs 1 to 3 keep heroes whose HeroAttackRange matches one
            // action type, and any other index yields an empty book.
            for (int i = 0; i < LJUIDataBook.Instance.AllHeros.Count; ++i)
            {
                LJUIDataBook.HeroData heroData = LJUIDataBook.Instance.AllHeros[i];
                if (_selectedTabIndex == 0)
                {
                    _showHeros.Add(heroData);
                }
                else if (_selectedTabIndex == 1)
                {
                    if (heroData.HeroAttackRange == (int)LJDtHero.LJHeroActionType.BH_CLOSEATTACK)
                    {
                        _showHeros.Add(heroData);
                    }
                }
                else if (_selectedTabIndex == 2)
                {
                    if (heroData.HeroAttackRange == (int)LJDtHero.LJHeroActionType.BH_LONGATTACK)
                    {
                        _showHeros.Add(heroData);
                    }
                }
                else if (_selectedTabIndex == 3)
                {
                    if (heroData.HeroAttackRange == (int)LJDtHero.LJHeroActionType.BH_INHERITEDSKILL)
                    {
                        _showHeros.Add(heroData);
                    }
                }
                else
                {
                    continue;
                }
            }

            // Both counts use ceiling division. For example, 13 heroes give _maxPage 3 and
            // _maxCover 2, 12 heroes give 2 and 1, and 0 heroes give 0 and 0.
            _maxPage = _showHeros.Count / OnePageHeroCount;
            if (_showHeros.Count % OnePageHeroCount != 0)
                _maxPage++;

            _maxCover = _showHeros.Count / (OnePageHeroCount*2);
            if (_showHeros.Count % (OnePageHeroCount*2) != 0)
                _maxCover++;
        }

        private void FillData()
        {
            // Skips the refill once the panel's transform is gone, for example when a capture
            // callback fires after the panel has been destroyed.
            if (cachedTransform == null) return;

            // Every slot is hidden first, so a short page only shows its own heroes. For example,
            // a page holding one hero shows slot 0 and leaves slots 1 to 5 hidden.
            ClearLeftHero();
            ClearRightHero();

            FillLeftData();
            FillRightData();

            UpdateWidget();
        }

        private void FillLeftData()
        {
            // GetPageHeroData returns at most six entries, so i always stays within the six
            // wrappers.
            List<LJUIDataBook.HeroData> heroBookDatas = GetPageHeroData(_curLeftPage);
            for (int i = 0; i < heroBookDatas.Count; ++i)
            {
                LJUIDataBook.HeroData item = heroBookDatas[i];
                _leftHeroWrapper[i].FillData(item.HeroId, item.HeroIconId, item.HeroType, item.InitStar);
            }
        }

        private void FillRightData()
        {
            List<LJUIDataBook.HeroData> heroBookDatas = GetPageHeroData(_curRightPage);
            for (int i = 0; i < heroBookDatas.Count; ++i)
            {
                LJUIDataBook.HeroData item = heroBookDatas[i];
                _rightHeroWrapper[i].FillData(item.HeroId, item.HeroIconId, item.HeroType, item.InitStar);
            }
        }


        private void OnClickBackBtn(object data)
        {
            SendMessage(ClickBackBtnEvent);
        }

        private void OnClickChangeBtn(object data)
        {
            SendMessage(ClickChangeBtnEvent);
        }

        private void OnClickLeftPageBtn(object data)
        {
            // The new left page must exist and no turn may be in progress.
            if (IsCanMoveLeftPage() && _turnOverBook)
            {
                _curLeftPage -= 2;
                _curRightPage -= 2;
                _curCover--;
                // The order matters. Arrows and _turnOverBook are locked first, the old-texture
                // callback then refills the slots with the new pages, and the new-texture callback
                // finally unlocks. The last argument is true here and false in the right-page
                // handler.
                DisableWidget();
                LJBookMaker.Instance.CaptureOldTex(delegate
                {
                    FillData();
                });
                LJBookMaker.Instance.CaptureNewTex(null, delegate
                {
                    EnableWidget();
                }, true);
            }
        }

        private void OnClickRightPageBtn(object data)
        {
            if (IsCanMoveRightPage() && _turnOverBook)
            {
                _curLeftPage += 2;
                _curRightPage += 2;
                _curCover++;
                DisableWidget();
                LJBookMaker.Instance.CaptureOldTex(delegate
                {
                    FillData();
                });
                LJBookMaker.Instance.CaptureNewTex(null, delegate
                {
                    EnableWidget();
                }, false);
            }
        }

        private void OnClickLeftHeroPhotoBtn(object data)
        {
            LJUIButton btn = data as LJUIButton;
            // The button's userData string is the slot index set in IntialValues.
            int index = System.Convert.ToInt32(btn.userData);

            // HeroId is taken from the wrapper at that index.
            LJUIDataBook.Instance.CurCheckHeroId = _leftHeroWrapper[index].HeroId;
            ShowHeroGroupPanel();
        }

        private void OnClickRightHeroPhotoBtn(object data)
        {
            LJUIButton btn = data as LJUIButton;
            int index = System.Convert.ToInt32(btn.userData);

            LJUIDataBook.Instance.CurCheckHeroId = _rightHeroWrapper[index].HeroId;
            ShowHeroGroupPanel();
        }

        private void OnClickChangeModeBtn(object data)
        {
        }

        private void OnTabChange(object obj)
        {
            LJUITab tab = (LJUITab)obj;
            int index = tab.GetSelectedIndex();
            // Selecting the tab that is already active leaves the pages where they are. Any real
            // change rebuilds the list and returns to the first spread.
            if (_selectedTabIndex != index)
            {
                _selectedTabIndex = index;

                PrepareData();
                FillData();
            }
        }

        private void DisableWidget()
        {
            if (cachedTransform == null) return;
            _btnLeftPage.SetEnable(false);
            _btnRightPage.SetEnable(false);
            _turnOverBook = false;
        }
        private void EnableWidget()
        {
            // Runs before the transform check, so unused assets are unloaded even when the panel
            // is already gone.
            Resources.UnloadUnusedAssets();
            if (cachedTransform == null) return;
            _btnLeftPage.SetEnable(true);
            _btnRightPage.SetEnable(true);
            _turnOverBook = true;
        }

        private void UpdateWidget()
        {
            // An arrow is hidden whenever that direction cannot turn, for example the left arrow
            // on the first spread.
            _btnLeftPage.Visible = IsCanMoveLeftPage();
            _btnRightPage.Visible = IsCanMoveRightPage();
        }

        private void ClearLeftHero()
        {
            for (int i = 0; i < _leftHeroWrapper.Count; ++i)
            {
                _leftHeroWrapper[i].Clear();
            }
        }

        private void ClearRightHero()
        {
            for (int i = 0; i < _rightHeroWrapper.Count; ++i)
            {
                _rightHeroWrapper[i].Clear();
            }
        }
        private bool IsCanMoveLeftPage()
        {
            // True from the second spread on, when the left page is 2 or more.
            return _curLeftPage - 2 >= 0;
        }

        private bool IsCanMoveRightPage()
        {
            // Equivalent to asking whether the next left page, _curLeftPage + 2, is below
            // _maxPage. For example, with 13 heroes and _maxPage 3, right page 1 allows a turn to
            // pages 2 and 3. Page 2 then holds hero 13 and page 3 is empty. With 12 heroes and
            // _maxPage 2, no turn is allowed.
            return _curRightPage + 2 <= _maxPage;
        }

        /// <summary>
        /// Copies up to six heroes starting at page * 6. The list is empty when that start is at or
        /// past the end of _showHeros.
        /// </summary>
        private List<LJUIDataBook.HeroData> GetPageHeroData(int page)
        {
            List<LJUIDataBook.HeroData> temp = new List<LJUIDataBook.HeroData>();

            int index = 0;
            for (int i = page * OnePageHeroCount; i < _showHeros.Count; ++i)
            {
                temp.Add(_showHeros[i]);

                ++index;

                if (index == OnePageHeroCount)
                    break;
            }

            return temp;
        }

        private void ShowHeroGroupPanel()
        {
             // Opens the hero group detail panel, which is expected to read CurCheckHeroId set
             // just before.
             LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.HeroGroupDetail, true, false, false);
        }
    }
}
