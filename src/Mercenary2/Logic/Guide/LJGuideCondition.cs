/*
 * Guide condition test, overloaded for a string sub-condition or an int index.
 */
namespace Cymevel.Mercenary2.Logic.Guide
{
	public interface LJGuideCondition
	{
		bool IsPassed(string subCondition);
		bool IsPassed(int index);
	}
}
