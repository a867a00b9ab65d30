/*
 * Serializable value with a base value, whose CurrentValue can only be set from derived code
 * through SetCurrentValue, because the public setter just logs an error. InitializeValue takes the
 * id and base value from data and sets the current value straight to that base. Release restores
 * the base value again. Nothing in this class reads the modifier list, so modifiers play no part
 * in its value.
 */
using UnityHelpers.NetworkExtension;
using System;
using System.Collections.Generic;

namespace Core.ComplexValue {
  public abstract class ComplexValue<TValue, TMod, TModType> : SerializableVariable<TValue>
    where TMod : ComplexValueModificator<TValue, TModType> {
    #region Properties

    public TValue BaseValue { get;  private set; }

    public override TValue CurrentValue {
      get { return base.CurrentValue; }
      set { UnityEngine.Debug.LogError("In complex value for set CurrentValue use SetCurrentValue()!"); }
    }

    protected void SetCurrentValue(TValue value) { base.CurrentValue = value; }

    #endregion

    #region Constants

    protected int   Id;
    protected short userId;

    #endregion

    #region Fields

    /// <summary>
    /// Используется только в комбайн-переменных
    /// </summary>
    protected          List<TMod>                    selfModificators = new List<TMod>();
    private            bool                          isReleased       = true;
    private readonly   Dictionary<string, TMod>      modificatorsByKeys = new Dictionary<string, TMod>();

    #endregion

    /// <summary>
    /// necessarilySerialize and onChangeValue are passed on to SerializableVariable. BaseValue
    /// equals the start value until InitializeValue replaces it.
    /// </summary>
    protected ComplexValue(TValue startValue, bool necessarilySerialize = true, Action<TValue> onChangeValue = null) : base(startValue, necessarilySerialize, onChangeValue) {
      BaseValue = startValue;
    }

    #region EventHandlers

    #endregion

    #region IInitializable

    public void InitializeValue(ComplexValueData<TValue, TMod, TModType> data, short newUserId) {
      isReleased = false;
      Id         = data.Id;
      
      BaseValue = data.BaseValue;
      userId    = newUserId;

      SetCurrentValue(BaseValue);
    }

    #endregion

    public void Release() {
      base.CurrentValue = BaseValue;
      isReleased        = true;
    }

    public string GetDebugInfo() {
      return "NaN";
    }
  }
}
