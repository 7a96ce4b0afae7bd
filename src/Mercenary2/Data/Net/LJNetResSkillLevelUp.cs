/*
 * Forwards a hero skill-up result. ProcessMessage takes the hero id, skill type, level, skill id,
 * skill points and recovery time from the response and puts them into a player-me operation. That
 * operation is posted as a change result under id 0xb8.
 */
namespace Cymevel.Mercenary2.Data.Net
{
    using Cymevel.Mercenary2.Message;
    using Cymevel.Mercenary2.Message.ProtectedData;
    using Cymevel.MercenarySoldier2.Protocols;

    public class LJNetResSkillLevelUp : LJHeroSkillUpResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get
            {
                return LJProtocolCode.LJHeroSkillUpResultCmd;
            }
        }

        public void ProcessMessage()
        {
            LJDtPlayerMe.OPSkillLevelUpRes res = new LJDtPlayerMe.OPSkillLevelUpRes();
            res.HeroId = base.HeroId;
            res.SkillType = (SkillTypeEnum) base.SkillType;
            // If the source value is wider than a byte, a byte cast in an unchecked context keeps
            // only the low 8 bits. For example, a Level of 300 would arrive as 44. The SkillPoint
            // cast below behaves the same way.
            res.SkillLevel = (byte) base.Level;
            res.SkillId = base.SkillId;
            res.SkillPoint = (byte) base.SkillPoint;
            res.RecoveryTime = base.SkillPointRecoveryTime;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(0xb8, new LJDtOperationParam[] { res }));
        }
    }
}
