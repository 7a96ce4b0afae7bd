// Stand-in for the Unity engine (not rebuilt here): a script component. The frame loop
// (EngineLoop) calls its life cycle by name, as the engine does, and runs its coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		internal bool awoken;
		internal bool started;
		readonly List<Coroutine> coroutines = new List<Coroutine>();
		readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

		class InvokeEntry
		{
			public string method;
			public float at;
			public float repeat;
		}

		public MonoBehaviour()
		{
			EngineLoop.RegisterBehaviour(this);
		}

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(routine, null);
			coroutines.Add(co);
			co.Step();
			return co;
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Call(methodName, value) as IEnumerator;
			// A method that is missing or that returns no enumerator gives null here with nothing
			// logged, while the engine logs an error that the coroutine couldn't be started.
			if (routine == null)
			{
				return null;
			}
			Coroutine co = StartCoroutine(routine);
			co.methodName = methodName;
			return co;
		}

		public void StopCoroutine(string methodName) { coroutines.ForEach(c => { if (c.methodName == methodName) c.done = true; }); }

		public void StopCoroutine(IEnumerator routine) { coroutines.ForEach(c => { if (c.routine == routine) c.done = true; }); }

		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }

		public void StopAllCoroutines()
		{
			coroutines.ForEach(c => c.done = true);
			coroutines.Clear();
		}

		public void Invoke(string methodName, float time)
		{
			invokes.Add(new InvokeEntry { method = methodName, at = Time.time + time, repeat = -1f });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invokes.Add(new InvokeEntry { method = methodName, at = Time.time + time, repeat = repeatRate });
		}

		public void CancelInvoke() { invokes.Clear(); }

		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }

		// Calls a method of this script by name, as the engine's messages do; a missing one is skipped.
		internal object Call(string methodName, object value)
		{
			MethodInfo m = FindMethod(GetType(), methodName);
			if (m == null)
			{
				return null;
			}
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { value };
			try
			{
				return m.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "::" + name;
			MethodInfo found;
			lock (methodCache)
			{
				if (methodCache.TryGetValue(key, out found))
				{
					return found;
				}
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1)
					{
						found = m;
						break;
					}
				}
				if (found != null)
				{
					break;
				}
			}
			lock (methodCache)
			{
				methodCache[key] = found;
			}
			return found;
		}

		// Runs a life-cycle method; one that returns an enumerator runs as a coroutine.
		internal void RunLifeCycle(string methodName)
		{
			// Every name is treated this way here, Awake and Update included, while the engine
			// lets Start run as a coroutine but not Awake or Update.
			object result = Call(methodName, null);
			if (result is IEnumerator)
			{
				StartCoroutine((IEnumerator)result);
			}
		}

		internal override void OnAttachedActive()
		{
			if (!awoken)
			{
				awoken = true;
				RunLifeCycle("Awake");
			}
			if (enabled && !destroyed)
			{
				RunLifeCycle("OnEnable");
			}
		}

		internal override void OnObjectActiveChanged(bool active)
		{
			if (active)
			{
				OnAttachedActive();
			}
			else
			{
				if (enabled && awoken)
				{
					RunLifeCycle("OnDisable");
				}
				StopAllCoroutines();
			}
		}

		internal override void OnEnabledChanged()
		{
			if (gameObject == null || !gameObject.activeInHierarchy || !awoken)
			{
				return;
			}
			RunLifeCycle(enabled ? "OnEnable" : "OnDisable");
		}

		internal void RunUpdate()
		{
			if (!started)
			{
				started = true;
				RunLifeCycle("Start");
				if (destroyed || !isActiveAndEnabled)
				{
					return;
				}
			}
			RunLifeCycle("Update");
		}

		internal void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (Time.time < e.at || !invokes.Contains(e))
				{
					continue;
				}
				if (e.repeat > 0f)
				{
					e.at += e.repeat;
				}
				else
				{
					invokes.Remove(e);
				}
				Call(e.method, null);
			}
		}

		internal void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.done && co.waitsForEndOfFrame == endOfFrame)
				{
					co.Step();
				}
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal override Component CloneFor(GameObject owner)
		{
			MonoBehaviour copy = (MonoBehaviour)base.CloneFor(owner);
			copy.awoken = false;
			copy.started = false;
			copy.ResetRuntimeLists();
			EngineLoop.RegisterBehaviour(copy);
			return copy;
		}

		void ResetRuntimeLists()
		{
			typeof(MonoBehaviour).GetField("coroutines", AnyInstance).SetValue(this, new List<Coroutine>());
			typeof(MonoBehaviour).GetField("invokes", AnyInstance).SetValue(this, new List<InvokeEntry>());
		}

		internal override void DestroyNow()
		{
			if (destroyed)
			{
				return;
			}
			if (awoken && enabled && gameObject != null && gameObject.activeInHierarchy)
			{
				RunLifeCycle("OnDisable");
			}
			if (awoken)
			{
				RunLifeCycle("OnDestroy");
			}
			StopAllCoroutines();
			invokes.Clear();
			base.DestroyNow();
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// Something a coroutine can wait on until it is done (a download, a load).
	public interface IEngineWait
	{
		bool isDone { get; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal bool waitsForEndOfFrame;
		float resumeAt = -1f;
		int steppedFrame = -1;
		Coroutine waitingOn;
		IEngineWait waitingFor;

		internal Coroutine(IEnumerator routine, string methodName)
		{
			this.routine = routine;
			this.methodName = methodName;
		}

		// Moves the routine on when what it waits for is over.
		internal void Step()
		{
			if (done || (!waitsForEndOfFrame && steppedFrame == Time.frameCount))
			{
				return;
			}
			if (resumeAt >= 0f && Time.time < resumeAt)
			{
				return;
			}
			if (waitingOn != null && !waitingOn.done)
			{
				return;
			}
			if (waitingFor != null && !waitingFor.isDone)
			{
				return;
			}
			resumeAt = -1f;
			waitingOn = null;
			waitingFor = null;
			waitsForEndOfFrame = false;
			steppedFrame = Time.frameCount;
			bool more;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
			{
				done = true;
				return;
			}
			object current = routine.Current;
			// A yielded enumerator that is not a Coroutine is not run here: like null or any other
			// value, it just lets the routine resume on the next frame, while the engine runs such
			// an enumerator to its end as a nested coroutine first.
			if (current is WaitForSeconds)
			{
				resumeAt = Time.time + ((WaitForSeconds)current).seconds;
			}
			else if (current is WaitForEndOfFrame)
			{
				waitsForEndOfFrame = true;
			}
			else if (current is Coroutine)
			{
				waitingOn = (Coroutine)current;
			}
			else if (current is IEngineWait)
			{
				waitingFor = (IEngineWait)current;
			}
		}
	}
}
