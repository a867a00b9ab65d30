using System.Collections.Generic;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial.UGUI
{
    /// <summary>
    /// The UGUI tutorial's helpers on screen: the teacher's messages and the arrows that point at
    /// anchored objects. The one instance in the scene holds the teacher view and the arrow
    /// prefab, and the static calls go through it.
    /// </summary>
    public class UGUITutorialCtrl : MonoBehaviour
    {
        [SerializeField] private GameObject teacherObject;
        [SerializeField] private Text teacherText;
        [SerializeField] private GameObject arrowPrefab;

        private static UGUITutorialCtrl instance;

        private TeacherMessageQueue teacherMessages;
        private readonly Dictionary<string, GameObject> arrows = new Dictionary<string, GameObject>();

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

        #region Arrows

        /// <summary>
        /// Puts an arrow on the anchor; an arrow of the same id shown before is removed.
        /// </summary>
        public static void AddTutorialArrow(string arrowId, Transform anchor)
        {
            RemoveTutorialArrow(arrowId);

            GameObject arrow = Instantiate(instance.arrowPrefab, anchor, false);
            instance.arrows.Add(arrowId, arrow);
        }

        public static void RemoveTutorialArrow(string arrowId)
        {
            GameObject arrow;
            if (instance.arrows.TryGetValue(arrowId, out arrow))
            {
                instance.arrows.Remove(arrowId);
                if (arrow != null)
                {
                    Destroy(arrow);
                }
            }
        }

        #endregion

        private void Awake()
        {
            instance = this;
            teacherMessages = new TeacherMessageQueue(message =>
            {
                teacherObject.SetActive(true);
                teacherText.text = message.Text;
            }, () =>
            {
                teacherText.text = string.Empty;
                teacherObject.SetActive(false);
            });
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
