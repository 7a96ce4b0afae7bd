// Stand-in for the Unity engine (not rebuilt here): facts about the machine the player runs on.
// There is no graphics device: its name says so and its sizes are 0.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		// The same on every run on one machine and account.
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}

		public static string deviceModel { get { return Environment.MachineName; } }

		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

		public static string processorType { get { return RuntimeInformation.ProcessArchitecture + " x" + Environment.ProcessorCount; } }

		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }

		public static string graphicsDeviceName { get { return "Null Device"; } }

		public static string graphicsDeviceVersion { get { return "NULL 1.0 [No graphics]"; } }

		public static int graphicsMemorySize { get { return 0; } }

		public static int graphicsPixelFillrate { get { return 0; } }
	}
}
