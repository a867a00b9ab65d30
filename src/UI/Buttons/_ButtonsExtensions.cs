/*
 * Extension helpers that attach components to buttons and build lookup tables from config.
 * TryCreateComponent looks up a component prefab for the button's item type and lets it decline
 * the button. If it accepts, the prefab is cloned, placed in its target layer and registered.
 * TryCreateAddedComponent attaches a behaviour to the button's own object. Both log and swallow
 * any exception, so a failing component leaves the button without it instead of stopping creation.
 * The Cache methods clear and refill a dictionary: unlockable items keyed by id, each with an
 * icon, and UI components per gameplay type keyed by runtime type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UI.Configs;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

namespace UI.Buttons
{
    public static class _ButtonsExtensions
    {
        public static void TryCreateComponent<T>(this IUIButton uiButton) where T : UIComponentBase
        {
            try
            {
                UIComponentBase componentBase = UIFactory.Buttons.ComponentsContainer.GetUIComponent<T>(uiButton.Type);

                // A null result means no prefab is configured, and the component is skipped
                // without an error.
                if (componentBase == null)
                    return;

                if (componentBase.CanHaveComponent(uiButton) == false)
                    return;

                // The config prefab is cloned here; CanHaveComponent was asked on the prefab, not
                // on this clone.
                var component = UnityEngine.Object.Instantiate(componentBase);

                uiButton.LayersSetter.AddToLayer(component.transform, component.TargetLayer);
                uiButton.AddComponent(component);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        public static void TryCreateAddedComponent<T>(this IUIButton uiButton) where T : MonoBehaviour, IUIAddedComponent
        {
            try
            {
                var component = uiButton.gameObject.AddComponent<T>();

                // Init runs before registration, so the behaviour already knows its button when it
                // is added.
                component.Init(uiButton);

                uiButton.AddComponent(component);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        public static void CacheUnlockableItems(this Dictionary<string, UnlockableItemInfo> destinationDictionary,
                                                UnlockableItemsCategory[] categories)
        {
            // Missing inputs log an error and leave the dictionary untouched.
            if (destinationDictionary == null || categories == null || categories.Length == 0)
            {
                Core.Debug.LogErrorUI("Не получилось закешировать информацию об айтемах!");
                return;
            }

            // Clearing first means a repeated call rebuilds the table instead of merging into it.
            destinationDictionary.Clear();

            foreach (UnlockableItemsCategory category in categories)
            {
                foreach (UnlockableItemData itemData in category.ItemsData)
                {
                    // The first occurrence of an id wins; later items with the same id are
                    // ignored.
                    if (destinationDictionary.ContainsKey(itemData.Id) == false)
                    {
                        // An icon matches when its object name equals the item id. Otherwise the
                        // category's first icon is used, and if there is none, a new empty
                        // GameObject.
                        var icon = category.categoryIcons.FirstOrDefault(icon => icon.name == itemData.Id);

                        if (icon == null)
                        {
                            if (category.categoryIcons != null && category.categoryIcons.Length > 0)
                                icon = category.categoryIcons[0];
                            else
                                icon = new GameObject();
                        }

                        var itemInfo = new UnlockableItemInfo(itemData, category.Type, icon);

                        destinationDictionary.Add(itemInfo.Id, itemInfo);
                    }
                }
            }
        }


        public static void CacheUIComponents(
        this Dictionary<GameplayItemType, Dictionary<Type, UIComponentBase>> destinationDictionary,
        UIComponentsConfig componentsConfig)
        {
            if (destinationDictionary == null || componentsConfig == null)
            {
                Core.Debug.LogErrorUI("Не получилось закешировать информацию о компонентах!");
                return;
            }

            destinationDictionary.Clear();

            var defaultSet = componentsConfig.DefaultSet;

            foreach (var component in defaultSet.Components)
            {
                // Entries are keyed by each component's runtime type, so a subclass registers
                // under its own type. Default entries go in first, and each override set then
                // replaces entries with the same gameplay type and component type.
                AddToDictionary(destinationDictionary, defaultSet.GameplayType, component.GetType(), component);
            }


            foreach (ComponentsSet componentsSet in componentsConfig.OverrideSets)
            {
                // Override sets with no components are skipped.
                if (componentsSet.Components == null || componentsSet.Components.Length == 0)
                    continue;

                foreach (var component in componentsSet.Components)
                {
                    AddToDictionary(destinationDictionary, componentsSet.GameplayType, component.GetType(), component);
                }
            }
        }

        public static void CacheUIButtonsBases(this Dictionary<GameplayItemType, Dictionary<ButtonCreationType, UIButtonBase>> destinationDictionary,
        UIComponentsConfig componentsConfig)
        {
            if (destinationDictionary == null || componentsConfig == null)
            {
                Core.Debug.LogErrorUI("Не получилось закешировать информацию о базах кнопок!");
                return;
            }

            void ProcessComponentsSet(ComponentsSet set)
            {
                if (set.OverridesForCreationTypes == null || set.OverridesForCreationTypes.Length == 0)
                    return;

                foreach (ComponentSetOverride @override in set.OverridesForCreationTypes)
                {
                }
            }

            destinationDictionary.Clear();

            ProcessComponentsSet(componentsConfig.DefaultSet);

            foreach (ComponentsSet componentsSet in componentsConfig.OverrideSets)
            {
                ProcessComponentsSet(componentsSet);
            }
        }

        public static void CacheDefaulsUseAllows(this Dictionary<GameplayItemType, bool> destinationDictionary,
        UIComponentsConfig componentsConfig)
        {
            if (componentsConfig.OverrideSets != null && componentsConfig.OverrideSets.Length > 0)
            {
            }
        }

        /// <summary>
        /// Creates the inner dictionary the first time an outer key is used and overwrites an
        /// existing inner key, so the last value added for a key pair wins.
        /// </summary>
        private static void AddToDictionary<TExtKey, TIntKey, TIntV>(Dictionary<TExtKey, Dictionary<TIntKey, TIntV>> dictionary, TExtKey externalKey, TIntKey internalKey, TIntV internalValue)
        {
            if (dictionary.ContainsKey(externalKey) == false)
                dictionary[externalKey] = new Dictionary<TIntKey, TIntV>();

            var innerDictionary = dictionary[externalKey];

            if (innerDictionary.ContainsKey(internalKey))
            {
                innerDictionary[internalKey] = internalValue;
                return;
            }

            dictionary[externalKey].Add(internalKey, internalValue);
        }
    }
}
