/*
 * Builds interface objects as children of a given parent: catalog items, plain item ids,
 * currencies with an amount, and unlockable items. Awake stores the instance statically and
 * creates the shared ButtonsFactory, and OnDestroy releases both. Before Awake or after OnDestroy,
 * lookups that need them give null. Item prefabs come from FindPrefab, which tries the requested
 * graphic set, then the simple-sprite set, then the unlockable items container. Every creator ends
 * in Create.
 */
using System;
using Core;
using PlayFab.ClientModels;
using UI.Buttons;
using UI.Configs;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// Makes the interface's item graphics and buttons. Buttons come from the buttons factory,
    /// set up from buttonsFactoryConfig while the factory is alive. Item graphics are the prefab
    /// listed for the item id in the set of the requested graphic type, else in the simple-sprite
    /// set; characters use their lobby sprite, unlockable items their icon.
    /// </summary>
    public class UIFactory : MonoBehaviour
    {
        public enum GraphicType
        {
            SimpleSprite,
            ShopProduct,
            Workshop,
            CardContent,
            Banners,
            Offers
        }

        [Serializable]
        public struct ItemGraphic
        {
            public string itemId;
            public GameObject prefab;
        }

        [Serializable]
        public class GraphicSet
        {
            public GraphicType type;
            public ItemGraphic[] items = new ItemGraphic[0];
        }

        [SerializeField] private UIButtonsFactoryConfig buttonsFactoryConfig;
        [SerializeField] private GraphicSet[] graphicSets = new GraphicSet[0];
        [SerializeField] private ItemGraphic[] currencyGraphics = new ItemGraphic[0];

        private static UIFactory instance;

        public static ButtonsFactory Buttons { get; private set; }

        /// <summary>
        /// The graphic of a catalog item under parent, or null when it has none; callback gets the
        /// created object.
        /// </summary>
        public static GameObject CreateItem(CatalogItem catalogItem, GameObject parent, GraphicType type = GraphicType.SimpleSprite,
            Action<GameObject> callback = null)
        {
            if (catalogItem == null)
            {
                return null;
            }
            // Character items ignore the graphic sets and the type argument and use their lobby
            // sprite from the UI config.
            GameObject prefab = catalogItem.ItemClass == UGUIConstants.PlayFab.CHARACTER_ITEM_CLASS
                ? SharedSingletons.ConfigsContainer.UIConfig.Characters.GetLobbySprite(catalogItem.ItemId)
                : FindPrefab(catalogItem.ItemId, type);
            var created = Create(prefab, parent);
            // The callback runs only when an object was made.
            if (created != null)
            {
                callback?.Invoke(created);
            }
            return created;
        }

        public static GameObject CreateItem(string itemId, GameObject parent)
        {
            // The simple-sprite set is both the requested set and the fallback here, so only the
            // unlockable items are tried after it.
            return Create(FindPrefab(itemId, GraphicType.SimpleSprite), parent);
        }

        /// <summary>
        /// The currency's graphic; a text in it shows the amount.
        /// </summary>
        public static GameObject CreateCurrencyVisual(string currency, int amount, GameObject parent)
        {
            if (instance == null)
            {
                return null;
            }
            var created = Create(Find(instance.currencyGraphics, currency), parent);
            // The first Text among the created object's children gets the amount. A graphic
            // without a Text is still returned.
            var amountText = created != null ? created.GetComponentInChildren<Text>() : null;
            if (amountText != null)
            {
                amountText.text = amount.ToString();
            }
            return created;
        }

        public static GameObject CreateUnlockableItem(string itemId, GameObject parent)
        {
            return Buttons == null ? null : Create(Buttons.UnlockableItemsContainer.GetPrefab(itemId), parent);
        }

        private void Awake()
        {
            // A later instance replaces an earlier one. OnDestroy clears the statics only while
            // the destroyed object is still the current one.
            instance = this;
            Buttons = new ButtonsFactory();
            if (buttonsFactoryConfig != null)
            {
                Buttons.Initialize(buttonsFactoryConfig);
            }
        }

        private void OnDestroy()
        {
            if (instance != this)
            {
                return;
            }
            Buttons?.Release();
            Buttons = null;
            instance = null;
        }

        private static GameObject FindPrefab(string itemId, GraphicType type)
        {
            if (instance == null || string.IsNullOrEmpty(itemId))
            {
                return null;
            }
            GameObject prefab = null;
            GameObject simple = null;
            // One pass fills both candidates, and ?? keeps the earliest set that lists the id. For
            // example, asking Workshop for an id found only in SimpleSprite leaves prefab null and
            // simple found, so the simple one is used.
            foreach (var set in instance.graphicSets)
            {
                if (set.type == type)
                {
                    prefab = prefab ?? Find(set.items, itemId);
                }
                if (set.type == GraphicType.SimpleSprite)
                {
                    simple = simple ?? Find(set.items, itemId);
                }
            }
            if (prefab == null)
            {
                prefab = simple;
            }
            // Ids that the container maps to a gameplay type other than Any fall back to its
            // prefab.
            if (prefab == null && Buttons != null && Buttons.UnlockableItemsContainer.GetGameplayItemType(itemId) != GameplayItemType.Any)
            {
                prefab = Buttons.UnlockableItemsContainer.GetPrefab(itemId);
            }
            return prefab;
        }

        private static GameObject Find(ItemGraphic[] graphics, string itemId)
        {
            foreach (var graphic in graphics)
            {
                // This is an exact string match, and the first entry with the id wins.
                if (graphic.itemId == itemId)
                {
                    return graphic.prefab;
                }
            }
            return null;
        }

        private static GameObject Create(GameObject prefab, GameObject parent)
        {
            // A missing prefab or parent yields null instead of an object, which callers see as no
            // graphic.
            if (prefab == null || parent == null)
            {
                return null;
            }
            return UIHelper.AddChild(parent, prefab);
        }
    }
}
