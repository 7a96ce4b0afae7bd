/*
 * Byte login result: None 0, Logined 1, WrongAccount 2, WrongPassword 3.
 */
namespace Cymevel.Mercenary2.Data
{
	public enum LoginResultEnum : byte
	{
		None	= 0,

		//登录到角色界面流程
		Logined = 1,
		WrongAccount,
		WrongPassword,
	}
}
