using System.Collections.Generic;
using System.IO;

namespace Cymevel.Mercenary2.Resource.Internal
{
    /// <summary>
    /// Where the game configuration is read, from the resource file "GameUrl" (a table: a line
    /// skipped, a title line, one row): Url, its http address on a device; EditorUrl, its path
    /// under the project folder in the editor; ShowVersion, the version shown to the player.
    /// The environment setting GAME_CONFIG_URL, when set, is the device address instead of Url.
    /// </summary>
    public static class LJResGameUrl
    {
        private const string SettingsName = "GameUrl";
        private const string UrlSetting = "GAME_CONFIG_URL";

        public sealed class UrlInfo
        {
            /// <summary>
            /// Address of the game configuration on a device.
            /// </summary>
            public string Url { get; set; }

            /// <summary>
            /// Path of the game configuration under the project folder, for the editor.
            /// </summary>
            public string EditorUrl { get; set; }

            public string ShowVersion { get; set; }
        }

        private static UrlInfo info;

        public static UrlInfo urlInfo
        {
            get
            {
                if (info == null)
                    Load();
                return info;
            }
        }

        /// <summary>
        /// Where packet 0, the game configuration, is read from in the current mode.
        /// </summary>
        public static string Url
        {
            get
            {
                UrlInfo i = urlInfo;
                if (LJResGlobalInternal.IsEditor)
                    return i.EditorUrl;
                string url = System.Environment.GetEnvironmentVariable(UrlSetting);
                return string.IsNullOrEmpty(url) ? i.Url : url;
            }
        }

        /// <summary>
        /// Reads the settings; a missing or unreadable file leaves them empty (no address) and
        /// returns false.
        /// </summary>
        public static bool Load()
        {
            UrlInfo newInfo = new UrlInfo() { Url = string.Empty, EditorUrl = string.Empty, ShowVersion = string.Empty };
            info = newInfo;

            UnityEngine.TextAsset asset = UnityEngine.Resources.Load<UnityEngine.TextAsset>(SettingsName);
            if (asset == null || string.IsNullOrEmpty(asset.text))
                return false;

            using (StringReader sr = new StringReader(asset.text))
            {
                string str = sr.ReadLine();
                str = sr.ReadLine();
                if (str == null)
                    return false;

                List<string> titles = new List<string>(str.Split('\t'));
                str = sr.ReadLine();
                if (str == null)
                    return false;

                string[] segments = str.Split('\t');
                int index = titles.IndexOf("Url");
                if (index > -1 && index < segments.Length)
                    newInfo.Url = segments[index].Trim();
                index = titles.IndexOf("EditorUrl");
                if (index > -1 && index < segments.Length)
                    newInfo.EditorUrl = segments[index].Trim();
                index = titles.IndexOf("ShowVersion");
                if (index > -1 && index < segments.Length)
                    newInfo.ShowVersion = segments[index].Trim();
            }

            return true;
        }
    }
}
