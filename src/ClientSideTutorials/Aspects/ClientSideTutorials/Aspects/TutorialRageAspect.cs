/*
 * Rage meter for a tutorial unit. AllAspectsStarted builds MaxRage from the config and, for the
 * player, registers the owner with the tutorial abilities controller. AddRage accumulates rage,
 * capped at MaxRage's base value, and reports each change through OnRageChanged.
 */
using System;
using Core.ComplexValue;
using Core.GameLogic;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using UnityEngine;
using UnityEngine.Networking;

namespace ClientSideTutorials.Aspects.ClientSideTutorials.Aspects
{
    public class TutorialRageAspect : BaseAspect, IRageAspect
    {
        private TutorialRageAspectConfig Config => GetConfig<TutorialRageAspectConfig>();

        /// <summary>
        /// Starts false, so AddRage ignores every call until other code opens it.
        /// </summary>
        public bool IsAbleToReceiveRage = false;

        public ComplexFloatValue MaxRage { get; private set; }

        public float CurrentRage { get; set; }

        public Action<float> OnRageChanged { get; set; }

        public override void Release()
        {

        }

        public void OnDeserialize(NetworkReader networkReader, bool isInitialState)
        {

        }

        public ComplexFloatValue ChangingRagePerIteration { get; }
      
        public override void AllAspectsStarted()
        {
            MaxRage = new ComplexFloatValue(Config.MaxRage);
            if (Config.IsPlayer)
            {
                TutorialAbilitiesController.Instance.SetUnit(Owner);
            }
        }

        public void AddRage(float value)
        {
            if (!IsAbleToReceiveRage)
            {
                return;
            }
            
            CurrentRage += value;

            // Capped at BaseValue: with a base of 100 and 90 current, adding 25 gives 100.
            // Negative additions are not clamped at zero.
            if (CurrentRage > MaxRage.BaseValue)
            {
                CurrentRage = MaxRage.BaseValue;
            }

            OnRageChanged?.Invoke(CurrentRage);
        }
    }
}
