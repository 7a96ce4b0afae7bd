// Stand-in for the Unity engine (not rebuilt here): a bundle of assets from a file or a download.
// The engine's own bundle format is not read. A zip archive is a bundle of its entries, each an
// asset named by its file name without extension (what it becomes is said in Assets.cs; the first
// entry is the main asset); any other content is a bundle of one text asset, its main asset.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		readonly List<KeyValuePair<string, byte[]>> entries = new List<KeyValuePair<string, byte[]>>();

		AssetBundle() { }

		internal static AssetBundle FromBytes(string name, byte[] data)
		{
			if (data == null || data.Length == 0)
			{
				return null;
			}
			AssetBundle bundle = new AssetBundle();
			bundle.name = name;
			if (data.Length > 4 && data[0] == 'P' && data[1] == 'K' && data[2] == 3 && data[3] == 4)
			{
				using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry e in zip.Entries)
					{
						if (e.FullName.EndsWith("/"))
						{
							continue;
						}
						using (Stream s = e.Open())
						{
							MemoryStream m = new MemoryStream();
							s.CopyTo(m);
							bundle.entries.Add(new KeyValuePair<string, byte[]>(e.FullName, m.ToArray()));
						}
					}
				}
			}
			else
			{
				bundle.entries.Add(new KeyValuePair<string, byte[]>(name + ".bytes", data));
			}
			return bundle;
		}

		// Null when the file is not there, as in the engine.
		public static AssetBundle CreateFromFile(string path)
		{
			if (!File.Exists(path))
			{
				Debug.LogError("AssetBundle.CreateFromFile: no file " + path);
				return null;
			}
			return FromBytes(Path.GetFileNameWithoutExtension(path), File.ReadAllBytes(path));
		}

		public Object mainAsset
		{
			get { return entries.Count == 0 ? null : Assets.FromFile(entries[0].Key, entries[0].Value); }
		}

		int Find(string name)
		{
			for (int i = 0; i < entries.Count; i++)
			{
				string key = entries[i].Key;
				if (string.Equals(Path.GetFileNameWithoutExtension(key), name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(Path.ChangeExtension(key, null), name, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(key, name, StringComparison.OrdinalIgnoreCase))
				{
					return i;
				}
			}
			return -1;
		}

		public bool Contains(string name) { return Find(name) >= 0; }

		public Object Load(string name) { return Load(name, typeof(Object)); }

		public Object Load(string name, Type type)
		{
			int i = Find(name);
			return i < 0 ? null : Assets.As(Assets.FromFile(entries[i].Key, entries[i].Value), type);
		}

		// Assets already loaded stay usable either way.
		public void Unload(bool unloadAllLoadedObjects) { entries.Clear(); }
	}
}
