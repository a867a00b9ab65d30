/*
 * Updates the tutorial objective list through NGUITutorialCtrl. The step can first clear every
 * objective, then remove the listed ones, either with a fade or at once, and finally add new
 * objectives. Each new objective gets localized text and the lists of event names passed with it
 * as trueEvents and falseEvents. Clearing runs first, removals next and additions last, in the
 * order given.
 */
using System.Collections.Generic;
using UI.UGUI;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialAction_Objectives : TutorialAction
    {
        [System.Serializable]
        public class Objective
        {
            public string uniqueName;
            public string text;

            /// <summary>
            /// Passed as given to AddObjective alongside falseEvents.
            /// </summary>
            public List<string> trueEvents = new List<string>();
            public List<string> falseEvents = new List<string>();
        }

        [System.Serializable]
        public class ObjectiveToDestroy
        {
            public string uniqueName;
            /// <summary>
            /// A value above zero removes the objective with a fade of that length; zero or a
            /// negative value removes it at once.
            /// </summary>
            public float fadeTime;
        }

        public bool clearAll;
        public Objective[] createObjectives;
        public ObjectiveToDestroy[] removeObjectives;

        public override void StartAction()
        {
            if (clearAll)
            {
                NGUITutorialCtrl.ClearAllObjective();
            }

            // Removals are issued before additions, so an objective added later in the same step
            // is not affected by them.
            foreach (var objective in removeObjectives)
            {
                // For example, fadeTime 1.5 calls FadeRemoveObjective with 1.5, while 0 calls
                // RemoveObjective.
                if(objective.fadeTime > 0f)
               {
                   NGUITutorialCtrl.FadeRemoveObjective(objective.uniqueName, objective.fadeTime);
               }
               else
               {
                    NGUITutorialCtrl.RemoveObjective(objective.uniqueName);
               }
            }

            foreach (var objective in createObjectives)
            {
                // text is treated as a localization key, and the lookup result is what gets
                // displayed.
                var objectiveText = UI.UGUI.Localization.Get(objective.text, true);
                NGUITutorialCtrl.AddObjective(objective.uniqueName, objectiveText, objective.trueEvents,
                    objective.falseEvents);
            }
        }
    }
}
