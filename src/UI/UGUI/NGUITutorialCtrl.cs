using System.Collections.Generic;
using Assets.Scripts.UI;
using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// The tutorial's helpers on screen: the teacher's messages, the objectives and the
    /// descriptions that point at the player or at a place in the world. The one instance in the
    /// scene holds their places and prefabs, and the static calls go through it.
    /// </summary>
    public class NGUITutorialCtrl : MonoBehaviour
    {
        [SerializeField] private UITeacherHandler teacher;
        [SerializeField] private UIObjectiveHandler objectivePrefab;
        [SerializeField] private Transform objectivesHolder;
        [SerializeField] private UITutorialDescription descriptionPrefab;
        [SerializeField] private Transform descriptionsHolder;

        private static NGUITutorialCtrl instance;

        private TeacherMessageQueue teacherMessages;
        private readonly List<UIObjectiveHandler> objectives = new List<UIObjectiveHandler>();
        private readonly Dictionary<string, UITutorialDescription> descriptions = new Dictionary<string, UITutorialDescription>();

        #region Teacher

        /// <summary>
        /// Stays until it is cleared or overridden; messages queued behind it wait so long.
        /// </summary>
        public static void AddTeacherText(string text, AudioClip sound, bool forceOverride)
        {
            instance.teacherMessages.Add(new TeacherMessageQueue.Message { Text = text, Persistent = true, Sound = sound }, forceOverride);
        }

        /// <summary>
        /// Shows for duration seconds of unscaled time. With forceOverride it replaces the shown
        /// message and drops the queued ones; otherwise it waits its turn.
        /// </summary>
        public static void AddTeacherText(string text, float duration, AudioClip sound, bool forceOverride)
        {
            instance.teacherMessages.Add(new TeacherMessageQueue.Message { Text = text, Duration = duration, Sound = sound }, forceOverride);
        }

        public static void ClearTeacherText()
        {
            instance.teacherMessages.Clear();
        }

        #endregion

        #region Objectives

        public static void AddObjective(string uniqueName, string text, List<string> trueEvents, List<string> falseEvents)
        {
            var objective = Instantiate(instance.objectivePrefab, instance.objectivesHolder, false);
            objective.uniqueName = uniqueName;
            objective.trueEvents = new List<string>(trueEvents);
            objective.falseEvents = new List<string>(falseEvents);
            objective.SetText(text);
            instance.objectives.Add(objective);
        }

        /// <summary>
        /// Removes every objective of that name.
        /// </summary>
        public static void RemoveObjective(string uniqueName)
        {
            foreach (var objective in instance.objectives.FindAll(o => o.uniqueName == uniqueName))
            {
                RemoveObjective(objective);
            }
        }

        public static void RemoveObjective(UIObjectiveHandler objective)
        {
            instance.objectives.Remove(objective);
            Destroy(objective.gameObject);
        }

        /// <summary>
        /// The objectives of that name go after fadeTime seconds.
        /// </summary>
        public static void FadeRemoveObjective(string uniqueName, float fadeTime)
        {
            foreach (var objective in instance.objectives)
            {
                if (objective.uniqueName == uniqueName)
                {
                    objective.FadeDestroy(fadeTime);
                }
            }
        }

        public static void ClearAllObjective()
        {
            foreach (var objective in instance.objectives)
            {
                Destroy(objective.gameObject);
            }

            instance.objectives.Clear();
        }

        #endregion

        #region Descriptions

        public static void CreatTutorialDescriptionOnPlayer(string name, string text, Vector3 pixelOffcet, UITutorialDescription.Orientation orientation)
        {
            var description = instance.CreateDescription(name, text, pixelOffcet, orientation);
            description.TrackPlayer();
        }

        public static void CreatTutorialDescriptionWorldPos(string name, string text, Vector3 pixelOffcet, UITutorialDescription.Orientation orientation, Vector3 worldPos)
        {
            var description = instance.CreateDescription(name, text, pixelOffcet, orientation);
            description.SetWorldPosition(worldPos);
        }

        /// <summary>
        /// A description of the same name made earlier is replaced.
        /// </summary>
        private UITutorialDescription CreateDescription(string descriptionName, string text, Vector3 pixelOffcet, UITutorialDescription.Orientation orientation)
        {
            UITutorialDescription previous;
            if (descriptions.TryGetValue(descriptionName, out previous))
            {
                Destroy(previous.gameObject);
            }

            var description = Instantiate(descriptionPrefab, descriptionsHolder, false);
            description.SetText(text);
            description.SetOrientation(orientation);
            description.SetPixelOffcet(pixelOffcet);
            descriptions[descriptionName] = description;
            return description;
        }

        #endregion

        private void Awake()
        {
            instance = this;
            teacherMessages = new TeacherMessageQueue(message =>
            {
                if (message.Persistent)
                {
                    teacher.SetText(message.Text);
                }
                else
                {
                    teacher.SetText(message.Text, message.Duration);
                }
            }, teacher.ClearMessage);
        }

        private void Update()
        {
            teacherMessages.Update();
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
