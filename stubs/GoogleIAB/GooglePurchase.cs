// Stand-in for Prime31's GooglePurchase: one purchase the store reports.
public class GooglePurchase
{
	public enum GooglePurchaseState
	{
		Purchased,
		Canceled,
		Refunded,
	}

	public string productId;
	public string purchaseToken;
	public string signature;
	public string originalJson;
	public GooglePurchaseState purchaseState;
}
