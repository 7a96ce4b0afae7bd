/*
 * Mail categories numbered 0 to 3, with Character jumping to 100.
 */
namespace Cymevel.Mercenary2.Data
{
	public enum MailTypeEnum : int
	{
		None = 0,

		Notice = 1,
		System = 2,
		Platform = 3,
		Character = 100
	}
}
