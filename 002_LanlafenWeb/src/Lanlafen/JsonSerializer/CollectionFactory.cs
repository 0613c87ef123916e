using System.Collections.Generic;

namespace Lanlafen.JsonSerializer
{
  /// <summary>
  /// Fills an <see cref="ICollection{T}"/> with untyped items; without
  /// <see cref="SetCollection"/> it creates a <see cref="List{T}"/>.
  /// </summary>
  internal class CollectionFactory<T> : ICollectionFactory
  {
    private ICollection<T> collection;

    public void Add(object item)
    {
      ((ICollection<T>) GetCollection()).Add((T) item);
    }

    public object GetCollection()
    {
      return collection ?? (collection = new List<T>());
    }

    public void SetCollection(object collection)
    {
      this.collection = (ICollection<T>) collection;
    }
  }
}
