/*
 * Drives one HUD skill button from a unit's skill state. Initialize links the button to a unit and
 * a skill config, loads the icon through the base class, shows a silence marker and lines up a
 * disabled overlay with the icon. Unity's per-frame Update then polls whether the skill can be
 * cast and lets a change watcher restyle the icon on each flip. It also plays a show animation
 * when the skill becomes castable, and while the skill cools down it refreshes the seconds counter
 * and the overlay fill. Subclasses change these rules by overriding CanCast, IsCooldown and the
 * refresh method.
 */
using Assets.Scripts.UI.Common;
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.Configures;
using Core.GameLogic.Configures.Skills;
using Core.GameLogic.GameObjects;
using InGameTutorialsAssistants;
using JetBrains.Annotations;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Abilities
{
    public class UIAbilityButton : UIUnlockableButton
    {
        [FormerlySerializedAs("disabledIcon")]
        [SerializeField]
        protected Image DisabledIcon = null;

        [FormerlySerializedAs("cooldownCounter")]
        [SerializeField]
        protected Text CooldownCounter = null;
        [SerializeField]
        protected GameObject SilenceIcon = null;

        private ISkill cachedSkill = null;
        private int lastUpdateTime = 0;

        [SerializeField] private Animator castAnimator;
        [SerializeField] protected AttackAbilitiesAssistantLogic assistantLogic;

        protected IGameObject UnitObject;
        protected SkillConfig SkillConfig;

        protected ChangeWatcher<bool> canCastWatcher;
        /// <summary>
        /// Only a non-null lookup is cached, so while GetSkill returns null the lookup runs again
        /// on every access.
        /// </summary>
        protected ISkill Skill => cachedSkill ?? (cachedSkill = UnitObject?.GetSkill(SkillConfig));
        private bool isInGlobalCoolDown;

        public virtual void Initialize(SkillConfig skillConfig, IGameObject unitObject)
        {
            UnitObject = unitObject;
            SkillConfig = skillConfig;

            base.Initialize(skillConfig?.PlayFabId);
            var userObject = unitObject.GetUserObject();

            var isSilence = userObject.GetActiveAspect<IUserUIAspect>().SilenceModificator.CurrentValue;
            var silencedSkill = false;

            // The marker appears only when the user is silenced and the skill carries the
            // CanBeSilenced tag; a config without tags never shows it.
            if (isSilence && skillConfig?.SkillTags != null && skillConfig.SkillTags.Contains(SkillTags.CanBeSilenced))
            {
                silencedSkill = true;
            }

            SilenceIcon?.SetActive(silencedSkill);

            // Without an icon the method stops here. IsInteractable then stays false from the base
            // Initialize, so Update returns before it reaches the watcher, which is never created.
            if (!CurrentIcon)
                return;

            // The overlay copies the icon's position, size and sprite so that its fill covers
            // exactly the icon.
            DisabledIcon.rectTransform.anchoredPosition = CurrentIcon.rectTransform.anchoredPosition;
            DisabledIcon.rectTransform.sizeDelta = CurrentIcon.rectTransform.sizeDelta;
            DisabledIcon.sprite = CurrentIcon.sprite;

            CooldownCounter.text = "";
            CooldownCounter.enabled = false;

            if (unitObject != null)
                canCastWatcher = new ChangeWatcher<bool>(CanCast, OnCanCastStateChanged);

            IsInteractable = true;
            UpdateCooldownTimerAndProgressbar();

            if (this.assistantLogic != null)
            {
                this.assistantLogic.Initialize(this.SkillConfig);
            }
        }

        [UsedImplicitly]
        protected virtual void Update()
        {
            bool canCast = this.CanCast();

            if (!this.IsInteractable)
                return;

            // While the skill was last seen as not castable, this records whether its non-ready
            // state is the global cooldown; the flag keeps the last value it observed.
            if (!this.lastCanCastValue && this.Skill != null && this.Skill.State != SkillState.Ready)
                {
                this.isInGlobalCoolDown = this.Skill.State == SkillState.InGlobalCoolDown;
                    
                }

            if (this.lastCanCastValue != canCast)
            {
                this.lastCanCastValue = canCast;
               

                // The show animation restarts from frame zero when the skill turns castable,
                // except when it is coming out of a global cooldown.
                if (canCast 
                    && this.castAnimator != null
                    && !this.isInGlobalCoolDown)
                {
                    this.castAnimator.Play("Show", -1, 0f);
                }
            }
          
            this.canCastWatcher.CheckChanges();

            var cooldown = IsCooldown();

            if (CooldownCounter.enabled != cooldown)
                CooldownCounter.enabled = cooldown;

            if (IsCooldown())
            {
                UpdateCooldownTimerAndProgressbar();
            }
        }
        /// <summary>
        /// Starts true so that a castable first frame does not count as a transition and does not
        /// play the animation.
        /// </summary>
        private bool lastCanCastValue = true;
        protected virtual bool CanCast()
        {
            return (!IsCooldown() && SkillIsReady());
        }

        protected virtual bool IsCooldown()
        {
            // A null skill makes the lifted comparison false, so no skill means no cooldown.
            return Skill?.CurrentCooldownTime > 0;
        }

        protected virtual bool SkillIsReady()
        {
            // A missing skill counts as ready.
            return Skill == null || Skill.IsReady;
        }

        protected virtual void OnCanCastStateChanged(bool canCast)
        {
            // A button that cannot cast shows its icon at 40 percent opacity and a completely
            // filled overlay; an active cooldown then replaces that fill with the real remaining
            // fraction.
            CurrentIcon.color = canCast ? Color.white : new Color(1, 1, 1, 0.4f);
            DisabledIcon.enabled = !canCast;
            DisabledIcon.fillAmount = canCast ? 0 : 1;

            if (IsCooldown())
                UpdateCooldownTimerAndProgressbar();
        }

        protected virtual void UpdateCooldownTimerAndProgressbar()
        {
            if (Skill == null || UnitObject == null)
                return;

            float cooldown = Skill.CurrentCooldownTime;
            float maxCooldown = SkillConfig.CoolDownTime;

            // The cast aspect is looked up on the unit first and then on its user object; if
            // neither has one, neither the text nor the fill is updated.
            var castSkillAspect = UnitObject.GetActiveAspect<ICastSkillsAspect>()
                ?? UnitObject?.GetUserObject()?.GetActiveAspect<ICastSkillsAspect>();
            
            if (castSkillAspect == null)
                return;

            float modifator = castSkillAspect.SkillReloadingModificator.CurrentValue;

            // The counter shows whole seconds truncated toward zero, and its text is rebuilt only
            // when that number changes; zero shows an empty string.
            int currentTime = (int)cooldown;
            if (lastUpdateTime != currentTime)
            {
                lastUpdateTime = currentTime;
                CooldownCounter.text = lastUpdateTime > 0 ? lastUpdateTime.ToString() : "";
            }

            // Example: 4.6 seconds left, a CoolDownTime of 10 and a modifier of 0.8 give 4.6 / 8 =
            // 0.575, and the counter reads 4.
            DisabledIcon.fillAmount = cooldown / (maxCooldown * modifator);
        }
    }
}
