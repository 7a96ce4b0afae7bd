/*
 * Drives a four-tab friends panel: a friend list, recommended strangers, received gifts and
 * incoming friend requests, with a tab index of 0 to 3 selecting among them. IntialValues looks up
 * the widgets, hides all four groups, parses the per-level gift-claim limits and registers
 * OnDataChange with the data layer. OnPanelShow sends refreshing queries; OnDataQueryFirst caches
 * the friends and player data, may switch to the recommend tab, and fills the current tab. After
 * that, tab switches and data changes call LoadData, which queries only the current tab's list and
 * lets OnDataQuery and FillData rebuild that tab's scroll rows from scratch. Each row is backed by
 * a wrapper object whose list index is stored in its buttons' userData, so row i, wrapper i and
 * data entry i must stay aligned; OnUpdate keeps the notice badges and the close-animation
 * countdown running.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2.UI.Data;
using UnityEngine;
using Cymevel.Mercenary2.UI.Show.Widget;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// The panel's state lives in the fields below and is shared by the query callbacks, the fill
    /// methods and the button handlers; the data objects are only known after a query callback has
    /// delivered them.
    /// </summary>
    public class LJUIPanelFriend : LJUIPanel
    {
        /// <summary>
        /// Row name prefixes: each fill method looks a row up by this prefix plus its index, so row
        /// 2 of the friend list is found under "LJUIButtonMyFriendsAll2".
        /// </summary>
        const string _strFriendItem = "LJUIButtonMyFriendsAll";
        const string _strRecommendItem = "LJUIButtonRecommendAll";
        const string _strRewardItem = "LJUIButtonGetAll";
        const string _strRequestItem = "LJUIButtonApplyAll";
        /// <summary>
        /// Clip on the chat transform played when closing; its length sets the countdown that
        /// OnUpdate waits out before hiding the panel.
        /// </summary>
        const string CLOSE_ANIM_NAME = "Chat_AnimationBack";

        /// <summary>
        /// Roots of the four tab groups; the Find*Group methods search beneath them and each Fill
        /// method activates exactly one of them.
        /// </summary>
        GameObject _goFriend;
        GameObject _goRecommend;
        GameObject _goReward;
        GameObject _goRequest;

        /// <summary>
        /// One scroll list per tab; its rows are cleared and recreated on every fill.
        /// </summary>
        LJUIScrollist _scrollFriend;
        LJUIScrollist _scrollRecommend;
        LJUIScrollist _scrollReward;
        LJUIScrollist _scrollRequest;

        LJUITab _tabGroup;
        LJUIInput _inputSearch;

        LJUILabel _labelFriendInfo;     //好友数量
        /// <summary>
        /// Shows remaining gift claims against the level-based limit, as "remaining/limit".
        /// </summary>
        LJUILabel _labelRewardInfo;
        /// <summary>
        /// Shows the current friend count against FriendTopLimit, not the number of requests.
        /// </summary>
        LJUILabel _labelRequestInfo;
        /// <summary>
        /// Notice badges for the gift and request tabs, shown by OnUpdate whenever the matching
        /// list is non-empty.
        /// </summary>
        LJUIImage _imgNoticeReward;
        LJUIImage _imgNoticeRequest;

        LJUIButton _btnGetAllReward;
        LJUIButton _btnAcceptAll;
        LJUIButton _btnRefuseAll;
        LJUIButton _btnXTLAll;          //一键赠送

        /// <summary>
        /// Set by the query callbacks; stays null until the first friends query answers, and
        /// OnUpdate does nothing with the badges until then.
        /// </summary>
        LJDtFriends _dtFriend;
        /// <summary>
        /// Player data, used for the level that picks the gift-claim limit.
        /// </summary>
        LJDtPlayerMe _dtPlayer;

        /// <summary>
        /// Current tab: 0 friends, 1 recommend, 2 gifts, 3 requests; LoadData and FillData branch
        /// on these values and ignore any other.
        /// </summary>
        int _tabIndex;
        /// <summary>
        /// Last seen list counts, so badge visibility is only touched when a count changes; both
        /// start at 0 with the badges hidden, which matches an empty list.
        /// </summary>
        int _requestCount;
        int _rewardCount;

        /// <summary>
        /// Wrapper i backs scroll row i and the data list entry at index i; the button handlers
        /// index into these lists with the number held in userData.
        /// </summary>
        List<FriendWrapper> _friendWrapper = new List<FriendWrapper>();
        List<RecommendWrapper> _recommendWrapper = new List<RecommendWrapper>();
        List<RewardWrapper> _rewardWrapper = new List<RewardWrapper>();
        List<RequestWrapper> _requestWrapper = new List<RequestWrapper>();

        /// <summary>
        /// Claim-limit tiers in the order they appear in the game-master string; FillRewardGroup
        /// scans them in that order.
        /// </summary>
        List<RewardBase> _rewardBases = new List<RewardBase>();

        /// <summary>
        /// Close animation state: _isClosing starts the countdown in OnUpdate and _timer holds the
        /// seconds left.
        /// </summary>
        Animation _animPanel;
        bool _isClosing;
        float _timer;

        /// <summary>
        /// The id is passed straight to LJUIPanel.
        /// </summary>
        public LJUIPanelFriend(int id) : base(id)
        {
        }

        /// <summary>
        /// Order matters here: the group roots are found first because each Find*Group method
        /// searches under them, and the tab is selected before OnTabChange is attached, so that
        /// handler is not in place during this first selection.
        /// </summary>
        public override void IntialValues()
        {
            _goFriend = FindChild("LJUIFriendAll", this.cachedTransform).gameObject;
            _goRecommend = FindChild("LJUIRecommendAll", this.cachedTransform).gameObject;
            _goReward = FindChild("LJUIGetAll", this.cachedTransform).gameObject;
            _goRequest = FindChild("LJUIApplyAll", this.cachedTransform).gameObject;

            _scrollFriend = FindWidget<LJUIScrollist>("ScrollPanelMyFriends");
            _scrollRecommend = FindWidget<LJUIScrollist>("ScrollPanelRecommend");
            _scrollReward = FindWidget<LJUIScrollist>("ScrollPanelGet");
            _scrollRequest = FindWidget<LJUIScrollist>("ScrollPanelApply");

            _tabGroup = FindWidget<LJUITab>("LJUITab");

            _imgNoticeReward = FindWidget<LJUIImage>("LJUIImageNoticeAward");
            _imgNoticeRequest = FindWidget<LJUIImage>("LJUIImageNoticeApply");
            // Badges start hidden; OnUpdate turns them on once the lists hold entries.
            _imgNoticeReward.Visible = false;
            _imgNoticeRequest.Visible = false;

            Transform transChat = FindChild("LJUIChat", this.cachedTransform);
            // The close button and the close animation both belong to the "LJUIChat" part of the
            // panel.
            _animPanel = transChat.GetComponent<Animation>();
            LJUIButton btnClose = FindWidget<LJUIButton>("LJUIButtonChatOpen");
            btnClose.AddMsgHandler(OnClickBtnClose);

            _tabGroup.SelectTab(_tabIndex);
            _tabGroup.AddMsgHandler(OnTabChange);

            // All four groups stay hidden until a Fill method activates the one for the current
            // tab.
            NGUITools.SetActiveSelf(_goFriend, false);
            NGUITools.SetActiveSelf(_goRecommend, false);
            NGUITools.SetActiveSelf(_goReward, false);
            NGUITools.SetActiveSelf(_goRequest, false);

            // FriendAwardXdlNum holds comma-separated "level|limit" pairs, so "1|10,20|15" gives
            // two tiers, (1,10) and (20,15); an entry without a '|' or with a non-numeric part
            // makes this loop throw.
            string[] rewardStrings = LJUIUtils.Instance.GetGameMasterTab().FriendAwardXdlNum.Split(',');
            for (int i = 0; i < rewardStrings.Length; i++)
            {
                string[] one = rewardStrings[i].Split('|');
                RewardBase base1 = new RewardBase();
                base1.PlayerLevel = int.Parse(one[0]);
                base1.RewardLimitNum = int.Parse(one[1]);
                _rewardBases.Add(base1);
            }

            // Each group's widgets and button handlers are bound once here and reused by every
            // fill.
            FindFriendGroup();
            FindRecommendGroup();
            FindRewardGroup();
            FindRequestGroup();

            LJGame instance = LJGame.Instance;
            // OnDataChange stays registered for the panel's life; Destroy removes the same
            // handler, so the two calls must stay paired.
            instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(LJDataGlobal.IdDtFriends, OnDataChange));
        }

        /// <summary>
        /// Binds the friend-count label and the send-to-all button of the friends tab.
        /// </summary>
        void FindFriendGroup()
        {
            _labelFriendInfo = FindWidget<LJUILabel>("LJUILabelFriendNumber", _goFriend.transform);
            _btnXTLAll = FindWidget<LJUIButton>("LJUIButtonAllSendPhy", _goFriend.transform);
            _btnXTLAll.AddMsgHandler(OnClickBtnFriendAllXTL);
        }

        /// <summary>
        /// The search and refresh buttons are kept only in locals; after their handlers are
        /// attached nothing else on this panel refers to them.
        /// </summary>
        void FindRecommendGroup()
        {
            _inputSearch = FindWidget<LJUIInput>("LJUIInputNameID", _goRecommend.transform);
            LJUIButton _btnSearch = FindWidget<LJUIButton>("LJUIButtonSearch", _goRecommend.transform);
            LJUIButton _btnRefresh = FindWidget<LJUIButton>("LJUIButtonReset", _goRecommend.transform);
            _btnSearch.AddMsgHandler(OnClickBtnRecommendSearch);
            _btnRefresh.AddMsgHandler(OnClickBtnRecommendRefresh);
        }

        /// <summary>
        /// Binds the claim-count label and the claim-all button of the gifts tab.
        /// </summary>
        void FindRewardGroup()
        {
            _labelRewardInfo = FindWidget<LJUILabel>("LJUILabelGetNumber", _goReward.transform);
            _btnGetAllReward = FindWidget<LJUIButton>("LJUIButtonGetAllReward", _goReward.transform);
            _btnGetAllReward.AddMsgHandler(OnClickBtnRewardGetAll);
        }

        /// <summary>
        /// Binds the friend-count label and the accept-all and refuse-all buttons of the requests
        /// tab.
        /// </summary>
        void FindRequestGroup()
        {
            _labelRequestInfo = FindWidget<LJUILabel>("LJUILabelApplyNumber", _goRequest.transform);

            _btnRefuseAll = FindWidget<LJUIButton>("LJUIButtonRefuseAll", _goRequest.transform);
            _btnAcceptAll = FindWidget<LJUIButton>("LJUIButtonAcceptAll", _goRequest.transform);

            _btnRefuseAll.AddMsgHandler(OnClickBtnRequestRefuseAll);
            _btnAcceptAll.AddMsgHandler(OnClickBtnRequestAccpetAll);
        }

        /// <summary>
        /// Sends five refreshing queries each time the panel is shown. The player, friends and
        /// recommends queries report to OnDataQueryFirst, which fills once enough has arrived; the
        /// gift and request queries pass no callback, so their lists only refresh inside the data
        /// object, and OnUpdate picks up their counts for the badges.
        /// </summary>
        public override void OnPanelShow()
        {
            LJGame instance = LJGame.Instance;
            instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtPlayerMe, OnDataQueryFirst, new LJDtPlayer.QPBase()));

            LJDtFriends.QPFriends friend = new LJDtFriends.QPFriends();
            friend.Refresh = true;
            instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtFriends, OnDataQueryFirst, friend));

            LJDtFriends.QPRecommends recommand = new LJDtFriends.QPRecommends();
            recommand.Refresh = true;
            instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtFriends, OnDataQueryFirst, recommand));

            LJDtFriends.QPRewards reward = new LJDtFriends.QPRewards();
            reward.Refresh = true;
            instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtFriends, null, reward));

            LJDtFriends.QPRequests request = new LJDtFriends.QPRequests();
            request.Refresh = true;
            instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtFriends, null, request));

        }

        /// <summary>
        /// Runs every frame: first the close countdown, then the badge updates, which need the
        /// friends data.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();

            // OnClickBtnClose sets _timer to the clip length; with a 0.5 second clip the countdown
            // ends after about 30 frames at 60 fps, after which input is re-enabled and the panel
            // hidden.
            if (_isClosing)
            {
                _timer -= Time.deltaTime;
                if (_timer <= 0.0f)
                {
                    LJUIUtils.Instance.EnableUI();
                    LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.ID_SHOW_FRIEND);
                }
            }

            // Until a query callback has set the friends data there are no counts to compare.
            if (_dtFriend == null)
                return;

            // A null list is skipped; a count change from 3 to 0 hides the badge, from 0 to 2
            // shows it.
            if (_dtFriend.Requests != null && _requestCount != _dtFriend.Requests.Count)
            {
                _requestCount = _dtFriend.Requests.Count;
                _imgNoticeRequest.Visible = (_requestCount > 0);
            }

            if (_dtFriend.Rewards != null && _rewardCount != _dtFriend.Rewards.Count)
            {
                _rewardCount = _dtFriend.Rewards.Count;
                _imgNoticeReward.Visible = (_rewardCount > 0);
            }
        }

        /// <summary>
        /// While the panel's scaling is still running this only sets delayDestroy and returns, so
        /// none of the release steps below run on this call.
        /// </summary>
        public override void Destroy()
        {
            if (!this.isScaleDone)
            {
                delayDestroy = true;
                return;
            }


            LJGame instance = LJGame.Instance;
            // Removes the handler added in IntialValues, using the same method so the data layer
            // can match it.
            instance.SendMessage(this, MsgTarget.Data, new LJMsgDtDelChangeHandler(LJDataGlobal.IdDtFriends, OnDataChange));

            _goFriend = null;
            _goRecommend = null;
            _goReward = null;
            _goRequest = null;

            _scrollFriend = null;
            _scrollRecommend = null;
            _scrollReward = null;
            _scrollRequest = null;

            _tabGroup = null;
            _inputSearch = null;

            _labelFriendInfo = null;
            _labelRewardInfo = null;
            _labelRequestInfo = null;

            // Only the image widgets get Destroy called; the other widget fields are just dropped.
            if (_imgNoticeReward != null)
            {
                _imgNoticeReward.Destroy();
                _imgNoticeReward = null;
            }

            if (_imgNoticeRequest != null)
            {
                _imgNoticeRequest.Destroy();
                _imgNoticeRequest = null;
            }

            _btnGetAllReward = null;
            _btnAcceptAll = null;
            _btnRefuseAll = null;

            // Each wrapper releases its own images before its list is cleared and nulled; after
            // this the fill methods have no lists to work with, so nothing may fill the panel once
            // Destroy has run.
            if (_friendWrapper != null)
            {
                for (int i = 0; i < _friendWrapper.Count; i++)
                {
                    _friendWrapper[i].Release();
                }

                _friendWrapper.Clear();
                _friendWrapper = null;
            }

            if (_recommendWrapper != null)
            {
                for (int i = 0; i < _recommendWrapper.Count; i++)
                {
                    _recommendWrapper[i].Release();
                }

                _recommendWrapper.Clear();
                _recommendWrapper = null;
            }

            if (_rewardWrapper != null)
            {
                for (int i = 0; i < _rewardWrapper.Count; i++)
                {
                    _rewardWrapper[i].Release();
                }

                _rewardWrapper.Clear();
                _rewardWrapper = null;
            }

            if (_requestWrapper != null)
            {
                for (int i = 0; i < _requestWrapper.Count; i++)
                {
                    _requestWrapper[i].Release();
                }

                _requestWrapper.Clear();
                _requestWrapper = null;
            }

            _dtFriend = null;
            _dtPlayer = null;

            // The base class is destroyed last, after this panel has let go of its widgets and
            // data.
            base.Destroy();
        }

        /// <summary>
        /// Queries only the list the current tab shows, without Refresh, and routes the answer to
        /// OnDataQuery, which fills that tab; a tab index outside 0–3 sends nothing.
        /// </summary>
        void LoadData()
        {
            LJGame instance = LJGame.Instance;

            if (_tabIndex == 0)
            {
                LJDtFriends.QPFriends friend = new LJDtFriends.QPFriends();
                instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtFriends, OnDataQuery, friend));
            }

            if (_tabIndex == 1)
            {
                LJDtFriends.QPRecommends recommend = new LJDtFriends.QPRecommends();
                instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtFriends, OnDataQuery, recommend));
            }

            if (_tabIndex == 2)
            {
                LJDtFriends.QPRewards reward = new LJDtFriends.QPRewards();
                instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtFriends, OnDataQuery, reward));
            }

            if (_tabIndex == 3)
            {
                LJDtFriends.QPRequests request = new LJDtFriends.QPRequests();
                instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtFriends, OnDataQuery, request));
            }

        }

        /// <summary>
        /// Reacts to operations completed on the friends data. A null cachedTransform means the
        /// panel is gone, so nothing is done; other data types are ignored.
        /// </summary>
        void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
        {
            if (this.cachedTransform == null)
                return;

            if (data is LJDtFriends)
            {
                // LoadData runs once per change entry, so three entries in one change send three
                // queries for the current tab; each entry may also show one message.
                for (int i = 0; i < changeParams.Count; i++)
                {
                    LoadData();

                    LJDtOperationParam param = changeParams[i];

                    if (param is LJDtFriends.OPGivePresentRes)
                    {
                        // The success message gets FriendPresentXdl from the game-master table as
                        // its argument.
                        int value = LJUIUtils.Instance.GetGameMasterTab().FriendPresentXdl;
                        LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.SEND_PHY_SUCCESS, value.ToString());
                    }

                    if (param is LJDtFriends.OPGetOneRewardRes || param is LJDtFriends.OPGetAllRewardRes)
                    {
                        LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.GET_REWARD, string.Empty);
                    }

                    // For a single request only an accept shows a message; a refusal stays silent.
                    if (param is LJDtFriends.OPOperateOneRequestsRes)
                    {
                        LJDtFriends.OPOperateOneRequestsRes operate = param as LJDtFriends.OPOperateOneRequestsRes;
                        if (operate.Res.RequestOpt == LJFriendRequestOpt.Accept)
                        {
                            LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.APPLY_ACCEPT, string.Empty);
                        }
                    }
                    // After accepting all requests, the message depends on whether the request
                    // list is now empty; both variants get ProcessCount as their argument, and
                    // this branch reads _dtFriend, set by an earlier query callback.
                    if (param is LJDtFriends.OPOperateAllRequestsRes)
                    {
                        LJDtFriends.OPOperateAllRequestsRes operate = param as LJDtFriends.OPOperateAllRequestsRes;
                        if (operate.Res.RequestOpt == LJFriendRequestOpt.Accept)
                        {
                            if (_dtFriend.Requests.Count == 0)
                            {
                                //已经添加其所有好友
                                LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.ALL_APPLY_ACCEPT_NONE, operate.ProcessCount.ToString());
                            }
                            else
                            {
                                //成功添加%d名侠客为好友 SuccessAddToFriend
                                LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.ALL_APPLY_ACCEPT_SUCCESS, operate.ProcessCount.ToString());
                            }
                        }
                    }

                    // A friend request sent from the player info panel reports success here.
                    if (param is LJDtFriends.OPAskFriendRes)
                    {
                        LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.ASK_FRIEND_SUCCESS, string.Empty);
                    }

                    // The send-to-all result shows the same string the friend rows use once a gift
                    // has been sent.
                    if (param is LJDtFriends.OPGiveAllPresentRes)
                    {
                        LJUIUtils.Instance.ShowTipInfo(LJUIUtils.Instance.GetString("SendPhyYet"));
                    }
                }
            }
        }

        /// <summary>
        /// Stores whichever data object arrived, by type. Since player, friends and recommends all
        /// report here, FillData can run more than once, on each callback after both objects and
        /// both lists are present.
        /// </summary>
        void OnDataQueryFirst(LJData data)
        {
            if (data is LJDtFriends)
            {
                _dtFriend = data as LJDtFriends;
            }

            if (data is LJDtPlayerMe)
            {
                _dtPlayer = data as LJDtPlayerMe;
            }

            if (_dtFriend != null && _dtPlayer != null && _dtFriend.Friends != null && _dtFriend.Recommends != null)
            {
                // With no friends the panel opens on the recommend tab; _tabIndex is set before
                // SelectTab, so if OnTabChange fires it sees the same index and does not reload.
                if (_dtFriend.Friends.Count == 0)
                {
                    _tabIndex = 1;
                    _tabGroup.SelectTab(_tabIndex);
                }

                FillData();
            }
        }

        /// <summary>
        /// Same caching as OnDataQueryFirst, but it fills as soon as both data objects exist; the
        /// fill methods then read the current tab's list directly.
        /// </summary>
        void OnDataQuery(LJData data)
        {
            if (data is LJDtFriends)
            {
                _dtFriend = data as LJDtFriends;
            }

            if (data is LJDtPlayerMe)
            {
                _dtPlayer = data as LJDtPlayerMe;
            }

            if (_dtFriend != null && _dtPlayer != null)
            {
                FillData();
            }
        }

        /// <summary>
        /// Fills only the group for the current tab; any index outside 0–3 fills nothing.
        /// </summary>
        void FillData()
        {
            if (_tabIndex == 0)
            {
                FillFriendGroup();
            }

            if (_tabIndex == 1)
            {
                FillRecommendGroup();
            }

            if (_tabIndex == 2)
            {
                FillRewardGroup();
            }

            if (_tabIndex == 3)
            {
                FillRequestGroup();
            }
        }

        /// <summary>
        /// Rebuilds the friends tab: activates its group, clears rows and wrappers, writes
        /// "count/limit" (12 friends with a limit of 50 gives "12/50"), creates one row per friend,
        /// sorts the friend list in place and writes entry i into wrapper i.
        /// </summary>
        void FillFriendGroup()
        {
            LJUIScrollist scroll = _scrollFriend;
            string item = _strFriendItem;
            int num = _dtFriend.Friends.Count;
            int limit = LJUIUtils.Instance.GetGameMasterTab().FriendTopLimit;

            UIUtils.SetActive(_goFriend, true);
            UIUtils.SetActive(_goRecommend, false);
            UIUtils.SetActive(_goReward, false);
            UIUtils.SetActive(_goRequest, false);

            // The old wrappers are dropped here without Release, which only Destroy calls.
            _friendWrapper.Clear();
            scroll.ClearItem();

            string strNumber = string.Format("{0}/{1}", num, limit);
            _labelFriendInfo.SetText(strNumber);

            if (num > 0)
            {
                scroll.ClearItem();
                scroll.CreateItems(num, item);
                for (int i = 0; i < num; i++)
                {
                    FriendWrapper wrapper = new FriendWrapper();
                    // Row name plus index, for example "LJUIButtonMyFriendsAll3", matching the
                    // name the scroll list gives its rows.
                    string itemPrefix = item + i;
                    wrapper.Go = FindChild(itemPrefix, this.cachedTransform).gameObject;
                    wrapper.ImgIcon = scroll.FindWidget<LJUIImage>(itemPrefix, "LJUIImageHeroIcon");
                    wrapper.ImgSide = scroll.FindWidget<LJUIImage>(itemPrefix, "LJUIImageQualityGray");
                    wrapper.ImgActive = scroll.FindWidget<LJUIImage>(itemPrefix, "LJUIImageLineActivate");
                    wrapper.ImgNormal = scroll.FindWidget<LJUIImage>(itemPrefix, "LJUIImageLineNormal");
                    wrapper.LabLevel = scroll.FindWidget<LJUILabel>(itemPrefix, "LJUILabelLevelInfo");
                    wrapper.LabName = scroll.FindWidget<LJUILabel>(itemPrefix, "LJUILabelArmyName");
                    wrapper.LabOnlineState = scroll.FindWidget<LJUILabel>(itemPrefix, "LJUILabelTimeStatus");
                    wrapper.BtnSend = scroll.FindWidget<LJUIButton>(itemPrefix, "LJUIButtonSendPower");
                    _friendWrapper.Add(wrapper);

                    // The index stored in userData is how the send and row handlers find this
                    // wrapper later.
                    wrapper.BtnSend.userData = i.ToString();
                    wrapper.BtnSend.AddMsgHandler(OnClickBtnFriendXTL);

                    // The row's own button shares the row's name; clicking it opens the friend
                    // operation panel for this friend.
                    LJUIButton btn = scroll.FindWidget<LJUIButton>(itemPrefix, _strFriendItem + i);
                    btn.userData = i.ToString();
                    btn.AddMsgHandler(OnClickBtnFriendOpt);
                }

                //Sort
                _dtFriend.Friends.Sort(new Comparison<LJCharFriendInfo>(Compare));

                for (int i = 0; i < _friendWrapper.Count; ++i)
                {
                    LJCharFriendInfo info = _dtFriend.Friends[i];
                    // Any non-zero VipRank gets the VIP frame.
                    bool isVip = (info.VipRank == 0 ? false : true);
                    _friendWrapper[i].FillData(info.CharId, info.Name, info.Level, info.Icon, info.OnlineType, isVip, info.IsSend);
                }
                scroll.RefreshLayout();
            }

            // Send-to-all is enabled if at least one friend has not been sent a gift yet; with no
            // friends the loop finds none and the button is disabled.
            bool hasCanSend = false;
            for (int i = 0; i < _friendWrapper.Count; ++i)
            {
                FriendWrapper wrapper = _friendWrapper[i];
                if (!wrapper.IsSend)
                {
                    hasCanSend = true;
                    break;
                }
            }
            _btnXTLAll.SetEnable(hasCanSend);
        }

        /// <summary>
        /// Orders friends by OnlineType, higher enum values first: returning -1 when item1's value
        /// is greater puts it earlier, and equal values compare as 0.
        /// </summary>
        int Compare(LJCharFriendInfo item1, LJCharFriendInfo item2)
        {
            if (item1.OnlineType > item2.OnlineType)
            {
                return -1;
            }
            else if (item1.OnlineType < item2.OnlineType)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Rebuilds the recommend tab the same way as the friends tab and sets the search field's
        /// placeholder text; this is the only group that also resets the scroll position to the
        /// start before layout.
        /// </summary>
        void FillRecommendGroup()
        {
            LJUIScrollist scroll = _scrollRecommend;
            string item = _strRecommendItem;
            int num = _dtFriend.Recommends.Count;
            string txtInit = LJUIUtils.Instance.GetString("InputID");
            _inputSearch.SetDefaultText(txtInit);

            UIUtils.SetActive(_goFriend, false);
            UIUtils.SetActive(_goRecommend, true);
            UIUtils.SetActive(_goReward, false);
            UIUtils.SetActive(_goRequest, false);

            _recommendWrapper.Clear();
            scroll.ClearItem();

            if (num > 0)
            {
                // Each row's apply button opens the player info panel for that stranger.
                scroll.CreateItems(num, item);
                for (int i = 0; i < num; i++)
                {
                    RecommendWrapper wrapper = new RecommendWrapper();
                    string itemPrefix = item + i;
                    wrapper.Go = FindChild(itemPrefix, this.cachedTransform).gameObject;
                    wrapper.ImgIcon = scroll.FindWidget<LJUIImage>(itemPrefix, "LJUIImageHeroIcon");
                    wrapper.ImgSide = scroll.FindWidget<LJUIImage>(itemPrefix, "LJUIImageQualityGray");
                    wrapper.LabName = scroll.FindWidget<LJUILabel>(itemPrefix, "LJUILabelArmyName");
                    wrapper.LabLevel = scroll.FindWidget<LJUILabel>(itemPrefix, "LJUILabelLevelInfo");
                    wrapper.LabArenaRank = scroll.FindWidget<LJUILabel>(itemPrefix, "LJUILabelArenaRank");
                    _recommendWrapper.Add(wrapper);

                    LJUIButton btn = scroll.FindWidget<LJUIButton>(itemPrefix, "LJUIButtonSendApply");
                    btn.userData = i.ToString();
                    btn.AddMsgHandler(OnClickBtnRecommendAsk);
                }

                for (int i = 0; i < _recommendWrapper.Count; i++)
                {
                    RecommendWrapper wrapper = _recommendWrapper[i];
                    LJStrangersInfo info = _dtFriend.Recommends[i];

                    // Any non-zero VipRank gets the VIP frame.
                    bool isVip = (info.VipRank == 0 ? false : true);
                    wrapper.FillData(info.CharId, info.Name, info.Level, info.ArenaRank, info.Icon, isVip);
                }

                scroll.ResetPosition();
                scroll.RefreshLayout();
            }
        }

        /// <summary>
        /// Rebuilds the gifts tab: picks the claim limit for the player's level, writes
        /// "remaining/limit", creates one row per gift and enables claim-all when there is
        /// something to claim.
        /// </summary>
        void FillRewardGroup()
        {
            LJUIScrollist scroll = _scrollReward;
            string item = _strRewardItem;
            int num = _dtFriend.Rewards.Count;
            int remandRewardNum = _dtFriend.RemainRewardNum;

            // The last tier in string order whose level the player has reached wins; with tiers
            // (1,10) and (20,15) a level 25 player gets 15, a level 5 player 10, and a level below
            // every tier leaves the limit at 0.
            int limit = 0;
            for (int i = 0; i < _rewardBases.Count; i++)
            {
                RewardBase _base = _rewardBases[i];
                if (_dtPlayer.Level >= _base.PlayerLevel)
                {
                    limit = _base.RewardLimitNum;
                }
            }

            UIUtils.SetActive(_goFriend, false);
            UIUtils.SetActive(_goRecommend, false);
            UIUtils.SetActive(_goReward, true);
            UIUtils.SetActive(_goRequest, false);

            _rewardWrapper.Clear();
            scroll.ClearItem();

            // With 3 claims left and a limit of 15 the label reads "3/15".
            string strNumber = string.Format("{0}/{1}", remandRewardNum, limit);
            _labelRewardInfo.SetText(strNumber);

            if (num > 0)
            {
                scroll.CreateItems(num, item);
                for (int i = 0; i < num; i++)
                {
                    RewardWrapper wrapper = new RewardWrapper();
                    string itemPrefix = item + i;
                    wrapper.Go = FindChild(itemPrefix, this.cachedTransform).gameObject;
                    wrapper.ImgIcon = scroll.FindWidget<LJUIImage>(itemPrefix, "LJUIImageHeroIcon");
                    wrapper.ImgSide = scroll.FindWidget<LJUIImage>(itemPrefix, "LJUIImageQualityGray");
                    wrapper.ImgMoney = scroll.FindWidget<LJUIImage>(itemPrefix, "LJUIImageAwardCoin");
                    wrapper.LabLevel = scroll.FindWidget<LJUILabel>(itemPrefix, "LJUILabelLevelInfo");
                    wrapper.LabName = scroll.FindWidget<LJUILabel>(itemPrefix, "LJUILabelArmyName");
                    wrapper.LabRewardDesc = scroll.FindWidget<LJUILabel>(itemPrefix, "LJUILabelSendStatus");
                    wrapper.LabRewardNum = scroll.FindWidget<LJUILabel>(itemPrefix, "LJUILabelAwardNum");
                    wrapper.LabRewardTime = scroll.FindWidget<LJUILabel>(itemPrefix, "LJUILabelSendTimeStatus");
                    _rewardWrapper.Add(wrapper);

                    LJUIButton btn = scroll.FindWidget<LJUIButton>(itemPrefix, "LJUIButtonGetPower");
                    btn.userData = i.ToString();
                    // Every rebuild re-enables the row button, since OnClickBtnRewardGetOne
                    // disables it on click.
                    btn.SetEnable(true);
                    btn.AddMsgHandler(OnClickBtnRewardGetOne);
                }

                for (int i = 0; i < _rewardWrapper.Count; i++)
                {
                    RewardWrapper wrapper = _rewardWrapper[i];
                    LJFriendAwardInfo info = _dtFriend.Rewards[i];

                    bool isVip = (info.VipRank == 0 ? false : true);
                    wrapper.FillData(info.CharId, info.Name, info.Level, info.Icon, isVip, info.MoneyType, info.MoneyNum);
                }

                scroll.RefreshLayout();
            }

            // Claim-all needs both a gift in the list and claims left; with 5 gifts but 0
            // remaining it stays disabled.
            bool btnEnable = (num > 0 && remandRewardNum > 0);
            _btnGetAllReward.SetEnable(btnEnable);
        }

        /// <summary>
        /// Rebuilds the requests tab; its label shows the friend count against FriendTopLimit, and
        /// the accept-all and refuse-all buttons are enabled only while requests exist.
        /// </summary>
        void FillRequestGroup()
        {

            LJUIScrollist scroll = _scrollRequest;
            string item = _strRequestItem;
            int num = _dtFriend.Requests.Count;
            int limit = LJUIUtils.Instance.GetGameMasterTab().FriendTopLimit;

            UIUtils.SetActive(_goFriend, false);
            UIUtils.SetActive(_goRecommend, false);
            UIUtils.SetActive(_goReward, false);
            UIUtils.SetActive(_goRequest, true);

            _requestWrapper.Clear();
            scroll.ClearItem();

            string strNumber = string.Format("{0}/{1}", _dtFriend.Friends.Count, limit);
            _labelRequestInfo.SetText(strNumber);

            if (num > 0)
            {
                scroll.CreateItems(num, item);
                for (int i = 0; i < num; i++)
                {
                    RequestWrapper wrapper = new RequestWrapper();
                    string itemPrefix = item + i;
                    wrapper.Go = FindChild(itemPrefix, this.cachedTransform).gameObject;
                    wrapper.ImgIcon = scroll.FindWidget<LJUIImage>(itemPrefix, "LJUIImageHeroIcon");
                    wrapper.ImgSide = scroll.FindWidget<LJUIImage>(itemPrefix, "LJUIImageQualityGray");
                    wrapper.LabLevel = scroll.FindWidget<LJUILabel>(itemPrefix, "LJUILabelLevelInfo");
                    wrapper.LabName = scroll.FindWidget<LJUILabel>(itemPrefix, "LJUILabelArmyName");
                    wrapper.LabArenaRank = scroll.FindWidget<LJUILabel>(itemPrefix, "LJUILabelApplyRanks");
                    _requestWrapper.Add(wrapper);

                    // Each row's check button opens the request detail panel, which receives the
                    // request message as well.
                    LJUIButton btn = scroll.FindWidget<LJUIButton>(itemPrefix, "LJUIButtonCheck");
                    btn.userData = i.ToString();
                    btn.AddMsgHandler(OnClickBtnRequestOpt);
                }

                for (int i = 0; i < _requestWrapper.Count; i++)
                {
                    RequestWrapper wrapper = _requestWrapper[i];
                    LJFriendRequestInfo info = _dtFriend.Requests[i];

                    // Any non-zero VipRank gets the VIP frame.
                    bool isVip = (info.VipRank == 0 ? false : true);
                    wrapper.FillData(info.CharId, info.Name, info.Message, info.Level, info.ArenaRank, info.Icon, isVip);
                }

                scroll.RefreshLayout();
            }

            _btnAcceptAll.SetEnable(num > 0);
            _btnRefuseAll.SetEnable(num > 0);
        }

        /// <summary>
        /// Reloads only when the selected index really changed; the new data reaches the panel
        /// through OnDataQuery, which then fills the tab.
        /// </summary>
        void OnTabChange(object obj)
        {
            LJUITab tab = (LJUITab)obj;
            int index = tab.GetSelectedIndex();
            if (_tabIndex != index)
            {
                _tabIndex = index;
                LoadData();
            }
        }

        /// <summary>
        /// Without the close clip the panel hides at once; otherwise UI input is disabled, the
        /// countdown starts at the clip's length and the clip plays, and OnUpdate re-enables input
        /// and hides the panel when the countdown ends.
        /// </summary>
        void OnClickBtnClose(object obj)
        {
            AnimationClip clip = _animPanel.GetClip(CLOSE_ANIM_NAME);
            if (clip == null)
            {
                LJUIUtils.Instance.HidePanel((byte)LJUIDefine.PanelId.ID_SHOW_FRIEND);
                return;
            }
            LJUIUtils.Instance.DisableUI();

            _isClosing = true;
            _timer = clip.length;
            // Stopping first makes the close clip start fresh even if another clip is playing.
            _animPanel.Stop();
            _animPanel.Play(CLOSE_ANIM_NAME);
        }
        /// <summary>
        /// Asks the data layer to send a gift to every friend; the outcome comes back through
        /// OnDataChange.
        /// </summary>
        void OnClickBtnFriendAllXTL(object obj)
        {
            LJDtFriends.OPGiveAllPresent opt = new LJDtFriends.OPGiveAllPresent();
            LJGame instance = LJGame.Instance;
            instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtFriends, opt));
        }

        /// <summary>
        /// Turns the row index from userData back into a wrapper index, highlights that row and
        /// hands the friend's identity to the operation panel through the LJUIDataFriend singleton;
        /// the fields must be set before ShowPanel opens the panel that reads them.
        /// </summary>
        void OnClickBtnFriendOpt(object obj)
        {
            LJUIButton btn = obj as LJUIButton;
            int index = int.Parse(btn.userData);
            SetSelectFriend(index);

            LJUIDataFriend.Instance.CharId = _friendWrapper[index].CharId;
            LJUIDataFriend.Instance.Name = _friendWrapper[index].Name;
            LJUIDataFriend.Instance.IsVip = _friendWrapper[index].IsVip;
            LJUIDataFriend.Instance.Level = _friendWrapper[index].Level;
            LJUIDataFriend.Instance.IconId = _friendWrapper[index].IconId;
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.ID_SHOW_FRIEND_OPERATION, true, true);
        }

        /// <summary>
        /// Sends a gift to one friend by CharId; the reloaded row then shows the button as already
        /// sent.
        /// </summary>
        void OnClickBtnFriendXTL(object obj)
        {
            LJUIButton btn = obj as LJUIButton;
            int index = int.Parse(btn.userData);
            SetSelectFriend(index);

            LJDtFriends.OPGivePresent opt = new LJDtFriends.OPGivePresent();
            opt.CharId = _friendWrapper[index].CharId;
            LJGame instance = LJGame.Instance;
            instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtFriends, opt));
        }

        /// <summary>
        /// An empty field shows the INPUT_ID message and sends nothing; otherwise the raw text goes
        /// out as SearchId and the result arrives through OnDataChange.
        /// </summary>
        void OnClickBtnRecommendSearch(object obj)
        {
            if (string.IsNullOrEmpty(_inputSearch.GetText()))
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.INPUT_ID, string.Empty);
                return;
            }

            LJDtFriends.OPSearchFriend opt = new LJDtFriends.OPSearchFriend();
            opt.SearchId = _inputSearch.GetText();
            LJGame instance = LJGame.Instance;
            instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtFriends, opt));
        }

        /// <summary>
        /// Checks the friend limit before opening anything: with 50 friends and a limit of 50 the
        /// FRIEND_LIST_FULL message shows and no panel opens; otherwise the stranger's identity is
        /// handed to the player info panel.
        /// </summary>
        void OnClickBtnRecommendAsk(object obj)
        {
            LJUIButton btn = obj as LJUIButton;
            int index = int.Parse(btn.userData);
            SetSelectFriend(index);

            int limit = LJUIUtils.Instance.GetGameMasterTab().FriendTopLimit;
            if (_dtFriend.Friends.Count >= limit)
            {
                LJUIUtils.Instance.ShowUIErrorInfo((int)Cymevel.Mercenary2.UI.Data.LJUIErrorID.FRIEND_LIST_FULL, string.Empty);
                return;
            }

            LJUIDataFriend.Instance.CharId = _recommendWrapper[index].CharId;
            LJUIDataFriend.Instance.Name = _recommendWrapper[index].Name;
            LJUIDataFriend.Instance.IsVip = _recommendWrapper[index].IsVip;
            LJUIDataFriend.Instance.Level = _recommendWrapper[index].Level;
            LJUIDataFriend.Instance.IconId = _recommendWrapper[index].IconId;
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.ID_SHOW_FRIEND_PLAYER_INFO, true, true);
        }

        /// <summary>
        /// Forces a fresh recommend list and routes the answer to OnDataQuery, which fills whatever
        /// tab is current.
        /// </summary>
        void OnClickBtnRecommendRefresh(object obj)
        {
            LJDtFriends.QPRecommends opt = new LJDtFriends.QPRecommends();
            opt.Refresh = true;

            LJGame instance = LJGame.Instance;
            instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtFriends, OnDataQuery, opt));
        }

        /// <summary>
        /// Disables the clicked button at once so the same gift is not claimed twice before the
        /// reload; the request names the sender by CharId plus the MoneyType of the gift.
        /// </summary>
        void OnClickBtnRewardGetOne(object obj)
        {
            LJUIButton btn = obj as LJUIButton;
            int index = int.Parse(btn.userData);
            btn.SetEnable(false);

            LJDtFriends.OPGetOneReward opt = new LJDtFriends.OPGetOneReward();
            opt.CharId = _rewardWrapper[index].CharId;
            opt.MoneyType = _rewardWrapper[index].MoneyType;

            LJGame instance = LJGame.Instance;
            instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtFriends, opt));
        }

        /// <summary>
        /// Claims every gift in one operation; the reload and message come through OnDataChange.
        /// </summary>
        void OnClickBtnRewardGetAll(object obj)
        {
            LJDtFriends.OPGetAllReward opt = new LJDtFriends.OPGetAllReward();
            LJGame instance = LJGame.Instance;
            instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtFriends, opt));
        }

        /// <summary>
        /// Hands the requester's identity and message to the request detail panel through the
        /// LJUIDataFriend singleton before opening it.
        /// </summary>
        void OnClickBtnRequestOpt(object obj)
        {
            LJUIButton btn = obj as LJUIButton;
            int index = int.Parse(btn.userData);

            LJUIDataFriend.Instance.CharId = _requestWrapper[index].CharId;
            LJUIDataFriend.Instance.Name = _requestWrapper[index].Name;
            LJUIDataFriend.Instance.IsVip = _requestWrapper[index].IsVip;
            LJUIDataFriend.Instance.Level = _requestWrapper[index].Level;
            LJUIDataFriend.Instance.IconId = _requestWrapper[index].IconId;
            LJUIDataFriend.Instance.Msg = _requestWrapper[index].Msg;
            LJUIUtils.Instance.ShowPanel((byte)LJUIDefine.PanelId.ID_SHOW_FRIEND_APPLY_INFO, true, true);
        }

        /// <summary>
        /// Accepting all requests needs no confirmation; refusing all does.
        /// </summary>
        void OnClickBtnRequestAccpetAll(object obj)
        {
            LJDtFriends.OPOperateAllRequests opt = new LJDtFriends.OPOperateAllRequests();
            opt.RequestOpt = LJFriendRequestOpt.Accept;
            LJGame instance = LJGame.Instance;
            instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtFriends, opt));
        }

        /// <summary>
        /// Shows a yes/no dialog; the callback reads the choice from LJUIDataDialog.Instance rather
        /// than from its data argument, and only Ok sends the refuse-all operation.
        /// </summary>
        void OnClickBtnRequestRefuseAll(object obj)
        {
            string tip = LJUIUtils.Instance.GetString("SureToDeleteAllApply");
            string ok = LJUIUtils.Instance.GetString("Yes");
            string cancel = LJUIUtils.Instance.GetString("No");
            LJUIUtils.Instance.ShowUIDialogYesNo(tip, ok, cancel, delegate(object data)
            {
                if (LJUIDataDialog.Instance.operate == OperateType.Ok)
                {
                    LJDtFriends.OPOperateAllRequests opt = new LJDtFriends.OPOperateAllRequests();
                    opt.RequestOpt = LJFriendRequestOpt.Refuse;
                    LJGame instance = LJGame.Instance;
                    instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(LJDataGlobal.IdDtFriends, opt));
                }
            });
        }


        /// <summary>
        /// Highlights the row at index and clears every other row in the friend list; an index with
        /// no matching row leaves all rows unselected.
        /// </summary>
        void SetSelectFriend(int index)
        {
            for (int i = 0; i < _friendWrapper.Count; i++)
            {
                if (i == index)
                {
                    _friendWrapper[i].SetSelect(true);
                }
                else
                {
                    _friendWrapper[i].SetSelect(false);
                }
            }
        }

        /// <summary>
        /// One friend row: its widgets plus a copy of the friend's identity, which the row handlers
        /// read after the data list may have been sorted again.
        /// </summary>
        class FriendWrapper
        {
            public GameObject Go;
            public LJUIImage ImgIcon;
            public LJUIImage ImgSide;
            public LJUIImage ImgActive;
            public LJUIImage ImgNormal;
            public LJUILabel LabName;
            public LJUILabel LabLevel;
            public LJUILabel LabOnlineState;
            public LJUIButton BtnSend;
            public string CharId;
            public string Name;
            public int Level;
            public int IconId;
            public bool IsVip;
            public bool IsSend;

            /// <summary>
            /// Copies the identity fields, then sets the texts, icon and frame. The online label is
            /// only written for Online and Leave, so any other value keeps the earlier text; a
            /// friend already sent a gift gets a disabled button with the "SendPhyYet" text. Every
            /// fill ends with the row shown unselected.
            /// </summary>
            public void FillData(string charId, string name, int level, int iconId, LJFriendOnlineType onlineState, bool isVip, bool isSend)
            {
                this.CharId = charId;
                this.Name = name;
                this.Level = level;
                this.IconId = iconId;
                this.IsVip = isVip;
                this.IsSend = isSend;

                LabName.SetText(name);
                LabLevel.SetText(level.ToString());

                if (onlineState == LJFriendOnlineType.Online)
                {
                    string temp = LJUIUtils.Instance.GetString("FriendOnline");
                    LabOnlineState.SetText(temp);
                }
                if (onlineState == LJFriendOnlineType.Leave)
                {
                    string temp = LJUIUtils.Instance.GetString("FriendOffline");
                    LabOnlineState.SetText(temp);
                }
                ImgIcon.SetIcon(iconId);

                if (isVip)
                {
                    ImgSide.SetSpriteByName("UINewIconVipSide");
                }
                else
                {
                    ImgSide.SetSpriteByName("UINewIconItemSide1");
                }

                if (isSend)
                {
                    string strSended = LJUIUtils.Instance.GetString("SendPhyYet");
                    BtnSend.SetText(strSended, string.Empty, string.Empty);
                    BtnSend.SetEnable(false);
                }
                else
                {
                    string soptSend = LJUIUtils.Instance.GetString("SendPhy");
                    BtnSend.SetText(soptSend, string.Empty, string.Empty);
                    BtnSend.SetEnable(true);
                }

                ImgActive.Visible = false;
                ImgNormal.Visible = true;
            }

            /// <summary>
            /// Destroys the row's image widgets and drops the other widget references; the identity
            /// fields are left as they are.
            /// </summary>
            public void Release()
            {
                Go = null;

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

                if (ImgActive != null)
                {
                    ImgActive.Destroy();
                    ImgActive = null;
                }

                if (ImgNormal != null)
                {
                    ImgNormal.Destroy();
                    ImgNormal = null;
                }

                LabName = null;
                LabLevel = null;
                LabOnlineState = null;
                BtnSend = null;
            }

            /// <summary>
            /// The active and normal line images are toggled as a pair, so exactly one of them
            /// shows.
            /// </summary>
            public void SetSelect(bool isSelect)
            {
                ImgActive.Visible = isSelect;
                ImgNormal.Visible = !isSelect;
            }
        }

        /// <summary>
        /// One recommend row: its widgets plus the identity data handed to the player info panel.
        /// </summary>
        class RecommendWrapper
        {
            public GameObject Go;
            public LJUIImage ImgIcon;
            public LJUIImage ImgSide;
            public LJUILabel LabName;
            public LJUILabel LabLevel;
            public LJUILabel LabArenaRank;
            public string CharId;
            public int IconId;
            public string Name;
            public int Level;
            public bool IsVip;

            /// <summary>
            /// An arena rank of 0 leaves the rank label blank; any other rank is formatted into the
            /// "FriendArenaRank" string.
            /// </summary>
            public void FillData(string charId, string name, int level, int arenaLevel, int iconId, bool isVip)
            {
                this.CharId = charId;
                this.Name = name;
                this.Level = level;
                this.IconId = iconId;
                this.IsVip = isVip;

                LabName.SetText(name);
                LabLevel.SetText(level.ToString());

                if (arenaLevel == 0)
                {
                    LabArenaRank.SetText(string.Empty);
                }
                else
                {
                    string txtRank = LJUIUtils.Instance.GetString("FriendArenaRank", new string[] { arenaLevel.ToString() });
                    LabArenaRank.SetText(txtRank);
                }
                ImgIcon.SetIcon(iconId);

                if (isVip)
                {
                    ImgSide.SetSpriteByName("UINewIconVipSide");
                }
                else
                {
                    ImgSide.SetSpriteByName("UINewIconItemSide1");
                }
            }

            /// <summary>
            /// Destroys the row's image widgets and drops the label references.
            /// </summary>
            public void Release()
            {
                Go = null;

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

                LabName = null;
                LabLevel = null;
                LabArenaRank = null;
            }
        }

        /// <summary>
        /// One gift row; only CharId and MoneyType are kept, because the claim request needs
        /// nothing else.
        /// </summary>
        class RewardWrapper
        {
            public GameObject Go;
            public LJUIImage ImgIcon;
            public LJUIImage ImgSide;
            public LJUIImage ImgMoney;
            public LJUILabel LabName;
            public LJUILabel LabLevel;
            public LJUILabel LabRewardDesc;
            public LJUILabel LabRewardNum;
            public LJUILabel LabRewardTime;
            public string CharId;
            public LJMoneyTypeEnum MoneyType;

            /// <summary>
            /// The description is set only for XDL and Gold; other money types keep the earlier
            /// text, while the amount and the money icon follow the gift's type. LabRewardTime is
            /// looked up but not written here.
            /// </summary>
            public void FillData(string charId, string name, int level, int iconId, bool isVip, LJMoneyTypeEnum moneyType, int moneyNum)
            {
                this.CharId = charId;
                this.MoneyType = moneyType;

                LabName.SetText(name);
                LabLevel.SetText(level.ToString());

                ImgIcon.SetIcon(iconId);

                if (isVip)
                {
                    ImgSide.SetSpriteByName("UINewIconVipSide");
                }
                else
                {
                    ImgSide.SetSpriteByName("UINewIconItemSide1");
                }

                //送你了赠送货币数量
                if (moneyType == LJMoneyTypeEnum.XDL)
                {
                    string txt = LJUIUtils.Instance.GetString("SendPhyAward");
                    LabRewardDesc.SetText(txt);
                }
                //侠客了打赏金钱
                if (moneyType == LJMoneyTypeEnum.Gold)
                {
                    string txt = LJUIUtils.Instance.GetString("SendMoneyAward");
                    LabRewardDesc.SetText(txt);
                }

                LabRewardNum.SetText(moneyNum.ToString());

                string strSprite = LJUIUtils.Instance.GetMoneySpriteName(moneyType);
                ImgMoney.SetSpriteByName(strSprite);
            }

            /// <summary>
            /// Destroys the row's image widgets and drops the label references.
            /// </summary>
            public void Release()
            {
                Go = null;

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

                if (ImgMoney != null)
                {
                    ImgMoney.Destroy();
                    ImgMoney = null;
                }

                LabName = null;
                LabLevel = null;
                LabRewardDesc = null;
                LabRewardNum = null;
                LabRewardTime = null;
            }
        }

        /// <summary>
        /// One request row, keeping the requester's identity and message for the request detail
        /// panel; LabArenaRank is bound to the "LJUILabelApplyRanks" widget.
        /// </summary>
        class RequestWrapper
        {
            public GameObject Go;
            public LJUIImage ImgIcon;
            public LJUIImage ImgSide;
            public LJUILabel LabName;
            public LJUILabel LabLevel;
            public LJUILabel LabArenaRank;
            public string CharId;
            public int IconId;
            public string Name;
            public string Msg;
            public int Level;
            public bool IsVip;

            /// <summary>
            /// Same arena-rank rule as the recommend rows: 0 blanks the label, any other rank is
            /// formatted into "FriendArenaRank".
            /// </summary>
            public void FillData(string charId, string name, string msg, int level, int arenaLevel, int iconId, bool isVip)
            {
                this.CharId = charId;
                this.Name = name;
                this.Msg = msg;
                this.Level = level;
                this.IconId = iconId;
                this.IsVip = isVip;

                if (arenaLevel == 0)
                {
                    LabArenaRank.SetText(string.Empty);
                }
                else
                {
                    string txtRank = LJUIUtils.Instance.GetString("FriendArenaRank", new string[] { arenaLevel.ToString() });
                    LabArenaRank.SetText(txtRank);
                }


                LabName.SetText(name);
                LabLevel.SetText(level.ToString());

                ImgIcon.SetIcon(iconId);

                if (isVip)
                {
                    ImgSide.SetSpriteByName("UINewIconVipSide");
                }
                else
                {
                    ImgSide.SetSpriteByName("UINewIconItemSide1");
                }
            }

            /// <summary>
            /// Destroys the row's image widgets and drops the label references.
            /// </summary>
            public void Release()
            {
                Go = null;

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

                LabName = null;
                LabLevel = null;
                LabArenaRank = null;
            }
        }

        /// <summary>
        /// One "level|limit" tier parsed from FriendAwardXdlNum in IntialValues.
        /// </summary>
        class RewardBase
        {
            public int PlayerLevel;
            public int RewardLimitNum;
        }
    }
}
