using Cymevel.MercenarySoldier2.Domain;
using Cymevel.MercenarySoldier2.Protocols;

namespace Cymevel.Mercenary2.Data
{
    /// <summary>
    /// Reads a player's battle line-up from its text form.
    /// </summary>
    public static class LJParsePlayerTools
    {
        /// <summary>
        /// Returns null for empty text or text that holds no player (an NPC, for example).
        /// </summary>
        public static LJParsePlayer ParsePlayer(string warCharInfo)
        {
            if (string.IsNullOrEmpty(warCharInfo))
            {
                return null;
            }
            return LJStringConvertPlayer.Parse(warCharInfo) as LJParsePlayer;
        }
    }
}
