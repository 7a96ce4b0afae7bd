namespace Cymevel.Mercenary2.Resource.Internal
{
    /// <summary>
    /// Resource layer switches shared by its classes.
    /// </summary>
    public static class LJResGlobalInternal
    {
        /// <summary>
        /// True when the game runs in the editor: resources are then read from the project folder
        /// rather than from packets.
        /// </summary>
        public static bool IsEditor
        {
            get { return UnityEngine.Application.isEditor; }
        }
    }
}
