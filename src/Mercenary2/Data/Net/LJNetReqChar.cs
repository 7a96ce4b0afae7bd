/*
 * Requests for character actions and a few others, each pairing a protocol class with a fixed
 * code. ToMessage returns the request itself, so callers set its fields and pass it to
 * SendRequest, which serializes it under ProtocolCode. None of these classes implement
 * LJINetResponse, so GetResponseTypes never maps a code to them.
 */
namespace Cymevel.Mercenary2.Data.Net
{
	using Cymevel.MercenarySoldier2.Protocols;

	/// <summary>
	/// LJNetReqCharInfo, LJNetReqBuySkillPoint and LJNetReqShare all derive from LJEmptyProtocol
	/// and differ only in the code they send.
	/// </summary>
	public class LJNetReqCharInfo : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharInfoCmd;
			}
		}
		/// <summary>
		/// Because this returns the request itself, a reused instance sends whatever its fields
		/// hold at the moment of sending.
		/// </summary>
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqCharRename : LJCharRenameProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharRenameCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqCharChangePhoto : LJCharChangeIconProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharChangeIconCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqChangeLanguage : LJCharChangeLanguageProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharChangeLanguageCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqBuySkillPoint : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharBuySkillPointCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqExchangeMoney : LJCharExchangeMoneyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharExchangeMoneyCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// Sends LJCharSigninCmd; the class name and the code name differ.
	/// </summary>
	public class LJNetReqSign : LJCharSigninProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharSigninCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqGuideFinish : LJCharGuideFinishProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharGuideFinishCmd;
			}
		}
		/// <summary>
		/// Since the request is itself the message, its own fReConnect decides whether SendRequest
		/// arms a reply deadline.
		/// </summary>
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqCityBox : LJCharPickCityBoxProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharPickCityBoxCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqDrawGift : LJCharDrawGiftProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharDrawGiftCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqShare : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharShareCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// Sends LJCharUpdateFileCmd with the fields of LJCharUpdateFileProtocol.
	/// </summary>
	public class LJNetReqResDownloadStat : LJCharUpdateFileProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJCharUpdateFileCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// Sends LJOperatingActivityReceiveCmd with the fields of LJOperatingActivityReceiveProtocol.
	/// </summary>
	public class LJNetReqCollectActivityRewards : LJOperatingActivityReceiveProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJOperatingActivityReceiveCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// Sends LJActivityInfosCmd with the fields of LJActivityInfosProtocol.
	/// </summary>
	public class LJNetReqEveryDayFight : LJActivityInfosProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJActivityInfosCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// Sends LJLansquenetCallBackCmd with the fields of LJLansquenetCallBackProtocol.
	/// </summary>
	public class LJNetReqCallHero : LJLansquenetCallBackProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJLansquenetCallBackCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
}
