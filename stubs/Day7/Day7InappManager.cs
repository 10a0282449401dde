// Stand-in for Day7's in-app billing (Day7InappManager): it answers unpaid, so a purchase is only
// recorded and PurchaseSucceedEvent is raised by nothing but a test's own call.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Day7InappManager : Singleton<Day7InappManager> {
	public class Product {
		public string product_id;
		public int product_give_cash;	// hearts given
		public int product_cost;		// price: the number in the id

		public Product(string id, int giveCash, int cost) {
			product_id = id;
			product_give_cash = giveCash;
			product_cost = cost;
		}
	}

	// The products of Strings.INAPP_PRODUCT_NAME. The code names no heart amounts: these are plain
	// numbers of the stand-in (3000, 5000 and 10000 hearts; the packages give 0, their items come
	// through Main.OnBuyPakage/OnBuyPakage2).
	public static readonly Product[] products = new Product[] {
		new Product("g_heart_3000", 3000, 3000),
		new Product("g_heart_5000", 5000, 5000),
		new Product("g_heart_9900", 10000, 9900),
		new Product("g_magic_package_9900", 0, 9900),
		new Product("g_magic_package_5500", 0, 5500)
	};

	public static event Action<Product> PurchaseSucceedEvent;

	// Ids asked of InappPurchase, in order.
	public List<string> requestedProducts = new List<string>();

	public static Product getProduct(string productId) {
		return Array.Find(products, p => p.product_id == productId);
	}

	public void InappPurchase(string productId) {
		requestedProducts.Add(productId);
		if (getProduct(productId) == null) {
			Debug.LogWarning("Day7InappManager: unknown product " + productId);
		}
	}

	// Test only: reports the product as bought, as the store would after a payment.
	public static void reportPurchaseForTest(Product product) {
		if (PurchaseSucceedEvent != null) {
			PurchaseSucceedEvent(product);
		}
	}
}
