/*
 * Sells consumable ruby packs through Unity IAP. On Start it reads the shop table and registers
 * every row whose Item is "Ruby" as a consumable product, keyed by the row's Idx, for the Apple
 * and Google stores. It then starts UnityPurchasing with itself as the listener. The store
 * controller and extension provider arrive later through OnInitialized and are kept in static
 * fields, so every query, purchase or restore call checks IsInitialized first. A completed
 * purchase adds the shop row's Value to the user's rubies, refreshes the ruby label and starts a
 * cloud save coroutine.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public class InAppManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so it is shared by every instance of this component; IsInitialized treats null here
    /// as the store not being ready.
    /// </summary>
    static IStoreController m_StoreController;
    static IAppleExtensions m_ApplieExtensions;
    /// <summary>
    /// Set as soon as initialization is requested, not when the store answers; Start uses it to
    /// avoid sending a second request from this instance.
    /// </summary>
    bool m_Init = false;
    static IExtensionProvider extensionProvider;

    /// <summary>
    /// Product ids collected from the shop table; ProcessPurchase matches incoming purchases
    /// against this same list.
    /// </summary>
    public List<string> m_ProductList = new List<string>();

    void Awake()
    {
        // Registers with GameManager in Awake, before any Start runs, so other objects can reach
        // this manager early.
        SingletonMonoBehaviour<GameManager>.Instance.InAppManager = this;
    }

    void Start()
    {
        if (!m_Init)
            InitializePurchasing();
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && extensionProvider != null;
    }

    public void InitializePurchasing()
    {
        // Returns early when the shared statics already hold a ready store.
        if (IsInitialized())return;

        List<TBShop> list = SingletonMonoBehaviour<TableManager>.Instance.GetShopTableList();

        if (list.Count > 0)
        {
            for(int i = 0; i < list.Count; i++)
            {
                if(list [i].Item.Equals ("Ruby"))
                    m_ProductList.Add (list [i].Idx);
            }
        }

        // With no ruby rows nothing is registered and UnityPurchasing is never started, so
        // IsInitialized stays false and later calls only log or return defaults.
        if (m_ProductList.Count == 0) return;

        var module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);
        for (int i = 0; i < m_ProductList.Count; i++)
        {
            // The table Idx is used unchanged as the store-specific id on both App Store and
            // Google Play.
            builder.AddProduct(m_ProductList[i], ProductType.Consumable, new IDs {
                { m_ProductList[i], AppleAppStore.Name },
                { m_ProductList[i], GooglePlay.Name },
            });
        }
        // Asynchronous; the result comes back through OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
        m_Init = true;
    }

    /// <summary>
    /// Returns true only when the store is ready and the product is known and purchasable; an
    /// exception is logged and reported as false.
    /// </summary>
    public bool GetProductExtis(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);
                if (product != null && product.availableToPurchase)
                {
                    return true;
                }
            }
        }
        catch(Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
        return false;
    }

    /// <summary>
    /// Returns the store's localized price text, or an empty string when the store is not ready,
    /// the product is unknown or unavailable, or an exception occurs.
    /// </summary>
    public string GetProductPrice(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);
                if (product != null && product.availableToPurchase)
                {
                    return product.metadata.localizedPriceString;
                }
            }
        }
        catch(Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
        return string.Empty;
    }


    public void BuyProductID(string productId)
    {
        try
        {
            if(IsInitialized()) 
            {
                Product product = m_StoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // Starts the store flow; the outcome arrives later through ProcessPurchase or
                    // OnPurchaseFailed, not from this call.
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    
    public void RestorePurchase()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restore runs only on iPhone and macOS players; every other platform just logs.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
            var apple = extensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result +
                          ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
    

    #region"IStoreListener"

    /// <summary>
    /// Once both references are stored, IsInitialized returns true.
    /// </summary>
    public void OnInitialized(IStoreController sc, IExtensionProvider ep)
	{
        Debug.Log("OnInitialized : PASS");
		m_StoreController = sc;
		extensionProvider = ep;
	}
	
	public void OnInitializeFailed(InitializationFailureReason reason)
	{
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + reason);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
	{
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

        // Pending leaves the transaction unconfirmed, so the store will hand it to ProcessPurchase
        // again later.
        if (m_ProductList.Count == 0) return PurchaseProcessingResult.Pending;

        for (int i = 0; i < m_ProductList.Count; i++)
        {
            if (m_ProductList[i] == args.purchasedProduct.definition.id)
            {
                // Rubies are added once for each list entry equal to the bought id, using that
                // shop row's Value.
                SingletonMonoBehaviour<GameManager>.Instance.UserInfo.Ruby += SingletonMonoBehaviour<TableManager>.Instance.GetShop(m_ProductList[i]).Value;
                SingletonMonoBehaviour<GameManager>.Instance.UIManager.UpdateRubyPointLabel();
            }
        }
        // StartCoroutine by name needs a coroutine method called StartCloudSave on the
        // GameController; Complete tells the store the consumable has been granted.
        SingletonMonoBehaviour<GameManager>.Instance.GameController.StartCoroutine("StartCloudSave");
        return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) 
	{
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    #endregion
		
}
