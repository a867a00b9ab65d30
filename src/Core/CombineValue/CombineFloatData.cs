/*
 * Serializable float data that hands itself and a user id to a ComplexValue, so that value takes
 * this data's id and base value.
 */
using System;
using Core.ComplexValue;
using Core.CombineValue;

namespace Core.CombineValue {
  [Serializable]
  public class CombineFloatData : ComplexValueData<float, FloatModificator, NumberModificaionType>, IComplexData {
    public override void InitializeValue(ComplexValue<float, FloatModificator, NumberModificaionType> combineValue, short userId) {
      combineValue.InitializeValue(this, userId);
    }
  }
}
