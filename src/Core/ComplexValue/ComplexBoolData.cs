/*
 * Serializable bool base value with an id that initializes a ComplexValue of bool from itself and
 * a user id.
 */
using System;
using Core.ComplexValue;

namespace Core.ComplexValue {
  [Serializable]
  public class ComplexBoolData : ComplexValueData<bool, BoolModificator, LogicalModificationType>, IComplexData {
    public override void InitializeValue(ComplexValue<bool, BoolModificator, LogicalModificationType> complexValue, short userId) {
      complexValue.InitializeValue(this, userId);
    }
  }
}
