/*
 * Base for modifiers that carry a type and a value, transform a running value given the base
 * value, and report a sort priority.
 */
using System;
using UnityHelpers.NetworkExtension;

namespace Core.ComplexValue {
  #region EnumModificatorTypes

  #endregion

  [Serializable]
  public abstract class ComplexValueModificator<TValue, TModificatorType> {
    #region Properties

    public abstract TModificatorType ModificatorType { get; set; }
    public abstract TValue Value { get; set; }

    #endregion

    #region Constructor

    /// <summary>
    /// Assigns through the abstract properties, so the derived setters run before the derived
    /// constructor body.
    /// </summary>
    protected ComplexValueModificator(TModificatorType modificatorType, TValue value) {
      ModificatorType = modificatorType;
      Value           = value;
    }


    /// <summary>
    /// Two modifiers are equal when both value and type match, and CombineValue relies on this to
    /// find the modifier to remove.
    /// </summary>
    public override bool Equals(object comparer) {
      var cv = comparer as ComplexValueModificator<TValue, TModificatorType>;
      
      if (cv.Value.Equals(Value))
        return cv.ModificatorType.Equals(ModificatorType);
      
      return false;
    }

    #endregion

    #region Apply

    public abstract TValue ApplyTo(TValue value, TValue baseValue);

    #endregion

    #region SortOrder

    public abstract int GetPriority();

    #endregion
  }
}
