/*
 * Carries the id of the story to start in a public field.
 */
namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 开始剧情
	/// </summary>
	public class LJMsgStoryStart : LJMsgArgs
	{
		public LJMsgStoryStart(int storyId)
		{
			this.storyId = storyId;
		}

		public int storyId;
	}
}
