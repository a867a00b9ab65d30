/*
 * Editor-created asset that holds a serialized array of description key strings and exposes it
 * through a getter-only property.
 */
namespace UI.UGUI.Configs
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "PremiumDescriptions", menuName = "Configs/UI/PremiumDescriptions")]
    public class PremiumDescriptionsInfo : ScriptableObject
    {
        [SerializeField] private string[] descriptionKeys;

        public string[] DescriptionKeys => descriptionKeys;
    }
}
