using Cymevel.MercenarySoldier2.Protocols;
using Cymevel.Mercenary2.Message;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
    /// <summary>
    /// Builds a skill from a hero's skill message, then loads its table row.
    /// </summary>
    public class LJPDtSkill : LJDtSkill
    {
        protected DataPreparedHandler handler;

        public LJPDtSkill()
        {
        }

        //是否已收到配置数据
        public bool Prepared { get; protected set; }

        /// <summary>
        /// The handler fires when the skill config answer comes back, not within this call.
        /// </summary>
        public void Prepare(LJHeroSkillInfo info, DataPreparedHandler handler)
        {
            this.handler = handler;

            Id = info.ConfigId;
            Level = (short)info.Level;

            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(
                LJDataGlobal.IdDtCfgSkill, OnSkillCfgQueried, new LJData.QPAll()));
        }

        /// <summary>
        /// Prepared is set even when the config has no row for Id, so Tab may still be null.
        /// </summary>
        protected void OnSkillCfgQueried(LJData data)
        {
            LJDtSkillCfg skillCfg = data as LJDtSkillCfg;
            if (null != skillCfg)
            {
                this.Tab = skillCfg.GetTab(Id) as LJDtSkillTab;
            }

            Prepared = true;

            if (null != handler)
            {
                handler();
            }
        }
    }
}
