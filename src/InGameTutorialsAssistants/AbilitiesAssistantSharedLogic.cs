/*
 * Skill-tied tutorial reminders share this base. Initialize stores the skill config and lets the
 * subclass register itself through InitializeSharedLogic, but only while the player's level is at
 * most maxLevelToShow. Unity's OnDestroy forwards to DestroyImplementation so subclasses can
 * deregister. SetAssistantObjectState shows or hides the reminder object.
 */
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UnityEngine;

namespace InGameTutorialsAssistants
{
    public abstract class AbilitiesAssistantSharedLogic : MonoBehaviour
    {
        #region Fields

        [SerializeField] protected int maxLevelToShow = 99;
        [SerializeField] protected GameObject reminderObject;

        [HideInInspector]
        public Core.GameLogic.GameObjects.SkillConfig SkillConfig;

        #endregion


        #region Auxiliary Logic

        protected abstract void InitializeSharedLogic();

        #endregion


        #region Meta Logic

        public virtual void Initialize(Core.GameLogic.GameObjects.SkillConfig config)
        {
            // Above the limit, SkillConfig stays unset and the subclass never registers. With the
            // default of 99, level 99 registers and level 100 does not.
            if (PlayFabUserInfoCtrl.currentLevel > maxLevelToShow) { return; }

            SkillConfig = config;
            InitializeSharedLogic();
        }

        protected virtual void DestroyImplementation() { }

        #endregion


        #region Utility Methods

        public virtual void SetAssistantObjectState(bool state)
        {
            // Returns early when the reminder already has the requested state, so SetActive is
            // only called on a real change.
            if(reminderObject.activeSelf == state) { return; }

            reminderObject.SetActive(state);
        }

        #endregion


        #region Meta Methods

        [UsedImplicitly]
        void OnDestroy()
        {
            DestroyImplementation();
        }

        #endregion
    }
}
