/*
 * Connects the game's shops and restore button to the native billing plugin and records bought
 * products in PlayerPrefs. Init requests the products configured in NPSettings, and the reply
 * stores the fetched list for price lookups and unlocks any already owned. BuyItem and
 * RestorePurchases each subscribe the transaction handler, start the store call and note which
 * action is pending. The handler unlocks items, reports the outcome, resets the action and
 * unsubscribes. lastShopUsed is the shop awaiting a result; it is told of success or failure once
 * and then cleared.
 */
using UnityEngine;
using VoxelBusters.Utility;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.Internal;

public class PaymentManager : MonoBehaviour {

	ButtonMenu menu;
	Friends friends;
	/// <summary>
	/// Cleared after any notification, so only the first unlock or failure in a batch reaches this
	/// shop.
	/// </summary>
	ShopSlider lastShopUsed;

	BillingProduct[] billingProducts;

	/// <summary>
	/// Stays false until a product request succeeds; GetPriceString does nothing before then.
	/// </summary>
	public bool GotProductInfo;

	void Awake () {
		friends = GameObject.FindObjectOfType<Friends> ();
		menu = GameObject.FindObjectOfType<ButtonMenu> ();
	}

	void Start () {
		Init ();
	}

	public void Init () {
		//subscibe to the billing event for products fetched
		Billing.DidFinishProductsRequestEvent += DidFinishProductsRequestEvent;
		billingProducts = NPSettings.Billing.Products;
		Debug.Log ("Billing products: "+ billingProducts.Length);

		try {
			NPBinding.Billing.RequestForBillingProducts(billingProducts);

		}
		catch (System.SystemException e) {

			Debug.Log (e.Message);
		}


	}

	private enum Action { None, Purchase, Restore };

	Action myAction;
	//billing products received from the store
	private void DidFinishProductsRequestEvent (BillingProduct[] _productList, string _error)
	{
		// The store's list replaces the configured one, so later price lookups use the fetched
		// entries. On success or error the handler then removes itself, but an exception skips the
		// removal.
		try {

			if (string.IsNullOrEmpty (_error))
			{
				Debug.Log ("Received Billing Products Request Event " +_productList.Length);
				GotProductInfo = true;
				billingProducts = _productList;

				for (int i = 0; i < billingProducts.Length; i++) {
					Debug.Log (billingProducts[i].Name +" "+ billingProducts[i].LocalizedPrice);

					// Owned products found here are unlocked again, which rewrites their
					// PlayerPrefs flag.
					if (NPBinding.Billing.IsProductPurchased(billingProducts[i].ProductIdentifier)) {
						Debug.Log (billingProducts[i].ProductIdentifier +" previously purchased, Unlocking");
						UnlockProducts (billingProducts[i].ProductIdentifier);
					}

				}
			}
			else
			{
				Debug.LogError ("Error: = "+ _error);
			}
			//unsubscribe to the event since it have already loaded
			Billing.DidFinishProductsRequestEvent -= DidFinishProductsRequestEvent;
		}


		catch (System.SystemException e) {

			Debug.Log (e.Message);
		}


	}

	private void DidReceiveTransactionInfoEvent (BillingTransaction[] _transactions, string _error)
	{
		try {
			// These counts feed the restore summary; failedNames only grows during a restore.
			int successNames = 0;
			int failedNames = 0;

			if (_transactions != null && _transactions.Length > 0)
			{
				foreach (BillingTransaction _transaction in _transactions)
				{
					switch (_transaction.TransactionState)
					{
						// PURCHASED and RESTORED both unlock, but only a restore also calls
						// Friends.RestoreSpawning and counts toward the summary.
						case eBillingTransactionState.PURCHASED:
							UnlockProducts (_transaction.ProductIdentifier);
							Debug.Log ("Purchased: " + _transaction.ProductIdentifier);
							break;
						
						case eBillingTransactionState.RESTORED:
							UnlockProducts (_transaction.ProductIdentifier);
							Debug.Log ("Restored: " + _transaction.ProductIdentifier);
							friends.RestoreSpawning (_transaction.ProductIdentifier);
							successNames+=1;
						break;
						case eBillingTransactionState.FAILED:
							if (lastShopUsed != null)
								lastShopUsed.EnableBackButton (false);
							lastShopUsed = null;
							//display the error
							Debug.Log ("Transaction failed with error: " + _error);
							if (myAction == Action.Restore) {
								failedNames+=1;

							}
							break;
						
						// Any other state is handled like a failure for the waiting shop:
						// EnableBackButton(false), then the reference is cleared.
						default:
							if (lastShopUsed != null)
								lastShopUsed.EnableBackButton (false);
							lastShopUsed = null;
							break;
					}
				}
			}
			if (myAction == Action.Restore) {
				menu.RestoreStop ();

				// The summary picks one of four dialogs. For example, 3 restored and 1 failed
				// shows "Partial success" with "Restored: 3" and "Failed: 1".
				if (successNames > 0 && failedNames == 0) {
					NPBinding.UI.ShowAlertDialogWithSingleButton ("Success!","Restored "+successNames+" items", "OK",
					                                              (string _buttonPressed) => { 
						Debug.Log("Alert dialog closed");
						Debug.Log("ButtonPressed=" + _buttonPressed);		
					});
				}
				else if (successNames > 0 && failedNames > 0) {
					NPBinding.UI.ShowAlertDialogWithSingleButton ("Partial success" ,"Restored: "+ successNames + "\nFailed: "+ failedNames, "OK",
					                                              (string _buttonPressed) => { 
						Debug.Log("Alert dialog closed");
						Debug.Log("ButtonPressed=" + _buttonPressed);		
					});
				}

				else if (successNames == 0 && failedNames > 0) {
					NPBinding.UI.ShowAlertDialogWithSingleButton ("Oh Noes!" , "Failed to restore "+ failedNames + " items", "OK",
					                                              (string _buttonPressed) => { 
						Debug.Log("Alert dialog closed");
						Debug.Log("ButtonPressed=" + _buttonPressed);		
					});
				}

				else if (successNames == 0 && failedNames == 0) {
					NPBinding.UI.ShowAlertDialogWithSingleButton ("No purchases found" , "If have made any purchases, please check for internet access", "OK",
					                                              (string _buttonPressed) => { 
						Debug.Log("Alert dialog closed");
						Debug.Log("ButtonPressed=" + _buttonPressed);		
					});
				}
			}

			// A non-empty error also shows its own dialog, after any restore summary.
			if (!string.IsNullOrEmpty (_error)) {
				NPBinding.UI.ShowAlertDialogWithSingleButton ("Error" , _error, "OK",
				                                              (string _buttonPressed) => { 
					Debug.Log("Alert dialog closed");
					Debug.Log("ButtonPressed=" + _buttonPressed);		
				});
				if (myAction == Action.Purchase) {
					if (lastShopUsed != null)
						lastShopUsed.EnableBackButton (false);
					lastShopUsed = null;
				}
			}

			myAction = Action.None;
			
			// This pairs with the subscription made in BuyItem or RestorePurchases, so each
			// request handles one reply.
			Billing.DidReceiveTransactionInfoEvent -= DidReceiveTransactionInfoEvent;
		}

		catch (System.SystemException e) {

			Debug.Log (e.Message);

			// On an exception the restore UI is still stopped through RestoreStop.
			if (myAction == Action.Restore) {
				menu.RestoreStop ();
				myAction = Action.None;
			}
		}


	}

	public void GetPriceString (ShopItem item) {
		if (!item.GotPrice && GotProductInfo) {
			foreach (BillingProduct billing in billingProducts) {

				// Matches on the name of ThisIAP. The first matching id ends the search, and an
				// empty localized price leaves GotPrice false so a later call can retry.
				if (item.ThisIAP.ToString () == billing.ProductIdentifier) {
					if (!string.IsNullOrEmpty (billing.LocalizedPrice)) {
						Debug.Log ("Assigning price to purchase button for "+ billing.ProductIdentifier);
						item.PriceString = billing.LocalizedPrice;
						item.GotPrice = true;
					}
					break;
				}

			}
		}
	}


	public void UnlockProducts (string productID) {
		Debug.Log ("Unlocking "+ productID);
		// The key is the product id and the value is 1, saved at once.
		PlayerPrefs.SetInt (productID, 1);
		PlayerPrefs.Save ();
		if (lastShopUsed != null) {
			// An inactive shop is not told, but the reference is still cleared.
			if (lastShopUsed.gameObject.activeInHierarchy) {
				lastShopUsed.PurchaseOK ();
			}
			lastShopUsed = null;
		}
	}



	public void BuyItem (string productID, ShopSlider fromShop) {
		Debug.Log ("Trying to buy "+ productID + " from the "+ fromShop.transform.parent.name+ " shop.");
		lastShopUsed = fromShop;

		Billing.DidReceiveTransactionInfoEvent += DidReceiveTransactionInfoEvent;
		NPBinding.Billing.BuyProduct (productID);
		myAction = Action.Purchase;
	}

	public void RestorePurchases () {
		Billing.DidReceiveTransactionInfoEvent += DidReceiveTransactionInfoEvent;
		NPBinding.Billing.RestoreCompletedTransactions();
		myAction = Action.Restore;
	}
}
