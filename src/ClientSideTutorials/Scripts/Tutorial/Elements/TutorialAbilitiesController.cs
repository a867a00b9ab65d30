using System;
using Assets.Scripts.UI.Patterns;
using ClientSideTutorials.Aspects;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using Core.UI.SlotsElements;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Elements
{
    /// <summary>
    /// The tutorial's skill buttons: pressing one casts its skill through the player unit's
    /// tutorial cast-skill aspect.
    /// </summary>
    public class TutorialAbilitiesController : SingletonMonobehaviour<TutorialAbilitiesController>
    {
        [Serializable]
        public class SkillButton
        {
            public SlotButtonElement Button;
            public TutorialSkillsTypes SkillType;
        }

        [SerializeField]
        private SkillButton[] skillButtons = new SkillButton[0];

        public IGameObject Unit { get; private set; }

        /// <summary>
        /// Each button casts its skill through whatever unit is set when it is pressed.
        /// </summary>
        private void Start()
        {
            foreach (SkillButton skillButton in skillButtons)
            {
                TutorialSkillsTypes skillType = skillButton.SkillType;
                skillButton.Button.OnDown += elementName => CastSkill(skillType);
            }
        }

        public void SetUnit(IGameObject unit)
        {
            Unit = unit;
        }

        private void CastSkill(TutorialSkillsTypes skillType)
        {
            (Unit?.GetActiveAspect<ICastSkillsAspect>() as TutorialCastSkillAspect)?.CastTutorialSkill(skillType);
        }
    }
}
