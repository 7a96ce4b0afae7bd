/*
 * Handles the end of a PVE fight by sending three messages in order. First a map-progress
 * operation goes to the local player data, then a fight-end notice with the mission id goes to the
 * guide, and last the star count and war result go to the PVE fight data as a query result.
 */
using System;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    public class LJNetResPVEFightEnd : LJPVEFighteEndResultProtocol, LJINetResponse
    {

        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJPVEFighteEndResultCmd;}
        }

        public void ProcessMessage()
        {
            // Map and mission ids are cast to UInt16 before being stored, and Info is passed on as
            // the mission details.
            LJDtPlayerMe.OPPVEMapAdd playerMeOp = new LJDtPlayerMe.OPPVEMapAdd();
            playerMeOp.PVEMapId = (UInt16)MapId;
            playerMeOp.PVEMissionId = (UInt16)MissionId;
            playerMeOp.MissionInfo = Info;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOperation(
                LJDataGlobal.IdDtPlayerMe, playerMeOp));
            LJGame.Instance.SendMessage(this, MsgTarget.Guide, new LJMsgGuideOnFightEnd(MissionId));
            
            LJDtPVEFight.OPEndRes param = new LJDtPVEFight.OPEndRes();
            // Maps the war rank to stars; for example, Two gives StarCount 2. A rank other than
            // these four leaves StarCount as OPEndRes starts it.
            if (WarRank == LJWarRankEnum.None)
                param.StarCount = 0;
            if (WarRank == LJWarRankEnum.One)
                param.StarCount = 1;
            if (WarRank == LJWarRankEnum.Two)
                param.StarCount = 2;
            if (WarRank == LJWarRankEnum.Three)
                param.StarCount = 3;
            param.WarResult = WarResult; 
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetQueryResult(LJDataGlobal.IdDtPVEFight, param));
        }
    }
}
