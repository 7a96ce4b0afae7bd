using UnityEngine;
using Cymevel.Mercenary2.Resource.Internal;

namespace Cymevel.Mercenary2.Entity.Internal
{
    /// <summary>
    /// A level (scene): preparing it loads the level named by the scene resource.
    /// </summary>
    public abstract class LJEntityLevel : LJEntity
    {
        protected LJEntityLevel()
        {
        }

        /// <summary>
        /// Name of the level loaded; null before load and after release.
        /// </summary>
        protected string LevelName { get; set; }

        protected override bool PreparedRes(string strName)
        {
            LJResObjLevel level = resObj as LJResObjLevel;
            if (level == null || string.IsNullOrEmpty(level.LevelName))
            {
                return false;
            }

            LevelName = level.LevelName;
            Application.LoadLevel(LevelName);
            return true;
        }

        /// <summary>
        /// The level stays until the next one replaces it; only the name is dropped.
        /// </summary>
        protected override void DestroyRes()
        {
            LevelName = null;
        }
    }
}
