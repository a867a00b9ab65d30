/*
 * Marks the owner dead the first time its health reaches zero or below, raises OnDeath and sends
 * the owner to cache. The health aspect is looked up lazily: Update polls each frame until it is
 * found, then subscribes to its health changes once. Release sets IsDead so later health changes
 * raise nothing.
 */
using Core.GameLogic.Aspects;
using System;
using Core.GameLogic.GameObjects;
using UnityEngine;
using UnityHelpers.NetworkExtension;
using Core.GameLogic.Aspects.Configs;
using UnityEngine.Networking;

namespace ClientSideTutorials.Aspects
{
    public class TutorialDeathAspect : BaseNetworkAspect, IDeathAspect
    {
        private IHealthAspect healthAspect;
        /// <summary>
        /// Stops Update from subscribing to OnHealthChange more than once.
        /// </summary>
        private bool isHealthAspectsSetted;
        
        public event Action<IGameObject, IGameObject, CorpseType> OnDeath;

        public bool IsDead { get; private set; }

        public override void AllAspectsStarted()
        {
            IsDead = false;
        }

        public void Update()
        {
            if (!isHealthAspectsSetted)
            {
                if (healthAspect == null)
                {
                    healthAspect = Owner.GetActiveAspect<IHealthAspect>();
                }

                if (healthAspect != null)
                {
                    isHealthAspectsSetted = true;
                    healthAspect.OnHealthChange += OnHealthChange;
                }
            }
        }

        private void OnHealthChange(float f)
        {
            // The IsDead guard makes death fire only once, even if more damage lands after health
            // reaches zero.
            if (!IsDead && healthAspect.CurrentHealth <= 0)
            {
                IsDead = true;
                // No killer or victim is passed, and the corpse type is always Default.
                OnDeath?.Invoke(null, null, CorpseType.Default);
                Owner.SendToCache();
            }
        }
        
        public override void Release()
        {
            IsDead = true;
        }
    }
}
