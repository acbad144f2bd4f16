using UnityEngine.Purchasing;

/// <summary>
/// One coin bundle of the shop.
/// </summary>
public class CoinProduct {
	public Product InAppProduct { get { return null; } }
	public int NCoins { get { return 0; } }
	public bool GivesLives { get { return false; } }
	public bool IsCoinOffer { get { return false; } }
	public bool IsPopular { get; set; }
	public bool IsBestDeal { get; set; }
	public string PriceString { get { return string.Empty; } }
	public string OriginalPriceString { get { return string.Empty; } }
}
