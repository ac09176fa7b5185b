using UnityEngine;
using System;
using UnityEngine.Purchasing;

/// <summary>
/// Singleton store listener for the donation products. Start and Update both call
/// InitializePurchasing, so setup is retried on every frame with none in flight until it succeeds
/// or the component is disabled.
/// </summary>
public class IAP : Singleton<IAP>, IStoreListener
{

    // These are the donation consumables
    public static string genericDonation1 = "genericdonation1";
    /// <summary>
    /// Donate builds the product id as "genericdonation" + value. Only the values 1, 7, 10, 25 and
    /// 50 match a registered product; any other value fails the lookup in BuyProductID.
    /// </summary>
    public static string genericDonation7 = "genericdonation7";
    public static string genericDonation10 = "genericdonation10";
    public static string genericDonation25 = "genericdonation25";
    public static string genericDonation50 = "genericdonation50";
    public static string appleDonation1 = "appledonation1";
    public static string appleDonation7 = "appledonation7";
    public static string appleDonation10 = "appledonation10";
    public static string appleDonation25 = "appledonation25";
    public static string appleDonation50 = "appledonation50";
    public static string googleDonation1 = "googledonation1";
    public static string googleDonation7 = "googledonation7";
    public static string googleDonation10 = "googledonation10";
    public static string googleDonation25 = "googledonation25";
    public static string googleDonation50 = "googledonation50";

    // Cached Unity IAP objects
    private static IStoreController m_StoreController;
    /// <summary>
    /// Static, so the store references outlive this instance. IsInitialized needs both the
    /// controller and this provider to be set.
    /// </summary>
    private static IExtensionProvider m_StoreExtensionProvider;
    /// <summary>
    /// Id of the purchase now in flight. ProcessPurchase accepts a purchase only if its id matches
    /// this. An empty value means nothing is pending.
    /// </summary>
    private string productBought = string.Empty;
    // True from the call to the store until it answers, so setup is not started again meanwhile.
    private bool isInitializing;


     // Start Unity IAP, this is called first when the instance is enabled.
    private void Start()
    {
        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    // Update
    public void Update()
    {

        // If we haven't set up the Unity Purchasing reference
        if (!IsInitialized())
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }


    // Initialize Unity IAP
    public void InitializePurchasing()
    {
        //// If we have already connected to Purchasing, or are connecting ...
        if (IsInitialized() || isInitializing)
        {
            // ... we are already initialized
            return;
        }

        // Stores are set up only on mobile devices or in the editor. On other platforms
        // IsInitialized stays false, so Update returns here every frame.
        if (!Application.isMobilePlatform && !Application.isEditor)
        {
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // The first parameter passed into AddProduct is the ID for that product
        // The second spcifies the type of IAP is provided:
        // 1. ProductType.Consumable - Multiple purchases are permitted
        // 2. ProductType.NonConsumable - Purchased just once. If sold as a subscription, to be valid, must also specify storeSpecificId in AddProduct
        // 3. ProductType.Subscription - Subscription product, in App Store sandbox mode, one month is five minutes.

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct(genericDonation1, ProductType.Consumable, new IDs(){
                { appleDonation1, AppleAppStore.Name },
                { googleDonation1, GooglePlay.Name }
            });
        builder.AddProduct(genericDonation7, ProductType.Consumable, new IDs(){
                { appleDonation7, AppleAppStore.Name },
                { googleDonation7, GooglePlay.Name }
            });
        builder.AddProduct(genericDonation10, ProductType.Consumable, new IDs(){
                { appleDonation10, AppleAppStore.Name },
                { googleDonation10, GooglePlay.Name }
            });
        builder.AddProduct(genericDonation25, ProductType.Consumable, new IDs(){
                { appleDonation25, AppleAppStore.Name },
                { googleDonation25, GooglePlay.Name }
            });
        builder.AddProduct(genericDonation50, ProductType.Consumable, new IDs(){
                { appleDonation50, AppleAppStore.Name },
                { googleDonation50, GooglePlay.Name }
            });

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        isInitializing = true;
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {        
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Static entry point that forwards to the singleton instance.
    /// </summary>
    public static void DoDonate(int value)
    {
        Singleton<IAP>.Instance.Donate(value);
    }

    private void Donate(int value)
    {
        // Every outcome must call StopLoading: a failed lookup, missing setup, ProcessPurchase,
        // OnPurchaseFailed or OnInitializeFailed. Otherwise the loading popup stays up.
        PopUpController.ShowLoading();

        if(Application.isEditor) {
            // In the editor the value is ignored. After 4 seconds the 7 donation is bought through
            // the normal path.
            Invoke("FakeBuyProductID", 4.0f);
        } else {
            this.BuyProductID("genericdonation" + value);
        }
    }

    private void FakeBuyProductID() {
        BuyProductID("genericdonation7");
    }

    private void BuyProductID(string productId) {
        // If Purchasing has been initialized ...
        if(IsInitialized()) {
            // ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if(product != null && product.availableToPurchase) {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                m_StoreController.InitiatePurchase(product);
                // Recorded only when a purchase is actually started. Both failure branches below
                // clear it instead.
                productBought = productId;
            } else {
                PopUpController.StopLoading();
                productBought = string.Empty;
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        } else {
            PopUpController.StopLoading();
            productBought = string.Empty;
            // ... report the product look-up failure situation  
            InitializePurchasing();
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
            // ... report the situation and stop restoring. Consider either waiting for initialization or retrying initialization.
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
				Debug.Log("RestorePurchases continuing: " + result +
					". If no further messages, no purchases available to restore.");
                                      
            });
        } else {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// Disabling the component stops Update from retrying setup every frame. Start is already done,
    /// so setup is not attempted again by this instance.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        PopUpController.StopLoading();
        productBought = string.Empty;
        isInitializing = false;

        // Purchasing set-up has not succeeded, check error for reason. Consider sharing this reason with the user.
        this.enabled = false;
    }


    /// <summary>
    /// Purchases that don't match productBought also reach here, such as ones the store delivers at
    /// launch or after a restore. They show the error popup but are still marked Complete, so the
    /// store will not deliver them again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        //// A consumable product has been purchased by this user.
        if (string.Equals(args.purchasedProduct.definition.id, productBought, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            PopUpController.StopLoading();
            PopUpController.Show("Obrigado!", "Doação recebida com sucesso! Por favor, nos envie um email em 'contato@studio.example' com o valor, data, hora da doação e um nome/apelido para colocarmos no Hall dos Apoiadores no aplicativo!", "Demorou!", null);
        }
        else
        {
            PopUpController.StopLoading();
            PopUpController.Show("Erro", "Ocorreu um problema ao receber sua doação. Por favor, tente novamente.", "Ok", null);
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Cleared in both branches, so a second delivery of the same id counts as unrecognized.
        productBought = string.Empty;

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.

        
        if(failureReason == PurchaseFailureReason.UserCancelled) {
            PopUpController.StopLoading();
        } else {
            PopUpController.StopLoading();
            PopUpController.Show("Erro", "Ocorreu um problema ao receber sua doação. Por favor, tente novamente. \n Erro: " + failureReason, "Ok", null);
        }
        productBought = string.Empty;
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
