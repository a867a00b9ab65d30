/*
 * Runs front-end equipment changes for a tutorial step. Each of the four flags is checked on its
 * own, in a fixed order: clear abilities, clear common items, scroll to abilities, scroll to
 * common. More than one can run in a single step, and when both scroll flags are set, the common
 * scroll runs last and so decides the final view.
 */
using UnityEngine;
using UI.UGUI;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialAction_FrontendEquipment : TutorialAction
    {
        public bool clearAbility = false;
        public bool clearCommon = false;
        public bool scrollToAbilities = false;
        public bool scrollToCommon = false;
        [Header("[false] - towers + reinf.only")]
        [Header("[true] - clear all")]
        public bool clearAllCommon = false;

        public override void StartAction()
        {
            if (clearAbility)
            {
                EquipmentSlotsController.ClearNotUniqueAbilities();
            }
            if (clearCommon)
            {
                // clearAllCommon is only read here, so it has no effect unless clearCommon is also
                // set.
                EquipmentSlotsController.ClearNotUniqueCommon(clearAllCommon);
            }
            if (scrollToAbilities)
            {
                // Uses the SelectEquipment singleton, so the selection screen must exist when
                // either scroll flag is set.
                SelectEquipment.instance.ScrollToAbility();
            }
            if (scrollToCommon)
            {
                SelectEquipment.instance.ScrollToCommon();
            }
        }
    }
}
