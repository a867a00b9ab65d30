using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;
using SolleTia.BackEnd;
using UnityEngine;

namespace Tutorial.DynamicTutorial
{
    /// <summary>
    /// The lobby's dynamic tutorials and their teachers. Once the lobby allows it
    /// (StartRaiseTutorials, after the pop-ups), the first unfinished tutorial that may start raises
    /// its first step; the helpers listen to OnRaiseAnyTutorial / OnNotFindSuitableTutorial.
    /// Screens raise, stop and finish single steps by tutorial type.
    /// </summary>
    public class DynamicTutorialsController : MonoBehaviour
    {
        public static DynamicTutorialsController Instance { get; private set; }

        private const string USER_DATA_KEY_PREFIX = "dynamic_tutorial_";

        /// <summary>
        /// Each tutorial's state, kept in the player's data under "dynamic_tutorial_" plus the type's number: loaded
        /// at login, saved as it changes, and read by the tutorials of every lobby load.
        /// </summary>
        private static readonly Dictionary<DynamicTutorialType, DynamicTutorialStateInfo> states = new Dictionary<DynamicTutorialType, DynamicTutorialStateInfo>();

        public event Action OnRaiseAnyTutorial;
        public event Action OnNotFindSuitableTutorial;

        [SerializeField] private List<DynamicTutorial> tutorials = new List<DynamicTutorial>();
        [SerializeField] private UITeacher[] teachers = new UITeacher[0];

        private bool raiseAllowed;

        public void AddDynamicTutorial(DynamicTutorial tutorial)
        {
            if (tutorial != null && !tutorials.Contains(tutorial))
            {
                tutorials.Add(tutorial);
            }
        }

        public void RemoveDynamicTutorial(DynamicTutorial tutorial)
        {
            tutorials.Remove(tutorial);
        }

        public UITeacher GetTeacher(TeacherType teacherType)
        {
            return teachers.FirstOrDefault(teacher => teacher.TeacherType == teacherType);
        }

        public DynamicTutorial GetTutorialByType(DynamicTutorialType type)
        {
            return tutorials.FirstOrDefault(tutorial => tutorial != null && tutorial.Type == type);
        }

        public void AllowRaiseTutorials()
        {
            raiseAllowed = true;
        }

        public void StartRaiseTutorials()
        {
            raiseAllowed = true;
            var tutorial = tutorials.FirstOrDefault(t => t != null && t.IsAbleRaiseFirstStep);
            if (tutorial == null)
            {
                OnNotFindSuitableTutorial?.Invoke();
                return;
            }
            StopAllTutorials();
            tutorial.RaiseFirstStep();
            OnRaiseAnyTutorial?.Invoke();
        }

        public void StopAllTutorials()
        {
            foreach (var tutorial in tutorials)
            {
                tutorial?.StopAll();
            }
        }

        /// <summary>
        /// Raises the step of an unfinished tutorial. With checkAllowed the step waits for the
        /// lobby to allow tutorials.
        /// </summary>
        public void RaiseSpecificTutorialStep(DynamicTutorialType type, DynamicTutorialStepType stepType, bool checkAllowed = true)
        {
            if (checkAllowed && !raiseAllowed)
            {
                return;
            }
            var tutorial = GetTutorialByType(type);
            if (tutorial == null || tutorial.StateInfo.isCompleted)
            {
                return;
            }
            if (tutorial.RaiseStep(stepType))
            {
                OnRaiseAnyTutorial?.Invoke();
            }
        }

        public void StopSpecificTutorialEvent(DynamicTutorialType type, DynamicTutorialStepType stepType)
        {
            GetTutorialByType(type)?.StopStep(stepType);
        }

        /// <summary>
        /// Marks the tutorial done; with raiseNext the next suitable tutorial starts.
        /// </summary>
        public void FinishTutorial(DynamicTutorialType type, bool raiseNext = true)
        {
            var tutorial = GetTutorialByType(type);
            if (tutorial == null || tutorial.StateInfo.isCompleted)
            {
                return;
            }
            tutorial.Finish();
            if (raiseNext && raiseAllowed)
            {
                StartRaiseTutorials();
            }
        }

        public static DynamicTutorialStateInfo GetState(DynamicTutorialType type)
        {
            if (!states.TryGetValue(type, out var state))
            {
                states[type] = state = new DynamicTutorialStateInfo();
            }
            return state;
        }

        public static void SaveState(DynamicTutorialType type)
        {
            PlayFabUserInfoCtrl.SavePrivateData(
                new Dictionary<string, string> { { USER_DATA_KEY_PREFIX + (int)type, JsonWrapper.SerializeObject(GetState(type)) } }, null);
        }

        public static void LoadStates(Dictionary<string, UserDataRecord> userData)
        {
            states.Clear();
            foreach (DynamicTutorialType type in Enum.GetValues(typeof(DynamicTutorialType)))
            {
                if (userData != null && userData.TryGetValue(USER_DATA_KEY_PREFIX + (int)type, out var record) && !string.IsNullOrEmpty(record?.Value))
                {
                    states[type] = JsonWrapper.DeserializeObject<DynamicTutorialStateInfo>(record.Value);
                }
            }
        }

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
