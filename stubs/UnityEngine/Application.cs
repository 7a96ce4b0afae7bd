// Stand-in for the Unity engine (not rebuilt here): the running player. Its data folders lie
// under one folder: the environment's UNITY_DATA_ROOT, else the machine's temp folder. It runs as
// the desktop player of this machine, never as Android or iOS; it is the editor only when the
// environment's UNITY_IS_EDITOR is 1 or true; its language is UNITY_SYSTEM_LANGUAGE (a
// SystemLanguage name) when set, else the machine's.
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static LogCallback logHandler;

		public static string loadedLevelName { get; private set; } = "";

		public static void LoadLevel(string name)
		{
			EngineLoop.LoadScene();
			// The scenes' art is not here: a loaded level holds only the camera each scene starts with.
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			loadedLevelName = name;
			Debug.Log("Application.LoadLevel: " + name);
		}

		public static void Quit()
		{
			EngineLoop.QuitRequested = true;
			Debug.Log("Application.Quit");
		}

		public static bool isPlaying { get { return true; } }

		public static bool isEditor
		{
			get
			{
				string v = Environment.GetEnvironmentVariable("UNITY_IS_EDITOR");
				return v == "1" || string.Equals(v, "true", StringComparison.OrdinalIgnoreCase);
			}
		}

		public static RuntimePlatform platform
		{
			get
			{
				if (isEditor)
				{
					return RuntimePlatform.WindowsEditor;
				}
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				{
					return RuntimePlatform.WindowsPlayer;
				}
				if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
				{
					return RuntimePlatform.OSXPlayer;
				}
				return RuntimePlatform.LinuxPlayer;
			}
		}

		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage lang;
				string set = Environment.GetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE");
				if (!string.IsNullOrEmpty(set))
				{
					return Enum.TryParse(set, true, out lang) ? lang : SystemLanguage.Unknown;
				}
				CultureInfo culture = CultureInfo.CurrentUICulture;
				while (culture.Parent != null && culture.Parent != culture && culture.Parent.Name.Length > 0)
				{
					culture = culture.Parent;
				}
				// The invariant culture of a bare machine reads as English.
				if (culture.Name.Length == 0)
				{
					return SystemLanguage.English;
				}
				return Enum.TryParse(culture.EnglishName, true, out lang) ? lang : SystemLanguage.Unknown;
			}
		}

		// The player's own writable folder; it is made when first asked for.
		public static string persistentDataPath
		{
			get
			{
				string path = Path.Combine(DataRoot, "persistent");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string streamingAssetsPath { get { return Path.Combine(DataRoot, "StreamingAssets"); } }

		// Nothing is opened: the address is logged.
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		public static void RegisterLogCallback(LogCallback handler) { logHandler = handler; }

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			if (logHandler != null)
			{
				logHandler(condition, stackTrace, type);
			}
		}

		internal static string DataRoot
		{
			get
			{
				string root = Environment.GetEnvironmentVariable("UNITY_DATA_ROOT");
				if (string.IsNullOrEmpty(root))
				{
					root = Path.Combine(Path.GetTempPath(), "game-data");
				}
				return root;
			}
		}
	}
}
