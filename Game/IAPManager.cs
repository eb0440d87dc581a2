/*
 * Abstract store manager kept as one static instance across scenes. It holds the configured
 * product list and, at Start, asks the platform subclass for prices of unread products and for
 * owned purchases and subscriptions. Results come back through protected handlers that update
 * state and fire static callbacks. Owned consumables are consumed automatically when purchases
 * arrive, and a successful purchase or a non-empty purchase list turns adverts off. Subclasses
 * implement the abstract query, buy and consume calls and must report through these handlers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public abstract class IAPManager : MonoBehaviour {
    //-----------------------------------------------------------------------------
    #region - Constants -
    private const string c_subscribeId = "subscribe";
    #endregion

    //-----------------------------------------------------------------------------
    #region- Fields and Properties -
    public static IAPManager m_instance = null;
    /// <summary>
    /// Assigned by the first instance's Awake; later instances destroy their GameObject.
    /// </summary>
    public static IAPManager Instance { get { return m_instance; } }

    [SerializeField] private List<StoreProduct> m_storeProducts;

    /// <summary>
    /// Static, so listeners stay attached across scene loads until they remove themselves.
    /// </summary>
    public static Action<List<StoreProduct>> OnQueryItemsSucceeded = null;
    public static Action<string> OnQueryItemFailed = null;
    public static Action<PurchaseData> OnBuyProductSucceeded = null;
    public static Action<string> OnBuyProductFailed = null;
    public static Action<string> OnConsumeSucceeded = null;
    public static Action<string> OnConsumeFailed = null;
    public static Action<List<PurchaseData>> OnGetPurchasesSucceeded = null;
    public static Action<string> OnGetPurchasesFailed = null;

    private bool m_initialised = false;
    private bool m_productsReceived = false; 

    /// <summary>
    /// Set by subclasses when a platform request starts and cleared in their result handlers.
    /// </summary>
    protected bool m_busy = false;
    protected List<PurchaseData> m_purchases;

    public virtual string SubscribeId { get { return c_subscribeId; } }
    public virtual bool Subscribing { get; set; }
    private int Count
    {
        get
        {
            return MD5Util.GetInt("iap_count", 5);
        }
        set
        {
            MD5Util.SetInt("iap_count", value);
        }
    }

    /// <summary>
    /// Holds owned products, minus consumables that GetPurchasesSucceeded removes.
    /// </summary>
    public virtual List<PurchaseData> Purchases { get { return m_purchases; } }
    public bool IsBusy { get { return m_busy; } }
    public bool Initialised { get { return m_initialised; } }
    #endregion

    //-----------------------------------------------------------------------------
    #region - MonoBehaviour Methods -
    private void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
            m_initialised = false;

            DontDestroyOnLoad(gameObject);
            m_purchases = new List<PurchaseData>();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        // The three requests go out together, and their replies come back separately through the
        // handlers below.
        getProducts(false);
        getPurchases();
        getSubscriptions();
    }

    /// <summary>
    /// Matches IDs case-sensitively, unlike GetStoreProduct(string).
    /// </summary>
    public virtual bool IsPurchased(string id)
    {
        if (m_purchases != null)
            return m_purchases.Find(p => p.productId == id) != null ? true : false;

        return false;
    }
    #endregion

    //-----------------------------------------------------------------------------
    #region - Product Query -
    public void getProducts() { getProducts(true); }

    public virtual void getProducts(bool showSpinner)
    {
        // A missing list is only created empty, so nothing is queried on that call.
        if (m_storeProducts == null)
        {
            m_storeProducts = new List<StoreProduct>();
        }
        else if (!m_productsReceived)
        {
            List<string> normalItems = new List<string>();
            List<string> subscriptionItems = new List<string>();

            foreach (StoreProduct p in m_storeProducts)
            {
                // Only products without shop data are requested, and their price text resets to
                // the placeholder until a reply arrives.
                if (!p.ShopDataRead)
                {
                    p.priceFormatted = "-.--";

                    if (p.isSubscription)
                        subscriptionItems.Add(p.productId);
                    else
                        normalItems.Add(p.productId);
                }
            }

            // Normal and subscription products go out as separate requests, and each reply calls
            // QueryItemsSucceeded on its own.
            if(normalItems.Count > 0)
                queryProducts(normalItems.ToArray(), showSpinner);
            if(subscriptionItems.Count > 0)
                querySubscriptions(subscriptionItems.ToArray());
        }
    }

    // virtuals
    public abstract void queryProducts(string[] items, bool showSpinner);
    public abstract void querySubscriptions(string[] items);
    #endregion

    //-----------------------------------------------------------------------------
    #region  - Result Handlers -
    protected void QueryItemsSucceeded(List<StoreProduct> products)
    {
        Debug.Log("STORE - QueryItemsSucceeded = ");
        foreach (StoreProduct product in products)
        {
            Debug.Log(string.Format( "Store id {0} price {1}",  product.productId, product.priceFormatted));
        }

        m_initialised = true;
        // After the first success, getProducts queries nothing more, even for products missing
        // from this reply.
        m_productsReceived = true;

        // confirm store details ready
        foreach(StoreProduct product in products)
        {
            product.ShopDataRead = true;
        }

        if (OnQueryItemsSucceeded != null)
            OnQueryItemsSucceeded(products);
    }

    protected void QueryItemsFailed(string error)
    {
        Debug.Log("STORE - QueryItemsFailed = " + error);
        // A failure leaves m_productsReceived unchanged, so a later getProducts call can query
        // again.
        m_initialised = false;

        if(OnQueryItemFailed != null)
            OnQueryItemFailed(error);
    }

    protected void BuyProductSucceeded(PurchaseData purchase)
    {
        AnalyticManager.logEvent("buy_succeed", "id", purchase.productId);

        Debug.Log("IAPMANAGER - BuyProductSucceeded");

        // Only an exact match on the subscription ID sets Subscribing.
        if (purchase.productId == c_subscribeId) Subscribing = true;

        // remove adverts on purchase of anything
        if (purchase != null)
            Globals.enableAdverts = false;

        if (OnBuyProductSucceeded != null)
            OnBuyProductSucceeded(purchase);
    }

    protected void BuyProductFailed(string error)
    {
        AnalyticManager.logEvent("buy_failed", "error", error);

        if (OnBuyProductFailed != null)
            OnBuyProductFailed(error);
    }

    protected void ConsumeSucceeded(string productId)
    {
        AnalyticManager.logEvent("consume", "product", productId, "result", "success");
        Debug.Log("IAPMANAGER - ConsumeSucceeded");
        if (m_purchases != null)
        {
            // Removes only the first purchase with that ID, ignoring case.
            PurchaseData data = m_purchases.Find(p => p.productId.Equals(productId, StringComparison.OrdinalIgnoreCase));
            if (data != null)
            {
                m_purchases.Remove(data);
            }
        }

        if (OnConsumeSucceeded != null)
            OnConsumeSucceeded(productId);
    }

    protected void ConsumeFailed(string error)
    {
        AnalyticManager.logEvent("consume", "product", "unknown", "result", error);

        if (OnConsumeFailed != null)
            OnConsumeFailed(error);
    }

    protected void GetPurchasesSucceeded(List<PurchaseData> purchases)
    {
        // Owning anything at all turns adverts off.
        if(purchases.Count > 0)
            Globals.enableAdverts = false;

        // Replaces the cached list rather than merging into it.
        m_purchases.Clear();
        m_purchases.AddRange(purchases);

        //handle auto-consumption
        foreach (PurchaseData p in purchases)
        {
            // The loop walks the incoming list, not m_purchases, so removing from m_purchases
            // inside it is allowed; ConsumeSucceeded later finds nothing left to remove.
            StoreProduct product = GetStoreProduct(p.productId);

            if (product != null && product.data.consumable)
            {
                m_purchases.Remove(p);
                ConsumePurchase(p);
            }
        }

        if(OnGetPurchasesSucceeded != null)
            OnGetPurchasesSucceeded(m_purchases);
    }

    protected void GetPurchasesFailed(string error)
    {
        if (OnGetPurchasesFailed != null)
            OnGetPurchasesFailed(error);
    }
    #endregion

    //-----------------------------------------------------------------------------
    #region- action -
    public virtual void buySubscription(string payload) { buySubscription(c_subscribeId, payload); }
    /// <summary>
    /// Does nothing when data has no matching store product.
    /// </summary>
    public void buyProduct(ProductData data, string payload)
    {
        StoreProduct product = GetStoreProduct(data);
        if (product != null)
        {
            AnalyticManager.logEvent("buy_product", "id", product.productId);
            buyProduct(product.productId, payload);
        }
    }

    public abstract void buyProduct(string storeId, string payload);
    public abstract void ConsumePurchase(PurchaseData purchase);

    // subscriptions
    public abstract void buySubscription(string product_id, string payload);

    public StoreProduct GetSubscriptionInfo()
    {
        return GetStoreProduct(c_subscribeId);
    }

    #endregion

    //-----------------------------------------------------------------------------
    #region- Query Purchases -
    public abstract void getPurchases();
    public abstract void getSubscriptions();
    #endregion

    //-----------------------------------------------------------------------------
    #region- Asset Helpers -
    public StoreProduct GetStoreProduct(ProductData data)
    {
        if (data != null)
        {
            // Matches by reference to the same ProductData asset.
            StoreProduct store = m_storeProducts.Find(i => i.data == data);
            return store;
        }
        return null;
    }

    public StoreProduct GetStoreProduct(string id)
    {
        // Case-insensitive match; returns null when none is found.
        StoreProduct store = m_storeProducts.Find(i => i.productId.Equals(id, StringComparison.OrdinalIgnoreCase));
        return store;
    }
    #endregion
}
