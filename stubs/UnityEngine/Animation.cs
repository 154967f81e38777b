// Part of the engine stand-in: Animation keeps its clips and states; a played state runs for its clip's length and moves nothing.
using System;
using System.Collections;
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

	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2
	}

	public enum AnimationBlendMode
	{
		Blend = 0,
		Additive = 1
	}

	public enum AnimationCullingType
	{
		AlwaysAnimate = 0,
		BasedOnRenderers = 1,
		BasedOnClipBounds = 2,
		BasedOnUserBounds = 3
	}

	public class TrackedReference
	{
		public static bool operator ==(TrackedReference x, TrackedReference y)
		{
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(TrackedReference x, TrackedReference y)
		{
			return !ReferenceEquals(x, y);
		}

		public override bool Equals(object o)
		{
			return ReferenceEquals(this, o);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static implicit operator bool(TrackedReference exists)
		{
			return !ReferenceEquals(exists, null);
		}
	}

	public sealed class AnimationClip : Object
	{
		public AnimationClip()
		{
			frameRate = 30f;
		}

		public float length { get; set; }
		public float frameRate { get; set; }
		public WrapMode wrapMode { get; set; }
		public Bounds localBounds { get; set; }

		public void AddEvent(AnimationEvent evt)
		{
		}

		public void ClearCurves()
		{
		}
	}

	public sealed class AnimationEvent
	{
		public string functionName { get; set; }
		public float time { get; set; }
		public string stringParameter { get; set; }
		public float floatParameter { get; set; }
		public int intParameter { get; set; }
		public Object objectReferenceParameter { get; set; }
	}

	public sealed class AnimationState : TrackedReference
	{
		internal Animation owner;

		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }
		public float time { get; set; }
		public float speed { get; set; }
		public int layer { get; set; }
		public AnimationBlendMode blendMode { get; set; }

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

		public void AddMixingTransform(Transform mix)
		{
		}

		public void AddMixingTransform(Transform mix, bool recursive)
		{
		}

		public void RemoveMixingTransform(Transform mix)
		{
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		[NonSerialized] List<AnimationState> states = new List<AnimationState>();
		AnimationClip m_Clip;

		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public bool playAutomatically { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool animatePhysics { get; set; }
		public AnimationCullingType cullingType { get; set; }
		public Bounds localBounds { get; set; }

		public Animation()
		{
			playAutomatically = true;
		}

		public AnimationState this[string name]
		{
			get { return states.Find(s => s.name == name); }
		}

		public bool isPlaying
		{
			get { return states.Exists(s => s.enabled); }
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public int GetClipCount()
		{
			return states.Count;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s == null ? null : s.clip;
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

		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame)
		{
			AddClip(clip, newName);
		}

		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame)
		{
			AddClip(clip, newName);
		}

		public void RemoveClip(string clipName)
		{
			states.RemoveAll(s => s.name == clipName);
		}

		public void RemoveClip(AnimationClip clip)
		{
			states.RemoveAll(s => s.clip == clip);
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

		bool Start(AnimationState s, PlayMode mode)
		{
			if (s == null) return false;
			foreach (AnimationState other in states)
			{
				if (other != s && (mode == PlayMode.StopAll || other.layer == s.layer))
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

		public bool Play(PlayMode mode)
		{
			return Start(DefaultState(), mode);
		}

		public bool Play(string animation)
		{
			return Start(this[animation], PlayMode.StopSameLayer);
		}

		public bool Play(string animation, PlayMode mode)
		{
			return Start(this[animation], mode);
		}

		public void CrossFade(string animation)
		{
			Start(this[animation], PlayMode.StopSameLayer);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			Start(this[animation], PlayMode.StopSameLayer);
		}

		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			Start(this[animation], mode);
		}

		public void Blend(string animation)
		{
			Blend(animation, 1f, 0.3f);
		}

		public void Blend(string animation, float targetWeight)
		{
			Blend(animation, targetWeight, 0.3f);
		}

		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState s = this[animation];
			if (s == null) return;
			if (!s.enabled) s.time = 0f;
			s.enabled = true;
			s.weight = targetWeight;
		}

		public AnimationState PlayQueued(string animation)
		{
			AnimationState s = this[animation];
			if (s != null && !isPlaying) Start(s, PlayMode.StopSameLayer);
			return s;
		}

		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			return PlayQueued(animation);
		}

		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			return PlayQueued(animation);
		}

		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode)
		{
			return PlayQueued(animation);
		}

		public void Stop()
		{
			foreach (AnimationState s in states)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s == null) return;
			s.enabled = false;
			s.time = 0f;
		}

		public void Rewind()
		{
			foreach (AnimationState s in states) s.time = 0f;
		}

		public void Rewind(string name)
		{
			AnimationState s = this[name];
			if (s != null) s.time = 0f;
		}

		public void Sample()
		{
		}

		public IEnumerator GetEnumerator()
		{
			return states.ToArray().GetEnumerator();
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
				states.Add(new AnimationState { name = s.name, owner = this, clip = s.clip, weight = s.weight, wrapMode = s.wrapMode, speed = s.speed, layer = s.layer, blendMode = s.blendMode });
			}
		}

		internal static void AdvanceAll(float deltaTime)
		{
			foreach (Animation a in (Animation[])Object.FindObjectsOfType(typeof(Animation))) a.Advance(deltaTime);
		}
	}
}
