using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Sells six consumable coin packs through Unity IAP, writes their localized prices into the pack
/// labels and credits coins when a purchase arrives.
/// </summary>
public class InappController : MonoBehaviour, IStoreListener
{
  /// <summary>
  /// Static, so the store references outlive this component. Start tests only this one, but
  /// IsInitialized needs both to be set.
  /// </summary>
  private static IStoreController m_StoreController;          // The Unity Purchasing system.
  private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
  public UnityEngine.UI.Text pack1Price;
  public UnityEngine.UI.Text pack2Price;
  public UnityEngine.UI.Text pack3Price;
  public UnityEngine.UI.Text pack4Price;
  public UnityEngine.UI.Text pack5Price;
  public UnityEngine.UI.Text pack6Price;


  // Product identifiers for all products capable of being purchased.
  // Use these handles in the code to reference which product to purchase. Also use these values 
  // when defining the Product Identifiers on the store.
  

  private static string pack1Consumable = "com.example.app.pack1";
  private static string pack2Consumable = "com.example.app.pack2";
  private static string pack3Consumable = "com.example.app.pack3";
  private static string pack4Consumable = "com.example.app.pack4";
  private static string pack5Consumable = "com.example.app.pack5";
  private static string pack6Consumable = "com.example.app.pack6";

  
  private static string kProductIDNonConsumable = "com.example.app.noads";

  private static string kProductNameNoAds= "com.example.app.noads";
  #region MonoBehaviours


  /// <summary>
  /// Prices are written only in OnInitialized, so an instance that starts after initialization has
  /// finished keeps whatever text its labels already had.
  /// </summary>
  private void Start()
  {
    // If we haven't set up the Unity Purchasing reference
    if (m_StoreController == null)
    {
      // Begin to configure our connection to Purchasing
      InitializePurchasing();
    }
  }
  #endregion

  /// <summary>
  /// IsInitialized turns true only inside OnInitialized. A call made while an earlier Initialize is
  /// still waiting for its answer passes this check and starts another one.
  /// </summary>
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
    
    builder.AddProduct(pack1Consumable, ProductType.Consumable, new IDs(){
          { pack1Consumable, GooglePlay.Name },
          { pack1Consumable, AppleAppStore.Name },
      });

    // Every pack uses the same identifier on Google Play and the App Store. A pack whose store id
    // differs needs its own entry in the IDs list.
    builder.AddProduct(pack2Consumable, ProductType.Consumable, new IDs(){
          { pack2Consumable, GooglePlay.Name },
          { pack2Consumable, AppleAppStore.Name },
      });


    builder.AddProduct(pack3Consumable, ProductType.Consumable, new IDs(){
          { pack3Consumable, GooglePlay.Name },
          { pack3Consumable, AppleAppStore.Name },
      });



    builder.AddProduct(pack4Consumable, ProductType.Consumable, new IDs(){
          { pack4Consumable, GooglePlay.Name },
          { pack4Consumable, AppleAppStore.Name },
      });



    builder.AddProduct(pack5Consumable, ProductType.Consumable, new IDs(){
          { pack5Consumable, GooglePlay.Name },
          { pack5Consumable, AppleAppStore.Name },
      });



    builder.AddProduct(pack6Consumable, ProductType.Consumable, new IDs(){
          { pack6Consumable, GooglePlay.Name },
          { pack6Consumable, AppleAppStore.Name },
      });


    // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
    // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
    UnityPurchasing.Initialize(this, builder);


  }

  /// <summary>
  /// Both references are assigned together in OnInitialized, so a store call is only made once both
  /// exist.
  /// </summary>
  private bool IsInitialized()
  {
    // Only say we are initialized if both the Purchasing references are set.
    return m_StoreController != null && m_StoreExtensionProvider != null;
  }
  #region My code
  /// <summary>
  /// packNumber 1 to 6 selects pack1 to pack6. The click is logged to analytics first, so every
  /// other value, and clicks made before the store is ready, are still recorded but buy nothing.
  /// </summary>
  public void BuyConsumable(int packNumber)
  {
      AnalyticLogManager.InnAppClicked(packNumber);
      if (packNumber == 1)
      {
          BuyProductID(pack1Consumable);
      }
      else if (packNumber == 2)
      {
          BuyProductID(pack2Consumable);
      }
      else if (packNumber == 3)
      {
          BuyProductID(pack3Consumable);
      }
      else if (packNumber == 4)
      {
          BuyProductID(pack4Consumable);
      }
      else if (packNumber == 5)
      {
          BuyProductID(pack5Consumable);
      }
      else if (packNumber == 6)
      {
          BuyProductID(pack6Consumable);
      }
  }

  public void BuyNonConsumable()
  {
  }
  #endregion

  /// <summary>
  /// The result arrives only through ProcessPurchase or OnPurchaseFailed. Any exception here is
  /// logged and swallowed, so a UI button calling this never throws.
  /// </summary>
  private void BuyProductID(string productId)
  {
    // If Purchasing has been initialized ...
    try
    {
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
    catch (Exception e)
    {
      Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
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
    }
    // Otherwise ...
    else
    {
      // We are not running on an Apple device. No work is necessary to restore purchases.
      Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
    }
  }

  #region IStoreListener 
  /// <summary>
  /// Only products the store returned are matched. A pack missing from the set leaves its label
  /// unchanged, and each label must be assigned because it is dereferenced without a check.
  /// </summary>
  public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
  {
    // Purchasing has succeeded initializing. Collect our Purchasing references.
    // Overall Purchasing system, configured with products for this application.
    m_StoreController = controller;
    // Store specific subsystem, for accessing device-specific store features.
    m_StoreExtensionProvider = extensions;

    foreach (var product in m_StoreController.products.all)
    {
      if (product.definition.id.Equals(pack1Consumable))
        pack1Price.text = product.metadata.localizedPriceString;
      else if (product.definition.id.Equals(pack2Consumable))
        pack2Price.text = product.metadata.localizedPriceString;
      else if (product.definition.id.Equals(pack3Consumable))
        pack3Price.text = product.metadata.localizedPriceString;
      else if (product.definition.id.Equals(pack4Consumable))
        pack4Price.text = product.metadata.localizedPriceString;
      else if (product.definition.id.Equals(pack5Consumable))
        pack5Price.text = product.metadata.localizedPriceString;
      else if (product.definition.id.Equals(pack6Consumable))
        pack6Price.text = product.metadata.localizedPriceString;
    }
  }


  public void OnInitializeFailed(InitializationFailureReason error)
  {
    // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
    Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
  }


  /// <summary>
  /// Coins granted per pack are 600, 1300, 4200, 9500, 20000 and 56000, and every pack also sets
  /// IsNoAds. The coins are credited before Complete is returned, and after Complete the store no
  /// longer replays the purchase.
  /// </summary>
  public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
  {

    // A consumable product has been purchased by this user.
    if (string.Equals(args.purchasedProduct.definition.id, pack1Consumable, StringComparison.Ordinal))
    {
      Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
      Items.coinCountPlayerHas += 600;
      Items.IsNoAds = true;
    }
    // Or ... a consumable product has been purchased by this user.
    else if (string.Equals(args.purchasedProduct.definition.id, pack2Consumable, StringComparison.Ordinal))
    {
      Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
      Items.coinCountPlayerHas += 1300;
      Items.IsNoAds = true;
    }
    // Or ... a consumable product has been purchased by this user.
    else if (string.Equals(args.purchasedProduct.definition.id, pack3Consumable, StringComparison.Ordinal))
    {
      Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
      Items.coinCountPlayerHas += 4200;
      Items.IsNoAds = true;
    }
    else if (string.Equals(args.purchasedProduct.definition.id, pack4Consumable, StringComparison.Ordinal))
    {
      Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
      Items.coinCountPlayerHas += 9500;
      Items.IsNoAds = true;
    }
    else if (string.Equals(args.purchasedProduct.definition.id, pack5Consumable, StringComparison.Ordinal))
    {
      Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
      Items.coinCountPlayerHas += 20000;
      Items.IsNoAds = true;
    }
    else if (string.Equals(args.purchasedProduct.definition.id, pack6Consumable, StringComparison.Ordinal))
    {
      Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
      Items.coinCountPlayerHas += 56000;
      Items.IsNoAds = true;
    }
    // This runs for every product id, including ids matched by no branch above, and those still
    // return Complete.
    AnalyticLogManager.InnAppBuy(args.purchasedProduct.definition.id);
    // Return a flag indicating whether this product has completely been received, or if the application needs 
    // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
    // saving purchased products to the cloud, and when that save is delayed. 
    return PurchaseProcessingResult.Complete;
  }


  /// <summary>
  /// The log shows the store-specific id, not the general id used in pack1Consumable and the other
  /// fields.
  /// </summary>
  public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
  {
    // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
    // this reason with the user to guide their troubleshooting actions.
    Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
  }
  #endregion
}
