// Stand-in for the Android Java side reached through GoogleIAP: com.unity3d.player.UnityPlayer, the
// game's activity and its Google Play billing helper (answers unpaid, through UnitySendMessage).
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace com.unity3d.player
{
	public class UnityPlayer
	{
		public static AndroidStandIns.GameActivity currentActivity = new AndroidStandIns.GameActivity();

		public static void UnitySendMessage(string gameObjectName, string methodName, string message)
		{
			GameObject.Find(gameObjectName).SendMessage(methodName, message);
		}
	}
}

namespace AndroidStandIns
{
	using com.unity3d.player;

	public class GameActivity
	{
		private GoogleBilling m_googleIAP = new GoogleBilling();

		public GoogleBilling getGoogleIAP()
		{
			return m_googleIAP;
		}
	}

	/// <summary>
	/// Billing that takes no payment: a query answers every sku asked; a purchase fails; nothing is
	/// owned unless a test's own call grants it (owned from then on, and buying it succeeds).
	/// Answers go to GoogleIAP's handlers on the object named gameObjectName:
	/// queryItemsSucceeded {"products":[{"productId","price","title","description","type"}]},
	/// buyProductSucceeded (purchase JSON) / buyProductFailed (reason),
	/// consumeSucceeded (sku) / consumeFailed (reason),
	/// getPurchasesSucceeded {"purchases":["purchase JSON", ...]} for getPurchases and for
	/// getSubscriptions alike: everything owned (GoogleIAP has one handler for both, and its list
	/// takes the last answer whole).
	/// Purchase JSON: {"orderId","packageName","productId","purchaseTime","purchaseState",
	/// "developerPayload","purchaseToken"}.
	/// </summary>
	public class GoogleBilling
	{
		private const string PackageName = "local.game";
		private const string Price = "$0.99";

		public static string gameObjectName;

		private class Owned
		{
			public string orderId;
			public long purchaseTime;
			public string payload;
			public string token;
		}

		private static Dictionary<string, Owned> m_owned = new Dictionary<string, Owned>();
		private static int m_orders;
		private static JsonSerializerOptions m_json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		/// <summary>Stand-in only: the player owns sku from now on.</summary>
		public static void TestGrant(string sku)
		{
			m_orders++;
			Owned owned = new Owned();
			owned.orderId = "order." + m_orders;
			owned.purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			owned.payload = string.Empty;
			owned.token = "token." + m_orders + "." + sku;
			m_owned[sku] = owned;
		}

		/// <summary>Stand-in only: nothing owned.</summary>
		public static void TestReset()
		{
			m_owned.Clear();
			m_orders = 0;
		}

		public void queryItems(string skus, string type)
		{
			List<Dictionary<string, string>> products = new List<Dictionary<string, string>>();
			foreach (string sku in skus.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				Dictionary<string, string> product = new Dictionary<string, string>();
				product["productId"] = sku;
				product["price"] = Price;
				product["title"] = sku;
				product["description"] = sku;
				product["type"] = type;
				products.Add(product);
			}
			Send("queryItemsSucceeded", JsonSerializer.Serialize(new Dictionary<string, object> { { "products", products } }, m_json));
		}

		public void buyProduct(string sku, string payload)
		{
			Buy(sku, payload);
		}

		public void buySubscription(string sku, string payload)
		{
			Buy(sku, payload);
		}

		public void consumePurchase(string sku, string token)
		{
			Owned owned;
			if (m_owned.TryGetValue(sku, out owned) && owned.token == token)
			{
				m_owned.Remove(sku);
				Send("consumeSucceeded", sku);
			}
			else
			{
				Send("consumeFailed", "Item not owned: " + sku);
			}
		}

		public void getPurchases()
		{
			SendOwned();
		}

		public void getSubscriptions()
		{
			SendOwned();
		}

		private void Buy(string sku, string payload)
		{
			Owned owned;
			if (m_owned.TryGetValue(sku, out owned))
			{
				owned.payload = payload;
				Send("buyProductSucceeded", PurchaseJson(sku, owned));
			}
			else
			{
				Send("buyProductFailed", "Payment declined: " + sku);
			}
		}

		private void SendOwned()
		{
			List<string> purchases = new List<string>();
			foreach (KeyValuePair<string, Owned> pair in m_owned)
			{
				purchases.Add(PurchaseJson(pair.Key, pair.Value));
			}
			Send("getPurchasesSucceeded", JsonSerializer.Serialize(new Dictionary<string, object> { { "purchases", purchases } }, m_json));
		}

		private static string PurchaseJson(string sku, Owned owned)
		{
			Dictionary<string, object> purchase = new Dictionary<string, object>();
			purchase["orderId"] = owned.orderId;
			purchase["packageName"] = PackageName;
			purchase["productId"] = sku;
			purchase["purchaseTime"] = owned.purchaseTime;
			purchase["purchaseState"] = 0;
			purchase["developerPayload"] = owned.payload;
			purchase["purchaseToken"] = owned.token;
			return JsonSerializer.Serialize(purchase, m_json);
		}

		private static void Send(string method, string message)
		{
			Debug.Log("[billing] " + method + " " + message);
			UnityPlayer.UnitySendMessage(gameObjectName, method, message);
		}
	}
}
