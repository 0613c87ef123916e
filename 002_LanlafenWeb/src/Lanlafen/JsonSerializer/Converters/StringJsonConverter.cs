using System;

namespace Lanlafen.JsonSerializer.Converters
{
  /// <summary>
  /// Converts strings; a null token or the literal null gives <see langword="null"/>.
  /// </summary>
  internal class StringJsonConverter : IJsonConverter
  {
    public object Convert(JsonToken token, Type type)
    {
      if (token == null || (token.Value == "null" && token.ValueType != JsonTokenValueType.String))
        return null;
      return token.Value;
    }

    public JsonToken Convert(object @object)
    {
      return new JsonToken {Value = (string) @object, ValueType = JsonTokenValueType.String};
    }
  }
}
