/*
 * Fills an offer panel with one big and up to two small item views, built from PlayFab catalog
 * items or gameplay item infos. Each slot is marked Filled, so later small-slot calls take the
 * next free one. Every fill creates a view under the slot's holder, moves it to the first sibling,
 * and writes the slot's description text. A character catalog item keeps its render-texture
 * creator so OnDestroy can release it. OffersParseHelper reads typed values from PlayFab JSON
 * objects, including one level of dotted keys, and falls back to a default when a key is absent or
 * parsing throws.
 */
using System;
using PlayFab.ClientModels;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;
using UI.Buttons;

namespace UI.UGUI
{
    public class OfferSlot : MonoBehaviour
    {
        [SerializeField] private OfferSlotData bigSlot;
        [SerializeField] private OfferSlotData smallSlot1;
        [SerializeField] private OfferSlotData smallSlot2;
        [SerializeField] private OfferSlotData inventoryItemSlot;
        [SerializeField] private GameObject separatorLine;
        [SerializeField] private Vector2 characterScale;

        /// <summary>
        /// The offer counts as full when the big slot is used or both small slots are used;
        /// inventoryItemSlot is not considered.
        /// </summary>
        public bool Filled => bigSlot.Filled || (smallSlot1.Filled && smallSlot2.Filled);

        private CharacterRenderTextureCreator characterRenderTextureCreator;

        public void SetItemInfoIntoBigSlot(CatalogItem catalogItem)
        {
            SetItemInfoIntoSlot(bigSlot, catalogItem);
            separatorLine.SetActive(false);
        }

        /// <summary>
        /// Unlike the catalog overload, this one fills inventoryItemSlot rather than bigSlot.
        /// </summary>
        public void SetItemInfoIntoBigSlot(GameplayItemInfo itemInfo)
        {
            SetItemInfoIntoSlot(inventoryItemSlot, itemInfo);
            separatorLine.SetActive(false);
        }

        public void SetItemInfoIntoSmallSlot(CatalogItem catalogItem)
        {
            separatorLine.SetActive(false);
            if (catalogItem == null)
            {
                Debug.LogError($"Catalog item for creating offer view is null!");
                return;
            }

            // Small slots fill in order; once both are filled, further items are ignored without
            // any log.
            if (!smallSlot1.Filled)
            {
                SetItemInfoIntoSlot(smallSlot1, catalogItem);
            }
            else if (!smallSlot2.Filled)
            {
                SetItemInfoIntoSlot(smallSlot2, catalogItem);
            }
        }
        
        public void SetItemInfoIntoSmallSlot(GameplayItemInfo itemInfo)
        {
            separatorLine.SetActive(false);
            if (itemInfo == null)
            {
                Debug.LogError($"itemInfo for creating offer view is null!");
                return;
            }

            if (!smallSlot1.Filled)
            {
                SetItemInfoIntoSlot(smallSlot1, itemInfo);
            }
            else if (!smallSlot2.Filled)
            {
                SetItemInfoIntoSlot(smallSlot2, itemInfo);
            }
        }

        private void SetItemInfoIntoSlot(OfferSlotData targetSlot, CatalogItem catalogItem)
        {
            var itemView = UIFactory.CreateItem(catalogItem, targetSlot.IconHolder, UIFactory.GraphicType.Offers);
            if (itemView)
            {
                // Making the view the first child draws it behind the slot's other children.
                itemView.transform.SetAsFirstSibling();
                itemView.CenterGlow();
                if (catalogItem.IsCharacter())
                {
                    // Only the most recently created character view's creator is kept for release
                    // in OnDestroy.
                    characterRenderTextureCreator = itemView.GetComponent<CharacterRenderTextureCreator>();
                    targetSlot.IconHolder.GetComponent<RectTransform>().localScale = characterScale;
                }
            }

            UIHelper.SetItemDescription(catalogItem, targetSlot.ItemDescription);
            // The slot is marked filled even when UIFactory returned no view.
            targetSlot.Filled = true;
        }

        private void SetItemInfoIntoSlot(OfferSlotData targetSlot, GameplayItemInfo itemInfo)
        {
            // A slot's dedicated holder for non-catalog items takes precedence over the shared
            // IconHolder.
            var parentGO = targetSlot.SpecialIconHolderForNotPlayfabItem != null ? targetSlot.SpecialIconHolderForNotPlayfabItem : targetSlot.IconHolder;
            var itemView = UIFactory.Buttons.CreateButton(new ButtonCreationSettings(ButtonCreationType.SimplePreview, itemInfo.itemId), parentGO);
            if (itemView != null)
            {
                itemView.transform.SetAsFirstSibling();
                var glow = itemView.transform?.Find("glow")?.GetComponent<RectTransform>();
                if (glow != null)
                {
                    // Re-centres the preview button's glow child when one exists.
                    glow.anchoredPosition = Vector2.zero;
                }
            }

            SetItemDescription(itemInfo, targetSlot.ItemDescription);

            targetSlot.Filled = true;
        }

        private void SetItemDescription(GameplayItemInfo itemInfo, Text targetText)
        {
            targetText.enabled = true;
            targetText.text = itemInfo.GetItemTitle();
        }

        void OnDestroy()
        {
            characterRenderTextureCreator?.Release();
        }
    }

    [Serializable]
    public class OfferSlotData
    {
        [SerializeField] public GameObject IconHolder;
        [SerializeField] public GameObject SpecialIconHolderForNotPlayfabItem;
        [SerializeField] public Text ItemDescription;

        [HideInInspector] public bool Filled;
    }
    
    public static class OffersParseHelper
{
    /// <summary>
    /// Looks up the literal key first, then treats it as a dotted path one level deep. For example,
    /// "offer.price" with no such literal key reads json["offer"] as a JsonObject and then its
    /// "price". Segments beyond the second are ignored, and a null json returns def.
    /// </summary>
    public static T ArrGet<T>(this PlayFab.Json.JsonObject json, string key, T def = default)
    {
        if (json == null) return def;
        
        if (json.ContainsKey(key))
            return GetValueFromJsonByType(json, key, def);
        
        var subKeys = key.Split('.');
        if (subKeys.Length >= 2)
        {
            if (json.ContainsKey(subKeys[0]))
            {
                var subKeyValue = json[subKeys[0]] as PlayFab.Json.JsonObject;
                if (subKeyValue != null)
                {
                    return GetValueFromJsonByType(subKeyValue, subKeys[1], def);
                }
            }
        }
        
        return def;
    }

    private static T GetValueFromJsonByType<T>(PlayFab.Json.JsonObject json, string key, T def = default)
    {
        try
        {
            if (!json.ContainsKey(key))
                return def;
            
            // Known types are parsed from either a string or the value's ToString. Any parse or
            // cast exception is caught and logged, and def is returned.
            if (typeof(T) == typeof(bool))
                return (T) GetBool(json, key);

            if (typeof(T) == typeof(string[]))
                return (T) GetStringArray(json, key);

            if (typeof(T) == typeof(int))
                return (T) GetInt(json, key);

            if (typeof(T) == typeof(float))
                return (T) GetFloat(json, key);

            if (typeof(T) == typeof(DateTime?))
                return (T) GetDateTime(json, key);

            // Other types are cast directly, so a mismatched type ends in the catch and yields
            // def.
            return (T) json[key];
        }
        catch (Exception e)
        {
            Core.Debug.LogError($"Error while json parse {e.Message}");
        }

        return def;
    }

    private static object GetBool(PlayFab.Json.JsonObject json, string key)
    {
        // bool.Parse ignores case, so a string "true" and a boxed JSON true, whose ToString is
        // "True", both parse.
        return bool.Parse(json[key] as string ?? json[key].ToString());
    }
    private static object GetStringArray(PlayFab.Json.JsonObject json, string key)
    {
        // Array elements that are not strings become null. If the value is not a JsonArray, the
        // null dereference lands in the caller's catch.
        PlayFab.Json.JsonArray boundResourceKeys = json[key] as PlayFab.Json.JsonArray;
        string[] array = new string[boundResourceKeys.Count];

        for (int i = 0; i < boundResourceKeys.Count; i++)
        {
            string item = boundResourceKeys[i] as string;
            array[i] = item;
        }

        return array;
    }
    private static object GetInt(PlayFab.Json.JsonObject json, string key)
    {
        return int.Parse(json[key] as string ?? json[key].ToString());
    }
    private static object GetFloat(PlayFab.Json.JsonObject json, string key)
    {
        // Commas become dots before invariant parsing, so "1,5" gives 1.5, but "1,000.5" becomes
        // "1.000.5" and fails, yielding def.
        return float.Parse(((json[key] as string) ?? json[key].ToString()).Replace(",", "."),
            System.Globalization.CultureInfo.InvariantCulture);
    }
    private static object GetLong(PlayFab.Json.JsonObject json, string key)
    {
        return long.Parse(json[key] as string ?? json[key].ToString());
    }
    private static object GetDateTime(PlayFab.Json.JsonObject json, string key)
    {
        // The number is parsed as a long millisecond count and converted by PlayFabUtilities. The
        // caller then unboxes the resulting DateTime as DateTime?.
        return PlayFabUtilities.ToDateTimeFromJavaMilliseconds((long)GetLong(json, key));
    }
}
}
