/*
 * Provides static UI helpers that write a catalog item's description according to its item class,
 * instantiate children with a reset local transform, and play one-shot sounds on whichever
 * AudioListener is usable. They also build localized descriptions that include sell prices from
 * game configs. The audio source and listener are cached in static fields between calls.
 */
using System;
using Core;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public static class UIHelper
    {
        /// <summary>
        /// Reused while it sits on the current listener's object, and replaced once the listener
        /// moves elsewhere.
        /// </summary>
        private static AudioSource audioSource;

        private static AudioListener audioListener;

        public static void SetItemDescription(CatalogItem catalogItem, Text targetText)
        {
            string itemClass = catalogItem.ItemClass;
            string itemId = catalogItem.ItemId;
            var taxon = new PlayFabItemInfoParcer.ItemInfo(catalogItem);
            // A bundle with no class of its own is described by its first bundled item. If the
            // bundle has no such item, the null class falls through to the default case.
            if (string.IsNullOrEmpty(catalogItem.ItemClass) && catalogItem.IsBundle())
            {
                var firstItem = catalogItem.GetFirstBundledItem();
                if (firstItem != null)
                {
                    itemClass = firstItem.ItemClass;
                    itemId = firstItem.ItemId;
                    taxon = new PlayFabItemInfoParcer.ItemInfo(firstItem);
                }
            }
             
            string description;
            switch (itemClass)
            {
                case "character":
                    // Characters show their localized name, looked up by a key from the UI config.
                    description =Localization.Get(SharedSingletons.ConfigsContainer.UIConfig.Characters.GetNameLocalizationKey(itemId), true);
                    break;

                case "clothes":
                    description = taxon.DescriptionShort ?? "";
                    break;

                case "currency":
                    // Currency shows the raw CustomData string unchanged.
                    description = catalogItem.CustomData;
                    break;
                
                case "premium":
                    // For a Title of "30", the text is "30" followed by the localized common_days
                    // string.
                    description = $"{taxon.Title} {Localization.Get("common_days", true)}";
                    break;

                case "PersonalChip":
                    description = taxon.CardTitle + " " + taxon.DescriptionShort;
                    break;

                case "GunPerk":
                    description = taxon.DescriptionShort ?? "";
                    break;

                case "ConsumItem":
                    description = taxon.CardTitle ?? "";
                    break;

                case "Miner":
                    description = taxon.DescriptionShort ?? "";
                    break;

                default:
                    description = taxon.CardTitle ?? "";
                    break;
            }

            // Re-enabled in case the text was hidden earlier.
            targetText.enabled = true;
            targetText.text    = description;
        }

        /// <summary>
        /// The clone is placed under the parent, and SetCommonAnchors resets its local position,
        /// rotation and scale so it sits at the parent's origin.
        /// </summary>
        public static GameObject AddChild(GameObject parent, GameObject childToAdd)
        {
            var model = UnityEngine.Object.Instantiate(childToAdd, parent.transform);
            model.SetCommonAnchors();

            return model;
        }

        public static GameObject AddChild(Transform parent, GameObject childToAdd)
        {
            var model = UnityEngine.Object.Instantiate(childToAdd, parent);
            model.SetCommonAnchors();

            return model;
        }

        public static GameObject AddFirstChild(GameObject parent, GameObject childToAdd)
        {
            var model = UnityEngine.Object.Instantiate(childToAdd, parent.transform);
            // Placing the clone first among its siblings puts it at the front of layout order.
            model.transform.SetAsFirstSibling();
            model.SetCommonAnchors();

            return model;
        }

        public static void PlayAudioClip(AudioClip audioClip)
        {
            if (audioClip == null)
            {
                UnityEngine.Debug.Log("AudioClip is null! Nothing to play");
                return;
            }

            // A new search runs when the cached listener is missing, destroyed, disabled or in an
            // inactive object. The first enabled, active listener found is taken.
            if (!audioListener || audioListener == null || !audioListener.enabled || !audioListener.gameObject.activeInHierarchy)
            {
                var listeners = UnityEngine.Object.FindObjectsOfType(typeof(AudioListener)) as AudioListener[];
                if (listeners != null)
                    foreach (var listener in listeners)
                    {
                        if (listener.enabled && listener.gameObject.activeInHierarchy)
                        {
                            audioListener = listener;
                            break;
                        }
                    }
            }

            if (audioListener == null)
            {
                Core.Debug.LogErrorUI("Don't find audio listener! Maybe find it by cameras?");
                return;
            }

            // The source is reused while it sits on the current listener's object; a listener
            // without one gets an AudioSource added to its object.
            if (!audioSource || audioSource.gameObject != audioListener.gameObject)
            {
                audioSource = audioListener.GetComponent<AudioSource>();
                if (audioSource == null)
                {
                    audioSource = audioListener.gameObject.AddComponent<AudioSource>();
                }
            }

            // Volume comes from VolumeCtrl.fxVolume. PlayOneShot lets overlapping clips play on
            // the one shared source.
            audioSource.PlayOneShot(audioClip, VolumeCtrl.fxVolume);
        }


        /// <summary>
        /// When the item has a sell config, the localized string is used as a format template, so a
        /// price of 150 with "Sells for {0}" gives "Sells for 150". Otherwise the plain localized
        /// string is returned.
        /// </summary>
        public static string GetInventoryItemDescription(string localizationKey, string itemId = null)
        {
            if (itemId != null)
            {
                var sellPrice = GetSellableItemBuyPrice(itemId);
                
                if (sellPrice != null)
                {
                    return string.Format(Localization.Get(localizationKey, true), sellPrice.Value);
                }
            }
            
            return Localization.Get(localizationKey, true);
        }

        /// <summary>
        /// Returns null when there is no id, no config, or no SellObjectAspectConfig on the config.
        /// </summary>
        public static int? GetSellableItemBuyPrice(string itemId)
        {
            if (itemId != null)
            {
                var config = SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(itemId);
                var sellObjectAspectConfig = config?.TryGetAspectConfig<SellObjectAspectConfig>();
                
                if (sellObjectAspectConfig != null)
                {
                    // The cast truncates, so a base value of 99.9 gives 99.
                    return (int)sellObjectAspectConfig.BuyPrice.BaseValue;
                }
            }

            return null;
        }

        /// <summary>
        /// Looks the id up in the "chests" catalog. If the item's custom data has an "info" object
        /// holding both cardTitle and descShot, both localized strings are joined with a space.
        /// Otherwise the id itself is localized as a key.
        /// </summary>
        public static string GetDescription(string itemId)
        {
            var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem("chests", itemId);
            var customData = catalogItem.GetCustomData();
            if (customData != null && customData.ContainsKey("info"))
            {
                var info = customData["info"] as PlayFab.Json.JsonObject;
                if (info.ContainsKey("cardTitle") 
                    && info.ContainsKey("descShot"))
                {
                    return Localization.Get(info["cardTitle"] as string, true) +
                           " " + Localization.Get(info["descShot"] as string, true);
                }
            }
            
            return Localization.Get(itemId, true);
        }
    }
}
