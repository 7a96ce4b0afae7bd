/*
 * Shows a hero book as a two-page spread, with one hero per page. Heroes from LJUIDataBook are
 * filtered by the selected tab into _showHeros, and the pages at _curLeftPage and _curRightPage
 * fill the left and right hero slots. Show and tab changes call PrepareData and then FillData; the
 * page buttons move both page indices by two and redraw between two LJBookMaker captures, with the
 * buttons disabled until the second capture's callback runs. Clicking a hero slot stores that
 * hero's id in LJUIDataBook and opens another panel.
 */
#region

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
    public class LJUIPanelBookHeroMain : LJUIPanel
    {
        /// <summary>
        /// Event names that the back and change button handlers pass to SendMessage.
        /// </summary>
        public const string ClickBackBtnEvent = "ClickBackBtnEvent";
        public const string ClickChangeBtnEvent = "ClickChangeBtnEvent";

        /// <summary>
        /// With one hero per page, a page index equals an index into _showHeros, and _maxPage
        /// equals the filtered hero count.
        /// </summary>
        private const int OnePageHeroCount = 1;

        private LJUIButton _btnBack;
        private LJUIButton _btnChange;
        private LJUIButton _btnLeftPage;
        private LJUIButton _btnRightPage;
        private LJUIButton _btnChangeMode;
        private LJUITab _tabGroup;

        private HeroWrapper _leftHeroWrapper;
        private HeroWrapper _rightHeroWrapper;
        /// <summary>
        /// The spread indices start at cover 1 with pages 0 and 1. Every change moves both pages by
        /// the same step, so _curRightPage stays _curLeftPage + 1.
        /// </summary>
        private int _curCover = 1;
        private int _curLeftPage;
        private int _curRightPage = 1;
        private List<LJUIDataBook.HeroData> _showHeros = new List<LJUIDataBook.HeroData>();
        /// <summary>
        /// Tab 0 shows every hero, and tabs 1 to 3 keep heroes whose HeroAttackRange equals the tab
        /// index. Any other index leaves the list empty.
        /// </summary>
        private int _selectedTabIndex;
        private int _maxPage;
        /// <summary>
        /// Ceiling of the filtered count over two, which is the number of spreads.
        /// </summary>
        private int _maxCover;

        public LJUIPanelBookHeroMain(int id) : base(id)
        {
        }

        public override void IntialValues()
        {
            _btnBack = FindWidget<LJUIButton>("LJUIButtonClose");
            _btnChange = FindWidget<LJUIButton>("LJUIButtonChange");
            _btnLeftPage = FindWidget<LJUIButton>("LJUIButtonLeft");
            _btnRightPage = FindWidget<LJUIButton>("LJUIButtonRight");
            _btnChangeMode = FindWidget<LJUIButton>("LJUIButtonChangeHead");
            _tabGroup = FindWidget<LJUITab>("LJUITabGroup");
            // Selects the tab matching _selectedTabIndex before the change handler is attached.
            _tabGroup.InitTab(_selectedTabIndex);
            _tabGroup.AddMsgHandler(OnTabChange);

            _btnBack.AddMsgHandler(OnClickBackBtn);
            _btnChange.AddMsgHandler(OnClickChangeBtn);
            _btnLeftPage.AddMsgHandler(OnClickLeftPageBtn);
            _btnRightPage.AddMsgHandler(OnClickRightPageBtn);
            _btnChangeMode.AddMsgHandler(OnClickChangeModeBtn);

            // Go is the same object as the left photo button found below, so clearing the slot
            // also hides its click target.
            _leftHeroWrapper = new HeroWrapper
                               {
                                   Go = FindChild("LJUIButtonFightHero1", cachedTransform, false).gameObject,
                                   ImgPhoto = FindWidget<LJUIImage>("LJUIImageHeroIcon1")
                               };

            var btnPhotoLeft = FindWidget<LJUIButton>("LJUIButtonFightHero1");
            btnPhotoLeft.AddMsgHandler(OnClickLeftHeroPhotoBtn);

            _rightHeroWrapper = new HeroWrapper
                                {
                                    Go = FindChild("LJUIButtonFightHero2", cachedTransform, false).gameObject,
                                    ImgPhoto = FindWidget<LJUIImage>("LJUIImageHeroIcon2")
                                };

            var btnPhotoRight = FindWidget<LJUIButton>("LJUIButtonFightHero2");
            btnPhotoRight.AddMsgHandler(OnClickRightHeroPhotoBtn);
        }

        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }

            // PrepareData must run first, because FillData and the page checks read _showHeros and
            // _maxPage.
            PrepareData();
            FillData();

            return true;
        }

        public override void Destroy()
        {
            // While the scale animation is unfinished, destruction is deferred through
            // delayDestroy and nothing is released.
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

            if (_leftHeroWrapper != null)
            {
                _leftHeroWrapper.Release();
                _leftHeroWrapper = null;
            }
            if (_rightHeroWrapper != null)
            {
                _rightHeroWrapper.Release();
                _rightHeroWrapper = null;
            }

            if (_showHeros != null)
            {
                _showHeros.Clear();
                _showHeros = null;
            }

            base.Destroy();
        }


        private void OnDataQuery(LJData data)
        {
        }

        #region Init Logic

        /// <summary>
        /// Rebuilds the filtered list and returns to the first spread, so a tab change always
        /// starts at pages 0 and 1.
        /// </summary>
        private void PrepareData()
        {
            _showHeros.Clear();

            _curCover = 1;
            _curLeftPage = 0;
            _curRightPage = 1;

            for (var i = 0; i < LJUIDataBook.Instance.AllHeros.Count; i++)
            {
                var heroData = LJUIDataBook.Instance.AllHeros[i];
                if (_selectedTabIndex == 0)
                {
                    _showHeros.Add(heroData);
                }
                else if (_selectedTabIndex == 1)
                {
                    if (heroData.HeroAttackRange == 1)
                    {
                        _showHeros.Add(heroData);
                    }
                }
                else if (_selectedTabIndex == 2)
                {
                    if (heroData.HeroAttackRange == 2)
                    {
                        _showHeros.Add(heroData);
                    }
                }
                else if (_selectedTabIndex == 3)
                {
                    if (heroData.HeroAttackRange == 3)
                    {
                        _showHeros.Add(heroData);
                    }
                }
            }

            // Both counts round up. For example, 5 heroes give _maxPage 5 and _maxCover 2 + 1 = 3.
            _maxPage = _showHeros.Count / OnePageHeroCount;
            if (_showHeros.Count % OnePageHeroCount != 0)
            {
                _maxPage++;
            }

            _maxCover = _showHeros.Count / 2;
            if (_showHeros.Count % 2 != 0)
            {
                _maxCover++;
            }
        }

        #endregion

        #region Fill Data

        private void FillData()
        {
            // If the panel's transform is gone, the slots and buttons are left untouched.
            if (cachedTransform == null)
            {
                return;
            }

            // Both slots are hidden first, so a page with no hero stays empty. With an odd count,
            // the right page of the last spread points past the list.
            ClearLeftHero();
            ClearRightHero();

            FillLeftData();
            FillRightData();

            UpdateWidget();
        }

        private void FillLeftData()
        {
            // GetPageHeroData returns at most one hero, so this loop fills the left slot once or
            // leaves it cleared.
            List<LJUIDataBook.HeroData> statueDatas = GetPageHeroData(_curLeftPage);
            for (int i = 0; i < statueDatas.Count; i++)
            {
                LJUIDataBook.HeroData statueData = statueDatas[i];
                _leftHeroWrapper.FillData(statueData.HeroId, statueData.ConverIconId, statueData.HeroType);
            }
        }

        private void FillRightData()
        {
            List<LJUIDataBook.HeroData> heroDatas = GetPageHeroData(_curRightPage);
            for (int i = 0; i < heroDatas.Count; i++)
            {
                LJUIDataBook.HeroData heroData = heroDatas[i];
                _rightHeroWrapper.FillData(heroData.HeroId, heroData.ConverIconId, heroData.HeroType);
            }
        }

        #endregion

        #region Response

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
            if (IsCanMoveLeftPage())
            {
                // IsCanMoveLeftPage ensured _curLeftPage was at least 2, so the page indices
                // cannot go negative.
                _curLeftPage -= 2;
                _curRightPage -= 2;
                _curCover--;
                // The page buttons stay disabled until the new capture's callback calls
                // EnableWidget. FillData redraws inside the old capture's callback, after the
                // indices were already changed above.
                DisableWidget();
                LJBookMaker.Instance.CaptureOldTex(() => { FillData(); });
                // The last argument is true here and false in the right-page handler; otherwise
                // the two sequences are the same.
                LJBookMaker.Instance.CaptureNewTex(null, () => { EnableWidget(); }, true);
            }
        }

        private void OnClickRightPageBtn(object data)
        {
            if (IsCanMoveRightPage())
            {
                _curLeftPage += 2;
                _curRightPage += 2;
                _curCover++;
                DisableWidget();
                LJBookMaker.Instance.CaptureOldTex(() => { FillData(); });
                LJBookMaker.Instance.CaptureNewTex(null, () => { EnableWidget(); }, false);
            }
        }

        private void OnClickLeftHeroPhotoBtn(object data)
        {
            // Copies whatever id the slot holds, which is -1 after Clear.
            LJUIDataBook.Instance.CurCheckHeroId = _leftHeroWrapper.HeroId;
            ShowHeroGroupPanel();
        }

        private void OnClickRightHeroPhotoBtn(object data)
        {
            LJUIDataBook.Instance.CurCheckHeroId = _rightHeroWrapper.HeroId;
            ShowHeroGroupPanel();
        }

        private void OnClickChangeModeBtn(object data)
        {
            // Panels are switched by numeric id through LJUIUtils: this hides one and shows
            // another.
            LJUIUtils.Instance.HidePanel(70);
            LJUIUtils.Instance.ShowPanel(144, true, false, true);
        }

        private void OnTabChange(object obj)
        {
            // Assumes the message argument is the tab itself; any other type would throw
            // InvalidCastException. Reselecting the current tab does nothing.
            var tab = (LJUITab)obj;
            int index = tab.GetSelectedIndex();
            if (_selectedTabIndex != index)
            {
                _selectedTabIndex = index;
                PrepareData();
                FillData();
            }
        }

        #endregion

        #region Others

        private void DisableWidget()
        {
            if (cachedTransform == null)
            {
                return;
            }

            _btnLeftPage.SetEnable(false);
            _btnRightPage.SetEnable(false);
        }

        private void EnableWidget()
        {
            // Runs before the transform check, so unused assets are unloaded even if the panel is
            // already gone.
            Resources.UnloadUnusedAssets();
            if (cachedTransform == null)
            {
                return;
            }

            _btnLeftPage.SetEnable(true);
            _btnRightPage.SetEnable(true);
        }

        private void UpdateWidget()
        {
            // Hides a page button, rather than disabling it, when no further spread exists in that
            // direction.
            _btnLeftPage.Visible = IsCanMoveLeftPage();
            _btnRightPage.Visible = IsCanMoveRightPage();
        }

        private void ClearLeftHero()
        {
            _leftHeroWrapper.Clear();
        }

        private void ClearRightHero()
        {
            _rightHeroWrapper.Clear();
        }


        private bool IsCanMoveLeftPage()
        {
            // With the left page at 2, 2 - 2 = 0 is allowed; at page 0 it is not.
            return _curLeftPage - 2 >= 0;
        }

        private bool IsCanMoveRightPage()
        {
            // With 4 heroes (_maxPage 4), right page 1 can move because 3 <= 4, but page 3 cannot,
            // since 5 > 4. With 5 heroes the last spread is pages 4 and 5, and page 5 shows
            // nothing.
            return _curRightPage + 2 <= _maxPage;
        }

        private List<LJUIDataBook.HeroData> GetPageHeroData(int page)
        {
            var statueDatas = new List<LJUIDataBook.HeroData>();

            var curPageCount = 0;
            // Starts at the first hero of the page. A page past the end yields an empty list
            // rather than an error.
            for (var i = page * OnePageHeroCount; i < _showHeros.Count; i++)
            {
                statueDatas.Add(_showHeros[i]);
                curPageCount++;

                if (curPageCount == OnePageHeroCount)
                {
                    break;
                }
            }

            return statueDatas;
        }

        private void ShowHeroGroupPanel()
        {
            LJUIUtils.Instance.ShowPanel(71, true, false, false);
        }

        #endregion

        #region Hero Wrapper

        /// <summary>
        /// One hero slot on the spread: the id of the hero it shows, its game object, and its icon
        /// image.
        /// </summary>
        private class HeroWrapper
        {
            public int HeroId;
            public GameObject Go;
            public LJUIImage ImgPhoto;

            /// <summary>
            /// Records the id, sets the icon if an image exists, and makes the slot visible.
            /// heroType is accepted but not read here.
            /// </summary>
            public void FillData(int heroId, int heroIconId, int heroType)
            {
                HeroId = heroId;
                if (ImgPhoto != null)
                {
                    ImgPhoto.SetIcon(heroIconId);
                }
                UIUtils.SetActive(Go, true);
            }

            public void Clear()
            {
                // -1 marks a slot with no hero, and the slot is hidden.
                HeroId = -1;
                UIUtils.SetActive(Go, false);
            }

            public void Release()
            {
                // Only the reference to the game object is dropped, while the image widget is
                // destroyed.
                Go = null;
                if (ImgPhoto != null)
                {
                    ImgPhoto.Destroy();
                    ImgPhoto = null;
                }
            }
        }

        #endregion
    }
}
