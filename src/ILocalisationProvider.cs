/// <summary>
/// Marks a node that holds localised strings.
/// </summary>
public interface ILocalisationProvider
{
}
