/*
 * Offers a static read-write LogUrl and static logging entry points that take a message plus
 * params arguments. Every method body here is empty, so calls produce no output.
 */
using UnityEngine;

namespace Cymevel.Mercenary2
{
	public static class LJLog
	{
		public static string LogUrl
		{
			get;
			set;
		}

        public static void LogException(string msg, params object[] objs)
        {
        }

        public static void LogError(string msg, params object[] objs)
        {
        }

        public static void LogPreferation(string msg, params object[] objs)
        {
        }

        public static void LogDevice(string msg, params object[] objs)
        {
        }
        public static void LogPerformance(string msg, params object[] objs)
        {
        }
	}
}
