namespace Cymevel.Mercenary2.UI.Data
{
    /// <summary>
    /// 一个游戏服务器. State: 1 Busy, 2 Introduce, 3 Full, 4 Repairing.
    /// </summary>
    public class ServerData
    {
        public int Id;
        public string name;
        public byte state;
        public byte NoticeState;
        public string NoticeUrl;
    }
}
