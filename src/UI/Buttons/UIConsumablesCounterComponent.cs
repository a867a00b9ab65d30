/*
 * Displays an item's inventory count on a button and animates changes. Refresh also runs on
 * inventory updates. On its first call it sets the count at once; on later changes it stores start
 * and target values and enlarges the label. Update then moves the shown count toward the target
 * each frame and restores the scale on arrival. Logging out clears the shown count so the next
 * refresh jumps straight to the value, and disabling the object sets the current inventory count
 * at once.
 */
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Buttons
{
    public class UIConsumablesCounterComponent : UIComponentBase
    {
        [SerializeField] private Text counter;
        [SerializeField] private Graphic content;

        private int? currentCounter;
        private int? targetValue;
        private int? startValue;
        private float lerpValue;

        public override void Release()
        {
            PlayFabInventoryCtrl.onUpdateInventory -= Refresh;
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
        }

        private void OnLogOut()
        {
            currentCounter = null;
        }

        protected override void InternalInit()
        {
            PlayFabInventoryCtrl.onUpdateInventory += Refresh;
            PlayFabLoginCtrl.onLogOut += OnLogOut;
        }

        public override void Refresh()
        {
            // Items missing from the inventory show 0.
            int newValue = PlayFabInventoryCtrl.GetItemById(Button.Id) != null
                ? PlayFabInventoryCtrl.GetItemCount(Button.Id)
                : 0;

            if (currentCounter == null)
            {
                currentCounter = newValue;
                counter.text = currentCounter.ToString();
                return;
            }

            if (currentCounter == newValue)
                return;
           

            // The enlarged label marks a change in progress; Update restores scale 1 when the
            // target is reached.
            counter.gameObject.GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1.2f);
            startValue = currentCounter;
            targetValue = newValue;
            // Resetting to 0 on every change means a new update during a transition starts from
            // the value currently shown.
            lerpValue = 0f;
        }


        protected override void ActivateUI(bool value)
        {
            content.EnableSafe(value);
        }

        private void Update()
        {
            if (currentCounter == null || targetValue == null || startValue == null)
                return;


            // lerpValue grows by elapsed seconds and Mathf.Lerp clamps at 1, so a transition takes
            // about one second. The cast truncates: going from 10 to 20 at 0.55 shows 15.
            int newCounter = (int)Mathf.Lerp(startValue.Value, targetValue.Value, lerpValue);

            if (newCounter != currentCounter)
            {
                currentCounter = newCounter;
                counter.text = currentCounter.ToString();
            }

            // Reaching the target ends the transition. Because of truncation, a decrease can land
            // on the target early; for example, 20 to 10 at 0.95 already gives 10.
            if (currentCounter == targetValue)
            {
                targetValue = null;
                startValue = null;
                counter.gameObject.GetComponent<RectTransform>().localScale = Vector3.one;
            }

            lerpValue += Time.deltaTime;
        }

        private void OnDisable()
        {
            UpdateForced();
        }

        private void UpdateForced()
        {
            // Skips the update when no button is bound yet, such as when the object is disabled
            // before Init.
            if (Button?.Id == null)
                return;

            int newValue = PlayFabInventoryCtrl.GetItemById(Button.Id) != null
                ? PlayFabInventoryCtrl.GetItemCount(Button.Id)
                : 0;

            currentCounter = newValue;
            counter.text = currentCounter.ToString();

            targetValue = null;
            startValue = null;
        }
    }
}
