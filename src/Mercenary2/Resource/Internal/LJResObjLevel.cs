using UnityEngine;

namespace Cymevel.Mercenary2.Resource.Internal
{
    /// <summary>
    /// Scene resource: the level name and the bundle that holds it (null when the level comes
    /// from the build). The load handler receives this object.
    /// </summary>
    public sealed class LJResObjLevel : LJResObject
    {
        private AssetBundle assetBundle;

        public LJResObjLevel(string levelName, AssetBundle assetBundle)
        {
            LevelName = levelName;
            this.assetBundle = assetBundle;
        }

        public string LevelName
        {
            get;
            private set;
        }

        public override object GetObj()
        {
            return this;
        }

        /// <summary>
        /// The scene bundle is unloaded with its assets once the level is no longer used.
        /// </summary>
        protected override void Release()
        {
            if (assetBundle != null)
            {
                assetBundle.Unload(true);
                assetBundle = null;
            }
        }
    }
}
