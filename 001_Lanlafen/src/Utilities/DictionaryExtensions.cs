using System.Collections.Generic;

namespace Lanlafen.Utilities
{
  /// <summary>
  /// A set of extension methods for <see cref="IDictionary{TKey,TValue}"/>.
  /// </summary>
  public static class DictionaryExtensions
  {
    /// <summary>
    /// Gets the specified <see cref="IDictionary{TKey,TValue}"/>
    /// value associated with the specified key. If dictionary doesn't contain item
    /// with such key, default value for type <typeparamref name="TValue"/> is returned.
    /// </summary>
    /// <typeparam name="TKey">The type of the key.</typeparam>
    /// <typeparam name="TValue">The type of the value.</typeparam>
    /// <param name="dictionary">The dictionary.</param>
    /// <param name="key">The key.</param>
    /// <returns>The found value or <see langword="null"/>.</returns>
    public static TValue GetSafe<TKey, TValue>(
      this IDictionary<TKey, TValue> dictionary, TKey key)
    {
      // A null dictionary is treated like a missing key instead of throwing, so the result is
      // default(TValue) in both cases, which is null only for reference and nullable types.
      if (dictionary == null)
        return default (TValue);
      TValue result;
      // TryGetValue does a single lookup, where ContainsKey followed by the indexer would do two.
      if (dictionary.TryGetValue(key, out result))
        return result;
      return default (TValue);
    }
  }
}
