/*
 * Forwards an equipment-enhance result. ProcessMessage takes HeroId, Exp and Pos from the
 * response, puts them into a player operation and posts it to MsgTarget.Data as a change result
 * under id 0xb8.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResStregthEquip : LJHeroEquipEnhanceResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJHeroEquipEnhanceResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtPlayer.OPEquipStrengthRes res = new LJDtPlayer.OPEquipStrengthRes();
            res.HeroId = base.HeroId;
            // The response's Exp is stored as MagicExp. Pos is then cast to EquipPosEnum without a
            // range check.
            res.MagicExp = base.Exp;
            res.Pos = (EquipPosEnum) base.Pos;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(0xb8, new LJDtOperationParam[] { res }));
        }
    }
}
