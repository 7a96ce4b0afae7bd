// Stand-in for the Unity engine (not rebuilt here): the player's screen. Nothing is shown; its size
// is the environment's UNITY_SCREEN_SIZE ("width x height"), else 1280 x 720, and a host or a test
// may set it.
using System;

namespace UnityEngine
{
	public static class Screen
	{
		static int w;
		static int h;

		static void Init()
		{
			if (w > 0)
			{
				return;
			}
			w = 1280;
			h = 720;
			string set = Environment.GetEnvironmentVariable("UNITY_SCREEN_SIZE");
			if (!string.IsNullOrEmpty(set))
			{
				string[] parts = set.ToLowerInvariant().Split('x');
				int pw, ph;
				if (parts.Length == 2 && int.TryParse(parts[0].Trim(), out pw) && int.TryParse(parts[1].Trim(), out ph) && pw > 0 && ph > 0)
				{
					w = pw;
					h = ph;
				}
			}
		}

		public static int width
		{
			get { Init(); return w; }
			set { Init(); w = value; }
		}

		public static int height
		{
			get { Init(); return h; }
			set { Init(); h = value; }
		}
	}
}
