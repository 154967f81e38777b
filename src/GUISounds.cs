using UnityEngine;

/// <summary>
/// The scene's GUI sound list: each id names one sound, played through the audio facade.
/// </summary>
public class GUISounds : MonoBehaviour
{
	private static GUISounds _instance;

	public string[] soundIds;
	public AudioAndVolume[] sounds;

	public static GUISounds Instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// Forgets the instance when its scene goes, so no sound plays through a destroyed object.
	/// </summary>
	public static void ClearInstance()
	{
		_instance = null;
	}

	void Awake()
	{
		_instance = this;
	}

	public void PlaySound(string id)
	{
		if (soundIds == null || sounds == null || Facades<AudioFacade>.Instance == null)
		{
			return;
		}

		for (int i = 0; i < soundIds.Length && i < sounds.Length; i++)
		{
			if (soundIds[i] == id)
			{
				Facades<AudioFacade>.Instance.playSFX(sounds[i], null);
				return;
			}
		}

		Debug.LogWarning("GUISounds: no sound with id " + id);
	}
}
