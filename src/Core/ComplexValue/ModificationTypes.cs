namespace Core.ComplexValue {
  /// <summary>
  /// Order is the apply priority (see GetPriority): a later type is applied after an earlier one.
  /// MultiplicateBase goes first, since it drops whatever was applied before it.
  /// </summary>
  public enum NumberModificaionType {
    MultiplicateBase,
    IncrementMultiplicatedBase,
    IncrementResult,
    MultiplicateResult
  }

  /// <summary>
  /// Order is the apply priority: TurnOn after TurnOff, and the forced types after both, so they win.
  /// </summary>
  public enum LogicalModificationType {
    TurnOff,
    TurnOn,
    TurnOffForce,
    TurnOnForce
  }
}
