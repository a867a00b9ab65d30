/*
 * Shows and hides a teacher speech bubble for a tutorial step. Raise marks the step active,
 * fetches the teacher UI by type from the controller, sets its localized text, and activates extra
 * objects by reference and by name. ShutDown hides the same things and, only for steps marked
 * transitive, also hides the transitive objects. TransitiveRaise shows those transitive objects
 * without touching the teacher or IsActive. Objects given by name are not toggled themselves; the
 * helper toggles the first child of each one it finds.
 */
using System;
using System.Linq;
using UI.UGUI;
using UnityEngine;

namespace Tutorial.DynamicTutorial
{
    public class ShowTeacherWithTextDynamicTutorialStep : DynamicTutorialStep
    {
        [Header("Teacher Info")]
        [SerializeField] private string localization;
        [SerializeField] protected TeacherType teacherType;

        [Header("SpeachType Element")]
        [SerializeField] private GameObject[] additinalObjects;
        [SerializeField] private string[] additinalObjectsNames;
        
        public override void Raise()
        {
            // IsActive is set before the teacher lookup, so it stays true even when the teacher is
            // missing and the method returns early.
            IsActive = true;

            var teacherUI = DynamicTutorialsController.Instance?.GetTeacher(teacherType);
            if (teacherUI == null)
            {
                Debug.LogError("Teacher not finded!!!");
                return;
            }

            teacherUI.TeacherObject.gameObject.SetActive(true);
            // The serialized string is a localization key, and the bubble shows its translated
            // text.
            teacherUI.TeacherCloudText.text = Localization.Get(localization);
            if (additinalObjects != null && additinalObjects.Length != 0)
            {
                foreach (var additinalObject in additinalObjects)
                {
                    additinalObject.SetActive(true);
                }
            }

            if (additinalObjectsNames != null && additinalObjectsNames.Length != 0)
            {
                foreach (var name in additinalObjectsNames)
                {
                    FindAndSetActiveGameObject(name, true);
                }
            }
        }

        public override void ShutDown()
        {
            // IsActive is cleared first, so it turns false even when the teacher lookup below
            // fails.
            IsActive = false;

            var teacherUI = DynamicTutorialsController.Instance?.GetTeacher(teacherType);
            if (teacherUI == null)
            {
                Debug.LogError("Teacher not finded!!!");
                return;
            }

            teacherUI.TeacherObject.gameObject.SetActive(false);
            if (additinalObjects != null && additinalObjects.Length != 0)
            {
                foreach (var additinalObject in additinalObjects)
                {
                    additinalObject?.SetActive(false);
                }
            }

            if (additinalObjectsNames != null && additinalObjectsNames.Length != 0)
            {
                foreach (var name in additinalObjectsNames)
                {
                    FindAndSetActiveGameObject(name, false);
                }
            }

            // Steps that are not transitive stop here. TransitiveRaise does not check this flag,
            // so callers decide when it runs.
            if (canBeTransitive == false)
            {
                return;
            }

            if (transitiveAdditinalObjects != null && transitiveAdditinalObjects.Length != 0)
            {
                foreach (var additinalObject in transitiveAdditinalObjects)
                {
                    additinalObject.SetActive(false);
                }
            }

            if (transitiveAdditinalObjectsNames != null && transitiveAdditinalObjectsNames.Length != 0)
            {
                foreach (var name in transitiveAdditinalObjectsNames)
                {
                    FindAndSetActiveGameObject(name, false);
                }
            }
        }

        public override void TransitiveRaise()
        {
            if (transitiveAdditinalObjects != null && transitiveAdditinalObjects.Length != 0)
            {
                foreach (var additinalObject in transitiveAdditinalObjects)
                {
                    additinalObject.SetActive(true);
                }
            }

            if (transitiveAdditinalObjectsNames != null && transitiveAdditinalObjectsNames.Length != 0)
            {
                foreach (var name in transitiveAdditinalObjectsNames)
                {
                    FindAndSetActiveGameObject(name, true);
                }
            }
        }

        /// <summary>
        /// GameObject.Find only returns active objects, so the named parent must be active. Names
        /// that are not found are skipped quietly. If the child list is empty, First throws, and
        /// the catch logs the exception so the surrounding Raise or ShutDown loop keeps going.
        /// </summary>
        private void FindAndSetActiveGameObject(string objName, bool active)
        {
            try
            {
                var obj = GameObject.Find(objName);
                if (obj != null)
                {
                    obj.GetChildList().First().gameObject.SetActive(active);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }
}
