/*
 * Request messages for the exclusive feature, one class per command. Each pairs one inherited
 * protocol payload with one fixed LJProtocolCode, and ToMessage returns the same instance, so
 * whatever the caller writes into the inherited fields before sending is what goes out. No class
 * here adds fields or checks the values it is given.
 */
namespace Cymevel.Mercenary2.Data.Net
{
	using Cymevel.MercenarySoldier2.Protocols;

	public class LJNetReqLJExclusiveCompose : LJExclusiveComposeProtocol, LJINetRequest
	{
		/// <summary>
		/// The code is a constant for each class; if the payload base changes, this value has to
		/// change with it, since nothing here checks that the two match.
		/// </summary>
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJExclusiveComposeCmd;
			}
		}
		/// <summary>
		/// Returns this rather than building a new message, so the message and the request are one
		/// object and later edits to the request show in the message too.
		/// </summary>
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqLJExclusiveGetMaterialDetails : LJExclusiveGetMaterialDetailsProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJExclusiveGetMaterialDetailsCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqLJExclusiveGetRobRecode : LJExclusiveGetRobRecodeProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJExclusiveGetRobRecodeCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqLJExclusiveImprove : LJExclusiveImproveProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJExclusiveImproveCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqLJExclusiveOpenDefend : LJExclusiveOpenDefendProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJExclusiveOpenDefendCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqLJExclusiveRefresh : LJExclusiveRefreshProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJExclusiveRefreshCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// Robbing and ending the rob fight are two requests with two payload types; nothing in these
	/// classes links one to the other, so the caller supplies whatever ties them together.
	/// </summary>
	public class LJNetReqLJExclusiveRob : LJExclusiveRobProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJExclusiveRobCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqLJExclusiveRobFightEnd : LJExclusiveRobFightEndProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJExclusiveRobFightEndCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqLJExclusiveUpStar : LJExclusiveUpStarProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJExclusiveUpStarCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqLJExclusiveUseStaminaItem : LJExclusiveUseStaminaItemProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJExclusiveUseStaminaItemCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
}
