/*
 * Shows the arena leaderboard as a scroll list of 50 pre-built rows and opens a player detail view
 * when a row is tapped. IntialValues appends the rows, using the "1LJRankList" template for the
 * first three and "2LJRankList" for the rest, and caches each row's widgets in a
 * RankPlayerWrapper, tagging its touch button with the row index. OnPanelShow sends a refresh
 * ranking query; OnDataQuery keeps the LJDtArena, and FillData writes RankingData entry i into row
 * i and tints the row of the player's own CharId. A tap stores that row's PlayerId in
 * LJUIDataArena.Instance.CurShowPlayerId, which LJUIPanelArenaPlayerInfo reads, and sends a UI
 * show message. Destroy waits for isScaleDone in the same way as the player info panel.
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
    public class LJUIPanelArenaRanking : LJUIPanel
    {
        // 竞技场榜单
        private const int RankCount = 50;
        private const string Item1Name = "1LJRankList";
        private const string Item2Name = "2LJRankList";
        private LJUIScrollist _scrollList;
        /// <summary>
        /// Root of the list; it stays hidden until FillData has written every row.
        /// </summary>
        private GameObject _scrollListGo;

        private LJDtArena _dtArena;

        private List<RankPlayerWrapper> _rankPlayers = new List<RankPlayerWrapper>();

        public LJUIPanelArenaRanking(int id)
            : base(id)
        {
        }

        public override void IntialValues()
        {
            _scrollList = this.FindWidget<LJUIScrollist>("ScrollPanel");
            _scrollListGo = FindChild("LJUIScrollPanelLevelUp", cachedTransform).gameObject;
            UIUtils.SetActive(_scrollListGo, false);

            //初始化列表
            for (int i = 0; i < RankCount; i++)
            {
                RankPlayerWrapper playerWrapper = new RankPlayerWrapper();
                // The row position picks the layout. Rows 0 to 2 have one large rank image, and
                // the others have three small digit images. The sprites themselves are chosen from
                // rankNum in RankPlayerWrapper.FillData.
                if (i < 3)
                {
                    _scrollList.AppendItem(Item1Name);

                    // The item is found by its template name plus the overall loop index, so the
                    // numbering continues across templates: row 0 is "1LJRankList0" and row 10 is
                    // "2LJRankList10".
                    string rankNameStr = Item1Name + i;
                    playerWrapper.LabelPlayerLevel = _scrollList.FindWidget<LJUILabel>(rankNameStr, "LJUILabelArmyLevel");
                    playerWrapper.LabelPlayerName = _scrollList.FindWidget<LJUILabel>(rankNameStr, "LJUILabelArmyName");
                    playerWrapper.ImgPhoto = _scrollList.FindWidget<LJUIImage>(rankNameStr, "LJUIImageHeroIcon");
                    playerWrapper.ImgSide = _scrollList.FindWidget<LJUIImage>(rankNameStr, "LJUIImageQualityGray");
                    playerWrapper.ImgRankNum = _scrollList.FindWidget<LJUIImage>(rankNameStr, "LJUIImageRankBig");
                    playerWrapper.ImgTopRankBg = _scrollList.FindWidget<LJUIImage>(rankNameStr, "LJUIImageTopRankBg");
                    playerWrapper.ImgRankFigure = _scrollList.FindWidget<LJUIImage>(rankNameStr, "LJUIImageRankFigure");

                    LJUIButton btnTouch = _scrollList.FindWidget<LJUIButton>(rankNameStr, "LJUIButtonTouch");
                    btnTouch.AddMsgHandler(OnPhotoBtnClick);
                    // The row index is stored as a string and parsed back in OnPhotoBtnClick to
                    // pick the wrapper.
                    btnTouch.userData = i.ToString();
                }
                else
                {
                    _scrollList.AppendItem(Item2Name);

                    string rankNameStr = Item2Name + i;
                    playerWrapper.LabelPlayerLevel = _scrollList.FindWidget<LJUILabel>(rankNameStr, "LJUILabelArmyLevel");
                    playerWrapper.LabelPlayerName = _scrollList.FindWidget<LJUILabel>(rankNameStr, "LJUILabelArmyName");
                    playerWrapper.ImgPhoto = _scrollList.FindWidget<LJUIImage>(rankNameStr, "LJUIImageHeroIcon");
                    playerWrapper.ImgSide = _scrollList.FindWidget<LJUIImage>(rankNameStr, "LJUIImageQualityGray");
                    playerWrapper.ImgRankNumLeft = _scrollList.FindWidget<LJUIImage>(rankNameStr, "LJUIImageRankSmallLeft");
                    playerWrapper.ImgRankNumMiddle = _scrollList.FindWidget<LJUIImage>(rankNameStr, "LJUIImageRankSmallMiddle");
                    playerWrapper.ImgRankNumRight = _scrollList.FindWidget<LJUIImage>(rankNameStr, "LJUIImageRankSmallRight");
                    playerWrapper.ImgTopRankBg = _scrollList.FindWidget<LJUIImage>(rankNameStr, "LJUIImageTopRankBg");
                    // In this template, ImgRankFigure is bound to the name background image, so
                    // the own-row tint lands on that image.
                    playerWrapper.ImgRankFigure = _scrollList.FindWidget<LJUIImage>(rankNameStr, "LJUIImageNameBg");

                    LJUIButton btnTouch = _scrollList.FindWidget<LJUIButton>(rankNameStr, "LJUIButtonTouch");
                    btnTouch.AddMsgHandler(OnPhotoBtnClick);
                    btnTouch.userData = i.ToString();
                }
                _rankPlayers.Add(playerWrapper);
            }
        }

        public override void OnPanelShow()
        {
            LJDtArena.QPArenaRanking qbase = new LJDtArena.QPArenaRanking();
            // Refresh is set on this query, while the player info panel sends its ranking query
            // without setting it.
            qbase.Refresh = true;

            LJGame.Instance.SendMessage(
                this, MsgTarget.Data,
                new LJMsgDtQuery(
                   188,
                   OnDataQuery,
                   qbase
                ));

        }

        public override void Destroy()
        {
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            _scrollList = null;
            _scrollListGo = null;
            _dtArena = null;
            if (_rankPlayers != null)
            {
                for (int i = 0; i < _rankPlayers.Count; i++)
                {
                    _rankPlayers[i].Release();
                    _rankPlayers[i] = null;
                }
                _rankPlayers.Clear();
                _rankPlayers = null;
            }

            base.Destroy();
        }

        private void OnDataQuery(LJData data)
        {
            if (data is LJDtArena)
            {
                _dtArena = data as LJDtArena;
            }
            if (_dtArena != null)
            {
                FillData();
            }
        }

        private void FillData()
        {
            // The player's own CharId is passed to every row so that FillData can tint the
            // matching row.
            string charId=_dtArena.ArenaMyPlayerInfo.HeroInfo.Player.CharId;
            // Entry i goes into row i; a null entry is skipped and leaves that row as it was.
            for (int i = 0; i < _dtArena.RankingData.Count; i++)
            {
                LJArenaPlayerInfo rankPlayer =  _dtArena.RankingData[i];
                if (rankPlayer == null)
                {
                    continue;
                }
                var playerId=rankPlayer.HeroInfo.Player.CharId;
                var isVip = !(rankPlayer.VipRank == LJVipRankEnum.None);
                var photoId=rankPlayer.Icon;
                var playerLevel=rankPlayer.HeroInfo.Player.Level;
                var playerName=rankPlayer.HeroInfo.Player.CharName;
                var rankNum=rankPlayer.Rank;

                if(_rankPlayers[i]!= null){
                    _rankPlayers[i].FillData(playerId, isVip, photoId, playerLevel, playerName, rankNum, charId);
                }
            }

            // The list is shown only after all rows are written.
            UIUtils.SetActive(_scrollListGo, true);
        }

        /// <summary>
        /// Opens the detail view for the tapped row, using the index stored in the button's
        /// userData.
        /// </summary>
        private void OnPhotoBtnClick(object obj)
        {
            LJUIButton btn = obj as LJUIButton;
            var index = Convert.ToInt32(btn.userData);
            // Uses the id stored by the last FillData for that row, which LJUIPanelArenaPlayerInfo
            // later matches against CharId.
            LJUIDataArena.Instance.CurShowPlayerId = _rankPlayers[index].PlayerId;

            // IsModel and IsCloseAuto are passed with the show request.
            LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
            arg.IsModel = true;
            arg.IsCloseAuto = true;

            LJGame.Instance.SendMessage(
                this, MsgTarget.UI,
                new LJMsgUIShow(45, arg));
        }

        /// <summary>
        /// Caches one leaderboard row's widgets; the rank image fields that the row's template does
        /// not contain are simply not assigned.
        /// </summary>
        private class RankPlayerWrapper
        {
            /// <summary>
            /// CharId of the player last written into this row, and read by OnPhotoBtnClick.
            /// </summary>
            public string PlayerId;
            public LJUILabel LabelPlayerLevel;
            public LJUILabel LabelPlayerName;
            public LJUIImage ImgRankNum;
            public LJUIImage ImgRankNumLeft;
            public LJUIImage ImgRankNumMiddle;
            public LJUIImage ImgRankNumRight;
            public LJUIImage ImgPhoto;
            public LJUIImage ImgSide;

            public LJUIImage ImgTopRankBg;
            public LJUIImage ImgRankFigure;

            public RankPlayerWrapper()
            {
            }

            /// <summary>
            /// Writes level, name, icon and VIP frame, then draws the rank number from sprites, and
            /// tints the row when playerId equals selfCharId.
            /// </summary>
            public void FillData(string playerId, bool isVip, int photoId, int playerLevel, string playerName, int rankNum, string selfCharId = "")
            {
                PlayerId = playerId;

                if (LabelPlayerLevel != null)
                {
                    LabelPlayerLevel.SetText(playerLevel.ToString());
                }
                if (LabelPlayerName != null)
                {
                    LabelPlayerName.SetText(playerName);
                }
                if (ImgPhoto != null)
                {
                    ImgPhoto.SetIcon(photoId);
                }
                if (ImgSide != null)
                {
                    if (isVip)
                    {
                        ImgSide.SetSpriteByName("UINewIconVipSide");
                    }
                    else
                    {
                        ImgSide.SetSpriteByName("UINewIconHeroQuality1");
                    }
                }

                //排名数字
                if (rankNum <= 3)
                {
                    // Ranks 1 to 3 each use a dedicated sprite; any other value of 3 or less
                    // matches no branch and leaves the sprite unchanged.
                    if (ImgRankNum != null)
                    {
                        if (rankNum == 1)
                        {
                            ImgRankNum.SetSpriteByName("UINewIcon1st");
                        }
                        if (rankNum == 2)
                        {
                            ImgRankNum.SetSpriteByName("UINewIcon2nd");
                        }
                        if (rankNum == 3)
                        {
                            ImgRankNum.SetSpriteByName("UINewIcon3rd");
                        }
                    }

                }
                else if (rankNum <= 9)
                {
                    // Ranks 4 to 9 use only the middle digit, with left and right hidden; rank 7
                    // gives "UINewIcon7".
                    if (ImgRankNumMiddle != null)
                    {
                        if (ImgRankNumLeft != null)
                        {
                            ImgRankNumLeft.Visible = false;
                        }
                        if (ImgRankNumRight != null)
                        {
                            ImgRankNumRight.Visible = false;
                        }
                        ImgRankNumMiddle.SetSpriteByName("UINewIcon" + rankNum);
                    }
                }
                else if (rankNum <= 99)
                {
                    // Ranks 10 to 99 are split into tens and units: rank 47 gives part2 4 and
                    // part1 7, so the left sprite is "UINewIcon4" and the right is "UINewIcon7".
                    // Ranks above 99 set no rank sprite.
                    if (ImgRankNumLeft != null && ImgRankNumRight != null)
                    {
                        int part2 = rankNum / 10;
                        int part1 = rankNum - part2 * 10;

                        ImgRankNumLeft.SetSpriteByName("UINewIcon"+part2);
                        ImgRankNumRight.SetSpriteByName("UINewIcon"+part1);

                        if (ImgRankNumMiddle != null)
                        {
                            ImgRankNumMiddle.Visible = false;
                        }
                    }
                }

                if (playerId == selfCharId)
                {
                    if (ImgTopRankBg != null)
                    {
                        // Color takes 0 to 1 floats, so each 0 to 255 channel is divided by 255.
                        ImgTopRankBg.SetColor(new Color(255.0f / 255, 250.0f / 255, 180.0f / 255));
                    }
                    if (ImgRankFigure != null)
                    {
                        ImgRankFigure.SetColor(new Color(162.0f / 255, 213.0f / 255, 227.0f / 255));
                    }
                }
            }

            /// <summary>
            /// Destroys every image widget that was assigned; the labels are only dropped.
            /// </summary>
            public void Release()
            {
                LabelPlayerLevel = null;
                LabelPlayerName = null;
                if (ImgRankNum != null)
                {
                    ImgRankNum.Destroy();
                    ImgRankNum = null;
                }
                if (ImgRankNumLeft != null)
                {
                    ImgRankNumLeft.Destroy();
                    ImgRankNumLeft = null;
                }
                if (ImgRankNumMiddle != null)
                {
                    ImgRankNumMiddle.Destroy();
                    ImgRankNumMiddle = null;
                }
                if (ImgRankNumRight != null)
                {
                    ImgRankNumRight.Destroy();
                    ImgRankNumRight = null;
                }
                if (ImgPhoto != null)
                {
                    ImgPhoto.Destroy();
                    ImgPhoto = null;
                }
                if (ImgSide != null)
                {
                    ImgSide.Destroy();
                    ImgSide = null;
                }
                if (ImgTopRankBg != null)
                {
                    ImgTopRankBg.Destroy();
                    ImgTopRankBg = null;
                }
                if (ImgRankFigure != null)
                {
                    ImgRankFigure.Destroy();
                    ImgRankFigure = null;
                }
            }
        }
    }
}
