using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// <summary>
/// Deals with in app purchases and receipts validation
/// </summary>
public class IAPManager : PersistentSingleton<IAPManager>, IStoreListener
{

    private const string boostModeProductIDAndroid = "com.nawiagames.brivilia.boostmode";
    private const string boostModeProductIDiOS = "BRIVILIAGameUnlock";

    [HideInInspector]
    public bool initialized = false;

    private IStoreController controller;
    private IExtensionProvider extensions;

    private string boostModeProductID;


    public static string boostModePriceString = "###";

    /// <summary>
    /// Instantiate an instance of the singleton
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        boostModeProductID = boostModeProductIDAndroid;

        Debug.Log("Initializing UnityIAP");
        UnityPurchasing.Initialize(this, CreateBuilder());
    }

    /// <summary>
    /// Create an IAP builder instance and add porducts
    /// </summary>
    /// <returns></returns>
    private ConfigurationBuilder CreateBuilder()
    {
        // build packs
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // products
        builder.AddProduct(boostModeProductID, ProductType.NonConsumable);

        return builder;
    }

    /// <summary>
    /// Initialized the store
    /// </summary>
    /// <param name="controller"></param>
    /// <param name="extensions"></param>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        initialized = false;

        if (!GlobalSettings.SimulateNoConnection)
            initialized = true;

        this.controller = controller;
        this.extensions = extensions;

        //get product prices from  store metadata
        boostModePriceString = controller.products.WithID(boostModeProductID).metadata.localizedPrice + " " + controller.products.WithID(boostModeProductID).metadata.isoCurrencyCode;

    }

    /// <summary>
    /// Initialization failed
    /// </summary>
    /// <param name="error"></param>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        initialized = false;
        Debug.LogError(error);
    }

    /// <summary>
    /// Trigger a purchase
    /// </summary>
    /// <param name="productID"></param>
    public void PurchaseProduct(string productID)
    {
        controller.InitiatePurchase(productID);
    }

    /// <summary>
    /// Process a purchase result
    /// </summary>
    /// <param name="e"></param>
    /// <returns></returns>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("!$! IAPManager PurchaseProcessingResult ========================");
        ScreenManager.GetScreen<ProcessingScreen>().Hide();

        bool validPurchase = true; //Presume valid for platforms with no R.V.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

        // On Google Play, result has a single product ID.
        // On Apple stores, receipts contain multiple products.
        try
        {
            // Validate the purchase's receipt.
            var result = validator.Validate(e.purchasedProduct.receipt);
            Debug.Log("Receipt is valid. Contents:");

            // For informational purposes, we list the receipt(s)
            foreach (IPurchaseReceipt r in result)
            {
                Debug.Log(r.productID);
                Debug.Log(r.purchaseDate);
                Debug.Log(r.transactionID);
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }

        // Unlock the appropriate content here.
        if (validPurchase)
        {
            // Unlock the appropriate content.

            if (e.purchasedProduct.definition.id == boostModeProductID)
            {
                PlayerData.Instance.ProcessPermanentBoostUnlock();

                ScreenManager.GetScreen<BoostModeScreen>().ShowPurchaseCompletedDialog();
                ScreenManager.GetScreen<MenuScreen>().BoostModeButton.SetActive(false);
            }
            else
            {
                PlayerData.Instance.ProcessTankRiderUnlock(e.purchasedProduct.definition.id);
                ScreenManager.GetScreen<CustomizationScreen>().RefreshList();
            }

            Debug.Log("Purchased product: " + e.purchasedProduct);
        }
        else
        {
            ScreenManager.GetScreen<BoostModeScreen>().ShowStoreErrorDialog();
        }
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Purchase has failed
    /// </summary>
    /// <param name="i"></param>
    /// <param name="p"></param>
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        if (i.definition.id == boostModeProductID)
        {
            ScreenManager.GetScreen<BoostModeScreen>().ShowStoreErrorDialog();
        }
        else
        {
            PopupManager.ShowDialog("Purchase Failure", "Something went wrong trying to purchase " + i.metadata.localizedTitle);
        }
    }

    public void RestorePurchases()
    {
        ScreenManager.GetScreen<ProcessingScreen>().ShowError();
    }

    public void PurchasePermaBoost()
    {
        ScreenManager.GetScreen<ProcessingScreen>().ShowProcessing();
        PurchaseProduct(boostModeProductID);
    }

}
