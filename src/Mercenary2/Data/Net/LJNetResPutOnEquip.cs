/*
 * Forwards a put-on-equipment result. ProcessMessage takes HeroId, EquipId and Pos from the
 * response, puts them into a player operation and posts it to MsgTarget.Data as a change result
 * under id 0xb8.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResPutOnEquip : LJHeroPutOnEquipmentResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJHeroPutOnEquipmentResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtPlayer.OPPutOnEquipRes res = new LJDtPlayer.OPPutOnEquipRes();
            res.HeroId = base.HeroId;
            res.EquipId = base.EquipId;
            // Casting a number to an enum does no range check, so a slot value outside
            // EquipPosEnum passes through as is.
            res.Pos = (EquipPosEnum) base.Pos;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(0xb8, new LJDtOperationParam[] { res }));
        }
    }
}
