using System.Collections.Generic;
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message.ProtectedData;
namespace Cymevel.Mercenary2.Data.Net
{
    /// <summary>
    /// Character field change notice; each part it carries goes as a change to the data that
    /// keeps it: moneys, bag, level, VIP and exclusive materials to PlayerMe, task progress to the
    /// task data.
    /// </summary>
    public class LJNetResCharInfoChange : LJCharChangeResultProtocol, LJINetResponse
    {
        public LJProtocolCode ProtocolCode
        {
            get { return LJProtocolCode.LJCharChangeResultCmd; }
        }

        public void ProcessMessage()
        {
            List<LJDtOperationParam> changes = new List<LJDtOperationParam>();
            if (Moneys != null)
            {
                changes.Add(new LJDtPlayer.OpMoney() { ChangeMoney = Moneys });
            }
            if (ChangeBags != null)
            {
                changes.Add(new LJDtPlayerMe.OPBagChangeRes() { ChangeBags = ChangeBags });
            }
            if (Char != null)
            {
                changes.Add(new LJDtPlayer.OPCharInfoChangeRes() { Level = Char.Level, Exp = Char.Exp });
            }
            if (CharVipChange != null)
            {
                LJDtPlayerMe.OPVipChange param = new LJDtPlayerMe.OPVipChange();
                param.Res = this;
                changes.Add(param);
            }
            if (MaterialDetail != null)
            {
                changes.Add(new LJDtPlayerMe.OPExclusiveMaterialDetail() { MaterialDetail = MaterialDetail });
            }
            if (changes.Count > 0)
            {
                LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtOpSetChangeResult(LJDataGlobal.IdDtPlayerMe, changes.ToArray()));
            }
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
