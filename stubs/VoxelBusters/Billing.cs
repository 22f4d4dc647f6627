// Stand-in for the VoxelBusters native plug-in's billing (not the plug-in's code): products from the settings; nothing is paid unless a test marks it.
using System;
using System.Linq;
using StandIn;

namespace VoxelBusters.NativePlugins
{
	/// <summary>
	/// Imitates the plug-in's billing without a store: a products request ignores the products
	/// passed and answers with every product in the settings, and a buy succeeds only for a product
	/// already marked paid.
	/// </summary>
	public enum eBillingTransactionState { PURCHASED, FAILED, RESTORED, REFUNDED }

	public class BillingProduct
	{
		public string ProductIdentifier { get; internal set; }
		public string Name { get; internal set; }
		public string LocalizedPrice { get; internal set; }
	}

	public class BillingTransaction
	{
		public string ProductIdentifier { get; internal set; }
		public eBillingTransactionState TransactionState { get; internal set; }
	}

	public class Billing
	{
		public static event Action<BillingProduct[], string> DidFinishProductsRequestEvent;
		public static event Action<BillingTransaction[], string> DidReceiveTransactionInfoEvent;

		public void RequestForBillingProducts(BillingProduct[] products)
		{
			BillingProduct[] all = NPSettings.Billing.Products;
			Engine.Print("billing: products request -> " + all.Length + " products");
			Engine.Later(() => DidFinishProductsRequestEvent?.Invoke(all, null));
		}

		public bool IsProductPurchased(string id)
		{
			return Services.Paid.Contains(id);
		}

		public void BuyProduct(string id)
		{
			bool paid = IsProductPurchased(id);
			eBillingTransactionState state = paid ? eBillingTransactionState.PURCHASED : eBillingTransactionState.FAILED;
			Engine.Print("billing: buy " + id + " -> " + state);
			Answer(new[] { new BillingTransaction { ProductIdentifier = id, TransactionState = state } }, paid ? null : "Payment not completed");
		}

		public void RestoreCompletedTransactions()
		{
			BillingTransaction[] restored = Services.Paid.Select(id => new BillingTransaction { ProductIdentifier = id, TransactionState = eBillingTransactionState.RESTORED }).ToArray();
			Engine.Print("billing: restore -> " + (restored.Length == 0 ? "nothing" : string.Join(", ", Services.Paid)));
			Answer(restored, null);
		}

		static void Answer(BillingTransaction[] transactions, string error)
		{
			Engine.Later(() => DidReceiveTransactionInfoEvent?.Invoke(transactions, error));
		}

		internal static void ClearEvents()
		{
			DidFinishProductsRequestEvent = null;
			DidReceiveTransactionInfoEvent = null;
		}
	}
}
