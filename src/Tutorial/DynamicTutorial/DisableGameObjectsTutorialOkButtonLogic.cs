/*
 * Ok-button action that deactivates every configured GameObject, so the array and its entries must
 * be assigned.
 */
using UnityEngine;

namespace Tutorial.DynamicTutorial
{
    public class DisableGameObjectsTutorialOkButtonLogic : TutorialOkButtonLogic
    {
        [SerializeField] private GameObject[] objects;

        public override void Execute()
        {
            foreach (var obj in objects)
            {
                obj.SetActive(false);
            }
        }
    }
}
