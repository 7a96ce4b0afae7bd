/*
 * Carries the id of the finished guide in a public field.
 */
namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 引导完成
	/// </summary>
	public class LJMsgGuideFinish : LJMsgArgs
	{
		public LJMsgGuideFinish(int guideId)
		{
			this.guideId = guideId;
		}

		public int guideId;
	}
}
