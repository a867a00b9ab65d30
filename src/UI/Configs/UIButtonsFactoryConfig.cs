/*
 * Asset that bundles a components config and an unlockable items config, so one reference reaches
 * both.
 */
using UI.Buttons;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Configs
{
    [CreateAssetMenu(menuName = "Configs/UI/UIButtonsFactoryConfig", fileName = "UIButtonsFactoryConfig")]
    public class UIButtonsFactoryConfig : ScriptableObject
    {
        [SerializeField] public UIComponentsConfig ComponentsConfig;
        [SerializeField] public UnlockableItemsConfig UnlockableItemsConfig;
    }
}
