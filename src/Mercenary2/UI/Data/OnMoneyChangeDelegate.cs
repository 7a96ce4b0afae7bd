/*
 * Callback type taking the total money as one int.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnMoneyChange(int totalMoney);
}
