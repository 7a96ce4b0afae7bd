/*
 * Outgoing request contract: a protocol code and conversion to a send message.
 */
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data.Net
{
	public interface LJINetRequest
	{
		LJProtocolCode ProtocolCode { get; }

		LJClientSendProtocolBase ToMessage();
	}
}
