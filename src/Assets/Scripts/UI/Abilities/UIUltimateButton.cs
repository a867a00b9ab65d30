/*
 * Specializes the ability button for an ultimate charged by energy. Energy below full counts as a
 * cooldown, so the ultimate becomes castable only with full energy, no running cooldown and a
 * ready skill. While energy is lacking, the button hides its icon and shows a progress fill with a
 * percent label. Once energy is full but a cooldown still runs, the seconds counter inherited from
 * the base button takes over. A ready effect plays when a can-cast change finds the energy newly
 * full.
 */
using System;
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.Configures;
using Core.GameLogic.GameObjects;
using InGameTutorialsAssistants;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Abilities
{
    public class UIUltimateButton : UIAbilityButton
    {
        [SerializeField] protected Image ultimateProgressBackground;
        [SerializeField] protected Image ultimateProgress;
        [SerializeField] protected Text ultimateProgressCounter;
        [SerializeField] protected GameObject onReadyFxPrefab;

        [SerializeField] private GameObject onReadyObject;
        [SerializeField] private Animator effectOnCanCast;

        /// <summary>
        /// These animator parameter hashes are computed once so that SetBool avoids looking up
        /// strings.
        /// </summary>
        protected static int ANIMATOR_PULSATION = Animator.StringToHash("pulsation");
        protected static int ANIMATOR_PULSATION_ENERGY_BOOST = Animator.StringToHash("pulsationEnergyBoost");

        /// <summary>
        /// Starts true so that the first CheckCounterEnable call that finds no counter state
        /// actually disables the counter.
        /// </summary>
        private bool coolDownCounterEnabledState = true;
        private GameObject _onReadyFx;
        private float lastEnergyPercent = float.MinValue;
        private float lastEnergyValue = 0;
        private float lastEnergyProgress = float.MinValue;

        [SerializeField]
        private UltimatesAssistantLogic ultimateAssistantLogic;

        public bool GetCastState
        {
            get
            {
                return this.CanCast();
            }
        }

        protected SkillEnergy EnergySkill
        {
            get { return Skill as SkillEnergy; }
        }

        protected float EnergyPercent
        {
            // A skill that is not an energy skill reports 0, which keeps IsCooldown true and the
            // button never castable.
            get { return EnergySkill?.EnergyPercent ?? 0; }
        }

        public override void Initialize(SkillConfig skillConfig, IGameObject unitObject)
        {
            // The counter is hidden before base.Initialize because the base clears it only when an
            // icon was found.
            CooldownCounter.enabled = false;
            base.Initialize(skillConfig, unitObject);
            // Applies the ultimate's visuals at once instead of waiting for the watcher's first
            // change.
            OnCanCastStateChanged(CanCast());

            if (this.ultimateAssistantLogic != null)
            {
                this.ultimateAssistantLogic.Initialize(this.SkillConfig);
            }
        }

        protected override bool IsCooldown()
        {
            return (base.IsCooldown() || EnergyPercent < 1);
        }

        [UsedImplicitly]
        protected override void Update()
        {
            if (!this.IsInteractable)
                return;
            
            canCastWatcher.CheckChanges();
            CheckCounterEnable();

            if (IsCooldown())
            {
                UpdateCooldownTimerAndProgressbar();
            }
        }

        protected override void OnCanCastStateChanged(bool canCast)
        {
            // The effect plays only when energy is now full and the value recorded at the previous
            // can-cast change was below full; lastEnergyValue is then updated for the next change.
            if (EnergySkill != null && EnergyPercent >= 1 && lastEnergyValue < 1)
            {
                PlayreadyFx();
            }

            if (EnergySkill == null)
            {
                lastEnergyValue = 0;
            }
            else
            {
                lastEnergyValue = EnergyPercent;
            }

            if (!CurrentIcon)
                return;

            // The base overlay stays off; the icon shows only when castable and the progress
            // images only when not.
            DisabledIcon.enabled = false;
            ultimateProgressCounter.gameObject.SetActive(!canCast);
            CurrentIcon.enabled = canCast;
            ultimateProgress.enabled = !canCast;
            ultimateProgressBackground.enabled = !canCast;

            // Pulsation is switched off when casting becomes impossible, but only SetPulstation
            // switches it on.
            if(!canCast)
            {
                effectOnCanCast.SetBool(ANIMATOR_PULSATION, false);
            }
        }

        public void SetPulstation(bool value)
        {
            effectOnCanCast.SetBool(ANIMATOR_PULSATION, value);
        }

        protected override void UpdateCooldownTimerAndProgressbar()
        {
            CheckCounterEnable();

            if (coolDownCounterEnabledState)
            {
                base.UpdateCooldownTimerAndProgressbar();

                if (ultimateProgressCounter.text != "")
                    ultimateProgressCounter.text = "";
            }
            else
            {
                // Example: energy of 0.423 gives CeilToInt(42.3) = 43 and the label "43 %". The
                // text is rebuilt only when that whole percent changes.
                int progress = Mathf.CeilToInt(EnergyPercent * 100);
                if (lastEnergyProgress != progress)
                {
                    lastEnergyProgress = progress;

                    ultimateProgressCounter.text = $"{lastEnergyProgress} %";
                }
            }
           

            // The fill is clamped to 0..1 and written only when the clamped value changes.
            var energyPercent = Mathf.Clamp01(EnergyPercent);
            if (lastEnergyPercent != energyPercent)
            {
                lastEnergyPercent = energyPercent;
                ultimateProgress.fillAmount = lastEnergyPercent;
            }
        }

        private void CheckCounterEnable()
        {
            // The seconds counter shows only for a real cooldown with full energy; calling
            // base.IsCooldown bypasses this class's energy rule.
            bool cooldownCounterState = base.IsCooldown() && EnergyPercent >= 1f;
            if (coolDownCounterEnabledState != cooldownCounterState)
            {
                CooldownCounter.enabled = cooldownCounterState;
                coolDownCounterEnabledState = cooldownCounterState;
            }
        }

        private void PlayreadyFx()
        {
            try
            {
                // Without a prefab, the fallback object is activated instead.
                if (!onReadyFxPrefab || onReadyFxPrefab == null)
                {
                    if(onReadyObject != null)
                    {
                        this.onReadyObject.SetActive(true);
                    }

                    return;
                }

                // The effect is created once under this button and then reused; calling Stop and
                // Clear before Play restarts its particles from the beginning.
                if (!_onReadyFx)
                    _onReadyFx = GameObject.Instantiate(onReadyFxPrefab, transform);

                var ps = _onReadyFx.GetComponent<ParticleSystem>();

                if (!ps)
                    return;
                ps.Stop();
                ps.Clear();
                ps.Play();
            }
            catch (Exception e)
            {
                Core.Debug.LogError($"Error on ultimate fx'es': {e}");
            }
        }
    }
}
