/*
 * Wraps Unity IAP for a single non-consumable chapter unlock product. Start initializes the store
 * once, and OnInitialized keeps the controller and extension provider and caches the localized
 * price in PlayerPrefs. Purchase and restore requests first check that both are set. Outcomes go
 * to the ChapterScrolling in _purchaseUnlimitedHeart: failures through PurchaseFailed and
 * confirmed chapter unlocks through PurchaseDone. Caught exceptions are sent to GameAnalytics as
 * error events tagged with a P code.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using GameAnalyticsSDK;

public class Purchaser : MonoBehaviour, IStoreListener
{
    public ChapterScrolling _purchaseUnlimitedHeart;
    /// <summary>
    /// Stays true until BuyProductID runs, so purchases processed before any buy request in this
    /// session, such as restored ones, send no design event; nothing sets it back to true.
    /// </summary>
    bool isRestore = true;
    IStoreController m_StoreController;          // The Unity Purchasing system.
    IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.


    /// <summary>
    /// Registered with the store in InitializePurchasing and matched with an ordinal comparison in
    /// ProcessPurchase.
    /// </summary>
    public static string chapter_unlock_ProductIDNonConsumable = "com.galledex.linn.chapter_unlock";

    void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    #region initialize
    /// <summary>
    /// Returns early once initialized; UnityPurchasing.Initialize answers asynchronously through
    /// OnInitialized or OnInitializeFailed.
    /// </summary>
    public void InitializePurchasing()
    {
        try
        {
            if (IsInitialized())
            {
                return;
            }
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            builder.AddProduct(chapter_unlock_ProductIDNonConsumable, ProductType.NonConsumable);

            UnityPurchasing.Initialize(this, builder);
        }
        catch (Exception e)
        {
            Debug.Log(" error P1");

            GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "P1:" + e.Message);
        }
    }
    #endregion
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    #region buy
    /// <summary>
    /// Both buy methods forward to BuyProductID and differ only in the error tag they log.
    /// </summary>
    public void BuyConsumable(string productID)
    {
        try
        {
            BuyProductID(productID);
        }
        catch (Exception e)
        {
            Debug.Log(" error P2");
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "P2:" + e.Message);
        }
    }

    public void BuyNonConsumable(string productID)
    {
        try
        {
            BuyProductID(productID);
        }
        catch (Exception e)
        {
            Debug.Log(" error P3");
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "P3:" + e.Message);
        }
    }

    /// <summary>
    /// Clearing isRestore marks later ProcessPurchase calls as real purchases. An uninitialized
    /// store, or an unknown or unavailable product, fails at once; otherwise the result arrives
    /// later through ProcessPurchase or OnPurchaseFailed.
    /// </summary>
    void BuyProductID(string productId)
    {
        isRestore = false;
        if (!IsInitialized())
        {
            _purchaseUnlimitedHeart.PurchaseFailed();
            return;
        }

        Product product = m_StoreController.products.WithID(productId);
        if (product != null && product.availableToPurchase)
        {
            // The product is granted in ProcessPurchase once the store confirms the transaction.
            m_StoreController.InitiatePurchase(product);
        }
        else
        {
            _purchaseUnlimitedHeart.PurchaseFailed();
        }
    }
    #endregion


    /// <summary>
    /// Only Apple platforms run a restore; elsewhere the call does nothing once initialized. The
    /// callback reports success only, and a false result is ignored.
    /// </summary>
    public void RestorePurchases()
    {
        try
        {
            if (!IsInitialized())
            {
                Debug.Log(" not Initialized 2 ");
                _purchaseUnlimitedHeart.PurchaseFailed();
                return;
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                apple.RestoreTransactions((result) =>
                {
                    if (result == true)
                    {
                        _purchaseUnlimitedHeart.Restored_Successfull();
                        Debug.Log("product is Restored_Successfully ");
                    }

                });
            }
        }
        catch (Exception e)
        {
            Debug.Log(" error P5");
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "P5:" + e.Message);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;

        UpdateGameDataProductsPriceText();
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    /// <summary>
    /// Returning Complete tells Unity IAP the transaction is finished, so it is not delivered
    /// again. Restored transactions also arrive here, which is why isRestore gates the analytics
    /// event.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (string.Equals(args.purchasedProduct.definition.id, chapter_unlock_ProductIDNonConsumable, StringComparison.Ordinal))
        {
            _purchaseUnlimitedHeart.PurchaseDone();
        }


        if (!isRestore)
        {
            GameAnalytics.NewDesignEvent("Purchaesd");
        }

        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        _purchaseUnlimitedHeart.PurchaseFailed();
    }

    /// <summary>
    /// Stores the localized price under a PlayerPrefs key, then asks the ChapterScrolling to
    /// refresh its price text; if the product is missing, the exception is caught and logged as P6.
    /// </summary>
    void UpdateGameDataProductsPriceText()
    {
        try
        {
            if (IsInitialized())
            {
                PlayerPrefs.SetString("chapter_unlock_price_string", m_StoreController.products.WithID(chapter_unlock_ProductIDNonConsumable).metadata.localizedPriceString);

                _purchaseUnlimitedHeart.SetPriceTextProducts();
            }
        }
        catch (Exception e)
        {
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "P6:" + e.Message);
        }
    }
}
