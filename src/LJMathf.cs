/// <summary>
/// Small float helpers for the battle's view code.
/// </summary>
public static class LJMathf
{
    public static float Min(float a, float b)
    {
        return a < b ? a : b;
    }

    public static float Abs(float value)
    {
        return value < 0 ? -value : value;
    }
}
