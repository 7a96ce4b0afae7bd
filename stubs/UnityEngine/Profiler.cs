// Stand-in for the Unity engine (not rebuilt here): the profiler's memory figure, from the runtime's heap.
using System;

namespace UnityEngine
{
	public static class Profiler
	{
		public static uint usedHeapSize { get { return (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue); } }
	}
}
