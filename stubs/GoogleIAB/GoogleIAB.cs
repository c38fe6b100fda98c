// Stand-in for Prime31's GoogleIAB (Google Play billing): no store here, so every purchase answers unpaid; only a test's own call (SucceedNextPurchase) makes one succeed.
// The store lists no product and no price unless a test's own call (ListProduct) lists one.
using System.Collections.Generic;

public class GoogleIAB
{
	private static bool f_succeedNextPurchase;

	/// Stand-in's own: the next purchaseProduct succeeds. Only tests call it.
	public static void SucceedNextPurchase()
	{
		f_succeedNextPurchase = true;
	}

	private static readonly List<GoogleSkuInfo> f_products = new List<GoogleSkuInfo>();

	/// Stand-in's own: the store lists this product at this price (as the store formats it), until Reset. Only tests call it.
	public static void ListProduct(string sku, string price)
	{
		GoogleSkuInfo product = new GoogleSkuInfo();
		product.productId = sku;
		product.price = price;
		f_products.Add(product);
	}

	/// Stand-in's own: no product listed, no purchase let through.
	public static void Reset()
	{
		f_products.Clear();
		f_succeedNextPurchase = false;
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
		List<GoogleSkuInfo> listed = new List<GoogleSkuInfo>();
		foreach (GoogleSkuInfo product in f_products)
		{
			if (skus != null && System.Array.IndexOf(skus, product.productId) >= 0)
			{
				listed.Add(product);
			}
		}
		GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(), listed);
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
