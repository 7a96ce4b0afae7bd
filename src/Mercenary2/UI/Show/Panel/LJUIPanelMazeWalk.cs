/*
 * Drives the maze-walk HUD. It keeps the found-monster, found-box and step labels in sync with an
 * LJDtMazeLogic obtained by a data query made on show. It runs a minimap that toggles between
 * small and big; on the big map a click moves one step to an adjacent cell or asks for a flash to
 * a distant cell. _isFlash together with _FlashTime and _WaitFlashTime blocks further map clicks
 * for 2.2 or 8.5 seconds after a move or flash request. The flash result comes back through
 * OnDataChange, which places the player and may finish with one queued step in _CellDir.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Logic.Battle;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using System.Collections.Generic;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelMazeWalk : LJUIPanel
    {
        #region 数据域
        private const float MapSizeBig = 1f;
        private const float MapSizeSmall = 0.5f;
        private GameObject _goMap;
        private LJUILabel _labelMonster;
        private LJUILabel _labelBox;
        private LJUILabel _labelStep;
        private LJUILabel _labelBuyStep;
        private LJUIButton _btnMap;
        private LJUIButton _btnPause;
        private UIAnchor _anchor;
        private bool _mapIsBigSize;//0 small, 1 big.
        private bool _isFlash;
        /// <summary>
        /// Set when a flash targets the parent of the clicked cell. The flash result handler then
        /// steps once in _CellDir and clears it.
        /// </summary>
        private bool _isNeedWalk;
        private float _WaitFlashTime = 2.2f;
        /// <summary>
        /// Seconds accumulated in OnUpdate while _isFlash is set; once it reaches _WaitFlashTime
        /// the lock lifts and it resets to 0.
        /// </summary>
        private float _FlashTime = 0f;
        /// <summary>
        /// Direction of the last step request, kept so it can be replayed after a flash.
        /// </summary>
        private LJMazeDirection _CellDir;
        #endregion

        #region 构造函数
        public LJUIPanelMazeWalk(int id)
            : base(id)
        {
        }
        #endregion

        #region 继承函数
        public override void IntialValues()
        {
            _goMap = FindChild("LJUIMiniMap", cachedTransform).gameObject;
            _anchor = _goMap.transform.GetComponent<UIAnchor>();

            _labelMonster = FindWidget<LJUILabel>("LJUILabelMonster");
            _labelBox = FindWidget<LJUILabel>("LJUILabelCase");
            _labelStep = FindWidget<LJUILabel>("LJUILabelStep");
            _labelBuyStep = FindWidget<LJUILabel>("LJUILabelBuyStep");

            _btnPause = FindWidget<LJUIButton>("LJUIButtonFightStop");
            _btnPause.AddMsgHandler(OnClickBtnPause);

            _btnMap = FindWidget<LJUIButton>("LJUIButtonMap");
            _btnMap.AddMsgHandler(OnClickBtnMap);
            LJUIButton btnChat = FindWidget<LJUIButton>("LJUIButtonChatOpen");
            btnChat.AddMsgHandler(OnClickBtnChat);
            // Map clicks are blocked for the first 2.2 seconds of updates after initialisation.
            _isFlash = true;
            _WaitFlashTime = 2.2f;
            // Subscribes OnDataChange for 199. Destroy removes the same pair, so any change to one
            // must be made to the other.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(199, OnDataChange));
        }
        public override void Destroy()
        {
            // While the scale animation is still running, destruction is deferred by setting
            // delayDestroy, and nothing is released yet.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }

            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(199, OnDataChange));
            _goMap = null;
            _labelMonster = null;
            _labelBox = null;
            _labelStep = null;
            _labelBuyStep = null;
            _btnMap = null;
            _btnPause = null;
            _anchor = null;
            _maze = null;

            base.Destroy();
        }
        public override void OnPanelShow()
        {
            // Each show starts with the small map, and the camera parameters are set to match the
            // map size.
            _mapIsBigSize = false;
            Transform traCamera = FindChild("3DTexture", cachedTransform);
            UITexture uiTexture = traCamera.GetComponent<UITexture>();
            LJBhvMiniMapTexture.Instance.SetShowTexture(uiTexture);
            LJBhvMiniMapTexture.Instance.SetCameraParam(_mapIsBigSize);
            SetMapSize(_mapIsBigSize);

            // The data arrives asynchronously in OnDataQuery, which stores _maze and fills the
            // labels.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(199, OnDataQuery, new LJDtMazeLogic.QPMazeLogicInfo()));
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            // The cached counts are compared with the maze each frame, and labels are reformatted
            // only when a value changed. For example, 3 found out of 10 shows as "3/10".
            if (_numMonster != _maze.AlreadyFoundMonsterNum)
            {
                _numMonster = _maze.AlreadyFoundMonsterNum;
                string str = string.Format("{0}/{1}", _numMonster, _numMonsterTotal);
                _labelMonster.SetText(str);
            }
            if (_numBox != _maze.AlreadyFoundBoxNum)
            {
                _numBox = _maze.AlreadyFoundBoxNum;
                string str = string.Format("{0}/{1}", _numBox, _numBoxTotal);
                _labelBox.SetText(str);
            }
            // Both step counts are checked together. Free steps show as a plain number and diamond
            // steps with a plus, such as "+5".
            if (_numStepFree != _maze.RemainFreeStepTotal || _numStepDiamond != _maze.DiammandStepTotal)
            {
                _numStepFree = _maze.RemainFreeStepTotal;
                _numStepDiamond = _maze.DiammandStepTotal;
                _labelStep.SetText(_numStepFree.ToString());
                _labelBuyStep.SetText("+" + _numStepDiamond.ToString());
            }

            UpdateCameraSlide();
            // Counts up the lock set by a move or flash. With _WaitFlashTime at 8.5, clicks stay
            // blocked until about 8.5 seconds of frame time have passed.
            if (_isFlash)
            {
                _FlashTime += Time.deltaTime;
                if (_FlashTime >= _WaitFlashTime)
                {
                    _isFlash = false;
                    _FlashTime = 0f;
                }
            }
        }
        #endregion

        #region 滑动地图
        private void UpdateCameraSlide()
        {
            if (_btnMap == null)
            {
                return;
            }

            // Skips the frame on which the left button goes down, so that frame passes no slide
            // delta.
            if (Input.GetMouseButtonDown(0))
            {
                return;
            }

            // While the map button is held, the mouse axis deltas for this frame are passed on to
            // the minimap camera as a slide.
            if (_btnMap.State == UIButtonColor.State.Pressed)//鼠标左键被按下
            {
                float x = Input.GetAxis("Mouse X");
                float y = Input.GetAxis("Mouse Y");//Unity中根据鼠标滑动方向，返回的数值，分正负
                LJBhvMiniMapTexture.Instance.SetCameraSlide(true);
                LJBhvMiniMapTexture.Instance.SetCameraSlideValue(x, y);
            }
        }
        #endregion

        #region 数据控制
        private LJDtMazeLogic _maze;
        private int _numMonster;
        private int _numBox;
        private int _numStepFree;
        private int _numStepDiamond;
        private int _numMonsterTotal;
        private int _numBoxTotal;
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (data is LJDtMazeLogic)
            {
                for (int i = 0; i < changeParams.Count; i++)
                {
                    LJDtOperationParam OperateParam = changeParams[i];

                    // A change notice with dropped goods gives them to the lottery data and opens
                    // panel 120. An empty or null list does nothing.
                    if (OperateParam is LJDtMazeLogic.OPDataChangeNotice)
                    {
                        if (_maze.DropGoods != null && _maze.DropGoods.Count > 0)
                        {
                            LJUIDataLottery.Instance.MallBoxRewardItems = _maze.DropGoods;
                            LJUIUtils.Instance.ShowPanel(120);
                        }
                    }
                    else if (OperateParam is LJDtMazeLogic.OPMazeFlashRes)
                    {
                        LJDtMazeLogic.OPMazeFlashRes Curres = (LJDtMazeLogic.OPMazeFlashRes)OperateParam;
                        LJDungeonsBattle dug = LJBattle.Instance as LJDungeonsBattle;
                        // Searches the built cells for the one the server reports as current, and
                        // handles only the first match.
                        for (int j = 0; j < dug.GetMazeLogic().mBuild.GameCellInfos.Length; j++)
                        {
                            GameCellInfo cell = dug.GetMazeLogic().mBuild.GameCellInfos[j];
                            if (null != cell && cell.CellID == Curres.Res.CurrentPoint)
                            {
                                // The cell is made visible before clipping. The "move center"
                                // object and the camera look target, 2 units above the cell, are
                                // moved onto it, and the player is reloaded there.
                                cell.CellObject.SetActive(true);
                                dug.GetMazeLogic().mBuild.ClipCells(cell);
                                GameObject move_center = GameObject.Find("move center");
                                move_center.transform.localPosition = cell.CellObject.transform.localPosition;

                                dug.ReLoadPlayer();
                                GameObject LookTarget = GameObject.Find("BattleCameraLookTarget");
                                Vector3 lookpos = cell.CellObject.transform.localPosition + new Vector3(0, 2, 0);
                                LookTarget.transform.localPosition = lookpos;
                                dug.GetMazeLogic().mStandCell = cell;
                                dug.GetMazeLogic().SetBBvis(true);
                                dug.SetCurPointId(cell.CellID);
                                // Completes a flash to a parent cell by stepping into the clicked
                                // cell. The lock is set the same way as for a direct step: 8.5
                                // seconds if the move is allowed, otherwise cleared.
                                if (_isNeedWalk)
                                {
                                    _isNeedWalk = false;
                                    dug.ClickDirection(_CellDir);
                                    if (dug.GetDtMazeLogic().IsCanMoveNoPrompt())
                                    {
                                        _isFlash = true;
                                        _WaitFlashTime = 8.5f;
                                    }
                                    else
                                    {
                                        _isFlash = false;
                                        _WaitFlashTime = 0f;
                                    }
                                }
                                break;
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Stores the data only if it is an LJDtMazeLogic, but still fills from a _maze stored
        /// earlier.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtMazeLogic)
            {
                _maze = data as LJDtMazeLogic;
            }
            if (_maze != null)
            {
                FillData();
            }
        }

        private void FillData()
        {
            LJDtMysticCastleCfg cfgMysticCastle = LJUIUtils.Instance.GetMysticCastleCfg();
            // If the config has no tab for this maze's ConfigID, the totals and all labels stay
            // unset.
            LJDtMysticCastleTab dt = cfgMysticCastle.GetTab(_maze.ConfigID) as LJDtMysticCastleTab;
            if (dt != null)
            {
                _numMonsterTotal = dt.GetMonsterCount();
                _numBoxTotal = dt.GetBoxCount();

                _numMonster = _maze.AlreadyFoundMonsterNum;
                _numBox = _maze.AlreadyFoundBoxNum;
                _numStepFree = _maze.RemainFreeStepTotal;
                _numStepDiamond = _maze.DiammandStepTotal;

                string strMonster = string.Format("{0}/{1}", _numMonster, _numMonsterTotal);
                string strBox = string.Format("{0}/{1}", _numBox, _numBoxTotal);
                _labelMonster.SetText(strMonster);
                _labelBox.SetText(strBox);
                _labelStep.SetText(_numStepFree.ToString());
                _labelBuyStep.SetText("+" + _numStepDiamond.ToString());

                // In a virtual fight the pause button is hidden.
                if (LJUIHelperFight.Instance.FightType == LJFightType.VirtualFight)
                {
                    _btnPause.Visible = false;
                }
            }
        }
        #endregion

        #region 事件处理
        private void OnClickBtnPause(object data)
        {
            LJUIUtils.Instance.ShowPanel(128);
        }

        private void OnClickBtnChat(object data)
        {
            // inMaze is set before the chat panel opens, so that panel can read it when it shows.
            LJUIDataChat.Instance.inMaze = true;
            LJUIUtils.Instance.ShowPanel(76, true, true, false);
        }

        private void OnClickBtnMap(System.Object data)
        {
            
            // When the map is small, a click only enlarges it. Cell selection works only on the
            // big map.
            if (!_mapIsBigSize)
            {
                _mapIsBigSize = !_mapIsBigSize;
                SetMapSize(_mapIsBigSize);
                LJBhvMiniMapTexture.Instance.SetCameraParam(_mapIsBigSize);
                return;
            }
            LJDungeonsBattle dug = LJBattle.Instance as LJDungeonsBattle;
            // Ignores clicks while a move or flash lock is active or while the battle is in a wait
            // state.
            if (_isFlash || dug.BattleStateIsWait())
            {
                return;
            }
            GameCellInfo cell = ClickCell("MiniCell");
            if (cell != null)
            {
                int currentid = dug.GetMazeLogic().mStandCell.CellID;
                if (cell.CellID == currentid)
                {
                    return;
                }
                // A cell counts as adjacent when its ID differs by 1 or when one cell is the
                // other's parent. Standing on 5, both 6 and a cell whose Parent is 5 take a direct
                // step.
                if ((Mathf.Abs(cell.CellID - currentid) == 1) ||
                    (dug.GetMazeLogic().mStandCell.Parent != null && cell.Parent != null &&
                    (cell.Parent.CellID == dug.GetMazeLogic().mStandCell.CellID || cell.CellID == dug.GetMazeLogic().mStandCell.Parent.CellID)))
                {
                    // The direction comes from the X and Y differences between the two cells;
                    // GetDirection turns, for example, (1, 0) into a direction value.
                    int tempx = cell.X - dug.GetMazeLogic().mStandCell.X;
                    int tempy = cell.Y - dug.GetMazeLogic().mStandCell.Y;
                    _CellDir = dug.GetMazeLogic().mBuild.GetDirection(tempx, tempy);
                    dug.ClickDirection(_CellDir);

                    if (dug.GetDtMazeLogic().IsCanMoveNoPrompt())
                    {
                        _isFlash = true;
                        _WaitFlashTime = 8.5f;
                    }
                    else
                    {
                        _isFlash = false;
                        _WaitFlashTime = 0f;
                    }
                    return;
                }
                
                    //去我的上一个cell，然后走到我这儿
                    int tempcellid = 0;
                    _WaitFlashTime = 2.2f;
                    // A passed cell, or cell 0, is flashed to directly. Any other cell is reached
                    // by flashing to its parent and then stepping in, with a longer 8.5-second
                    // lock.
                    if (cell.IsPassed || cell.CellID == 0)
                    {
                        tempcellid = cell.CellID;
                    }
                    else
                    {
                        tempcellid = cell.Parent.CellID;
                        int x = cell.X - cell.Parent.X;
                        int y = cell.Y - cell.Parent.Y;
                        _CellDir = dug.GetMazeLogic().mBuild.GetDirection(x, y);
                        _isNeedWalk = true;
                        _WaitFlashTime = 8.5f;
                    }
                    LJDtMazeLogic.OpMazeFlashInfo op = new LJDtMazeLogic.OpMazeFlashInfo();
                    op.CurrentCellId = currentid;
                    op.FlashCellId = tempcellid;
                    // The flash request carries the current and target cell IDs. The placement
                    // happens later, when OPMazeFlashRes reaches OnDataChange.
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(199, op));
                    _isFlash = true;
            }
            // A click that hit a cell has already been handled. A click on empty map shrinks the
            // big map back to small.
            if (cell != null)
                return;
            _mapIsBigSize = !_mapIsBigSize;
            SetMapSize(_mapIsBigSize);
            LJBhvMiniMapTexture.Instance.SetCameraParam(_mapIsBigSize);
        }

        /// <summary>
        /// Casts a ray from the minimap camera through the mouse position and returns the
        /// GameCellInfo whose ID matches the first hit object whose name contains CellName and that
        /// has an LJBhvMazeCell. It returns null when nothing matches.
        /// </summary>
        private GameCellInfo ClickCell(string CellName)
        {
            Camera mcamera = GameObject.Find("MiniMapCamera").GetComponent<Camera>();
            // Default offset, computed with integer halves. At 1136x640: width offset 568+60 =
            // 628, height offset 320-175 = 145, so the mouse point is shifted by (628, 145).
            float defaultScreenwidth = ((Screen.width / 2) + 60);
            float defaultScreenheight = ((Screen.height / 2) - 175);
            float ScreenOffsetwidth = defaultScreenwidth - (1136 - Screen.width) / 2;
            float ScreenOffsetheight = defaultScreenheight - (640 - Screen.height) / 2;
            Vector3 uiCoord = Input.mousePosition - new Vector3(ScreenOffsetwidth, ScreenOffsetheight, 0);
            // Four exact widths replace the default with their own offsets, each with a term that
            // depends on the mouse position. At 1280x720 with the mouse at (1000, 500): x =
            // 1000-(778-28) = 250, y = 500-(218-22) = 304. Any other width keeps the default.
            if (Screen.width == 2048)
            {
                defaultScreenwidth = ((Screen.width / 2) + 520);
                defaultScreenheight = ((Screen.height / 2) + 265);
                ScreenOffsetwidth = defaultScreenwidth - (2048 - Screen.width) / 2;
                ScreenOffsetheight = defaultScreenheight - (1536 - Screen.height) / 2;
                uiCoord = Input.mousePosition - new Vector3(ScreenOffsetwidth - (2048 - Input.mousePosition.x) * (1) / 2, ScreenOffsetheight - (1536 - Input.mousePosition.y) * (1) / 2, 0);
            }
            else if (Screen.width == 1920)
            {
                defaultScreenwidth = ((Screen.width / 2) + 450);
                defaultScreenheight = ((Screen.height / 2) + 15);
                ScreenOffsetwidth = defaultScreenwidth - (1920 - Screen.width) / 2;
                ScreenOffsetheight = defaultScreenheight - (1080 - Screen.height) / 2;
                uiCoord = Input.mousePosition - new Vector3(ScreenOffsetwidth - (1920 - Input.mousePosition.x) * (2) / 5, ScreenOffsetheight - (1080 - Input.mousePosition.y) * (2) / 5, 0);
            }
            else if (Screen.width == 1334)
            {
                defaultScreenwidth = ((Screen.width / 2) + 165);
                defaultScreenheight = ((Screen.height / 2) - 130);
                ScreenOffsetwidth = defaultScreenwidth - (1334 - Screen.width) / 2;
                ScreenOffsetheight = defaultScreenheight - (750 - Screen.height) / 2;
                uiCoord = Input.mousePosition - new Vector3(ScreenOffsetwidth - (1334 - Input.mousePosition.x) * (1) / 8, ScreenOffsetheight - (750 - Input.mousePosition.y) * (1) / 8, 0);
            }
            else if (Screen.width == 1280)
            {
                defaultScreenwidth = ((Screen.width / 2) + 138);
                defaultScreenheight = ((Screen.height / 2) - 142);
                ScreenOffsetwidth = defaultScreenwidth - (1280 - Screen.width) / 2;
                ScreenOffsetheight = defaultScreenheight - (720 - Screen.height) / 2;
                uiCoord = Input.mousePosition - new Vector3(ScreenOffsetwidth - (1280 - Input.mousePosition.x) * (1) / 10, ScreenOffsetheight - (720 - Input.mousePosition.y) * (1) / 10, 0);
            }
            else
            {
                
            }

            Ray ray = mcamera.ScreenPointToRay(uiCoord);
            RaycastHit[] hits = new RaycastHit[] { };
            hits = Physics.RaycastAll(ray);
            LJDungeonsBattle dug = LJBattle.Instance as LJDungeonsBattle;
            for (int i = 0; i < hits.Length; i++)
            {
                if ((hits[i].transform).name.Contains(CellName))
                {
                    LJBhvMazeCell temp = (hits[i].transform).gameObject.GetComponent<LJBhvMazeCell>();
                    if (temp != null)
                    {
                        for (int j = 0; j < dug.GetMazeLogic().mBuild.GameCellInfos.Length; j++)
                        {
                            GameCellInfo cell = dug.GetMazeLogic().mBuild.GameCellInfos[j];
                            if (null != cell && cell.CellID == temp.CellID)
                            {
                                return cell;
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Big means scale 1 with the anchor offset (-200, -200). Small means scale 0.5 with (-102,
        /// -102).
        /// </summary>
        private void SetMapSize(bool isBigSize)
        {
            if (isBigSize)
            {
                _goMap.transform.localScale = new Vector3(MapSizeBig, MapSizeBig, MapSizeBig);
                _anchor.pixelOffset = new Vector2(-200, -200);
            }
            else
            {
                _goMap.transform.localScale = new Vector3(MapSizeSmall, MapSizeSmall, MapSizeSmall);
                _anchor.pixelOffset = new Vector2(-102, -102);
            }
        }
        #endregion
    }
}
