/*
 * Extends the text step so the teacher's OK button, and any extra buttons, run the configured
 * actions when clicked. Raise first lets the base show the teacher, then wires the listeners.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial.DynamicTutorial
{
    public class ShowTeacherWithButtonDynamicTutorialStep : ShowTeacherWithTextDynamicTutorialStep
    {
        [SerializeField] private Button[] additiveButtons;
        [SerializeField] private TutorialOkButtonLogic[] okLogics;

        public override void Raise()
        {
            base.Raise();

            var teacherUI = DynamicTutorialsController.Instance?.GetTeacher(teacherType);

            if (teacherUI?.TeacherOkButton != null)
            {
                teacherUI.TeacherOkButton.gameObject.SetActive(true);
                // The button belongs to a teacher fetched from the controller, so listeners left
                // by an earlier step are cleared here. Otherwise that step's actions would also
                // run on click.
                teacherUI.TeacherOkButton.onClick.RemoveAllListeners();

                foreach (var okLogic in okLogics)
                {
                    // Each lambda captures its own foreach variable, so every listener executes a
                    // different action.
                    teacherUI.TeacherOkButton.onClick.AddListener(() => { okLogic.Execute(); });
                }
            }

            // Additive buttons are not cleared; only this step's listener is replaced on them.
            foreach (var additiveButton in additiveButtons)
            {
                // Removing before adding keeps exactly one registration per button, so raising the
                // step twice still runs the actions once per click.
                additiveButton.onClick.RemoveListener(ExecuteOkLogics);
                additiveButton.onClick.AddListener(ExecuteOkLogics);
            }
        }

        private void ExecuteOkLogics()
        {
            foreach (var okLogic in okLogics)
            {
                okLogic.Execute();
            }
        }
    }
}
