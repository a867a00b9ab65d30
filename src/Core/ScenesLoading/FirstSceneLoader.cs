/*
 * Loads the next scene at startup once a test resource loads or storage permission is granted.
 * Start runs a coroutine chain that loads the scene when the test resource loads or
 * READ_EXTERNAL_STORAGE is already granted, and otherwise shows an explanation dialog. Accepting
 * it requests the permission, waits for the callback and restarts the check. After maxDialogShows
 * explanations, a manual-grant dialog is shown instead.
 */
using System;
using System.Collections;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Core.ScenesLoading
{
    public class FirstSceneLoader : MonoBehaviour
    {
        [SerializeField] [UsedImplicitly] private Text debugLogText;
        [SerializeField] [UsedImplicitly] private GameObject declinePermissionDialog;
        [SerializeField] [UsedImplicitly] private GameObject grantPermissionManuallyDialog;
        /// <summary>
        /// Number of times the decline dialog may appear before the manual-grant dialog replaces
        /// it.
        /// </summary>
        [SerializeField] [UsedImplicitly] private int maxDialogShows;
        [SerializeField] [UsedImplicitly] private LocalizedTextEntry[] localizedTexts;

        [SerializeField] [UsedImplicitly] private string nextSceneName = "init";
        [SerializeField] [UsedImplicitly] private string resourceForTest = "ObbTestResource";

        private bool? callbackResult = null;
        private int dialogShowsCounter = 0;

        void Start()
        {
            InerDebug("+start");
            LoadAsAndroid();
        }

        /// <summary>
        /// Waits in scaled time, then one more frame, before loading the scene.
        /// </summary>
        private IEnumerator LoadSceneCoroutine(float delay)
        {
            yield return new WaitForSeconds(delay);
            yield return null;
            SceneManager.LoadScene(nextSceneName);
        }

        
        #region Android Permission

        private void LoadAsAndroid()
        {
            SetLocalizedTexts();
            // Stopping first keeps a single permission chain running.
            StopAllCoroutines();
            StartCoroutine(LoadSceneAndroidCoroutine(true, 0.33f));
        }

        private IEnumerator LoadSceneAndroidCoroutine(bool showDialog, float delay = 0f)
        {
            // Reset so the wait loop below blocks until this request's callback writes a result.
            callbackResult = null;
            yield return new WaitForSecondsRealtime(delay);
            yield return null;

            if (TestByResource())
            {
                InerDebug("+load1");
                SceneManager.LoadScene(nextSceneName);
                yield break;
            }

            InerDebug("+check1");
            if (AndroidPermissions.AndroidPermissionsHelper.CheckPermissions(
                "android.permission.READ_EXTERNAL_STORAGE"))
            {
                InerDebug("+perm1");
                SceneManager.LoadScene(nextSceneName);
                yield break;
            }

            // With showDialog true the permission is never requested here; only OnAcceptDialog
            // starts a run with false, which asks the system.
            if (showDialog)
            {
                ShowDialog();
                yield break;
            }

            AndroidPermissions.AndroidPermissionsHelper.RequestPermissions(
                "android.permission.READ_EXTERNAL_STORAGE",
                result => callbackResult = result);
            while (callbackResult == null)
            {
                yield return null;
            }
            InerDebug($"+P{callbackResult}");
            // Restarts with showDialog true after one real-time second, so the permission is
            // re-checked and, if still missing, a dialog is shown again instead of a second
            // request in a row.
            StartCoroutine(LoadSceneAndroidCoroutine(true, 1f));
        }


        /// <summary>
        /// True only when the named resource loads as a GameObject; a missing resource or an
        /// exception is logged and gives false.
        /// </summary>
        private bool TestByResource()
        {
            try
            {
                var target = Resources.Load(resourceForTest) as GameObject;
                if (target == null)
                {
                    Debug.LogError("OBB test failed! Can't get resource: " + resourceForTest);
                }
                return target != null;
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
                return false;
            }
        }

        private void InerDebug(string text)
        {
            if (debugLogText == null)
            {
                return;
            }

            // Markers are appended with no separator, tracing the path taken, e.g.
            // +start+check1+perm1.
            debugLogText.text += text;
        }

        private void ShowDialog()
        {
            // With maxDialogShows 2, the decline dialog appears twice (counter 0, then 1). The
            // third call finds 2 >= 2 and shows the manual dialog without further counting.
            if (dialogShowsCounter >= maxDialogShows)
            {
                grantPermissionManuallyDialog.SetActive(true);
                return;
            }

            declinePermissionDialog.SetActive(true);
            dialogShowsCounter++;
        }

        public void QuitFromApp()
        {
            Application.Quit();
        }

        public void OnAcceptDialog()
        {
            declinePermissionDialog.SetActive(false);
            // Cancels any pending chain before requesting the permission directly.
            StopAllCoroutines();
            StartCoroutine(LoadSceneAndroidCoroutine(false, 0f));
        }

        private void SetLocalizedTexts()
        {
            // Each entry uses the system language text, then English; if neither exists, it logs
            // an error and leaves the text as set in the scene.
            foreach (var localizedTextEntry in localizedTexts)
            {
                var targetLocalization =
                    localizedTextEntry.LocalizedTexts.FirstOrDefault(text =>
                        text.Language == Application.systemLanguage);
                if (targetLocalization == null)
                {
                    targetLocalization =
                        localizedTextEntry.LocalizedTexts.FirstOrDefault(text => text.Language == SystemLanguage.English);
                }

                var firstLocalizedText = targetLocalization;
                if (firstLocalizedText == null)
                {
                    Debug.LogError("Not find localization for language: " + Application.systemLanguage);
                    continue;
                }

                localizedTextEntry.TargetText.text = firstLocalizedText.Text;
            }
        }

#endregion
    }

    [Serializable]
    public class LocalizedTextEntry
    {
        public Text TargetText;
        public LocalizedText[] LocalizedTexts;
    }

    [Serializable]
    public class LocalizedText
    {
        public SystemLanguage Language;
        public string Text;
    }
}
