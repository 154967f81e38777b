// Part of the engine stand-in: audio sources, clips and the listener hold their settings and play nothing.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
	}

	public sealed class AudioSource : Behaviour
	{
		bool m_Playing;

		public AudioSource()
		{
			volume = 1f;
		}

		public AudioClip clip { get; set; }
		public float volume { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float time { get; set; }

		/// <summary>Playing only marks the source as playing; nothing is heard.</summary>
		public bool isPlaying { get { return m_Playing; } }

		public void Play() { m_Playing = clip != null; time = 0f; }
		public void Stop() { m_Playing = false; time = 0f; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public sealed class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
	}
}
