// Stand-in for the app store's billing service (the store IAPController sells its products
// through): no store is reachable here, so a price query finds nothing and every purchase fails
// unpaid. Only a test's own code may switch on a paid answer (TestPurchaseSucceeds) or give the
// store prices (TestPrices); both are off and empty by default.
using System;
using System.Collections.Generic;

namespace Billing
{
	/// <summary>What the store hands back for a paid purchase.</summary>
	public class StorePurchase
	{
		public string ProductId;
		public string TransactionId;
		public string Receipt;
		public string Signature;
	}

	public static class BillingService
	{
		/// <summary>Test switch: when true, a purchase is answered as paid. Off by default.</summary>
		internal static bool TestPurchaseSucceeds;

		/// <summary>Test prices by product id; empty by default, as no store is reachable.</summary>
		internal static readonly Dictionary<string, string> TestPrices = new Dictionary<string, string>();

		/// <summary>
		/// Localized prices of the products, in the order asked. Fails unless every product has a
		/// price.
		/// </summary>
		public static void QueryPrices(string[] productIds, Action<string[]> onPrices, Action<string> onFailed)
		{
			string[] prices = new string[productIds.Length];
			for (int i = 0; i < productIds.Length; i++)
			{
				if (!TestPrices.TryGetValue(productIds[i], out prices[i]))
				{
					Console.WriteLine("[Billing] price query: store unavailable");
					if (onFailed != null)
						onFailed("store unavailable");
					return;
				}
			}
			if (onPrices != null)
				onPrices(prices);
		}

		/// <summary>
		/// Asks the store to sell one product; answers at once with onPaid or onFailed.
		/// </summary>
		public static void Purchase(string productId, Action<StorePurchase> onPaid, Action<string> onFailed)
		{
			if (!TestPurchaseSucceeds)
			{
				Console.WriteLine("[Billing] purchase " + productId + ": not paid (store unavailable)");
				if (onFailed != null)
					onFailed("not paid");
				return;
			}
			Console.WriteLine("[Billing] purchase " + productId + ": paid (test)");
			StorePurchase purchase = new StorePurchase();
			purchase.ProductId = productId;
			purchase.TransactionId = Guid.NewGuid().ToString("N");
			purchase.Receipt = "{\"productId\":\"" + productId + "\",\"orderId\":\"" + purchase.TransactionId + "\"}";
			purchase.Signature = string.Empty;
			if (onPaid != null)
				onPaid(purchase);
		}
	}
}
