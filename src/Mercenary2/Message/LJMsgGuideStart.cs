/*
 * Carries the id of the guide to start in a public field.
 */
namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 开始引导
	/// </summary>
	public class LJMsgGuideStart : LJMsgArgs
	{
		public LJMsgGuideStart(int guideId)
		{
			this.guideId = guideId;
		}

		public int guideId;
	}
}
