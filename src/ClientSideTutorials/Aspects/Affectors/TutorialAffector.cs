/*
 * Base for timed tutorial effects on a game object. InitializeAffector binds an owner and sets
 * LifeTime. The receiving aspect counts LifeTime down between AffectorUpdate calls. RemoveAffector
 * hides the visual, then the subclass ReleaseAffector undoes its changes.
 */
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace ClientSideTutorials.Aspects.Affectors
{
    public abstract class TutorialAffector 
    {
        public float LifeTime;
        
        protected GameObject affectorObject;

        public abstract void AffectorUpdate();

        public abstract float AffectorLength();

        public abstract string EffectPath();

        public abstract void InitializeAffector(IGameObject owner);

        public void RefreshAffector()
        {
            LifeTime = AffectorLength();
        }
        
        protected void InitializeEffectObject(Transform parent)
        {
            // The visual is instantiated only once per affector; later calls reparent, recenter
            // and reactivate the same object.
            if (affectorObject == null)
            {
                affectorObject = GameObject.Instantiate(Resources.Load(EffectPath()) as GameObject);
            }

            affectorObject.transform.parent = parent;
            affectorObject.transform.localPosition = Vector3.zero;
            affectorObject.SetActive(true);
        }

        public void RemoveAffector()
        {
            if (affectorObject != null)
            {
                affectorObject.SetActive(false);
            }

            ReleaseAffector();
        }
        
        protected abstract void ReleaseAffector();
    }
}
