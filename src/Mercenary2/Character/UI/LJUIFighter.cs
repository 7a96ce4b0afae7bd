using UnityEngine;

namespace Cymevel.Mercenary2.Character.UI
{
    /// <summary>
    /// Represents a UI fighter character in the game
    /// </summary>
    public class LJUIFighter : Cymevel.Mercenary2.Character.Mercenary.Fighter.LJFighter
    {
        /// <summary>
        /// Gets the associated GameObject
        /// </summary>
        public GameObject GameObj => entity.GameObj;

        /// <summary>
        /// Constructor for LJUIFighter class
        /// </summary>
        public LJUIFighter() : base()
        {
        }
        
        /// <summary>
        /// Prepares the UI fighter
        /// </summary>
        /// <returns>Always true</returns>
        protected override bool PrepareCharacter()
        {
            // This fighter always reports ready without adding setup of its own. GameObj is read
            // live from entity, so it has no separate copy to prepare or release here.
            return true;
        }
        
        /// <summary>
        /// Destroys the UI fighter
        /// </summary>
        protected override void DestroyCharacter()
        {
        }
    }
}
