/// <summary>
/// Not supported is the default, until the billing service says otherwise.
/// </summary>
public enum PurchaseSupportState
{
	PURCHASING_NOT_SUPPORTED,
	PURCHASING_SUPPORTED
}
