using UnityEngine;

namespace Core.UI.SlotsElements
{
    /// <summary>
    /// A slot of the battle UI that holds a button (an ability, a consumable, a reinforcement);
    /// ElementName is the PlayFab id of what the button stands for.
    /// </summary>
    public class SlotButtonElement : MonoBehaviour
    {
        public string ElementName { get; private set; }

        public void SetElementName(string elementName)
        {
            ElementName = elementName;
        }
    }
}
