/*
 * Keeps the current player's purchase tickets in a static list and persists them to PlayerPrefs as
 * JSON, under one key that holds a record per player. OnLogIn saves and clears the previous
 * player's tickets, then loads the new player's. Adding, updating and closing need a logged-in id
 * and rewrite the store each time. Each save merges the current record with the others and prunes
 * them: tickets past the age limit go, each player keeps at most the three youngest, and players
 * with no tickets are removed. Queries filter by owner or type and return copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Newtonsoft.Json;
using SolleTia.BackEnd;
using UnityEngine;
using Debug = Core.Debug;

namespace Network.Purchases
{
    public static class PurchaseTicketsContainer
    {
        private const int TICKET_LIVE_TIME_IN_DAYS = 7;
        private const int TICKET_COUNT_FOR_ONE_USER = 3;
        private const int TICKET_SERIALIZE_MAX_LENGTH = 4000;

        /// <summary>
        /// Holds the tickets of the logged-in player only. Load replaces this list with the
        /// deserialized one, and OnLogOut clears it.
        /// </summary>
        private static List<PurchaseTicket> tickets = new List<PurchaseTicket>();
        private static string currentPlayFabId;

        public static bool HasFreeTickets => HasTickets(PurchaseTicket.ProcessOwner.Free);

        public static bool ExistOfferTicketWithId(string offerId)
        {
            if (string.IsNullOrEmpty(offerId)) return false;
            foreach (var ticket in tickets)
            {
                if (ticket.Type != PurchaseTicket.TicketType.Offer) continue;
                if (ticket.ExternalData.PurchasableOfferData?.OfferInfo.Id == offerId) return true;
            }

            return false;
        }

        public static void OnLogIn(string playFabId)
        {
            // OnLogOut first saves the previous player's tickets and clears the list, so a player
            // with no saved record starts with none.
            OnLogOut();
            currentPlayFabId = playFabId;
            Load();
        }

        public static void OnLogOut()
        {
            if (!string.IsNullOrEmpty(currentPlayFabId))
            {
                Save();
            }

            currentPlayFabId = null;
            tickets.Clear();
        }

        /// <summary>
        /// Each change method requires a login, matches by TicketId and rewrites the whole store. A
        /// duplicate id is rejected and logged.
        /// </summary>
        public static bool AddTicket(PurchaseTicket ticket)
        {
            if (!CheckLogin()) return false;

            if (tickets.FindIndex(x => x.TicketId == ticket.TicketId) < 0)
            {
                tickets.Add(ticket);
                Save();
                return true;
            }

            Debug.LogError("This ticket already Added!");
            return false;
        }

        /// <summary>
        /// Callers change a ticket's fields and then call this to store and persist them. An
        /// unknown id is logged and nothing is saved.
        /// </summary>
        public static bool UpdateTicket(PurchaseTicket ticket)
        {
            if (!CheckLogin()) return false;

            var ticketIndex = tickets.FindIndex(x => x.TicketId == ticket.TicketId);

            if (ticketIndex >= 0)
            {
                tickets[ticketIndex] = ticket;
                Save();
                return true;
            }

            Debug.LogError("Can't update ticket. miss them!");
            return false;
        }

        public static bool CloseTicket(PurchaseTicket ticket)
        {
            if (!CheckLogin()) return false;

            var ticketIndex = tickets.FindIndex(x => x.TicketId == ticket.TicketId);

            if (ticketIndex >= 0)
            {
                tickets.RemoveAt(ticketIndex);
                Save();
                return true;
            }

            Debug.LogError("Can't remove ticket. miss them!");
            return false;
        }

        public static bool HasTickets()
        {
            return tickets != null && tickets.Count > 0;
        }

        public static bool HasTickets(PurchaseTicket.ProcessOwner processOwner)
        {
            return HasTickets() && tickets.FindIndex(t => t.CurrentOwner == processOwner) >= 0;
        }

        public static bool HasTickets(PurchaseTicket.TicketType type)
        {
            return HasTickets() && tickets.FindIndex(t => t.Type == type) >= 0;
        }

        public static PurchaseTicket? GeTicket(string ticketId)
        {
            return tickets.FirstOrDefault(t => t.TicketId == ticketId);
        }

        /// <summary>
        /// Returns a new list, so callers may add or close tickets while iterating over the result.
        /// </summary>
        public static List<PurchaseTicket> GeTickets(PurchaseTicket.TicketType ticketType)
        {
            return new List<PurchaseTicket>(tickets.Where(t => t.Type == ticketType));
        }

        public static List<PurchaseTicket> GeTickets(PurchaseTicket.ProcessOwner processOwner)
        {
            return new List<PurchaseTicket>(tickets.Where(t => t.CurrentOwner == processOwner));
        }

        public static List<PurchaseTicket> GeTickets(PurchaseTicket.ProcessOwner[] processOwners)
        {
            return new List<PurchaseTicket>(tickets.Where(t => processOwners.Contains(t.CurrentOwner)));
        }

        #region Nested type: TicketsManagerData

        /// <summary>
        /// One player's record in the saved JSON, keyed by PlayFabId.
        /// </summary>
        [Serializable]
        private struct TicketsManagerData
        {
            public string PlayFabId;
            public List<PurchaseTicket> Tickets;
        }

        #endregion

        #region Save&Load&Validate

        /// <summary>
        /// Сохраняет данные пользователя в локальное хранилище.
        /// </summary>
        private static void Save()
        {
            if (!CheckLogin()) return;

            try
            {
                var dataForSave = GetDataForSave();

                // If the stored JSON cannot be read, GetUsersDate returns an empty list, so this
                // save keeps only the current player's record.
                var usersDataMap = GetUsersDate();
                var userDataIndex = usersDataMap.FindIndex(x => x.PlayFabId == currentPlayFabId);
                if (userDataIndex >= 0) usersDataMap[userDataIndex] = dataForSave;
                else usersDataMap.Add(dataForSave);

                // Pruning acts on the data being written, not on the in-memory list, which can
                // hold more than three tickets until the next Load.
                ValidateAndClearUserDate(usersDataMap);
                var json = JsonConvert.SerializeObject(usersDataMap);
                PlayerPrefs.SetString("PurchaseTickets", json);
                PlayerPrefs.Save();
            }
            catch (Exception exception)
            {
                Debug.LogError(string.Format("Error when save tickets: {0}", exception));
            }
        }

        /// <summary>
        /// Создает данные для сериализации и сохранения
        /// </summary>
        private static TicketsManagerData GetDataForSave()
        {
            // Tickets whose JSON exceeds 4000 characters, or that fail to serialize, are logged
            // and left out of the save, but they stay in memory.
            var dataForSave = new TicketsManagerData {PlayFabId = currentPlayFabId, Tickets = new List<PurchaseTicket>()};
            foreach (var ticket in tickets)
            {
                try
                {
                    var sTicket = JsonConvert.SerializeObject(ticket);
                    if (sTicket.Length > TICKET_SERIALIZE_MAX_LENGTH)
                    {
                        Debug.LogError(string.Format("We has weri BIG_DIG_STRING! for ticket! length: {0}", sTicket.Length));
                        continue;
                    }

                    dataForSave.Tickets.Add(ticket);
                }
                catch (Exception exception)
                {
                    Debug.LogError(string.Format("Error when GetDataForSave: {0}", exception));
                }
            }

            return dataForSave;
        }

        /// <summary>
        /// Получает нужную дату пользователя из локального хранилища.
        /// </summary>
        private static List<TicketsManagerData> GetUsersDate()
        {
            try
            {
                var json = PlayerPrefs.GetString("PurchaseTickets", null);
                var data = string.IsNullOrEmpty(json) ? new List<TicketsManagerData>() : JsonConvert.DeserializeObject<List<TicketsManagerData>>(json);
                return data;
            }
            catch (Exception exception)
            {
                Debug.LogError(string.Format("Error when GetValidatedUsersDate: {0}", exception));
            }

            return new List<TicketsManagerData>();
        }

        /// <summary>
        /// Короче если все протухло - удаляем.
        /// Если количество превышает лимит - грохаем самыйе дальний, пока не село в норму.
        /// </summary>
        private static void ValidateAndClearUserDate(List<TicketsManagerData> savedList)
        {
            try
            {
                // TicketsManagerData is a struct, but its Tickets list is shared by reference, so
                // removals through savedList[userIndex].Tickets change the data that gets saved.
                for (int userIndex = 0; userIndex < savedList.Count; userIndex++)
                {
                    for (int index = 0; index < savedList[userIndex].Tickets.Count; index++)
                    {
                        var ticket = savedList[userIndex].Tickets[index];
                        // Age is compared in whole days, so a ticket must be more than 7 full days
                        // old: a ticket aged 7 days 23 hours is kept.
                        if ((DateTime.UtcNow - ticket.CreationTime).Days > TICKET_LIVE_TIME_IN_DAYS)
                        {
                            savedList[userIndex].Tickets.RemoveAt(index);
                            // Steps back so the ticket that moved into this index is checked too.
                            index--;
                        }
                    }

                    // While a player has more than three tickets, removes the one with the largest
                    // age; on ties the earliest index stays the candidate. A player with five
                    // tickets loses the two oldest.
                    while (savedList[userIndex].Tickets.Count > TICKET_COUNT_FOR_ONE_USER)
                    {
                        var deleteIndex = 0;
                        var oldTs = DateTime.UtcNow - savedList[userIndex].Tickets[deleteIndex].CreationTime;
                        var tempTs = TimeSpan.Zero;
                        for (int index = 1; index < savedList[userIndex].Tickets.Count; index++)
                        {
                            tempTs = DateTime.UtcNow - savedList[userIndex].Tickets[index].CreationTime;
                            if (tempTs <= oldTs) continue;
                            oldTs = tempTs;
                            deleteIndex = index;
                        }

                        savedList[userIndex].Tickets.RemoveAt(deleteIndex);
                    }

                    if (savedList[userIndex].Tickets.Count <= 0)
                    {
                        // Players left with no tickets are dropped, and the index steps back to
                        // visit the record that shifted down.
                        savedList.RemoveAt(userIndex);
                        userIndex--;
                    }
                }
            }
            catch (Exception exception)
            {
                // On an exception, the list is saved as far as it was pruned.
                Debug.LogError(string.Format("Error when GetValidatedUsersDate: {0}", exception));
            }
        }

        /// <summary>
        /// Загружает данные о тикетах.
        /// </summary>
        private static void Load()
        {
            if (!CheckLogin()) return;

            try
            {
                // A missing key or an empty string yields an empty store. A player with no record
                // keeps the empty list left by OnLogIn.
                var json = PlayerPrefs.GetString("PurchaseTickets", null);
                var usersDataMap = string.IsNullOrEmpty(json) ? new List<TicketsManagerData>() : JsonConvert.DeserializeObject<List<TicketsManagerData>>(json);
                var userDataIndex = usersDataMap.FindIndex(x => x.PlayFabId == currentPlayFabId);
                if (userDataIndex >= 0) tickets = usersDataMap[userDataIndex].Tickets;
            }
            catch (Exception exception)
            {
                Debug.LogError(string.Format("Error when load tickets: {0}", exception));
            }
        }

        private static bool CheckLogin()
        {
            if (string.IsNullOrEmpty(currentPlayFabId))
            {
                Debug.LogError("Skip Ticket's operation for null PlayFabId!");
                return false;
            }

            return true;
        }

        #endregion
    }
}
