/*
 * Modifier contract whose only member, Copy, returns another IModificator.
 */
namespace Core.ComplexValue {
  public interface IModificator {
    IModificator Copy();
  }
}
