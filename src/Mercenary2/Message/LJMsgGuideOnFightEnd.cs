/*
 * Carries the id of the mission whose fight ended, in a public field.
 */
namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 关卡战斗结束
	/// </summary>
	public class LJMsgGuideOnFightEnd : LJMsgArgs
	{
		public LJMsgGuideOnFightEnd(int missionId)
		{
			this.missionId = missionId;
		}

		public int missionId;
	}
}
