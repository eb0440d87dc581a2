/*
 * Android implementation of IAPManager that forwards store requests to a Java billing object taken
 * from the current Unity activity. Requests mark the manager busy, and some show a spinner that
 * also disables the front-end UI. The Java object is given this GameObject's name, and the private
 * handlers below take its string replies. They parse the JSON and hand results to the base class's
 * result handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Google IAP
/// * Android specific
/// </summary>
[AddComponentMenu("CyraRel/IAP Manager/Google")]
public class GoogleIAP : IAPManager
{
	////////////////////////////////////////////////////////////
	// vars
	private AndroidJavaObject m_googleIAP;
	private AndroidJavaObject m_currentActivity;

	[SerializeField] private GameObject m_spinner;

	private AndroidJavaObject IAP
	{
		get
		{
			// Looked up lazily and cached; off Android, or if the activity or plugin is missing,
			// it stays null and is retried on the next access.
			if (m_googleIAP == null && Application.platform == RuntimePlatform.Android)
			{
				// Retrieve Google Android plugin
				AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				m_currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

				if (m_currentActivity != null)
				{
					m_googleIAP = m_currentActivity.Call<AndroidJavaObject>("getGoogleIAP");
					// Hookup gameobjectName
					if (m_googleIAP != null)
					{
						// Gives the plugin this GameObject's name, read once on first access.
						m_googleIAP.SetStatic<string>("gameObjectName", this.gameObject.name);
					}
				}
			}
			return m_googleIAP;
		}
	}

	////////////////////////////////////////////////////////////
	// methods
	public override void queryProducts(string[] items, bool showSpinner)
	{
		if (showSpinner)
			ShowSpinner();

		queryItems(items, "inapp");
	}

	/// <summary>
	/// Subscription queries never show the spinner.
	/// </summary>
	public override void querySubscriptions(string[] items)
	{
		queryItems(items, "subs");
	}

	private void queryItems(string[] items, string type)
	{
		// Builds a comma-separated SKU list, so ["a","b"] becomes "a,b" and an empty array sends
		// an empty string.
		string product_skus = string.Empty;
		for (int i = 0; i < items.Length; i++)
		{
			if (i > 0)
				product_skus += ",";

			product_skus += items[i];
		}

		if (m_log != null) m_log.Log("queryItems");
        m_busy = true;

		if (IAP != null)
		{
			IAP.Call("queryItems", product_skus, type);
		}
	}

	////////////////////////////////////////////////////////////
	// handlers

	private void queryItemsSucceeded(string json)
	{
		if (m_log != null) m_log.Log("queryItemsSucceeded");

		List<StoreProduct> products = new List<StoreProduct>();

		Hashtable map = MiniJsonExtensions.hashtableFromJson(json);
		// A reply without "products" still reports success, with an empty list.
		if (map.ContainsKey("products"))
		{
			ArrayList jsonItems = map["products"] as ArrayList;
			foreach (Hashtable table in jsonItems)
			{
				string id = table["productId"].ToString();

				// find product
				StoreProduct product = GetStoreProduct(id);
				if (product != null)
				{
					product.priceFormatted = table["price"].ToString();
					product.description = table["description"].ToString();
					product.title = table["title"].ToString();
					product.type = table["type"].ToString();

					products.Add(product);
					if (m_log != null) m_log.Log(product.productId + " " + product.priceFormatted);
				}
				else
				{
					if (m_log != null) m_log.Log(table.ToString());
				}
			}
		}

		// Spinner and busy are cleared before the base handler runs, so listeners see the manager
		// idle.
		HideSpinner();
        m_busy = false;
		QueryItemsSucceeded(products);
	}

	private void queryItemsFailed(string error)
	{
		if (m_log != null)
		{
			m_log.Log("queryItemsFailed");
			m_log.Log(error);
		}
		HideSpinner();
        m_busy = false;
		QueryItemsFailed(error);
	}

	//////////////////////////////////////////////////////
	/// Buy
	public override void buyProduct(string product_id, string payload)
	{
		// buy product
		if (m_log != null) m_log.Log("buyProduct");
		if (IAP != null)
		{
			// Spinner and busy are set only when the plugin exists, and buyProductSucceeded or
			// buyProductFailed clears them.
			ShowSpinner();
			m_busy = true;
			IAP.Call("buyProduct", product_id, payload);
		}
	}

	public override void buySubscription(string product_id, string payload)
	{
		if (m_log != null) m_log.Log("buySubscription");
		if (IAP != null)
		{
			ShowSpinner();
			m_busy = true;
			IAP.Call("buySubscription", product_id, payload);
		}
	}

	public override void ConsumePurchase(PurchaseData purchase)
	{
		ShowSpinner();
        m_busy = true;

		if (IAP != null)
		{
			IAP.Call("consumePurchase", purchase.productId, purchase.token);
		}
	}

	private void buyProductSucceeded(string json)
	{
		PurchaseData purchase = getPurchaseFromJSON(json);
		HideSpinner();
        m_busy = false;

		BuyProductSucceeded(purchase);

		if (m_log != null)
		{
			m_log.Log("buyProductSucceeded");
			m_log.Log(json);
		}
	}


	/// <summary>
	/// Every key except developerPayload must be present, since a missing one throws on ToString,
	/// and purchaseTime and purchaseState must parse as numbers.
	/// </summary>
	private PurchaseData getPurchaseFromJSON(string json)
	{
		PurchaseData purchase = new PurchaseData();
		Hashtable map = MiniJsonExtensions.hashtableFromJson(json);
		purchase.orderId = map["orderId"].ToString();
		purchase.packageName = map["packageName"].ToString();
		purchase.productId = map["productId"].ToString();
		purchase.purchaseTime = long.Parse(map["purchaseTime"].ToString());
		purchase.state = int.Parse(map["purchaseState"].ToString());

		if (map.ContainsKey("developerPayload"))
		{
			purchase.payload = map["developerPayload"].ToString();
		}

		purchase.token = map["purchaseToken"].ToString();
		return purchase;
	}

	private void buyProductFailed(string error)
	{
		HideSpinner();
        m_busy = false;
		BuyProductFailed(error);

		if (m_log != null)
		{
			m_log.Log("buyProductFailed");
			m_log.Log(error);
		}
	}

	//////////////////////////////////////////////////////
	/// Get Purchases
	public override void getPurchases()
	{
        m_busy = true;

		if (m_log != null) m_log.Log("getPurchases");
		if (IAP != null)
		{
			IAP.Call("getPurchases");
		}
	}

	public override void getSubscriptions()
	{
		m_busy = true;

		if (m_log != null) m_log.Log("getSubscriptions");
		if (IAP != null)
		{
			IAP.Call("getSubscriptions");
		}
	}


	private void getPurchasesSucceeded(string json)
	{
		Hashtable map = MiniJsonExtensions.hashtableFromJson(json);
        m_busy = false;
        // A null or key-less reply goes to the failure handler with the generic message "error".
        if (map != null && map.ContainsKey("purchases"))
		{
			ArrayList purchaseList = map["purchases"] as ArrayList;

			List<PurchaseData> purchases = new List<PurchaseData>();
			// Each list entry is itself a JSON string that is parsed separately.
			foreach (string purchaseJson in purchaseList)
			{
				PurchaseData purchase = getPurchaseFromJSON(purchaseJson);
				purchases.Add(purchase);
			}

			GetPurchasesSucceeded(purchases);

			if (m_log != null)
			{
				m_log.Log("getPurchasesSucceeded");
				m_log.Log(json);
			}
		}
		else
		{
			getPurchasesFailed("error");
		}
	}

	private void getPurchasesFailed(string error)
	{
        m_busy = false;
		GetPurchasesFailed(error);

		if (m_log != null)
		{
			m_log.Log("getPurchasesFailed");
			m_log.Log(error);
		}
	}


	////////// Consume

	private void consumeSucceeded(string productId)
	{
        // Clears state before the base drops the product from its purchase list.
        m_busy = false;
		HideSpinner();

        ConsumeSucceeded(productId);
	}

	private void consumeFailed(string error)
	{
        m_busy = false;
		HideSpinner();
        ConsumeFailed(error);
	}

	////////////////////////////////////////////////////////////
	// Utilities

	private void ShowSpinner()
	{
		if (m_spinner != null)
		{
			m_spinner.SetActive(true);
		}

		// The UI stays disabled until a result handler calls HideSpinner.
		FrontEndPanelManager.DisableUI = true; // until billing confirms purchase
	}

	private void HideSpinner()
	{
		if (m_spinner != null)
		{
			m_spinner.SetActive(false);
		}

		FrontEndPanelManager.DisableUI = false;
	}

    [SerializeField] private LogScript m_log;
}
