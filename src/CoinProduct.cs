using UnityEngine.Purchasing;

/// <summary>
/// One coin bundle of the shop: the store product, or its offer variant with the plain bundle's price kept.
/// </summary>
public class CoinProduct {
	Product product;
	Product original;
	int nCoins;

	public CoinProduct(Product product, int nCoins, Product original) {
		this.product = product;
		this.nCoins = nCoins;
		this.original = original;
	}

	/// <summary>
	/// The bundle 1..6 of a product id: its first digit, as Purchaser credits it.
	/// </summary>
	public static int BundleOf(string id) {
		for (int i = 1; i <= 6; i++) {
			if (id.Contains(i.ToString())) {
				return i;
			}
		}
		return 0;
	}

	public Product InAppProduct { get { return product; } }
	public int NCoins { get { return nCoins; } }
	// Purchaser grants immunity for bundles 4 to 6.
	public bool GivesLives { get { return BundleOf(product.definition.id) > 3; } }
	public bool IsCoinOffer { get { return product.definition.id.EndsWith("a") || product.definition.id.EndsWith("b"); } }
	public bool IsPopular { get; set; }
	public bool IsBestDeal { get; set; }
	public string PriceString { get { return product.metadata.localizedPriceString; } }
	public string OriginalPriceString { get { return original == null ? string.Empty : original.metadata.localizedPriceString; } }
}
