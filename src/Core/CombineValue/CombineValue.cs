/*
 * Computes a value from a base value plus a list of modifiers, applied one after another in
 * ascending priority order. The result goes out through the inherited CurrentValue, so change
 * events fire only when the result differs. Outside writes to CurrentValue are refused, and the
 * value changes only by recalculation or Release. Modifiers are added bare or under a string key,
 * and a new modifier under a key replaces the old one. InitializeValue loads the base from data
 * and recalculates over any modifiers still attached, and Release drops the modifier list and
 * restores the base value.
 */
using System;
using System.Collections.Generic;
using Core.ComplexValue;
using UnityHelpers.NetworkExtension;

namespace Core.CombineValue {
  public abstract class CombineValue<TValue, TMod, TModType> : CombineVariable<TValue>
    where TMod : ComplexValueModificator<TValue, TModType> {
    #region Properties

    public TValue BaseValue { get; private set; }

    public override TValue CurrentValue {
      get { return base.CurrentValue; }
      // Assigning here only logs an error and keeps the old value, so callers cannot overwrite the
      // modifier result.
      set { UnityEngine.Debug.LogError("In complex value for set CurrentValue use SetCurrentValue()!"); }
    }

    protected void SetCurrentValue(TValue value) { base.CurrentValue = value; }

    #endregion

    #region Constants

    protected int Id;
    protected short userId;

    #endregion

    #region Fields

    /// <summary>
    /// Используется только в комбайн-переменных
    /// </summary>
    protected List<TMod> selfModificators = new List<TMod>();
    private bool isReleased = true;
    private readonly Dictionary<string, TMod> modificatorsByKeys = new Dictionary<string, TMod>();

    #endregion

    protected CombineValue(TValue startValue, Action<TValue> onChangeValue = null) : base(startValue, onChangeValue) {
      BaseValue = startValue;
    }

    #region EventHandlers

    #endregion

    #region IInitializable

    public void InitializeValue(ComplexValueData<TValue, TMod, TModType> data, short newUserId) {
      isReleased = false;
      Id = data.Id;

      BaseValue = data.BaseValue;
      userId = newUserId;

      CalculateCurrentValue();
    }

    #endregion

    public void Release() {
      selfModificators.Clear();
      base.CurrentValue = BaseValue;
      isReleased = true;
    }

    /// <summary>
    /// A null modifier is not stored, but the value is still recalculated.
    /// </summary>
    public void AddModificator(TMod modificator) {
      if (modificator != null) {
        selfModificators.Add(modificator);
      }

      CalculateCurrentValue();
    }

    /// <summary>
    /// Removing the old keyed modifier first keeps at most one per key: after SetModificator(m1,
    /// "a") and then SetModificator(m2, "a"), only m2 stays applied. A null key just adds the
    /// modifier.
    /// </summary>
    public void SetModificator(TMod modificator, string key) {
      if (key != null) {
        RemoveModificatorByTagInternal(key);

        modificatorsByKeys[key] = modificator;
      }

      AddModificator(modificator);
    }

    public void RemoveModificator(TMod modificator) {
      if (RemoveModificatorInternal(modificator)) {
        CalculateCurrentValue();
      }
    }

    public void RemoveModificator(string key) {
      if (RemoveModificatorByTagInternal(key)) {
        CalculateCurrentValue();
      }
    }

    /// <summary>
    /// Removes only the first list entry that equals the modifier. Equality compares type and
    /// value, so an equal but different instance counts as a match.
    /// </summary>
    private bool RemoveModificatorInternal(TMod modificator) {
      if (modificator != null) {
        for (var i = 0; i < selfModificators.Count; i++) {
          if (selfModificators[i].Equals(modificator)) {
            selfModificators.RemoveAt(i);
            return true;
          }
        }
      }

      return false;
    }

    private bool RemoveModificatorByTagInternal(string key) {
      if (key != null && modificatorsByKeys.ContainsKey(key)) {
        var modificator = modificatorsByKeys[key];
        modificatorsByKeys.Remove(key);

        return RemoveModificatorInternal(modificator);
      }

      return false;
    }

    /// <summary>
    /// Sorting a copy leaves the stored list in insertion order, and each modifier receives the
    /// running result and the untouched base value.
    /// </summary>
    private void CalculateCurrentValue() {
      var result = BaseValue;
      var modificators = new List<TMod>(selfModificators);
      modificators.Sort((a, b) => { return a.GetPriority().CompareTo(b.GetPriority()); });

      foreach (var currentMod in modificators) {
        result = currentMod.ApplyTo(result, BaseValue);
      }

      if (CurrentValue.Equals(result)) return;

      SetCurrentValue(result);
    }
  }
}
