/*
 * Holds a value and raises OnChangeValue after each assignment that changes it, as judged by the
 * overridable ValuesIsEqual. The constructor sets the start value without raising the event.
 */
using System;
using UnityHelpers.NetworkExtension;

namespace Core.CombineValue {
  public abstract class CombineVariable<TType> : ICombineVariable {
    #region Properties

    private          TType currentValue;
    public virtual TType CurrentValue {
      get {
        return currentValue;
      }
      set {
        if (ValuesIsEqual(currentValue, value))
          return;
        
        currentValue = value;
        OnChangeValue?.Invoke(currentValue);
      }
    }

    #endregion

    public event Action<TType> OnChangeValue;

    protected CombineVariable(TType startValue, Action<TType> onChangeValue = null) {
      currentValue = startValue;

      if (onChangeValue != null) {
        OnChangeValue += onChangeValue;
      }
    }

    protected virtual bool ValuesIsEqual(TType a, TType b) {
      return a.Equals(b);
    }
  }
}
