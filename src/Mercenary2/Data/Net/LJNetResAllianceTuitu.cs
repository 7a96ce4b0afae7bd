/*
 * Turns each alliance war reply into one message for the data layer. ProcessMessage wraps the
 * reply in an operation parameter nested in LJDtAllianceTuitu and sends it through
 * LJGame.Instance.SendMessage to MsgTarget.Data, keyed by LJDataGlobal.IdDtAllianceTuitu. The
 * reply's fields come from the protocol base class each type extends; these classes add only the
 * routing. Nine of the fifteen go as LJMsgDtOpSetQueryResult and six as LJMsgDtOpSetChangeResult.
 * The message class, not the parameter's QP or OP prefix, sets which of the two a reply is sent
 * as.
 */
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Message.ProtectedData;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data.Net
{
    // The alliance war's (tuitu) replies, each forwarded to the war data (LJDtAllianceTuitu) as
    // the query or change result that its part reads.
    public class LJNetResAllianceTuitu : LJAllianceWarInfosResultProtocol, LJINetResponse
    {
        /// <summary>
        /// Matches this class to the alliance war info result command; every class here returns a
        /// different result code.
        /// </summary>
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceWarInfoResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtAllianceTuitu.QPAllianceTuituRes param = new LJDtAllianceTuitu.QPAllianceTuituRes();
            // Stores a reference to the reply itself, not a copy of its fields, so the data side
            // reads the received values through param.res.
            param.res = this;
            // The message pairs the data id with the parameter, so the data layer knows which
            // object the query result is for.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtAllianceTuitu, param));
        }
    }

    /// <summary>
    /// Current fighter reply; its OP parameter goes as a change result, not a query result.
    /// </summary>
    public class LJNetResAllianceTuituCurFightPlayer : LJAllianceWarCurFighterInfoResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceWarCurFighterInfoResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtAllianceTuitu.OPAllianceTuituCurFightPlayerRes param = new LJDtAllianceTuitu.OPAllianceTuituCurFightPlayerRes();
            param.res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtAllianceTuitu, param));
        }
    }

    /// <summary>
    /// Damage ranking reply, wrapped in QPAllianceTuituDamageRes and sent as a query result.
    /// </summary>
    public class LJNetResAllianceTuituDamage : LJAllianceWarDamageRankingResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceWarDamageRankingResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtAllianceTuitu.QPAllianceTuituDamageRes param = new LJDtAllianceTuitu.QPAllianceTuituDamageRes();
            param.res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtAllianceTuitu, param));
        }
    }

    /// <summary>
    /// Damage list reply; its parameter, QPAllianceWarDamageRes, differs from the ranking's
    /// QPAllianceTuituDamageRes, so the two replies reach the data as separate types.
    /// </summary>
    public class LJNetResAllianceWarDamage : LJAllianceWarDamageListResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceWarDamageListResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtAllianceTuitu.QPAllianceWarDamageRes param = new LJDtAllianceTuitu.QPAllianceWarDamageRes();
            param.res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtAllianceTuitu, param));
        }
    }

    /// <summary>
    /// Goods info reply, sent as a query result.
    /// </summary>
    public class LJNetResAllianceTuituGoodsInfo : LJAllianceWarGoodsInfoResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceWarGoodsInfoResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtAllianceTuitu.QPAllianceTuituGoodInfoRes param = new LJDtAllianceTuitu.QPAllianceTuituGoodInfoRes();
            param.res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtAllianceTuitu, param));
        }
    }

    /// <summary>
    /// Goods apply list reply, sent as a query result.
    /// </summary>
    public class LJNetResAllianceTuituApplyGoodQueue : LJAllianceWarGoodsApplyListResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceWarGoodsApplyListResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtAllianceTuitu.QPAllianceTuituApplyGoodQueueRes param = new LJDtAllianceTuitu.QPAllianceTuituApplyGoodQueueRes();
            param.res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtAllianceTuitu, param));
        }
    }

    public class LJNetResAllianceTuituApplyGood : LJAllianceWarApplyGoodsResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceWarApplyGoodsResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtAllianceTuitu.QPAllianceTuituApplyGoodRes param = new LJDtAllianceTuitu.QPAllianceTuituApplyGoodRes();
            param.res = this;
            // The parameter has the QP prefix yet goes as a change result, which shows the prefix
            // does not set the kind.
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtAllianceTuitu, param));
        }
    }

    /// <summary>
    /// Goods assignment reply, sent as a change result.
    /// </summary>
    public class LJNetResAllianceTuituAssignGood : LJAllianceWarAssignGoodsResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceWarAssignGoodsResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtAllianceTuitu.OPAllianceTuituAssignGoodRes param = new LJDtAllianceTuitu.OPAllianceTuituAssignGoodRes();
            param.res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtAllianceTuitu, param));
        }
    }

    /// <summary>
    /// Assignment record reply, sent as a query result.
    /// </summary>
    public class LJNetResAllianceTuituAssignRecord : LJAllianceWarAssignRecordResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceWarAssignRecordResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtAllianceTuitu.QPAllianceTuituAssignRecordRes param = new LJDtAllianceTuitu.QPAllianceTuituAssignRecordRes();
            param.res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtAllianceTuitu, param));
        }
    }

    /// <summary>
    /// Reset reply, sent as a change result.
    /// </summary>
    public class LJNetResAllianceTuituReset : LJAllianceWarResetResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceWarResetResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtAllianceTuitu.OPAllianceTuituResetRes param = new LJDtAllianceTuitu.OPAllianceTuituResetRes();
            param.res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtAllianceTuitu, param));
        }
    }

    public class LJNetResAllianceTuituEnter : LJAllianceFightEnterResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceFightEnterResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtAllianceTuitu.OPAllianceTuituEnterRes param = new LJDtAllianceTuitu.OPAllianceTuituEnterRes();
            // Unlike every other reply here, only FirstTime is passed on, as FirstEnterTime; the
            // reply object itself is not given to the data.
            param.FirstEnterTime = FirstTime;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtAllianceTuitu, param));
        }
    }

    /// <summary>
    /// Fight prepare reply; it is wrapped as QPAllianceTuituFightBeginRes and sent as a query
    /// result.
    /// </summary>
    public class LJNetResAllianceTuituFightBegin : LJAllianceFightPrepareResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceFightPrepareResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtAllianceTuitu.QPAllianceTuituFightBeginRes param = new LJDtAllianceTuitu.QPAllianceTuituFightBeginRes();
            param.res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtAllianceTuitu, param));
        }
    }

    /// <summary>
    /// Fight end reply, built on LJAllianceFighteEndResultProtocol as spelled; it is sent as a
    /// query result.
    /// </summary>
    public class LJNetResAllianceTuituFightEnd : LJAllianceFighteEndResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceFightEndResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtAllianceTuitu.QPAllianceTuituFightEndRes param = new LJDtAllianceTuitu.QPAllianceTuituFightEndRes();
            param.res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtAllianceTuitu, param));
        }
    }

    /// <summary>
    /// Open reply, sent as a change result.
    /// </summary>
    public class LJNetResOpenAllianceTuitu : LJAllianceWarOpenResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceWarOpenResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtAllianceTuitu.OPAllianceTuituOpenRes param = new LJDtAllianceTuitu.OPAllianceTuituOpenRes();
            param.res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtAllianceTuitu, param));
        }
    }

    public class LJNetResAllianceFightRecord : LJAllianceFightInfoResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJAllianceFightInfoResultCmd; }
        }

        public void ProcessMessage()
        {
            LJDtAllianceTuitu.QPAllianceFightRecordRes param = new LJDtAllianceTuitu.QPAllianceFightRecordRes();
            // This parameter type names its field Res with a capital, where the other alliance
            // parameters here use res.
            param.Res = this;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtAllianceTuitu, param));
        }
    }
}
