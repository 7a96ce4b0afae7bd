/*
 * Subclass of the arena fight screen that only changes where the fight comes from. QueryFightInfo
 * asks the plunder data with QPExclusiveRob and hands OnDataQuery as the reply callback.
 * FightInfoOf turns LJDtPlunder data into an LJArenaFightInfo with a record of both players and
 * both hero lists. It gives null for any other data.
 */
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI.Data;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// 掠夺战斗界面: the arena's fight screen with the plunder's two sides, taken as
    /// LJPlunderBattle takes them (an auto fight's from LJUIDataExclusiveEquip, else the plunder
    /// data's), the two players' names from their player info.
    /// </summary>
    public class LJUIPanelPlunderArenaFight : LJUIPanelArenaFight
    {
        public LJUIPanelPlunderArenaFight(int id) : base(id)
        {
        }

        protected override void QueryFightInfo()
        {
            LJGame.Instance.SendMessage(this, MsgTarget.Data,
                new LJMsgDtQuery(LJDataGlobal.IdDtPlunder,
                    OnDataQuery,
                    new LJDtPlunder.QPExclusiveRob()));
        }

        protected override LJArenaFightInfo FightInfoOf(LJData data)
        {
            // Data that is not plunder data gives null, and no fight info is built.
            if (!(data is LJDtPlunder))
            {
                return null;
            }
            // In an auto fight the plunder data passed in is ignored, and the info kept by
            // LJUIDataExclusiveEquip is used.
            LJPlunderInfo plunderInfo = LJUIHelperFight.Instance.FightType == LJFightType.PlunderAutoFight
                ? LJUIDataExclusiveEquip.Instance.PlunderMyInfo : (data as LJDtPlunder).PlunderMyInfo;

            LJArenaFightInfo fightInfo = new LJArenaFightInfo();
            fightInfo.RecordInfo = new LJArenaRecordInfo();
            // The challenger and defender ids and names come from each side's Player. A missing
            // hero info or player would throw here.
            fightInfo.RecordInfo.ChalengerId = plunderInfo.ChallengerHeroInfo.Player.CharId;
            fightInfo.RecordInfo.ChalengerName = plunderInfo.ChallengerHeroInfo.Player.CharName;
            fightInfo.RecordInfo.DefenderId = plunderInfo.DefendHeroInfo.Player.CharId;
            fightInfo.RecordInfo.DefenderName = plunderInfo.DefendHeroInfo.Player.CharName;
            fightInfo.ChallengerHeros = plunderInfo.ChallengerHeros;
            fightInfo.DefendHeros = plunderInfo.DefendHeros;
            return fightInfo;
        }
    }
}
