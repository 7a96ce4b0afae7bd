namespace Cymevel.Mercenary2
{
    /// <summary>
    /// Update priorities of the resource packets (the load point of a row of the update list): 1
    /// must be downloaded before the game goes on; 2 to 4 download in the background, in that
    /// order, and the part of the game that needs a group waits for it (IsPriorityDone,
    /// ShowUpdatePanelWithPriority).
    /// </summary>
    public static class LJResUpdatePriorityType
    {
        /// <summary>
        /// Hero portraits and heads.
        /// </summary>
        public const int Portrait = 2;

        /// <summary>
        /// Heads shown first (the book of heroes).
        /// </summary>
        public const int AvatarFirst = 2;

        /// <summary>
        /// Hero models of the ten-draw lottery.
        /// </summary>
        public const int TRUPPAGES = 3;

        /// <summary>
        /// The later chapters of the fight map.
        /// </summary>
        public const int P_REIGN_UPDATE = 3;

        /// <summary>
        /// The arena.
        /// </summary>
        public const int LJUpdateResPriority_Arena = 4;
    }
}
