/*
 * Wraps Unity IAP as its store listener. InitializePurchasing registers the catalog and starts
 * asynchronous setup; the store then calls OnInitialized, which keeps the controller and extension
 * provider in static fields and reports localized prices. BuyProductID starts a purchase whose
 * outcome arrives later, either in ProcessPurchase, where the receipt is validated, or in
 * OnPurchaseFailed. Every purchase and restore outcome, early failures included, is reported
 * through OnPurchaseComplete as a success flag, a store-neutral product id and error text.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System;
using System.Collections.Generic;

public class Purchaser : MonoBehaviour, IStoreListener
{
    #region Variables
    /// <summary>
    /// The arguments are success, product id (empty for restore status reports) and error text
    /// (empty on success).
    /// </summary>
    public Action<bool, string, string> OnPurchaseComplete = null;
    /// <summary>
    /// Read only inside OnInitialized, so it must be set before the store answers; it receives a
    /// map from product id to localized price.
    /// </summary>
    public Action<Dictionary<string, string>> OnLocalizedPricesFetched = null;

    /// <summary>
    /// Static, so readiness is shared by all Purchaser instances; IsInitialized requires both this
    /// and the extension provider.
    /// </summary>
    private static IStoreController m_StoreController;
    //  Purchasing system controller. Received by calling OnInitialized
    private static IExtensionProvider m_StoreExtensionProvider;
    //  Platform-specific purchasing functionality. Received by calling OnInitialized
    #endregion

    #region Default Methods
    public void InitializePurchasing(InAppModel[] inAppsData)
    {
        // A second call after setup returns here, so the catalog is built only once.
        if (IsInitialized())
        {
            return;
        }

        //  Create a builder, first passing an in-app puchasing module
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        //  Add products with the desired CONSUMABLE/NON-CONSUMABLE/SUBSCRIPTION product types
        foreach (InAppModel inapp in inAppsData)
        {
            // Each product is registered under its store-neutral id, with the iOS id mapped to the
            // Apple App Store and the Android id to Google Play; WithID and the callbacks later
            // use the store-neutral id.
            string unityInAppId = inapp.unityInAppId;
            string iosInAppId = inapp.iosInAppId;
            string androidInAppId = inapp.androidInAppId;
            ProductType item = inapp.type;
            builder.AddProduct(unityInAppId, item, new IDs
                {
                        { iosInAppId, AppleAppStore.Name },
                        { androidInAppId, GooglePlay.Name },
                });
        }

        //  Kick off the remainder of the set-up with an asynchrounous call, passing the configuration
        //  and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    // Call this method with a registered product ID (i.e "consumable", "non_consumable", etc)
    public void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // WithID returns null for an id that was not registered.
            Product product = m_StoreController.products.WithID(productId);

            //  Check that the product is available and ready for purchase
            if (product != null && product.availableToPurchase)
            {
                //  Kick off the asynchronous purchase, which will fire ProcessPurchase or OnPurchaseFailed when finished.
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                // This failure is reported at once rather than through a store callback.
                if (OnPurchaseComplete != null)
                {
                    OnPurchaseComplete(false, productId, "Product not found or not available.");
                }
                //Transaction failed
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the Product's failure to be purchased
            Debug.Log("BuyProductID FAIL. Not initialized.");
            if (OnPurchaseComplete != null)
            {
                OnPurchaseComplete(false, productId, "InApps not initialized");
            }
        }
    }

    public bool IsInitialized()
    {
        //  Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public Product GetProductInfo(string productId)
    {
        return IsInitialized() ? m_StoreController.products.WithID(productId) : null;
    }

    // Call this when a user needs to restore purchases
    public void RestorePurchases()
    {
        //  If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            //  ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.

            Debug.Log("RestorePurchases FAIL. Not initialized.");
            if (OnPurchaseComplete != null)
            {
                // Restore reports always carry an empty product id, so listeners keyed on a
                // product id treat them only as status.
                OnPurchaseComplete(false, "", "not initialized");
            }
            return;
        }

        //  If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            //  ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            //  Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            //  Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            //  the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            
            apple.RestoreTransactions(
                    (result) =>
                    {
                        //  The first phase of restoration. If no more responses are received on ProcessPurchase then 
                        //  no purchases are available to be restored.

                        Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                        if (OnPurchaseComplete != null)
                        {
                            // result is the outcome of the restore request; the error text is
                            // empty on success.
                            OnPurchaseComplete(result, "", result ? "" : "error restoring.");
                        }
                    });
        }
        // Otherwise ...
        else
        {
            //  We are not running on an Apple device. No work is necessary to restore purchases.

            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            if (OnPurchaseComplete != null)
            {
                // On Google Play, and on any platform other than the two Apple ones checked above,
                // this path reports a failed restore.
                OnPurchaseComplete(false, "", " Not supported on this platform");
            }
        }
    }
    #endregion
    #region Private Methods
    //
    // --- IStoreListener
    //

    //  This  inherited method is called when Purchasing submits a response to an InitializePurchasing call, indicating all is well.
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        //  Purchasing has succeeded initializing. Collect our Purchasing references.

        //  A product controller container, for accessing specific product information and actions.

        //  Provider for platform-specific functionality, e.g. App store subsystems.
        m_StoreController = controller;
        // Both references are set together here, which is what IsInitialized checks.
        m_StoreExtensionProvider = extensions;

        // Prices are gathered only when a listener is attached; otherwise they are kept nowhere.
        if(OnLocalizedPricesFetched != null)
        {
            Dictionary<string, string> pricesDict = new Dictionary<string, string>();
            foreach (Product product in controller.products.all)
            {
                // Keyed by store-neutral id, with the store's formatted price text as the value.
                pricesDict.Add(product.definition.id, product.metadata.localizedPriceString);
            }
            OnLocalizedPricesFetched(pricesDict);
        }

    }

    //  This inherited method is called when the Purchasing set-up has failed.
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        //  Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    //  This inherited method is called when a purchase succeeds. You should validate the payment receipt at this point, and
    //  deliver content if authentic.
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        //  The purchase succeeded. Now we validate the receipt to ensure the user did not forge the Transaction,
        //  or is trying to do something shady like claiming a sale that was subsequently charged back.
        Debug.Log(string.Format("ProcessPurchase: Complete for product: '{0}'", args.purchasedProduct.definition.id));
        // The validator checks receipts using the GooglePlayTangle and AppleTangle data and the
        // app's identifier.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(),
    Application.identifier);

        try
        {
            //  On Google Play, result will have a single product Id.
            //  On Apple stores, receipts contain multiple products.
            var result = validator.Validate(args.purchasedProduct.receipt);

            //  The validation suceeded.
            if (OnPurchaseComplete != null)
            {
                // Success is reported with the store-neutral product id.
                OnPurchaseComplete(true, args.purchasedProduct.definition.id, "");
            }
        }
        //  Starting in Unity IAP 2.0 the thrown exception type has changed for IAPSecurityExceptions.
        catch (IAPSecurityException)
        {
            // A receipt that fails validation is reported as a failure for the same product.
            Debug.Log("Invalid receipt, not unlocking content");

            if (OnPurchaseComplete != null)
            {
                OnPurchaseComplete(false, args.purchasedProduct.definition.id, "receipt not valid");
            }
        }

        // Complete is returned in both branches, telling Unity IAP the transaction is finished so
        // it is not delivered to ProcessPurchase again.
        return PurchaseProcessingResult.Complete;
    }

    //  This inherited method is called when an attempt to InitiatePurchase has resulted in a definitive failure.
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        //  A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        //  this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));

        if (OnPurchaseComplete != null)
        {
            // The error text is the failure reason's enum name, and the product id is the
            // store-neutral one, even though the log above prints the store-specific id.
            OnPurchaseComplete(false, product.definition.id, failureReason.ToString());
        }
    }
    #endregion

    private class Receipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;

        public Receipt()
        {
            // The default constructor leaves all three fields as empty strings, not null.
            Store = TransactionID = Payload = "";
        }

        public Receipt(string store, string transactionID, string payload)
        {
            Store = store;
            TransactionID = transactionID;
            Payload = payload;
        }
    }

    public class PayloadAndroid
    {
        public string json;
        public string signature;

        public PayloadAndroid()
        {
            // Both fields likewise start as empty strings.
            json = signature = "";
        }

        public PayloadAndroid(string _json, string _signature)
        {
            json = _json;
            signature = _signature;
        }
    }
}
