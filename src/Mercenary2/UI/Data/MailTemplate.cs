/*
 * Mail template kinds with two values: Info 0 and Reward 1.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public enum MailTemplate
	{
		Info = 0,
		Reward,
	}
}
