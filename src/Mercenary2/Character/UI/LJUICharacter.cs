using UnityEngine;

namespace Cymevel.Mercenary2.Character.UI
{
    /// <summary>
    /// Represents a UI character in the game
    /// </summary>
    public class LJUICharacter : Character.Internal.LJCharacter
    {
        /// <summary>
        /// Gets the associated GameObject
        /// </summary>
        public GameObject GameObj => entity.GameObj;

        /// <summary>
        /// Constructor for LJUICharacter class
        /// </summary>
        public LJUICharacter() : base()
        {
        }
        
        /// <summary>
        /// Prepares the UI character
        /// </summary>
        /// <returns>Always true</returns>
        protected override bool PrepareCharacter()
        {
            // Preparation always succeeds and never touches the scene object. GameObj reads entity
            // on every access, so it reflects whatever entity holds at the time it is read.
            return true;
        }
        
        /// <summary>
        /// Destroys the UI character
        /// </summary>
        protected override void DestroyCharacter()
        {
        }
    }
}
