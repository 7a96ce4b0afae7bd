/*
 * Request wrappers for alliance commands. Each inherits its fields from one alliance protocol
 * class and adds the two LJINetRequest members. A sender reads ProtocolCode to pick the command
 * and calls ToMessage to get the body. ToMessage returns the instance itself, not a copy, so the
 * object the caller filled in is the object handed on. Class names and command names do not always
 * match, so the code a class returns is what decides which server command it triggers.
 */
namespace Cymevel.Mercenary2.Data.Net
{
	using Cymevel.MercenarySoldier2.Protocols;

	public class LJNetReqAllianceCreate : LJAllianceCreateProtocol, LJINetRequest
	{
		/// <summary>
		/// The getter returns a constant, so every instance reports LJAllianceCreateCmd whatever
		/// its inherited fields hold.
		/// </summary>
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceCreateCmd;
			}
		}
		/// <summary>
		/// Returning this compiles only because LJAllianceCreateProtocol is an
		/// LJClientSendProtocolBase. The returned reference is the same object, so fields changed
		/// after this call are seen through it too.
		/// </summary>
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	/// <summary>
	/// Disband, GetData, GetInfos, GetRequestList, Quit and WorshipReward all derive from
	/// LJEmptyProtocol. Their body type is identical, so only ProtocolCode tells them apart, and
	/// changing one code changes which command that class sends.
	/// </summary>
	public class LJNetReqAllianceDisband : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceDisbandCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqAllianceGetData : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceGetDataCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqAllianceGetInfos : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceGetInfosCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqAllianceGetRequestList : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllicanceGetRequestListCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqAllianceHandOver : LJAllianceHandOverProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceHandOverCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqAllianceJoin : LJAllianceJoinProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceJoinCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqAllianceKick : LJAllianceKickProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceKickCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqAlliancePresbyter : LJAlliancePresbyterOptProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAlliancePresbyterOptCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	/// <summary>
	/// The ProcessJoin class uses the LJAllianceRequestOperateProtocol body and sends
	/// LJAllianceRequestOperateCmd; no command named after ProcessJoin is involved.
	/// </summary>
	public class LJNetReqAllianceProcessJoin : LJAllianceRequestOperateProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceRequestOperateCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	/// <summary>
	/// Quit maps to LJAllianceExitCmd. For example, new LJNetReqAllianceQuit().ProtocolCode yields
	/// LJAllianceExitCmd.
	/// </summary>
	public class LJNetReqAllianceQuit : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceExitCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqAllianceSearch : LJAllianceSearchProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceSearchCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	/// <summary>
	/// The Notice class sends LJAllianceManifestoReworkCmd with an
	/// LJAllianceManifestoReworkProtocol body.
	/// </summary>
	public class LJNetReqAllianceNotice : LJAllianceManifestoReworkProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceManifestoReworkCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqAllianceSetting : LJAllianceSettingProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceSettingCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	/// <summary>
	/// Classes named Tuitu map either to alliance war commands (LJAllianceWar...) or to alliance
	/// fight commands (LJAllianceFight...). This one sends LJAllianceWarInfoCmd.
	/// </summary>
	public class LJNetReqAllianceTuitu : LJAllianceWarInfoProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceWarInfoCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	/// <summary>
	/// CurFightPlayer maps to LJAllianceWarCurFighterInfoCmd and its matching protocol body.
	/// </summary>
	public class LJNetReqAllianceTuituCurFightPlayer : LJAllianceWarCurFighterInfoProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceWarCurFighterInfoCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	/// <summary>
	/// This class sends the damage ranking command. The separate LJNetAllianceWarDamage class below
	/// sends the damage list command instead.
	/// </summary>
	public class LJNetReqAllianceTuituDamage : LJAllianceWarDamageRankingProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceWarDamageRankingCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	/// <summary>
	/// Unlike its neighbours, this class name has no Req part, yet it implements LJINetRequest in
	/// the same way as the rest.
	/// </summary>
	public class LJNetAllianceWarDamage : LJAllianceWarDamageListProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceWarDamageListCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqAllianceTuituGoodsInfo : LJAllianceWarGoodsInfoProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceWarGoodsInfoCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	/// <summary>
	/// ApplyGoodQueue uses LJAllianceWarGoodsApplyListCmd, while ApplyGood below uses
	/// LJAllianceWarApplyGoodsCmd. The two differ only in word order, so check which one a caller
	/// needs.
	/// </summary>
	public class LJNetReqAllianceTuituApplyGoodQueue : LJAllianceWarGoodsApplyListProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceWarGoodsApplyListCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqAllianceTuituApplyGood : LJAllianceWarApplyGoodsProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceWarApplyGoodsCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	/// <summary>
	/// AssignGood and AssignRecord send LJAllianceWarAssignGoodsCmd and
	/// LJAllianceWarAssignRecordCmd respectively, each with its own protocol body.
	/// </summary>
	public class LJNetReqAllianceTuituAssignGood : LJAllianceWarAssignGoodsProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceWarAssignGoodsCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqAllianceTuituAssignRecord : LJAllianceWarAssignRecordProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceWarAssignRecordCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqAllianceTuituReset : LJAllianceWarResetProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceWarResetCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	/// <summary>
	/// Enter, FightBegin and FightEnd use LJAllianceFight... commands rather than LJAllianceWar...
	/// ones. FightBegin maps to LJAllianceFightPrepareCmd, not to a command named Begin.
	/// </summary>
	public class LJNetReqAllianceTuituEnter : LJAllianceFightEnterProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceFightEnterCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqAllianceTuituFightBegin : LJAllianceFightPrepareProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceFightPrepareCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqAllianceTuituFightEnd : LJAllianceFightEndProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceFightEndCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	/// <summary>
	/// Opening the war uses LJAllianceWarOpenCmd. Here Open sits at the front of the class name
	/// rather than after Tuitu.
	/// </summary>
	public class LJNetReqOpenAllianceTuitu : LJAllianceWarOpenProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceWarOpenCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	/// <summary>
	/// FightRecord sends LJAllianceFightInfoCmd, so the record is requested with the fight-info
	/// body.
	/// </summary>
	public class LJNetReqAllianceFightRecord : LJAllianceFightInfoProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceFightInfoCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	/// <summary>
	/// Worship carries LJAllianceWorshipProtocol fields. The reward class after it has an
	/// LJEmptyProtocol body and sends LJAllianceGetWorshipAwardCmd.
	/// </summary>
	public class LJNetReqAllianceWorship : LJAllianceWorshipProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceWorshipCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqAllianceWorshipReward : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJAllianceGetWorshipAwardCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
}
