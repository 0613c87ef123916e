using System;
using System.Collections.Generic;
using System.Text;

namespace Lanlafen.JsonSerializer
{
  /// <summary>
  /// Serializer for JSON format.
  /// </summary>
  public class JsonSerializer
  {
    private readonly Dictionary<Type, IJsonConverter> converters;
    private readonly JsonSerializerConfiguration configuration;

    /// <summary>
    /// Registers specified convertor.
    /// </summary>
    /// <param name="converter">Convertor.</param>
    /// <param name="type">Type of convertor.</param>
    public void Register(IJsonConverter converter, Type type)
    {
      // Dictionary.Add throws if a converter is already registered for this type.
      converters.Add(type, converter);
    }

    /// <summary>
    /// Gets default convertor.
    /// </summary>
    public IJsonConverter GetDefaultConverter()
    {
      return new DefaultJsonConverter(configuration);
    }

    /// <summary>
    /// Deserializes specified string.
    /// </summary>
    /// <param name="inputString">String.</param>
    /// <param name="type">Object type.</param>
    public object Deserialize(string inputString, Type type)
    {
      if (inputString == null)
        throw new ArgumentNullException("inputString");
      // The length is checked before parsing, so very long input is rejected without building any
      // tokens.
      if (inputString.Length > configuration.MaxJsonLength)
        throw new ArgumentException(
          "Error during serialization or deserialization using the JSON JsonSerializer. The length of the string exceeds the value set on the maxJsonLength property.",
          "inputString");
      JsonToken token = JsonParser.Parse(inputString, configuration.recursionLimit);
      IJsonConverter converter;
      // Looks up converters by exact type only. Derived types fall back to the default converter.
      if (!converters.TryGetValue(type, out converter))
        converter = configuration.defaultJsonConverter;
      return converter.Convert(token, type);
    }

    /// <summary>
    /// Deserializes specified string.
    /// </summary>
    /// <param name="inputString">String.</param>
    /// <typeparam name="T">Object type.</typeparam>
    public T Deserialize<T>(string inputString)
    {
      return (T)Deserialize(inputString, typeof(T));
    }

    /// <summary>
    /// Serializes the specified object to JSON format.
    /// </summary>
    /// <param name="obj">The object to serialize. </param>
    public string Serialize(object obj)
    {
      // A null root is written as the JSON literal, and no converter is involved.
      if (obj == null)
        return "null";
      Type type = obj.GetType();
      IJsonConverter converter;
      if (!converters.TryGetValue(type, out converter))
        converter = configuration.defaultJsonConverter;
      var rootToken = converter.Convert(obj);
      string result = SerializeToken(rootToken);
      // The length limit is checked only after the whole string has been built.
      if (result.Length > configuration.maxJsonLength)
        throw new InvalidOperationException("Error during serialization or deserialization using the JSON JsonSerializer. The length of the string exceeds the value set on the maxJsonLength property.");      
      return result;
    }

    /// <summary>
    /// Serializes token.
    /// </summary>
    /// <param name="token">JSON-tocken String.</param>
    private static string SerializeToken(JsonToken token)
    {
      var sb = new StringBuilder();
      // Value is checked first. A token with a value is written as a scalar even if it also has
      // items or a list. A token with none of the three is written as an empty string.
      if (token.Value != null)     
        SerializeTokenValue(token, sb);      
      else if (token.TokenItems != null)       
        SerializeTokenItems(token, sb);      
      else if (token.List != null)        
        SerializeTokenList(token, sb);                
      return sb.ToString();
    }

    /// <summary>
    /// Serializes token with Value property.
    /// </summary>
    /// <param name="token">Current JSON-token.</param>
    /// <param name="sb">String, containing serialized Json.</param>
    private static void SerializeTokenValue(JsonToken token, StringBuilder sb)
    {
      // Default values are written as they are. Any other value type is quoted and escaped.
      if (token.ValueType == JsonTokenValueType.Default) {
        sb.Append(token.Value);
      }
      else {
        if (token.Value != null) {
          sb.Append('"');
          sb.Append(JavaScriptString.QuoteString(token.Value));
          sb.Append('"');
        }
        else
          sb.Append("null");
      }
    }

    /// <summary>
    /// Serializes token using TokenItems.
    /// </summary>
    /// <param name="token">Current JSON-token.</param>
    /// <param name="sb">String, containing serialized Json.</param>
    private static void SerializeTokenItems(JsonToken token, StringBuilder sb)
    {
      sb.Append('{');
      bool firstItem = true;
      bool typeProperty = false;
      // The type name is always written as the first member. A "__type" item inside TokenItems is
      // then dropped, so the member is not duplicated.
      if (token.Type != null) {        
        firstItem = false;
        sb.Append(SerializeTokenItem(new TokenItem("__type", new JsonToken{Value = token.Type})));
        typeProperty = true;
      }
      foreach (var tokenItem in token.TokenItems) {
        if (tokenItem.Name == "__type" && typeProperty)
          continue;
        if (!firstItem)
          sb.Append(',');
        sb.Append(SerializeTokenItem(tokenItem));
        firstItem = false;
      }
      sb.Append('}');
    }

    /// <summary>
    /// Serializes Json TokenItem.
    /// </summary>
    /// <param name="tokenItem">JSON-tocken TokenItem.</param>
    private static string SerializeTokenItem(TokenItem tokenItem)
    {
      var sb = new StringBuilder();
      // Member names are written without quotes or escaping.
      sb.Append(tokenItem.Name);
      sb.Append(':');
      sb.Append(SerializeToken(tokenItem.Token));
      return sb.ToString();
    }

    /// <summary>
    /// Serializes token using List property.
    /// </summary>
    /// <param name="token">Current JSON-token.</param>
    /// <param name="sb">String, containing serialized Json.</param>
    private static void SerializeTokenList(JsonToken token, StringBuilder sb)
    {
      sb.Append('[');
      bool firstItem = true;
      foreach (var item in token.List) {
        if (!firstItem)
          sb.Append(',');
        sb.Append(SerializeToken(item));
        firstItem = false;
      }
      sb.Append(']');
    }

    // Constructors

    public JsonSerializer()
      : this(new JsonSerializerConfiguration())
    {
    }

    public JsonSerializer(JsonSerializerConfiguration configuration)
    {
      this.configuration = configuration;
      converters = configuration.converters;
    }
  }
}
