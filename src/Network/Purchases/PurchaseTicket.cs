/*
 * Serializable record of one purchase flow: an id, creation time, type, the process that currently
 * owns it and per-stage data, with IsPurchasedAndValidated telling whether every stage the ticket
 * needs has completed.
 */
using System;
using Network.Logins;

namespace Network.Purchases
{
	[Serializable]
	public struct PurchaseTicket
	{
		public string TicketId;
		public DateTime CreationTime;

		public TicketType Type;
		public ProcessOwner CurrentOwner;

		public Network.Purchases.TicketData.PurchaseTicketExternalData ExternalData;

		/// <summary>
		/// New tickets get a fresh id and UTC creation time and start out Free.
		/// </summary>
		public PurchaseTicket(TicketType type)
		{
			TicketId = DeviceHelper.GenerateGuidSmart();
			CreationTime = DateTime.UtcNow;
			Type = type;
			CurrentOwner = ProcessOwner.Free;
			ExternalData = new Network.Purchases.TicketData.PurchaseTicketExternalData();
		}

		[Newtonsoft.Json.JsonIgnore]
		public bool IsPurchasedAndValidated
		{
			get
			{
				// A stage counts only when its flag says the ticket needs it, so a ticket with
				// neither flag set is treated as done.
				return (!ExternalData.PurchaserData.IsPurchaseItem || (ExternalData.PurchaserData.IsCompleted && ExternalData.PlayfabValidateData.IsCompleted)) &&
					(!ExternalData.PurchasableItemData.IsPurchasableItem || ExternalData.PurchasableItemData.IsCompleted);
			}
		}

		[Serializable]
		public enum ProcessOwner
		{
			Free = 0,
			FreeWithError = 1,

			Private = 10,

			Purchaser = 20,
			PlayFabValidator = 30,

			PurchasableItemExchange = 40,
			OffersPurchaseManager = 50
		}

		[Serializable]
		public enum TicketType
		{
			Unknown = 0,
			Shop = 10,
			Character = 20,
			Miner = 30,
			Equipment = 40,
			Offer = 50
		}
	}
}
