/*
 * Pairs button creation types with the UI components to use for them, as an override inside
 * ComponentsSet.
 */
using System;
using UnityEngine;
using UI.Buttons;

namespace UI.Configs
{
    [Serializable]
    public struct ComponentSetOverride
    {
        [SerializeField]
        public ButtonCreationType[] CreationTypes;
        [SerializeField]
        public UIComponentBase[] Components;
    }
}
