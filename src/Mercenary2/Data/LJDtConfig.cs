/*
 * Turns a tab-separated text resource into a table of rows keyed by integer. Each config data
 * registers one PartAll under QPAll. Querying it loads the resource named by resId, reads the
 * second line as column titles, and builds one row per later line through the subclass's
 * ReadInstance, keeping the first row for each key. Row classes find their columns by title
 * through static index lists, which must be filled before rows are read and released afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.Entity.Config;
using Cymevel.Mercenary2.Entity;
using System.IO;

namespace Cymevel.Mercenary2.Data
{
    public abstract class LJDtConfig : LJData
    {
        /// <summary>
        /// Carries the loaded resource text from OnEntityLoaded into the part's result path.
        /// </summary>
        protected class OPSetResult : LJDtOperationParam
        {
            public OPSetResult()
            {

            }
            public string Content
            {
                get;
                set;
            }
        }

        protected class PartAll : Part
        {
            public PartAll( LJDtConfig data ) : base( data ) { }

            protected LJEntityConfig entity;
            /// <summary>
            /// Starts loading the config resource; OnEntityLoaded continues once it is ready.
            /// </summary>
            protected override void QueryImp( LJDtQueryParam param )
            {
                entity = new LJEntityConfig();
                entity.Load( ( data as LJDtConfig ).resId, OnEntityLoaded, false );
            }

            /// <summary>
            /// Goes through the public SetQueryResult so its Queried check applies, then frees the
            /// entity once the text has been parsed.
            /// </summary>
            protected void OnEntityLoaded()
            {
                string content = entity.GetText();
                OPSetResult op = new OPSetResult();
                op.Content = content;
                SetQueryResult( op );
                entity.Unload();
                entity = null;
            }

            protected override void SetQueryResultImp( LJDtOperationParam param )
            {
                OPSetResult opSetResult = param as OPSetResult;
                if ( opSetResult == null )
                {
                    return;
                }
                LJDtConfig thisData = data as LJDtConfig;
                // Empty or missing text returns before OnSetQueryResult, so the part is not marked
                // Queried.
                if ( string.IsNullOrEmpty( opSetResult.Content ) )
                    return;
                using ( StringReader reader = new StringReader( opSetResult.Content ) )
                {
                    // The first line is read and discarded; the second holds the column titles.
                    string line = reader.ReadLine();
                    line = reader.ReadLine();
                    // If the subclass rejects the titles, no rows are read and the query is not
                    // completed.
                    if ( !thisData.ReadTitleInfos(line.Split('\t')) )
                    {
                        return;
                    }
                    while ( ( line = reader.ReadLine() ) != null )
                    {
                        // A null row is skipped, and AddTab refuses a key that is already present.
                        // With two rows of key 5, only the first is kept.
                        LJDtConfigTab tab = thisData.ReadInstance( line.Split( '\t' ) );
                        if ( tab == null )
                        {
                            continue;
                        }
                        if ( !thisData.AddTab( tab ) )
                        {
                            continue;
                        }
                    }
                    // Releasing after all rows lets the subclass drop its title mapping; a later
                    // load must read the titles again.
                    thisData.ReleaseTitleInfos();
                }
                OnSetQueryResult();
            }

            protected override void ChangeImp( LJDtOperationParam param )
            {
            }

            /// <summary>
            /// Change results carry nothing for config data. Change handlers get an empty list, and
            /// only while the part is Queried.
            /// </summary>
            protected override void SetChangeResultImp( LJDtOperationParam param )
            {
                OnSetChangeResult( new List<LJDtOperationParam>() );
            }
        }

        protected Dictionary<int, LJDtConfigTab> tabs;

        /// <summary>
        /// Resource id passed to LJEntityConfig.Load when the table is queried.
        /// </summary>
        protected int resId;
        /// <summary>
        /// Called once per load with the split title line; returning false stops parsing.
        /// </summary>
        protected abstract bool ReadTitleInfos( string[] titleNames );

        protected abstract void ReleaseTitleInfos();

        /// <summary>
        /// Builds one row from a split data line, or returns null to skip that line.
        /// </summary>
        protected abstract LJDtConfigTab ReadInstance( string[] segments );

        public LJDtConfig()
        {
            tabs = new Dictionary<int, LJDtConfigTab>();
            // Only QPAll is routed to this part. A query with any other parameter type completes
            // at once without loading.
            parts[typeof( QPAll )] = new PartAll( this );
        }

        /// <summary>
        /// Returns null for an unknown key, and for every key before the table has been loaded.
        /// </summary>
        public LJDtConfigTab GetTab( int key )
        {
            LJDtConfigTab tab;
            if ( tabs.TryGetValue( key, out tab ) )
            {
                return tab;
            }
            return null;
        }

        protected bool AddTab( LJDtConfigTab tab )
        {
            if ( tabs.ContainsKey( tab.Key ) )
            {
                return false;
            }
            tabs[tab.Key] = tab;
            return true;
        }

        public int GetTabCount()
        {
            return tabs.Count;
        }

        /// <summary>
        /// Returns a new list, so changing it leaves the table untouched.
        /// </summary>
        public List<int> GetTabKeys()
        {
            return tabs.Keys.ToList();
        }
    }

    public abstract class LJDtConfigTab
    {
        protected LJDtConfigTab()
        {
        }

        public abstract int Key
        {
            get;
        }
    }

    public abstract class LJDtActivityMissionCfg : LJDtConfig
    {
        protected LJDtActivityMissionCfg() { }
    }
    /// <summary>
    /// Row of the activity mission table, keyed by its ActivityType byte.
    /// </summary>
    public class LJDtActivityMissionTab : LJDtConfigTab
    {
        /// <summary>
        /// Column position of each field in the current table, in the fixed order ReadTitleInfos
        /// adds them, or -1 where a title is missing. It is static and shared by every row, so only
        /// one table of this kind can be parsed at a time.
        /// </summary>
        static List<int> titleIndex;

        public LJDtActivityMissionTab() { }

        public override int Key
        {
            get
            {
                return ActivityType;
            }
        }

        public byte ActivityType
        {
            get;
            protected set;
        }

        public Dictionary<byte, List<int>> MissionOpen1
        {
            get;
            protected set;
        }

        public List<byte> MissionLimit
        {
            get;
            protected set;
        }

        public string OpenTime
        {
            get;
            protected set;
        }

        public string CloseTime
        {
            get;
            protected set;
        }

        public List<byte> DailyLimit
        {
            get;
            protected set;
        }

        public float CdTime
        {
            get;
            protected set;
        }

        public int Background
        {
            get;
            protected set;
        }

        public string MissionName
        {
            get;
            protected set;
        }

        public List<int> ItemID
        {
            get;
            protected set;
        }

        public string ShowTime
        {
            get;
            protected set;
        }

        public short LevelLimit
        {
            get;
            protected set;
        }

        /// <summary>
        /// Maps titles to positions. With titles ActivityType and OpenTime, entry 0 becomes 0,
        /// entry 3 becomes 1, and the other ten entries become -1.
        /// </summary>
        public static bool ReadTitleInfos( string[] titleNames )
        {
            titleIndex = new List<int>();
            List<string> titles = new List<string>( titleNames );
            if ( titles.Count < 1 )
            {
                return false;
            }
            titleIndex.Add( titles.IndexOf( "ActivityType" ) );
            titleIndex.Add( titles.IndexOf( "MissionOpen1" ) );
            titleIndex.Add( titles.IndexOf( "MissionLimit" ) );
            titleIndex.Add( titles.IndexOf( "OpenTime" ) );
            titleIndex.Add( titles.IndexOf( "CloseTime" ) );
            titleIndex.Add( titles.IndexOf( "DailyLimit" ) );
            titleIndex.Add( titles.IndexOf( "CdTime" ) );
            titleIndex.Add( titles.IndexOf( "Background" ) );
            titleIndex.Add( titles.IndexOf( "MissionName" ) );
            titleIndex.Add( titles.IndexOf( "ItemID" ) );
            titleIndex.Add( titles.IndexOf( "ShowTime" ) );
            titleIndex.Add( titles.IndexOf( "LevelLimit" ) );
            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        /// <summary>
        /// ReadTitleInfos must run first, because titleIndex is null after ReleaseTitleInfos. A
        /// column marked -1 leaves its property at the default. checkSpecialChar is passed to every
        /// text field.
        /// </summary>
        public static LJDtActivityMissionTab ReadInstance( string[] segments, bool checkSpecialChar )
        {
            LJDtActivityMissionTab temp = new LJDtActivityMissionTab();
            if ( titleIndex[0] > -1 )
            {
                temp.ActivityType = LJStringConverter.StringToValue<byte>( segments[titleIndex[0]] );
            }
            if ( titleIndex[1] > -1 )
            {
                temp.MissionOpen1 = LJStringConverter.StringToListDictionary<byte, int>( segments[titleIndex[1]] );
            }
            if ( titleIndex[2] > -1 )
            {
                temp.MissionLimit = LJStringConverter.StringToList<byte>( segments[titleIndex[2]] );
            }
            if ( titleIndex[3] > -1 )
            {
                temp.OpenTime = LJStringConverter.StringToString( segments[titleIndex[3]], checkSpecialChar );
            }
            if ( titleIndex[4] > -1 )
            {
                temp.CloseTime = LJStringConverter.StringToString( segments[titleIndex[4]], checkSpecialChar );
            }
            if ( titleIndex[5] > -1 )
            {
                temp.DailyLimit = LJStringConverter.StringToList<byte>( segments[titleIndex[5]] );
            }
            if ( titleIndex[6] > -1 )
            {
                temp.CdTime = LJStringConverter.StringToValue<float>( segments[titleIndex[6]] );
            }
            if ( titleIndex[7] > -1 )
            {
                temp.Background = LJStringConverter.StringToValue<int>( segments[titleIndex[7]] );
            }
            if ( titleIndex[8] > -1 )
            {
                temp.MissionName = LJStringConverter.StringToString( segments[titleIndex[8]], checkSpecialChar );
            }
            if ( titleIndex[9] > -1 )
            {
                temp.ItemID = LJStringConverter.StringToList<int>( segments[titleIndex[9]] );
            }
            if ( titleIndex[10] > -1 )
            {
                temp.ShowTime = LJStringConverter.StringToString( segments[titleIndex[10]], checkSpecialChar );
            }
            if ( titleIndex[11] > -1 )
            {
                temp.LevelLimit = LJStringConverter.StringToValue<short>( segments[titleIndex[11]] );
            }
            return temp;
        }
    }

    public abstract class LJDtAllianceIconCfg : LJDtConfig
    {
        protected LJDtAllianceIconCfg() { }
    }
    /// <summary>
    /// Row of the alliance icon table, keyed by Id. It reads only the Id and IconResId columns,
    /// using the same title-index scheme as the activity mission rows.
    /// </summary>
    public class LJDtAllianceIconTab : LJDtConfigTab
    {
        static List<int> titleIndex;

        public LJDtAllianceIconTab() { }

        public override int Key
        {
            get
            {
                return Id;
            }
        }

        public int Id
        {
            get;
            protected set;
        }

        public int IconResId
        {
            get;
            protected set;
        }

        public static bool ReadTitleInfos( string[] titleNames )
        {
            titleIndex = new List<int>();
            List<string> titles = new List<string>( titleNames );
            if ( titles.Count < 1 )
            {
                return false;
            }
            titleIndex.Add( titles.IndexOf( "Id" ) );
            titleIndex.Add( titles.IndexOf( "IconResId" ) );
            return true;
        }

        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        public static LJDtAllianceIconTab ReadInstance( string[] segments, bool checkSpecialChar )
        {
            LJDtAllianceIconTab temp = new LJDtAllianceIconTab();
            if ( titleIndex[0] > -1 )
            {
                temp.Id = LJStringConverter.StringToValue<int>( segments[titleIndex[0]] );
            }
            if ( titleIndex[1] > -1 )
            {
                temp.IconResId = LJStringConverter.StringToValue<int>( segments[titleIndex[1]] );
            }
            return temp;
        }
    }

    public abstract class LJDtAllianceMasterCfg : LJDtConfig
    {
        protected LJDtAllianceMasterCfg() { }
    }
}
