// Stand-in for the Unity engine (not rebuilt here): the engine's random numbers, seedable.
namespace UnityEngine
{
	public static class Random
	{
		static int seedValue = System.Environment.TickCount;
		static System.Random rng = new System.Random(seedValue);

		// Setting the seed restarts the sequence, so a run can be repeated.
		public static int seed
		{
			get { return seedValue; }
			set
			{
				seedValue = value;
				rng = new System.Random(value);
			}
		}

		// A whole number from min (included) to max (excluded); min when max is not above it.
		public static int Range(int min, int max)
		{
			return max <= min ? min : rng.Next(min, max);
		}

		// A number from min to max, both included.
		public static float Range(float min, float max)
		{
			return min + (float)rng.NextDouble() * (max - min);
		}
	}
}
