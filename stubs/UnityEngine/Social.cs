// Stand-in for the Unity engine (not rebuilt here): the social platform. Off Android and iOS the
// engine uses its local platform: signing in always succeeds, as the local user, here the
// machine's own account (its user name is the id); before that the id is empty.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static readonly ILocalUser user = new LocalUser();

		public static ILocalUser localUser { get { return user; } }

		sealed class LocalUser : ILocalUser
		{
			string userId = "";

			public string id { get { return userId; } }

			public void Authenticate(Action<bool> callback)
			{
				userId = Environment.UserName;
				if (callback != null)
				{
					callback(true);
				}
			}
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string id { get; }

		void Authenticate(Action<bool> callback);
	}
}
