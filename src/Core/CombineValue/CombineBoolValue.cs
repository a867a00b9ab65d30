/*
 * Bool CombineValue built from a start value, with an optional callback run whenever the value
 * changes.
 */
using System;
using Core.ComplexValue;
using Core.CombineValue;

namespace Core.CombineValue {
  public class CombineBoolValue : CombineValue<bool, BoolModificator, LogicalModificationType> {
    public CombineBoolValue(bool startValue, Action<bool> onChangeValue = null) : base(startValue, onChangeValue) { }

  }
}
