/*
 * Request messages for PVE maps and battle reports. Only the map list uses the empty base; every
 * other class inherits a payload whose fields the caller fills before sending, and ToMessage
 * returns that same object with no copy.
 */
namespace Cymevel.Mercenary2.Data.Net
{
	using Cymevel.MercenarySoldier2.Protocols;

	public class LJNetReqPVEMapList : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJMapInfosCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// Fight prepare and fight end are two requests with two payload types; nothing here connects
	/// one to the other.
	/// </summary>
	public class LJNetReqPVEFightPrepare : LJPVEFightePrepareProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJPVEFightePrepareCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqPVEFightEnd : LJPVEFighteEndProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJPVEFighteEndCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqResetMission : LJPVEResetMissionProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJPVEResetMissionCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// Claims a map's star award with its own payload, under the map star award code.
	/// </summary>
	public class LJNetReqStarGiftGet : LJPVEGetMapStarAwardProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJPVEGetMapStarAwardCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// Sends the sweep command; the class name differs from the code, so search for it by
	/// LJSweepCmd.
	/// </summary>
	public class LJNetReqWipeOut : LJSweepProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJSweepCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// Getting a report and sharing one are separate commands with separate payloads.
	/// </summary>
	public class LJNetReqReportGet : LJGetBattleReportProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJGetBattleReportCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqReportShare : LJShareBattleProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJShareBattleCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
}
