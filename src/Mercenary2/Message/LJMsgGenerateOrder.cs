/*
 * Wraps an order argument object so it can travel as a message.
 */
namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 生成充值订单
	/// </summary>
	public class LJMsgGenerateOrder : LJMsgArgs
	{
		public LJMsgGenerateOrder(GenerateOrderArg msg)
		{
			Msg = msg;
		}

		public GenerateOrderArg Msg { get; private set; }
	}
}
