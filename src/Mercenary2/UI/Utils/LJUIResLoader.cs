namespace Cymevel.Mercenary2.UI.Utils
{
    /// <summary>
    /// 界面资源加载: where a view of the interface is loaded from.
    /// </summary>
    public class LJUIResLoader
    {
        public enum PathType
        {
            /// <summary>
            /// NGUI预设
            /// </summary>
            NGUIPrefab,
        }
    }
}
