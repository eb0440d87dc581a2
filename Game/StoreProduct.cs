/*
 * Links a store product ID to its ProductData asset and caches shop text filled in by a store
 * query. It also keeps an unlocked flag persisted through MD5Util under the product ID plus
 * "_unlocked".
 */
using UnityEngine;


[System.Serializable]
public class StoreProduct
{
    //---------------------------------------------------------------------
    #region - Fields and Properties -
    [SerializeField] private string m_productId;
    [SerializeField] private ProductData m_product;

    // dynamic
    private bool m_unlockedStatusRead = false;
    private bool m_unlocked = false;

    [HideInInspector] public string priceFormatted = "-.--";
    [HideInInspector] public string description = string.Empty;
    [HideInInspector] public string title = string.Empty;
    [HideInInspector] public string type = string.Empty;
    #endregion

    //---------------------------------------------------------------------
    #region - Properties -
    public string productId { get { return m_productId;} }
    public ProductData data { get { return m_product; } }
    /// <summary>
    /// Reads the assigned ProductData asset, so that reference must be set.
    /// </summary>
    public bool isSubscription { get { return m_product.isSubscription;  } }
    /// <summary>
    /// Not serialized, so it starts false each session until a successful query sets it.
    /// </summary>
    public bool ShopDataRead { get; set; }
    public bool UnLocked
    {
        get
        {
            // Storage is read at most once; after that, and after any set, the cached value is
            // returned.
            if (!m_unlockedStatusRead)
            {
                m_unlocked = MD5Util.GetBool(productId + "_unlocked", false); 
                m_unlockedStatusRead = true;
            }
            return m_unlocked;
        }
        set
        {
            m_unlockedStatusRead = true;
            m_unlocked = value;
            MD5Util.SetBool(productId + "_unlocked", m_unlocked);
        }
    }
    #endregion
}
