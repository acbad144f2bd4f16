/*
 * Wraps Unity IAP for the game: it registers fourteen coin bundles and one ad-removal product,
 * starts purchases and restores, and handles the store's callbacks. Purchasing works only after
 * the asynchronous UnityPurchasing.Initialize reports back through OnInitialized, which stores the
 * controller and extension provider that every other public method checks through IsInitialized. A
 * completed purchase runs through ProcessPurchase. There the receipt is validated, analytics and
 * the server are told, and either coins or ad removal is granted according to the digit in the
 * product id. The single listener held in Delegate hears about initialization, successful
 * purchases and failures.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Analytics;
using UnityEngine.Analytics.Experimental;
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Security;
using Assets.Code.BackendManagers;

/// <summary>
/// - Initialize purchasing
/// - restore purchases
/// - buy product with id
/// </summary>
public class Purchaser : IStoreListener
{
    /// <summary>
    /// Lazily created singleton; the private constructor means Instance() is the only way to obtain
    /// one.
    /// </summary>
    private static Purchaser m_instance;
    /// <summary>
    /// Null until OnInitialized runs; together with the extension provider it decides
    /// IsInitialized.
    /// </summary>
    private IStoreController m_StoreController;
    private IExtensionProvider m_StoreExtensionProvider;
    /// <summary>
    /// Optional receiver of purchase events; every notification is skipped while it is null.
    /// </summary>
    private IPurchaserListener  m_delegate;
    
    #region product ids
    /// <summary>
    /// The only id without a digit, so ProcessPurchase treats it as ad removal rather than a coin
    /// bundle.
    /// </summary>
    public const string kProductRemoveAds   = "com.alsavio.colorbuddies.remove_ads";
    /// <summary>
    /// The coin ids share a pattern: the digit picks the entry in the remote coin table, and an "a"
    /// or "b" suffix marks the offer variant of that bundle.
    /// </summary>
    public const string kProductCoins1      = "com.alsavio.colorbuddies.c1";
    public const string kProductCoins1a     = "com.alsavio.colorbuddies.c1a";
    public const string kProductCoins2      = "com.alsavio.colorbuddies.c2";
    public const string kProductCoins2a     = "com.alsavio.colorbuddies.c2a";
    public const string kProductCoins2b     = "com.alsavio.colorbuddies.c2b";
    public const string kProductCoins3      = "com.alsavio.colorbuddies.c3";
    public const string kProductCoins3a     = "com.alsavio.colorbuddies.c3a";
    public const string kProductCoins3b     = "com.alsavio.colorbuddies.c3b";
    public const string kProductCoins4      = "com.alsavio.colorbuddies.c4";
    public const string kProductCoins4a     = "com.alsavio.colorbuddies.c4a";
    public const string kProductCoins5      = "com.alsavio.colorbuddies.c5";
    public const string kProductCoins5a     = "com.alsavio.colorbuddies.c5a";
    public const string kProductCoins6      = "com.alsavio.colorbuddies.c6";
    public const string kProductCoins6a     = "com.alsavio.colorbuddies.c6a";
    #endregion
    
    private Purchaser(){}
    
    public static Purchaser Instance(){
        if( m_instance == null){
            // Created on first call and returned unchanged afterwards.
            m_instance = new Purchaser();
        }
        return m_instance;
    }
    
    //MARK: purcahsing methods
    public void InitializePurchasing() {
        // Returns early once the store callback has stored the controller, so repeated calls after
        // success do not register products again.
        if (IsInitialized()){
            return;
        }

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(kProductCoins1, ProductType.Consumable);
        builder.AddProduct(kProductCoins1a, ProductType.Consumable);
        builder.AddProduct(kProductCoins2, ProductType.Consumable);
        builder.AddProduct(kProductCoins2a, ProductType.Consumable);
        builder.AddProduct(kProductCoins2b, ProductType.Consumable);
        builder.AddProduct(kProductCoins3, ProductType.Consumable);
        builder.AddProduct(kProductCoins3a, ProductType.Consumable);
        builder.AddProduct(kProductCoins3b, ProductType.Consumable);
        builder.AddProduct(kProductCoins4, ProductType.Consumable);
        builder.AddProduct(kProductCoins4a, ProductType.Consumable);
        builder.AddProduct(kProductCoins5, ProductType.Consumable);
        builder.AddProduct(kProductCoins5a, ProductType.Consumable);
        builder.AddProduct(kProductCoins6, ProductType.Consumable);
        builder.AddProduct(kProductCoins6a, ProductType.Consumable);
        // Registered as non-consumable so the store keeps it with the account, which is what makes
        // RestorePurchases able to return it.
        builder.AddProduct(kProductRemoveAds, ProductType.NonConsumable);

        // Asynchronous: the result comes later through OnInitialized or OnInitializeFailed, and
        // until then every purchase method logs and does nothing.
        UnityPurchasing.Initialize(this, builder);
    }
    
    // MARK: store controller callbacks
    public bool IsInitialized()
    {
        // Both references are set together in OnInitialized, so this stays false after a failed
        // initialization.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }     
    
    public Product ProductWithId(string pid){
        if (IsInitialized()){
            // Returns null before initialization rather than throwing, so callers must handle a
            // missing product.
            return m_StoreController.products.WithID (pid);
        }
        return null;
    }
       
    public void BuyProductID(string productId){
        if (IsInitialized()){
            Product product = m_StoreController.products.WithID(productId);
            
            if (product != null && product.availableToPurchase){
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // Only starts the transaction; the outcome arrives later through ProcessPurchase
                // or OnPurchaseFailed.
                m_StoreController.InitiatePurchase(product);
            }
            else{
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else{
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }
    
    
    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases(){
        if (!IsInitialized()){
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Only iOS and macOS players take the explicit restore path; on other platforms the method
        // just logs.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer){
            Debug.Log("RestorePurchases started ...");
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // The callback receives the restore success flag; restored items themselves are
            // delivered one by one through ProcessPurchase.
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }else{
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
    
    
    //MARK: callbacks from store controller
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        Debug.Log("OnInitialized: PASS");
        // The references are stored before the products load and before the delegate is told, so
        // anything run from those calls already sees IsInitialized as true.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        ProductsManager.Instance.LoadProducts();
        
        if(m_delegate != null){
            // A delegate assigned after this point never receives the initialization notice.
            m_delegate.onPurchaserInitialized();
        }
    }
    
    public void OnInitializeFailed (InitializationFailureReason error){
        // Nothing is stored here, so IsInitialized stays false and later purchase calls keep
        // failing with a log.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }
    
    private bool Validate(PurchaseEventArgs args) {
        bool validPurchase = true;
        // Checks receipt signatures against the stored store keys and the app's bundle identifier.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
           
        try {
            IPurchaseReceipt[] result = validator.Validate(args.purchasedProduct.receipt);
            Debug.Log("Receipt is valid. Contents:");
            bool contains = false;
            foreach (IPurchaseReceipt productReceipt in result) {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
                // A receipt that checks out but lacks the purchased product's id still counts as
                // invalid, so one product's receipt cannot unlock another.
                if (args.purchasedProduct.definition.id == productReceipt.productID){
                    contains = true;
                }
            }
            if (!contains){
                Debug.Log("Invalid receipt product");
                validPurchase = false;
            }
        }
        catch (MissingStoreSecretException) {
            Debug.Log("Missing store");
            validPurchase = false;
        }
        catch (IAPSecurityException) {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }
        
        return validPurchase;
    }
    
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args){
        
        // An invalid receipt skips every grant and notification below, yet control still reaches
        // the Complete return.
        if (Validate(args)){
            
            //******** ANALYTICS :: standard success
            AnalyticsEvent.IAPTransaction("store",
                System.Convert.ToSingle(args.purchasedProduct.metadata.localizedPrice), args.purchasedProduct.definition.id,
                args.purchasedProduct.metadata.localizedDescription, null, null, null);


            //******** SERVER CONNECTION
            InformServer(args.purchasedProduct);

            //********** APPSFLYER - As per AppsFlyer Code Example
            Dictionary<string, string> eventValue = new Dictionary<string, string>();
            // The price is sent as its decimal string in the local currency named by the ISO code.
            eventValue.Add("af_currency", args.purchasedProduct.metadata.isoCurrencyCode);
            eventValue.Add("af_revenue", args.purchasedProduct.metadata.localizedPrice.ToString());
            eventValue.Add("af_content_id", args.purchasedProduct.definition.id);
            eventValue.Add("af_order_id", args.purchasedProduct.transactionID);
            AppsFlyer.trackRichEvent("af_purchase", eventValue);

            //******** LOGIC
            int bundleIndex = 0;
            // The bundle number is the first digit 1 to 6 found in the product id, so the id
            // prefix must stay free of digits. For example "com.alsavio.colorbuddies.c3b" gives 3
            // and credits purchasesNCoins[2], while the remove-ads id has no digit, stays 0 and
            // takes the ad-removal branch.
            for(int i=1; i<= 6; i++){
                // Checks digits in ascending order, so the smallest digit from 1 to 6 present in
                // the id wins.
                if (args.purchasedProduct.definition.id.Contains(i.ToString()))
                {
                    bundleIndex = i;
                    break;
                }
            }

            // Entry n-1 holds the coin count for bundle n, as supplied by the remote settings
            // manager.
            int[] purchasesNCoins = RemoteSettingsManager.Instance.nCoinsOfPurchases;
            if (args.purchasedProduct.definition.id.EndsWith("c1a"))
            {
                // The c1a bundle takes its count from its own remote key, written into slot 0,
                // which bundle 1 reads just below.
                purchasesNCoins[0] = RemoteSettingsManager.Instance.GetInt("C1a");
            }

            if (bundleIndex > 0){
                // Recorded before the coins are credited, for every coin bundle regardless of
                // size.
                UserManager.Instance.HasMadePurchases = true;
                CoinsManager.Instance.AddCoins(purchasesNCoins[bundleIndex - 1]);
                // Stores the zero-based bundle slot and the current session count, then ends any
                // active offer.
                OffersManager.Instance.LastPurchaseIndex = bundleIndex - 1;
                OffersManager.Instance.LastPurchaseSession = UserManager.Instance.NSesions;
                OffersManager.Instance.EndOffer();
                // Bundles 4 to 6 also grant 120 of immunity; for example c4a gives bundle 4 and
                // qualifies, c3b does not.
                if (bundleIndex > 3) {
                    livesManager.Instance.MakeImmune(120);
                }

                // Ids ending in "a" or "b" report "storeoffer", all others "store"; for example
                // c2b gives "storeoffer" and c2 gives "store".
                string place = (!args.purchasedProduct.definition.id.EndsWith("a")&&!args.purchasedProduct.definition.id.EndsWith("b")) ? "store":"storeoffer";

                AnalyticsEvent.ItemAcquired(AcquisitionType.Premium, place, (float)purchasesNCoins[bundleIndex-1], "coins", null, null, null, null);

                FacebookAnalyticsManager.LogItemAquired("coins", "inApp", purchasesNCoins[bundleIndex - 1]);
            }else{
                // Reached by any validated id with no digit from 1 to 6, which among the
                // registered ids is only the remove-ads product.
                UserManager.Instance.Hasadsremoved = true;
            }

            if (m_delegate != null)
			{
			    // Looks the product up again through the controller by the same id before handing
			    // it to the delegate.
			    Product product = ProductWithId(args.purchasedProduct.definition.id);
			    m_delegate.onPurchaseSucces(product);
			}
        }
      
        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
        
    }

    public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason){
        
        // Logs the store-specific id, which can differ from the cross-platform id used elsewhere
        // in this class.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",product.definition.storeSpecificId, failureReason));
        
        if(m_delegate != null){
            m_delegate.onPurchaseFailed(product);
        }
        
    }

//MARK: server communication
    private void InformServer(Product p){

        // One transaction of type TT_USER_MADE_PURCHASE carrying the game id, user id, product id
        // and an isAd flag.
        TransRequest t = new TransRequest();
        t.TransType = "TT_USER_MADE_PURCHASE";
        t.Attributes.AddField("gid", GameManager.GameID);
        t.Attributes.AddField("id", UserManager.Instance.UserId);
        t.Attributes.AddField("product", p.definition.id);
        // The flag is 1 only for ids containing "remove_ads", 0 for every coin bundle.
        t.Attributes.AddField("isAd", p.definition.id.Contains("remove_ads")? 1:0);
	
        MultiTransRequest m = new MultiTransRequest();
        m.AddRequest(t);

        // The request is sent inside a batch of one. This method returns without waiting for any
        // reply, so the grant in ProcessPurchase does not depend on the server.
        RestInterface.Instance.Trans(m);
    }

    /// <summary>
    /// Set this before InitializePurchasing completes to receive onPurchaserInitialized as well as
    /// the purchase outcomes.
    /// </summary>
    public IPurchaserListener Delegate{
        get{
            return m_delegate;
        }
        set{
            m_delegate = value;
        }
    }

}
