namespace Lanlafen.Utilities
{
  /// <summary>
  /// A list that calls <see cref="OnAdd"/> for every item added, also through the non-generic
  /// <see cref="System.Collections.IList"/> that ASP.NET's page parser uses for inner properties.
  /// </summary>
  public class Collection<T> : System.Collections.ObjectModel.Collection<T>
  {
    protected virtual void OnAdd(T item)
    {
    }

    protected override void InsertItem(int index, T item)
    {
      base.InsertItem(index, item);
      OnAdd(item);
    }
  }
}
