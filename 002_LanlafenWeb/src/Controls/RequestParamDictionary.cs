using System;
using System.Collections.Generic;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// The posted parameters of a request, each a JSON text that is read with the page's serializer.
  /// </summary>
  public class RequestParamDictionary
  {
    private readonly Lanlafen.JsonSerializer.JsonSerializer serializer;
    private readonly Dictionary<string, string> values;

    public bool ContainsKey(string name)
    {
      return values.ContainsKey(name);
    }

    /// <summary>
    /// Gets the parameter converted to the type, or <see langword="null"/> when it is missing.
    /// </summary>
    public object Get(string name, Type type)
    {
      string value;
      if (!values.TryGetValue(name, out value) || value == null)
        return null;
      return serializer.Deserialize(value, type);
    }

    public T Get<T>(string name)
    {
      object value = Get(name, typeof (T));
      return value == null ? default(T) : (T) value;
    }

    public RequestParamDictionary(Lanlafen.JsonSerializer.JsonSerializer serializer, Dictionary<string, string> values)
    {
      this.serializer = serializer;
      this.values = values;
    }
  }
}
