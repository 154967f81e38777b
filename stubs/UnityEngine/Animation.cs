// Part of the engine stand-in: Animation keeps its clips and states; a played state runs for its clip's length and moves nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public sealed class AnimationClip : Object
	{
		/// <summary>
		/// Settable here, unlike Unity, where a clip's length is read-only and comes from its
		/// keyframes.
		/// </summary>
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public sealed class AnimationState
	{
		internal Animation owner;

		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }
		public float time { get; set; }
		public float speed { get; set; }

		public AnimationState()
		{
			speed = 1f;
		}

		public float length { get { return clip == null ? 0f : clip.length; } }

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		public float normalizedSpeed
		{
			get { return length > 0f ? speed / length : 0f; }
			set { speed = value * length; }
		}
	}

	public sealed class Animation : Behaviour
	{
		[NonSerialized] List<AnimationState> states = new List<AnimationState>();
		AnimationClip m_Clip;

		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name]
		{
			get { return states.Find(s => s.name == name); }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			AnimationState s = this[newName];
			if (s == null)
			{
				s = new AnimationState { name = newName, owner = this, weight = 1f };
				states.Add(s);
			}
			s.clip = clip;
			s.wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode;
			if (m_Clip == null) m_Clip = clip;
		}

		AnimationState DefaultState()
		{
			if (m_Clip == null) return null;
			AnimationState s = states.Find(x => x.clip == m_Clip);
			if (s == null)
			{
				AddClip(m_Clip, m_Clip.name);
				s = this[m_Clip.name];
			}
			return s;
		}

		/// <summary>
		/// The play mode is ignored: every other state is stopped and rewound, unlike Unity, where
		/// StopSameLayer stops only the states on the same layer.
		/// </summary>
		bool Start(AnimationState s, PlayMode mode)
		{
			if (s == null) return false;
			foreach (AnimationState other in states)
			{
				if (other != s)
				{
					other.enabled = false;
					other.time = 0f;
				}
			}
			if (!s.enabled) s.time = 0f;
			s.enabled = true;
			s.weight = 1f;
			return true;
		}

		public bool Play()
		{
			return Start(DefaultState(), PlayMode.StopSameLayer);
		}

		public bool Play(string animation)
		{
			return Start(this[animation], PlayMode.StopSameLayer);
		}

		/// <summary>
		/// fadeLength is ignored and the state starts at full weight at once, unlike Unity, which
		/// blends it in over fadeLength seconds.
		/// </summary>
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			Start(this[animation], mode);
		}

		public void Stop()
		{
			foreach (AnimationState s in states)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Rewind()
		{
			foreach (AnimationState s in states) s.time = 0f;
		}

		/// <summary>Moves the time of every playing state; a state that is not looping stops at the end of its clip.</summary>
		internal void Advance(float deltaTime)
		{
			if (!enabled || !gameObject.activeInHierarchy) return;
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.enabled) continue;
				s.time += deltaTime * s.speed;
				WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) continue;
				if (s.time >= s.length || s.time < 0f)
				{
					s.enabled = false;
					s.time = 0f;
				}
			}
		}

		internal override void AfterCopy(Component original)
		{
			states = new List<AnimationState>();
			foreach (AnimationState s in ((Animation)original).states)
			{
				states.Add(new AnimationState { name = s.name, owner = this, clip = s.clip, weight = s.weight, wrapMode = s.wrapMode, speed = s.speed });
			}
		}

		internal static void AdvanceAll(float deltaTime)
		{
			foreach (Animation a in (Animation[])Object.FindObjectsOfType(typeof(Animation))) a.Advance(deltaTime);
		}
	}
}
