// Stand-in for the Unity engine (not rebuilt here): particles, sound and the animation controller.
// Nothing is shown or heard: they keep the state their callers set.
using System.Collections.Generic;

namespace UnityEngine
{
	// No particles are emitted: a system is alive from Play until Stop, paused or not.
	public class ParticleSystem : Component
	{
		bool paused;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			paused = false;
		}

		public void Pause()
		{
			paused = paused || isPlaying;
			isPlaying = false;
		}

		public void Stop()
		{
			isPlaying = false;
			paused = false;
		}

		public void Clear() { }

		public bool IsAlive(bool withChildren) { return isPlaying || paused; }

		public void Simulate(float t, bool withChildren, bool restart) { }
	}

	// The legacy particle emitter.
	public class ParticleEmitter : Component
	{
	}

	// No sound is loaded, so nothing plays: a source is never playing.
	public class AudioSource : Behaviour
	{
		public bool isPlaying { get { return false; } }

		public void Play() { }

		public void PlayDelayed(float delay) { }

		public void Stop() { }

		public void Pause() { }
	}

	public class AudioListener : Behaviour
	{
	}

	// The state machine of an animation controller; no states run. It keeps its parameters.
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) { bools[name] = value; }

		public void Play(string stateName) { }
	}

	public struct Keyframe
	{
		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}

		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
	}

	// A curve through its keys, joined by the engine's Hermite segments.
	public class AnimationCurve
	{
		readonly Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = (Keyframe[])(keys ?? new Keyframe[0]).Clone();
			System.Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
		}

		public float Evaluate(float time)
		{
			if (keys.Length == 0)
			{
				return 0f;
			}
			if (time <= keys[0].time)
			{
				return keys[0].value;
			}
			if (time >= keys[keys.Length - 1].time)
			{
				return keys[keys.Length - 1].value;
			}
			int i = 0;
			while (keys[i + 1].time < time)
			{
				i++;
			}
			Keyframe a = keys[i], b = keys[i + 1];
			float dt = b.time - a.time;
			float t = dt > 0f ? (time - a.time) / dt : 0f;
			float t2 = t * t, t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt
				+ (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
		}
	}
}
