namespace LogicBattleTool.Math
{
    /// <summary>
    /// Rounding and comparing for the battle logic. Values are rounded to fixed decimals and
    /// compared with a 1E-05 margin so the same inputs give the same results on every run.
    /// </summary>
    public static class LJMath
    {
        public const float Epsilon = 1E-05f;

        /// <summary>
        /// Rounds to the given number of decimals, halves away from zero.
        /// </summary>
        public static float Round(float value, int digits)
        {
            if (float.IsNaN(value) || float.IsInfinity(value))
            {
                return value;
            }
            return (float)System.Math.Round((double)value, digits, System.MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Rounds to the nearest whole number, halves away from zero.
        /// </summary>
        public static int Round(float value)
        {
            return (int)System.Math.Round((double)value, System.MidpointRounding.AwayFromZero);
        }

        public static bool IsAGreatThanB(float a, float b)
        {
            return Round(a - b, 4) > Epsilon;
        }

        public static bool IsALessThanB(float a, float b)
        {
            return Round(a - b, 4) < -Epsilon;
        }
    }
}
