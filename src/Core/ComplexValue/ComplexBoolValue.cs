/*
 * Bool ComplexValue that writes its current value to the network as one bool. On reading, it sets
 * that value through SetCurrentValue, so change events can fire.
 */
using System;
using Core.ComplexValue;
using UnityEngine.Networking;

namespace Core.ComplexValue {
  public class ComplexBoolValue : ComplexValue<bool, BoolModificator, LogicalModificationType> {
    public ComplexBoolValue(bool startValue, bool necessarilySerialize = true, Action<bool> onChangeValue = null) : base(startValue, necessarilySerialize, onChangeValue) { }

    public override void Serialize(NetworkWriter writer) { writer.Write(CurrentValue); }
    public override void Deserialize(NetworkReader networkReader) { SetCurrentValue(networkReader.ReadBoolean()); }
  }
}
