/*
 * Base for bridge visuals. TryInitialize finds the NetworkObject at or above rootTransform and
 * caches its capturable and fog-of-war aspects for subclasses. Subclasses call it from Start and
 * skip their subscriptions when it returns false.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.CaptureAspects;
using Core.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.Visual.Bridges
{
    public class BridgeVisualBase : MonoBehaviour
    {
        [SerializeField]
        protected Transform rootTransform;

        protected ICapturableAspect capturableAspect;
        protected IFogOfWarActorAspect fogOfWarActor;

        [UsedImplicitly]
        protected bool TryInitialize()
        {
	        // GetComponentInParent checks rootTransform's own object first and then its ancestors.
	        var networkObject = rootTransform.GetComponentInParent<NetworkObject>() ?? rootTransform.GetComponent<NetworkObject>();
	        // With no NetworkObject both aspects stay null, and the checks below log an error and
	        // return false.
	        capturableAspect = networkObject?.GetActiveAspect<ICapturableAspect>();
	        fogOfWarActor = networkObject?.GetActiveAspect<IFogOfWarActorAspect>();

	        if (capturableAspect == null)
	        {
		        Debug.LogError("Capturable aspect are null!!!");
		        return false;
	        }

	        if (fogOfWarActor == null)
	        {
		        Debug.LogError("Fog of war actor are null!!!");
		        return false;
	        }

	        return true;
        }
    }
}
