// Part of the engine stand-in: audio sources, clips and the listener hold their settings and play nothing.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; set; }
		public int samples { get; set; }
		public int channels { get; set; }
		public int frequency { get; set; }
		public bool isReadyToPlay { get { return true; } }
	}

	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1,
		Custom = 2
	}

	public sealed class AudioSource : Behaviour
	{
		bool m_Playing;

		public AudioSource()
		{
			volume = 1f;
			pitch = 1f;
			playOnAwake = true;
		}

		public AudioClip clip { get; set; }
		public float volume { get; set; }
		public float pitch { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public bool ignoreListenerPause { get; set; }
		public int priority { get; set; }
		public float time { get; set; }
		public float panLevel { get; set; }
		public float pan { get; set; }
		public float spread { get; set; }
		public float dopplerLevel { get; set; }
		public float minDistance { get; set; }
		public float maxDistance { get; set; }
		public AudioRolloffMode rolloffMode { get; set; }

		/// <summary>Playing only marks the source as playing; nothing is heard.</summary>
		public bool isPlaying { get { return m_Playing; } }

		public void Play() { m_Playing = clip != null; time = 0f; }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		public void Stop() { m_Playing = false; time = 0f; }
		public void Pause() { m_Playing = false; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public sealed class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
		public static float volume { get; set; }

		static AudioListener()
		{
			volume = 1f;
		}
	}
}
