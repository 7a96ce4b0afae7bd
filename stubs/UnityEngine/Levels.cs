// Stand-in for the Unity engine (not rebuilt here): the objects a loaded level starts with. The
// levels' art is not here; a level's outline, Resources/Levels/<level>.level where there is one,
// names its objects, a slash path a line ("UI Root/Camera"), made as placeholder objects (a
// placeholder makes any further child it is asked for, and the engine's and the kit's components,
// but not the game's behaviours). After the path, tab-separated, a line may
// place the object ("position=x,y,z") and give it the behaviours the level's art holds
// ("+TypeName", then "field=value" for that behaviour's public fields; a field that holds an object
// takes the level's object of that path, or its component).
using System;
using System.Globalization;
using System.IO;
using System.Reflection;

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
				string[] parts = path.Split('\t');
				path = parts[0].Trim().Trim('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				GameObject root = GameObject.Find(rootName);
				if (root == null || root.transform.parent != null)
				{
					root = GameObject.CreatePlaceholder(rootName);
					root.levelObject = true;
				}
				Transform target = slash >= 0 ? root.transform.Find(path.Substring(slash + 1)) : root.transform;
				object component = null;
				for (int i = 1; i < parts.Length; i++)
				{
					string part = parts[i].Trim();
					int eq = part.IndexOf('=');
					if (part.StartsWith("+"))
					{
						component = target.gameObject.AddComponent(FindType(part.Substring(1)));
					}
					else if (component == null && part.StartsWith("position="))
					{
						string[] xyz = part.Substring(9).Split(',');
						target.position = new Vector3(Number(xyz[0]), Number(xyz[1]), Number(xyz[2]));
					}
					else if (component != null && eq > 0)
					{
						FieldInfo field = component.GetType().GetField(part.Substring(0, eq));
						string value = part.Substring(eq + 1);
						if (typeof(Object).IsAssignableFrom(field.FieldType))
						{
							// an object of the level by its path, or its component of the field's type
							GameObject named = GameObject.Find(value);
							field.SetValue(component, field.FieldType == typeof(GameObject) ? (object)named : named.GetComponent(field.FieldType));
							continue;
						}
						field.SetValue(component, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, value)
							: Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
					}
				}
			}
		}

		private static float Number(string text)
		{
			return float.Parse(text, CultureInfo.InvariantCulture);
		}

		private static Type FindType(string name)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				foreach (Type type in assembly.GetTypes())
				{
					if (type.Name == name && typeof(Component).IsAssignableFrom(type))
					{
						return type;
					}
				}
			}
			throw new InvalidOperationException("level outline: no behaviour " + name);
		}
	}
}
