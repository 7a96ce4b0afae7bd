/*
 * Connects the friend data to the network. The constructor maps each friend query and operation
 * parameter type to one of four parts (friends, recommends, rewards, requests), so each part sees
 * only its own types. In every part, QueryImp and ChangeImp only send a request through netMgr,
 * while SetQueryResultImp and SetChangeResultImp apply the server's reply to the lists inherited
 * from LJDtFriends and then raise OnSetQueryResult or OnSetChangeResult. SetNetManager has to run
 * before any query or change, since each outgoing request goes through the netMgr it stores.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Data.Net;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
    public class LJPDtFriends : LJDtFriends, LJIPDtNet, LJIProtectedData
    {
        public LJPDtFriends()
        {
            // A single part instance serves every type in its group, so a request and its result
            // reach the same object.
            PartFriends tempPartFriends = new PartFriends(this);
            parts[typeof(QPFriends)] = tempPartFriends;
            parts[typeof(OPFriendsRes)] = tempPartFriends;
            parts[typeof(OPGivePresent)] = tempPartFriends;
            parts[typeof(OPGivePresentRes)] = tempPartFriends;
            parts[typeof(OPGiveAllPresent)] = tempPartFriends;
            parts[typeof(OPGiveAllPresentRes)] = tempPartFriends;
            parts[typeof(OPDeleteFriend)] = tempPartFriends;
            parts[typeof(OPDeleteFriendRes)] = tempPartFriends;
            parts[typeof(OPChangeFriendName)] = tempPartFriends;
            parts[typeof(OPChangeFriendNameRes)] = tempPartFriends;
            // Private chat only sends a chat message; no result of it updates the friend data.
            parts[typeof(OPPrivateChat)] = tempPartFriends;

            PartRecommends tempPartRecommends = new PartRecommends(this);
            parts[typeof(QPRecommends)] = tempPartRecommends;
            parts[typeof(OPRecommendsRes)] = tempPartRecommends;
            parts[typeof(OPSearchFriend)] = tempPartRecommends;
            parts[typeof(OPSearchFriendRes)] = tempPartRecommends;
            parts[typeof(OPAskFriend)] = tempPartRecommends;
            parts[typeof(OPAskFriendRes)] = tempPartRecommends;

            PartRewards tempPartRewards = new PartRewards(this);
            parts[typeof(QPRewards)] = tempPartRewards;
            parts[typeof(OPRewardsRes)] = tempPartRewards;
            parts[typeof(OPGetOneReward)] = tempPartRewards;
            parts[typeof(OPGetOneRewardRes)] = tempPartRewards;
            parts[typeof(OPGetAllReward)] = tempPartRewards;
            parts[typeof(OPGetAllRewardRes)] = tempPartRewards;

            PartRequests tempPartRequests = new PartRequests(this);
            parts[typeof(QPRequests)] = tempPartRequests;
            parts[typeof(OPRequestsRes)] = tempPartRequests;
            parts[typeof(OPOperateOneRequests)] = tempPartRequests;
            parts[typeof(OPOperateOneRequestsRes)] = tempPartRequests;
            parts[typeof(OPOperateAllRequests)] = tempPartRequests;
            parts[typeof(OPOperateAllRequestsRes)] = tempPartRequests;
        }

        /// <summary>
        /// Stores the manager that every part uses for SendRequest.
        /// </summary>
        public void SetNetManager(LJNetManager netMgr)
        {
            this.netMgr = netMgr;
        }

        /// <summary>
        /// The public methods forward directly to the inherited implementations, which work with
        /// the parts table filled in by the constructor.
        /// </summary>
        public void Query(List<LJDtQueryParam> queryParams, DataQueryHandler queryHandler)
        {
            QueryImp(queryParams, queryHandler);
        }

        public void SetQueryResult(List<LJDtOperationParam> operationParams)
        {
            SetQueryResultImp(operationParams);
        }

        public void Change(List<LJDtOperationParam> operationParams)
        {
            ChangeImp(operationParams);
        }

        public void SetChangeResult(List<LJDtOperationParam> operationParams)
        {
            SetChangeResultImp(operationParams);
        }

        public void AddChangeHandler(DataChangeHandler handler)
        {
            AddChangeHandlerImp(handler);
        }

        public void DelChangeHandler(DataChangeHandler handler)
        {
            DelChangeHandlerImp(handler);
        }

        protected class PartFriends : Part
        {
            public PartFriends(LJData data) : base(data)
            {
            }

            /// <summary>
            /// Only QPFriends sends a request; any other query type reaching this part is ignored.
            /// </summary>
            protected override void QueryImp(LJDtQueryParam param)
            {
                LJPDtFriends thisData = data as LJPDtFriends;
                if (param is QPFriends)
                {
                    LJNetReqFSQueryFriends netParam = new LJNetReqFSQueryFriends();
                    thisData.netMgr.SendRequest(netParam);
                }
            }

            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                LJPDtFriends thisData = data as LJPDtFriends;

                if (param is OPFriendsRes)
                {
                    OPFriendsRes op = param as OPFriendsRes;
                    // Replaces the whole list with the server's list; a null list becomes empty so
                    // that null keeps meaning never loaded for IsFriend and the Process helpers.
                    thisData.Friends = op.Res.CharFriendInfos;

                    if (thisData.Friends == null)
                    {
                        thisData.Friends = new List<LJCharFriendInfo>();
                    }

                    OnSetQueryResult();
                }
            }

            protected override void ChangeImp(LJDtOperationParam param)
            {
                LJPDtFriends thisData = data as LJPDtFriends;

                // The checks are separate ifs, but each param has one runtime type, so at most one
                // branch sends.
                if (param is OPGivePresent)
                {
                    OPGivePresent op = param as OPGivePresent;

                    // Only the friend id is sent; IsSend is set later, when OPGivePresentRes
                    // arrives, not here.
                    LJNetReqFSGivePresent netParam = new LJNetReqFSGivePresent();
                    netParam.FriendId = op.CharId;
                    thisData.netMgr.SendRequest(netParam);
                }

                if (param is OPGiveAllPresent)
                {
                    LJNetReqFSGivePresentAll netParam = new LJNetReqFSGivePresentAll();
                    thisData.netMgr.SendRequest(netParam);
                }

                if (param is OPDeleteFriend)
                {
                    OPDeleteFriend op = param as OPDeleteFriend;

                    // Friends is not touched here; the entry is removed only when
                    // OPDeleteFriendRes comes back.
                    LJNetReqFSDeleteFriend netParam = new LJNetReqFSDeleteFriend();
                    netParam.FriendId = op.CharId;
                    thisData.netMgr.SendRequest(netParam);
                }

                if (param is OPChangeFriendName)
                {
                    OPChangeFriendName op = param as OPChangeFriendName;

                    LJNetReqFSChangeFriendName netParam = new LJNetReqFSChangeFriendName();
                    netParam.FriendId = op.CharId;
                    netParam.Name = op.Name;
                    thisData.netMgr.SendRequest(netParam);
                }

                if (param is OPPrivateChat)
                {
                    OPPrivateChat op = param as OPPrivateChat;

                    // The chat request is addressed by both the friend's id and name and carries
                    // the text as Content.
                    LJNetReqChatSendMessage netParam = new LJNetReqChatSendMessage();
                    netParam.PrivacyCharId = op.CharId;
                    netParam.PrivacyCharName = op.CharName;
                    netParam.Content = op.Msg;
                    thisData.netMgr.SendRequest(netParam);
                }
            }

            /// <summary>
            /// Only recognised results are applied and forwarded; for any other param,
            /// OnSetChangeResult is still called, with an empty list.
            /// </summary>
            protected override void SetChangeResultImp(LJDtOperationParam param)
            {
                List<LJDtOperationParam> opParams = new List<LJDtOperationParam>();

                LJPDtFriends thisData = data as LJPDtFriends;

                if (param is OPGivePresentRes)
                {
                    OPGivePresentRes op = param as OPGivePresentRes;
                    // Uses the friend id echoed in the server result rather than the id sent
                    // earlier.
                    thisData.ProcessFriendGive(op.Res.FriendId);
                    opParams.Add(param);
                }

                // Give-all marks every loaded friend as sent without reading the result's content;
                // an unloaded list is skipped.
                if (param is OPGiveAllPresentRes)
                {
                    if (thisData.Friends != null)
                    {
                        for (int i = 0; i < thisData.Friends.Count; i++)
                        {
                            thisData.Friends[i].IsSend = true;
                        }
                    }

                    opParams.Add(param);
                }

                if (param is OPDeleteFriendRes)
                {
                    OPDeleteFriendRes op = param as OPDeleteFriendRes;
                    thisData.ProcessFriendDelete(op.Res.FriendId);
                    opParams.Add(param);
                }

                if (param is OPChangeFriendNameRes)
                {
                    OPChangeFriendNameRes op = param as OPChangeFriendNameRes;
                    // The new name is taken from the result, so the local name is the one the
                    // server returned.
                    thisData.ProcessFriendChangeName(op.Res.FriendId, op.Res.Name);
                    opParams.Add(param);
                }

                OnSetChangeResult(opParams);
            }
        }

        protected class PartRecommends : Part
        {
            public PartRecommends(LJData data) : base(data)
            {
            }

            protected override void QueryImp(LJDtQueryParam param)
            {
                LJPDtFriends thisData = data as LJPDtFriends;
                if (param is QPRecommends)
                {
                    LJNetReqFSQueryRecommends netParam = new LJNetReqFSQueryRecommends();
                    thisData.netMgr.SendRequest(netParam);
                }
            }

            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                LJPDtFriends thisData = data as LJPDtFriends;

                if (param is OPRecommendsRes)
                {
                    OPRecommendsRes op = param as OPRecommendsRes;
                    // Recommends follows the same null-to-empty rule as Friends.
                    thisData.Recommends = op.Res.StrangersInfos;

                    if (thisData.Recommends == null)
                    {
                        thisData.Recommends = new List<LJStrangersInfo>();
                    }

                    OnSetQueryResult();
                }
            }

            protected override void ChangeImp(LJDtOperationParam param)
            {
                LJPDtFriends thisData = data as LJPDtFriends;

                if (param is OPSearchFriend)
                {
                    OPSearchFriend op = param as OPSearchFriend;

                    LJNetReqFSSearchFriend netParam = new LJNetReqFSSearchFriend();
                    netParam.SearchId = op.SearchId;
                    thisData.netMgr.SendRequest(netParam);
                }

                if (param is OPAskFriend)
                {
                    OPAskFriend op = param as OPAskFriend;

                    // The target's character id goes out as RequestId, together with the caller's
                    // message.
                    LJNetReqFSAskFriend netParam = new LJNetReqFSAskFriend();
                    netParam.RequestId = op.CharId;
                    netParam.Message = op.Message;
                    thisData.netMgr.SendRequest(netParam);
                }
            }

            protected override void SetChangeResultImp(LJDtOperationParam param)
            {
                List<LJDtOperationParam> opParams = new List<LJDtOperationParam>();

                LJPDtFriends thisData = data as LJPDtFriends;

                if (param is OPSearchFriendRes)
                {
                    OPSearchFriendRes op = param as OPSearchFriendRes;

                    // A search result replaces the recommendation list, so search hits and
                    // recommended strangers share one list.
                    thisData.Recommends = op.Res.StrangersInfos;
                    opParams.Add(param);
                }

                if (param is OPAskFriendRes)
                {
                    OPAskFriendRes op = param as OPAskFriendRes;

                    // After a friend request succeeds, the first recommended stranger with the
                    // requested id is dropped; an unloaded list is left as is.
                    if (thisData.Recommends != null)
                    {
                        for (int i = 0; i < thisData.Recommends.Count; i++)
                        {
                            if (thisData.Recommends[i].CharId == op.Res.RequestId)
                            {
                                thisData.Recommends.RemoveAt(i);
                                break;
                            }
                        }
                    }

                    opParams.Add(param);
                }

                OnSetChangeResult(opParams);
            }
        }

        protected class PartRewards : Part
        {
            public PartRewards(LJData data) : base(data)
            {
            }

            protected override void QueryImp(LJDtQueryParam param)
            {
                LJPDtFriends thisData = data as LJPDtFriends;
                if (param is QPRewards)
                {
                    LJNetReqFSQueryRewards netParam = new LJNetReqFSQueryRewards();
                    thisData.netMgr.SendRequest(netParam);
                }
            }

            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                LJPDtFriends thisData = data as LJPDtFriends;

                if (param is OPRewardsRes)
                {
                    OPRewardsRes op = param as OPRewardsRes;
                    // RemainRewardNum is reset from the server on each load and then lowered
                    // locally by RemoveReward for XDL claims.
                    thisData.RemainRewardNum = op.Res.RemainAwardXdlNum;
                    thisData.Rewards = op.Res.AwardInfos;

                    if (thisData.Rewards == null)
                    {
                        thisData.Rewards = new List<LJFriendAwardInfo>();
                    }

                    OnSetQueryResult();
                }
            }

            protected override void ChangeImp(LJDtOperationParam param)
            {
                LJPDtFriends thisData = data as LJPDtFriends;

                if (param is OPGetOneReward)
                {
                    OPGetOneReward op = param as OPGetOneReward;

                    // Both friend and money type are sent, since RemoveReward later matches on
                    // both and one friend can have entries of several money types.
                    LJNetReqFSGetOneReward netParam = new LJNetReqFSGetOneReward();
                    netParam.FriendId = op.CharId;
                    netParam.MoneyType = op.MoneyType;
                    thisData.netMgr.SendRequest(netParam);
                }

                if (param is OPGetAllReward)
                {
                    LJNetReqFSGetAllReward netParam = new LJNetReqFSGetAllReward();
                    thisData.netMgr.SendRequest(netParam);
                }
            }

            protected override void SetChangeResultImp(LJDtOperationParam param)
            {
                List<LJDtOperationParam> opParams = new List<LJDtOperationParam>();

                LJPDtFriends thisData = data as LJPDtFriends;

                if (param is OPGetOneRewardRes)
                {
                    OPGetOneRewardRes op = param as OPGetOneRewardRes;
                    // A single claim removes the matching reward, then sets IsSend on that friend
                    // through ProcessFriendGive.
                    thisData.RemoveReward(op.Res.FriendId, op.Res.MoneyType);
                    thisData.ProcessFriendGive(op.Res.FriendId);
                    opParams.Add(param);
                }

                if (param is OPGetAllRewardRes)
                {
                    OPGetAllRewardRes op = param as OPGetAllRewardRes;

                    // Each award the server lists as claimed is removed one by one: XDL awards
                    // from two friends with RemainRewardNum at 5 leave 3, with both friends marked
                    // IsSend. A null list changes nothing, but the result is still forwarded.
                    if (op.Res.AlreadyAwards != null)
                    {
                        for (int i = 0; i < op.Res.AlreadyAwards.Count; i++)
                        {
                            LJFriendAwardInfo info = op.Res.AlreadyAwards[i];
                            thisData.RemoveReward(info.CharId, info.MoneyType);
                            thisData.ProcessFriendGive(info.CharId);
                        }
                    }

                    opParams.Add(param);
                }

                OnSetChangeResult(opParams);
            }
        }

        protected class PartRequests : Part
        {
            public PartRequests(LJData data) : base(data)
            {
            }

            protected override void QueryImp(LJDtQueryParam param)
            {
                LJPDtFriends thisData = data as LJPDtFriends;
                if (param is QPRequests)
                {
                    LJNetReqFSQueryRequests netParam = new LJNetReqFSQueryRequests();
                    thisData.netMgr.SendRequest(netParam);
                }
            }

            protected override void SetQueryResultImp(LJDtOperationParam param)
            {
                LJPDtFriends thisData = data as LJPDtFriends;

                if (param is OPRequestsRes)
                {
                    OPRequestsRes op = param as OPRequestsRes;
                    thisData.Requests = op.Res.RequestInfos;

                    if (thisData.Requests == null)
                    {
                        thisData.Requests = new List<LJFriendRequestInfo>();
                    }

                    OnSetQueryResult();
                }
            }

            protected override void ChangeImp(LJDtOperationParam param)
            {
                LJPDtFriends thisData = data as LJPDtFriends;

                if (param is OPOperateOneRequests)
                {
                    OPOperateOneRequests op = param as OPOperateOneRequests;

                    LJNetReqFSOperateOneRequests netParam = new LJNetReqFSOperateOneRequests();
                    // The request is identified by the requester's character id.
                    netParam.RequestId = op.CharId;
                    netParam.RequestOpt = op.RequestOpt;
                    thisData.netMgr.SendRequest(netParam);
                }

                if (param is OPOperateAllRequests)
                {
                    OPOperateAllRequests op = param as OPOperateAllRequests;

                    LJNetReqFSOperateAllRequests netParam = new LJNetReqFSOperateAllRequests();
                    // One option is sent for every pending request at once.
                    netParam.RequestOpt = op.RequestOpt;
                    thisData.netMgr.SendRequest(netParam);
                }
            }

            protected override void SetChangeResultImp(LJDtOperationParam param)
            {
                List<LJDtOperationParam> opParams = new List<LJDtOperationParam>();

                LJPDtFriends thisData = data as LJPDtFriends;

                if (param is OPOperateOneRequestsRes)
                {
                    OPOperateOneRequestsRes op = param as OPOperateOneRequestsRes;
                    // Uses the option echoed in the result: accept moves the requester into
                    // Friends, and any option removes the request.
                    thisData.ProcessRequest(op.Res.RequestId, op.Res.RequestOpt);

                    opParams.Add(param);
                }

                if (param is OPOperateAllRequestsRes)
                {
                    OPOperateAllRequestsRes op = param as OPOperateAllRequestsRes;

                    if (op.Res.AlreadyAccepteList != null)
                    {
                        // ProcessCount is set before forwarding, so the forwarded op carries how
                        // many requests the server processed.
                        op.ProcessCount = op.Res.AlreadyAccepteList.Count;

                        // Accept moves each listed requester into Friends, one ProcessRequest call
                        // per id.
                        if (op.Res.RequestOpt == LJFriendRequestOpt.Accept)
                        {
                            for (int i = 0; i < op.Res.AlreadyAccepteList.Count; i++)
                            {
                                thisData.ProcessRequest(op.Res.AlreadyAccepteList[i], op.Res.RequestOpt);
                            }
                        }

                        // Refuse empties the whole local Requests list instead of removing the
                        // listed ids; other options only set ProcessCount.
                        if (op.Res.RequestOpt == LJFriendRequestOpt.Refuse)
                        {
                            thisData.Requests.Clear();
                        }
                    }

                    opParams.Add(param);
                }

                OnSetChangeResult(opParams);
            }
        }
    }
}
