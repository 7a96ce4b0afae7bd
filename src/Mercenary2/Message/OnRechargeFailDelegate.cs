/*
 * Argument-free callback type declared for a failed recharge.
 */
namespace Cymevel.Mercenary2.Message
{
	public delegate void OnRechargeFail();
}
