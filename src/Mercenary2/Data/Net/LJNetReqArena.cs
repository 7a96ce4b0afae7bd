/*
 * Request wrappers for arena commands. Each combines one arena protocol body with a constant
 * LJProtocolCode and returns itself from ToMessage. BuyTicket, Record, Refresh and ResetCd all
 * derive from LJEmptyProtocol, so for those four the code alone identifies the request.
 */
namespace Cymevel.Mercenary2.Data.Net
{
	using Cymevel.MercenarySoldier2.Protocols;

	/// <summary>
	/// The Base request carries LJArenaCharInfoProtocol fields and is sent as LJArenaCharInfoCmd.
	/// </summary>
	public class LJNetReqArenaBase : LJArenaCharInfoProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJArenaCharInfoCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqArenaBuyTicket : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJArenaBuyTicketCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqArenaFight : LJArenaChallengeProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJArenaChallengeCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqArenaLineup : LJArenaChangeLineupProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJArenaChangeLineupCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	/// <summary>
	/// Ranking maps to LJArenaTopInfosCmd, the only arena command here with "Top" in its name.
	/// </summary>
	public class LJNetReqArenaRanking : LJArenaTopInfosProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJArenaTopInfosCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	public class LJNetReqArenaRecord : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJArenaRecordInfosCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	/// <summary>
	/// Refresh sends LJArenaChangeDefenderCmd, so a refresh is issued as the change-defender
	/// command.
	/// </summary>
	public class LJNetReqArenaRefresh : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJArenaChangeDefenderCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
	/// <summary>
	/// ResetCd maps to LJArenaResetCmd. For example, new LJNetReqArenaResetCd().ProtocolCode gives
	/// LJArenaResetCmd.
	/// </summary>
	public class LJNetReqArenaResetCd : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJArenaResetCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
}
