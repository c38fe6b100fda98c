// Stand-in for Prime31's GoogleIAB (Google Play billing): no store here, so every purchase answers unpaid; only a test's own call (SucceedNextPurchase) makes one succeed, and the product is then owned until it is consumed.
// The store lists no product and no price unless a test's own call (ListProduct) lists one.
using System.Collections.Generic;

public class GoogleIAB
{
	private static bool f_succeedNextPurchase;
	private static Dictionary<string, GooglePurchase> f_ownedPurchases = new Dictionary<string, GooglePurchase>();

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

	/// Stand-in's own: no product listed or owned, no purchase let through.
	public static void Reset()
	{
		f_products.Clear();
		f_ownedPurchases.Clear();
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
		GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(f_ownedPurchases.Values), listed);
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
		purchase.purchaseToken = System.Guid.NewGuid().ToString("N");
		purchase.originalJson = "{\"productId\":\"" + sku + "\",\"purchaseState\":0,\"purchaseToken\":\"" + purchase.purchaseToken + "\"}";
		f_ownedPurchases[sku] = purchase;
		GoogleIABManager.RaisePurchaseSucceeded(purchase);
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase;
		if (sku == null || !f_ownedPurchases.TryGetValue(sku, out purchase))
		{
			GoogleIABManager.RaiseConsumePurchaseFailed("not owned: " + sku);
			return;
		}
		f_ownedPurchases.Remove(sku);
		GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase);
	}

	public static void consumeProducts(string[] skus)
	{
		foreach (string sku in skus)
		{
			consumeProduct(sku);
		}
	}
}
