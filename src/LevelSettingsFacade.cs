using System.Collections.Generic;
using DeepThought;
using UnityEngine;

/// <summary>
/// The levels (children of "levels", numbered from 1 in order) and the waves every level plays
/// (children of "waves", indexed from 0). A level's progress adds up the completion values of the
/// waves won; a wave is playable once that progress reaches its unlockAtProgress.
/// </summary>
public class LevelSettingsFacade : Neuron
{
	private List<LevelSetting> _levels = new List<LevelSetting>();
	private List<WaveSettings> _waves = new List<WaveSettings>();

	public LevelSettingsFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
		foreach (Neuron wave in getChild("waves"))
		{
			_waves.Add(new WaveSettings(wave));
		}
		foreach (Neuron level in getChild("levels"))
		{
			_levels.Add(new LevelSetting(level, _waves));
		}
		Facades<LevelSettingsFacade>.Register(this);
	}

	public int numLevels
	{
		get { return _levels.Count; }
	}

	public LevelSetting getLevelSettings(string levelName)
	{
		return _levels.Find(l => l.levelName == levelName);
	}

	public LevelSetting getLevelSettings(int levelNumber)
	{
		return levelNumber >= 1 && levelNumber <= _levels.Count ? _levels[levelNumber - 1] : null;
	}

	public string getLevelName(int levelNumber)
	{
		return getLevelSettings(levelNumber).levelName;
	}

	public int getLevelNumber(string levelName)
	{
		return _levels.FindIndex(l => l.levelName == levelName) + 1;
	}

	public List<string> getLevelNames(string category)
	{
		List<string> names = new List<string>();
		foreach (LevelSetting level in _levels)
		{
			if (category == string.Empty || level.levelCategory == category)
			{
				names.Add(level.levelName);
			}
		}
		return names;
	}

	public bool getIsLevelLocked(string levelName, float progress)
	{
		return progress < getLevelSettings(levelName).unlockedAtProgress;
	}

	public WaveSettings getWaveSettings(string levelName, int waveIdx)
	{
		return getLevelSettings(levelName).getWaveSettings(waveIdx);
	}

	/// <summary>
	/// The waves unlocked beyond the first, with the way to the next as a fraction: 2.5 means
	/// waves 0 to 2 are playable and wave 3 is half way there.
	/// </summary>
	public float getWaveByProgress(string levelName, float progress)
	{
		LevelSetting level = getLevelSettings(levelName);
		int wave = 0;
		while (wave + 1 < level.numberOfWaves && progress >= level.getWaveSettings(wave + 1).unlockAtProgress)
		{
			wave++;
		}
		if (wave + 1 == level.numberOfWaves)
		{
			return wave;
		}
		float from = level.getWaveSettings(wave).unlockAtProgress;
		float to = level.getWaveSettings(wave + 1).unlockAtProgress;
		return wave + Mathf.Clamp01((progress - from) / (to - from));
	}

	/// <summary>
	/// A level's progress as 0..1: 1 once every wave is unlocked and the last one won.
	/// </summary>
	public float getLevelProgressDecimal(float progress)
	{
		WaveSettings last = _waves[_waves.Count - 1];
		return Mathf.Clamp01(progress / (last.unlockAtProgress + last.completionValue));
	}
}
