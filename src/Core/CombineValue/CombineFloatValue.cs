/*
 * Float CombineValue whose result is its base value run through priority-ordered float modifiers,
 * with an optional change callback.
 */
using System;
using Core.ComplexValue;
using UnityHelpers.NetworkExtension;
using UnityEngine.Networking;

namespace Core.CombineValue {
  public class CombineFloatValue : CombineValue<float, FloatModificator, NumberModificaionType> {
    public CombineFloatValue(float startValue, Action<float> onChangeValue = null) : base(startValue, onChangeValue) { }
  }
}
