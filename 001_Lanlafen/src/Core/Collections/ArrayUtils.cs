using System;

namespace Lanlafen.Core.Collections
{
  internal static class ArrayUtils<TItem>
  {
    /// <summary>
    /// One shared empty array per TItem, so zero-length requests do not allocate.
    /// </summary>
    private static readonly TItem[] emptyArray = new TItem[0];

    internal static TItem[] EmptyArray
    {
      get { return emptyArray; }
    }

    /// <summary>
    /// Creates an array of <typeparamref name="TItem"/> with the specified size.
    /// </summary>
    /// <param name="size">The size of array to create.</param>
    /// <returns>Array instance</returns>
    internal static TItem[] Create(int size)
    {
      // Every zero-size result is the same instance. A negative size throws OverflowException from
      // the array creation.
      return size != 0 ? new TItem[size] : emptyArray;
    }
  }
}
