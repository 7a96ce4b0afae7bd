/*
 * Shows the player's level, name, VIP level and head icon, plus chat and friend notice dots; the
 * head and chat buttons forward events and the friend button opens the friend panel. IntialValues
 * registers a change handler for player data and a chat-notice callback. Each Show queries player
 * base data and friends data; OnDataQuery caches the replies and fills the labels. OnDataChange
 * applies rename, photo, VIP and new-friend changes as they arrive. OnUpdate polls the cached
 * friends data to toggle the friend notice. Show also starts a coroutine that fires guide triggers
 * a few frames later if the panel is still showing.
 */
using System.Collections;
using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Data.ProtectedData;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.MercenarySoldier2.Protocols;
using UnityEngine;
using BaseData = Cymevel.Mercenary2.Data.LJDtPlayer.QPBase;
using FriendsData = Cymevel.Mercenary2.Data.LJDtFriends.QPFriends;
using RecommendsData = Cymevel.Mercenary2.Data.LJDtFriends.QPRecommends;
using RewardsData = Cymevel.Mercenary2.Data.LJDtFriends.QPRewards;
using Cymevel.Mercenary2.Logic.Guide;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    public class LJUIPanelHud : LJUIPanel
    {
        public const string HeadBtnClickEvent = "HeadBtnClickEvent";
        public const string ChatBtnClickEvent = "ChatBtnClickEvent";

        /// <summary>
        /// True between Show and Hide; CheckGuideTrigger reads it to skip the guide triggers if the
        /// panel was hidden during its wait.
        /// </summary>
        private bool BHudPanelShowing= false;

        //--------------------------------------------------------
        private GameObject _goVip;
		
		#region readdata

		private LJUILabel _labelTeamLevel;
		private LJUILabel _labelPlayerName;
		private LJUILabel _labelPlayerVip;
        private LJUIButton _btnHead;
        private LJUIButton _btnChat;
        private LJUIButton _btnFriend;
        private LJUIImage _imgHead;
        private LJUIImage _imgChatNotice;
        private LJUIImage _imgFriendNotice;
        private LJUIImage _imgHelpShiftNotice;
		


        private LJDtPlayerMe _playerMe;
        /// <summary>
        /// Cached by OnDataQuery from the friends query; OnUpdate does nothing while it or its
        /// Requests or Rewards is null.
        /// </summary>
        private LJDtFriends _firends;
        /// <summary>
        /// Set by ShowPoint and cleared when the friend panel opens; while set, OnUpdate keeps the
        /// friend notice on even with no requests or rewards.
        /// </summary>
        private bool _notiAddFriend;
        /// <summary>
        /// Starts at -1, so the first SetHeadIcon call with any other id applies the icon.
        /// </summary>
        private int curHeadIconId = -1;


		#endregion

        #region InitOrDestroy
        public LJUIPanelHud(int id) : base(id)
        {
        }
        public override void IntialValues()
        {
            _goVip = FindChild("LJUIImageVipBg", cachedTransform).gameObject;
			
			_labelTeamLevel = FindWidget<LJUILabel>("LJUILabelLevel");
			_labelPlayerName = FindWidget<LJUILabel>("LJUILabelName");
			_labelPlayerVip = FindWidget<LJUILabel>("LJUILabelVipLevel");
            _imgHead = FindWidget<LJUIImage>("LJUIImageHeadIcon");
            _btnHead = FindWidget<LJUIButton>("LJUIButtonHeadInfo");
            _btnChat = FindWidget<LJUIButton>("LJUIButtonChatOpen");
            _btnFriend = FindWidget<LJUIButton>("LJUIButtonFriendOpen");
            _imgChatNotice = FindWidget<LJUIImage>("LJUIImageNotice");
            _imgFriendNotice = FindWidget<LJUIImage>("LJUIImageFriendNotice");
            _imgHelpShiftNotice = FindWidget<LJUIImage>("LJUIImageMainNotice");
            _imgHelpShiftNotice.Visible = false;
            _btnHead.AddMsgHandler(OnHeadBtnClick);
            _btnChat.AddMsgHandler(OnChatBtnClick);
            _btnFriend.AddMsgHandler(OnFriendBtnClick);
                

            // Removed by the LJMsgDtDelChangeHandler sent in Destroy.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));
            LJUIDataMain.Instance.Register(LJUIDataMain.NoticeType.HasNewChat, OnChatNoticeChange);
            
        }

        public override bool Show(LJMsgUIShow.MsgArg arg = null)
        {
            var result = base.Show(arg);
            if (!result) return false;
            // The reply goes to OnDataQuery, which fills the labels once player data is cached.
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQuery, new BaseData()));
            _imgChatNotice.Visible =LJUIDataMain.Instance.GetNoticeTypeState(LJUIDataMain.NoticeType.HasNewChat);

            // The friends query also replies to OnDataQuery. The next three queries pass no
            // callback; OnUpdate reads Requests and Rewards from the cached friends object.
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtFriends, OnDataQuery, new FriendsData()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtFriends, null, new RecommendsData()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtFriends, null, new RewardsData()));
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtFriends, null, new LJDtFriends.QPRequests()));
            BHudPanelShowing = true;
            // Guide checks are deferred to the coroutine below rather than run inside Show.
            LJCoroutiner.StartCoroutine(CheckGuideTrigger());

        	return true;
        }

        /// <summary>
        /// Yields five times, then calls OnEnterCity and then OnFunctionOpen. Both calls are
        /// skipped if Hide cleared BHudPanelShowing during the wait.
        /// </summary>
        private IEnumerator CheckGuideTrigger()
        {
	        int wait = 0;
	        while (wait<5)
	        {
		        yield return null;
		        ++wait;
	        }
	        if (BHudPanelShowing)
	        {
		        Singleton<LJGuideEventManager>.GetSingleton.OnEnterCity();
		        Singleton<LJGuideEventManager>.GetSingleton.OnFunctionOpen();
	        }
            
        }

        public override void Hide()
        {
            // Cleared before base.Hide so a pending CheckGuideTrigger sees the panel as hidden.
            BHudPanelShowing = false;
            base.Hide();
        }

        public void ShowRedPipNotice(bool show)
        {
            _imgHelpShiftNotice.SetVisible(show);
        }

        public override void Destroy()
        {
            // Until the scale is done, only delayDestroy is set and teardown waits.
            if (!isScaleDone)
            {
                delayDestroy = true;
                return;
            }
			
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtPlayerMe, OnDataChange));


            
			
			// Labels and buttons are only dropped here, while the head and help-shift images have
			// Destroy called first.
			this._labelTeamLevel = null;
			this._labelPlayerName = null;
			this._labelPlayerVip = null;
            this._btnHead = null;
            this._btnChat = null;
            this._btnFriend = null;
            
            if (_imgHead != null)
            {
                _imgHead.Destroy();
                _imgHead = null;
            }
            if (_imgHelpShiftNotice != null)
            {
                _imgHelpShiftNotice.Destroy();
                _imgHelpShiftNotice = null;
            }

            this._playerMe = null;
            
            base.Destroy();
        }

        /// <summary>
        /// Turns the friend notice on when any request or reward is pending. It turns the notice
        /// off only when both lists are empty and no new-friend flag is set. Example: Requests 0
        /// and Rewards 2 shows it; once both reach 0 it hides unless ShowPoint ran since the friend
        /// panel last opened.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
            if (_firends == null) return;
            if (_firends.Requests == null) return;
            if (_firends.Rewards == null) return;
            if (!_imgFriendNotice.Visible)
            {
                if (_firends.Requests.Count > 0 || _firends.Rewards.Count > 0)
                {
                    _imgFriendNotice.SetVisible(true);
                }
            }
            else
            {
                if (_firends.Requests.Count == 0 && _firends.Rewards.Count == 0 && !_notiAddFriend)
                {
                    _imgFriendNotice.SetVisible(false);
                }
            }
        }

        #endregion

        #region Data
        private void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            // Only player-data changes are handled; each parameter is tested against all four
            // types independently.
            if ((data is LJDtPlayerMe))
            {
                for (int i = 0; i < changeParams.Count; i++)
                {
                    LJDtOperationParam param = changeParams[i];
                    if (param is LJDtPlayer.OPCharRenameRes)
                    {
                        LJDtPlayer.OPCharRenameRes res = param as LJDtPlayer.OPCharRenameRes;

                        _labelPlayerName.SetText(res.Res.NewName);

                    }

                    if (param is LJDtPlayer.OPCharChangePhotoRes)
                    {
                        LJDtPlayer.OPCharChangePhotoRes res = param as LJDtPlayer.OPCharChangePhotoRes;
                       
                        SetHeadIcon(res.Res.NewIconId);
                    }

                    if (param is LJDtPlayerMe.OPVipChange)
                    {
                        LJDtPlayerMe.OPVipChange res = param as LJDtPlayerMe.OPVipChange;
                        // The rank is cast to int before SetVipLabel, where 0 hides the VIP
                        // background.
                        int vipRank = (int)res.Res.CharVipChange.VipRank;
                        SetVipLabel(vipRank);
                    }
                    if (param is LJDtPlayerMe.OPNewFriendRes)
                    {
                        ShowPoint();
                    }
                   
                    
                }
            }
        }

 

       
		 

        /// <summary>
        /// One callback serves both the player and the friends queries, so the data is sorted by
        /// type. FillData runs whenever player data is cached, even after a friends-only reply.
        /// </summary>
        private void OnDataQuery(LJData data)
        {
            if (data is LJDtPlayerMe)
            {
                this._playerMe = data as LJDtPlayerMe;
            }
            if (data is LJDtFriends)
            {
                this._firends = data as LJDtFriends;
            }
            if (_playerMe != null)
            {
                FillData();
            }
        }

        #endregion

        #region UI
        private void FillData()
        {
            // Requires _playerMe to be set; the null cachedTransform check covers replies that
            // arrive when the panel has no transform.
            if (cachedTransform == null) return;

            var iconId = _playerMe.HeadIconResId;
            var playerName = _playerMe.Name;
            var playerLv = _playerMe.Level.ToString();
            _labelTeamLevel.SetText(playerLv);
            _labelPlayerName.SetText(playerName);

            SetVipLabel((int) _playerMe.VipLevel);

            SetHeadIcon(iconId);
        }

        private void SetVipLabel(int vip)
        {
            _labelPlayerVip.SetText(vip.ToString());
            // The VIP background is hidden for level 0 and shown for any other level, such as 3.
            NGUITools.SetActiveSelf(_goVip, vip != 0);
        }

        private void SetHeadIcon(int iconId)
        {
            // The icon is set only when the id changes, so repeated fills keep the current image.
            if (curHeadIconId != iconId)
            {
                _imgHead.SetIcon(iconId);
                curHeadIconId = iconId;
            }
        }
        #endregion

        #region Event
        private void OnHeadBtnClick(object obj)
        {
            SendMessage(HeadBtnClickEvent);
        }

        private void OnChatBtnClick(object obj)
        {
            SendMessage(ChatBtnClickEvent);
        }

        private void OnFriendBtnClick(object obj)
        {
            LJMsgUIShow.MsgArg arg = new LJMsgUIShow.MsgArg();
            arg.IsModel = true;
            arg.IsCloseAuto = false; //isclose
            arg.IsShowBlurBg = true; //isblur
            LJGame.Instance.SendMessage(this, MsgTarget.UI, new LJMsgUIShow((int)LJUIDefine.PanelId.Friend, arg));
            // Clearing the flag lets OnUpdate hide the notice once no requests or rewards remain.
            _notiAddFriend = false;
        }

        #endregion

        #region OnData
        

        private void OnChatNoticeChange(object obj)
        {
            if (cachedTransform == null) return;
            _imgChatNotice.Visible = LJUIDataMain.Instance.GetNoticeTypeState(LJUIDataMain.NoticeType.HasNewChat);
        }

#endregion

        /// <summary>
        /// Also called from OnDataChange on a new-friend change; the flag keeps the dot on until
        /// the friend panel opens.
        /// </summary>
        public void ShowPoint()
        {
            _notiAddFriend = true;
            _imgFriendNotice.SetVisible(true);
        }
    }
}
