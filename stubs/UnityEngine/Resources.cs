// Stand-in for the Unity engine (not rebuilt here): loading the game's resources by path from the
// folder Resources beside the program (the project's src/Resources, copied to the output). A path
// names a file without its extension ("Config/Hero" is Resources/Config/Hero.txt); what the file
// becomes, and what missing art comes back as, is said in Assets.cs.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = FindFile(Root, path);
			if (file == null)
			{
				return Assets.Blank(Path.GetFileName(path ?? ""), systemTypeInstance);
			}
			return Assets.As(Assets.FromFile(file, File.ReadAllBytes(file)), systemTypeInstance);
		}

		// An editor path from the project folder ("Assets/Works/Config/CResource.txt"), read from the
		// resource folder without its leading "Assets/", extension and all.
		public static Object LoadAssetAtPath(string assetPath, Type type)
		{
			string rel = (assetPath ?? "").Replace('\\', '/');
			if (rel.StartsWith("Assets/", StringComparison.OrdinalIgnoreCase))
			{
				rel = rel.Substring("Assets/".Length);
			}
			string file = FindExact(Root, rel);
			if (file == null)
			{
				return Load(Path.ChangeExtension(rel, null), type);
			}
			return Assets.As(Assets.FromFile(file, File.ReadAllBytes(file)), type);
		}

		public static T LoadAssetAtPath<T>(string assetPath) where T : Object { return (T)LoadAssetAtPath(assetPath, typeof(T)); }

		// Nothing is cached, so there is nothing to free.
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		// The file under root named by path without extension; null when there is none. Names
		// match without regard to case, as on the engine's platforms; an exact match wins.
		static string FindFile(string root, string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			string[] parts = path.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
			{
				return null;
			}
			string dir = root;
			for (int i = 0; i < parts.Length - 1 && dir != null; i++)
			{
				dir = Match(Directory.Exists(dir) ? Directory.GetDirectories(dir) : new string[0], parts[i]);
			}
			if (dir == null || !Directory.Exists(dir))
			{
				return null;
			}
			string name = parts[parts.Length - 1];
			string found = null;
			foreach (string f in Directory.GetFiles(dir))
			{
				if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)
					|| !string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
				{
					continue;
				}
				// An exact name wins over another case, and text over art of the same name.
				if (found == null || Rank(f, name) > Rank(found, name))
				{
					found = f;
				}
			}
			return found;
		}

		static int Rank(string file, string name)
		{
			return (Path.GetFileNameWithoutExtension(file) == name ? 2 : 0) + (Assets.IsText(Path.GetExtension(file)) ? 1 : 0);
		}

		// The entry of this name, the exact case first.
		static string Match(string[] entries, string name)
		{
			string other = null;
			foreach (string e in entries)
			{
				string n = Path.GetFileName(e);
				if (n == name)
				{
					return e;
				}
				if (other == null && string.Equals(n, name, StringComparison.OrdinalIgnoreCase))
				{
					other = e;
				}
			}
			return other;
		}

		// The file at a path with its extension, matched without regard to case.
		static string FindExact(string root, string rel)
		{
			string[] parts = rel.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			string cur = root;
			for (int i = 0; i < parts.Length && cur != null; i++)
			{
				if (!Directory.Exists(cur))
				{
					return null;
				}
				cur = Match(i < parts.Length - 1 ? Directory.GetDirectories(cur) : Directory.GetFiles(cur), parts[i]);
			}
			return cur != null && File.Exists(cur) ? cur : null;
		}
	}

	// A load or unload that the stand-in finishes at once.
	public class AsyncOperation : YieldInstruction, IEngineWait
	{
		public bool isDone { get { return true; } }
	}
}
