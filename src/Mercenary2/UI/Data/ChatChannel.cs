namespace Cymevel.Mercenary2.UI.Data
{
    /// <summary>
    /// 聊天频道: the tab index of the chat screen (0 world, 1 alliance, 2 private).
    /// </summary>
    public enum ChatChannel
    {
        World = 0,
        Guild = 1,
        Personal = 2,
    }
}
