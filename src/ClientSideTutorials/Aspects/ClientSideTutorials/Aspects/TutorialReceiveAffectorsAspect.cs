/*
 * Holds at most one tutorial affector per TutorialAffectorType on its owner and drives them on a
 * 0.5-second tick. AddTutorialAffector either refreshes an existing affector's lifetime or
 * creates, stores and initializes a new one. Update counts each lifetime down, calls
 * AffectorUpdate and removes expired affectors; Release removes them all. Of the
 * IReceiveAffectorAspect members, CountOfAffectors always returns -1 and the enumerables are never
 * assigned.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using ClientSideTutorials.Aspects.Affectors;
using UnityEngine;
using UnityEngine.Networking;

namespace ClientSideTutorials.Aspects.ClientSideTutorials.Aspects
{
    public class TutorialReceiveAffectorsAspect : BaseAspect, IReceiveAffectorAspect
    {
        private float updateDelay = 0.5f;
        /// <summary>
        /// Counts down to the next tick; it starts at one full delay, so the first tick falls 0.5
        /// seconds in.
        /// </summary>
        private float nextUpdateTime = 0.5f;
        
        Dictionary<TutorialAffectorType, TutorialAffector> affectors = new Dictionary<TutorialAffectorType, TutorialAffector>();
        
        public void OnDeserialize(NetworkReader networkReader, bool isInitialState)
        {
        }

        public int CountOfAffectors(AffectorConfig affectorConfig)
        {
            return -1;
        }

        public IEnumerable<AffectorConfig> AffectorsEnumerable { get; }
        public IEnumerable<HashSet<IAffector>> AffectorsHashSet { get; }
        public Action<IAffector> OnUpdateAffector { get; set; }
        public Action<IAffector> OnAddAffector { get; set; }
        public Action<IAffector> OnRemoveAffector { get; set; }

        public void AddTutorialAffector(TutorialAffectorType affectorType)
        {
            foreach (var affector in affectors)
            {
                if (affector.Key == affectorType)
                {
                    affector.Value.RefreshAffector();
                    return;
                }
            }

            TutorialAffector tutorialAffector = null;
            switch (affectorType)
            {
                case TutorialAffectorType.FlameAffector:
                    tutorialAffector = new TutorialAffectorFlame();
                    break;
                case TutorialAffectorType.StunAffector:
                    tutorialAffector = new TutorialAffectorStun();
                    break;
                default:
                    // Unknown types fall back to a flame affector, stored under the requested key.
                    tutorialAffector = new TutorialAffectorFlame();
                    break;
            }

            affectors.Add(affectorType, tutorialAffector);
            tutorialAffector.InitializeAffector(Owner);
        }

        private void Update()
        {
            nextUpdateTime -= Time.deltaTime;
            if (nextUpdateTime > 0) return;
            nextUpdateTime = updateDelay;

            // Expired keys are gathered and removed after the loop, since the dictionary cannot be
            // changed while it is enumerated.
            List<TutorialAffectorType> removeAffectors = new List<TutorialAffectorType>();
            
            foreach (var affector in affectors)
            {
                affector.Value.LifeTime -= updateDelay;
                affector.Value.AffectorUpdate();

                // AffectorUpdate runs before the expiry check, so a flame with LifeTime 5 gets 11
                // ticks. LifeTime goes 4.5, 4.0 ... 0, which is kept; on the tick at -0.5 it
                // updates and is then removed, dealing 110 damage in all.
                if (affector.Value.LifeTime < 0)
                {
                    removeAffectors.Add(affector.Key);
                    affector.Value.RemoveAffector();
                }
            }

            foreach (var removeAffector in removeAffectors)
            {
                affectors.Remove(removeAffector);
            }
        }

        public override void Release()
        {
            foreach (var affector in affectors)
            {
                affector.Value.RemoveAffector();
            }
            
            affectors.Clear();
        }
    }
}
