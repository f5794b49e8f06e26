using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography.X509Certificates;

using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

using Renromex.Framework.Utils;
using Renromex.Framework.Utils.MiniJSON;

using Renromex.LiNK.Errors;
using CodeStage.AntiCheat.ObscuredTypes;
using Secure;


namespace Renromex.Framework.IAP
{
	public class StoreController : NKDontDestroySingleton<StoreController>, IStoreListener, ITKStoreController
	{
		private static IStoreController m_StoreController;
		private static IExtensionProvider m_StoreExtensionProvider;
		private List<string> _savedReceipts = new List<string>();
		public IDynamicStoreController dynamicController;
		private int _SRKIndex = 0;
		public Dictionary<string, StoreItem> currentItems;
		private List<Action<bool, string>> _purchaseCallbacks = new List<Action<bool, string>>();

		const string invalid = "ERR_PAYMENT_NOT_VALID";

		public StoreController(){
			currentItems = new Dictionary<string, StoreItem>();
			dynamicController = GetStoreController();
		}

		//Called by main at startup to set up the store
		public void Load () {
			currentItems = new Dictionary<string, StoreItem>();
			StartCoroutine(LoadReceipts());
			List<ShopItemDef> defs = DataAsset.Instance.def.shopItems;

			//Load data for all IAPs
			for (int i = 0; i < defs.Count; i++){
				//Load data for all USD items
				if (defs[i].costCurrency == CurrencyType.USD){
					StoreItem item = new StoreItem();
					item.id = defs[i].uid;
					item.platformID = GetPlatformID(defs[i].uid.ToString());
					currentItems.Add(item.platformID, item);
				}
			}

			// If we haven't set up the Unity Purchasing reference
			if (m_StoreController == null)
			{
				// Begin to configure our connection to Purchasing
				InitializePurchasing();
			}
		}

		IEnumerator LoadReceipts(){
			while( true ){
				string key = "SRK" + _SRKIndex;
				_SRKIndex++;
				if( ObscuredPrefs.HasKey( key ) ){
					_savedReceipts.Add( ObscuredPrefs.GetString( key ) );
					yield return null;
				}else{
					break;
				}
			}
		}

		//Returns true if the receipt is valid
		bool CheckReceiptValidity( string receipt ){
			for( int i = 0; i < _savedReceipts.Count; i++ ){
				if( receipt.Equals( _savedReceipts[ i ] ) ){
					return false;
				}
			}
			_savedReceipts.Add( receipt );
			string key = "SRK" + _SRKIndex;
			_SRKIndex++;
			ObscuredPrefs.SetString( key, receipt );
			ObscuredPrefs.Save();
			return true;
		}

		//Initialises Purchasing
		public void InitializePurchasing() 
		{
			// If we have already connected to Purchasing ...
			if (IsInitialized())
			{
				// ... we are already initialized
				return;
			}
			// Create a builder, first passing in a suite of Unity provided stores.
			var builder = ConfigurationBuilder.Instance( StandardPurchasingModule.Instance() );
			foreach( var item in currentItems ){
				builder.AddProduct(item.Value.platformID, ProductType.Consumable );
			}
			UnityPurchasing.Initialize(this, builder);
		}

		//Check to see if store controller has been set up
		public bool IsInitialized()
		{
			// Only say we are initialized if both the Purchasing references are set.
			return m_StoreController != null && m_StoreExtensionProvider != null;
		}

		//Called once store has been initialised (does not mean any items successfully initialised)
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			Debug.Log ("OnInitialized: PASS");
			 //Overwrite references
			 m_StoreController = controller;
			 m_StoreExtensionProvider = extensions;

			 Product[] products = m_StoreController.products.all;
			 for (int i = 0; i < products.Length; i++) {
				//Load all available data and prices for items
				if (currentItems.ContainsKey(products[i].definition.id)){
					currentItems[products[i].definition.id].localisedCost = (float)products[i].metadata.localizedPrice;
					currentItems[products[i].definition.id].costDisplay = products[i].metadata.localizedPriceString;
                    currentItems[products[i].definition.id].currency = products[i].metadata.isoCurrencyCode;
				}
			 }

		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			// Purchasing set-up unsuccessful. We will be unable to purchase.
			Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
		}

		//Converts UID attached to server items to platform IDs when setting up the store
		private string GetPlatformID( string uuid ){
			return Application.identifier + "." + uuid;
		}

		//Gets a StoreItem by UID
		public StoreItem GetStoreItem( string uuid ){
			string pid = GetPlatformID( uuid );

			if( currentItems.ContainsKey( pid )){
				return currentItems[ pid ];
			}else{
				return null;
			}
		}

		//Gets the ShopItemDef for a platform ID
		private ShopItemDef GetStoreItemDef( string platformID ){
			if (currentItems.ContainsKey( platformID )){ 
				return DataAsset.Instance.def.GetShopItem(currentItems[platformID].id);
			}else{
				return null;
			}
		}

		//Attempts to purchase an item from the store, and calls the callback
		//Callback 1 equals correct or cancelled (false) purchase. Callback 2 returns reason (cancelled or error msg)
		public void TryPurchaseItem( int uid, Action<bool, string> callback ){

			StoreItem item = GetStoreItem(uid.ToString());
			Localization lang = Localization.Instance;

			if (item == null){
				//Error
				callback(false, lang.GetText("Store.SomethingWentWrong"));
				new MobileNativeMessage(lang.GetText("Store.Notice"), lang.GetText("Store.SomethingWentWrong"));
				return;
			}

			if (PlayerProfile.Instance.HasHacked){
				callback(false, lang.GetText("Store.InappropriateActionDetected"));
				new MobileNativeMessage(lang.GetText("Store.Notice"), lang.GetText("Store.InappropriateActionDetected"));
				return;
			}

			//Check if the device is online before attempting to purchase the item. 
			//There needs to be a connection to the store to facilitate a payment
			if (!InternetConnectivity.Online){
				callback(false, lang.GetText("Store.CheckConnection"));
				new MobileNativeMessage(lang.GetText("Store.Notice"), lang.GetText("Store.CheckConnection"));
				return;
			}

			//Check if store has been set up
			if (!IsInitialized()){
				callback(false, lang.GetText("Store.StoreNotReady"));
				new MobileNativeMessage(lang.GetText("Store.Notice"), lang.GetText("Store.StoreNotReady"));
				return;
			}

			// Look up the product from a reference to our store controller and see if it is valid and can be purchased
		    Product product = m_StoreController.products.WithID(item.platformID);
		    if( product != null && product.availableToPurchase ){
				
				//Add the callback to our list of callbacks for store responses
				_purchaseCallbacks.Add(callback);


				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id)); 

				// Buy the product, which will return either PurchasePassed or PurchaseFailed
		        m_StoreController.InitiatePurchase(product);
			} else {
				//Error
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				callback(false, lang.GetText("Store.ItemNotAvailable"));
				new MobileNativeMessage(lang.GetText("Store.Notice"), lang.GetText("Store.ItemNotAvailable"));
			}
		}

		// This is used to process purchases
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
			Debug.Log( string.Format( "ProcessPurchase: '{0}' {1}", args.purchasedProduct.definition.id, args.purchasedProduct.receipt ) );
			string sku = args.purchasedProduct.definition.id;
			var new_receipt_dict = Json.Deserialize( args.purchasedProduct.receipt ) as Dictionary<string, object>;

			var payload = string.Empty;
			var transactionID = string.Empty;
			if(new_receipt_dict.ContainsKey("Payload")) 
				payload = new_receipt_dict["Payload"].ToString();

			if(new_receipt_dict.ContainsKey("TransactionID")) 
				transactionID = new_receipt_dict["TransactionID"].ToString();

			//Get purchasing item
			ShopItemDef itemPurchased = GetStoreItemDef( sku );

			if( _purchaseCallbacks.Count > 0 ){
				//Check if the game is able to notify the user of their purchase.
				_purchaseCallbacks[0]( true, string.Empty );
				_purchaseCallbacks.RemoveAt(0);
			}else{
				//If not, assume this is a left over purchase
				Debug.Log("Processing left over "+itemPurchased);
				if( itemPurchased != null ){
					Debug.Log("Reward left over "+itemPurchased.uid);
					LootSet drops = TheHonestMerchant.PerformPrePurchaseMods( itemPurchased );
					if( drops != null ){
						TheHonestMerchant.ApplyPurchase(itemPurchased, drops);
						PlayerProfile.Instance.rewardItems.AddUnclaimedLoot(
							Localization.Instance.GetText("StoreDlg.ItemPurchased"), drops);
						//Call Save to store unclaimed rewards
                        PlayerProfile.Instance.Save(true);
					}else{
						//Log a failure otherwise
						PlayerProfile.Instance.rewardItems.AddFailedStoreItemPurchase( itemPurchased.uid );
					}
				}
			}

			//Notify the payment system that the purchase was successful regardless, otherwise the player will be stuck trying to purchase the item again
			int retryCount = 10000;
			dynamicController.consumeItem( GetValidateCallback( itemPurchased, transactionID, sku, payload, retryCount ), sku, payload );

			return PurchaseProcessingResult.Complete;
		}


		Action<HttpError, bool> GetValidateCallback( ShopItemDef itemDef, string transactionID, string productID, string payload, int retriesRemaining ){
		    return (HttpError error, bool valid) =>
			{
				if (valid){
					//Receipt validated, complete other actions
					if( itemDef != null ){
						AnalyticsManager.singleton.BuyItem(itemDef);
						AnalyticsManager.singleton.PurchaseComplete( GetStoreItem( itemDef.uid.ToString() ), transactionID );
					}
				}else{
					//Receipt invalid, or invalid response from servers, retry

					bool leftOverPayment = !(error is InvalidRequestError);
					bool retry = retriesRemaining > 0;

					if( leftOverPayment && retry ){
						//Attempt to consume the item again
						dynamicController.consumeItem( GetValidateCallback( itemDef, transactionID, productID, payload, retriesRemaining-1 ), productID, payload );
					}else{
						bool hacked = error is InvalidRequestError && (error as InvalidRequestError).Type == invalid;
						//This is a hack protection for receipts faking responses from the store, or from the store not receiving payment
						if( hacked ){
							PlayerProfile.Instance.HackingDetected( PlayerProfile.HackingType.IAP );
						}
					}
				}

			};
		}

		//Called when store could not purchase item
		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
			Debug.Log( string.Format( "OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason ) );

			if( _purchaseCallbacks.Count > 0 ){
				if( failureReason == PurchaseFailureReason.UserCancelled ){
					_purchaseCallbacks[0](false, "Cancelled");
					new MobileNativeMessage("Notice", "Cancelled");
				}else{
					_purchaseCallbacks[0](false, "Something went wrong.");
					new MobileNativeMessage("Notice", "Something went wrong.");
				}
				_purchaseCallbacks.RemoveAt(0);
			}
		}

		IDynamicStoreController GetStoreController(){
			return new AndroidStoreController();
		}
	}
}
