/*
 * Reads and writes Int32 values as invariant-culture digits, ignoring the requested type.
 */
using System;
using System.Globalization;

namespace Lanlafen.JsonSerializer.Converters
{
  /// <summary>
  /// Converts integers, written as invariant digits.
  /// </summary>
  internal class IntJsonConverter : IJsonConverter
  {
    public object Convert(JsonToken token, Type type)
    {
      // A missing token or the literal null is rejected, because int cannot hold null.
      if (token == null || token.Value == "null")
        throw new InvalidOperationException("Cannot convert null to a value type.");
      // Decimals, or values outside the Int32 range, make int.Parse throw.
      return int.Parse(token.Value, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    public JsonToken Convert(object @object)
    {
      return new JsonToken {Value = ((int) @object).ToString(CultureInfo.InvariantCulture)};
    }
  }
}
