/*
 * Plain data carrier for an order request. showChargePanel defaults to true unless a caller clears
 * it.
 */
namespace Cymevel.Mercenary2.Message
{
	/// <summary>
	/// 生成订单参数. 金额单位为分
	/// </summary>
	public class GenerateOrderArg
	{
		public int productCount;
		public string productId;
		public string productName;
		public int total;
		public int totalDollar;
		public string uuid;
		public string deviceId;
		public bool showChargePanel = true;
		public OnRechargeFail rechargeFailCB;
	}
}
