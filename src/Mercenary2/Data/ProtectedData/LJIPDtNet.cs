/*
 * Contract for protected data that receives an LJNetManager through SetNetManager.
 */
using Cymevel.Mercenary2.Data.Net;

namespace Cymevel.Mercenary2.Data.ProtectedData
{
	public interface LJIPDtNet
	{
		void SetNetManager(LJNetManager netMgr);
	}
}
