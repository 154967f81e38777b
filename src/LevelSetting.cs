/*
 * Holds one level's settings read from its node, e.g. a level named "Desert" gets the scene id
 * "Level_Desert". The wave list passed in is kept as given and indexed from 0.
 */
using System.Collections.Generic;
using DeepThought;

public class LevelSetting
{
	public string levelName;
	public string levelCategory;
	public float unlockedAtProgress;
	public string sceneId;
	public float powerOffset;
	private List<WaveSettings> _waves;

	public LevelSetting(Neuron node, List<WaveSettings> waves)
	{
		levelName = node.getName();
		levelCategory = node.getText("category");
		unlockedAtProgress = node.getNumber("unlockedAtProgress");
		powerOffset = node.getNumber("power");
		sceneId = "Level_" + levelName;
		_waves = waves;
	}

	public int numberOfWaves
	{
		get { return _waves.Count; }
	}

	public WaveSettings getWaveSettings(int waveIdx)
	{
		// An index outside 0 to numberOfWaves - 1 throws from the list.
		return _waves[waveIdx];
	}
}
