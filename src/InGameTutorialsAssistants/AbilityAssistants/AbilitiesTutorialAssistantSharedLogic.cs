/*
 * Pairs a skill config with its assistant logic for serialization, and gives reminder components a
 * shared update: when casting is impossible the reminder object is hidden, otherwise the
 * subclass's CanCastUpdateLogic decides what to show.
 */
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace InGameTutorialsAssistants.AbilityAssistants
{
    
    [System.Serializable]
    public class SkillConfigWithAssistantLogic
    {
        public SkillConfig Config;
        public AbilitiesAssistantSharedLogic AbilitiesTutorialLogic;
    }
    public abstract class AbilitiesTutorialAssistantSharedLogic : MonoBehaviour
    {
        [SerializeField] protected GameObject reminderObject;

        public abstract void CanCastUpdateLogic();



        public virtual void UpdateLogic(bool canCast)
        {
            if (!canCast)
            {
                if(reminderObject.activeSelf)
                    reminderObject.SetActive(false);
                
                return;
            }
            
            
            CanCastUpdateLogic();
            
        }
    }
}
