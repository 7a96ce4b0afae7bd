using System;
using Cymevel.Mercenary2.UI.Utils;

namespace Cymevel.Mercenary2.UI.Show.Panel
{
    /// <summary>
    /// Names the view a panel class is loaded from: its kind, its resource name, and whether the
    /// view is kept once loaded.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class LJUIPanelAttribute : Attribute
    {
        public LJUIPanelAttribute(LJUIResLoader.PathType pathType, string path, bool cache)
        {
            PathType = pathType;
            Path = path;
            Cache = cache;
        }

        public LJUIResLoader.PathType PathType { get; private set; }
        public string Path { get; private set; }
        public bool Cache { get; private set; }
    }
}
