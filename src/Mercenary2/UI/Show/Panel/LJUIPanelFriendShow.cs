/*
 * Shows up to two maze-assist players, each with an add-friend button. IntialValues binds two
 * widget groups and registers OnDataChange under id 200. Each show queries the maze-assist data,
 * and FillData matches the ids in LJUIDataFriend.AssistPlayer against the returned AssistInfo,
 * filling the slots in order. A click copies that slot's player into LJUIDataFriend and opens
 * panel 137. A later OPAskFriendRes shows message 134 and disables the button of the slot whose
 * CharId matches. Destroy waits until scaling is done, then unregisters the handler and releases
 * both slots.
 */
using UnityEngine;
using System.Collections.Generic;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.UI.Show.Widget;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// UI面板-其他位置显示的好友信息_加好友
    /// </summary>
    public class LJUIPanelFriendShow : LJUIPanel
    {
        /// <summary>
        /// Holds the most recent answer to the maze-assist query.
        /// </summary>
        private LJDtMazeLogic _dtMaze = null;
        private FriendWrapper _friend1=null;
        private FriendWrapper _friend2=null;

        public LJUIPanelFriendShow(int id) : base(id)
        {
        }

        public override void IntialValues()
        {
            // The wrappers must exist before any data arrives, because FillData and OnDataChange
            // use both slots without checking for null.
            FindFriendWdiget();

            //注册数据
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtAddChangeHandler(200, OnDataChange));
        }

        /// <summary>
        /// The query is sent on every show, so the slots are refilled each time the panel appears.
        /// </summary>
        public override void OnPanelShow()
        {
            //查询数据
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(199, OnDataQuery,
                    new LJDtMazeLogic.QPMazeAssist()));
        }

        public override void Destroy()
        {
            // Until scaling finishes, only delayDestroy is set and nothing is released or
            // unregistered.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
            //界面和数据注销
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtDelChangeHandler(200, OnDataChange));

            _dtMaze = null;

            // Release destroys the two image widgets and clears the label references. Go and
            // BtnAsk are kept.
            if (_friend1 != null)
            {
                _friend1.Release();
                _friend1 = null;
            }
            if (_friend2 != null)
            {
                _friend2.Release();
                _friend2 = null;
            }
            base.Destroy();        
        }

        private void FindFriendWdiget()
        {
            _friend1=new FriendWrapper();
            _friend2=new FriendWrapper();

            // Both groups are found by fixed child names under the panel root, and each widget
            // name ends in 1 or 2 to match its slot.
            Transform friend1 = FindChild("2LJUIFriendApply", cachedTransform);
            _friend1.Go = friend1.gameObject;
            _friend1.LabName = FindWidget<LJUILabel>("LJUILabelArmyName1", friend1);
            _friend1.LabLevel = FindWidget<LJUILabel>("LJUILabelLevelInfo1", friend1);
            _friend1.ImgPhoto = FindWidget<LJUIImage>("LJUIImageHeroIcon1", friend1);
            _friend1.ImgSide = FindWidget<LJUIImage>("LJUIImageQualityGray1", friend1);
            _friend1.BtnAsk = FindWidget<LJUIButton>("LJUIButtonFightApply1", friend1);
            _friend1.BtnAsk.AddMsgHandler(OnClickBtnFriend1);

            Transform friend2 = FindChild("3LJUIFriendApply", cachedTransform);
            _friend2.Go = friend2.gameObject;
            _friend2.LabName = FindWidget<LJUILabel>("LJUILabelArmyName2", friend2);
            _friend2.LabLevel = FindWidget<LJUILabel>("LJUILabelLevelInfo2", friend2);
            _friend2.ImgPhoto = FindWidget<LJUIImage>("LJUIImageHeroIcon2", friend2);
            _friend2.ImgSide = FindWidget<LJUIImage>("LJUIImageQualityGray2", friend2);
            _friend2.BtnAsk = FindWidget<LJUIButton>("LJUIButtonFightApply2", friend2);
            _friend2.BtnAsk.AddMsgHandler(OnClickBtnFriend2);

            // Both slots start hidden; only a match in FillData makes a slot visible.
            NGUITools.SetActiveSelf(_friend1.Go, false);
            NGUITools.SetActiveSelf(_friend2.Go, false);
        }

        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            // Once the panel's transform is gone, data changes are ignored.
            if (cachedTransform == null)
            {
                return;
            }
            //加好友信息
            if (data is LJDtFriends)
            {
                for (int i = 0; i < changeParams.Count; i++)
                {
                    LJDtOperationParam changeParam = changeParams[i];
                    if (changeParam is LJDtFriends.OPAskFriendRes)
                    {
                        LJDtFriends.OPAskFriendRes op = changeParam as LJDtFriends.OPAskFriendRes;
                        // The message appears for every OPAskFriendRes, even when its RequestId
                        // matches neither slot.
                        LJUIUtils.Instance.ShowUIErrorInfo(134);
                        // Both checks run, so if the same player is in both slots, both buttons
                        // are disabled.
                        if (op.Res.RequestId == _friend1.CharId)
                        {
                            _friend1.BtnAsk.SetEnable(false);
                        }
                        if (op.Res.RequestId == _friend2.CharId)
                        {
                            _friend2.BtnAsk.SetEnable(false);
                        }
                    }
                }
            }

        }

        private void OnDataQuery(LJData data)
        {
            if (data is LJDtMazeLogic)
            {
                _dtMaze = data as LJDtMazeLogic;
            }

            if (_dtMaze != null)
            {
                FillData();
            }
        }

        private void FillData()
        {
            // With no assist info the slots are left exactly as they were.
            if (_dtMaze.AssistInfo == null)
            {
                return;
            }
            // index counts matches in AssistPlayer order, not AssistInfo order. For example, with
            // AssistPlayer [A, B, C] and AssistInfo holding C and B, B fills slot 1 and C fills
            // slot 2. A third match still increases index but fills nothing.
            int index = 0;
            for (int i = 0; i < LJUIDataFriend.Instance.AssistPlayer.Count; i++)
            {
                string charId = LJUIDataFriend.Instance.AssistPlayer[i];
                for (int j = 0; j < _dtMaze.AssistInfo.Count; j++)
                {
                    if (_dtMaze.AssistInfo[j].CharId == charId)
                    {
                        string name = _dtMaze.AssistInfo[j].CharName;
                        int iconId = _dtMaze.AssistInfo[j].CharIconId;
                        int level = _dtMaze.AssistInfo[j].CharLevel;
                        // Any rank other than None counts as VIP, which picks the frame sprite in
                        // FillData.
                        bool isVip = _dtMaze.AssistInfo[j].VipRank == LJVipRankEnum.None ? false : true;
                        if (index == 0)
                        {
                            NGUITools.SetActiveSelf(_friend1.Go, true);
                            // The button is re-enabled only when the slot gets a different player.
                            // A player already asked keeps the disabled button across refreshes.
                            if (_friend1.CharId != charId)
                            {
                                _friend1.BtnAsk.SetEnable(true);
                            }
                            _friend1.FillData(charId, name, iconId, level, isVip);
                        }
                        if (index == 1)
                        {
                            NGUITools.SetActiveSelf(_friend2.Go, true);
                            if (_friend2.CharId != charId)
                            {
                                _friend2.BtnAsk.SetEnable(true);
                            }
                            _friend2.FillData(charId, name, iconId, level, isVip);
                        }
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// 加好友1
        /// </summary>
        /// <param name="obj"></param>
        private void OnClickBtnFriend1(object obj)
        {
            // The slot's cached values, not the widget text, are copied into the shared friend
            // data before panel 137 is opened.
            LJUIDataFriend.Instance.CharId = _friend1.CharId;
            LJUIDataFriend.Instance.Name = _friend1.Name;
            LJUIDataFriend.Instance.IsVip = _friend1.IsVip;
            LJUIDataFriend.Instance.Level = _friend1.Level;
            LJUIDataFriend.Instance.IconId = _friend1.IconId;
            LJUIUtils.Instance.ShowPanel(137, true, true, false);
        }
        /// <summary>
        /// 加好友2
        /// </summary>
        /// <param name="obj"></param>
        private void OnClickBtnFriend2(object obj)
        {
            LJUIDataFriend.Instance.CharId = _friend2.CharId;
            LJUIDataFriend.Instance.Name = _friend2.Name;
            LJUIDataFriend.Instance.IsVip = _friend2.IsVip;
            LJUIDataFriend.Instance.Level = _friend2.Level;
            LJUIDataFriend.Instance.IconId = _friend2.IconId;
            LJUIUtils.Instance.ShowPanel(137, true, true, false);
        }

        /// <summary>
        /// Pairs one slot's widgets with the player last written into it. CharId starts as null, so
        /// the first FillData with a non-null id re-enables the button.
        /// </summary>
        private class FriendWrapper
        {
            public GameObject Go;
            public LJUIImage ImgPhoto;
            public LJUIImage ImgSide;
            public LJUILabel LabLevel;
            public LJUILabel LabName;
            public LJUIButton BtnAsk;

            public string CharId;
            public string Name;
            public int IconId;
            public int Level;
            public bool IsVip;
            
            /// <summary>
            /// The values are stored first, so the click handlers and OnDataChange can read them
            /// later. Then the name, level text, icon and frame sprite are updated.
            /// </summary>
            public void FillData(string charId,string name,int iconId,int level,bool isVip)
            {
                CharId = charId;
                Name = name;
                IconId = iconId;
                Level = level;
                IsVip = isVip;

                LabName.SetText(name);
                LabLevel.SetText(level.ToString());
                ImgPhoto.SetIcon(iconId);

                if (isVip)
                {
                    ImgSide.SetSpriteByName("UINewIconVipSide");
                }
                else
                {
                    ImgSide.SetSpriteByName("UINewIconHeroQuality1");
                }
            }

            /// <summary>
            /// Releases the image widgets through their own Destroy and drops the label references.
            /// The button handler and Go are left as they are.
            /// </summary>
            public void Release()
            {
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

                LabLevel = null;
                LabName = null;
            }
        }

    }

}
