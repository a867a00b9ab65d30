/*
 * Resist config asset created from the ResistConfigs editor menu. Its Create override returns null
 * instead of building a resist for the owner.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects {
  [Serializable]
  [SerializeConfigInfo(" ")]
  [CreateAssetMenu(fileName = "OnBeforeDamageResist", menuName = "Configs/ResistConfigs/OnBeforeDamageResist")]
  public class OnBeforeDamageResistConfig : ResistConfig {
    public override IResist Create(IGameObject owner) {
      return null;
    }
  }
}
