using DeepThought;

/// <summary>
/// One wave of the levels: what completing it adds to the level's progress, the progress at which
/// it unlocks, its power and the definition the wave manager builds it from.
/// </summary>
public class WaveSettings
{
	public float completionValue;
	public float unlockAtProgress;
	private float _power;
	private EnemyWaveDefinition _definition = new EnemyWaveDefinition();

	public WaveSettings(Neuron node)
	{
		completionValue = node.getNumber("completionValue");
		unlockAtProgress = node.getNumber("unlockAtProgress");
		_power = node.getNumber("power");
		_definition.waveDifficultyLevel = (int)node.getNumber("difficulty");
		_definition.waveHealthValue = node.getNumber("health");
		_definition.waveSubWaves = (int)node.getNumber("subWaves");
		_definition.waveSpawnDuration = node.getNumber("spawnDuration");
		_definition.waveSubGroups = (int)node.getNumber("subGroups");
		_definition.waveSetting = this;
	}

	/// <summary>
	/// The wave's power in the given level (1-based): its own power plus the level's.
	/// </summary>
	public float getPowerLevelForLevel(int levelNumber)
	{
		LevelSetting level = Facades<LevelSettingsFacade>.Instance.getLevelSettings(levelNumber);
		return _power + (level == null ? 0f : level.powerOffset);
	}

	public EnemyWaveDefinition getWaveDefinition()
	{
		return _definition;
	}
}
