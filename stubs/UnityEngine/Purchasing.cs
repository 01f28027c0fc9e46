// Stand-in for Unity IAP (UnityEngine.Purchasing), the members Purchaser calls: a store that knows
// the products it was given and answers every purchase unpaid (a failed purchase, logged).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
  public enum ProductType
  {
    Consumable,
    NonConsumable,
  }

  public enum PurchaseProcessingResult
  {
    Complete,
    Pending,
  }

  public enum PurchaseFailureReason
  {
    PaymentDeclined,
  }

  public class ProductDefinition
  {
    public string id;
    public ProductType type;
  }

  public class Product
  {
    public readonly ProductDefinition definition;

    public Product(string id, ProductType type)
    {
      definition = new ProductDefinition { id = id, type = type };
    }
  }

  public class PurchaseEventArgs
  {
    public readonly Product purchasedProduct;

    public PurchaseEventArgs(Product purchasedProduct)
    {
      this.purchasedProduct = purchasedProduct;
    }
  }

  public class ProductCollection
  {
    internal readonly List<Product> all = new List<Product>();

    public Product WithID(string id)
    {
      return all.FirstOrDefault(p => p.definition.id == id);
    }
  }

  public interface IStoreController
  {
    ProductCollection products { get; }
    void InitiatePurchase(Product product);
  }

  public interface IStoreListener
  {
    void OnInitialized(IStoreController controller);
    PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
  }

  public class StandardPurchasingModule
  {
    public static StandardPurchasingModule Instance()
    {
      return new StandardPurchasingModule();
    }
  }

  public class ConfigurationBuilder
  {
    internal readonly ProductCollection products = new ProductCollection();

    public static ConfigurationBuilder Instance(StandardPurchasingModule module)
    {
      return new ConfigurationBuilder();
    }

    public ConfigurationBuilder AddProduct(string id, ProductType type)
    {
      products.all.Add(new Product(id, type));
      return this;
    }
  }

  public static class UnityPurchasing
  {
    public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
    {
      Debug.Log("store ready: " + string.Join(", ", builder.products.all.Select(p => p.definition.id)));
      // Calls OnInitialized at once, inside Initialize, where Unity IAP answers later.
      listener.OnInitialized(new Store { listener = listener, products = builder.products });
    }

    class Store : IStoreController
    {
      public IStoreListener listener;
      public ProductCollection products { get; set; }

      public void InitiatePurchase(Product product)
      {
        // Fails every purchase at once with PaymentDeclined, where Unity IAP asks the real store.
        Debug.Log("store: " + product.definition.id + " not paid");
        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
      }
    }
  }
}
