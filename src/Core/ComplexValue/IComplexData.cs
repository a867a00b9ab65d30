namespace Core.ComplexValue {
  /// <summary>
  /// Marks the config data of a complex value, so upgrades can find such fields by reflection.
  /// </summary>
  public interface IComplexData {
  }
}
