/*
 * Holds the guild state that the guild screens read: the list of guilds open to join, the player's
 * guild with its members, and contribution counts. It also defines the parameter classes for guild
 * queries and operations, before and after joining. The read helpers look members up by character
 * id and compare counts against the guild master config, which they fetch by sending a query
 * message to the data manager. The protected change helpers edit the member list in place for
 * subclasses to call, and each does nothing when no guild data is loaded.
 */
using System.Collections.Generic;
using Cymevel.Mercenary2.Message;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// 公会数据: 入会前的公会列表, 入会后的公会数据和贡献.
    /// </summary>
    public abstract class LJDtAlliance : LJData
    {
        /// <summary>
        /// The join list starts empty rather than null; _allianceData stays null, meaning no guild,
        /// until a subclass fills it.
        /// </summary>
        public LJDtAlliance()
        {
            _allianceInfos = new List<LJAllianceInfo>();
        }

        #region Properties
        /// <summary>
        /// 入会前可加入的公会
        /// </summary>
        protected List<LJAllianceInfo> _allianceInfos;

        /// <summary>
        /// 所在公会; null 表示不在公会里
        /// </summary>
        protected LJAllianceData _allianceData;

        public LJAllianceData AllianceData
        {
            get { return _allianceData; }
        }

        /// <summary>
        /// 公会贡献
        /// </summary>
        public int Contribution { get; protected set; }

        /// <summary>
        /// 自己的贡献
        /// </summary>
        public int PlayerContribution { get; protected set; }
        #endregion

        #region 查询
        /// <summary>
        /// Returns the held list itself, so callers see later changes, and any edit a caller makes
        /// changes this object.
        /// </summary>
        public List<LJAllianceInfo> GetAllianceInfos()
        {
            return _allianceInfos;
        }

        /// <summary>
        /// The player's job in the guild; None when not in a guild or before the player data has
        /// loaded.
        /// </summary>
        public LJAllianceJobType GetMyVocation()
        {
            // Finds the member whose CharId equals the logged-in id; no match, including an empty
            // id, gives None.
            LJCharAlliacneInfo me = FindMember(GetMyCharId());
            return me == null ? LJAllianceJobType.None : me.JobType;
        }

        /// <summary>
        /// True when the presbyter seats of the guild table are all taken.
        /// </summary>
        public bool CheckPresbyterIsFull()
        {
            // Counts the presbyters among current members: with PresbyterNum 2 and two presbyters
            // this returns true, and with one it returns false.
            LJDtAllianceMasterTab tab = GetMasterTab();
            if (_allianceData == null || _allianceData.CharAlliacneInfos == null || tab == null)
            {
                // Without guild data, a member list or the master table, the seats count as not
                // full.
                return false;
            }
            int count = _allianceData.CharAlliacneInfos.FindAll(m => m.JobType == LJAllianceJobType.Presbyter).Count;
            return count >= tab.PresbyterNum;
        }

        /// <summary>
        /// True when the guild has as many members as the guild table allows.
        /// </summary>
        public bool CheckMemberIsFull()
        {
            LJDtAllianceMasterTab tab = GetMasterTab();
            if (_allianceData == null || _allianceData.CharAlliacneInfos == null || tab == null)
            {
                return false;
            }
            // For example, MaxNumber 30 with 30 members gives true, and 29 members gives false.
            return _allianceData.CharAlliacneInfos.Count >= tab.MaxNumber;
        }
        #endregion

        #region 修改
        protected void KickPlayer(string charId)
        {
            if (_allianceData == null || _allianceData.CharAlliacneInfos == null)
            {
                return;
            }
            // Removes every entry with that id; an unknown id leaves the list unchanged.
            _allianceData.CharAlliacneInfos.RemoveAll(m => m.CharId == charId);
        }

        /// <summary>
        /// The old chairman becomes a member and the new one chairman.
        /// </summary>
        protected void HandOver(string newChairmanId)
        {
            if (_allianceData == null || _allianceData.CharAlliacneInfos == null)
            {
                return;
            }
            // Every current chairman is demoted first, so at most one chairman remains; if the new
            // id is not a member, the list is left with no chairman.
            foreach (LJCharAlliacneInfo member in _allianceData.CharAlliacneInfos)
            {
                if (member.JobType == LJAllianceJobType.Chairman)
                {
                    member.JobType = LJAllianceJobType.Leaguer;
                }
            }
            LJCharAlliacneInfo chairman = FindMember(newChairmanId);
            if (chairman != null)
            {
                chairman.JobType = LJAllianceJobType.Chairman;
            }
        }

        /// <summary>
        /// Sets the job whatever it was before and does not check the presbyter limit, which
        /// CheckPresbyterIsFull tests separately.
        /// </summary>
        protected void SetPresbyter(string charId)
        {
            LJCharAlliacneInfo member = FindMember(charId);
            if (member != null)
            {
                member.JobType = LJAllianceJobType.Presbyter;
            }
        }

        protected void UnsetPresbyter(string charId)
        {
            LJCharAlliacneInfo member = FindMember(charId);
            // Only a presbyter is demoted, so calling this for a chairman or an ordinary member
            // changes nothing.
            if (member != null && member.JobType == LJAllianceJobType.Presbyter)
            {
                member.JobType = LJAllianceJobType.Leaguer;
            }
        }
        #endregion

        #region 内部
        private LJCharAlliacneInfo FindMember(string charId)
        {
            // Returns the first member with the id, or null when there is no guild, no member
            // list, or an empty id.
            if (_allianceData == null || _allianceData.CharAlliacneInfos == null || string.IsNullOrEmpty(charId))
            {
                return null;
            }
            return _allianceData.CharAlliacneInfos.Find(m => m.CharId == charId);
        }

        /// <summary>
        /// The logged-in character, as the login set it; a player data query may be waiting on a
        /// refresh from the server.
        /// </summary>
        private string GetMyCharId()
        {
            return LJPlayerSetting.Instance.GetCharId();
        }

        /// <summary>
        /// A loaded data object answers a query at once, so this reads what is already there and
        /// gives nothing before it has loaded.
        /// </summary>
        private LJDtAllianceMasterTab GetMasterTab()
        {
            // Stays null if the handler does not run before the send returns, for instance while
            // the data manager is holding config messages until the config info table has loaded.
            LJDtAllianceMasterTab tab = null;
            LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(LJDataGlobal.IdDtCfgAllianceMaster,
                delegate(LJData data)
                {
                    LJDtAllianceMasterCfg cfg = data as LJDtAllianceMasterCfg;
                    if (cfg != null)
                    {
                        // Reads the tab at key 0 of the guild master config.
                        tab = cfg.GetTab(0) as LJDtAllianceMasterTab;
                    }
                }, new LJData.QPAll()));
            return tab;
        }
        #endregion

        #region 入会前
        /// <summary>
        /// Query marker for the list of guilds open to join; it carries no fields.
        /// </summary>
        public class QPAllianceBefor : LJDtQueryParam
        {
        }

        /// <summary>
        /// Each Res class wraps one server result protocol and is paired by name with the request
        /// class before it.
        /// </summary>
        public class OPAllianceBeforRes : LJDtOperationParam
        {
            public LJAllianceGetInfosResultProtocol Res { get; set; }
        }

        public class OPAllianceJoin : LJDtOperationParam
        {
            public int AllianceId { get; set; }
        }

        public class OPAllianceJoinRes : LJDtOperationParam
        {
            public LJAllianceJoinResultProtocol Res { get; set; }
        }

        /// <summary>
        /// Name and logo chosen when creating a guild.
        /// </summary>
        public class OPAllianceCreate : LJDtOperationParam
        {
            public string Name { get; set; }
            public int LogoId { get; set; }
        }

        public class OPAllianceCreateRes : LJDtOperationParam
        {
            public LJAllianceCreateResultProtocol Res { get; set; }
        }

        public class OPAllianceSearch : LJDtOperationParam
        {
            public int AllianceId { get; set; }
        }

        public class OPAllianceSearchRes : LJDtOperationParam
        {
            public LJAllianceSearchResultProtocol Res { get; set; }
        }
        #endregion

        #region 入会后
        /// <summary>
        /// Query marker for the joined guild's own data.
        /// </summary>
        public class QPAllianceAfter : LJDtQueryParam
        {
        }

        public class OPAllianceAfterRes : LJDtOperationParam
        {
            public LJAllianceGetDataResultProtocol Res { get; set; }
        }

        public class OPAllianceGetRequestList : LJDtOperationParam
        {
        }

        public class OPAllianceGetRequestListRes : LJDtOperationParam
        {
            public LJAllicanceGetRequestListResultProtocol Res { get; set; }
        }

        /// <summary>
        /// Answers one join request by its id, with RequestType giving how it is answered.
        /// </summary>
        public class OPAllianceProcessJoin : LJDtOperationParam
        {
            public string RequestId { get; set; }
            public LJRequestType RequestType { get; set; }
        }

        public class OPAllianceProcessJoinRes : LJDtOperationParam
        {
            public LJAllianceRequestOperateResultProtocol Res { get; set; }
        }

        /// <summary>
        /// Carries a logo, a setting type and a minimum level in one request.
        /// </summary>
        public class OPAllianceSetting : LJDtOperationParam
        {
            public int LogoId { get; set; }
            public LJAllianceSettingType SettingType { get; set; }
            public int MinLevelLimit { get; set; }
        }

        public class OPAllianceSettingRes : LJDtOperationParam
        {
            public LJAllianceSettingResultProtocol Res { get; set; }
        }

        public class OPAllianceSetNotice : LJDtOperationParam
        {
            public string NewManifesto { get; set; }
        }

        public class OPAllianceSetNoticeRes : LJDtOperationParam
        {
            public LJAllianceManifestoReworkResultProtocol Res { get; set; }
        }

        /// <summary>
        /// Disband and quit carry no fields, so the acting character is not part of the request.
        /// </summary>
        public class OPAllianceDisband : LJDtOperationParam
        {
        }

        public class OPAllianceDisbandRes : LJDtOperationParam
        {
            public LJAllianceDisbandResultProtocol Res { get; set; }
        }

        public class OPAllianceQuit : LJDtOperationParam
        {
        }

        public class OPAllianceQuitRes : LJDtOperationParam
        {
            public LJAllianceExitResultProtocol Res { get; set; }
        }

        /// <summary>
        /// The character id to remove, in the same string form that KickPlayer matches against.
        /// </summary>
        public class OPAllianceKick : LJDtOperationParam
        {
            public string KickCharId { get; set; }
        }

        public class OPAllianceKickRes : LJDtOperationParam
        {
            public LJAllianceKickResultProtocol Res { get; set; }
        }

        /// <summary>
        /// Id of the member who is to become chairman, the same form that HandOver takes.
        /// </summary>
        public class OPAllianceHandOver : LJDtOperationParam
        {
            public string NewChairmanId { get; set; }
        }

        public class OPAllianceHandOverRes : LJDtOperationParam
        {
            public LJAllianceHandOverResultProtocol Res { get; set; }
        }

        /// <summary>
        /// The worship target's id and the kind of worship.
        /// </summary>
        public class OPAllianceWorship : LJDtOperationParam
        {
            public string WorshipId { get; set; }
            public LJAllianceWorshipType WorshipType { get; set; }
        }

        public class OPAllianceWorshipRes : LJDtOperationParam
        {
            public LJAllianceWorshipResultProtocol Res { get; set; }
        }

        public class OPAllianceWorshipReward : LJDtOperationParam
        {
        }

        public class OPAllianceWorshipRewardRes : LJDtOperationParam
        {
            public LJAllianceGetWorshipAwardResultProtocol Res { get; set; }
        }

        /// <summary>
        /// Target character id together with the kind of presbyter operation.
        /// </summary>
        public class OPAlliancePresbyter : LJDtOperationParam
        {
            public string PresbyterId { get; set; }
            public LJPresbyterOptType OptType { get; set; }
        }

        public class OPAlliancePresbyterRes : LJDtOperationParam
        {
            public LJAlliancePresbyterOptResultProtocol Res { get; set; }
        }
        #endregion
    }
}
