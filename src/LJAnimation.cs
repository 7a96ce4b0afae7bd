/// <summary>
/// How an entity's animation clip plays, as the entity's PlayAnim takes it (a byte).
/// </summary>
public class LJAnimation
{
    public enum PlayMode : byte
    {
        /// <summary>
        /// Plays once and holds the last frame.
        /// </summary>
        ClampForever = 0,
        /// <summary>
        /// Plays once and goes back to the first frame.
        /// </summary>
        Once = 1,
        Loop = 2,
    }
}
