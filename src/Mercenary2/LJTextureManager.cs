namespace Cymevel.Mercenary2
{
    /// <summary>
    /// Textures shared by the screens.
    /// </summary>
    public static class LJTextureManager
    {
        /// <summary>
        /// Resource ids of the masks that icons are cut with.
        /// </summary>
        public static class LJUIMaskIconID
        {
            /// <summary>
            /// The round mask of hero heads.
            /// </summary>
            public const int CircleID = 159503;
        }
    }
}
