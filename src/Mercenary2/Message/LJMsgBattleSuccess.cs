/*
 * Payload-free message that signals a battle victory by its type alone.
 */
namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 战斗胜利
	/// </summary>
	public class LJMsgBattleSuccess : LJMsgArgs
	{
		public LJMsgBattleSuccess()
		{
		}
	}
}
