/*
 * Forwards a PVE map star-award result. ProcessMessage takes MapId and Index from the response and
 * puts them into a player-me star-gift operation, with Index stored as GiftIndex. That operation
 * is posted to MsgTarget.Data as a change result under id 0xb8.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;
    using System;

    public class LJNetResStarGiftGet : LJPVEGetMapStarAwardResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJPVEGetMapStarAwardResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPStarGiftGetRes res = new LJDtPlayerMe.OPStarGiftGetRes();
            res.MapId = base.MapId;
            res.GiftIndex = base.Index;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(0xb8, new LJDtOperationParam[] { res }));
        }
    }
}
