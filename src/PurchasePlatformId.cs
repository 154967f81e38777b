/// <summary>
/// Identifies a purchase platform; None comes first, so it is the default value.
/// </summary>
public enum PurchasePlatformId
{
	None,
	Internal,
	Android,
	iOS,
	Windows,
	SamsungStore,
	AmazonStore
}
