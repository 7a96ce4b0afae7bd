/*
 * Splits one character change notice into data operations. The PlayerMe parts are gathered into a
 * list and sent together as one change-result message. After that, arena rank, arena records, main
 * tasks and daily tasks each go as a message of their own. Each part is checked separately, so one
 * notice can send anywhere from none to five messages. A null part sends nothing, and neither does
 * an ArenaRank of zero or below.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Character field change notice; each part it carries goes as a change to the data that
    /// keeps it: moneys, bag, level, heroes gained, heroes' experience, mails added or deleted and
    /// VIP to PlayerMe, task progress to the task data, arena rank and records to the arena data.
    /// </summary>
    public class LJNetResCharInfoChange : LJCharChangeResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharChangeResultCmd; }
        }

        public void ProcessMessage()
        {
            // Collects the PlayerMe operations so they travel in one message, in the order they
            // are added: moneys, bag, heroes, hero experience, mails added, mails deleted,
            // materials, level, VIP.
            List<LJDtOperationParam> changes = new List<LJDtOperationParam>();
            if (Moneys != null)
            {
                changes.Add(new LJDtPlayer.OpMoney() { ChangeMoney = Moneys });
            }
            if (ChangeBags != null)
            {
                changes.Add(new LJDtPlayerMe.OPBagChangeRes() { ChangeBags = ChangeBags });
            }
            if (HeroAllInfos != null)
            {
                changes.Add(new LJDtPlayerMe.OPHeroChangeNotice() { Res = HeroAllInfos });
            }
            if (HeroInfos != null)
            {
                changes.Add(new LJDtPlayer.OPHeroExpChangeRes() { HeroInfos = HeroInfos });
            }
            if (Mails != null)
            {
                changes.Add(new LJDtPlayerMe.OPMailAdd() { MailList = Mails });
            }
            if (DeleteMails != null)
            {
                changes.Add(new LJDtPlayerMe.OPMailDel() { Mail = DeleteMails });
            }
            if (MaterialDetail != null)
            {
                changes.Add(new LJDtPlayerMe.OPExclusiveMaterialDetail() { MaterialDetail = MaterialDetail });
            }
            if (Char != null)
            {
                // Only Level and Exp are copied from Char; its other fields are not passed on.
                changes.Add(new LJDtPlayer.OPCharInfoChangeRes() { Level = Char.Level, Exp = Char.Exp });
            }
            if (CharVipChange != null)
            {
                // The VIP operation gets the whole notice in Res, not just CharVipChange.
                LJDtPlayerMe.OPVipChange param = new LJDtPlayerMe.OPVipChange();
                param.Res = this;
                changes.Add(param);
            }
            // An empty batch sends nothing. Example: a notice with only Moneys and ArenaRank 5
            // sends one PlayerMe message holding one OpMoney, then one arena message with Ranking
            // 5.
            if (changes.Count > 0)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, changes.ToArray()));
            }
            // A rank of 0 or below counts as no change, so no arena message is sent for it.
            if (ArenaRank > 0)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtArena,
                    new LJDtArena.OPArenaRankingChange() { Ranking = ArenaRank }));
            }
            if (ArenaRecordInfos != null)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtArena,
                    new LJDtArena.OPArenaRecordAdd() { RecordInfos = ArenaRecordInfos }));
            }
            // Main and daily task changes go to IdDtTask as separate messages, main tasks first.
            if (MasterTaskChanges != null)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtTask,
                    new LJDtTask.OPTaskMainMonitorRes() { TaskChanges = MasterTaskChanges }));
            }
            if (DailyTaskChanges != null)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtTask,
                    new LJDtTask.OPTaskDailyMonitorRes() { TaskChanges = DailyTaskChanges }));
            }
        }
    }
}
