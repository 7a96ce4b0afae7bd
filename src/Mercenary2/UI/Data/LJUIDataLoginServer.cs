/*
 * One shared instance, made on first use of Instance, holds the server list and the notice
 * settings. GetServerData reads the list by index and checks the range first, so an index outside
 * the list yields null instead of throwing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cymevel.Mercenary2.UI.Data
{
    /// <summary>
    /// 服务器列表数据: the servers of the game info and its notice settings.
    /// </summary>
    public class LJUIDataLoginServer : LJUIData
    {
        private static LJUIDataLoginServer handler = null;

        public static LJUIDataLoginServer Instance
        {
            get
            {
                // A disposed handler is replaced, and the new one starts with an empty server
                // list.
                if (handler != null && handler.IsDispose)
                {
                    handler = null;
                }
                if (handler == null)
                {
                    handler = new LJUIDataLoginServer();
                }
                return handler;
            }
        }

        public List<ServerData> serversData = new List<ServerData>();

        public byte NoticeState { get; set; }
        public string NoticeUrl { get; set; }
        public byte MaintenanceNoticeState { get; set; }
        public string MaintenanceNoticeUrl { get; set; }

        /// <summary>
        /// 序号对应的服务器，序号不在列表内时为null
        /// </summary>
        public ServerData GetServerData(int index)
        {
            // Example: with 3 servers, an index of -1 or 3 gives null, and 0 to 2 give an entry.
            if (index < 0 || index >= serversData.Count)
            {
                return null;
            }
            return serversData[index];
        }

    }
}
