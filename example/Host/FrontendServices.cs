using System.Collections.Generic;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	public static partial class Scenes
	{
		// Store ids of the courts sold in the shop; Gym is free.
		public const string YardProductId = "court_yard";
		public const string ParkProductId = "court_park";
		public const string OuterSpaceProductId = "court_outerspace";

		// The product assets, made once as a project's assets are: the store list and each court's
		// lock point at the same asset, and the store keeps it across loads.
		static Dictionary<Settings.Courts, ProductData> s_courtProducts;

		/// <summary>
		/// The persistent services the front end needs, each a root object that keeps itself across
		/// loads (a later copy destroys itself): the Google store with its products, the balls, the
		/// Tapjoy offers and the achievements.
		/// </summary>
		static partial void FrontendServices(Transform root)
		{
			LogScript log = Make("Log", root, 0, 0).AddComponent<LogScript>();

			GoogleIAP iap = Make("GoogleIAP", (Transform)null, 0, 0).AddComponent<GoogleIAP>();
			Set(iap, "m_log", log);
			Set(iap, "m_storeProducts", new List<StoreProduct>()
			{
				StoreItem(YardProductId, CourtProduct(Settings.Courts.Yard)),
				StoreItem(ParkProductId, CourtProduct(Settings.Courts.Park)),
				StoreItem(OuterSpaceProductId, CourtProduct(Settings.Courts.OuterSpace)),
			});

			BallManager balls = Make("BallManager", (Transform)null, 0, 0).AddComponent<BallManager>();
			Set(balls, "m_maxFreeBalls", 10);
			Set(balls, "m_replenishTime", 300.0f);
			Set(balls, "m_bonusInviteBalls", 5);
			Set(balls, "m_bagSizes", new int[] { 5, 7, 10 });

			Make("GameTapJoy", (Transform)null, 0, 0).AddComponent<GameTapJoy>();
			Make("AchievementManager", (Transform)null, 0, 0).AddComponent<AchievementManager>();
		}

		static StoreProduct StoreItem(string id, ProductData data)
		{
			StoreProduct product = new StoreProduct();
			Set(product, "m_productId", id);
			Set(product, "m_product", data);
			return product;
		}

		/// <summary>The product asset of a court sold in the shop; null for the free Gym.</summary>
		static ProductData CourtProduct(Settings.Courts court)
		{
			if(s_courtProducts == null)
			{
				s_courtProducts = new Dictionary<Settings.Courts, ProductData>()
				{
					{ Settings.Courts.Yard, Product("Yard", "Shoot hoops in the back yard.", 0.99f, 1000) },
					{ Settings.Courts.Park, Product("Park", "Take on the street court in the park.", 1.99f, 2500) },
					{ Settings.Courts.OuterSpace, Product("Outer Space", "Slam dunks among the stars.", 2.99f, 5000) },
				};
			}
			ProductData data;
			s_courtProducts.TryGetValue(court, out data);
			return data;
		}

		static ProductData Product(string title, string description, float price, int virtualPrice)
		{
			ProductData data = ScriptableObject.CreateInstance<ProductData>();
			data.name = title;
			data.title = title;
			data.description = description;
			data.type = "court";
			data.onceOnly = true;
			data.price = price;
			data.virtualPrice = virtualPrice;
			return data;
		}
	}
}
