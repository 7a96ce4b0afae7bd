/*
 * Alliance replies, each handled by a class that is both the protocol payload and an
 * LJINetResponse. ProcessMessage wraps the reply as Res in an LJDtAlliance op and sends it with
 * LJGame.Instance.SendMessage to MsgTarget.Data. Only the two fetches of alliance info and data
 * use a query result; every other reply uses a change result. Create, join, disband and quit can
 * then send a second, LJDtPlayer op to the player's data id, and that op carries at most the
 * alliance id and name, never the whole reply.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Message.ProtectedData;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data.Net
{
    // The alliance's replies, each forwarded to the alliance data (LJDtAlliance) as the query or
    // change result that its parts read; joining, creating, leaving and disbanding also reach the
    // player's data, which keeps the player's alliance.
    public class LJNetResAllianceGetInfos : LJAllianceGetInfosResultProtocol, LJINetResponse
    {
        /// <summary>
        /// Returns the reply code this class stands for; it has to stay paired with the
        /// LJAllianceGetInfosResultProtocol base.
        /// </summary>
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceGetInfosResultCmd; }
        }

        /// <summary>
        /// Reads no field itself and leaves all handling to the alliance data.
        /// </summary>
        public void ProcessMessage()
        {
            // Wrapped in OPAllianceBeforRes and sent as a query result, unlike the change results
            // further down; the data side gets this whole reply object as Res.
            LJDtAlliance.OPAllianceBeforRes param = new LJDtAlliance.OPAllianceBeforRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtAlliance, param));
        }
    }

    public class LJNetResAllianceGetData : LJAllianceGetDataResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceGetDataResultCmd; }
        }

        public void ProcessMessage()
        {
            // Follows the same path as the info fetch but uses OPAllianceAfterRes, so the two
            // fetches reach the alliance data as different op types.
            LJDtAlliance.OPAllianceAfterRes param = new LJDtAlliance.OPAllianceAfterRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtAlliance, param));
        }
    }

    public class LJNetResAllianceCreate : LJAllianceCreateResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceCreateResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtAlliance.OPAllianceCreateRes param = new LJDtAlliance.OPAllianceCreateRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtAlliance, param));
            // the player's own alliance is kept on the player's data
            LJDtPlayer.OPAllianceCreateRes player = new LJDtPlayer.OPAllianceCreateRes();
            // Only the id and name are copied from this reply onto the player op; the player's
            // data gets nothing else from it.
            player.AllianceId = AllianceId;
            player.AllianceName = AllianceName;
            // The player op is an LJDtPlayer type but is addressed to IdDtPlayerMe, and it goes
            // out after the alliance data's change.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, player));
        }
    }

    public class LJNetResAllianceSearch : LJAllianceSearchResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceSearchResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtAlliance.OPAllianceSearchRes param = new LJDtAlliance.OPAllianceSearchRes();
            param.Res = this;
            // Sent as a change result, like every reply from here down.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtAlliance, param));
        }
    }

    public class LJNetResAllianceJoin : LJAllianceJoinResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceJoinResultCmd; }
        }

        /// <summary>
        /// Join is the only handler here whose effect on the player's data depends on a field of
        /// the reply.
        /// </summary>
        public void ProcessMessage()
        {
            LJDtAlliance.OPAllianceJoinRes param = new LJDtAlliance.OPAllianceJoinRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtAlliance, param));
            // an alliance open to all takes the player at once; a request waits for the leader
            if (JoinType == LJAllianceSettingType.All)
            {
                // Any other JoinType sends nothing to the player's data here, so this reply leaves
                // the player's alliance id and name unchanged.
                LJDtPlayer.OPAllianceJoinRes player = new LJDtPlayer.OPAllianceJoinRes();
                player.AllianceId = AllianceId;
                player.AllianceName = AllianceName;
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, player));
            }
        }
    }

    public class LJNetResAllianceGetRequestList : LJAllicanceGetRequestListResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllicanceGetRequestListResultCmd; }
        }

        public void ProcessMessage()
        {
            // Only the alliance data hears about the request list, and it gets the whole reply as
            // Res.
            LJDtAlliance.OPAllianceGetRequestListRes param = new LJDtAlliance.OPAllianceGetRequestListRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtAlliance, param));
        }
    }

    public class LJNetResAllianceProcessJoin : LJAllianceRequestOperateResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceRequestOperateResultCmd; }
        }

        public void ProcessMessage()
        {
            // Answering a join request updates only the alliance data; this handler sends no
            // player op.
            LJDtAlliance.OPAllianceProcessJoinRes param = new LJDtAlliance.OPAllianceProcessJoinRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtAlliance, param));
        }
    }

    public class LJNetResAllianceNotice : LJAllianceManifestoReworkResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceManifestoReworkResultCmd; }
        }

        public void ProcessMessage()
        {
            // The op type calls this a notice and the protocol calls it a manifesto rework; they
            // are the same reply.
            LJDtAlliance.OPAllianceSetNoticeRes param = new LJDtAlliance.OPAllianceSetNoticeRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtAlliance, param));
        }
    }

    public class LJNetResAllianceSetting : LJAllianceSettingResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceSettingResultCmd; }
        }

        public void ProcessMessage()
        {
            // Setting changes go to the alliance data only.
            LJDtAlliance.OPAllianceSettingRes param = new LJDtAlliance.OPAllianceSettingRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtAlliance, param));
        }
    }

    public class LJNetResAllianceDisband : LJAllianceDisbandResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceDisbandResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtAlliance.OPAllianceDisbandRes param = new LJDtAlliance.OPAllianceDisbandRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtAlliance, param));
            // The player op is new and has no fields set, so the player's data is told of the
            // disband but gets nothing from this reply; it is sent after the alliance data's
            // change.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, new LJDtPlayer.OPAllianceDisbandRes()));
        }
    }

    public class LJNetResAllianceQuit : LJAllianceExitResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceExitResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtAlliance.OPAllianceQuitRes param = new LJDtAlliance.OPAllianceQuitRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtAlliance, param));
            // Follows the disband pattern: an empty player op after the alliance change, carrying
            // nothing from the reply.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, new LJDtPlayer.OPAllianceQuitRes()));
        }
    }

    public class LJNetResAllianceKick : LJAllianceKickResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceKickResultCmd; }
        }

        public void ProcessMessage()
        {
            // Kicking sends no player op, so this reply does not change the player's stored
            // alliance id and name.
            LJDtAlliance.OPAllianceKickRes param = new LJDtAlliance.OPAllianceKickRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtAlliance, param));
        }
    }

    public class LJNetResAllianceHandOver : LJAllianceHandOverResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceHandOverResultCmd; }
        }

        public void ProcessMessage()
        {
            // Handing over the leadership also reaches only the alliance data.
            LJDtAlliance.OPAllianceHandOverRes param = new LJDtAlliance.OPAllianceHandOverRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtAlliance, param));
        }
    }

    public class LJNetResAlliancePresbyter : LJAlliancePresbyterOptResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAlliancePresbyterOptResultCmd; }
        }

        public void ProcessMessage()
        {
            // Presbyter changes go only to the alliance data, like kicks and handovers.
            LJDtAlliance.OPAlliancePresbyterRes param = new LJDtAlliance.OPAlliancePresbyterRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtAlliance, param));
        }
    }

    public class LJNetResAllianceWorship : LJAllianceWorshipResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceWorshipResultCmd; }
        }

        public void ProcessMessage()
        {
            // Worship and its reward are two replies with two op types, and both are change
            // results for the alliance data only.
            LJDtAlliance.OPAllianceWorshipRes param = new LJDtAlliance.OPAllianceWorshipRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtAlliance, param));
        }
    }

    public class LJNetResAllianceWorshipReward : LJAllianceGetWorshipAwardResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceGetWorshipAwardResultCmd; }
        }

        public void ProcessMessage()
        {
            // The reward reply is wrapped whole as Res; no other data id receives it.
            LJDtAlliance.OPAllianceWorshipRewardRes param = new LJDtAlliance.OPAllianceWorshipRewardRes();
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtAlliance, param));
        }
    }
}
