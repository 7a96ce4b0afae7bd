/*
 * Request messages for hero actions, one class per command. Several class names differ from the
 * codes they return, so find a request by its ProtocolCode or its payload base rather than by its
 * name. Each class returns itself from ToMessage, so the inherited fields the caller fills are
 * what gets sent.
 */
namespace Cymevel.Mercenary2.Data.Net
{
	using Cymevel.MercenarySoldier2.Protocols;

	/// <summary>
	/// The info query is the only request here that has no payload of its own; it takes the empty
	/// base.
	/// </summary>
	public class LJNetReqHeroInfo : LJEmptyProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJHeroInfosCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqHeroImproveQuality : LJHeroImproveQualityProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJHeroImproveQualityCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqHeroImproveStar : LJHeroImproveStarProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJHeroImproveStarCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// Raising stars from pieces is a separate command and payload from the plain star raise, not a
	/// flag on it.
	/// </summary>
	public class LJNetReqHeroImproveStarPiece : LJHeroImproveStarPieceProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJHeroImproveStarPieceCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqPutOnEquip : LJHeroPutOnEquipmentProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJHeroPutOnEquipmentCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	/// <summary>
	/// Sends the auto put-on command, which has a different code and payload from the single put-on
	/// request above.
	/// </summary>
	public class LJNetReqEquipShortCut : LJHeroAutoPutOnEquProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJHeroAutoPutOnEquCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqSkillLevelUp : LJHeroSkillUpProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJHeroSkillUpCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}

	public class LJNetReqStrengthEqiup : LJHeroEquipEnhanceProtocol, LJINetRequest
	{
		public LJProtocolCode ProtocolCode
		{
			get
			{
				return LJProtocolCode.LJHeroEquipEnhanceCmd;
			}
		}
		public LJClientSendProtocolBase ToMessage()
		{
			return this;
		}
	}
}
