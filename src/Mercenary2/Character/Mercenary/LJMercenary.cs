namespace Cymevel.Mercenary2.Character.Mercenary
{
    /// <summary>
    /// Represents a Mercenary character in the game
    /// </summary>
    public class LJMercenary : Internal.LJCharacter
    {
        /// <summary>
        /// Constructor for LJMercenary class
        /// </summary>
        public LJMercenary() : base()
        {
        }

        /// <summary>
        /// Prepares the Mercenary character
        /// </summary>
        /// <returns>Always true</returns>
        protected override bool PrepareCharacter()
        {
            // No mercenary-specific setup happens here, so preparation cannot fail; any check that
            // can fail must return false instead of reaching this unconditional true.
            return true;
        }

        /// <summary>
        /// Destroys the Mercenary character
        /// </summary>
        protected override void DestroyCharacter()
        {
        }
    }
}
