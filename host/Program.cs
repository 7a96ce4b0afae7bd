// The engine player's part, and no more: creates the root game object with the game's root
// behaviour (found by its name, as the engine finds a scene's scripts) and runs frames until the
// count on the command line runs out or the game quits.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public const float FrameTime = 1f / 30f;
		public const string RootBehaviour = "Cymevel.Mercenary2.LJGame, Game";

		// The player's touches and keys, read from standard input, one a line: "click NAME" touches
		// the active object of that name, "type NAME TEXT" types TEXT and Enter into it. Each waits
		// until its object has been on screen for a second, as a player reads before touching.
		// "look" waits half a second (the answers have come, a tip still floats), then prints what
		// is on screen: each shown panel and under it its active widgets with their text and
		// sprite, indented by depth.
		static readonly Queue<string[]> input = new Queue<string[]>();
		static int seenFrames;

		public static int Main(string[] args)
		{
			int frames = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 600;
			if (Console.IsInputRedirected)
			{
				string line;
				while ((line = Console.ReadLine()) != null)
				{
					if (line.Trim().Length > 0)
					{
						input.Enqueue(line.Trim().Split(new[] { ' ' }, 3));
					}
				}
			}
			Start();
			// The player's frames take their time: downloads and the server answer in real time.
			Stopwatch clock = Stopwatch.StartNew();
			for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++)
			{
				EngineLoop.Frame(FrameTime);
				Touch();
				int wait = (int)((i + 1) * FrameTime * 1000 - clock.ElapsedMilliseconds);
				if (wait > 0)
				{
					Thread.Sleep(wait);
				}
			}
			return 0;
		}

		static void Touch()
		{
			if (input.Count == 0)
			{
				return;
			}
			string[] command = input.Peek();
			if (command[0] == "look")
			{
				if (++seenFrames >= 15)
				{
					seenFrames = 0;
					input.Dequeue();
					Console.WriteLine("> look");
					Look();
				}
				return;
			}
			GameObject target = command.Length > 1 ? Find(command[1]) : null;
			if (target == null)
			{
				seenFrames = 0;
				return;
			}
			if (++seenFrames < 30)
			{
				return;
			}
			seenFrames = 0;
			input.Dequeue();
			Console.WriteLine("> " + string.Join(" ", command));
			if (command[0] == "type")
			{
				UICamera.Notify(target, "OnInput", (command.Length > 2 ? command[2] : "") + "\n");
			}
			else
			{
				UICamera.Notify(target, "OnClick", null);
			}
		}

		// The active object of that name, or of that slash path (from an object of its first name,
		// a root one when it starts with a slash), as the engine finds it; unlike the game's own
		// lookups under a placeholder view, it makes nothing while it waits.
		static GameObject Find(string path)
		{
			string[] names = path.Trim('/').Split('/');
			if (names.Length == 1)
			{
				return GameObject.Find(names[0]);
			}
			foreach (GameObject root in EngineLoop.SceneRoots())
			{
				Transform found = Find(root.transform, names, !path.StartsWith("/"));
				if (found != null)
				{
					return found.gameObject;
				}
			}
			return null;
		}

		static Transform Find(Transform start, string[] names, bool anywhere)
		{
			if (!start.gameObject.activeInHierarchy)
			{
				return null;
			}
			Transform t = start.name == names[0] ? start : null;
			for (int i = 1; t != null && i < names.Length; i++)
			{
				Transform next = null;
				for (int c = 0; c < t.childCount && next == null; c++)
				{
					if (t.GetChild(c).name == names[i] && t.GetChild(c).gameObject.activeInHierarchy)
					{
						next = t.GetChild(c);
					}
				}
				t = next;
			}
			for (int c = 0; t == null && anywhere && c < start.childCount; c++)
			{
				t = Find(start.GetChild(c), names, true);
			}
			return t;
		}

		public static void Look()
		{
			foreach (GameObject root in EngineLoop.SceneRoots())
			{
				Look(root.transform, -1);
			}
		}

		// A shown panel is a line; under it each active widget (labels and inputs with their text,
		// sprites with their sprite), a level deeper than the panel or widget above it. Objects
		// without a widget and widgets outside a panel are left out.
		static void Look(Transform t, int depth)
		{
			GameObject go = t.gameObject;
			if (!go.activeInHierarchy)
			{
				return;
			}
			string line = null;
			if (go.GetComponents<UIPanel>().Length > 0)
			{
				line = "[" + go.name + "]";
			}
			else if (depth >= 0)
			{
				foreach (UIWidget widget in go.GetComponents<UIWidget>())
				{
					UILabel label = widget as UILabel;
					UISprite sprite = widget as UISprite;
					line = (line ?? go.name) + (label != null ? " \"" + label.text + "\"" : sprite != null ? " (" + sprite.spriteName + ")" : "");
				}
				foreach (UIInput field in go.GetComponents<UIInput>())
				{
					line = (line ?? go.name) + " [" + field.value + "]";
				}
			}
			if (line != null)
			{
				depth = Math.Max(depth, -1) + 1;
				Console.WriteLine(new string(' ', depth * 2) + line);
			}
			for (int i = 0; i < t.childCount; i++)
			{
				Look(t.GetChild(i), depth);
			}
		}

		public static GameObject Start()
		{
			GameObject root = new GameObject("LJGame");
			root.AddComponent(Type.GetType(RootBehaviour, true));
			return root;
		}

		public static void Run(int frames)
		{
			for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++)
			{
				EngineLoop.Frame(FrameTime);
			}
		}
	}
}
