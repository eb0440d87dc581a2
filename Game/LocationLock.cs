/*
 * Tracks whether a court location is locked behind a product. The state is derived from the store
 * product, the subscription flag and the purchase records in IAPManager. Locked locations get a
 * grey material and can show a lock icon. The state refreshes on Start and whenever
 * Settings.TotalEarnings changes. Unlock paths are a real-money purchase (finished by Purchased),
 * a subscription, or spending coins; Purchased and coin buying add the product's award points to
 * PlayerLevel.
 */
using UnityEngine;

public class LocationLock : MonoBehaviour 
{
	[SerializeField]
	private GameObject m_lockUI = null;
	
	[SerializeField]
	private GoldValue m_gold = null;
	
	[SerializeField]
	private bool m_forceUnLocked = false;
	
	[SerializeField]
	private GameObject m_rewardRoot = null;
	
	[SerializeField]
	private TextMesh m_rewardLbl = null;

	[SerializeField]
	private ProductData m_product = null;
	
	[SerializeField]
	private Settings.Courts m_court;
	
	private bool m_showLock = false;
	
	private bool m_locked = false;
	
	private StoreProduct m_storeProduct = null;

	private int m_cash = 0;

	
	/// <summary>
	/// Re-runs Refresh so the lock icon follows the new setting.
	/// </summary>
	public bool ShowLock { set { m_showLock = value; Refresh(); } }
	
	public bool Locked 
	{ 
		get
		{
			return m_locked;	
		}
		
		set
		{
			// Every set hides the gold and reward displays whatever the value. It also tints the
			// shared material, which changes every renderer that uses that material.
			m_locked = value;
			
			if(m_lockUI != null)
			{
				// The lock icon appears only when the location is locked and ShowLock is set.
				if(m_locked == true && m_showLock == true)
				{
					m_lockUI.gameObject.SetActive(true);	
				}
				else
				{
					m_lockUI.gameObject.SetActive(false);	
				}
			}
			
			if(m_gold != null)
			{
				m_gold.gameObject.SetActive(false);
			}
			
			if(m_rewardRoot != null)
			{
				m_rewardRoot.gameObject.SetActive(false);
			}
			
			if(renderer.sharedMaterial != null)
			{
				renderer.sharedMaterial.color = (Locked == true ? Color.gray : Color.white);
			}
		} 
	}
	
	public bool CanUnLock
	{
		get
		{
			// Equality counts: 500 earnings can unlock a product priced at 500.
			return (Settings.TotalEarnings >= m_product.virtualPrice ? true : false);
		}
	}
	
	public ProductData Product
	{
		get
		{
			return m_product;
		}
	}
	
	public string productId
	{
		get
		{
			if(m_storeProduct != null)
			{
				return m_storeProduct.productId;
			}
			
			// Null until Refresh finds a store product.
			return null;
		}
	}
	
	public Settings.Courts Court { get { return m_court; } }
	
	// Use this for initialization
	void Start () 
	{
		Refresh();
	}
	
	void Update()
	{
		if(m_cash != Settings.TotalEarnings)
		{
			m_cash = Settings.TotalEarnings;
			Refresh();
		}
	}
	
	public void Refresh()
	{
		m_storeProduct = IAPManager.Instance.GetStoreProduct(m_product);
		
		// Syncing m_cash here stops Update from running a second, redundant refresh.
		m_cash = Settings.TotalEarnings;
		
		// Forced or free products are unlocked. Otherwise the location unlocks when the store has
		// no entry, the entry is already unlocked, or a subscription is active. A location that is
		// still locked unlocks if IAPManager reports it purchased, and that is then recorded on
		// the store product.
		if(m_forceUnLocked == false && m_product != null && m_product.isFree == false)
		{
			if(m_storeProduct == null || m_storeProduct.UnLocked == true || IAPManager.Instance.Subscribing == true)
			{
				Locked = false;
			}
			else
			{
				Locked = true;
			}
	
			if(Locked == true && m_product != null)
			{
				bool purchased = IAPManager.Instance.IsPurchased(productId);
				
				if(purchased == true)
				{
					m_storeProduct.UnLocked = true;
					Locked = false;
				}
			}
		}
		else
		{
			Locked = false;
		}
	}
	
	public bool Purchase()
	{
		if(Locked == true && m_product != null)
		{
			AnalyticManager.logEvent("unlock_location", "name", name, "method", "purchase");
			// Each request carries a fresh GUID. The lock is not lifted here; Purchased does that.
			IAPManager.Instance.buyProduct(m_product, System.Guid.NewGuid().ToString());
			return true;
		}
		
		return false;
	}
	
	public void Purchased()
	{
		Locked = false;
		
		if(m_storeProduct != null)
		{
			m_storeProduct.UnLocked = true;
		}
		
		Settings.PlayerLevel += m_product.awardPoints;	
	}
	
	
	public void Subscribe()
	{
		AnalyticManager.logEvent("unlock_location", "name", name, "method", "subscribe");
		Locked = false;
	}
	
	public bool BuyWithCoins()
	{
		// The event is logged before the checks, so failed attempts are logged too.
		AnalyticManager.logEvent("unlock_location", "name", name, "method", "coins");
		
		// Needs enough coins and a locked state. On success the price is deducted and award points
		// are added, e.g. 1,200 coins at price 1,000 leaves 200.
		if(CanUnLock && Locked)
		{
			Locked = false;
			
			if(m_storeProduct != null)
			{
				m_storeProduct.UnLocked = true;
			}
			
			// Changing the total makes every LocationLock refresh on its next Update.
			Settings.TotalEarnings -= m_product.virtualPrice;
			Settings.PlayerLevel += m_product.awardPoints;
			
			return true;
		}
		
		return false;
	}
	
}
