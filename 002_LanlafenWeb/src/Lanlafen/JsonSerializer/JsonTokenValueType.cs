using System;

namespace Lanlafen.JsonSerializer
{
  /// <summary>
  /// Enumeration of types of JSON tokens presented as an object.
  /// </summary>
  public enum JsonTokenValueType
  {
    /// <summary>
    /// Default type.
    /// </summary>
    Default,
    /// <summary>
    /// String.
    /// </summary>
    String
  }
}
