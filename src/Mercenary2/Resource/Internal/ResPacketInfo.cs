/*
 * Reads the packet tables and turns packet ids into packet loaders. LJPacketTab is one row of the
 * packet table, and LJResPacketInfo keeps those rows by id. LJResPacketLocalInfo reads the list of
 * packet versions stored on the device. LJResPacketManager first loads that local list, then
 * fetches the packet table from the editor, the device or the remote server, and swaps it in
 * before calling the prepared handler. After that, GetPacket builds and caches one loader per id,
 * chosen from the row's load mode and whether the local copy is recent enough.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace Cymevel.Mercenary2.Resource.Internal
{
    /// <summary>
    /// One row of the packet table. A field whose column is missing from the header keeps its
    /// default value.
    /// </summary>
    public sealed class LJPacketTab
    {
        public LJPacketTab()
        {
        }

        public ushort Id
        {
            get;
            set;
        }

        public ResTypeEnum Type
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public LoadModeEnum LoadMode
        {
            get;
            set;
        }

        public ushort Version
        {
            get;
            set;
        }

        public UpdateModeEnum UpdateMode
        {
            get;
            set;
        }

        public int UpdatePriority
        {
            get;
            set;
        }

        public uint FileSize
        {
            get;
            set;
        }


        /// <summary>
        /// Column positions for the table being parsed, in the fixed order Id, Type, Name,
        /// LoadMode, Version, UpdateMode, UpdatePriority, FileSize, with -1 for a missing column.
        /// The list is static, so one header is active at a time, and ReadInstance depends on
        /// ReadTitleInfos having run first.
        /// </summary>
        private static List<int> titleIndex = null;
        public static bool ReadTitleInfos(string[] titleNames)
        {
            titleIndex = new List<int>();
            List<string> titles = new List<string>(titleNames);
            if (titles.Count < 1)
                return false;

            // With the header "Name\tId", Id maps to 1, Type to -1 and Name to 0.
            titleIndex.Add(titles.IndexOf("Id"));
            titleIndex.Add(titles.IndexOf("Type"));
            titleIndex.Add(titles.IndexOf("Name"));
            titleIndex.Add(titles.IndexOf("LoadMode"));
            titleIndex.Add(titles.IndexOf("Version"));
            titleIndex.Add(titles.IndexOf("UpdateMode"));
            titleIndex.Add(titles.IndexOf("UpdatePriority"));
            titleIndex.Add(titles.IndexOf("FileSize"));
            return true;
        }

        /// <summary>
        /// Drops the header mapping once a table has been parsed. ReadInstance cannot be used again
        /// until the next ReadTitleInfos.
        /// </summary>
        public static void ReleaseTitleInfos()
        {
            titleIndex = null;
        }

        /// <summary>
        /// Each mapped column goes through LJStringConverter. Type, LoadMode and UpdateMode are
        /// read as bytes and cast to their enums; Id and Version are read as ushort, UpdatePriority
        /// as int and FileSize as uint.
        /// </summary>
        public static LJPacketTab ReadInstance(string[] segments, bool checkSpecialChar)
        {
            LJPacketTab tab = new LJPacketTab();
            if (titleIndex[0] > -1) tab.Id = LJStringConverter.StringToValue<ushort>(segments[titleIndex[0]]);
            if (titleIndex[1] > -1) tab.Type = (ResTypeEnum)LJStringConverter.StringToValue<byte>(segments[titleIndex[1]]);
            if (titleIndex[2] > -1) tab.Name = LJStringConverter.StringToString(segments[titleIndex[2]], checkSpecialChar);
            if (titleIndex[3] > -1) tab.LoadMode = (LoadModeEnum)LJStringConverter.StringToValue<byte>(segments[titleIndex[3]]);
            if (titleIndex[4] > -1) tab.Version = LJStringConverter.StringToValue<ushort>(segments[titleIndex[4]]);
            if (titleIndex[5] > -1) tab.UpdateMode = (UpdateModeEnum)LJStringConverter.StringToValue<byte>(segments[titleIndex[5]]);
            if (titleIndex[6] > -1) tab.UpdatePriority = LJStringConverter.StringToValue<int>(segments[titleIndex[6]]);
            if (titleIndex[7] > -1) tab.FileSize = LJStringConverter.StringToValue<uint>(segments[titleIndex[7]]);
            return tab;
        }
    }

    public sealed class LJResPacketInfo
    {
        private Dictionary<int, LJPacketTab> tabs;

        /// <summary>
        /// Seeds id 0 as a Platform-mode packet named by LJResGameUrl.Url before any table is read.
        /// Because Load keeps the first row per id, a file row with id 0 cannot replace it.
        /// </summary>
        public LJResPacketInfo()
        {
            tabs = new Dictionary<int, LJPacketTab>();

            LJPacketTab tab = new LJPacketTab();
            tab.Id = 0;
            tab.Name = LJResGameUrl.Url;
            tab.LoadMode = LoadModeEnum.Platform;
            tab.Version = 0;
            tab.UpdateMode = UpdateModeEnum.Start;
            tab.UpdatePriority = 0;
            tab.FileSize = 0;

            tabs[tab.Id] = tab;
        }

        /// <summary>
        /// Uses the same layout as the resource table: the first line is skipped, the second is the
        /// header, and each further line is a row. Null or empty content still returns true and
        /// leaves only the seeded row.
        /// </summary>
        public bool Load(string content)
        {
            if (!string.IsNullOrEmpty(content))
            {
                using (StringReader sr = new StringReader(content))
                {
                    string str = sr.ReadLine();
                    str = sr.ReadLine();
                    if (!LJPacketTab.ReadTitleInfos(str.Split('\t')))
                        return false;

                    while ((str = sr.ReadLine()) != null)
                    {
                        LJPacketTab tab = LJPacketTab.ReadInstance(str.Split('\t'), false);
                        if (tab == null)
                            continue;

                        // Duplicate ids keep the first row read.
                        if (tabs.ContainsKey(tab.Id))
                            continue;

                        tabs[tab.Id] = tab;
                    }

                    LJPacketTab.ReleaseTitleInfos();
                }
            }

            content = null;

            return true;
        }

        public LJPacketTab GetPacketTab(int packetId)
        {
            LJPacketTab tab;
            if (!tabs.TryGetValue(packetId, out tab))
                return null;

            return tab;
        }
    }

    /// <summary>
    /// Local packet versions by id, which HasLocalPacket compares against.
    /// </summary>
    public sealed class LJResPacketLocalInfo
    {
        private Dictionary<int, LocalPacketTab> tabs;

        public LJResPacketLocalInfo()
        {
            tabs = new Dictionary<int, LocalPacketTab>();
        }

        public bool Load()
        {
			string localPath;
			// In the editor the list is the CPacket text under Assets/Works in the Config folder.
			// Elsewhere it is Primary_CPacket/1 under Build, inside the Config type's numeric
			// folder.
			if (LJResGlobalInternal.IsEditor)
			{
				localPath = LJResPath.GetResEditorPath("CPacket", ResTypeEnum.Config);
			}
			else
			{
				string infoName = string.Format("{0}/{1}", "Primary_CPacket", (byte)1);
				localPath = LJResPath.GetResLocalPath(infoName, ResTypeEnum.Config);
			}

			UnityEngine.TextAsset asset;
			if (LJResGlobalInternal.IsEditor)
            {
                asset = UnityEngine.Resources.LoadAssetAtPath<UnityEngine.TextAsset>(string.Format("{0}.txt", localPath));
            }
            else
            {
				// On the device, the bundle file under persistentDataPath is tried first. Its
				// object named 1 is read, and the bundle is then unloaded with false, which frees
				// the bundle but keeps the loaded object. If the file is missing, the bundle does
				// not open, or loading throws, the text asset is taken from Resources at the same
				// relative path instead.
				string fullPath = UnityEngine.Application.persistentDataPath + "/" + localPath;
				UnityEngine.Object	prefab = null;
				
				UnityEngine.AssetBundle assetbundle = null;
				try
				{
                    if (System.IO.File.Exists(fullPath))
                    {
                        assetbundle = UnityEngine.AssetBundle.CreateFromFile(fullPath);
                        if (assetbundle != null)
                        {
                            prefab = assetbundle.Load(((byte)1).ToString());

                            assetbundle.Unload(false);
                        }
                    }
				}
				catch	(System.Exception)
				{
				}
				
				
				if	(prefab != null)
					asset = prefab as UnityEngine.TextAsset;
				else
					asset = UnityEngine.Resources.Load(localPath) as UnityEngine.TextAsset;
			}

			// A missing or empty asset does not fail the load. Load returns true with no entries,
			// and HasLocalPacket then answers false for every id.
			if (asset != null && !string.IsNullOrEmpty(asset.text))
			{
				using (StringReader sr = new StringReader(asset.text))
				{
					string str = sr.ReadLine();
					str = sr.ReadLine();
					if (!LocalPacketTab.ReadTitleInfos(str.Split('\t')))
						return false;

					while ((str = sr.ReadLine()) != null)
					{
						LocalPacketTab tab = LocalPacketTab.ReadInstance(str.Split('\t'));
						if (tab == null)
							continue;

						if (tabs.ContainsKey(tab.Id))
							continue;

						tabs[tab.Id] = tab;
					}

					LocalPacketTab.ReleaseTitleInfos();
				}
			}

			asset = null;

			return true;
        }

        /// <summary>
        /// True only when the packet is listed and its local version is at least the requested one.
        /// Local version 3 satisfies a request for 3 but not for 4.
        /// </summary>
        public bool HasLocalPacket(int packetId, int version)
        {
            LocalPacketTab tab;
            if (!tabs.TryGetValue(packetId, out tab))
                return false;

            if (tab.Version >= version)
                return true;

            return false;
        }

        /// <summary>
        /// A minimal row holding only Id and Version, parsed with the same header-mapping scheme as
        /// LJPacketTab.
        /// </summary>
        private sealed class LocalPacketTab
        {
            public ushort Id
            {
                get;
                set;
            }

            public ushort Version
            {
                get;
                set;
            }

            /// <summary>
            /// Index 0 holds the Id column and index 1 the Version column, each -1 when absent.
            /// </summary>
            private static List<int> titleIndex = null;
            public static bool ReadTitleInfos(string[] titleNames)
            {
                titleIndex = new List<int>();
                List<string> titles = new List<string>(titleNames);
                if (titles.Count < 1)
                    return false;

				titleIndex.Add(titles.IndexOf("Id"));
				titleIndex.Add(titles.IndexOf("Version"));
                return true;
            }

            public static void ReleaseTitleInfos()
            {
                titleIndex = null;
            }

            public static LocalPacketTab ReadInstance(string[] segments)
            {
				LocalPacketTab tab = new LocalPacketTab();
                if (titleIndex[0] > -1)
                    tab.Id = LJStringConverter.StringToValue<ushort>(segments[titleIndex[0]]);

                if (titleIndex[1] > -1)
                    tab.Version = LJStringConverter.StringToValue<ushort>(segments[titleIndex[1]]);

				return tab;
            }
        }
    }

    public sealed class LJResPacketManager
    {
        private LJResPacketLocalInfo localPacketInfo;
        private LJResPacketInfo packetInfo;
        /// <summary>
        /// Loader used only while the packet table is being fetched; it is cleared once the table
        /// arrives and parses.
        /// </summary>
        private LJResPacket packetInfoPkg;

        private ResPacketManagerPreparedHandler handler;
        private Dictionary<int, LJResPacket> packets;

        public LJResPacketManager()
        {
            packets = new Dictionary<int, LJResPacket>();
            InitPacketInfo();
        }

        private void InitPacketInfo()
        {
            localPacketInfo = new LJResPacketLocalInfo();
            packetInfo = new LJResPacketInfo();
        }

        /// <summary>
        /// Nothing happens if the local list fails to load. The table comes from the editor's
        /// CPacket in the editor. On the device it is read from the local Primary_CPacket when the
        /// local copy of packet 1 is at least packetVersion, and otherwise from the remote CPacket
        /// bundle at that version.
        /// </summary>
        public void PreparePacketInfo(ushort packetVersion, ResPacketManagerPreparedHandler handler)
        {
            if (!localPacketInfo.Load())
                return;

            if (LJResGlobalInternal.IsEditor)
                packetInfoPkg = new LJResPktEditor(LJResPath.GetResEditorPath("CPacket"));
            else if (localPacketInfo.HasLocalPacket(1, packetVersion))
                packetInfoPkg = new LJResPktLocal(LJResPath.GetResLocalPath("Primary_CPacket", ResTypeEnum.Config));
            else
                packetInfoPkg = new LJResPktRemoteAssetBundle(LJResPath.GetResRemotePath("CPacket", ResTypeEnum.Config), packetVersion);

            if (packetInfoPkg == null)
                return;

            this.handler = handler;

            // The editor loader finds the table by the name CPacket; the other loaders find it by
            // the key "1".
            if (packetInfoPkg is LJResPktEditor)
                packetInfoPkg.LoadObject("CPacket", ResTypeEnum.Config, OnPacketInfoLoad, false);
            else
                packetInfoPkg.LoadObject(((byte)1).ToString(), ResTypeEnum.Config, OnPacketInfoLoad, false);

        }

        /// <summary>
        /// The new table replaces the current one only if it parses. If parsing fails, the loader
        /// is kept and the handler is not called.
        /// </summary>
        private void OnPacketInfoLoad(object resObj, string strName)
        {
            LJResPacketInfo newInfo = new LJResPacketInfo();
            if (!newInfo.Load(resObj as string))
                return;

            packetInfoPkg.UnloadObject(((byte)1).ToString());
            packetInfoPkg = null;
            packetInfo = newInfo;

            if (handler != null)
                handler();
        }

        /// <summary>
        /// Creates a packet on first request and caches it. A null result is not cached, so each
        /// later request tries again. Remote text packets are told to start loading on every call,
        /// whether or not they were cached.
        /// </summary>
        public LJResPacket GetPacket(int packetId)
        {
            LJResPacket packet;
            if (!packets.TryGetValue(packetId, out packet))
            {
                packet = CreatePacket(packetId);
                if (packet != null)
                    packets[packetId] = packet;
            }

            if (packet is LJResPktRemoteText)
                (packet as LJResPktRemoteText).RemoteLoading();

            return packet;
        }

        /// <summary>
        /// Returns null for an unknown id. In the editor, Platform packets become editor text
        /// loaders and all others become editor loaders. On the device the checks run in order:
        /// Platform gives remote text, and RecordServer gives null. Next, any packet whose local
        /// version is older than the table's version goes to the remote bundle. Only after that do
        /// FromScene, ResLocal and ResServer choose their loaders, and any other mode returns null.
        /// </summary>
        public LJResPacket CreatePacket(int packetId)
        {
            LJPacketTab tab = packetInfo.GetPacketTab(packetId);
            if (tab == null)
                return null;
            if (LJResGlobalInternal.IsEditor)
            {
                if (tab.LoadMode == LoadModeEnum.Platform)
                    return new LJResPktEditorText(LJResPath.GetResEditorPath(tab.Name));
                else
                    return new LJResPktEditor(LJResPath.GetResEditorPath(tab.Name));
            }
            else
            {
                if (tab.LoadMode == LoadModeEnum.Platform)
                    return new LJResPktRemoteText(tab.Name, 1);
                else if (tab.LoadMode == LoadModeEnum.RecordServer)
                    return null;
                else if (!localPacketInfo.HasLocalPacket(tab.Id, tab.Version))
                    return new LJResPktRemoteAssetBundle(LJResPath.GetResRemotePath(tab.Name, tab.Type), tab.Version);
                else if (tab.LoadMode == LoadModeEnum.FromScene)
                    return new LJResPktFromScene(tab.Name);
                else if (tab.LoadMode == LoadModeEnum.ResLocal)
                    return new LJResPktLocal(LJResPath.GetResLocalPath(tab.Name, tab.Type));
                else if (tab.LoadMode == LoadModeEnum.ResServer)
                    return new LJResPktRemoteAssetBundle(LJResPath.GetResRemotePath(tab.Name, tab.Type), tab.Version);
            }
            return null;
        }

        /// <summary>
        /// Only forgets the cached loader; the next GetPacket builds a new one.
        /// </summary>
        public void RemovePacket(int packetId)
        {
            packets.Remove(packetId);
        }

        /// <summary>
        /// Passes the per-frame Update to every cached packet.
        /// </summary>
        public void Update()
        {
            foreach (var pair in packets)
                pair.Value.Update();
        }

        public void ReleaseAB()
        {
            foreach (var pair in packets)
                pair.Value.ReleaseAB();
        }
    }
}
