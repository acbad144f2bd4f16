/*
 * Callbacks of the purchaser: it finished initializing, or a product's purchase succeeded or
 * failed.
 */
using UnityEngine.Purchasing;

public interface IPurchaserListener {
	void onPurchaserInitialized();
	void onPurchaseSucces(Product p);
	void onPurchaseFailed(Product p);
}
