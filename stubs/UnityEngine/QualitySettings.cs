// Stand-in for the Unity engine (not rebuilt here): render settings, kept as set; nothing is drawn.
namespace UnityEngine
{
	public static class QualitySettings
	{
		public static int antiAliasing { get; set; }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
	}
}
