/*
 * Wraps Unity IAP for the game's PlayFab catalog. Initialize registers each catalog item whose id
 * carries the purchasable prefix as a consumable product and starts Unity IAP with this object as
 * listener; OnInitialized then stores the controller and extension provider in static fields that
 * the static queries and PurchaseItem depend on. Purchase outcomes go out through
 * OnPurchaseActionCallback: ProcessPurchase sends true with the parsed receipt, while an unready
 * store, an unavailable product or a store failure sends false with only the item id.
 */
using System;

using UnityEngine;
using UnityEngine.Purchasing;

using PlayFab;
using PlayFab.Json;
using PlayFab.ClientModels;
using SolleTia.BackEnd;


namespace Network.Purchases
{
	public class PurchaseModule : IStoreListener
	{
		public const string REAL_MONEY_CODE = "RM";

		/// <summary>
		/// Raised from OnInitialized once Unity IAP has finished starting.
		/// </summary>
		public static Action OnInitializeCallback;

		private static IStoreController storeController;
		private static IExtensionProvider storeExtensionProvider;


		public static bool IsInitialized
		{
			// Both fields are set only in OnInitialized, so this stays false until that callback
			// arrives and after OnInitializeFailed.
			get { return storeController != null && storeExtensionProvider != null; }
		}

		public static bool IsPurchaserReady
		{
			get { return IsInitialized && IsCorrectPlatform; }
		}

		public static bool IsCorrectPlatform
		{
			get { return (Application.platform == RuntimePlatform.IPhonePlayer ||
						  Application.platform == RuntimePlatform.OSXPlayer ||
						  Application.platform == RuntimePlatform.Android);
			}
		}


		public static Product GetProduct(string productId)
		{
			if(IsPurchaserReady)
				return storeController.products.WithID(productId);

			return null;
		}

		public static string PurchasableItemPrefix()
		{
			return PlayFabCatalogsCtrl.PURCHASE_ITEM_ID_PATTERN;
		}

		public static bool IsPurchasableItem(string productId)
		{
			return productId.StartsWith(PurchasableItemPrefix());
		}

		public static string GetProductLocalizedInfo(string productId)
		{
			if(IsPurchaserReady)
			{
				Product product = storeController.products.WithID(productId);
				if(product != null && product.availableToPurchase)
				{
					return product.metadata.localizedPriceString;
				}
			}

			// An empty string is returned when the store is not ready or the product cannot be
			// bought.
			return "";
		}


		#region CloudScript interaction

		[Serializable]
		public struct PurchaseResult
		{
			public string ItemId;
			public string ReceiptJson;
			public string Signature;
			public string Payload;

			/// <summary>
			/// Resolved from catalog "5" on every access and left out of JSON, so only the four
			/// string fields are serialized.
			/// </summary>
			[Newtonsoft.Json.JsonIgnore]
			public CatalogItem Item
			{
				get{ return PlayFabCatalogsCtrl.GetCatalogItem("5", ItemId); }
			}
		}

		public Action<bool,PurchaseResult> OnPurchaseActionCallback;

		#endregion


		#region PlayFabAPI

		public void Initialize()
		{
			// Calls after a successful start return early; a call made before OnInitialized
			// arrives starts initialization again.
			if(IsInitialized)
				return;

			ConfigurationBuilder builder = 
				ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			var catalogItems = PlayFabCatalogsCtrl.GetCatalog("5");
			foreach(var item in catalogItems)
			{
				if(IsPurchasableItem(item.ItemId))
					builder.AddProduct(item.ItemId, ProductType.Consumable);
			}

			UnityPurchasing.Initialize(this, builder);
		}

		public void RestorePurchases()
		{
			if(!IsInitialized)
				return;

			// Restoring is attempted only on Apple platforms; elsewhere the call does nothing.
			if(Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.OSXPlayer ){

				storeExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions((result) => {
				});
			}
		}

		public void PurchaseItem(CatalogItem item)
		{
			if(IsPurchaserReady)
			{
				Product product = storeController.products.WithID(item.ItemId);

				if(product != null && product.availableToPurchase)
				{
					storeController.InitiatePurchase(product);
					return;
				}
			}

			// Reached when the store is not ready or the product is missing or unavailable.
			if(OnPurchaseActionCallback != null)
				OnPurchaseActionCallback(false, new PurchaseResult(){ItemId = item.ItemId});
		}

		#endregion


		#region IStoreListener

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			storeController = controller;
			storeExtensionProvider = extensions;

			if(OnInitializeCallback != null)
				OnInitializeCallback();
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
            Core.Debug.LogError("OnInitializeFailed InitializationFailureReason:" + error);
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
            // The receipt's raw Payload is kept for iOS validation, while the json and signature
            // parts used for Google Play are parsed out of Payload.
            ReceiptData rd = PlayFabSimpleJson.DeserializeObject<ReceiptData>(args.purchasedProduct.receipt);

			var purchaseResult = new PurchaseResult()
			{
				ItemId = args.purchasedProduct.definition.storeSpecificId,

				Payload = rd.Payload,
				ReceiptJson = (string)rd.payload.json,
				Signature = (string)rd.payload.signature
			};

			if(OnPurchaseActionCallback != null)
				OnPurchaseActionCallback(true, purchaseResult);

			// Complete tells Unity IAP the purchase is finished, so it is not delivered again and
			// the callback receiver holds the only record of it.
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
            // The store-specific id is mapped back through catalog "5" to the catalog item id
            // reported to the callback.
            var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem("5", product.definition.storeSpecificId);
			if(OnPurchaseActionCallback != null)
				OnPurchaseActionCallback(false, new PurchaseResult(){ItemId = catalogItem.ItemId});
		}

		[Serializable]
		public class ReceiptData
		{
			public string Payload;
			
			[Serializable]
			public class PayloadData
			{
				public object json;
				public object signature;
			}

			/// <summary>
			/// Parsed from Payload on every access rather than stored.
			/// </summary>
			public PayloadData payload
			{
				get
				{ 
					return PlayFabSimpleJson.DeserializeObject<PayloadData>(Payload); 
				}
			}
		}
		#endregion
	}
}
