using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.Purchasing;

using System;

using UnityEngine.Purchasing.Security;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Sets up the store, starts purchases and grants the purchased items.
/// </summary>

public class Purchaser : MonoBehaviour, IStoreListener
{

    public static string kProductIDConsumable = "consumable";
    public static string kProductIDNonConsumable = "nonconsumable";
    public static string kProductIDSubscription = "subscription";
    private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";
    private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";

    /// <summary>
    /// Static, so the store connection is shared by every Purchaser and survives scene changes.
    /// Start initializes only when no instance has done so yet.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    public void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing()
    {

        if (IsInitialized())
        {
            return;
        }

        // Every ID that can be bought must be added here. An ID that is not added makes WithID
        // return null, and BuyProductID then only logs a failure.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct("oferta_nueva_1", ProductType.Consumable);
        builder.AddProduct("oferta_nueva_2", ProductType.Consumable);
        builder.AddProduct("oferta_nueva_3", ProductType.Consumable);
        builder.AddProduct("fireball_20", ProductType.Consumable);
        builder.AddProduct("lives_30", ProductType.Consumable);
        builder.AddProduct("lives_100", ProductType.Consumable);
        builder.AddProduct("vidas_50", ProductType.Consumable);
        builder.AddProduct("vidas_150", ProductType.Consumable);
        builder.AddProduct("lives_plus1", ProductType.Consumable);
        builder.AddProduct("lives_plus3", ProductType.Consumable);
        builder.AddProduct("lives_plus10", ProductType.Consumable);
        builder.AddProduct("coins_900", ProductType.Consumable);
        builder.AddProduct("coins_5000", ProductType.Consumable);
        builder.AddProduct("coins_14000", ProductType.Consumable);
        builder.AddProduct("coins_55000", ProductType.Consumable);
        builder.AddProduct("diamonds_1000", ProductType.Consumable);
        builder.AddProduct("diamonds_3000", ProductType.Consumable);
        builder.AddProduct("diamonds_9000", ProductType.Consumable);
        builder.AddProduct("diamonds_20000", ProductType.Consumable);
        builder.AddProduct("diamonds_100000", ProductType.Consumable);
        builder.AddProduct("special_offer1", ProductType.Consumable);

        // Runs asynchronously. Either OnInitialized or OnInitializeFailed follows.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void BuyConsumable(string purchaseID)
    {

        // Requires an AudioSource on this GameObject.
        GetComponent<AudioSource>().Play();
        Debug.Log(purchaseID);
        BuyProductID(purchaseID);

    }
    public void BuyNonConsumable()
    {
        // Buy the non-consumable product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDNonConsumable);
    }

    public void BuySubscription()
    {
        // Buy the subscription product using its the general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(kProductIDSubscription);
    }


    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                MacroAdsManager.Instance.noAdAfterOnPause = true;
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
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
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    /// <summary>
    /// Returns null before the store has initialized. productID must be one of the IDs added in
    /// InitializePurchasing, because the result of WithID is used without a null check.
    /// </summary>
    public string FetchingPrices(string productID)
    {

        if (m_StoreController != null)
        {
            return m_StoreController.products.WithID(productID).metadata.localizedPriceString;
        }
        else
        {
            return null;
        }


    }


    /// <summary>
    /// Requires a LevelManager on this GameObject. The text is refreshed half a second after the
    /// call.
    /// </summary>
    public IEnumerator UpdateFireballsText()
    {
        yield return new WaitForSeconds(0.5f);
        gameObject.GetComponent<LevelManager>().superShotsText.text = DataSaver.instance.superShots.ToString();
    }

    #region Funciones de Unity
    //
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Grants the purchased item, then logs analytics for every purchase, syncs the user and
    /// returns Complete. Complete tells Unity IAP the purchase is finished, so everything granted
    /// must be applied before returning. An ID without a branch grants nothing, but it is still
    /// logged and counted, and it still returns Complete.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log("prinsipio");
        // Scene and level are recorded before any branch. SendEvent further down sends them
        // together with the product each branch sets.
        DataSaver.instance.buyEvent.SetScene(SceneManager.GetActiveScene().name);
        DataSaver.instance.buyEvent.SetLevel(DataSaver.instance.GetMaxLevel());
        Debug.Log("Skuuu");
        // A consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, "diamonds_1000", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            DataSaver.instance.diamonds += 1000;
            // Every branch that grants something also turns ads off. MacroAdsManager reads this
            // through NoAds.
            DataSaver.instance.adsOff = true;
            DataSaver.instance.SaveData();
            DataSaver.instance.buyEvent.SetProduct("D1");

            TopBarControl.UpdateTopBar();
        }

        else if (String.Equals(args.purchasedProduct.definition.id, "diamonds_3000", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            DataSaver.instance.diamonds += 3000;
            DataSaver.instance.adsOff = true;
            DataSaver.instance.SaveData();
            DataSaver.instance.buyEvent.SetProduct("D2");

            TopBarControl.UpdateTopBar();
        }

        else if (String.Equals(args.purchasedProduct.definition.id, "diamonds_9000", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            DataSaver.instance.diamonds += 9000;
            DataSaver.instance.adsOff = true;
            DataSaver.instance.SaveData();
            DataSaver.instance.buyEvent.SetProduct("D3");

            TopBarControl.UpdateTopBar();
        }

        else if (String.Equals(args.purchasedProduct.definition.id, "diamonds_20000", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            DataSaver.instance.diamonds += 20000;
            DataSaver.instance.adsOff = true;
            DataSaver.instance.buyEvent.SetProduct("D4");
            DataSaver.instance.SaveData();

            TopBarControl.UpdateTopBar();
        }

        else if (String.Equals(args.purchasedProduct.definition.id, "diamonds_100000", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            DataSaver.instance.diamonds += 100000;
            DataSaver.instance.adsOff = true;
            DataSaver.instance.buyEvent.SetProduct("D5");
            DataSaver.instance.SaveData();
        
            TopBarControl.UpdateTopBar();
        }

        else if (String.Equals(args.purchasedProduct.definition.id, "vidas_50", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            DataSaver.instance.hearts += 50;
            // Syncs energy right away so the saved data matches hearts. The same sync runs again
            // for every product further down.
            DataSaver.instance.energy.SetEnergy((int)DataSaver.instance.hearts, (int)DataSaver.instance.maxHearts);

            DataSaver.instance.SaveData();

            if (FacebookManager.Instance.IsUserLogged())
               DataBaseManager.Instance.UpdateUserData(false);
                    
            DataSaver.instance.adsOff = true;
            DataSaver.instance.buyEvent.SetProduct("Vidas");
            DataSaver.instance.SaveData();
            TopBarControl.UpdateTopBar();
        }

        else if (String.Equals(args.purchasedProduct.definition.id, "fireball_20", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            DataSaver.instance.superShots += 20;
            DataSaver.instance.buyEvent.SetProduct("F1");
            DataSaver.instance.adsOff = true;

            DataSaver.instance.SaveData();
            TopBarControl.UpdateTopBar();

            StartCoroutine(GetComponent<Purchaser>().UpdateFireballsText());
        }

        else if (String.Equals(args.purchasedProduct.definition.id, "oferta_nueva_1", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            // The offer packs stack on top of current values. For example, 20 hearts become 70,
            // and 5 super shots become 35.
            DataSaver.instance.hearts += 50;
            DataSaver.instance.superShots += 30;
            DataSaver.instance.adsOff = true;

            DataSaver.instance.SaveData();
            DataSaver.instance.buyEvent.SetProduct("D2");

            TopBarControl.UpdateTopBar();
        }

        else if (String.Equals(args.purchasedProduct.definition.id, "oferta_nueva_2", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            DataSaver.instance.diamonds += 1500;
            DataSaver.instance.hearts += 50;
            DataSaver.instance.superShots += 30;
            DataSaver.instance.adsOff = true;

            DataSaver.instance.SaveData();
            DataSaver.instance.buyEvent.SetProduct("D2");

            TopBarControl.UpdateTopBar();
        }

        else if (String.Equals(args.purchasedProduct.definition.id, "oferta_nueva_3", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            DataSaver.instance.diamonds += 3000;
            DataSaver.instance.hearts += 50;
            DataSaver.instance.coins += 15000;
            DataSaver.instance.adsOff = true;

            DataSaver.instance.SaveData();
            DataSaver.instance.buyEvent.SetProduct("D2");

            TopBarControl.UpdateTopBar();
        }

        // Previous_purchases is read before purchasesDone is incremented, so it excludes this
        // purchase. For example, a third purchase reports 2.
        Dictionary<string, string> articleParams = new Dictionary<string, string> {
            {"Purchased_item", args.purchasedProduct.definition.id},
            {"Completed_levels", DataSaver.instance.completedLevels.ToString()},
            {"Scene", SceneManager.GetActiveScene().name},
            {"stars", DataSaver.instance.currentStage.ToString()},
            {"Previous_purchases", DataSaver.instance.purchasesDone.ToString()},
            {"SessionNumber", FlurryUse.instance.sessionNumber.ToString()},
            {"DaysPlaying", FlurryUse.instance.daysPlaying.ToString()},
        };

        FlurryUse.instance.LogEvent("Purchase", articleParams);
        Debug.Log("KALIFO");
        
        DataSaver.instance.buyEvent.SendEvent();

        if (FacebookManager.Instance.IsUserLogged())
            DataBaseManager.Instance.UpdateUserData(false);


        // Energy is rebuilt from hearts after any grant, so packs that add hearts update the
        // energy display too.
        DataSaver.instance.energy.SetEnergy((int) DataSaver.instance.hearts, (int) DataSaver.instance.maxHearts);
        DataSaver.instance.purchasesDone += 1;

        return PurchaseProcessingResult.Complete;

    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    #endregion
}
