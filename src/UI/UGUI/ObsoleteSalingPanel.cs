/*
 * Each time the object is enabled, a coroutine runs up to three inventory cleanup steps in a fixed
 * order: selling obsolete items, converting old guns, and selling excess parts. Each step runs
 * only if its check finds work. It then shows the progress view and waits for its callback.
 * Afterwards the complete label and button are shown if any step ran, or the content is hidden if
 * none did. The whole sequence is skipped while the tutorial is in progress.
 */
using System.Collections;
using JetBrains.Annotations;
using SolleTia.BackEnd.Inventory;
using UnityEngine;

namespace UI.UGUI
{
    public class ObsoleteSalingPanel : MonoBehaviour
    {
  
        public GameObject contentObject;
        public GameObject progressSprite;
        public GameObject completeLabel;
        public GameObject completeBtn;

        /// <summary>
        /// Static, so after one completed check excess parts are not looked at again for the rest
        /// of the process, whichever panel instance runs.
        /// </summary>
        private static bool needChekExcessParts = true;
       
        public void OnClose()
        {
            HideWindow();
        }
        
        [UsedImplicitly]
        void OnEnable()
        {
            // Stopping first means re-enabling restarts the sequence rather than running two
            // sequences side by side.
            StopAllCoroutines();
            StartCoroutine(MainCoroutine());
        }
        
        private IEnumerator MainCoroutine()
        {
            if (TutorialManager.IsTutorialInProgress())
            {
                // Leaving here also leaves needChekExcessParts untouched, so the excess-part check
                // still runs on a later enable.
                yield break;
            }

            bool inProgress = false;
            bool waitingCallBack = false;
            // The result is ignored: the callback only ends the wait, so the sequence continues
            // whether or not a step succeeded.
            System.Action<bool> callBack = (result) =>
            {
                waitingCallBack = false;
            };
            

            if (SolleTia.BackEnd.PlayFabInventoryCtrl.HasObsoleteItems())
            {
                waitingCallBack = true;
                inProgress = true;
                ShowWindow();
                SolleTia.BackEnd.PlayFabInventoryCtrl.SellObsoleteItems(callBack);
                // Polls once per frame until the backend call reports back.
                while(waitingCallBack)
                    yield return null; 
            }

            
            if (SolleTia.BackEnd.PlayFabInventoryCtrl.HasOldGunsForConvert())
            {
                waitingCallBack = true;
                inProgress = true;
                ShowWindow();
                SolleTia.BackEnd.PlayFabInventoryCtrl.ConvertOldGuns(callBack);
                while(waitingCallBack)
                    yield return null; 
            }
            
            if (needChekExcessParts)
            {

                
                ExcessPartsSaler excessPartsSaler = ExcessPartsSaler.AddTo(gameObject);
                excessPartsSaler.FindExcessParts();
                if (excessPartsSaler.HasExcessParts)
                {
                    waitingCallBack = true;
                    inProgress = true;
                    ShowWindow();
                    excessPartsSaler.StartSale(callBack);
                    while(waitingCallBack)
                        yield return null;
                }
                
                // The flag is cleared even when no excess parts were found. What prevents a repeat
                // is the check itself, not an actual sale.
                needChekExcessParts = false;
            }
            
            // inProgress is true if at least one step ran, which decides between the completion
            // view and hiding.
            if (inProgress)
            {
                StopProgress();
            }
            else
            {
                HideWindow();
            }
        }
   
        protected void ShowWindow()
        {
            // Each reference is null-checked, so any of the four objects may be left unassigned in
            // the inspector.
            if (contentObject)
            {
                contentObject.SetActive(true);
            }

            if (progressSprite)
            {
                progressSprite.SetActive(true);
            }

            if (completeLabel)
            {
                completeLabel.SetActive(false);
            }

            if (completeBtn)
            {
                completeBtn.SetActive(false);
            }
        }

        protected void StopProgress()
        {
            if (progressSprite)
            {
                progressSprite.SetActive(false);
            }

            if (completeLabel)
            {
                completeLabel.SetActive(true);
            }

            if (completeBtn)
            {
                completeBtn.SetActive(true);
            }
        }

        protected void HideWindow()
        {
            if (contentObject != null)
            {
                contentObject.SetActive(false);
            }
        }
    }
}
