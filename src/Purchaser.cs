using GameAnalyticsSDK;
using System;
using UnityEngine;
using UnityEngine.UI;
// Pull in the functionality of the Advertisement class and ShowResult enum.
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;


// Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// The store references are static, so they outlive this component and any scene reload. Start
    /// only calls InitializePurchasing while the controller is still null, which keeps a later
    /// instance from registering a second time.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// These labels show localized store prices, or "PURCHASED" for the no-ads item once it is
    /// owned.
    /// </summary>
    public Text InApp_one;
    public Text InApp_two;
    public Text InApp_three;
    public Text InApp_noads;
    public Text InApp_two_oldprice;
    public Text InApp_three_oldprice;

    private decimal oldprice_two;
    private decimal oldprice_three;

    /// <summary>
    /// Coin prices of the in-game power-ups. They are copied once in Start, so a later change on
    /// IntroEngine is not seen here.
    /// </summary>
    private int extratimeCost;
    private int invisibilityCost;
    private int blocktrapsCost;

    void Start()
    {
        // Requires an object named "EventSystem" with an IntroEngine component to be active when
        // this component starts.
        extratimeCost = GameObject.Find("EventSystem").GetComponent<IntroEngine>().extratimeCost;
        invisibilityCost = GameObject.Find("EventSystem").GetComponent<IntroEngine>().invisibilityCost;
        blocktrapsCost = GameObject.Find("EventSystem").GetComponent<IntroEngine>().blocktrapsCost;
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            InitializePurchasing();
            Debug.Log("configuring..");
        }
    }
    /// <summary>
    /// Requires an active object named "button_no_ads", because GameObject.Find skips inactive
    /// objects.
    /// </summary>
    private void changeInAppButtonStatus()
    {
        InApp_noads.text = "PURCHASED";
        GameObject.Find("button_no_ads").GetComponent<Button>().interactable = false;
    }
    /// <summary>
    /// Reads m_StoreController without a null check, so it may only run after OnInitialized has
    /// stored the controller. It is called from OnInitialized, RestorePurchases and
    /// ProcessPurchase.
    /// </summary>
    public void checkNoAdsIsPurchased()
    {
        // A receipt on the non-consumable "no_ads" product counts as ownership, whether it was
        // bought in this session or restored.
        var product = m_StoreController.products.WithID("no_ads");
        if (product != null && product.hasReceipt)
        {
            Debug.Log("Purchase");
            changeInAppButtonStatus();
            // No ADS! PREMIUM Token!
            if (!GameObject.Find("premium_token"))
            {
                // An empty object named "premium_token" is kept across scene loads as the
                // ownership marker. The Find check above limits it to one instance per run.
                GameObject premium_token = new GameObject("premium_token");
                GameObject.DontDestroyOnLoad(GameObject.Find("premium_token"));
            }
        }
        else
        {
            Debug.Log("No Purchase");
            this.InApp_noads.text = m_StoreController.products.WithID("no_ads").metadata.localizedPriceString;
            GameObject.Find("button_no_ads").GetComponent<Button>().interactable = true;
        }
        // The coin-pack labels are refreshed in both branches, so they always show the store's
        // current localized price.
        this.InApp_one.text = m_StoreController.products.WithID("1000_coins").metadata.localizedPriceString;
        this.InApp_two.text = m_StoreController.products.WithID("5000_coins").metadata.localizedPriceString;
        this.InApp_three.text = m_StoreController.products.WithID("15000_coins").metadata.localizedPriceString;
    }
    private void FixedUpdate()
    {
    }
    public void InitializePurchasing()
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct("1000_coins", ProductType.Consumable, new IDs(){
            { "1000_coins_android", GooglePlay.Name },
            { "1000_coins_ios", AppleAppStore.Name },
        });
    // These general IDs ("1000_coins", "5000_coins", "15000_coins", "no_ads") are the strings that
    // BuyProductID and ProcessPurchase compare against. Renaming one means changing every place
    // that uses it.
    builder.AddProduct("5000_coins", ProductType.Consumable, new IDs(){
           { "5000_coins_android", GooglePlay.Name },
            { "5000_coins_ios", AppleAppStore.Name },
        });
    builder.AddProduct("15000_coins", ProductType.Consumable, new IDs() {
         { "15000_coins_android", GooglePlay.Name },
        { "15000_coins_ios", AppleAppStore.Name },
        });
         // Unlike the coin packs, "no_ads" uses the same store ID on both stores. It is
         // NonConsumable, so the store keeps its receipt and checkNoAdsIsPurchased can find it
         // later.
         builder.AddProduct("no_ads", ProductType.NonConsumable, new IDs() {
         { "no_ads", GooglePlay.Name },
        { "no_ads", AppleAppStore.Name },
        });
        // Continue adding the non-consumable product.
        builder.AddProduct(kProductIDNonConsumable, ProductType.NonConsumable);

        // And finish adding the subscription product. Notice this uses store-specific IDs, illustrating
        // if the Product ID was configured differently between Apple and Google stores. Also note that
        // one uses the general kProductIDSubscription handle inside the game - the store-specific IDs
        // must only be referenced here. 
        builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs(){
            { kProductNameAppleSubscription, AppleAppStore.Name },
            { kProductNameGooglePlaySubscription, GooglePlay.Name },
        });

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    public void Buy1000Coins()
    {
        // Buy the consumable product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID("1000_coins");
    }
    public void Buy5000Coins()
    {
        BuyProductID("5000_coins");
    }
    public void Buy15000Coins()
    {
        BuyProductID("15000_coins");
    }


    public void BuyNoAds()
    {
        BuyProductID("no_ads");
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


    private void BuyProductID(string productId)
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
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });


            // This runs as soon as RestoreTransactions has started, not when it has finished, so
            // the labels reflect the receipts known at that moment. Restored products arrive later
            // through ProcessPurchase, which refreshes the labels again.
            checkNoAdsIsPurchased();
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    // Called when Unity IAP is ready to make purchases.
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("In-Apps OnInitialized: PASS");
        // Purchasing has succeeded initializing. Collect the Purchasing references.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        // The controller is assigned before this call, because checkNoAdsIsPurchased reads it.
        checkNoAdsIsPurchased();
    }

    // Called when Unity IAP encounters an unrecoverable initialization error.
    //
    // Note that this will not be called if Internet is unavailable; Unity IAP will attempt initialization until it becomes available.
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Called once for each product that is delivered. Returning Complete tells Unity IAP the
    /// product is settled and will not be redelivered at the next launch. Every granting branch
    /// needs an active "StoreListener" object with a Serializable component and an active
    /// "particle_store_1" object.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, "1000_coins", StringComparison.Ordinal))
        {
            Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // The SaveFromStore arguments are (coins, invisibility, extraTime, blockTraps), and
            // each is added to the stored total. Here 1000 coins are added.
            GameObject.Find("StoreListener").GetComponent<Serializable>().SaveFromStore(1000, 0, 0, 0);
            GameObject.Find("StoreListener").GetComponent<Serializable>().ShowPrize(1000);
            GameObject.Find("particle_store_1").GetComponent<ParticleSystem>().Play();
            GameAnalytics.NewDesignEvent("purchase:iap:1000coins");
        }
        if (String.Equals(args.purchasedProduct.definition.id, "5000_coins", StringComparison.Ordinal))
        {
            Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            GameObject.Find("StoreListener").GetComponent<Serializable>().SaveFromStore(5000, 0, 0, 0);
            GameObject.Find("StoreListener").GetComponent<Serializable>().ShowPrize(5000);
            GameObject.Find("particle_store_1").GetComponent<ParticleSystem>().Play();
            GameAnalytics.NewDesignEvent("purchase:iap:5000coins");
        }
        if (String.Equals(args.purchasedProduct.definition.id, "15000_coins", StringComparison.Ordinal))
        {
            Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            GameObject.Find("StoreListener").GetComponent<Serializable>().SaveFromStore(15000, 0, 0, 0);
            GameObject.Find("StoreListener").GetComponent<Serializable>().ShowPrize(15000);
            GameObject.Find("particle_store_1").GetComponent<ParticleSystem>().Play();
            GameAnalytics.NewDesignEvent("purchase:iap:15000coins");
        }
        if (String.Equals(args.purchasedProduct.definition.id, "no_ads", StringComparison.Ordinal))
        {
            Debug.Log("No Ads In-App Purchased!");
            // The no-ads product also credits 5000 coins, which matches ShowPrize(5000) below.
            GameObject.Find("StoreListener").GetComponent<Serializable>().SaveFromStore(5000, 0, 0, 0);
            checkNoAdsIsPurchased();
            changeInAppButtonStatus();
            GameObject.Find("StoreListener").GetComponent<Serializable>().ShowPrize(5000);
            GameObject.Find("particle_store_1").GetComponent<ParticleSystem>().Play();
            GameAnalytics.NewDesignEvent("purchase:iap:premiumpack");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal))
        {
            Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }
        // Or ... a subscription product has been purchased by this user.
        else if (String.Equals(args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal))
        {
            Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }
        // Or ... an unknown product has been purchased by this user. Fill in additional products here....
        else
        {
            Debug.Log(String.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, and when 
        // that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(String.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }


    //////// CUSTOM PURCHASES for OUR APPLICATION ////////


    // Power down
    public void BuyExtraTime()
    {
        // A negative coin delta spends coins. For example, with extratimeCost 50 the balance drops
        // by 50 and ExtraTime rises by 1. This uses the Serializable on this object, not the one
        // on "StoreListener".
        gameObject.GetComponent<Serializable>().SaveFromStore(-extratimeCost, 0, 1, 0);
        GameAnalytics.NewDesignEvent("purchase:power:extratime");

    }

    public void BuyInvisibility()
    {
        // Invisibility is the second argument, so the 1 here adds one invisibility charge.
        gameObject.GetComponent<Serializable>().SaveFromStore(-invisibilityCost, 1, 0, 0);
        GameAnalytics.NewDesignEvent("purchase:power:invisibility");
    }

    public void BuyBlockTraps()
    {
        // Block traps is the fourth argument.
        gameObject.GetComponent<Serializable>().SaveFromStore(-blocktrapsCost, 0, 0, 1);
        GameAnalytics.NewDesignEvent("purchase:power:blocktraps");
    }

    /// <summary>
    /// If the "rewardedVideo" placement is not ready, nothing is shown and no callback fires.
    /// </summary>
    public void ShowRewardedAd()
    {
        if (UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
            GameAnalytics.NewDesignEvent("purchase:videoads:requested");
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        // Only Finished grants a reward. Skipped and Failed are only logged.
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                // A fully watched ad is worth 60 coins.
                gameObject.GetComponent<Serializable>().SaveFromStore(60, 0, 0, 0);
                gameObject.GetComponent<Serializable>().ShowPrize(60);
                GameObject.Find("particle_store_1").GetComponent<ParticleSystem>().Play();
                GameAnalytics.NewDesignEvent("purchase:videoads:successful");
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                GameAnalytics.NewDesignEvent("purchase:videoads:skipped");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                GameAnalytics.NewDesignEvent("purchase:videoads:failed");
                break;
        }
    }

    // Product identifiers for all products capable of being purchased: 
    // "convenience" general identifiers for use with Purchasing, and their store-specific identifier 
    // counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers 
    // also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)

    // General product identifier for the consumable item. 
    // The store-specific identifiers will differ between Apple's App Store and Google Play,
    // and are configured in the InitializePurchasing method.
    public static string kProductIDConsumable = "consumable";
    public static string kProductIDNonConsumable = "nonconsumable";
    public static string kProductIDSubscription = "subscription";


    // Apple App Store-specific product identifier for the subscription product.
    private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";

    // Google Play Store-specific product identifier subscription product.
    private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";
}
