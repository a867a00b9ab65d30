/*
 * Polled through Update, this picks purchase tickets whose purchase step has finished and sends
 * their receipts to PlayFab for validation on Apple or Android platforms. A set of ticket ids
 * marks requests in flight so repeated polling does not resend them. A successful reply refreshes
 * user info and inventory, marks the ticket validated, returns it as Free and records purchase
 * statistics plus a CloudScript call. An error either releases the ticket for another try or parks
 * it as FreeWithError, depending on the error code.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using SolleTia.BackEnd;


namespace Network.Purchases
{
	public class PlayFabInAppValidator
	{
		private const int CloudScriptRevision = 847;

		public void Update()
		{
			if(!PurchaseTicketsContainer.HasTickets())
				return;

			IEnumerable<PurchaseTicket> tickets = PurchaseTicketsContainer.GeTickets(myProcessOwners);
			foreach(var ticket in tickets)
			{
				if(TicketReadyForValidation(ticket))
					StartValidation(ticket);
			}
		}

		/// <summary>
		/// Tickets are considered only while free or already held by this validator; FreeWithError
		/// is not listed, so failed tickets stop being picked.
		/// </summary>
		private readonly PurchaseTicket.ProcessOwner[] myProcessOwners = 
		{
			PurchaseTicket.ProcessOwner.Free,
			PurchaseTicket.ProcessOwner.PlayFabValidator
		};

		/// <summary>
		/// Ids of tickets whose validation request is still waiting for its callback.
		/// </summary>
		private readonly HashSet<string> ticketsInProgress = new HashSet<string>();

		private bool TicketReadyForValidation(PurchaseTicket ticket)
		{
			if(!myProcessOwners.Contains(ticket.CurrentOwner))
				return false;

			if(ticket.ExternalData.PlayfabValidateData.IsCompleted)
				return false;

			if(!ticket.ExternalData.PurchaserData.IsCompleted)
				return false;

			if(ticketsInProgress.Contains(ticket.TicketId))
				return false;

			return true;
		}

		private void StartValidation(PurchaseTicket ticket)
		{
			// The id is marked in progress before the request so later Update calls skip it; on
			// any other platform nothing is sent and the ticket is checked again on the next poll.
			if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
			{
				ticketsInProgress.Add(ticket.TicketId);
				ValidateIOSReceipt(ticket);
				return;
			}

			if(Application.platform == RuntimePlatform.Android)
			{
				ticketsInProgress.Add(ticket.TicketId);
				ValidateGooglePlayPurchase(ticket);
				return;
			}
		}

		/// <summary>
		/// PurchaseTicket is a struct, so these edits change this method's own copy and reach the
		/// container only through UpdateTicket.
		/// </summary>
		private void CompleteValidation(PurchaseTicket ticket)
		{
			ticketsInProgress.Remove(ticket.TicketId);
			ticket.ExternalData.PlayfabValidateData.IsCompleted = true;
			ticket.CurrentOwner = PurchaseTicket.ProcessOwner.Free;

			PurchaseTicketsContainer.UpdateTicket(ticket);
		}

		/// <summary>
		/// Only clears the in-progress mark, leaving the ticket eligible so the next Update retries
		/// validation.
		/// </summary>
		private void FaleValidation(PurchaseTicket ticket)
		{
			ticketsInProgress.Remove(ticket.TicketId);
		}

		/// <summary>
		/// Permanent failure: FreeWithError takes the ticket out of this validator's owners, so it
		/// is never picked here again.
		/// </summary>
		private void FaileTicket(PurchaseTicket ticket)
		{
			ticketsInProgress.Remove(ticket.TicketId);
			ticket.CurrentOwner = PurchaseTicket.ProcessOwner.FreeWithError;

			PurchaseTicketsContainer.UpdateTicket(ticket);
		}

		#region Validation

		private void ValidateIOSReceipt(PurchaseTicket ticket)
		{
			var result = ticket.ExternalData.PurchaserData.PurchaseResult;
			var item = result.Item;

			ValidateIOSReceiptRequest request = new ValidateIOSReceiptRequest()
			{
				ReceiptData = result.Payload,
				CurrencyCode = "USD",
				PurchasePrice = (int)item.VirtualCurrencyPrices[PurchaseModule.REAL_MONEY_CODE]
			};

			System.Action<ValidateIOSReceiptResult> resultCallback = (obj) =>
			{
				PlayFabUserInfoCtrl.UpdateUserInfo(null, true, true, false, false, false, false, false);
				PlayFabInventoryCtrl.UpdateInventory(null);

				CompleteValidation(ticket);

				SubmitPurchasedSuccess(item);
			};

			System.Action<PlayFabError> errorCallback = (error) =>
			{
				// Codes listed in IsBrakableError fail the ticket for good; any other error
				// releases it for another attempt.
				if(IsBrakableError(error))
					FaileTicket(ticket);
				else
					FaleValidation(ticket);

				StatisticCtrl.AddPurchaseFailEvent(GetProductNameShort(item.ItemId));
				PlayFabErrorCtrl.onError(error);
			};

			PlayFabClientAPI.ValidateIOSReceipt(request, resultCallback, errorCallback);
		}

		private void ValidateGooglePlayPurchase(PurchaseTicket ticket)
		{
			var result = ticket.ExternalData.PurchaserData.PurchaseResult;
			var item = result.Item;

			ValidateGooglePlayPurchaseRequest request = new ValidateGooglePlayPurchaseRequest()
			{
				ReceiptJson = result.ReceiptJson,
				Signature = result.Signature,
				CurrencyCode = "USD",
				PurchasePrice = item.VirtualCurrencyPrices[PurchaseModule.REAL_MONEY_CODE]
			};

			System.Action<ValidateGooglePlayPurchaseResult> resultCallback = (obj) =>
			{
				PlayFabUserInfoCtrl.UpdateUserInfo(null, true, true, false, false, false, false, false);
				PlayFabInventoryCtrl.UpdateInventory(null);

				CompleteValidation(ticket);

				SubmitPurchasedSuccess(item);
			};

			System.Action<PlayFabError> errorCallback = (error) =>
			{
				if(IsBrakableError(error))
					FaileTicket(ticket);
				else
					FaleValidation(ticket);

				StatisticCtrl.AddPurchaseFailEvent(GetProductNameShort(item.ItemId));
				PlayFabErrorCtrl.onError(error);
			};

			PlayFabClientAPI.ValidateGooglePlayPurchase(request, resultCallback, errorCallback);
		}

		private void SubmitPurchasedSuccess(CatalogItem item)
		{
			UnityEngine.Purchasing.Product product = PurchaseModule.GetProduct(item.ItemId);

			StatisticCtrl.AddPurchaseEvent(GetProductNameShort(item.ItemId));
			StatisticCtrl.SendPurchaseEvent(product);
			Core.Metrica.Metrica.ReportEventPurchase(item, product);

			// Catalog prices are kept in hundredths, so 499 becomes 4.99 for the CloudScript call.
			float price = item.VirtualCurrencyPrices[PurchaseModule.REAL_MONEY_CODE] / 100f;
			// Only errors are handled; no result callback is passed.
			PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest()
			{
				FunctionName = "buyedByRealNote",
				FunctionParameter = new{ RealMoneyPrice = price, ItemId = item.ItemId },
				SpecificRevision = CloudScriptRevision

			}, null, PlayFabErrorCtrl.onError);
		}

		private string GetProductNameShort(string itemId)
		{
			// Keeps the text after the last dot, e.g. an id a.b.gems becomes gems; an id with no
			// dot is returned whole.
			string[] productNameSplit = itemId.Split(".".ToCharArray());
			return productNameSplit[productNameSplit.Length-1];
		}

		private bool IsBrakableError(PlayFabError error)
		{
			// Any code outside this list is treated as a temporary failure.
			int code = (int)error.Error;
			if(	//Tiket damaged
				code == 1021 ||
				code == 1022 ||
				code == 1023 ||
				code == 1051 ||
				code == 1090 ||
				code == 1096 ||
				code == 1097 ||
				code == 1098 ||
				code == 1127 ||
				code == 1178 ||
				code == 1179 ||
				code == 1180 ||
				code == 1338 ||
				code == 1340  )
				return true;

			return false;
		}

		#endregion
	}
}
