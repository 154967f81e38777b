/// <summary>
/// Marks the event data the friends requests hand back.
/// </summary>
public interface IEventData
{
}
