// Stand-in for Prime31's GoogleIAB (Google Play billing): no store here, so every purchase answers unpaid; only a test's own call (SucceedNextPurchase) makes one succeed.
using System.Collections.Generic;

public class GoogleIAB
{
	private static bool f_succeedNextPurchase;

	/// Stand-in's own: the next purchaseProduct succeeds. Only tests call it.
	public static void SucceedNextPurchase()
	{
		f_succeedNextPurchase = true;
	}

	public static void init(string publicKey)
	{
		GoogleIABManager.RaiseBillingSupported();
	}

	public static void enableLogging(bool shouldEnable)
	{
	}

	public static void setAutoVerifySignatures(bool shouldVerify)
	{
	}

	public static void queryInventory(string[] skus)
	{
		GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(), new List<GoogleSkuInfo>());
	}

	public static void purchaseProduct(string sku)
	{
		if (!f_succeedNextPurchase)
		{
			GoogleIABManager.RaisePurchaseFailed("unpaid", 1);
			return;
		}
		f_succeedNextPurchase = false;
		GooglePurchase purchase = new GooglePurchase();
		purchase.productId = sku;
		purchase.purchaseState = GooglePurchase.GooglePurchaseState.Purchased;
		GoogleIABManager.RaisePurchaseSucceeded(purchase);
	}

	public static void consumeProduct(string sku)
	{
		GoogleIABManager.RaiseConsumePurchaseFailed("not owned: " + sku);
	}

	public static void consumeProducts(string[] skus)
	{
		foreach (string sku in skus)
		{
			consumeProduct(sku);
		}
	}
}
