/*
 * Fourteen reply classes, each tied to one friend result command through ProtocolCode and each
 * doing the same thing in ProcessMessage: it stores itself as Res in its own LJDtFriends parameter
 * type and posts that to IdDtFriends through LJGame. The parameter type is what tells the replies
 * apart once they reach the friends data. Only the friend list, recommend, award list and request
 * list replies go as query results; the other ten go as change results, the search reply included.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Message.ProtectedData;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// The answers to the friend requests of LJNetReqFS, one a result code: each is handed to the
    /// friends data in the result parameter that the part which sent the request reads, the lists
    /// as query results and the rest as changes.
    /// </summary>
    public class LJNetResFSQueryFriends : LJFriendGetCharInfosResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJFriendGetCharInfosResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtFriends.OPFriendsRes param = new LJDtFriends.OPFriendsRes();
            param.Res = this;
            // Sent with LJMsgDtOpSetQueryResult, the first of the four list replies that do so.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtFriends, param));
        }
    }

    /// <summary>
    /// Reply to giving one friend a present; wrapped in OPGivePresentRes and posted to the friends
    /// data as a change result.
    /// </summary>
    public class LJNetResFSGivePresent : LJFriendPresentXdlResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJFriendPresentXdlResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtFriends.OPGivePresentRes param = new LJDtFriends.OPGivePresentRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtFriends, param));
        }
    }

    /// <summary>
    /// Reply to giving presents to all friends at once; it has its own OPGiveAllPresentRes type, so
    /// the friends data can tell it from the single present reply.
    /// </summary>
    public class LJNetResFSGivePresentAll : LJFriendAllPresentXdlResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJFriendAllPresentXdlResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtFriends.OPGiveAllPresentRes param = new LJDtFriends.OPGiveAllPresentRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtFriends, param));
        }
    }

    /// <summary>
    /// Friend deletion reply, posted as a change result in OPDeleteFriendRes; ProcessMessage does
    /// not look at its contents, so whatever outcome it carries is left to the friends data.
    /// </summary>
    public class LJNetResFSDeleteFriend : LJFriendDeleteResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJFriendDeleteResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtFriends.OPDeleteFriendRes param = new LJDtFriends.OPDeleteFriendRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtFriends, param));
        }
    }

    /// <summary>
    /// Rename reply for a friend; goes to the friends data in OPChangeFriendNameRes as a change
    /// result, like the other single-friend edits.
    /// </summary>
    public class LJNetResFSChangeFriendName : LJFriendChangeNameResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJFriendChangeNameResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtFriends.OPChangeFriendNameRes param = new LJDtFriends.OPChangeFriendNameRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtFriends, param));
        }
    }

    /// <summary>
    /// Stranger list reply behind the recommend list; it travels in OPRecommendsRes as a query
    /// result, the second of the four that do.
    /// </summary>
    public class LJNetResFSQueryRecommends : LJFriendGetStrangersResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJFriendGetStrangersResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtFriends.OPRecommendsRes param = new LJDtFriends.OPRecommendsRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtFriends, param));
        }
    }

    /// <summary>
    /// Search reply; although it is a search, it is posted as a change result in OPSearchFriendRes,
    /// not as a query result like the lists.
    /// </summary>
    public class LJNetResFSSearchFriend : LJFriendSearchResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJFriendSearchResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtFriends.OPSearchFriendRes param = new LJDtFriends.OPSearchFriendRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtFriends, param));
        }
    }

    /// <summary>
    /// Reply to sending a friend request; OPAskFriendRes carries it to the friends data as a change
    /// result.
    /// </summary>
    public class LJNetResFSAskFriend : LJFriendRequestResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJFriendRequestResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtFriends.OPAskFriendRes param = new LJDtFriends.OPAskFriendRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtFriends, param));
        }
    }

    /// <summary>
    /// Award list reply, the third query result, carried in OPRewardsRes, so it arrives on the same
    /// path as the friend and recommend lists.
    /// </summary>
    public class LJNetResFSQueryRewards : LJFriendGetAwardInfosResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJFriendGetAwardInfosResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtFriends.OPRewardsRes param = new LJDtFriends.OPRewardsRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtFriends, param));
        }
    }

    /// <summary>
    /// Reply to claiming one award; posted in OPGetOneRewardRes as a change result, while the
    /// all-awards reply uses a separate parameter type.
    /// </summary>
    public class LJNetResFSGetOneReward : LJFriendGetAwardResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJFriendGetAwardResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtFriends.OPGetOneRewardRes param = new LJDtFriends.OPGetOneRewardRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtFriends, param));
        }
    }

    /// <summary>
    /// Reply to claiming awards in bulk, from the get-award-more result command; carried in
    /// OPGetAllRewardRes as a change result.
    /// </summary>
    public class LJNetResFSGetAllReward : LJFriendGetAwardMoreResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJFriendGetAwardMoreResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtFriends.OPGetAllRewardRes param = new LJDtFriends.OPGetAllRewardRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtFriends, param));
        }
    }

    /// <summary>
    /// Friend request list reply; the last of the four query results, carried in OPRequestsRes.
    /// </summary>
    public class LJNetResFSQueryRequests : LJFriendGetRequestInfosResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJFriendGetRequestInfosResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtFriends.OPRequestsRes param = new LJDtFriends.OPRequestsRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtFriends, param));
        }
    }

    /// <summary>
    /// Reply to acting on one friend request; OPOperateOneRequestsRes takes it to the friends data
    /// as a change result.
    /// </summary>
    public class LJNetResFSOperateOneRequests : LJFriendRequestOperateResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJFriendRequestOperateResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtFriends.OPOperateOneRequestsRes param = new LJDtFriends.OPOperateOneRequestsRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtFriends, param));
        }
    }

    /// <summary>
    /// Reply to acting on all friend requests together; its own OPOperateAllRequestsRes type keeps
    /// it apart from the single-request reply on the same change path.
    /// </summary>
    public class LJNetResFSOperateAllRequests : LJFriendAllRequestOptResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJFriendAllRequestOptResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtFriends.OPOperateAllRequestsRes param = new LJDtFriends.OPOperateAllRequestsRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtFriends, param));
        }
    }
}
