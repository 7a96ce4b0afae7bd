/*
 * Listener called with a guide id at guide begin and at guide end.
 */
namespace Cymevel.Mercenary2.Logic.Guide
{
	public interface IGuideStateListener
	{
		void OnGuideBegin(int guiID);

		void OnGuideEnd(int guiID);
	}
}
