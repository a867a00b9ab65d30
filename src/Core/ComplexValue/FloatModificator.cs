/*
 * Float modifier whose priority is its type's enum number. ApplyTo combines the running value, the
 * base value and Value according to the type.
 */
using System;

namespace Core.ComplexValue {
  [Serializable]
  public class FloatModificator : ComplexValueModificator<float, NumberModificaionType>, IModificator {
    public FloatModificator(NumberModificaionType modificatorType, float value) : base(modificatorType, value) { }

    [UnityEngine.SerializeField] private NumberModificaionType modificationType;
    /// <summary>
    /// Constructed instances take the constructor's value, because the base constructor assigns it
    /// after this initializer runs.
    /// </summary>
    [UnityEngine.SerializeField] private float                 value = 1f;

    public override NumberModificaionType ModificatorType {
      get {
        return modificationType;
      }
      set {
        modificationType = value;
      }
    }
    public override float     Value           { 
      get {
        return value;
      }
      set {
        this.value = value;
      }
    }

    public override int GetPriority() {
      return (int) ModificatorType;
    }

    /// <summary>
    /// With a running value of 12, a base of 10 and Value 0.5: IncrementResult gives 12.5,
    /// IncrementMultiplicatedBase gives 17, MultiplicateResult gives 6, and MultiplicateBase gives
    /// 5, which discards all earlier modifiers' work. An unknown type logs an error and returns
    /// Value.
    /// </summary>
    public override float ApplyTo(float newValue, float baseValue) {
      switch (ModificatorType) {
        case NumberModificaionType.IncrementResult:
          return newValue + Value;
        case NumberModificaionType.IncrementMultiplicatedBase:
          return newValue + baseValue * Value;
        case NumberModificaionType.MultiplicateResult:
          return newValue * Value;
        case NumberModificaionType.MultiplicateBase:
          return baseValue * Value;
      }

      Debug.LogError($"Can't find necessary modificationType type for float modificator equals {modificationType}");
      return Value;
    }

    public IModificator Copy() {
      return new FloatModificator(ModificatorType, Value);
    }
  }
}
