// Plain stand-in for Unity IAP (UnityEngine.Purchasing), the app store: it initialises with the
// products given and answers every purchase unpaid (OnPurchaseFailed, PaymentDeclined). Only a
// test's own call to UnityPurchasing.CompletePurchaseAsPaid delivers a paid purchase; the game and
// the host never call it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, UserCancelled, PaymentDeclined, Unknown }

	public enum PurchaseProcessingResult { Complete, Pending }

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
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public class ProductDefinition
	{
		public string id;
		public string storeSpecificId;
	}

	public class ProductMetadata
	{
		public string localizedPriceString = string.Empty;
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata = new ProductMetadata();
		public bool availableToPurchase = true;
	}

	public class ProductCollection
	{
		internal readonly List<Product> m_Products = new List<Product>();

		public Product WithID(string id) { return m_Products.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
	}

	public class IDs : IEnumerable
	{
		private readonly List<string> m_Stores = new List<string>();

		/// <summary>
		/// Keeps only the store names and drops the id, whereas Unity IAP maps each store to its
		/// own product id.
		/// </summary>
		public void Add(string id, params string[] stores) { m_Stores.AddRange(stores); }

		public IEnumerator GetEnumerator() { return m_Stores.GetEnumerator(); }
	}

	public static class AppleAppStore
	{
		public const string Name = "AppleAppStore";
	}

	public static class GooglePlay
	{
		public const string Name = "GooglePlay";
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly ProductCollection m_Products = new ProductCollection();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			// The product type and store ids are ignored, so storeSpecificId is always the id and
			// the price string stays empty.
			m_Products.m_Products.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id } });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		private class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			public IStoreListener listener;
			public ProductCollection products { get; set; }

			public void InitiatePurchase(Product product) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); }

			public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

			public void RestoreTransactions(Action<bool> callback) { callback(false); }
		}

		/// <summary>Kept for the process, as the game keeps its store controller in a static field.</summary>
		private static Store s_Store;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			s_Store = new Store { listener = listener, products = builder.m_Products };
			// Reports success at once, inside this call; Unity IAP finishes initialising later and
			// calls back asynchronously.
			listener.OnInitialized(s_Store, s_Store);
		}

		/// <summary>For tests only: delivers a paid purchase of the product to the store's listener.</summary>
		public static PurchaseProcessingResult CompletePurchaseAsPaid(string productId)
		{
			return s_Store.listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = s_Store.products.WithID(productId) });
		}
	}
}
