/*
 * Turns the static GoogleIABManager billing events into flags, a response code and result lists
 * that Store polls each frame rather than reacting to the events itself. Handlers only set flags
 * to true or add results, so Init must run before each request to clear what the previous one
 * left. Subscription lives in OnEnable and OnDisable, so the component listens only while enabled
 * and stops once Store destroys it in Disconnect.
 */
using UnityEngine;

using System.Collections.Generic;

public class GoogleIABEventListener : MonoBehaviour 
{
	/// <summary>
	/// Null until a result arrives; an inventory query replaces it, while purchase and consume
	/// successes append to it.
	/// </summary>
	private List<GooglePurchase> f_googlePurchaseList = null;
    private List<GoogleSkuInfo> f_googleSkuInfoList = null;

    private GooglePurchase f_googlePurchase = null;

    private bool f_success = false;
    private bool f_error = false;
    private bool f_timeOut = false;
    private bool f_notSupported = false;
    private int f_responseCode = -1;

	public void Init()
	{
        f_googlePurchaseList = null;
		f_googlePurchase = null;
        f_googleSkuInfoList = null;

        f_success = false;
        f_error = false;
        f_timeOut = false;
        f_notSupported = false;
        f_responseCode = -1;
	}

    public List<GooglePurchase> GetGooglePurchases()
    {
        return f_googlePurchaseList;
    }

    public List<GoogleSkuInfo> GetGoogleSkuInfos()
    {
        return f_googleSkuInfoList;
    }

    public bool IsSuccess()
    {
        return f_success;
    }

    public bool IsError()
    {
        return f_error;
    }

    public bool IsTimeOut()
    {
        return f_timeOut;
    }

    public bool IsNotSupported()
    {
        return f_notSupported;
    }

    public int GetResponseCode()
    {
        return f_responseCode;
    }

	/// <summary>
	/// The manager events are static and would keep calling this component after it is destroyed
	/// unless OnDisable removes these same handlers.
	/// </summary>
	public void OnEnable() 
	{
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}
	
	public void OnDisable() 
	{
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}

	public void billingSupportedEvent() 
	{
	}
	
	public void billingNotSupportedEvent(string error) 
	{
        f_notSupported = true;
	}
	
	/// <summary>
	/// Replaces both lists with the query result; Store reads the purchases for an inventory
	/// request and the SKU list for a price request.
	/// </summary>
	public void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) 
	{
        f_success = true;
        f_googlePurchaseList = purchases;
        f_googleSkuInfoList = skus;
	}
	
	public void queryInventoryFailedEvent(string error) 
	{
	    f_error = true;
	}
	
	/// <summary>
	/// Records nothing, so a buy moves on only once purchaseSucceededEvent or purchaseFailedEvent
	/// sets a flag.
	/// </summary>
	public void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature) 
	{
	}
	
	/// <summary>
	/// The list is created on first use and grows with each success until Init clears it, so
	/// several events leave several purchases.
	/// </summary>
	public void purchaseSucceededEvent(GooglePurchase purchase) 
	{
        f_success = true;

        if(null == f_googlePurchaseList)
        {
            f_googlePurchaseList = new List<GooglePurchase>();
        }
        f_googlePurchaseList.Add(purchase);
	}
	
	/// <summary>
	/// Keeps the response code so Store's buy step can tell code 7 from other failures; every other
	/// path leaves it at -1 from Init.
	/// </summary>
	public void purchaseFailedEvent(string error, int response) 
	{
	    f_error = true;
        f_responseCode = response;
	}
	
	/// <summary>
	/// Same list handling as a purchase; after a buy, Store has already called Init, so this holds
	/// only the consumed purchase.
	/// </summary>
	public void consumePurchaseSucceededEvent(GooglePurchase purchase) 
	{
        f_success = true;

        if (null == f_googlePurchaseList)
        {
            f_googlePurchaseList = new List<GooglePurchase>();
        }
        f_googlePurchaseList.Add(purchase);
	}
	
	public void consumePurchaseFailedEvent(string error) 
	{
	    f_error = true;
	}
}
