// Stand-in for the Google Play billing plug-in's purchase record.
public class GooglePurchase
{
	public string productId;

	public GooglePurchase(string productId)
	{
		this.productId = productId;
	}
}
