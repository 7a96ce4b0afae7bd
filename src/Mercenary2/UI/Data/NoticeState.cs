namespace Cymevel.Mercenary2.UI.Data
{
    /// <summary>
    /// 公告状态 of the game info: when the login notice shows, from the game or from a web page.
    /// </summary>
    public enum NoticeState
    {
        None = 0,
        FirstByGame = 1,
        EveryTimeByGame = 2,
        FirstByUrl = 3,
        EveryTimeByUrl = 4,
        IsMaintenance = 5,
    }
}
