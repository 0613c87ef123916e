namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// Object that exposes a string ID.
  /// </summary>
  public interface IHasID
  {
    /// <summary>
    /// Gets the ID.
    /// </summary>
    string ID { get; }
  }
}
