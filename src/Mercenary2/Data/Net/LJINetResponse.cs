/*
 * Incoming response contract: a protocol code and a method to process it.
 */
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data.Net
{
	public interface LJINetResponse
	{
		LJProtocolCode ProtocolCode { get; }
		
		void ProcessMessage();
	}
}
