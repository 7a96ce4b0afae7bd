// Stand-in for the Unity engine (not rebuilt here): the log, written to standard output, with the
// call-back that the engine gives log listeners.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		static void Write(LogType type, object message, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.RaiseLog(text, stackTrace, type);
		}

		public static void Log(object message) { Write(LogType.Log, message, ""); }

		public static void Log(object message, Object context) { Log(message); }

		public static void LogWarning(object message) { Write(LogType.Warning, message, ""); }

		public static void LogWarning(object message, Object context) { LogWarning(message); }

		public static void LogError(object message) { Write(LogType.Error, message, Environment.StackTrace); }

		public static void LogError(object message, Object context) { LogError(message); }

		public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? ""); }
	}
}
