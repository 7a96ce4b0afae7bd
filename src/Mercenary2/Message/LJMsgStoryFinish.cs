/*
 * Carries the finished story's id in a public field.
 */
namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 剧情播完, -1 表示没有播放剧情
	/// </summary>
	public class LJMsgStoryFinish : LJMsgArgs
	{
		public LJMsgStoryFinish(int storyId)
		{
			this.storyId = storyId;
		}

		public int storyId;
	}
}
