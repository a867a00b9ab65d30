/*
 * Resist type bound to OnBeforeDamageResistConfig through BaseResist, adding no members.
 */
using Core.GameLogic.GameObjects;

namespace Core.Shared.GameLogic.GameObjects {
  public class OnBeforeDamageResist : BaseResist<OnBeforeDamageResistConfig> {
    
  }
}
