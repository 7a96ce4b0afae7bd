using System.Collections.Generic;
using Cymevel.Mercenary2.Data;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Logic.Battle
{
    /// <summary>
    /// A player's side of a battle as the server described it: the player and the heroes it
    /// fights with, each a hero record made from the described level, quality, star, equipment
    /// and skills, with the described current health and energy.
    /// </summary>
    public class LJPlayerWarCharacter
    {
        public LJParseChar Player;

        public List<LJDtHero> Heroes = new List<LJDtHero>();
    }
}
