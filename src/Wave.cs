/// <summary>
/// The groups of one wave; currentGroupIdx is the next group to be released.
/// </summary>
[System.Serializable]
public class Wave {
	public WaveGroup[] waveGroups;
	public int currentGroupIdx;
	
	/// <summary>
	/// Drops the generated groups so the wave can be built again from its definition.
	/// </summary>
	public void clearWaveTags() {
		waveGroups = null;
		currentGroupIdx = 0;
	}
}
