/*
 * Gives the menus one long-lived entry point to in-app purchases. SharedController finds or
 * creates the single IAPController, which lives across scene loads and owns a Purchaser. Init
 * starts store setup once and relays the Purchaser's results to OnPurchaseComplete and its prices
 * to GetPriceString. Menus call PurchaseProduct or RestorePurchases and wait on OnPurchaseComplete
 * for the success flag, product id and error text.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class InAppModel
{
    /// <summary>
    /// Store-neutral id used by callers and callbacks; the iOS and Android ids are the ids each
    /// store knows the product by.
    /// </summary>
    public string unityInAppId = "";
    public string iosInAppId = "";
    public string androidInAppId = "";
    public ProductType type = ProductType.Consumable;

    public InAppModel(string unityInAppId, string iosInAppId, string androidInAppId, ProductType type)
    {
        this.unityInAppId = unityInAppId;
        this.iosInAppId = iosInAppId;
        this.androidInAppId = androidInAppId;
        this.type = type;
    }
}

/// <summary>
/// A facade for unity InAppPurchasing in order to change it with an easy to use native solution.
/// </summary>
public class IAPController : MonoBehaviour
{
    #region Definitions
    public delegate void IAPPurchaseCompleteDelegate(bool success, string productId, string error);
    #endregion

    #region Variables

    public const string REMOVE_ADS = "RemoveAds";
    /// <summary>
    /// Items of the earlier version that the catalog below does not sell.
    /// </summary>
    public const string UNLIMITED_DYNAMITE = "UnlimitedDynamite";
    public const string UNLIMITED_TIME = "UnlimitedTime";
    public event IAPPurchaseCompleteDelegate OnPurchaseComplete = null;

    /// <summary>
    /// Called after the Purchaser has delivered localized prices.
    /// </summary>
    public System.Action OnPricesFetched = null;

    private Dictionary<string, string> pricesDict = null;

    /// <summary>
    /// Catalog handed to the Purchaser; its first id matches REMOVE_ADS and the menus' "RemoveAds"
    /// checks.
    /// </summary>
    InAppModel[] inAppsData =
    {
        new InAppModel("RemoveAds", "com.dinosaur.simulator.removeads", "com.dinosaur.simulator.removeads", ProductType.NonConsumable),
    };

    private static IAPController sharedInstance = null;
    private static bool isInitialized = false;
    public Purchaser purchaser = null;
    #endregion

    #region Default Methods
    private void Awake()
    {
        // The first instance to wake survives scene loads; any later copy destroys its own
        // GameObject.
        if (sharedInstance == null)
        {
            sharedInstance = this;
            DontDestroyOnLoad(sharedInstance.gameObject);
        }
        else if (sharedInstance != this)
        {
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        if(purchaser)
        {
            purchaser.OnPurchaseComplete -= OnPurchaseEnd;
        }
        
        Destroy(sharedInstance);
    }
    #endregion
    #region Private Methods
    private void OnPurchaseEnd(bool isSuccessful, string productId, string error)
    {
        if(OnPurchaseComplete != null)
        {
            OnPurchaseComplete(isSuccessful, productId, error);
        }
    }

    IEnumerator CallEditorPurchase(string productId)
    {
        yield return new WaitForSecondsRealtime(2);
        purchaser.BuyProductID(productId);
    }
    #endregion

    #region Public Methods
    public static IAPController SharedController()
    {
        if (!sharedInstance)
        {
            // Reuses an instance already in the scene before creating a new GameObject with both
            // components.
            sharedInstance = FindObjectOfType(typeof(IAPController)) as IAPController;
            if (!sharedInstance)
            {
                GameObject go = new GameObject("IAPController");

                sharedInstance = go.AddComponent<IAPController>();
                sharedInstance.purchaser = go.AddComponent<Purchaser>();
            }
            else
                sharedInstance.gameObject.name = "IAPController";
        }

        return sharedInstance;
    }

    public void Init()
    {
        // The flag is static, so setup starts only once per app run even across instances. The
        // result relay and price callback are attached only here, so results reach
        // OnPurchaseComplete only after Init.
        if (!isInitialized)
        {
            isInitialized = true;
            purchaser.InitializePurchasing(inAppsData);
            purchaser.OnPurchaseComplete += OnPurchaseEnd;
            purchaser.OnLocalizedPricesFetched = (Dictionary<string, string> pricesDict) =>
            {
                this.pricesDict = pricesDict;

                if(OnPricesFetched != null)
                {
                    OnPricesFetched();
                }
            };
        }
    }

    public void PurchaseProduct(string productId)
    {
                purchaser.BuyProductID(productId);
    }

    public Product GetProductInfo(string productId)
    {
        return purchaser.GetProductInfo(productId);
    }

    /// <summary>
    /// Owned only when the store holds a receipt for the product, so an id outside the catalog
    /// never is.
    /// </summary>
    public bool IsPurchased(string productId)
    {
        Product product = purchaser.IsInitialized() ? purchaser.GetProductInfo(productId) : null;
        return product != null && product.receipt != null;
    }

    public void RestorePurchases()
    {
        purchaser.RestorePurchases();
    }

    public string GetPriceString(string productId)
    {
        string priceString = "";

        // Returns an empty string until prices arrive, or when the id is unknown.
        if(pricesDict != null)
        {
            if(pricesDict.ContainsKey(productId))
            {
                priceString = pricesDict[productId];
            }
        }

        return priceString;
    }
    #endregion
}
