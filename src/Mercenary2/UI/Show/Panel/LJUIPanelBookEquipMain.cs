/*
 * Shows equipment entries as a two-page book, six per page, filtered by the selected quality tab.
 * IntialValues binds the buttons and twelve slot wrappers, then sends a data query whose reply
 * reaches OnDataQuery. That reply stores the equipment config and fills shared book data.
 * PrepareData then builds the filtered list and page counts, and FillData paints both pages. Page
 * turns come from the arrow buttons or a horizontal drag; each turn moves both page indices by two
 * and disables turning until the captured-texture animation calls EnableWidget.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    ///     图鉴主面板
    /// </summary>
    public class LJUIPanelBookEquipMain : LJUIPanel
    {
        /// <summary>
        /// Event names passed to SendMessage by the back and change button handlers.
        /// </summary>
        public const string ClickBackBtnEvent = "ClickBackBtnEvent";
        public const string ClickChangeBtnEvent = "ClickChangeBtnEvent";

        /// <summary>
        /// Also the slot count on each side: IntialValues builds exactly this many wrappers per
        /// side, and GetPageEquipData returns at most this many items, so the fill loops stay in
        /// range.
        /// </summary>
        private const int OnePageEquipCount = 6; //一页道具数

        /// <summary>
        /// A drag starts only when the press's UI-layer raycast hits an object with exactly this
        /// name.
        /// </summary>
        private const string ColliderName = "HeroBookCollider"; //用于响应左右拖动

        private LJUILabel _labelPage;
        private LJUIButton _btnBack;
        private LJUIButton _btnChange;

        private LJUIButton _btnLeftPage; //点击到上一页
        private LJUIButton _btnRightPage; //点击到下一页

        private LJUITab _tabGroup; //页签按钮

        private List<EquipWrapper> _leftEquipWrapper = new List<EquipWrapper>();
        private List<EquipWrapper> _rightEquipWrapper = new List<EquipWrapper>();

        private LJDtEquipCfg _cfgEquip;

        /// <summary>
        /// 0 shows every item, and 1 to 5 each keep one quality value in PrepareData; any other
        /// index leaves the list empty.
        /// </summary>
        private int _selectedTabIndex; //页签选中索引

        private List<LJUIDataBook.EquipData> _showEquips = new List<LJUIDataBook.EquipData>();
        /// <summary>
        /// Covers count from 1 for the label, while pages count from 0. The left page stays even
        /// and the right page is the left page plus one, and both move by two per turn; for
        /// example, cover 2 shows pages 2 and 3.
        /// </summary>
        private int _curCover = 1; //当前封面
        private int _curLeftPage; //左页索引
        private int _curRightPage = 1; //右页索引

        private float _mouseStartX;
        /// <summary>
        /// Six-item pages, rounded up: 13 items give 3 pages and 2 covers.
        /// </summary>
        private int _maxPage; //最大页

        private int _maxCover; //最大封面

        private UnityEngine.Camera _uiCamera;

        /// <summary>
        /// True from a press on the drag collider until the next mouse release.
        /// </summary>
        private bool _isControl;

        /// <summary>
        /// A release must move more than this many pixels horizontally to turn a page; shorter
        /// drags do nothing.
        /// </summary>
        private float _checkX = 30F; //是否翻页的像素临界点
        /// <summary>
        /// Cleared by DisableWidget and set again by EnableWidget; both page handlers ignore
        /// requests while it is false, so overlapping turns are blocked.
        /// </summary>
        private bool _turnOverBook = true; //翻页动画未完成时，禁止操作

        public LJUIPanelBookEquipMain(int id) : base(id)
        {
        }

        public override void IntialValues()
        {
            _labelPage = FindWidget<LJUILabel>("LJUILabelPage", (UnityEngine.Transform)null, true);
            _btnBack = FindWidget<LJUIButton>("LJUIButtonClose", (UnityEngine.Transform)null, true);
            _btnChange = FindWidget<LJUIButton>("LJUIButtonChange", (UnityEngine.Transform)null, true);
            _btnLeftPage = FindWidget<LJUIButton>("LJUIButtonLeft", (UnityEngine.Transform)null, true);
            _btnRightPage = FindWidget<LJUIButton>("LJUIButtonRight", (UnityEngine.Transform)null, true);
            _tabGroup = FindWidget<LJUITab>("LJUITabGroup", (UnityEngine.Transform)null, true);
            _tabGroup.SelectTab(_selectedTabIndex);
            _tabGroup.AddMsgHandler(OnTabChange);

            _btnBack.AddMsgHandler(OnClickBackBtn);
            _btnChange.AddMsgHandler(OnClickChangeBtn);
            _btnLeftPage.AddMsgHandler(OnClickLeftPageBtn);
            _btnRightPage.AddMsgHandler(OnClickRightPageBtn);

            // Left slots 1 to 6 get userData "0" to "5", which the click handler parses back as an
            // index into _leftEquipWrapper.
            int equipIndex = 0;
            for (int i = 1; i <= OnePageEquipCount; i++)
            {
                EquipWrapper wrapper = new EquipWrapper();
                wrapper.Go = FindChild("LJUIButtonSelectEquip" + i, cachedTransform).gameObject;
                wrapper.ImgPhoto = FindWidget<LJUIImage>("LJUIImageEquipIcon" + i);
                wrapper.ImgQuality = FindWidget<LJUIImage>("LJUIImageEquipSide" + i);
                LJUIButton btn = FindWidget<LJUIButton>("LJUIButtonSelectEquip" + i);
                btn.userData = equipIndex.ToString();
                btn.AddMsgHandler(OnClickLeftEquipPhotoBtn);
                _leftEquipWrapper.Add(wrapper);

                ++equipIndex;
            }

            // Right slots are named 7 to 12, but their userData restarts at 0 so that it indexes
            // _rightEquipWrapper directly; for example, LJUIButtonSelectEquip9 gets "2".
            equipIndex = 0;
            for (int i = OnePageEquipCount + 1; i <= OnePageEquipCount * 2; i++)
            {
                EquipWrapper wrapper = new EquipWrapper();
                wrapper.Go = FindChild("LJUIButtonSelectEquip" + i, cachedTransform).gameObject;
                wrapper.ImgPhoto = FindWidget<LJUIImage>("LJUIImageEquipIcon" + i);
                wrapper.ImgQuality = FindWidget<LJUIImage>("LJUIImageEquipSide" + i);
                LJUIButton btn = FindWidget<LJUIButton>("LJUIButtonSelectEquip" + i);
                btn.userData = equipIndex.ToString();
                btn.AddMsgHandler(OnClickRightEquipPhotoBtn);
                _rightEquipWrapper.Add(wrapper);

                ++equipIndex;
            }

            //先拿表数据
            DataQueryHandler statementHandler = OnDataQuery;
            // A single QPAll parameter asks for all rows; until the reply arrives in OnDataQuery,
            // the pages stay unfilled.
            LJDtQueryParam[] param = new LJDtQueryParam[1];
            param[0] = new LJData.QPAll(); //全查
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(12, statementHandler, param));

            // Found by name once here; OnUpdate uses it for every press raycast.
            _uiCamera = GameObject.Find("UICamera").GetComponent<UnityEngine.Camera>();
            _turnOverBook = true;
        }

        /// <summary>
        /// Adds nothing to the base result.
        /// </summary>
        public override bool Show(LJMsgUIShow.MsgArg arg)
        {
            if (!base.Show(arg))
            {
                return false;
            }
            return true;
        }

        public override void OnUpdate()
        {
            // While the equipment info view is flagged open, presses and releases are ignored, so
            // no page turns under it.
            if (LJUIDataBook.Instance.BookEquipOpen) //如果是查看道具不响应
            {
                return;
            }
            // The press and the release are handled in different frames: the press records the
            // start x, and the release compares against it.
            if (Input.GetMouseButtonDown(0))
            {
                _isControl = false;
                UnityEngine.Ray ray = _uiCamera.ScreenPointToRay(Input.mousePosition);
                // Bit 8 limits the raycast to layer 8; the first hit named ColliderName arms the
                // drag.
                int mask = 1 << 8; //UI层
                RaycastHit[] hits = Physics.RaycastAll(ray, 10000F, mask);
                for (int i = 0; i < hits.Length; i++)
                {
                    if (hits[i].collider.gameObject.name == ColliderName)
                    {
                        _mouseStartX = Input.mousePosition.x;
                        _isControl = true;
                        break;
                    }
                }
            }
            else if (_isControl)
            {
                if (Input.GetMouseButtonUp(0))
                {
                    // Dragging right goes back: a start at 100 with a release at 150 gives 50 >
                    // 30, so the previous spread opens. A release at 60 gives -40, which turns
                    // forward.
                    float obj = Input.mousePosition.x - _mouseStartX;
                    if (obj > _checkX)
                    {
                        OnClickLeftPageBtn(null);
                    }
                    else if (obj < -_checkX)
                    {
                        OnClickRightPageBtn(null);
                    }
                    // Any release disarms the drag, even one below the threshold.
                    _isControl = false;
                }
            }
        }

        public override void Destroy()
        {
            // While isScaleDone is false, the teardown is deferred by setting delayDestroy, and
            // nothing is released on this call.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            _labelPage = null;
            _btnBack = null;
            _btnChange = null;
            _btnLeftPage = null;
            _btnRightPage = null;
            _tabGroup = null;
            _cfgEquip = null;
            // The slot images are destroyed and both lists are nulled. _showEquips is nulled
            // below, and OnDataQuery's null check on it then keeps a later reply from rebuilding
            // pages.
            if (_leftEquipWrapper != null)
            {
                for (int i = 0; i < _leftEquipWrapper.Count; i++)
                {
                    _leftEquipWrapper[i].Release();
                    _leftEquipWrapper[i] = null;
                }
                _leftEquipWrapper.Clear();
                _leftEquipWrapper = null;
            }
            if (_rightEquipWrapper != null)
            {
                for (int j = 0; j < _rightEquipWrapper.Count; j++)
                {
                    _rightEquipWrapper[j].Release();
                    _rightEquipWrapper[j] = null;
                }
                _rightEquipWrapper.Clear();
                _rightEquipWrapper = null;
            }
            _showEquips.Clear();
            _showEquips = null;
            base.Destroy();
        }

        private void OnDataQuery(LJData data)
        {
            // The callback may deliver other data types. Pages are rebuilt whenever a config is
            // held, including one stored by an earlier callback, until the panel is destroyed.
            if (data is LJDtEquipCfg)
            {
                _cfgEquip = data as LJDtEquipCfg;
                // Fills LJUIDataBook.Instance.AllEquips, which PrepareData filters.
                LJUIDataBook.Instance.InitEquipData(_cfgEquip);
            }
            if (_cfgEquip != null && _showEquips != null)
            {
                PrepareData();
                FillData();
            }
        }

        private void PrepareData()
        {
            // Every rebuild returns to the first spread, so changing tabs starts again at cover 1.
            _showEquips.Clear();
            _curCover = 1;
            _curLeftPage = 0;
            _curRightPage = 1;
            for (int i = 0; i < LJUIDataBook.Instance.AllEquips.Count; i++)
            {
                LJUIDataBook.EquipData data = LJUIDataBook.Instance.AllEquips[i];
                // Tab 0 adds every item and re-sorts after each add, leaving the list in ascending
                // quality. List.Sort is unstable, so items of equal quality may not keep their
                // AllEquips order.
                if (_selectedTabIndex == 0) //全部
                {
                    _showEquips.Add(data);
                    //全部排序
                    _showEquips.Sort(delegate(LJUIDataBook.EquipData data1, LJUIDataBook.EquipData data2)
                    {
                        return data1.EquipQuality.CompareTo(data2.EquipQuality);
                    });
                }
                else if (_selectedTabIndex == 1) //普通
                {
                    if (data.EquipQuality == (byte) LJHeroBookEnum.Normal)
                    {
                        _showEquips.Add(data);
                    }
                }
                else if (_selectedTabIndex == 2) //稀有
                {
                    if (data.EquipQuality == (byte) LJHeroBookEnum.Rare)
                    {
                        _showEquips.Add(data);
                    }
                }
                else if (_selectedTabIndex == 3) //史诗
                {
                    if (data.EquipQuality == (byte) LJHeroBookEnum.Epic)
                    {
                        _showEquips.Add(data);
                    }
                }
                else if (_selectedTabIndex == 4) //敬请期待
                {
                    if (data.EquipQuality == (byte) LJHeroBookEnum.Soon)
                    {
                        _showEquips.Add(data);
                    }
                }
                else if (_selectedTabIndex == 5)
                {
                    if (data.EquipQuality == (byte) LJHeroBookEnum.Lengend)
                    {
                        _showEquips.Add(data);
                    }
                }
            }
            // Ceiling division: 13 items give 2 + 1 = 3 pages and 1 + 1 = 2 covers; an empty list
            // gives 0 pages and 0 covers.
            _maxPage = _showEquips.Count/OnePageEquipCount;
            if (_showEquips.Count%OnePageEquipCount != 0)
            {
                _maxPage += 1;
            }
            _maxCover = _showEquips.Count/(OnePageEquipCount*2);
            if (_showEquips.Count%(OnePageEquipCount*2) != 0)
            {
                _maxCover += 1;
            }
        }

        private void FillData()
        {
            // Painting is skipped once the panel's transform is gone, for example when a texture
            // callback arrives after teardown.
            if (cachedTransform == null)
            {
                return;
            }
            // All twelve slots are hidden first, so slots past the end of a short or empty page
            // stay hidden with EquipId -1.
            ClearLeftHero();
            ClearRightHero();
            FillLeftData();
            FillRightData();
            UpdateWidget();
        }

        private void FillLeftData()
        {
            // Fills slots from index 0 upward; any remaining slots stay as cleared by FillData.
            List<LJUIDataBook.EquipData> pageData = GetPageEquipData(_curLeftPage);
            for (int i = 0; i < pageData.Count; i++)
            {
                LJUIDataBook.EquipData data = pageData[i];
                _leftEquipWrapper[i].FillData(data.EquipId, data.EquipIconId, data.EquipQuality);
            }
        }

        private void FillRightData()
        {
            List<LJUIDataBook.EquipData> pageData = GetPageEquipData(_curRightPage);
            for (int i = 0; i < pageData.Count; i++)
            {
                LJUIDataBook.EquipData data = pageData[i];
                _rightEquipWrapper[i].FillData(data.EquipId, data.EquipIconId, data.EquipQuality);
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
            //先判断是否可以翻
            if (IsCanMoveLeftPage() && _turnOverBook)
            {
                // The indices change before capture, so the FillData callback paints the new
                // spread. DisableWidget runs first, so no second turn can start before
                // CaptureNewTex calls EnableWidget; the true flag sets the turn direction opposite
                // to the forward handler.
                _curLeftPage -= 2;
                _curRightPage -= 2;
                _curCover--;
                DisableWidget();
                //创建两个贴图
                LJBookMaker.Instance.CaptureOldTex(() => { FillData(); }); //以旧的页面填充内容
                LJBookMaker.Instance.CaptureNewTex(null, () => { EnableWidget(); }, true); //新的贴图往右翻
            }
        }

        private void OnClickRightPageBtn(object data)
        {
            //先判断是否可以翻
            if (IsCanMoveRightPage() && _turnOverBook)
            {
                // Mirrors the back handler: one spread forward, with false passed for the opposite
                // turn direction.
                _curLeftPage += 2;
                _curRightPage += 2;
                _curCover++;
                DisableWidget();
                //创建两个贴图
                LJBookMaker.Instance.CaptureOldTex(() => { FillData(); }); //以旧的页面填充内容
                LJBookMaker.Instance.CaptureNewTex(null, () => { EnableWidget(); }, false); //新的贴图往左翻
            }
        }

        private void OnClickLeftEquipPhotoBtn(object data)
        {
            LJUIButton click = data as LJUIButton;
            // userData is the slot index string set in IntialValues. Hidden slots hold -1 after
            // Clear.
            int index = Convert.ToInt32(click.userData);
            int equipId = _leftEquipWrapper[index].EquipId;
            LJUIDataBook.Instance.CurCheckEquipId = equipId;
            // The id is stored in shared book data before the info panel is shown.
            LJUIUtils.Instance.ShowPanel((int) LJUIDefine.PanelId.BookEquipInfo, true, true, false);
        }

        private void OnClickRightEquipPhotoBtn(object data)
        {
            LJUIButton click = data as LJUIButton;
            int index = Convert.ToInt32(click.userData);
            int equipId = _rightEquipWrapper[index].EquipId;
            LJUIDataBook.Instance.CurCheckEquipId = equipId;
            LJUIUtils.Instance.ShowPanel((int)LJUIDefine.PanelId.BookEquipInfo, true, true, false);
        }

        private void OnTabChange(object obj)
        {
            LJUITab tab = (LJUITab) obj;
            // Re-filtering happens only when the index changes, so clicking the current tab keeps
            // the page position.
            int lastIndex = tab.GetSelectedIndex();
            if (_selectedTabIndex != lastIndex)
            {
                _selectedTabIndex = lastIndex;
                PrepareData();
                FillData();
            }
        }

        private void DisableWidget()
        {
            if (cachedTransform == null)
            {
                return;
            }
            _btnLeftPage.SetEnable(false);
            _btnRightPage.SetEnable(false);
            _turnOverBook = false;
        }

        private void EnableWidget()
        {
            // Runs before the transform check, so it happens even after the panel has been torn
            // down.
            Resources.UnloadUnusedAssets();
            if (cachedTransform == null)
            {
                return;
            }
            _btnLeftPage.SetEnable(true);
            _btnRightPage.SetEnable(true);
            _turnOverBook = true;
        }

        private void UpdateWidget()
        {
            // Shows the current cover over the total, for example "2/3".
            _labelPage.SetText(string.Format("{0}/{1}", _curCover, _maxCover));
            _btnLeftPage.Visible = IsCanMoveLeftPage();
            _btnRightPage.Visible = IsCanMoveRightPage();
        }

        private void ClearLeftHero()
        {
            for (int i = 0; i < _leftEquipWrapper.Count; i++)
            {
                _leftEquipWrapper[i].Clear();
            }
        }

        private void ClearRightHero()
        {
            for (int i = 0; i < _rightEquipWrapper.Count; i++)
            {
                _rightEquipWrapper[i].Clear();
            }
        }

        private bool IsCanMoveLeftPage()
        {
            // Turning back is allowed only when the left page index is at least 2; the first
            // spread, pages 0 and 1, cannot go back.
            int left = _curLeftPage - 2;
            return left >= 0;
        }

        private bool IsCanMoveRightPage()
        {
            // Turning forward is allowed only when the new left page index exists. With 13 items,
            // _maxPage is 3: from right page 1, 3 <= 3 allows pages 2 and 3, and page 3 shows
            // empty. From right page 3, 5 <= 3 stops.
            int right = _curRightPage + 2;
            return right <= _maxPage;
        }

        private List<LJUIDataBook.EquipData> GetPageEquipData(int page)
        {
            List<LJUIDataBook.EquipData> pageData = new List<LJUIDataBook.EquipData>();
            int count = 0;
            // Starts at page * 6 and stops after six items or at the list end; a page past the end
            // yields an empty list. For example, page 2 of 13 items returns only item 12.
            for (int i = page*OnePageEquipCount; i < _showEquips.Count; i++)
            {
                pageData.Add(_showEquips[i]);
                ++count;
                if (count == OnePageEquipCount)
                {
                    break;
                }
            }
            return pageData;
        }

        #region 内部类

        /// <summary>
        /// One book slot: the object shown or hidden, the icon, the quality border, and the id
        /// handed to the info panel on click.
        /// </summary>
        private class EquipWrapper
        {
            public int EquipId;
            public GameObject Go; //显示隐藏
            public LJUIImage ImgPhoto; //图片
            public LJUIImage ImgQuality;

            /// <summary>
            /// The border sprite name is looked up from the quality as an equipment item; filling a
            /// slot always makes it visible.
            /// </summary>
            public void FillData(int equipId, int equipIconId, int equipQuality)
            {
                EquipId = equipId;
                if (ImgPhoto != null)
                {
                    ImgPhoto.SetIcon(equipIconId);
                }
                if (ImgQuality != null)
                {
                    string border = LJUIUtils.Instance.GetItemBIconByQuality(LJItemTypeEnum.Equip, (byte) equipQuality);
                    ImgQuality.SetSpriteByName(border);
                }
                UIUtils.SetActive(Go, true);
            }

            public void Clear()
            {
                // -1 marks a slot with no item.
                EquipId = -1;
                UIUtils.SetActive(Go, false);
            }

            /// <summary>
            /// The image widgets are destroyed, but Go only loses its reference.
            /// </summary>
            public void Release()
            {
                Go = null;
                if (ImgPhoto != null)
                {
                    ImgPhoto.Destroy();
                    ImgPhoto = null;
                }
                if (ImgQuality != null)
                {
                    ImgQuality.Destroy();
                    ImgQuality = null;
                }
            }
        }

        #endregion
    }
}
