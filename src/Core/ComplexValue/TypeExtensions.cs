/*
 * Extension methods that give each modifier type its enum number as its priority, the same order
 * modifiers sort by.
 */
namespace Core.ComplexValue {
  public static class LogicalModificationTypeExtencion {
    public static int GetPriority(this LogicalModificationType type) { return (int) type; }
  }

  public static class NumberModificaionTypeExtencion {
    public static int GetPriority(this NumberModificaionType type) { return (int) type; }
  }
}
