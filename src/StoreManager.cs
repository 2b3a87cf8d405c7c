using UnityEngine;
using System;
using UnityEngine.Purchasing;

/// <summary>
/// Bridges Unity IAP. The controller and extensions are static and shared by all instances, while
/// PurchaseCallbacks belongs to each instance.
/// </summary>
public class StoreManager : IStoreListener
{
	public Action<bool> PurchaseCallbacks;

    #region Store
    static IStoreController m_StoreController;
	static IExtensionProvider m_StoreExtensionProvider;

	public void InitializePurchasing()
	{
		if (IsInitialized())
		{
			return;
		}

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		// Add a product to sell / restore by way of its identifier, associating the general identifier
		// with its store-specific identifiers.
		foreach (ShopItem item in ShopItemInventory.Instance.ShopItems)
		{
			if (item.StoreProductId != string.Empty)
			{
				// Every real-money item is registered as non-consumable.
				builder.AddProduct(item.StoreProductId, ProductType.NonConsumable);
			}
		}

		// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
		// and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}

	public void BuyProductID(string productId)
	{
		if (IsInitialized())
		{
			Product product = m_StoreController.products.WithID(productId);

			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
				m_StoreController.InitiatePurchase(product);
			}
			else
			{
				// Failures are reported right away, so the waiting ShopItem unsubscribes in the
				// same call.
				if (PurchaseCallbacks != null)
				{
					PurchaseCallbacks(false);
				}
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else
		{
			if (PurchaseCallbacks != null)
			{
				PurchaseCallbacks(false);
			}
			Debug.Log("BuyProductID FAIL. Not initialized.");
			// Starts initialization so a later attempt can succeed. This attempt has already
			// failed.
			InitializePurchasing();
		}
	}

	public static string GetPrice(string productId)
	{
		if (IsInitialized())
		{
			Product product = m_StoreController.products.WithID(productId);

			if (product != null && product.availableToPurchase)
			{
				return product.metadata.localizedPriceString;
			}
		}

		// ShopItemButton compares against this exact text to hide the button, so both must change
		// together.
		return "unavailable";
	}

	/// <summary>
	/// if product is purchased by the current player
	/// </summary>
	/// <param name="productId"></param>
	/// <returns></returns>
	public static bool IsPurchased(string productId)
	{
		return Player.Instance.GetPlayerData().Purchases.Contains(productId);
	}
	/// <summary>
	/// True if initialized, false if not
	/// </summary>
	/// <returns></returns>
	static bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	#region IStoreListener

	/// <summary>
	/// Called by unity iap when purchasing is initialized
	/// </summary>
	/// <param name="controller"></param>
	/// <param name="extensions"></param>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references
		Debug.Log("OnInitialized: PASS");

		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;
	}

    public void OnInitializeFailed(InitializationFailureReason error)
    {
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	/// <summary>
	/// catche all purchase events. Called by unity iap when a purchase is completed
	/// </summary>
	/// <param name="args"></param>
	/// <returns></returns>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// Products already recorded don't raise the item count again, but the callbacks still get
		// true and the purchase is completed.
		if (Player.Instance.GetPlayerData().Purchases.Contains(args.purchasedProduct.definition.id) == false)
		{
			// if we don't already purchased this item when a purchase is processed
			foreach (ShopItem item in ShopItemInventory.Instance.ShopItems)
			{
				if (item.StoreProductId == args.purchasedProduct.definition.id)
				{
					// we found our purchased item
					item.OnPurchase(true);
				}
			}
			// Recorded after OnPurchase, so a repeat event for this product is ignored.
			Player.Instance.GetPlayerData().Purchases.Add(args.purchasedProduct.definition.id);
		}

		if (PurchaseCallbacks != null)
		{
			PurchaseCallbacks(true);
		}

		Player.Instance.SetMadePurchase();

		// Complete tells Unity IAP the purchase is finished, so it is not delivered again.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		if (PurchaseCallbacks != null)
		{
			PurchaseCallbacks(false);
		}
	}

	#endregion

	#endregion

}
