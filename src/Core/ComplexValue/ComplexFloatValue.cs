/*
 * Float ComplexValue that writes its current value to the network as one single-precision float
 * and reads it back through SetCurrentValue, since the public CurrentValue setter refuses writes.
 */
using System;
using Core.CombineValue;
using UnityEngine.Networking;

namespace Core.ComplexValue {
  public class ComplexFloatValue : ComplexValue<float, FloatModificator, NumberModificaionType> {
    public ComplexFloatValue(float startValue, bool necessarilySerialize = true, Action<float> onChangeValue = null) : base(startValue, necessarilySerialize, onChangeValue) { }
    
    public override void Serialize(NetworkWriter writer) { writer.Write(CurrentValue); }
    public override void Deserialize(NetworkReader networkReader) { SetCurrentValue(networkReader.ReadSingle()); }
  }
}
