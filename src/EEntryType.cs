/// <summary>
/// How a wave group enters the level. ALL_IN_ONE_RANDOM queues the whole group at one entry point
/// chosen at random from the group's potential entry points.
/// </summary>
public enum EEntryType {
	ALL_IN_ONE_RANDOM
}
