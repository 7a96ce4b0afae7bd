/*
 * Holds the resource table: rows keyed by numeric id, plus a second index from raw name to the
 * same row. The constructor seeds id 0 as a Config entry in packet 0, and gives it a name from
 * LJResGameUrl.Url only in the editor. Load parses tab-separated text whose second line is the
 * header, adds each row whose id is not yet present, and then indexes every named row by name.
 * Lookups return null or -1 when nothing matches.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Resource.Internal
{
    public sealed class LJResInfo
    {
        private Dictionary<int, LJResTab> tabs;
        private Dictionary<string, LJResTab> ResTab;

        public LJResInfo()
        {
            tabs = new Dictionary<int, LJResTab>();

            LJResTab tab = new LJResTab();
            tab.Id = 0;
            tab.PacketId = 0;
            tab.Type = ResTypeEnum.Config;

            if (LJResGlobalInternal.IsEditor)
                tab.RawName = LJResGameUrl.Url;

            tab.VersionNum = 0;

            tabs[tab.Id] = tab;
            ResTab = new Dictionary<string, LJResTab>();
        }

        public bool Load(string content)
        {
            if (!string.IsNullOrEmpty(content))
            {
                using (StringReader sr = new StringReader(content))
                {
                    string str = sr.ReadLine();
                    str = sr.ReadLine();
                    // The first line is skipped. The second line's column names decide which field
                    // is read from which column in the rows that follow.
                    if (!LJResTab.ReadTitleInfos(str.Split('\t')))
                        return false;

                    while ((str = sr.ReadLine()) != null)
                    {
                        LJResTab tab = LJResTab.ReadInstance(str.Split('\t'), false);
                        if (tab == null)
                            continue;

                        // The first row seen for an id wins, so the seeded id 0 cannot be replaced
                        // from the file.
                        if (tabs.ContainsKey(tab.Id))
                            continue;

                        tabs[tab.Id] = tab;
                    }

                    LJResTab.ReleaseTitleInfos();
                }
            }

            content = null;

            foreach (KeyValuePair<int, LJResTab> kvp in tabs)
            {
                // Rows with a null or empty name stay out of the name index. When names repeat,
                // the first row met while enumerating the dictionary keeps the name.
                if (kvp.Value.RawName == string.Empty || kvp.Value.RawName == null || ResTab.ContainsKey(kvp.Value.RawName))
                    continue;
                ResTab[kvp.Value.RawName] = kvp.Value;
            }

            return true;
        }

        public LJResTab GetResTab(int resId)
        {
            LJResTab tab;
            if (!tabs.TryGetValue(resId, out tab))
                return null;

            return tab;
        }

        public int GetResId(string name)
        {
            if (string.IsNullOrEmpty(name))
                return -1;
            LJResTab tab;
            if (!ResTab.TryGetValue(name, out tab))
                return -1;
            return tab.Id;
        }

        public Dictionary<int, LJResTab> GetResTabs()
        {
            return tabs;
        }
    }
}
