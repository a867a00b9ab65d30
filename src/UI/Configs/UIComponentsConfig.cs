/*
 * Asset holding a default components set, override sets, a base button prefab, and per-item-type
 * scales, each with per-creation-type scale entries.
 */
using UI.Buttons;
using UI.UGUI;
using UnityEngine;

namespace UI.Configs
{
    [CreateAssetMenu(menuName = "Configs/UI/UIComponentsConfig", fileName = "UIComponentsConfig")]
    public class UIComponentsConfig : ScriptableObject
    {
        [SerializeField] public ComponentsSet DefaultSet = default;

        [SerializeField] public ComponentsSet[] OverrideSets = null;

        [Space]
        [SerializeField] public UIButtonBase ButtonBase = null;

        [SerializeField] public ScaleSet[] ScaleSets;

        [System.Serializable]
        public class ScaleSet
        {
            /// <summary>
            /// Each ScaleSet pairs one gameplay item type with a Scale and its own list of
            /// creation-type scale entries.
            /// </summary>
            public GameplayItemType GameplayItemType;

            public Vector2 Scale;

            public ScaleOverrideSet[] OverrideSets;
        }

        [System.Serializable]
        public class ScaleOverrideSet
        {
            public ButtonCreationType CreationType;

            public Vector2 Scale;
        }
    }
}
