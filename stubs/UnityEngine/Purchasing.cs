// Stand-in for Unity IAP and the app store. A purchase answers unpaid; only a test's own call to
// TestStore makes a product owned or the next purchase paid. The key classes hold no key.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Subscription }

    public enum InitializationFailureReason { PurchasingUnavailable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product p, PurchaseFailureReason r);
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool availableToPurchase = true;
        public string receipt;
    }

    public class ProductCollection
    {
        internal readonly List<Product> m_Products = new List<Product>();

        public Product WithID(string id)
        {
            return m_Products.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_Products.Add(new ProductDefinition { id = id, storeSpecificId = id });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Unlike Unity IAP, which initialises asynchronously through the modules passed to
        /// ConfigurationBuilder, this stub ignores the modules and calls OnInitialized at once.
        /// Products in TestStore's owned set get a receipt here.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new TestStore.Controller(listener);
            foreach (ProductDefinition d in builder.m_Products)
            {
                bool owned = TestStore.s_Owned.Contains(d.id);
                store.products.m_Products.Add(new Product { definition = d, receipt = owned ? TestStore.Receipt(d.id) : null });
            }
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>The app store. Only a test's own call reaches SetOwned and PayNextPurchase.</summary>
    public static class TestStore
    {
        internal static HashSet<string> s_Owned = new HashSet<string>();
        private static string s_PaidReceiptFor;

        internal class Controller : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener m_Listener;

            public Controller(IStoreListener listener)
            {
                m_Listener = listener;
            }

            public ProductCollection products { get; } = new ProductCollection();

            /// <summary>
            /// The listener is answered within this call, where Unity IAP answers later. The result
            /// that ProcessPurchase returns is ignored.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                if (s_PaidReceiptFor == null)
                {
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.receipt = Receipt(s_PaidReceiptFor);
                s_PaidReceiptFor = null;
                m_Listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return default(T);
            }
        }

        internal static string Receipt(string productId)
        {
            return JsonSerializer.Serialize(new Dictionary<string, string> { ["productID"] = productId, ["purchaseState"] = "Purchased" });
        }

        internal static void Reset()
        {
            s_Owned = new HashSet<string>();
            s_PaidReceiptFor = null;
        }

        /// <summary>The product is owned when the store next initialises.</summary>
        public static void SetOwned(string productId)
        {
            s_Owned.Add(productId);
        }

        /// <summary>The next purchase is paid, with a receipt for the given product.</summary>
        public static void PayNextPurchase(string receiptProductId)
        {
            s_PaidReceiptFor = receiptProductId;
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
    }

    public enum GooglePurchaseState { Purchased }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; internal set; }
        public GooglePurchaseState purchaseState { get; internal set; }
    }

    public class IAPSecurityException : Exception
    {
    }

    /// <summary>Reads the stand-in store's receipts; any other text is refused.</summary>
    public class CrossPlatformValidator
    {
        /// <summary>
        /// The keys and bundle id are ignored here, while Unity's validator checks receipts against
        /// them.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        /// <summary>
        /// Only a flat JSON object with productID and purchaseState fields is read, with no
        /// signature check. The Receipt strings above pass, and any other text, a real store
        /// receipt included, throws IAPSecurityException.
        /// </summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            try
            {
                var fields = JsonSerializer.Deserialize<Dictionary<string, string>>(unityIAPReceipt);
                return new IPurchaseReceipt[]
                {
                    new GooglePlayReceipt { productID = fields["productID"], purchaseState = Enum.Parse<GooglePurchaseState>(fields["purchaseState"]) }
                };
            }
            catch (Exception)
            {
                throw new IAPSecurityException();
            }
        }
    }

    /// <summary>Generated from the store's keys in a real build; this stand-in holds none.</summary>
    public class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
