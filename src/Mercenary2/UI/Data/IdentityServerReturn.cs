namespace Cymevel.Mercenary2.UI.Data
{
    /// <summary>
    /// The identity server's JSON answer at login: the server the account last played on.
    /// </summary>
    public class IdentityServerReturn
    {
        public IdentityServerInfo ServerInfos { get; set; }
    }

    public class IdentityServerInfo
    {
        public int ServerId { get; set; }
        public string ServerIp { get; set; }
        public int Port { get; set; }
        public string ServerName { get; set; }
        public int ServerState { get; set; }
    }
}
