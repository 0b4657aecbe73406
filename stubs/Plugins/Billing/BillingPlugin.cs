// Stands in for the store's in-app billing plugin: it lists the products asked for (without a price) and answers every purchase unpaid (cancelled); only a test's own PayNextPurchase call makes one purchase paid.
using System.Collections.Generic;

public static class BillingPlugin
{
	public delegate void ProductListCallback(List<string> productIds, List<string> prices);
	public delegate void PurchaseCallback(bool paid, string receipt, string signature);

	// Paid answers queued by a test: receipt and signature.
	private static readonly Queue<string[]> paidAnswers = new Queue<string[]>();

	// The products the store knows: every one asked for, with an empty price.
	public static void RequestProducts(List<string> productIds, ProductListCallback cb)
	{
		List<string> prices = new List<string>();
		foreach (string id in productIds)
		{
			prices.Add(string.Empty);
		}
		cb(new List<string>(productIds), prices);
	}

	// Buys a product: unpaid, unless a test queued a paid answer.
	public static void Purchase(string productId, PurchaseCallback cb)
	{
		string[] answer = null;
		lock (paidAnswers)
		{
			if (paidAnswers.Count > 0)
			{
				answer = paidAnswers.Dequeue();
			}
		}
		if (answer == null)
		{
			cb(false, null, null);
		}
		else
		{
			cb(true, answer[0], answer[1]);
		}
	}

	// For tests only: the next purchase is answered paid with this receipt and signature.
	public static void PayNextPurchase(string receipt, string signature)
	{
		lock (paidAnswers)
		{
			paidAnswers.Enqueue(new string[] { receipt, signature });
		}
	}
}
