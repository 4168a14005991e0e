/*
 * Sells and checks one Unity IAP subscription product that removes ads. On Start it configures the
 * product and starts asynchronous initialization. OnInitialized stores the controller, derives the
 * no-ads flag from the stored receipt, and only then asks Singleton to set up ads, so ad setup
 * always sees the subscription state. Purchases go through BuyProductID. ProcessPurchase validates
 * the receipt locally with the generated tangle data and raises BuySubscriptionSucess only for a
 * valid no_ads receipt. Restore is attempted on Apple platforms only.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;

public class IAPManager : MonoBehaviour, IStoreListener
{
    private IStoreController controller;
    private IExtensionProvider extensions;
    /// <summary>
    /// This is the only product registered, and it is added as ProductType.Subscription.
    /// </summary>
    private const string INAPP_ID = "no_ads";
    private ConfigurationBuilder builder;
    
    void Awake()
    {
    }

    void Start()
    {
        InitializePurchasing();
    }

    public void InitializePurchasing()
    {
        // Once both controller and extensions are set, repeat calls do nothing.
        if (IsInitialized())
        {
            return;
        }
        builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(INAPP_ID, ProductType.Subscription);
        // Returns at once; the result arrives later through OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return controller != null && extensions != null;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("IAP: Initialized successfully");
        this.controller = controller;
        this.extensions = extensions;
        // The flag must be set before InitAds, because InitAds decides from it whether to request
        // ads and whether to grant the one-time no-ads coins.
        Singleton.Instance.m_GameDataMgr.m_IsNoAds = checkIsSubcripted();
        Singleton.Instance.InitAds();
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // On failure, InitAds is never called from here, so no ads are set up by this path.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            UnityEngine.Purchasing.Product product = controller.products.WithID(productId);
            // Purchasing needs the product to exist in the store catalogue and be available for
            // purchase; otherwise the attempt is only logged.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                controller.InitiatePurchase(product);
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

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        bool validPurchase = true;
        // Validation runs on the device against the bundle identifier, using the Google Play and
        // Apple tangle data.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        try
        {
            var result = validator.Validate(e.purchasedProduct.receipt);
            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result)
            {
                // If any receipt entry names a different product than the one just bought, the
                // whole purchase is treated as invalid.
                if (productReceipt.productID != e.purchasedProduct.definition.id)
                {
                    Debug.Log("Invalid receipt data");
                    validPurchase = false;
                }
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }
        if (validPurchase)
        {
            switch (e.purchasedProduct.definition.id)
            {
                // Only no_ads triggers the success event; other ids fall through silently.
                case INAPP_ID:
                    buySuccess();
                    break;
            }
        }
        // Complete is returned whether validation passed or failed.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product p, PurchaseFailureReason r)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", p.definition.storeSpecificId, r));
    }


    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }
        // Only iPhone, macOS and tvOS players use the Apple restore extension.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer ||
            Application.platform == RuntimePlatform.tvOS)
        {
            Debug.Log("RestorePurchases started ...");
            var apple = extensions.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions(OnTransactionsRestored);
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    private void OnTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored " + success);
    }




    public void myBuy()
    {
        BuyProductID(INAPP_ID);
    }

    private void buySuccess()
    {
        print("buy success---------------------");
        // The event carries a null parameter, so listeners should not read it.
        Singleton.Instance.m_EventMgr.DisEvent(EventName.BuySubscriptionSucess, null);
    }


    /// <summary>
    /// Returns false when the controller is null, when the product or its receipt is missing or
    /// empty, or when validation throws; the exception is logged. Otherwise only the first
    /// validated receipt entry is checked.
    /// </summary>
    public bool checkIsSubcripted()
    {
        try
        {
            if (controller != null)
            {
                var googlePlayStoreProduct = controller.products.WithID(INAPP_ID);

                var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
                IPurchaseReceipt[] result = null;
                if (googlePlayStoreProduct != null && !String.IsNullOrEmpty(googlePlayStoreProduct.receipt))
                {
                    result = validator.Validate(googlePlayStoreProduct.receipt);
                }
                else
                {
                    return false;
                }
                // If the first entry is not a GooglePlayReceipt, the as cast yields null and
                // isSubscriptionActive returns false.
                return isSubscriptionActive(result[0] as GooglePlayReceipt);
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
        return false;
    }

    public bool isSubscriptionActive(GooglePlayReceipt googleReceipt)
    {
        bool flag = false;
        GooglePlayReceipt google = googleReceipt;
        if (google != null)
        {
            switch (google.purchaseState)
            {
                // Only the Purchased state counts as active; every other state, and a null
                // receipt, gives false.
                case GooglePurchaseState.Purchased:
                    flag = true;
                    break;
            }
        }
        return flag;
    }
}
