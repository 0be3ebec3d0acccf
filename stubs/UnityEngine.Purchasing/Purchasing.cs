// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that knows the builder's products and answers every purchase unpaid.
// Test seam: StoreController is public; a test may subclass it, override Pay(Product) to return true, and hand it to the
// listener (listener.OnInitialized(new PaidStore(builder, listener), null)); a paid purchase then reaches ProcessPurchase.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }
	public enum PurchaseProcessingResult { Complete }
	public enum InitializationFailureReason { NoProductsAvailable }
	public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

	public class StandardPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
		StandardPurchasingModule() { }
		public static StandardPurchasingModule Instance() { return instance; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
		ConfigurationBuilder() { }
		/// <summary>
		/// The module is ignored and each call gives a new empty builder, whereas in Unity IAP the
		/// module chooses the stores the builder configures.
		/// </summary>
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.RemoveAll(p => p.id == id);
			products.Add(new ProductDefinition(id));
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id { get; }
		internal ProductDefinition(string id) { this.id = id; }
	}

	public class ProductMetadata
	{
		public decimal localizedPrice { get; }
		public string localizedTitle { get; }
		public string isoCurrencyCode { get; }
		internal ProductMetadata(string title, decimal price, string currency)
		{
			localizedTitle = title; localizedPrice = price; isoCurrencyCode = currency;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; }
		public string receipt { get; internal set; }
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			// Every product is priced 0.01 USD with its id as title, where Unity IAP takes these
			// from the store's listing.
			metadata = new ProductMetadata(definition.id, 0.01m, "USD");
		}
		public override string ToString() { return definition.id; }
	}

	public class ProductCollection
	{
		readonly Product[] items;
		internal ProductCollection(IEnumerable<Product> items) { this.items = items.ToArray(); }
		public Product WithID(string id) { return items.FirstOrDefault(p => p.definition.id == id); }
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
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public class StoreController : IStoreController
	{
		readonly IStoreListener listener;
		public ProductCollection products { get; }

		public StoreController(ConfigurationBuilder builder, IStoreListener listener)
		{
			this.listener = listener;
			products = new ProductCollection(builder.products.Select(d => new Product(d)));
		}

		// The store's answer: no payment is ever taken here.
		protected virtual bool Pay(Product product) { return false; }

		public void InitiatePurchase(string productId)
		{
			InitiatePurchase(products.WithID(productId) ?? new Product(new ProductDefinition(productId)));
		}

		public void InitiatePurchase(Product product)
		{
			if (product == null)
				return;
			if (products.WithID(product.definition.id) != product)
			{
				Debug.Log("UnityIAP: unknown product " + product.definition.id);
				listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
			}
			else if (!Pay(product))
			{
				Debug.Log("UnityIAP: purchase of " + product.definition.id + " not paid");
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}
			else
			{
				// A local receipt with a random transaction id that no store signed; Unity IAP
				// gives the store's own receipt.
				product.receipt = "{\"Store\":\"local\",\"TransactionID\":\"" + Guid.NewGuid().ToString("N") + "\",\"Payload\":\"\"}";
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.products.Count == 0)
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
			else
				listener.OnInitialized(new StoreController(builder, listener), new Extensions());
		}

		class Extensions : IExtensionProvider { }
	}
}
