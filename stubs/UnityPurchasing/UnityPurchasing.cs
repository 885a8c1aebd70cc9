// Stand-in for Unity IAP (UnityEngine.Purchasing) and the device's app store: a purchase is asked of the store's
// stand-in that the server stand-in serves on GAME_SERVER (store command 1300). It answers unpaid unless the purchase
// was paid there, else with a transaction id and a receipt. A purchase stays pending until it is confirmed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, PaymentDeclined }
    public enum InitializationFailureReason { NoProductsAvailable }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class Product
    {
        public ProductDefinition definition;
        public bool availableToPurchase = true;
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            store.products.all.AddRange(builder.products.Select(d => new Product { definition = d }));
            // The listener hears at once, inside Initialize; Unity IAP reports initialization
            // later, through the callback.
            if (store.products.all.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            else listener.OnInitialized(store, store);
        }
    }

    sealed class Store : IStoreController, IExtensionProvider
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly IStoreListener listener;
        readonly HashSet<Product> pending = new HashSet<Product>();
        public ProductCollection products { get; } = new ProductCollection();

        public Store(IStoreListener listener) { this.listener = listener; }

        public void InitiatePurchase(Product product)
        {
            if (pending.Contains(product)) { listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending); return; }
            var address = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(address)) address = "127.0.0.1:8989";
            JsonElement reply;
            // The store request blocks the caller for up to 10 s, and ProcessPurchase or
            // OnPurchaseFailed runs before InitiatePurchase returns, whereas Unity IAP returns at
            // once and reports the purchase through later callbacks.
            try { reply = JsonDocument.Parse(http.GetStringAsync($"http://{address}/webhandler?0=1300&a={Uri.EscapeDataString(product.definition.id)}").Result).RootElement; }
            catch (Exception) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable); return; }
            if (reply.GetProperty("1").GetInt32() != 1) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
            product.transactionID = reply.GetProperty("a").GetString();
            product.receipt = reply.GetProperty("b").GetString();
            pending.Add(product);
            if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete) ConfirmPendingPurchase(product);
        }

        public void ConfirmPendingPurchase(Product product) => pending.Remove(product);
    }
}
