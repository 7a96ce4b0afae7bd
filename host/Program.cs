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
			GameObject target = command.Length > 1 ? GameObject.Find(command[1]) : null;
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
