/*
 * Serializable UI component list for one gameplay item type, with ComponentSetOverride entries
 * that supply components for specific button creation types.
 */
using System;
using UnityEngine;
using UI.Buttons;

namespace UI.Configs
{
    [Serializable]
    public struct ComponentsSet
    {
        [SerializeField]
        public UGUI.GameplayItemType GameplayType;
        [SerializeField]
        public UIComponentBase[] Components;
        public ComponentSetOverride[] OverridesForCreationTypes;
    }
}
