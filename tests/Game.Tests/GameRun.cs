using System;
using System.IO;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Main.Internal;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Starts the game as the host does, on a fresh scene and data folder, and runs its frames.
	/// </summary>
	public static class GameRun
	{
		public static void Start(bool editor = true)
		{
			ResetStatics();
			EngineLoop.Reset();
			string root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("UNITY_DATA_ROOT", root);
			Environment.SetEnvironmentVariable("UNITY_IS_EDITOR", editor ? "1" : null);
			Host.Program.Start();
		}

		/// <summary>
		/// The game's static state (singletons, caches) goes back to a new process's, so that each
		/// test's game starts as the host's does: each type's static initializer runs again.
		/// </summary>
		private static void ResetStatics()
		{
			Type[] types = typeof(LJGame).Assembly.GetTypes();
			// the instances of the UI helper and the hero list's data, whose "handler = null" emits no
			// initializer: they hold the data (the language table, the list's rows) of the game that made them
			foreach (Type type in new[] { typeof(Cymevel.Mercenary2.UI.Utils.LJUIUtils), typeof(Cymevel.Mercenary2.UI.Data.LJUIDataHeroList) })
			{
				type.GetField("handler", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			}
			foreach (Type type in types)
			{
				if (!type.ContainsGenericParameters && type.TypeInitializer != null)
				{
					type.TypeInitializer.Invoke(null, null);
				}
			}
			// the singletons of Singleton<T>, whose instance is held by a nested type for each T
			foreach (Type type in types)
			{
				if (type.BaseType != null && type.BaseType.IsGenericType && type.BaseType.GetGenericTypeDefinition() == typeof(Singleton<>))
				{
					Type nested = typeof(Singleton<>).GetNestedType("SingleNested", System.Reflection.BindingFlags.NonPublic).MakeGenericType(type);
					nested.TypeInitializer.Invoke(null, null);
				}
			}
		}

		public static void Frames(int count)
		{
			Host.Program.Run(count);
		}

		/// <summary>
		/// Runs frames until the condition holds or the count runs out; returns whether it held.
		/// </summary>
		public static bool FramesUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
				{
					return true;
				}
				EngineLoop.Frame(Host.Program.FrameTime);
			}
			return condition();
		}

		public static LJMainState State
		{
			get { return LJGame.Instance.GetMain().GetRunState(); }
		}
	}
}
