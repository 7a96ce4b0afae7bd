/*
 * Payload-free message whose type alone signals a recharge validation.
 */
namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 充值验证
	/// </summary>
	public class LJMsgRechargeVaild : LJMsgArgs
	{
		public LJMsgRechargeVaild()
		{
		}
	}
}
