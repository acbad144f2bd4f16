// Stand-in for Unity IAP (UnityEngine.Purchasing): products priced from the game's settings data; a purchase answers unpaid unless a test sets it paid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace UnityEngine.Purchasing {
	public interface IPurchasingModule {
	}

	public class StandardPurchasingModule : IPurchasingModule {
		static StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance() {
			return instance;
		}
	}

	public class ConfigurationBuilder {
		internal List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) {
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type) {
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public interface IStoreExtension {
	}

	public interface IAppleExtensions : IStoreExtension {
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider {
		T GetExtension<T>() where T : IStoreExtension;
	}

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
	public enum PurchaseProcessingResult { Complete, Pending }

	public interface IStoreController {
		void InitiatePurchase(Product product);
		ProductCollection products { get; }
	}

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
	}

	public class Product {
		public bool availableToPurchase { get; internal set; }
		public ProductDefinition definition { get; internal set; }
		public ProductMetadata metadata { get; internal set; }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }
	}

	public class ProductCollection {
		internal List<Product> all = new List<Product>();

		public Product WithID(string id) {
			return all.FirstOrDefault(p => p.definition.id == id);
		}
	}

	public class ProductDefinition {
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }

		internal ProductDefinition(string id, ProductType type) {
			this.id = id;
			storeSpecificId = id;
			this.type = type;
		}
	}

	public class ProductMetadata {
		public string isoCurrencyCode { get; internal set; }
		public string localizedDescription { get; internal set; }
		public decimal localizedPrice { get; internal set; }
		public string localizedPriceString { get; internal set; }
		public string localizedTitle { get; internal set; }
	}

	public class PurchaseEventArgs {
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product purchasedProduct) {
			this.purchasedProduct = purchasedProduct;
		}
	}

	public abstract class UnityPurchasing {
		static bool paid;
		static int nTransactions;

		static UnityPurchasing() {
			UnityStandIn.Engine.OnReset += delegate { paid = false; };
		}

		// Test-only switch: purchases answer paid instead of declined.
		public static void AnswerPaidForTests(bool paid) {
			UnityPurchasing.paid = paid;
		}

		/// <summary>
		/// Prices come from the StorePrices object of the settings resource, keyed by the product
		/// id after its last dot, and OnInitialized is called before this returns; the real
		/// Initialize connects to the store and answers later.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			TextAsset settings = Resources.Load<TextAsset>("settings");
			JsonNode prices = settings == null ? null : JsonNode.Parse(settings.text)["StorePrices"];
			Store store = new Store(listener);
			foreach (ProductDefinition d in builder.products) {
				string name = d.id.Substring(d.id.LastIndexOf('.') + 1);
				JsonNode price = prices == null ? null : prices[name];
				Product p = new Product();
				p.definition = d;
				p.availableToPurchase = price != null;
				p.metadata = new ProductMetadata();
				p.metadata.isoCurrencyCode = "USD";
				p.metadata.localizedTitle = name;
				p.metadata.localizedDescription = "";
				if (price != null) {
					p.metadata.localizedPrice = price.GetValue<decimal>();
					p.metadata.localizedPriceString = "$" + p.metadata.localizedPrice.ToString("0.00", CultureInfo.InvariantCulture);
				}
				store.products.all.Add(p);
			}
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions {
			IStoreListener listener;

			public ProductCollection products { get; private set; }

			public Store(IStoreListener listener) {
				this.listener = listener;
				products = new ProductCollection();
			}

			/// <summary>
			/// Answers before returning, buys a product even when availableToPurchase is false, and
			/// ignores what ProcessPurchase returns, so a Pending result is not kept pending as in
			/// Unity IAP.
			/// </summary>
			public void InitiatePurchase(Product product) {
				Debug.Log("[Store] purchase " + product.definition.id);
				if (!paid) {
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				nTransactions++;
				product.transactionID = "standin-" + nTransactions;
				product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}

			public T GetExtension<T>() where T : IStoreExtension {
				return (T)(object)this;
			}

			/// <summary>
			/// Reports failure at once; the real Apple store asks the App Store and can replay
			/// earlier purchases through ProcessPurchase.
			/// </summary>
			public void RestoreTransactions(Action<bool> callback) {
				Debug.Log("[Store] restore transactions");
				callback(false);
			}
		}
	}
}
