/*
 * Supplies the proxy base and a lookup helper. GetProxyObject returns a component's proxy when it
 * has one and the component otherwise. ProxyObject holds a swappable target and runs before and
 * after hooks around each real change.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Guns;
using Core.GameLogic.Morphing;
using Core.Groups;
using Core.Visual;
using UnityEngine;

namespace Core.Factories
{
    public static class ProxyObjectExtension
    {
        public static TInterface GetProxyObject<TInterface>(this GameObject gameObject)
        {
            // A GameObject without the component yields null.
            var component = gameObject.GetComponent<TInterface>();
            
            var proxyTarget = component as IProxyTarget<TInterface>;
            if (proxyTarget != null)
                return proxyTarget.ProxyObject;
            
            return component;
        }
    }
    
    public abstract class ProxyObject<TInterface> : IProxyObject<TInterface> where TInterface : class
    {
        private TInterface referenceObject;

        public abstract void PreReleaseCache();

        public TInterface ReferenceObject
        {
            get { return referenceObject; }
            set { SetReferenceObject(value); }
        }

        protected abstract TInterface GetSelfInterface();

        protected void SetReferenceObject(TInterface value)
        {
            // Reference equality: reassigning the same target, null included, skips both hooks.
            if (referenceObject == value) return;

            BeforeChangeReferenceObject();

            referenceObject = value;

            AfterChangeReferenceObject();
        }

        protected virtual void BeforeChangeReferenceObject()
        {
            
        }

        protected virtual void AfterChangeReferenceObject()
        {
            
        }
    }
}
