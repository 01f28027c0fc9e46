using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Persistent in-app purchase singleton over Unity IAP, with two non-consumable products. A purchase
/// is granted through the PlayerPrefs keys that the menus read: "NAs" and "Pack2Bought".
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
  public static Purchaser Instance;
  public const string ProductNoAds = "v_1_2_no_ads";
  public const string ProductLevelsPack2 = "v_1_2_levels_pack_2";
  private IStoreController storeController;

  private void Awake()
  {
    Instance = this;
    DontDestroyOnLoad(gameObject);
    ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
    builder.AddProduct(ProductNoAds, ProductType.NonConsumable);
    builder.AddProduct(ProductLevelsPack2, ProductType.NonConsumable);
    UnityPurchasing.Initialize(this, builder);
  }

  public void Buy_V_1_2_No_Ads()
  {
    BuyProductID(ProductNoAds);
  }

  public void Buy_V_1_2_Levels_Pack_2()
  {
    BuyProductID(ProductLevelsPack2);
  }

  private void BuyProductID(string productId)
  {
    if (storeController == null)
    {
      Debug.Log("purchase of " + productId + " failed: store not initialised");
      return;
    }
    storeController.InitiatePurchase(storeController.products.WithID(productId));
  }

  public void OnInitialized(IStoreController controller)
  {
    storeController = controller;
  }

  public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
  {
    string productId = e.purchasedProduct.definition.id;
    if (productId == ProductNoAds)
    {
      PlayerPrefs.SetString("NAs", "yes");
      AdManager.Instance.Na();
    }
    if (productId == ProductLevelsPack2)
    {
      PlayerPrefs.SetString("Pack2Bought", "yes");
    }
    return PurchaseProcessingResult.Complete;
  }

  public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
  {
    Debug.Log("purchase of " + product.definition.id + " failed: " + reason);
  }
}
