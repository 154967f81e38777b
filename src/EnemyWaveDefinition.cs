/*
 * A serializable record of one wave's settings: fields only, with no behaviour.
 */
using System;

[Serializable]
public class EnemyWaveDefinition
{
	public int waveDifficultyLevel;
	public float waveHealthValue;
	public int waveSubWaves;
	public float waveSpawnDuration;
	public int waveSubGroups;
	public WaveSettings waveSetting;
}
