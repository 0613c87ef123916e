using System;
using System.Collections.Generic;
using System.Globalization;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// A process-wide two-way map between a type and a short key, used as JSON type id.
  /// </summary>
  internal class TypeIndex
  {
    private static readonly TypeIndex instance = new TypeIndex();
    private readonly Dictionary<Type, string> keys = new Dictionary<Type, string>();
    private readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

    public static TypeIndex Instance
    {
      get { return instance; }
    }

    /// <summary>
    /// Gets the type of the key, or <see langword="null"/> for an unknown key.
    /// </summary>
    public Type GetType(string key)
    {
      lock (keys) {
        Type result;
        return types.TryGetValue(key, out result) ? result : null;
      }
    }

    /// <summary>
    /// Gets the key of the type, given on first request.
    /// </summary>
    public string GetTypeKey(Type type)
    {
      lock (keys) {
        string result;
        if (!keys.TryGetValue(type, out result)) {
          result = "t" + keys.Count.ToString(CultureInfo.InvariantCulture);
          keys.Add(type, result);
          types.Add(result, type);
        }
        return result;
      }
    }
  }
}
