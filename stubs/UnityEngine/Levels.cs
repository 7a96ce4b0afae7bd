// Stand-in for the Unity engine (not rebuilt here): the objects a loaded level starts with. The
// levels' art is not here; a level's outline, Resources/Levels/<level>.level where there is one,
// names its objects, a slash path a line ("UI Root/Camera"), made as placeholder objects (a
// placeholder makes any further child it is asked for).
using System.IO;

namespace UnityEngine
{
	internal static class Levels
	{
		internal static void Load(string name)
		{
			string file = Path.Combine(Resources.Root, "Levels", name + ".level");
			if (!File.Exists(file))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(file))
			{
				string path = line.Trim().Trim('/');
				if (path.Length == 0)
				{
					continue;
				}
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				GameObject root = GameObject.Find(rootName);
				if (root == null || root.transform.parent != null)
				{
					root = GameObject.CreatePlaceholder(rootName);
				}
				if (slash >= 0)
				{
					root.transform.Find(path.Substring(slash + 1));
				}
			}
		}
	}
}
