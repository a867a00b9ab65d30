/*
 * Generic base that ties an aspect interface to its MonoBehaviour implementation; both type
 * properties are sealed to the type arguments. Create instantiates nothing: it finds the
 * TAspectRealization component already on the owner's game object and initializes it with this
 * config.
 */
using System;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Aspects.Configs
{
  public abstract class AspectConfigBase<TAspectInterface, TAspectRealization> : AspectConfig
    where TAspectRealization : UnityEngine.MonoBehaviour, IAspect
    where TAspectInterface : IAspect
  {
    public sealed override Type ObjectInterfaceType => typeof(TAspectInterface);
    public sealed override Type ObjectType => typeof(TAspectRealization);

    public override IAspect Create(IGameObject owner)
    {
      if (owner == null)
      {
        Debug.LogError("Owner can't be null");
        return null;
      }

      // The owner must implement IMonoBehaviour, or this cast throws InvalidCastException; a
      // missing component logs an error and returns null.
      var aspect = ((IMonoBehaviour) owner).gameObject.GetComponent<TAspectRealization>();
      if (aspect != null)
      {
        aspect.Initialize(owner, this);
      }
      else
      {
        Debug.LogError($"Can't find Aspect on object! object: {owner.GameObjectConfig?.name} " +
                       $"aspect config: " + this.name);
      }

      return aspect;
    }
  }
}
