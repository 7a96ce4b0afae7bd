/*
 * Contract for protected data that is given an int resource id.
 */
namespace Cymevel.Mercenary2.Data.ProtectedData
{
	public interface LJIPDtConfig
	{
		void SetResId(int resId);
	}
}
