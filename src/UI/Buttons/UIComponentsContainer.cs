/*
 * Holds the button base and the UI components from a UIComponentsConfig, indexed first by gameplay
 * item type and then by component type. It resolves components and graphic scales for a button
 * being created. Initialize fills the cache and must run before any lookup. Release empties only
 * the component cache. Both lookups fall back to entries for the Any item type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UI.Configs;
using UI.UGUI;
using UnityEngine;

namespace UI.Buttons
{
    public class UIComponentsContainer
    {
        private UIButtonBase buttonBase;
        private UIComponentsConfig componentsConfig;

        private Dictionary<GameplayItemType, Dictionary<Type, UIComponentBase>> componentsDictionary = new Dictionary<GameplayItemType, Dictionary<Type, UIComponentBase>>();

        public void Initialize(UIComponentsConfig componentsConfig)
        {
            this.componentsConfig = componentsConfig;
            buttonBase = componentsConfig.ButtonBase;
            _ButtonsExtensions.CacheUIComponents(componentsDictionary, componentsConfig);
        }

        public void Release()
        {
            componentsDictionary.Clear();
        }

        /// <summary>
        /// The creation settings are not used, so every caller gets the same base taken from the
        /// config.
        /// </summary>
        public UIButtonBase GetUIButtonBase(ButtonCreationSettings creationSettings)
        {
            return buttonBase;
        }

        public UIComponentBase GetUIComponent<T>(GameplayItemType itemType)
            where T : UIComponentBase
        {
            // The Any entry is checked only when the item type has no entry at all. If the type
            // exists but lacks component T, null is returned without looking at Any.
            if (componentsDictionary.ContainsKey(itemType))
            {
                var buffComponentsDict = componentsDictionary[itemType];

                var neededType = typeof(T);

                if (buffComponentsDict.ContainsKey(neededType))
                {
                    return buffComponentsDict[neededType];
                }
            }
            else if (componentsDictionary.ContainsKey(GameplayItemType.Any))
            {
                var buffComponentsDict = componentsDictionary[GameplayItemType.Any];

                var neededType = typeof(T);

                if (buffComponentsDict.ContainsKey(neededType))
                {
                    return buffComponentsDict[neededType];
                }
            }

            return null;
        }

        public Vector2 GetGraphicScale(ButtonCreationSettings creationSettings)
        {
            if (componentsConfig?.ScaleSets == null || componentsConfig?.ScaleSets?.Length == 0)
                return Vector2.one;

            // A set for the exact item type is preferred. Otherwise the first Any set is taken,
            // and with neither, Vector2.one is returned.
            var set = componentsConfig?.ScaleSets.FirstOrDefault(scaleSet => scaleSet.GameplayItemType == creationSettings.GameplayItemType) ??
                      componentsConfig?.ScaleSets.FirstOrDefault(scaleSet => scaleSet.GameplayItemType == GameplayItemType.Any);

            if (set == null)
                return Vector2.one;

            if (set.OverrideSets == null || set.OverrideSets?.Length == 0)
                return set.Scale;

            // Within the chosen set, an override with the same creation type replaces the set's
            // scale. If no override matches, set.Scale is kept.
            return set.OverrideSets.FirstOrDefault(overrideSet => overrideSet.CreationType == creationSettings.CreationType)?.Scale ?? set.Scale;
        }
    }
}
