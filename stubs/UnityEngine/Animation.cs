// Stand-in for the Unity engine (not rebuilt here): legacy animation. Nothing moves; each clip
// reports itself playing for its length (at its speed, by the game clock), then stops, unless its
// wrap mode loops or clamps forever, so code that waits for an animation moves on. The clips come
// with the art: on a placeholder object, a clip that is looked up and missing is made blank, one
// second long.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		internal const float BlankClipLength = 1f;

		List<AnimationState> states = new List<AnimationState>();
		WrapMode mode = WrapMode.Default;

		public bool playAutomatically { get; set; } = true;

		// Sets the wrap mode of every clip.
		public WrapMode wrapMode
		{
			get { return mode; }
			set
			{
				mode = value;
				foreach (AnimationState s in states)
				{
					s.wrapMode = value;
				}
			}
		}

		public AnimationState this[string name] { get { return State(name); } }

		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

		AnimationState State(string name)
		{
			foreach (AnimationState s in states)
			{
				if (s.name == name)
				{
					return s;
				}
			}
			if (gameObject != null && gameObject.placeholder && !string.IsNullOrEmpty(name))
			{
				AnimationClip clip = new AnimationClip { name = name, length = BlankClipLength };
				AnimationState made = new AnimationState(clip, name) { wrapMode = mode };
				states.Add(made);
				return made;
			}
			return null;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = State(name);
			return s != null ? s.clip : null;
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in states)
				{
					if (s.enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = State(name);
			return s != null && s.enabled;
		}

		// Plays the first clip.
		public bool Play() { return states.Count > 0 && Play(states[0].name); }

		// Stops the others and plays this one from its start; false when there is no such clip.
		public bool Play(string animation)
		{
			AnimationState s = State(animation);
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState other in states)
			{
				if (other != s)
				{
					other.Stop();
				}
			}
			s.Start(Time.time);
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }

		// Plays the clip when the ones playing now are over.
		public AnimationState PlayQueued(string animation)
		{
			AnimationState s = State(animation);
			if (s == null)
			{
				return null;
			}
			float at = Time.time;
			foreach (AnimationState other in states)
			{
				if (other.enabled && other != s)
				{
					at = Mathf.Max(at, other.EndTime);
				}
			}
			s.Start(at);
			return s;
		}

		public void Stop()
		{
			foreach (AnimationState s in states)
			{
				s.Stop();
			}
		}

		public void Stop(string name)
		{
			AnimationState s = State(name);
			if (s != null)
			{
				s.Stop();
			}
		}

		// Applies the current pose: there is none to apply.
		public void Sample() { }

		internal override Component CloneFor(GameObject owner)
		{
			Animation copy = (Animation)base.CloneFor(owner);
			copy.states = new List<AnimationState>();
			foreach (AnimationState s in states)
			{
				copy.states.Add(new AnimationState(s.clip, s.name) { wrapMode = s.wrapMode, speed = s.speed });
			}
			return copy;
		}
	}

	// One clip's play state, worked out from the game clock: its time runs at its speed from the
	// moment it last started or changed.
	public class AnimationState
	{
		bool playing;
		float clipTimeAt;
		float gameTimeAt;
		float speedValue = 1f;

		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
		}

		public string name { get; set; }

		public AnimationClip clip { get; private set; }

		public float length { get { return clip.length; } }

		public float speed
		{
			get { return speedValue; }
			set
			{
				Rebase();
				speedValue = value;
			}
		}

		public WrapMode wrapMode { get; set; }

		bool Ends { get { return wrapMode != WrapMode.Loop && wrapMode != WrapMode.PingPong && wrapMode != WrapMode.ClampForever; } }

		internal float EndTime { get { return speedValue > 0f ? gameTimeAt + (length - clipTimeAt) / speedValue : float.MaxValue; } }

		public bool enabled
		{
			get
			{
				if (playing && Ends && speedValue > 0f && Time.time >= EndTime)
				{
					playing = false;
				}
				return playing && Time.time >= gameTimeAt;
			}
			set
			{
				if (value && !playing)
				{
					Start(Time.time);
				}
				else if (!value)
				{
					Stop();
				}
			}
		}

		public float time
		{
			get { return clipTimeAt + (playing ? Math.Max(0f, Time.time - gameTimeAt) * speedValue : 0f); }
			set
			{
				clipTimeAt = value;
				gameTimeAt = Math.Max(gameTimeAt, Time.time);
			}
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		void Rebase()
		{
			if (playing && Time.time > gameTimeAt)
			{
				clipTimeAt = time;
				gameTimeAt = Time.time;
			}
		}

		internal void Start(float at)
		{
			playing = true;
			clipTimeAt = 0f;
			gameTimeAt = at;
		}

		internal void Stop()
		{
			playing = false;
			clipTimeAt = 0f;
		}

		public static implicit operator bool(AnimationState s) { return s != null; }
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}
}
