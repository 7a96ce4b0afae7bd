namespace LogicBattleTool.Math
{
    /// <summary>
    /// A point or direction on the battle field: x runs from the left edge (0) to the right edge
    /// (21), y across the field. A value type, so a fighter's position copied from a position
    /// table never changes the table.
    /// </summary>
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x - b.x, a.y - b.y);
        }

        public static Vector2 operator -(Vector2 a)
        {
            return new Vector2(-a.x, -a.y);
        }

        public static Vector2 operator *(Vector2 a, float d)
        {
            return new Vector2(a.x * d, a.y * d);
        }

        public static Vector2 operator *(float d, Vector2 a)
        {
            return new Vector2(a.x * d, a.y * d);
        }

        public static Vector2 operator /(Vector2 a, float d)
        {
            return new Vector2(a.x / d, a.y / d);
        }

        /// <summary>
        /// The squared length; it orders distances like Length without a square root.
        /// </summary>
        public float SqrLength()
        {
            return x * x + y * y;
        }

        public float Length()
        {
            return (float)System.Math.Sqrt(x * x + y * y);
        }

        /// <summary>
        /// The unit vector of the same direction; a zero vector stays zero.
        /// </summary>
        public Vector2 NormalizedVector()
        {
            float length = Length();
            if (length < 1e-05f)
            {
                return new Vector2(0f, 0f);
            }
            return new Vector2(x / length, y / length);
        }

        /// <summary>
        /// The unit vector turned by angle degrees (counter-clockwise for a positive angle).
        /// </summary>
        public Vector2 Rotation(float angle)
        {
            Vector2 dir = NormalizedVector();
            double rad = angle * System.Math.PI / 180.0;
            float cos = (float)System.Math.Cos(rad);
            float sin = (float)System.Math.Sin(rad);
            return new Vector2(dir.x * cos - dir.y * sin, dir.x * sin + dir.y * cos);
        }

        public string GetLog()
        {
            return string.Format("({0},{1})", x, y);
        }

        public override string ToString()
        {
            return GetLog();
        }
    }
}
