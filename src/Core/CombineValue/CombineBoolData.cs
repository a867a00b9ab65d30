/*
 * Bool data type that initializes a given ComplexValue of bool from its own base value and a user
 * id.
 */
using Core.ComplexValue;
using Core.CombineValue;

namespace Core.CombineValue {
  public class CombineBoolData : ComplexBoolData {
    public override void InitializeValue(ComplexValue<bool, BoolModificator, LogicalModificationType> combineValue, short userId) {
      combineValue.InitializeValue(this, userId);
    }
  }
}
