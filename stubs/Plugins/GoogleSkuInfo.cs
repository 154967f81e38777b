// Stand-in for the Google Play billing plug-in's product details.
public class GoogleSkuInfo
{
	public string productId;
	public string title;
	public string price;

	public GoogleSkuInfo(string productId, string title, string price)
	{
		this.productId = productId;
		this.title = title;
		this.price = price;
	}

	public override string ToString()
	{
		return string.Format("<GoogleSkuInfo> productId: {0}, title: {1}, price: {2}", productId, title, price);
	}
}
