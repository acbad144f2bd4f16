using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The six coin bundles of the shop, with the running coin offer in place of its plain bundle.
/// </summary>
public class ProductsManager {
	private static ProductsManager m_instance;

	public static ProductsManager Instance {
		get {
			if (m_instance == null) {
				m_instance = new ProductsManager();
			}
			return m_instance;
		}
	}

	public static readonly string[] BundleIds = {
		Purchaser.kProductCoins1, Purchaser.kProductCoins2, Purchaser.kProductCoins3,
		Purchaser.kProductCoins4, Purchaser.kProductCoins5, Purchaser.kProductCoins6
	};

	List<CoinProduct> products = new List<CoinProduct>();

	public List<CoinProduct> Products { get { return products; } }
	public bool ShouldShowRemoveAds { get { return !UserManager.Instance.Hasadsremoved; } }

	/// <summary>
	/// Called when the store initializes and whenever the coin offer starts or ends.
	/// </summary>
	public void LoadProducts() {
		int[] coins = RemoteSettingsManager.Instance.nCoinsOfPurchases;
		string offer = OffersManager.Instance.ActiveOffer;
		List<CoinProduct> old = products;
		products = new List<CoinProduct>();
		for (int i = 1; i <= 6; i++) {
			Product plain = Purchaser.Instance().ProductWithId(BundleIds[i - 1]);
			if (offer.Length > 0 && CoinProduct.BundleOf(offer) == i) {
				// The "c1a" offer gives its own amount, as Purchaser credits it.
				int n = offer.EndsWith("c1a") ? RemoteSettingsManager.Instance.GetInt("C1a") : coins[i - 1];
				products.Add(new CoinProduct(Purchaser.Instance().ProductWithId(offer), n, plain));
			} else {
				products.Add(new CoinProduct(plain, coins[i - 1], null));
			}
			// The shop's POPULAR and BEST DEAL marks stay on the bundles handed on.
			if (old.Count >= i) {
				products[i - 1].IsPopular = old[i - 1].IsPopular;
				products[i - 1].IsBestDeal = old[i - 1].IsBestDeal;
			}
		}
	}
}
