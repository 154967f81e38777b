/*
 * A sound clip paired with its own playback volume, 1 by default.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioAndVolume
{
	public AudioClip soundEffect;
	public float volume = 1f;
}
