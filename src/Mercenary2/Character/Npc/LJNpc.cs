namespace Cymevel.Mercenary2.Character.Npc
{
    /// <summary>
    /// Represents an NPC character in the game
    /// </summary>
    public class LJNpc : Internal.LJCharacter
    {
        /// <summary>
        /// Constructor for LJNpc class
        /// </summary>
        public LJNpc() : base()
        {
        }

        /// <summary>
        /// Prepares the NPC character
        /// </summary>
        /// <returns>Always true</returns>
        protected override bool PrepareCharacter()
        {
            // NPC preparation has no steps of its own and always reports success; a setup step
            // that can fail would need to return false before this line.
            return true;
        }

        /// <summary>
        /// Destroys the NPC character
        /// </summary>
        protected override void DestroyCharacter()
        {
        }
    }
}
