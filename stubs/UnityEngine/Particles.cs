// Part of the engine stand-in: ParticleSystem holds its settings and play state and draws nothing.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		bool m_Playing;
		bool m_Paused;

		public ParticleSystem()
		{
			enableEmission = true;
			playOnAwake = true;
			loop = true;
			playbackSpeed = 1f;
		}

		public bool enableEmission { get; set; }
		public float emissionRate { get; set; }
		public bool playOnAwake { get; set; }
		public bool loop { get; set; }
		public float duration { get; set; }
		public float playbackSpeed { get; set; }
		public float startDelay { get; set; }
		public float startLifetime { get; set; }
		public float startSpeed { get; set; }
		public float startSize { get; set; }
		public float startRotation { get; set; }
		public Color startColor { get; set; }
		public float gravityModifier { get; set; }
		public float time { get; set; }
		public int maxParticles { get; set; }
		public int particleCount { get { return 0; } }
		public bool isPlaying { get { return m_Playing; } }
		public bool isPaused { get { return m_Paused; } }
		public bool isStopped { get { return !m_Playing && !m_Paused; } }

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			m_Playing = true;
			m_Paused = false;
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Play(false);
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			m_Playing = false;
			m_Paused = false;
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.Stop(false);
		}

		public void Pause() { Pause(true); }

		public void Pause(bool withChildren)
		{
			m_Playing = false;
			m_Paused = true;
		}

		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Emit(int count) { }
		public void Simulate(float t) { }
		public bool IsAlive() { return m_Playing; }
		public bool IsAlive(bool withChildren) { return m_Playing; }
	}
}
