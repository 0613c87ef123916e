using Lanlafen.Core;

namespace Lanlafen.JsonSerializer
{
  /// <summary>
  /// Interface for collection objects.
  /// </summary>
  public interface ICollectionFactory
  {
    /// <summary>
    /// Adds specified object to collection.
    /// </summary>
    /// <param name="item">The specified object.</param>
    void Add(object item);

    /// <summary>
    /// Gets the collection.
    /// </summary>
    /// <returns>The collection.</returns>
    object GetCollection();

    /// <summary>
    /// Sets collection object from the specified parameter.
    /// </summary>
    /// <param name="collection">The specified object.</param>
    void SetCollection(object collection);
  }
}
