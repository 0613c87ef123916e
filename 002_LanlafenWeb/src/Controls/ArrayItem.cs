namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// One element of an array-valued config property.
  /// </summary>
  public class ArrayItem<T>
  {
    public T Value { get; set; }
  }
}
