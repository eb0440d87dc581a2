using UnityEngine;
using System;

[Serializable]
public class ProductData : ScriptableObject
{
	[SerializeField]
	public class ProductInfo
	{
		public string Id;
		public string Value;
	}

	public bool onceOnly = false;		// Is a product you can only buy once?
	public float price = 0.0f;			// pound cost of item: 0 for free or consumable
	public int virtualPrice = 0;		// cost of item in gold/silver (virtural currency)
	public bool selectable = false;		// can this product be manually selected to mix
	public bool freeInPaid = false;     // Is this free in the paid version
	public bool useTapJoyMarketPlace = false;
    public bool isSubscription = false;
    public bool consumable = false;

    [SerializeField] private string m_url;

	public string type = string.Empty;
	public string title = string.Empty;
	public string category = string.Empty;
	public string description = string.Empty;
	public string shortDescription = string.Empty;

	//virtual properties
	public int awardPoints = 2;
	public int quantity = 1;


    public bool isFree
	{
		get
		{
			bool isFree = true;
			// The local isFree is always true, so this only tests freeInPaid.
			return (price <= 0.0f && virtualPrice <= 0) || (Globals.isPaidVersion && freeInPaid == isFree);
		}
	}
			
	public bool buyMany
	{
		get
		{
			// This is always the opposite of onceOnly.
			return onceOnly ? false : true;
		}
		
	}

    public string url
    {
        get
        {
            // Both null and empty come back as null, so callers need only a null check.
            return m_url != null && m_url != string.Empty ? m_url : null;
        }
        set
        {
            m_url = value;
        }
    }

}
