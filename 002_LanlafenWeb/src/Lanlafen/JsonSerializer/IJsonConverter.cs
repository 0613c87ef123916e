using System;
using Lanlafen.Core;

namespace Lanlafen.JsonSerializer
{
  /// <summary>
  /// Interface for converter object to JSON.
  /// </summary>
  public interface IJsonConverter
  {
    /// <summary>
    /// Converts the token to a new object.
    /// </summary>
    /// <param name="token">The token.</param>
    /// <param name="type">The type of creating object.</param>
    /// <returns>Converted object.</returns>
    object Convert (JsonToken token, Type type);

    /// <summary>
    /// Converts the object to JSON token.
    /// </summary>
    /// <param name="object">The object, which will be converted.</param>
    JsonToken Convert (object @object);
  }
}
