/*
 * Bool modifier whose priority is its type's enum number and which forces a fixed result: TurnOn
 * and TurnOnForce yield true, TurnOff and TurnOffForce yield false, whatever the running or base
 * value is.
 */
using System;
using UnityEngine;

namespace Core.ComplexValue {
  [Serializable]
  public class BoolModificator : ComplexValueModificator<bool, LogicalModificationType>, IModificator {
    public BoolModificator(LogicalModificationType modificatorType, bool value) : base(modificatorType, value) { }

    /// <summary>
    /// The base constructor assigns through the property overrides, so these fields hold the
    /// constructor arguments.
    /// </summary>
    [SerializeField] private LogicalModificationType modificationType;
    [SerializeField] private bool value;

    public          override LogicalModificationType ModificatorType      {
      get {
        return modificationType;
      }
      set {
        modificationType = value;
      }
    }
    public override bool                        Value           { 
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
    /// Each recognized type ignores its inputs, so in a priority-sorted chain the last modifier
    /// applied decides the result. An unknown type logs an error and returns Value.
    /// </summary>
    public override bool ApplyTo(bool newValue, bool baseValue) {
      switch (ModificatorType) {
        case LogicalModificationType.TurnOn:
        case LogicalModificationType.TurnOnForce:
          return true;
        case LogicalModificationType.TurnOff:
        case LogicalModificationType.TurnOffForce:
          return false;
      }

      Debug.LogError($"Can't find necessary modificationType type for bool modificator equals {modificationType}");
      return Value;
    }

    public IModificator Copy() {
      return new BoolModificator(ModificatorType, Value);
    }
  }
}
