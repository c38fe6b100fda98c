/*
 * Runs Google in-app billing requests as a polled state machine over GoogleIAB and
 * GoogleIABEventListener. Connect adds a listener component and moves to Ready; each Request_*
 * call, accepted only when Ready, clears old results, starts a GoogleIAB call and switches to
 * Connect. Update then calls the matching _Process* method each frame until the listener reports
 * success, error, not-supported or timeout, and SetSuccessParams or SetErrorParams fires the
 * caller's callback and returns to Ready. Only one request runs at a time; callers may poll
 * IsConnect, IsSuccess, GetErrorCode and GetItemInfoList instead of using callbacks.
 */
using UnityEngine;
using Evlelia;
using System.Collections.Generic;

namespace Evlelia
{
public class Store : Task
{
    private const int PRODUCT_ID_LENGTH = 64;

    /// <summary>
    /// Result record for all request types: purchase-based requests fill productID, purchaseToken,
    /// signature and originalJson, while a price request fills productID, price and formattedPrice.
    /// </summary>
    public class ItemInfo
    {
        public string productID;
        public int price;
        public string formattedPrice;
        public string purchaseToken;
        public string signature;

        public string originalJson; //debug用

        public ItemInfo()
        {
        }
    }

    // 接続の処理状況
    private enum ConnectStatus
    {
        /// <summary>
        /// Invalid means no listener, before Connect or after Disconnect; Ready is idle and
        /// accepting requests; Connect means a request is in flight and Update polls it.
        /// </summary>
        Invalid = 0,
        Ready,
        Connect
    }

    // 購入のエラーコード
    public enum ErrorCode
    {
        None = 0,
        Failed,
        TimeOut,
        NotSupported,
    }

    // 開始コールバック
    public delegate void ConnectStartedCallback(RequestType requestType);
    // 成功コールバック
    public delegate void ConnectEndedCallback(RequestType requestType, List<ItemInfo> itemInfoList);
    // 失敗コールバック
    public delegate void ConnectErroredCallback(RequestType requestType, ErrorCode errorCode);

    // リクエストタイプ
    public enum RequestType
    {
        None = 0,
        Buy = 1,
        Consume = 2,
        InventoryGet = 3,
        PriceGet = 4,
    }

    private ConnectStatus f_connectStatus = ConnectStatus.Invalid;

    private RequestType f_requestType = RequestType.None;

    private bool f_success = false;
    private ErrorCode f_errorCode = ErrorCode.None;
    /// <summary>
    /// Buy progress: 0 while waiting for the purchase result, 1 after a consume was issued for the
    /// bought product.
    /// </summary>
    private int f_step = 0;

    /// <summary>
    /// When true, a successful buy is consumed straight away, so the result comes from the consume
    /// rather than from the purchase.
    /// </summary>
    private bool f_spend = true;
    private string f_productID = null;

    private List<ItemInfo> f_itemInfoList = new List<ItemInfo>();

    private static readonly string TEMP_RECEIPT_DIRECTORY_NAME = File.CACHE_DIRECTORY_NAME + "receipt/";

    private GoogleIABEventListener f_listener;

    private ConnectStartedCallback f_onConnectStarted = null;
    private ConnectEndedCallback f_onConnectEnded = null;
    private ConnectErroredCallback f_onConnectErrored = null;

    //=========================================================================
    // 共通
    //=========================================================================
    //--------------------------------------
    // 起動時に1回だけ通る処理
    //--------------------------------------
    protected override void Awake()
    {
        SetName("Store");
        SetPauseGroup(PauseGroup.System, false);
        SetDebugLogGroup(Object.DebugLogGroup.Other);
    }

    //--------------------------------------
    // 開始時に一度だけ通る処理
    //--------------------------------------
    protected override void Start()
    {
    }

    /// <summary>
    /// Does nothing unless a request is in flight; StartRequest sets the type together with
    /// Connect, so RequestType.None does not reach the switch in that state.
    /// </summary>
    protected override void Update()
    {
        if (f_connectStatus == ConnectStatus.Connect)
        {
            switch(f_requestType)
            {
            case RequestType.Buy:
                _ProcessBuy();
                break;
            case RequestType.Consume:
                _ProcessConsume();
                break;
            case RequestType.InventoryGet:
                _ProcessInventoryGet();
                break;
            case RequestType.PriceGet:
                _ProcessPriceGet();
                break;
            }
        }
    }

    //--------------------------------------
    // 終了時に一度だけ通る処理
    //--------------------------------------
    public override void OnDestroy()
    {
        // Removes the listener component so it stops receiving billing events along with this
        // task.
        Disconnect();
    }

    //=========================================================================
    // 処理中の処理
    //=========================================================================
    private void _ProcessBuy()
    {
        // Checks run in the order success, error, not-supported, timeout; while none is set the
        // method returns and Update tries again next frame.
        if (f_step == 0)
        {
            if (f_listener.IsSuccess())
            {
                if(f_spend)
                {
                    // Init clears the purchase flag and list before consuming, so the next success
                    // seen is the consume's. Example: Request_Buy("x") sees the purchase succeed,
                    // issues consumeProduct("x"), f_step becomes 1, and the consume event's
                    // purchase becomes the single item returned.
                    f_listener.Init();
                    GoogleIAB.consumeProduct(f_productID);
                    f_step++;
                }
                else
                {
                    GooglePurchaseToItemList(f_listener.GetGooglePurchases());
                    SetSuccessParams();
                }
            }
            else if (f_listener.IsError())
            {
                // Response code 7 is the case the code treats as already purchased; with spend on,
                // the owned product is consumed instead of failing, so the buy can still end in
                // success.
                if(f_spend && f_listener.GetResponseCode()==7)
                {
                    // 購入済みの場合は、Consumeする
                    f_listener.Init();
                    GoogleIAB.consumeProduct(f_productID);
                    f_step++;
                }
                else
                {
                    SetErrorParams(ErrorCode.Failed);
                }
            }
            else if (f_listener.IsNotSupported())
            {
                SetErrorParams(ErrorCode.NotSupported);
            }
            else if (f_listener.IsTimeOut())
            {
                SetErrorParams(ErrorCode.TimeOut);
            }
        }
        else
        {
            // Step 1 only waits for the consume result and handles it like _ProcessConsume.
            if (f_listener.IsSuccess())
            {
                GooglePurchaseToItemList(f_listener.GetGooglePurchases());
                SetSuccessParams();
            }
            else if (f_listener.IsError())
            {
                SetErrorParams(ErrorCode.Failed);
            }
            else if (f_listener.IsNotSupported())
            {
                SetErrorParams(ErrorCode.NotSupported);
            }
            else if (f_listener.IsTimeOut())
            {
                SetErrorParams(ErrorCode.TimeOut);
            }
        }
    }

    private void _ProcessConsume()
    {
        if (f_listener.IsSuccess())
        {
            GooglePurchaseToItemList(f_listener.GetGooglePurchases());
            SetSuccessParams();
        }
        else if (f_listener.IsError())
        {
            SetErrorParams(ErrorCode.Failed);
        }
        else if (f_listener.IsNotSupported())
        {
            SetErrorParams(ErrorCode.NotSupported);
        }
        else if (f_listener.IsTimeOut())
        {
            SetErrorParams(ErrorCode.TimeOut);
        }
    }

    private void _ProcessInventoryGet()
    {
        if (f_listener.IsSuccess())
        {
            GooglePurchaseToItemList(f_listener.GetGooglePurchases());
            SetSuccessParams();
        }
        else if (f_listener.IsError())
        {
            SetErrorParams(ErrorCode.Failed);
        }
        else if (f_listener.IsNotSupported())
        {
            SetErrorParams(ErrorCode.NotSupported);
        }
        else if (f_listener.IsTimeOut())
        {
            SetErrorParams(ErrorCode.TimeOut);
        }
    }

    private void _ProcessPriceGet()
    {
        if (f_listener.IsSuccess())
        {
            // Each SKU becomes one item with both the numeric and the store-formatted price; no
            // Purchased filter applies here.
            List<GoogleSkuInfo> googleSkuInfoList = f_listener.GetGoogleSkuInfos();
            foreach(GoogleSkuInfo googleSkuInfo in googleSkuInfoList)
            {
                ItemInfo itemInfo = new ItemInfo();
                itemInfo.productID = googleSkuInfo.productId;
                itemInfo.price = FormattedPriceToPrice(googleSkuInfo.price);
                itemInfo.formattedPrice = googleSkuInfo.price;
                f_itemInfoList.Add(itemInfo);
            }
            SetSuccessParams();
        }
        else if (f_listener.IsError())
        {
            SetErrorParams(ErrorCode.Failed);
        }
        else if (f_listener.IsNotSupported())
        {
            SetErrorParams(ErrorCode.NotSupported);
        }
        else if (f_listener.IsTimeOut())
        {
            SetErrorParams(ErrorCode.TimeOut);
        }
    }

    //=========================================================================
    // 処理を開始する(UI系から呼び出される)
    //=========================================================================
    public void Connect(string publicKey = null)
    {
        // Drops any previous listener first, so calling Connect twice leaves one listener. The
        // listener must exist before any Request_* because ResetParams calls Init on it.
        Disconnect();
        f_listener = gameObject.AddComponent("GoogleIABEventListener") as GoogleIABEventListener;
        GoogleIAB.init(publicKey);
        GoogleIAB.enableLogging(false);
        GoogleIAB.setAutoVerifySignatures(true);
        f_connectStatus = ConnectStatus.Ready;
    }

    public void Disconnect()
    {
        if (f_connectStatus != ConnectStatus.Invalid)
        { 
            // Destroy takes effect at the end of the frame and runs the listener's OnDisable,
            // which unsubscribes it. A request in flight is abandoned without any callback.
            Destroy(gameObject.GetComponent("GoogleIABEventListener"));
            f_listener = null;
            f_connectStatus = ConnectStatus.Invalid;
        }
    }

    public void Request_Buy(string productID, bool spend=true)
    {
        Debug.Log("Request_Buy:" + f_connectStatus);
        // Calls made while not Ready, including before Connect or during another request, are
        // dropped without notice.
        if (f_connectStatus == ConnectStatus.Ready)
        {
            f_productID = productID;
            f_spend = spend;
            // Results are cleared before purchaseProduct is issued, so flags left by an earlier
            // request cannot finish this one.
            ResetParams();
            GoogleIAB.purchaseProduct(f_productID);
            StartRequest(RequestType.Buy);
        }
    }

    public void Request_Consume(string productID)
    {
        if (f_connectStatus == ConnectStatus.Ready)
        {
            ResetParams();
            GoogleIAB.consumeProduct(productID);
            StartRequest(RequestType.Consume);
        }
    }

    public void Request_Consume(string[] productIDs)
    {
        if (f_connectStatus == ConnectStatus.Ready)
        {
            ResetParams();
            // The request ends on the first frame where any success flag is set, so the item list
            // holds only the consumed purchases reported up to then.
            GoogleIAB.consumeProducts(productIDs);
            StartRequest(RequestType.Consume);
        }
    }

    public void Request_PriceGet(string[] productIDs)
    {
        if (f_connectStatus == ConnectStatus.Ready)
        {
            ResetParams();
            // Same query as Request_InventoryGet; the two differ only in whether Update reads the
            // SKU list or the purchase list.
            GoogleIAB.queryInventory(productIDs);
            StartRequest(RequestType.PriceGet);
        }
    }

    public void Request_InventoryGet(string[] productIDs = null)
    {
        if (f_connectStatus == ConnectStatus.Ready)
        {
            ResetParams();
            GoogleIAB.queryInventory(productIDs);
            StartRequest(RequestType.InventoryGet);
        }
    }

    //=========================================================================
    // 呼び出し後の処理
    //=========================================================================
    private void ResetParams()
    {
        f_success = false;
        f_errorCode = Store.ErrorCode.None;
        f_step = 0;
        f_itemInfoList.Clear();
        // Relies on f_listener being set. That holds whenever status is Ready, since only Connect
        // creates the listener and Disconnect clears it together with the status.
        f_listener.Init();
    }

    private void StartRequest(RequestType requestType)
    {
        f_connectStatus = ConnectStatus.Connect;
        f_requestType = requestType;

        if(null != f_onConnectStarted)
        {
            f_onConnectStarted(requestType);
        }
    }

    private void SetSuccessParams()
    {
        // The callback runs before the status returns to Ready, so inside it IsConnect is still
        // true, GetProcessType still gives the request, and any Request_* call made there is
        // ignored. It receives the live f_itemInfoList, which the next request clears.
        if(null != f_onConnectEnded)
        {
            f_onConnectEnded(f_requestType, f_itemInfoList);
        }

        f_success = true;
        f_requestType = RequestType.None;
        f_connectStatus = ConnectStatus.Ready;
    }

    private void SetErrorParams(ErrorCode errorCode)
    {
        if (null != f_onConnectErrored)
        {
            f_onConnectErrored(f_requestType, errorCode);
        }

        f_success = false;
        // Kept until the next ResetParams, so GetErrorCode reports the last failure after the
        // request ends.
        f_errorCode = errorCode;
        f_requestType = RequestType.None;
        f_connectStatus = ConnectStatus.Ready;
    }

    private int FormattedPriceToPrice(string formattedPrice)
    {
        // 価格に使われる可能性がありそうなのは半角数値の他に「円」とか「￥」とある。。。
        // 今回は数値だけ抜き出す
        System.Text.StringBuilder strbuf = new System.Text.StringBuilder();
        // Keeps only characters char.IsNumber accepts: "¥1,200" becomes "1200" and then 1200, and
        // "$0.99" becomes "099" and then 99, so a decimal point is dropped rather than parsed. A
        // price with no digits leaves an empty string, which int.Parse rejects with a
        // FormatException.
        for (int i = 0; i < formattedPrice.Length; i++)
        {
            if (char.IsNumber(formattedPrice[i]))
            {
                strbuf.Append(formattedPrice[i]);
            }
        }
        return int.Parse(strbuf.ToString());
    }

    private void GooglePurchaseToItemList(List<GooglePurchase> googlePurchaseList)
    {
        if(null != googlePurchaseList)
        { 
            foreach(GooglePurchase googlePurchase in googlePurchaseList)
            {
                // Only purchases in the Purchased state become items; a null list adds nothing and
                // leaves the result empty.
                if(googlePurchase.purchaseState==GooglePurchase.GooglePurchaseState.Purchased)
                {
                    ItemInfo itemInfo = new ItemInfo();
                    itemInfo.productID = googlePurchase.productId;
                    itemInfo.purchaseToken = googlePurchase.purchaseToken;
                    itemInfo.signature = googlePurchase.signature;
                    itemInfo.originalJson = googlePurchase.originalJson;
                    f_itemInfoList.Add(itemInfo);
                }
            }
        }
    }

    //=========================================================================
    // 外部から参照する為の関数(UI系から呼ばれる)
    //=========================================================================
    public RequestType GetProcessType()
    {
        return f_requestType;
    }

    public bool IsConnect()
    {
        return (f_connectStatus == ConnectStatus.Connect) ? true : false;
    }

    public bool IsSuccess()
    {
        return f_success;
    }

    public ErrorCode GetErrorCode()
    {
        return f_errorCode;
    }

    public List<ItemInfo> GetItemInfoList()
    {
        // Returns the live list, not a copy; its contents are cleared when the next request
        // starts.
        return f_itemInfoList;
    }

    /// <summary>
    /// Replaces all three callbacks at once; any of them may be null, since each is checked before
    /// it is invoked.
    /// </summary>
    public void SetEvent(ConnectStartedCallback onConnectStarted, ConnectEndedCallback onConnectFinished, ConnectErroredCallback onConnectErrored)
    {
        f_onConnectStarted = onConnectStarted;
        f_onConnectEnded = onConnectFinished;
        f_onConnectErrored = onConnectErrored;
    }

    // レシート受信(デモ実行中はまだ作成していない)
    private static void SaveReceiptData(ItemInfo itemInfo)
    { }

    // アイテム情報取得(デモ実行中は動かない、アイテムは別途カード情報でステータスを記録する必要有り)
    public static List<ItemInfo> LoadReceiptData()
    { return null; }

    public static void DeleteReceiptData(string transactionID)
    { }
}
}
