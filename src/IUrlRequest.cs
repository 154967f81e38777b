/// <summary>
/// Marks the URL requests. Their success and failure events take different delegate types, so
/// they are not part of it.
/// </summary>
public interface IUrlRequest
{
}
