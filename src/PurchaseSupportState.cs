/// <summary>
/// The default, UNKNOWN, holds until the billing service answers.
/// </summary>
public enum PurchaseSupportState
{
	UNKNOWN,
	PURCHASING_SUPPORTED,
	PURCHASING_NOT_SUPPORTED
}
