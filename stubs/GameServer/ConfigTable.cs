// Stand-in for the game's server: the config tables it shares with the client, read from its copy
// of the project's resource folder (Config/<name>.txt) in the layout that the client's LJDtConfig
// reads: a line skipped, the column titles, then a row a line, tab-separated.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GameServer
{
    public class ConfigRow
    {
        private readonly Dictionary<string, string> cells;

        public ConfigRow(Dictionary<string, string> cells)
        {
            this.cells = cells;
        }

        public string Text(string column)
        {
            string value;
            return cells.TryGetValue(column, out value) ? value : string.Empty;
        }

        /// <summary>
        /// A number column; an empty or unreadable cell is 0.
        /// </summary>
        public int Int(string column)
        {
            int value;
            return int.TryParse(Text(column), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }

    public class ConfigTable
    {
        // the resource folder: the program's copy of src/Resources, or the one its command line names
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        private static readonly Dictionary<string, ConfigTable> loaded = new Dictionary<string, ConfigTable>();

        public readonly List<ConfigRow> Rows = new List<ConfigRow>();

        /// <summary>
        /// The table of that name, read once.
        /// </summary>
        public static ConfigTable Get(string name)
        {
            lock (loaded)
            {
                ConfigTable table;
                if (!loaded.TryGetValue(name, out table))
                {
                    table = new ConfigTable();
                    string[] lines = File.ReadAllLines(Path.Combine(Folder, "Config", name + ".txt"));
                    string[] titles = lines[1].Split('\t');
                    for (int i = 2; i < lines.Length; i++)
                    {
                        if (lines[i].Length == 0)
                        {
                            continue;
                        }
                        string[] values = lines[i].Split('\t');
                        Dictionary<string, string> cells = new Dictionary<string, string>();
                        for (int c = 0; c < titles.Length && c < values.Length; c++)
                        {
                            cells[titles[c]] = values[c];
                        }
                        table.Rows.Add(new ConfigRow(cells));
                    }
                    loaded[name] = table;
                }
                return table;
            }
        }

        /// <summary>
        /// The row whose Id column is this id; null when there is none.
        /// </summary>
        public ConfigRow Row(int id)
        {
            return Rows.Find(r => r.Int("Id") == id);
        }
    }
}
