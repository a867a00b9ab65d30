/*
 * Serializable float base value with an id that initializes a ComplexValue of float from itself
 * and a user id.
 */
using System;
using Core.ComplexValue;

namespace Core.ComplexValue {
  [Serializable]
  public class ComplexFloatData : ComplexValueData<float, FloatModificator, NumberModificaionType>, IComplexData {
    public override void InitializeValue(ComplexValue<float, FloatModificator, NumberModificaionType> complexValue, short userId) {
      complexValue.InitializeValue(this, userId);
    }
  }
}
