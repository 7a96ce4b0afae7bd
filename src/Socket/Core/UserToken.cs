namespace Socket.Core
{
	/// <summary>
	/// 用户令牌: 会话所属的用户 (登陆前为空)
	/// </summary>
	public class UserToken
	{
		/// <summary>
		/// 用户ID
		/// </summary>
		public string UserId { get; set; }
	}
}
