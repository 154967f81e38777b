using DeepThought;
using UnityEngine;

/// <summary>
/// Music and sound effects. Music clips are Resources by name and fade in and out; the music
/// volume reads 0..0.4 and is set as 0..1. Each tick measures REAL_DELTA_TIME from the real clock,
/// so screens shown while the game is paused can still time themselves.
/// </summary>
public class AudioFacade : Neuron
{
	public delegate void OnFadeComplete();

	public static float REAL_DELTA_TIME = 0f;

	private const float MUSIC_VOLUME_SCALE = 0.4f;

	private AudioSource _music;
	private AudioSource _sfx;
	private string _musicName = string.Empty;
	private float _musicVolume = MUSIC_VOLUME_SCALE;
	private float _sfxVolume = 1f;
	private bool _isMute = false;
	private float _lastRealTime;
	private float _fade = 1f;
	private float _fadeSpeed = 0f;
	private OnFadeComplete _onFadeComplete;

	public AudioFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		Facades<AudioFacade>.Register(this);
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);

		switch (messageItem.getName())
		{
		case INITIALISE_STRING:
			GameObject audio = new GameObject("AudioFacade");
			GameObject.DontDestroyOnLoad(audio);
			_music = audio.AddComponent<AudioSource>();
			_sfx = audio.AddComponent<AudioSource>();
			applyVolumes();
			_lastRealTime = Time.realtimeSinceStartup;
			Relay relay = Extensions.CreateNode(getName() + "_relay", "relay", Facades<DeepThoughtRoot>.Instance.GetTickRelayList(), string.Empty) as Relay;
			relay.SetTarget(this);
			break;
		case TICK_STRING:
			tick();
			break;
		}
	}

	private void tick()
	{
		REAL_DELTA_TIME = Time.realtimeSinceStartup - _lastRealTime;
		_lastRealTime = Time.realtimeSinceStartup;

		if (_fadeSpeed == 0f) return;
		_fade = Mathf.Clamp01(_fade + _fadeSpeed * REAL_DELTA_TIME);
		if (_fadeSpeed < 0f && _fade == 0f)
		{
			endFadeOut();
		}
		else if (_fadeSpeed > 0f && _fade == 1f)
		{
			_fadeSpeed = 0f;
		}
		applyVolumes();
	}

	private void applyVolumes()
	{
		_music.volume = _musicVolume * _fade;
		_sfx.volume = _sfxVolume;
		_music.mute = _isMute;
		_sfx.mute = _isMute;
	}

	/// <summary>
	/// Starts the named clip, fading it in, unless it is already playing and not forced. Returns
	/// false when the clip cannot be loaded.
	/// </summary>
	public bool playNewMusicClip(string clipName, bool loop, float fadeTime, float startTime, bool force = false)
	{
		if (!force && clipName == _musicName && _music.isPlaying)
		{
			fadeTo(1f, fadeTime);
			return true;
		}
		AudioClip clip = Resources.Load(clipName) as AudioClip;
		if (clip == null)
		{
			return false;
		}
		_onFadeComplete = null;
		_musicName = clipName;
		_music.clip = clip;
		_music.loop = loop;
		_music.time = startTime;
		_music.Play();
		_fade = 0f;
		fadeTo(1f, fadeTime);
		return true;
	}

	/// <summary>
	/// Fades the music out and stops it, then calls onComplete; the fade takes its time even when
	/// nothing is playing, so callers never get the call back before fadeOutMusic returns.
	/// </summary>
	public void fadeOutMusic(float fadeTime, OnFadeComplete onComplete = null)
	{
		_onFadeComplete = onComplete;
		fadeTo(0f, fadeTime);
	}

	private void fadeTo(float level, float fadeTime)
	{
		if (fadeTime <= 0f)
		{
			_fade = level;
			_fadeSpeed = 0f;
			if (level == 0f) endFadeOut();
		}
		else
		{
			_fadeSpeed = (level > _fade ? 1f : -1f) / fadeTime;
		}
		applyVolumes();
	}

	private void endFadeOut()
	{
		_fadeSpeed = 0f;
		_music.Stop();
		_musicName = string.Empty;
		OnFadeComplete onComplete = _onFadeComplete;
		_onFadeComplete = null;
		if (onComplete != null)
		{
			onComplete();
		}
	}

	public void playSFX(AudioAndVolume sound, GameObject source)
	{
		_sfx.PlayOneShot(sound.soundEffect, sound.volume);
	}

	/// <summary>
	/// Plays one of the sounds, picked at random, at the given position.
	/// </summary>
	public void playSFXFromPool(AudioAndVolume[] sounds, Vector3 position)
	{
		if (_isMute || sounds.Length == 0) return;
		AudioAndVolume sound = sounds[Random.Range(0, sounds.Length)];
		AudioSource.PlayClipAtPoint(sound.soundEffect, position, sound.volume * _sfxVolume);
	}

	public bool isMute
	{
		get { return _isMute; }
		set { _isMute = value; applyVolumes(); }
	}

	public float musicVolume
	{
		get { return _musicVolume; }
		set { _musicVolume = Mathf.Clamp01(value) * MUSIC_VOLUME_SCALE; applyVolumes(); }
	}

	public float sfxVolume
	{
		get { return _sfxVolume; }
		set { _sfxVolume = Mathf.Clamp01(value); applyVolumes(); }
	}
}
