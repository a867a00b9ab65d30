/*
 * Condition asset that carries a node id and a buildable-area id set in the inspector. The
 * owner/target overload throws on every call, so callers have to use the ProcessContext overload.
 * As shown, that overload returns false for any context and ids.
 */
using System;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
  [CreateAssetMenu(fileName = "AblePutOnNodeConditionConfig", menuName = "Configs/Condition/AblePutOnNodeConditionConfig")]
  [Serializable]
  public class AblePutOnNodeConditionConfig : ConditionConfig
  {
    
    [SerializeField]
    [SerializeFieldName("NodeId", "Идентификатор узла, на котором строится башня")]
    public string NodeId;
    
    [SerializeField]
    [SerializeFieldName("BuildableAreaId", "Идентификатор блока, на котором строится башня")]
    public string BuildableAreaId;

    /// <summary>
    /// Throws on every call, whatever the owner and target are.
    /// </summary>
    public override bool GetCondition(IGameObject owner, IGameObject target)
    {
      throw new Exception($"We can't validate this condition without context!!!");
    }

    public override bool GetCondition(ProcessContext context, string casterId, string targetId)
    {
      return false;
    }
  }
}
