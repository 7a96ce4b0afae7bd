/*
 * Contract for an action run for a given guide id.
 */
namespace Cymevel.Mercenary2.Logic.Guide
{
	public interface LJGuideAction
	{
		void DoAction(int guideID);
	}
}
