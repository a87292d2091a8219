/*
 * Wraps Unity IAP in one MonoBehaviour store listener. It registers six consumable products on
 * Awake and hands each purchase outcome back to the caller's callback. The static BuyProduct
 * routes to the live instance. Once initialized, that instance runs one store purchase at a time
 * and keeps its callback in purchaseCallback until ProcessPurchase or OnPurchaseFailed calls it
 * once and clears it. Early failures (not initialized, unknown product, purchase already pending)
 * come back through the ReturnResult coroutine a frame later. The store controller and extension
 * provider are static: OnInitialized fills them, and the static GeLocalPrice reads them.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using UnityEngine.Purchasing.Security;

public class GARDETRAInAppPurchaser : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Set to the most recent component to run Awake. BuyProduct tests it with Unity's bool
	/// conversion, so a null or destroyed instance makes purchases report PurchasingUnavailable.
	/// </summary>
	private static GARDETRAInAppPurchaser instance;
	/// <summary>
	/// Null until OnInitialized runs. IsInitialized needs both this and storeExtensionProvider to
	/// be non-null.
	/// </summary>
	private static IStoreController storeController;
	private static IExtensionProvider storeExtensionProvider; 
	/// <summary>
	/// Callback of the single purchase in flight. While it is non-null, further BuyProductID calls
	/// get ExistingPurchasePending. ProcessPurchase and OnPurchaseFailed clear it after reporting.
	/// </summary>
	private Action<string, PurchaseResult> purchaseCallback;
	//--------------------------------------------------------------
	private static string productId = "manaedproduct";

	//--------------------------------------------------------------


    public static string kProductIDConsumable_01 = "i_31006";
	/// <summary>
	/// Callers pass these general ids to BuyProduct. InitializePurchasing registers each one as a
	/// consumable, and purchases look them up in storeController.products.
	/// </summary>
	public static string kProductIDConsumable_02 = "i_31007";
	public static string kProductIDConsumable_03 = "i_31008";
	public static string kProductIDConsumable_04 = "i_31009";
	public static string kProductIDConsumable_05 = "i_31010";
	public static string kProductIDConsumable_06 = "i_31011";
		

	// General product identifiers for the consumable, non-consumable, and subscription products.
	// Use these handles in the code to reference which product to purchase. Also use these values
	// when defining the Product Identifiers on the store.
	private static string kProductNameGooglePlayConsumable_01 = "i_31006";
	/// <summary>
	/// Each name is registered under both the Apple App Store and Google Play. Each is the same
	/// string as its general id.
	/// </summary>
	private static string kProductNameGooglePlayConsumable_02 = "i_31007";
	private static string kProductNameGooglePlayConsumable_03 = "i_31008";
	private static string kProductNameGooglePlayConsumable_04 = "i_31009";
	private static string kProductNameGooglePlayConsumable_05 = "i_31010";
	private static string kProductNameGooglePlayConsumable_06 = "i_31011";
	



	/// <summary>
	/// A second instance replaces the first after a warning. The static store references are reset
	/// so the new instance always initializes again.
	/// </summary>
	void Awake()
	{
		if (instance != null)
		{
			UnityEngine.Debug.LogWarning("Alreadly have an instance of GARDETRAInAppPurchaser.");
		}
		instance = this;
		storeController = null;
		storeExtensionProvider = null;
		// Because of the reset above, IsInitialized is false here, so every Awake reaches
		// UnityPurchasing.Initialize.
		InitializePurchasing();
	}

	// Use this for initialization
	void Start()
	{
		if (storeController == null)
		{
		}
	}

	
	/// <summary>
	/// Builds a configuration with the six consumables and hands it to UnityPurchasing.Initialize
	/// with this object as listener. The answer comes asynchronously to OnInitialized or
	/// OnInitializeFailed. BuyProductID also calls this when it finds the store uninitialized.
	/// </summary>
	public void InitializePurchasing()
	{
		if (IsInitialized())
		{
			return ;
		}
		Debug.Log ("----------------Initialize:");
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// The product is keyed by its general id, with the store-specific name given for both
		// stores.
		builder.AddProduct(kProductIDConsumable_01 , ProductType.Consumable,
			new IDs()
			{{kProductNameGooglePlayConsumable_01, AppleAppStore.Name},{kProductNameGooglePlayConsumable_01, GooglePlay.Name}});

		builder.AddProduct(kProductIDConsumable_02 , ProductType.Consumable,
			new IDs()
			{{kProductNameGooglePlayConsumable_02, AppleAppStore.Name},{kProductNameGooglePlayConsumable_02, GooglePlay.Name}});

		builder.AddProduct(kProductIDConsumable_03, ProductType.Consumable,
			new IDs()
			{{kProductNameGooglePlayConsumable_03, AppleAppStore.Name},{kProductNameGooglePlayConsumable_03, GooglePlay.Name}});

		builder.AddProduct(kProductIDConsumable_04, ProductType.Consumable,
			new IDs()
			{{kProductNameGooglePlayConsumable_04, AppleAppStore.Name},{kProductNameGooglePlayConsumable_04, GooglePlay.Name}});

		builder.AddProduct(kProductIDConsumable_05 , ProductType.Consumable,
			new IDs()
			{{kProductNameGooglePlayConsumable_05, AppleAppStore.Name},{kProductNameGooglePlayConsumable_05, GooglePlay.Name}});

		builder.AddProduct(kProductIDConsumable_06 , ProductType.Consumable,
			new IDs()
			{{kProductNameGooglePlayConsumable_06, AppleAppStore.Name},{kProductNameGooglePlayConsumable_06, GooglePlay.Name}});

		Debug.Log ("------> Initialize");
		// Until OnInitialized runs, IsInitialized stays false and every purchase reports
		// PurchasingUnavailable.
		UnityPurchasing.Initialize(this, builder);
	}


	private bool IsInitialized()
	{
		return storeController != null && storeExtensionProvider != null;
	}


	/// <summary>
	/// The callback may be null. With no live instance, the callback runs synchronously with
	/// PurchasingUnavailable. The instance path instead delivers its early failures a frame later.
	/// </summary>
	public static void BuyProduct(string productId, Action<string, PurchaseResult> callback)
	{
        UnityEngine.Debug.Log(callback != null ? callback.ToString() : "null");
		if (instance)
		{
			instance.BuyProductID(productId, callback);
		}
		else
		{
			if (callback != null)
			{
				callback.Invoke(productId, PurchaseResult.PurchasingUnavailable);
			}
			return;
		}
	}

	// Start IAP Functions ----------------------------------------------
	public void BuyProductID()
	{
		// Buys the static productId field and only logs whatever result arrives.
		BuyProductID(productId, (id, result) =>
		{
			UnityEngine.Debug.Log(result.ToString());
		});

	}
	// Start IAP Functions ----------------------------------------------
	private void BuyProductID(string productId, Action<string, PurchaseResult> callback)
	{
		// If Purchasing has been initialized ...
		if (IsInitialized())
		{
			// Lookup is by general id, so callers pass kProductIDConsumable values, not
			// store-specific names.
			Product product = storeController.products.WithID(productId);
			// ... look up the Product reference with the general product identifier and the Purchasing system's products collection.

			// If the look up found a product for this device's store and that product is ready to be sold ... 
			if (product != null && product.availableToPurchase)
			{
				// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
				if (purchaseCallback == null)
				{
					// The callback is stored before InitiatePurchase because the store answers
					// through ProcessPurchase or OnPurchaseFailed, and both read purchaseCallback.
					Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
					this.purchaseCallback = callback;
					storeController.InitiatePurchase(product);
				}
				else
				{
					// A second request does not replace the stored callback. The new caller gets
					// ExistingPurchasePending next frame, and the first callback keeps waiting.
					StartCoroutine(this.ReturnResult(productId, PurchaseResult.ExistingPurchasePending, callback));
				}
			}
			else
			{
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				// ... report the product look-up failure situation  
				StartCoroutine(this.ReturnResult(productId, PurchaseResult.PurchasingUnavailable, callback));
			}
		}
		else
		{
			// Starts initialization again and fails this request. The caller must retry after
			// OnInitialized has run.
			InitializePurchasing();
			Debug.Log("BuyProductID FAIL. Not initialized.");
			StartCoroutine(this.ReturnResult(productId, PurchaseResult.PurchasingUnavailable, callback));
		}
	}


	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
	public void RestorePurchases()
	{
		// This callback receives only the restore's overall success flag and does nothing with it.
		System.Action<bool> cb = delegate (bool result) { };
		// If Purchasing has not yet been set up ...
		if (!IsInitialized())
		{
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			// Fetch the Apple store-specific subsystem.
			var apple = storeExtensionProvider.GetExtension<IAppleExtensions>();
			// Reached only on the iPhone and macOS players.
			apple.RestoreTransactions(cb);
		}
		else
		{
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}


	//  
	// --- IStoreListener
	//
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		Debug.Log("OnInitialized:");
		// Setting both references makes IsInitialized true. Since they are static, GeLocalPrice
		// works without an instance.
		storeController = controller;
		storeExtensionProvider = extensions;
	}


	/// <summary>
	/// Nothing retries here. The next BuyProductID call starts initialization again.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	//游戏内获取商品tip
	public static string GeLocalPrice(string id)
	{
		// Returns the localized price string for a general id. When the store is not initialized,
		// or the id is unknown (the null product's NullReferenceException is caught), it returns
		// an empty string.
		string StrPrice = string.Empty;

        if (storeController != null)
		{
			try
			{
				StrPrice = storeController.products.WithID(id).metadata.localizedPriceString;
			}
			catch (NullReferenceException)
			{
				UnityEngine.Debug.Log("<color=red>---------> storeController is null</color>");
			}
		}
		else
		{
			UnityEngine.Debug.Log("<color=red>---------> storeController is null</color>");
			StrPrice = string.Empty;
		}
		return StrPrice;
	}

	//--------------------------------------------------------------------
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// Starts as valid and becomes false only when validation throws IAPSecurityException
		// below.
		var validPurchase = true; // Presume valid for platforms with no R.V.

		// The validator checks receipt signatures against the GooglePlayTangle and AppleTangle
		// data, and the receipt's app against Application.identifier.
		var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(),Application.identifier);

        try
		{
            // On Google Play, result has a single product ID.
			// On Apple stores, receipts contain multiple products.
			var result = validator.Validate(args.purchasedProduct.receipt);
			// For informational purposes, we list the receipt(s)
			Debug.Log("Receipt is valid. Contents:");
			foreach (IPurchaseReceipt productReceipt in result)
			{
				Debug.Log(productReceipt.productID);
				Debug.Log(productReceipt.purchaseDate);
				Debug.Log(productReceipt.transactionID);

                GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                if (google != null)
				{
					//------------------------------------------------------------------------------------
					//On Google Play, result.productID is the product ID, result.transactionID is the
					//Google Order ID, result.purchaseToken is the purchase token, 
					//result.purchaseState is the Google purchase state (Purchased, Cancelled, or Refunded)
					//       The signature for the Purchase data.You only need to perform signature verification
					//       on your server.More details in:
					//https://developer.android.com/google/play/billing/billing_reference.html#getSkuDetails
					Debug.Log("google.transactionID" + google.transactionID);
					Debug.Log("google.purchaseState" + google.purchaseState);
					// The token itself is never logged, only whether one is present.
					Debug.Log("google.purchaseToken" + (string.IsNullOrEmpty(google.purchaseToken) ? string.Empty : " (hidden)"));
				}
			}

		}
		catch (IAPSecurityException)
		{
			// The waiting callback will receive SignatureInvalid.
			Debug.Log("Invalid receipt, not unlocking content");
			validPurchase = false;
		}
		// A purchase arriving with no stored callback is completed without notifying anyone.
		if (this.purchaseCallback != null)
		{
			this.purchaseCallback(args.purchasedProduct.definition.id, validPurchase ? PurchaseResult.Success : PurchaseResult.SignatureInvalid);
			this.purchaseCallback = null;
		}

		if (validPurchase)
		{
		}
		// Complete is returned for both valid and invalid receipts, so the store treats the
		// transaction as finished either way.
		return PurchaseProcessingResult.Complete;
	}


	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// The log shows the store-specific id, while the callback receives the general definition
		// id.
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		if (this.purchaseCallback != null)
		{
			// Map Unity's purchase failure reasons to the API's.
			PurchaseResult result = PurchaseResult.Unknown;
			// Reasons map one to one. Any reason not listed stays Unknown.
			switch (failureReason)
			{
				case PurchaseFailureReason.PurchasingUnavailable: result = PurchaseResult.PurchasingUnavailable; break;
				case PurchaseFailureReason.ExistingPurchasePending: result = PurchaseResult.ExistingPurchasePending; break;
				case PurchaseFailureReason.ProductUnavailable: result = PurchaseResult.ProductUnavailable; break;
				case PurchaseFailureReason.SignatureInvalid: result = PurchaseResult.SignatureInvalid; break;
				case PurchaseFailureReason.UserCancelled: result = PurchaseResult.UserCancelled; break;
				case PurchaseFailureReason.PaymentDeclined: result = PurchaseResult.PaymentDeclined; break;
				case PurchaseFailureReason.DuplicateTransaction: result = PurchaseResult.DuplicateTransaction; break;
				case PurchaseFailureReason.Unknown: result = PurchaseResult.Unknown; break;
			}

			this.purchaseCallback(product.definition.id, result);
			this.purchaseCallback = null;
		}
	}

	/// <summary>
	/// Yielding once means the callback never runs inside the BuyProductID call that caused it. A
	/// null callback is skipped.
	/// </summary>
	private System.Collections.IEnumerator ReturnResult(string productId, PurchaseResult result, Action<string, PurchaseResult> callback)
	{
		yield return null;
		if (callback != null)
		{
			callback.Invoke(productId, result);
		}
	}
}
