// The engine player's part, and no more: creates the root game object with the game's root
// behaviour (found by its name, as the engine finds a scene's scripts) and runs frames until the
// count on the command line runs out or the game quits.
using System;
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

		public static int Main(string[] args)
		{
			int frames = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 600;
			Start();
			// The player's frames take their time: downloads and the server answer in real time.
			Stopwatch clock = Stopwatch.StartNew();
			for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++)
			{
				EngineLoop.Frame(FrameTime);
				int wait = (int)((i + 1) * FrameTime * 1000 - clock.ElapsedMilliseconds);
				if (wait > 0)
				{
					Thread.Sleep(wait);
				}
			}
			return 0;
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
