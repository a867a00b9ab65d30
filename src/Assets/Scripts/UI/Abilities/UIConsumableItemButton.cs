/*
 * Extends the ability button for consumable items. Casting also requires at least one remaining
 * use. The use count is read from the skill every frame and written to a label, and any tutorial
 * logic whose config matches the item is started.
 */
using Assets.Scripts.UI.NGUI;
using Core;
using Core.GameLogic.Configures;
using Core.GameLogic.Data;
using Core.GameLogic.GameObjects;
using InGameTutorialsAssistants;
using InGameTutorialsAssistants.AbilityAssistants;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Abilities
{
    public class UIConsumableItemButton : UIAbilityButton
    {
        [SerializeField] protected Text countText;

        [SerializeField] protected SkillConfigWithAssistantLogic[] consumablesLogic;
        
        protected SkillConsumableConfig ConsumableConfig = null;
        
        protected int CountOfUses = 0;
        /// <summary>
        /// Starting at int.MaxValue forces the label to be written on the first read, including
        /// when the count is 0.
        /// </summary>
        private int lastCountOfUses = int.MaxValue;

        public override void Initialize(SkillConfig consumableConfig, IGameObject unitObject)
        {
            // The cast leaves ConsumableConfig null when the config is not a consumable config.
            ConsumableConfig = consumableConfig as SkillConsumableConfig;
            base.Initialize(consumableConfig, unitObject);

            FindAssistantLogic(this.SkillConfig);
        }

        protected void FindAssistantLogic(SkillConfig elementConfig)
        {
            if (this.consumablesLogic == null
                || this.consumablesLogic.Length == 0)
            {
                return;
            }

            foreach (var logic in this.consumablesLogic)
            {
                // Only the first entry whose config matches is initialized.
                if (logic.Config == elementConfig)
                {
                    logic.AbilitiesTutorialLogic.Initialize(logic.Config);
                    break;
                }
            }
        }

        protected override void Update()
        {
            base.Update();
            // The count is read after base.Update, so that frame's CanCast check sees the previous
            // frame's count. CountOfUses starts at 0, so the button is not castable until the
            // first read.
            UpdateCounter();
        }

        protected override bool CanCast()
        {
            return base.CanCast() && CountOfUses > 0;
        }

        protected void UpdateCounter()
        {

            if (UnitObject != null)
            {
                var skill = this.Skill as SkillConsumable;
                if (skill != null)
                {
                    this.CountOfUses = skill.CountOfUses;
                    if (lastCountOfUses != CountOfUses)
                    {
                        countText.text = CountOfUses.ToString();
                        lastCountOfUses = CountOfUses;
                    }
                }
            }
        }
    }
}
