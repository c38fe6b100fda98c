// Stand-in for Prime31's GoogleSkuInfo: one product the store lists.
public class GoogleSkuInfo
{
	public string productId;
	public string price;
}
