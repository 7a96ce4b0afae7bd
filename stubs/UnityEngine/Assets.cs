// Stand-in for the Unity engine (not rebuilt here): how the engine's loaders turn a file into an
// asset. Text and bytes files (.txt, .bytes, .json, .xml, .csv, .htm, .html, .yaml, .fnt) become a
// TextAsset; art that is not written here comes back blank: a view (prefab) as a placeholder
// object (with the named children of its outline, a .view file, where there is one), a picture
// as a blank Texture2D, a font as a blank Font, any other asset as a blank one of the asked type.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	internal static class Assets
	{
		static readonly string[] textExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv", ".htm", ".html", ".yaml", ".fnt" };
		static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".gif" };
		static readonly string[] fontExtensions = { ".ttf", ".otf" };

		internal static string DecodeText(byte[] data)
		{
			int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(data, skip, data.Length - skip);
		}

		internal static bool IsText(string extension)
		{
			return Array.IndexOf(textExtensions, extension.ToLowerInvariant()) >= 0;
		}

		// The asset that a file of this name and content stands for.
		internal static Object FromFile(string fileName, byte[] data)
		{
			string ext = Path.GetExtension(fileName).ToLowerInvariant();
			string name = Path.GetFileNameWithoutExtension(fileName);
			if (Array.IndexOf(textExtensions, ext) >= 0)
			{
				return new TextAsset(name, data);
			}
			if (Array.IndexOf(imageExtensions, ext) >= 0)
			{
				return new Texture2D(2, 2) { name = name };
			}
			if (Array.IndexOf(fontExtensions, ext) >= 0)
			{
				return new Font { name = name };
			}
			GameObject view = GameObject.CreateAssetPlaceholder(name);
			if (ext == ".view")
			{
				// A view's outline: a line per named child (a slash path under the view), made as
				// placeholder children, so code that walks the view's children finds them.
				foreach (string line in DecodeText(data).Split('\n'))
				{
					if (line.Trim().Length > 0)
					{
						view.transform.Find(line.Trim());
					}
				}
			}
			return view;
		}

		// The blank stand-in for missing art of the asked type; null for text, which has no stand-in.
		internal static Object Blank(string name, Type type)
		{
			if (type == null || type == typeof(Object) || type == typeof(GameObject))
			{
				return GameObject.CreateAssetPlaceholder(name);
			}
			if (type == typeof(TextAsset) || !typeof(Object).IsAssignableFrom(type))
			{
				return null;
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				return GameObject.CreateAssetPlaceholder(name).GetComponent(type);
			}
			if (type == typeof(Texture))
			{
				type = typeof(Texture2D);
			}
			if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
			{
				return null;
			}
			Object blank = (Object)Activator.CreateInstance(type);
			blank.name = name;
			return blank;
		}

		internal static Object As(Object asset, Type type)
		{
			if (asset == null || type == null || type.IsInstanceOfType(asset))
			{
				return asset;
			}
			GameObject go = asset as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(type))
			{
				return go.GetComponent(type);
			}
			return null;
		}
	}
}
