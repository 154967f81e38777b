/// <summary>
/// Names the account types; GOOGLEPLAY is its only value.
/// </summary>
public enum EUserAccountType
{
	GOOGLEPLAY
}
