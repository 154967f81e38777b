/// <summary>
/// What the URL requests have in common. Their success and failure events take different
/// delegate types, so they are not part of it.
/// </summary>
public interface IUrlRequest
{
	string Url { get; set; }
	bool IsEncrypted { get; set; }
	float Progress { get; }
	string ResponseText { get; set; }
	string ErrorText { get; set; }
	void startRequest(string value);
}
