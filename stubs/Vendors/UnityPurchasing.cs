// Stand-in for Unity IAP (UnityEngine.Purchasing, UnityEngine.Purchasing.Security): no store and no
// payment. Initialize answers at once with the products added; every purchase answers unpaid
// (OnPurchaseFailed, PaymentDeclined), except that a test's own call to UnityPurchasing.AllowNextPurchase()
// lets exactly the next purchase through to ProcessPurchase. Restoring (Apple) finds nothing; with no store, a
// product has no price (an empty one).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }
	public enum InitializationFailureReason { }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { PaymentDeclined }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension { }
	public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

	public interface IPurchasingModule { }
	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() { return instance; }
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductDefinition(string id) { this.id = id; storeSpecificId = id; }
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; private set; }
		public ProductMetadata(string price) { localizedPriceString = price; }
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get { return true; } }
		public Product(ProductDefinition definition) { this.definition = definition; metadata = new ProductMetadata(""); }
	}

	public class ProductCollection
	{
		internal readonly List<Product> all = new List<Product>();
		/// <summary>The product with that id, or null.</summary>
		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }
		public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
		public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.RemoveAll(p => p.id == id);
			products.Add(new ProductDefinition(id));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		static bool allowNext;
		/// <summary>Every purchase started, in order: the product id.</summary>
		public static readonly List<string> Purchases = new List<string>();

		/// <summary>For tests only: lets exactly the next purchase through as paid.</summary>
		public static void AllowNextPurchase() { allowNext = true; }

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store(listener);
			store.products.all.AddRange(builder.products.Select(d => new Product(d)));
			Debug.Log("Purchasing: initialized with " + builder.products.Count + " products");
			listener.OnInitialized(store, store);
		}

		internal static bool TakeAllowance() { bool a = allowNext; allowNext = false; return a; }

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener listener;
			public ProductCollection products { get; } = new ProductCollection();
			public Store(IStoreListener listener) { this.listener = listener; }

			public void InitiatePurchase(Product product)
			{
				Purchases.Add(product.definition.id);
				if (TakeAllowance())
				{
					Debug.Log("Purchasing: " + product.definition.id + " paid (allowed by the test)");
					listener.ProcessPurchase(new PurchaseEventArgs(product));
				}
				else
				{
					Debug.Log("Purchasing: " + product.definition.id + " not paid");
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				}
			}

			public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }
			public void RestoreTransactions(Action<bool> callback) { callback?.Invoke(false); }
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	// The scripts only import this namespace; receipt validation is never called, so nothing validates.
	public class IAPSecurityException : Exception { }
}
