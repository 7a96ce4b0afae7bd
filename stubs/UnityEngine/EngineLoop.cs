// Stand-in for the Unity engine (not rebuilt here): the player's frame loop. The host (or a test)
// calls Frame() once a frame; it advances Time and runs the behaviours' life cycle, their
// coroutines and invokes, then the end-of-frame work (deferred destroys).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineLoop
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Action> frameEnd = new List<Action>();
		static readonly List<KeyValuePair<float, Action>> timed = new List<KeyValuePair<float, Action>>();

		// Set by Application.Quit.
		public static bool QuitRequested { get; internal set; }

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void Unregister(GameObject go) { objects.Remove(go); }

		internal static void RegisterBehaviour(MonoBehaviour b) { behaviours.Add(b); }

		internal static List<GameObject> AllObjects() { return new List<GameObject>(objects); }

		// The scene's root objects, for the player's view of what is on screen.
		public static List<GameObject> SceneRoots() { return objects.FindAll(go => go.transform.parent == null); }

		internal static void AtFrameEnd(Action a) { frameEnd.Add(a); }

		internal static void After(float seconds, Action a) { timed.Add(new KeyValuePair<float, Action>(Time.time + seconds, a)); }

		// Runs one frame of deltaTime seconds (before Time.timeScale).
		public static void Frame(float deltaTime)
		{
			Time.Advance(deltaTime);
			behaviours.RemoveAll(b => b.destroyed);
			MonoBehaviour[] live = behaviours.ToArray();
			foreach (MonoBehaviour b in live)
			{
				if (!b.destroyed && b.awoken && b.isActiveAndEnabled)
				{
					b.RunUpdate();
				}
			}
			foreach (MonoBehaviour b in live)
			{
				if (!b.destroyed && b.awoken && b.gameObject.activeInHierarchy)
				{
					b.RunInvokes();
					b.RunCoroutines(false);
				}
			}
			foreach (MonoBehaviour b in live)
			{
				if (!b.destroyed && b.started && b.isActiveAndEnabled)
				{
					b.RunLifeCycle("LateUpdate");
				}
			}
			foreach (KeyValuePair<float, Action> t in timed.ToArray())
			{
				if (Time.time >= t.Key)
				{
					timed.Remove(t);
					t.Value();
				}
			}
			foreach (MonoBehaviour b in live)
			{
				if (!b.destroyed && b.awoken && b.gameObject.activeInHierarchy)
				{
					b.RunCoroutines(true);
				}
			}
			Action[] ends = frameEnd.ToArray();
			frameEnd.Clear();
			foreach (Action a in ends)
			{
				a();
			}
			Input.EndFrame();
		}

		// Destroys the scene's objects, but those kept on load.
		internal static void LoadScene()
		{
			foreach (GameObject go in AllObjects())
			{
				if (go.transform.parent == null && !go.keepOnLoad)
				{
					go.DestroyNow();
				}
			}
		}

		// Clears the whole scene and the clock, for a new run in the same process.
		public static void Reset()
		{
			foreach (GameObject go in AllObjects())
			{
				if (go.transform.parent == null)
				{
					go.DestroyNow();
				}
			}
			objects.Clear();
			behaviours.Clear();
			frameEnd.Clear();
			timed.Clear();
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Forget();
		}
	}
}
