using System;
using UnityEngine;

namespace Core.ComplexValue {
  [Serializable]
  public abstract class ComplexValueData<TValue, TMod, TModType> where TMod : ComplexValueModificator<TValue, TModType> {
    // Должен быть публичным чтобы редакторский класс из соседнего ассембла-дефинишена мог с ним работать
    [HideInInspector]
    public int Id;
    
    /// <summary>
    /// Starting value; modifiers in CombineValue are always applied on top of it, never replacing
    /// it.
    /// </summary>
    public TValue BaseValue;

    /// <summary>
    /// Implementations hand themselves to complexValue.InitializeValue along with the owner's user
    /// id.
    /// </summary>
    public abstract void InitializeValue(ComplexValue<TValue, TMod, TModType> complexValue, short userId);
  }
}
