/*
 * When the step starts, hooks the press of each configured slot element so that pressing it hides
 * the objects linked to it. Each HidableElement pairs a pressable GameObject, which must carry an
 * ISlotElement, with the objects to deactivate. Elements without that component are skipped.
 */
using Core.UI.SlotsElements;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialConfigurePressableElementsAction : TutorialAction
    {
        [SerializeField]
        HidableElement[] hidableElements;

        public override void StartAction()
        {
            foreach (HidableElement element in hidableElements)
            {
                ISlotElement slotElement = element.PressableObject.GetComponent<ISlotElement>();
                if (slotElement != null)
                {
                    // The lambda captures this element and runs on every press; the handler is not
                    // removed here, so starting the action again adds another.
                    slotElement.OnDown += (s) =>
                    {
                        foreach (GameObject hidableObject in element.HidableObjects)
                        {                            
                            hidableObject.SetActive(false);
                        }
                    };
                }
            }
        }
    }
    /// <summary>
    /// Serializable so the pairs can be edited as an inspector array.
    /// </summary>
    [System.Serializable]
    public class HidableElement
    {
        /// <summary>
        /// Может быть несколько задний, типа описания и рамки
        /// </summary>
        public GameObject[] HidableObjects;
        /// <summary>
        /// Тут должен сидеть ISlotElement
        /// </summary>
        public GameObject PressableObject;
    }
}
