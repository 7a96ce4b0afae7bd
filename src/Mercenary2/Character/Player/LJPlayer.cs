namespace Cymevel.Mercenary2.Character.Player
{
    /// <summary>
    /// Represents a Player character in the game
    /// </summary>
    public class LJPlayer : Internal.LJCharacter
    {
        /// <summary>
        /// Constructor for LJPlayer class
        /// </summary>
        public LJPlayer() : base()
        {
        }

        /// <summary>
        /// Prepares the Player character
        /// </summary>
        /// <returns>Always true</returns>
        protected override bool PrepareCharacter()
        {
            // The player needs no extra setup here, so this always reports ready; add any step
            // that can fail above it and return false on failure.
            return true;
        }

        /// <summary>
        /// Destroys the Player character
        /// </summary>
        protected override void DestroyCharacter()
        {
        }
    }
}
