namespace LogicBattleTool.Math
{
    /// <summary>
    /// The battle's own seeded random numbers. The same seed gives the same sequence on every
    /// machine, so a battle replayed from its seed and inputs ends the same way.
    /// </summary>
    public class Random
    {
        private uint state;

        public Random(int seed)
        {
            state = (uint)seed;
        }

        /// <summary>
        /// The next raw value, 0 to 32767 (a linear congruential step).
        /// </summary>
        private int Next()
        {
            state = state * 1103515245u + 12345u;
            return (int)((state >> 16) & 0x7fff);
        }

        /// <summary>
        /// A whole number from min up to but not including max; min when the range is empty.
        /// </summary>
        public int GerRandomRange(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return min + Next() % (max - min);
        }

        /// <summary>
        /// A whole number from 0 to 99, compared by callers with a chance in percent.
        /// </summary>
        public int GetRandom100()
        {
            return GerRandomRange(0, 100);
        }
    }
}
