namespace Lanlafen.Utilities.Extensions
{
  /// <summary>
  /// A bag of extensions attached to an object.
  /// </summary>
  public class ExtensionCollection
  {
  }
}
