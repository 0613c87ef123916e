/*
 * Converts objects to JsonToken trees and JsonToken trees back into objects of a requested type.
 * The shared configuration supplies registered per-type converters, a type resolver, the recursion
 * limit and whether read-only properties are written. Writing starts at Convert(object), which
 * calls ConvertValue; that either hands the value to a registered converter or falls to
 * ConvertValueInternal. ConvertValueInternal handles scalars itself and recurses through
 * dictionaries, enumerables and reflected public members, tracking the chain of objects being
 * written so it can catch cycles. Reading starts at Convert(token, type), which calls
 * ConvertTokenToType; that picks a branch by which of the token's Value, TokenItems or List is set
 * and recurses per item or member. A false result anywhere on the reading side bubbles up and
 * becomes an InvalidOperationException in Convert.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Script.Serialization;


namespace Lanlafen.JsonSerializer
{
  /// <summary>
  /// Class for default implementation of converting json to/from object.
  /// </summary>
  public class DefaultJsonConverter: IJsonConverter
  {
    /// <summary>
    /// Read on every conversion; the constructor does not check it, so a null configuration fails
    /// on the first call.
    /// </summary>
    private readonly JsonSerializerConfiguration configuration;
    /// <summary>
    /// Matches a /Date(n)/ value with an optional minus sign on n and an optional trailing letter
    /// or four digits after + or -, which are matched but not used; the captured n is read as
    /// milliseconds by ConvertValueToObject.
    /// </summary>
    private static readonly Regex dateRegex =
      new Regex("^/Date\\((?<ticks>-?[0-9]+)(?:[a-zA-Z]|(?:\\+|-)[0-9]{4})?\\)/", RegexOptions.Compiled);


    /// <summary>
    /// Converts <see cref="JsonToken"/> to object of specific type.
    /// </summary>
    /// <param name="token"><see cref="JsonToken"/> to be converted.</param>
    /// <param name="type">Type of object to be generated.</param>
    /// <returns>Converted object.</returns>
    public object Convert(JsonToken token, Type type)
    {
      object convertedObject;
      // ConvertTokenToType reports unconvertible tokens with false, and that false is turned into
      // the exception here; some paths below throw directly instead.
      if (ConvertTokenToType(token, type, out convertedObject))
        return convertedObject;
      else
        throw new InvalidOperationException(string.Format("Error converting json to {0}.", type));
    }

    /// <summary>
    /// Converts object to <see cref="JsonToken"/>.
    /// </summary>
    /// <param name="object">Object to be converted.</param>
    /// <returns>Converted <see cref="JsonToken"/>.</returns>
    public JsonToken Convert(object @object)
    {
      // Each call starts a fresh depth count and no cycle set.
      return ConvertValue(@object, 0, null);
    }


    #region Private / Internal methods

    private JsonToken ConvertValue(object o, int depth, Hashtable objectsInUse)
    {
      // Depth grows by one per nested ConvertValue call, so the top value is at depth 1; with
      // RecursionLimit 2, an object whose member holds a list throws when the list's first item is
      // reached at depth 3.
      if (++depth > configuration.RecursionLimit)
        throw new ArgumentException("RecursionLimit exceeded.");
      if (o != null) {
        IJsonConverter converter;
        // A converter registered for the value's runtime type takes the whole value, without this
        // call's depth or cycle tracking; skipping it when it is this instance stops
        // Convert(object) from restarting at depth 0 over the same value forever.
        if (configuration.converters.TryGetValue(o.GetType(), out converter))
          if (converter!=null && converter != this)
            return converter.Convert(o);
      }
      return ConvertValueInternal(o, depth, objectsInUse);
    }

    private JsonToken ConvertValueInternal(
      object o, int depth, Hashtable objectsInUse)
    {
      // DBNull is written as null, like a null reference.
      if (o == null || DBNull.Value.Equals(o))
        return new JsonToken{Value = "null"};

      // Strings are caught here before the IEnumerable test below, so they are never written as
      // lists of characters.
      string str = o as string;
      if (str != null)
        return ConvertString(str);
      // A '\0' char is written as null, and ConvertTokenToType reads null back into a char as
      // '\0'.
      if (o is char) {
        if ((char)o == '\0')
          return new JsonToken{Value = "null"};
        return ConvertString(o.ToString());
      }
      if (o is bool)
        return ConvertBoolean((bool)o);
      if (o is DateTime)
        return ConvertDateTime((DateTime)o);
      if (o is Guid)
        return ConvertGuid((Guid)o);
      Uri uri = o as Uri;
      if (uri != null)
        return ConvertUri(uri);
      // The "r" format with the invariant culture gives a round-trippable number with '.' as the
      // separator whatever the thread culture.
      if (o is double)
        return new JsonToken {
          Value = ((double)o).ToString("r", CultureInfo.InvariantCulture)};
      if (o is float)
        return new JsonToken{
          Value = ((float)o).ToString("r", CultureInfo.InvariantCulture)};
      
      // Remaining primitives and decimal use the invariant culture, so 1.5m is written 1.5 even
      // where the culture uses a comma; IntPtr and UIntPtr are primitive but not IConvertible and
      // take the plain ToString branch.
      if (o.GetType().IsPrimitive || o is decimal) {
        IConvertible convertible = o as IConvertible;
        if (convertible != null) {
          return new JsonToken
            {
              Value = convertible.ToString(CultureInfo.InvariantCulture)
            };
        }
        else {
          return new JsonToken { Value = o.ToString() };
        }
      }


      Type type = o.GetType();
      if (type.IsEnum) {
        // "D" writes the underlying number, so a member with value 2 becomes 2, not its name.
        return new JsonToken { Value = ((Enum)o).ToString("D") };
      }
      // Only the enumerable branch fills and returns this token; the other branches return their
      // own.
      var result = new JsonToken();
      try {
        // The set is created by the first container and passed down, comparing by reference. Each
        // object is removed again in finally once its subtree is done, so the set holds only the
        // current ancestor chain: an object seen twice side by side is written twice, while one
        // that contains itself throws.
        if (objectsInUse == null)
          objectsInUse = new Hashtable(new ReferenceComparer());
        else if (objectsInUse.ContainsKey(o))
          throw new InvalidOperationException(
            string.Format(CultureInfo.CurrentCulture,
              "A circular reference was detected while serializing an object of type '{0}'.",
              type.FullName));
        objectsInUse.Add(o, null);
        // Dictionaries are tested before IEnumerable, which they also implement, so they become
        // named items rather than a list of entries.
        IDictionary dictionary = o as IDictionary;
        if (dictionary != null)
          return ConvertDictionary(dictionary, depth, objectsInUse);

        IEnumerable enumerable = o as IEnumerable;
        if (enumerable != null)
          ConvertEnumerable(enumerable, result, depth, objectsInUse);
        else 
          return ConvertCustomObject(o, depth, objectsInUse);
      }
      finally {
        if (objectsInUse != null)
          objectsInUse.Remove(o);
      }
      return result;
    }

    /// <summary>
    /// Strings keep their raw text and are marked by ValueType String, while Guid, Uri and DateTime
    /// below put the double quotes into Value themselves.
    /// </summary>
    private static JsonToken ConvertString(string input)
    {
      return new JsonToken {
        Value = input,
        ValueType = JsonTokenValueType.String
      };
    }

    private static JsonToken ConvertBoolean(bool obj)
    {
      return new JsonToken{
        Value = obj ? "true" : "false"
      };
    }

    /// <summary>
    /// The value is moved to UTC, then counted in whole milliseconds from
    /// JsonSerializerConfiguration.DatetimeMinTimeTicks; integer division drops sub-millisecond
    /// ticks, so a time 15,000,123 ticks past that base is written as "\/Date(1500)\/", with the
    /// quotes and escaped slashes inside Value.
    /// </summary>
    private static JsonToken ConvertDateTime(DateTime datetime)
    {
      StringBuilder builder = new StringBuilder();
      builder.Append("\"\\/Date(");
      builder.Append((datetime.ToUniversalTime().Ticks - 
        JsonSerializerConfiguration.DatetimeMinTimeTicks) / TimeSpan.TicksPerMillisecond);
      builder.Append(")\\/\"");
      return new JsonToken {
        Value = builder.ToString()
      };
    }

    private static JsonToken ConvertGuid(Guid guid)
    {
      StringBuilder builder = new StringBuilder();
      builder.Append("\"").Append(guid.ToString()).Append("\"");
      return new JsonToken
        {
          Value = builder.ToString()
        };
    }

    private static JsonToken ConvertUri(Uri uri)
    {
      StringBuilder builder = new StringBuilder();
      builder.Append("\"").Append(uri.GetComponents(
        UriComponents.SerializationInfoString, UriFormat.UriEscaped)).Append("\"");
      return new JsonToken
        {
          Value = builder.ToString()
        };
    }

    private JsonToken ConvertDictionary(
      IDictionary dictionary, int depth, Hashtable objectsInUse)
    {
      var result = new JsonToken();
      result.TokenItems = new List<TokenItem>();
      bool isDictionaryWithType = false;

      // __type is written first so it leads the item list, and the loop then skips it with an
      // ordinal match.
      if (dictionary.Contains("__type")) {
        isDictionaryWithType = true;
        result.TokenItems.Add(ConvertDictionaryPair(
          "__type", dictionary["__type"], depth, objectsInUse));
      }

      foreach (DictionaryEntry entry in dictionary) {
        string key = entry.Key as string;
        // Any non-string key, even in a dictionary whose other keys are strings, stops the whole
        // conversion with ArgumentException.
        if (key == null) {
          throw new ArgumentException(
            string.Format(CultureInfo.InvariantCulture,
              "Type '{0}' is not supported for serialization/deserialization of a dictionary, keys must be strings or objects.",
              dictionary.GetType().FullName));
        }
        if (isDictionaryWithType && string.Equals(key, "__type", StringComparison.Ordinal)) {
          // It was already encoded above
          continue;
        }
        result.TokenItems.Add(ConvertDictionaryPair(key, entry.Value, depth, objectsInUse));
      }
      return result;
    }

    private TokenItem ConvertDictionaryPair(
      string key, object value, int depth, Hashtable objectsInUse)
    {
      // The key is passed through JavaScriptString.QuoteString and wrapped in double quotes; the
      // value is converted with the caller's depth, which ConvertValue then raises by one.
      return new TokenItem
        (
          '"' + JavaScriptString.QuoteString(key) + '"',
          ConvertValue(value, depth, objectsInUse)
        );
    }

    private void ConvertEnumerable(
      IEnumerable enumerable, JsonToken result, int depth, Hashtable objectsInUse)
    {
      if (result.TokenItems == null)
        result.List = new List<JsonToken>();
      // Items keep enumeration order, each counted one level deeper than the enumerable.
      foreach (object current in enumerable)
        result.List.Add(ConvertValue(current, depth, objectsInUse));
    }

    private JsonToken ConvertCustomObject(object o, int depth,
      Hashtable objectsInUse)
    {
      var result = new JsonToken();
      result.TokenItems = new List<TokenItem>();
      Type type = o.GetType();

      // The resolver's id, if any, is stored quoted in Type; a null id leaves Type unset.
      if (configuration.typeResolver != null) {
        string typeString = configuration.typeResolver.ResolveTypeId(type);
        if (typeString != null) {
          result.Type = '"' + JavaScriptString.QuoteString(typeString) + '"';
        }
      }

      // Fields
      foreach(FieldInfo fieldInfo in type.GetFields(
        BindingFlags.Public | BindingFlags.Instance
        | BindingFlags.FlattenHierarchy)) {
        // Public instance fields come first in the item list, then properties, and each is skipped
        // when marked with ScriptIgnore, inherited attributes included.
        if (
          !fieldInfo.IsDefined(typeof(ScriptIgnoreAttribute), true)
          )
          result.TokenItems.Add(ConvertDictionaryPair(fieldInfo.Name,
            fieldInfo.GetValue(o), depth, objectsInUse));
      }

      // Properties
      foreach(PropertyInfo propertyInfo in
        type.GetProperties(BindingFlags.Public
          | BindingFlags.Instance | BindingFlags.GetProperty
          | BindingFlags.FlattenHierarchy) ) {
        if (!propertyInfo.IsDefined(typeof(ScriptIgnoreAttribute), true)) {
          // A property is written when it has a public setter or when the configuration allows
          // read-only properties; its getter must be public and take no parameters, which leaves
          // indexers out.
          if (configuration.serializeReadOnlyProperties
            || propertyInfo.GetSetMethod() != null) {
            MethodInfo getMethod = propertyInfo.GetGetMethod();
            if (getMethod != null && getMethod.GetParameters().Length <= 0)
              result.TokenItems.Add(ConvertDictionaryPair(propertyInfo.Name,
                getMethod.Invoke(o, null), depth, objectsInUse));
          }
        }
      }

      return result;
    }

    private bool ConvertListItem(List<JsonToken> oldList, 
      IList newList, Type elementType)
    {
      // Stops at the first item that cannot be converted; items already added stay in newList, but
      // the callers drop the list on false.
      foreach (JsonToken item in oldList) {
        object convertedItem;
        if (!ConvertTokenToType(item, elementType, out convertedItem)) {
          return false;
        }
        newList.Add(convertedItem);
      }
      return true;
    }

    private bool ConvertListItem<T>(
      List<JsonToken> oldList, ICollectionFactory newList, Type elementType)
    {
      // Works like the overload above but adds through the factory with a cast to T; the only
      // caller uses T = object, so the cast cannot fail.
      foreach (JsonToken item in oldList) {
        object convertedItem;
        if (!ConvertTokenToType(item, elementType, out convertedItem))
          return false;
        else
          newList.Add((T)convertedItem);
      }
      return true;
    }

    private bool ConvertTokenToType(JsonToken token, Type type, out object convertedObject)
    {
      if (type!=null) {
        IJsonConverter converter;
        // A registered converter other than this one gets the token even when it is null, and its
        // result is always taken as a success.
        if (configuration.converters.TryGetValue(type, out converter))
          if (converter != this) {
            convertedObject = converter.Convert(token, type);
            return true;
          }
      }

      convertedObject = null;
      // A missing token or the literal null yields null for reference and Nullable types and '\0'
      // for char. Another plain value type throws.
      if (token == null || token.Value == "null") {
        if (type == typeof(char)) {
          convertedObject = '\0';
          return true;
        }
        if (IsNonNullableValueType(type))
          throw new InvalidOperationException("Cannot convert null to a value type.");
        return true;
      }

      // A token's type id overrides the requested type only when a resolver is configured; without
      // one the id is ignored. An id the resolver does not know throws.
      if (!String.IsNullOrEmpty(token.Type))
        if(configuration.typeResolver!=null) {
          type = configuration.typeResolver.ResolveType(token.Type);
          if(type == null)
            throw new InvalidOperationException(string.Format(
              "Unrecognized type:{0}", token.Type));
        }
      // Value wins over TokenItems, and TokenItems wins over List; a token with none of them set
      // yields false.
      if (token.Value != null)
        return ConvertValueToType(token, type, out convertedObject);
      if (token.TokenItems != null)
        return ConvertTokenItemsToType(token.TokenItems, type, out convertedObject);
      if (token.List != null)
        return ConvertListToType(token, type, out convertedObject);
      return false;
    }

    private static bool ConvertValueToType(JsonToken token,
      Type type, out object convertedObject)
    {
      convertedObject = null;
      // A string target gets the raw Value without parsing, so "123" stays a string and
      // "/Date(0)/" is not turned into a date.
      if (type == typeof(string)) {
        convertedObject = token.Value;
        return true;
      }
      // The null check in ConvertTokenToType keeps Value from being "null" here, so the parsed
      // value is never null.
      object convertedValue = ConvertValueToObject(token);
      // No target type, or a target that takes the parsed value as it is, such as object or
      // DateTime, gets it directly, so a date keeps its milliseconds.
      if (type == null || type.IsAssignableFrom(convertedValue.GetType())) {
        convertedObject = convertedValue;
        return true;
      }
      TypeConverter converter = TypeDescriptor.GetConverter(type);
      
      // converter usually cannot convert to an IList
      if (converter.CanConvertFrom(convertedValue.GetType())) {
        convertedObject = converter.ConvertFrom(null, CultureInfo.InvariantCulture,
          convertedValue);
        return true;
      }
      // if the token is convertable to string, try that
      if (converter.CanConvertFrom(typeof(string))) {
        // When the target converter reads only strings, the parsed value is written back as an
        // invariant string and parsed again; a number token for an enum type goes this way, so 2
        // becomes "2" and then the member with value 2.
        TypeConverter stringConverter = TypeDescriptor.GetConverter(convertedValue);
        string convertedString = stringConverter.ConvertToInvariantString(
          convertedValue);
        convertedObject = converter.ConvertFromInvariantString(convertedString);
        return true;
      }
      // A type whose converter accepts neither the parsed type nor strings throws rather than
      // returning false.
      throw new InvalidOperationException(
        string.Format(CultureInfo.CurrentCulture,
          "Cannot convert object to type '{0}'.",
          convertedValue.GetType().FullName));
    }

    private static object ConvertValueToObject(JsonToken token)
    {
      // Literals are matched exactly and case-sensitively, so "True" falls through to the number
      // tests and comes back as the string itself.
      if (token.Value.Equals("null"))
        return null;
      if (token.Value.Equals("true"))
        return true;
      if (token.Value.Equals("false"))
        return false;

      long ticks;
      // Value must start exactly with /Date( with no quotes or backslashes; a mismatch or an
      // unparsable number returns the text itself. A match such as "/Date(1500)/" gives the UTC
      // time 1500 × 10,000 ticks past DatetimeMinTimeTicks, converted to local time.
      if (token.Value.StartsWith("/Date(", StringComparison.Ordinal)) {
        Match match = dateRegex.Match(token.Value);
        if (long.TryParse(match.Groups["ticks"].Value, out ticks))
          return new DateTime(ticks * TimeSpan.TicksPerMillisecond
            + JsonSerializerConfiguration.DatetimeMinTimeTicks, DateTimeKind.Utc).ToLocalTime();
        return token.Value;
      }
      // Without an 'e' or 'E', a whole number becomes an int, or else a long: "42" gives int 42,
      // and "3000000000", above Int32.MaxValue, gives a long. Text with a '.', or a whole number
      // beyond long, goes to decimal, so "1.5" gives decimal 1.5.
      if (token.Value.LastIndexOf("e", StringComparison.OrdinalIgnoreCase) < 0) {
        if (token.Value.IndexOf('.') < 0) {
          int @int;
          if (Int32.TryParse(token.Value, NumberStyles.Integer,
            CultureInfo.InvariantCulture, out @int))
            return @int;
          if (Int64.TryParse(token.Value, NumberStyles.Integer,
            CultureInfo.InvariantCulture, out ticks))
            return ticks;
        }
        decimal @decimal;
        if (decimal.TryParse(token.Value, NumberStyles.Number,
          CultureInfo.InvariantCulture, out @decimal))
          return @decimal;
      }
      // Text with an exponent, or text that decimal rejects, is tried as a double, so "1e3" gives
      // 1000.0; anything still unparsed comes back as the original string.
      double @double;
      if (!Double.TryParse(token.Value, NumberStyles.Float,
        CultureInfo.InvariantCulture, out @double))
        return token.Value;
      return @double;
    }

    private bool ConvertListToType(JsonToken token, 
      Type type, out object convertedList)
    {
      convertedList = null;
      // A target of exactly List<JsonToken> gets the token's own list, not a copy.
      if (type == token.List.GetType()) {
        convertedList = token.List;
        return true;
      }

      // A null target, object, arrays and the non-generic list types collect items into an
      // ArrayList, converted to the element type or to object when there is none. ArrayList and
      // the three non-generic interfaces get that ArrayList; the rest get a typed array, such as
      // int[] for an int[] target or object[] for null or object.
      if (type == null || type == typeof(object) || IsArrayListCompatible(type)) {
        Type elementType = null;
        if (type != null)
          elementType = type.GetElementType();
        if (elementType == null)
          elementType = typeof(object);
        var arrayList = new ArrayList();
        if (!ConvertListItem(token.List, arrayList, elementType))
          return false;
        if (type == typeof(ArrayList) || type == typeof(IEnumerable)
          || type == typeof(IList) || type == typeof(ICollection)) {
          convertedList = arrayList;
          return true;
        }
        convertedList = arrayList.ToArray(elementType);
        return true;
      }
      // One-argument generic types that implement IEnumerable<T> are filled through a
      // CollectionFactory<T>. A concrete type is created and handed to the factory first;
      // otherwise the type must accept an IList<T>, as IEnumerable<T>, ICollection<T> and IList<T>
      // do, or it throws. Generic types that are not IEnumerable<T> fall through to the final
      // throw.
      if (type.IsGenericType && type.GetGenericArguments().Length == 1) {
        Type elementType = type.GetGenericArguments()[0];

        Type genericListType = typeof(IList<>).MakeGenericType(new[]{elementType});
        Type genericEnumerableType = 
          typeof (IEnumerable<>).MakeGenericType(new[] {elementType});
        if (genericEnumerableType.IsAssignableFrom(type)) {
          ICollectionFactory newListCollection = 
            (ICollectionFactory) Activator.CreateInstance(
              typeof (CollectionFactory<>).MakeGenericType(new[] {elementType}));
          if (IsClientInstantiatableType(type)) {
            newListCollection.SetCollection(Activator.CreateInstance(type));
          } else if (!type.IsAssignableFrom(genericListType)) {
            throw new InvalidOperationException(
              string.Format(CultureInfo.CurrentCulture,
                "Type '{0}' is not supported for deserialization of an array.",
                type.FullName));
          }

          if (!ConvertListItem<object>(token.List, newListCollection, elementType))
            return false;
          convertedList = newListCollection.GetCollection();
          return true;
        }
      }
      else if (IsClientInstantiatableType(type) && typeof(IList).IsAssignableFrom(type)) {
        var objList = (IList)Activator.CreateInstance(type);
        if (!ConvertListItem(token.List, objList, typeof(object)))
          return false;
        convertedList = objList;
        return true;
      }
      throw new InvalidOperationException(
        string.Format(CultureInfo.CurrentCulture,
          "Type '{0}' is not supported for deserialization of an array.",
          type.FullName));
    }

    private bool ConvertTokenItemsToType(
      List<TokenItem> tokenItems, Type type, out object convertedObject)
    {
      Type valueType;
      // Generic dictionaries need string or object keys. A concrete type is created directly, and
      // an interface type such as IDictionary<string, T> gets a Dictionary<K, V>. Each item's Name
      // becomes the key and its token is converted to the value type, and the first failure ends
      // the whole conversion with false.
      if (IsGenericDictionary(type)) {
        Type keyType = type.GetGenericArguments()[0];
        if (keyType != typeof (string) && keyType != typeof (object)) {
          throw new InvalidOperationException(
            string.Format(CultureInfo.InvariantCulture,
              "Type '{0}' is not supported for serialization/deserialization of a dictionary, keys must be strings or objects.",
              type.FullName));
        }
        
        valueType = type.GetGenericArguments()[1];
        IDictionary dictionary;
        if (IsClientInstantiatableType(type))
          dictionary = (IDictionary)Activator.CreateInstance(type);
        else {
          Type[] generic = new [] {keyType, valueType};
          Type genericDictionaryType = 
            typeof (Dictionary<,>).MakeGenericType(generic);
          dictionary = (IDictionary)Activator.CreateInstance(genericDictionaryType);          
        }
        if (dictionary != null) {
          foreach (var item in tokenItems) {
            object convertedValue;
            if (!ConvertTokenToType(item.Token, valueType, out convertedValue)) {
              convertedObject = null;
              return false;
            }
            dictionary[item.Name] = convertedValue;
          }
          convertedObject = dictionary;
          return true;
        }
      }
      else if (IsClientInstantiatableType(type)) {
        object newElement = Activator.CreateInstance(type);
        foreach (var item in tokenItems) {
          JsonToken value = item.Token;
          if (!AssignToPropertyOrField(value, newElement, item.Name)) {
            convertedObject = null;
            return false;
          }
        }
        convertedObject = newElement;
        return true;
      }
      convertedObject = null;
      return false;
    }

    private bool AssignToPropertyOrField(
      JsonToken value, object obj, string memberName)
    {
      // An object that implements IDictionary takes every item as an entry converted with no
      // target type, so nested objects inside it need a resolvable type id or the conversion
      // fails.
      var dictionary = obj as IDictionary;

      if (dictionary != null) {
        object convertedValue;
        if (!ConvertTokenToType(value, null, out convertedValue))
          return false;
        dictionary[memberName] = convertedValue;
      } else {
        Type objType = obj.GetType();
        // Names match public instance properties and fields without regard to case, and a name
        // that matches neither is ignored and still counts as success; a property the value cannot
        // be set on makes the whole object fail.
        PropertyInfo property = objType.GetProperty(memberName,
          BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
        if (property != null) {
          object convertedValue;
          if (!ConvertTokenToType(value, property.PropertyType, out convertedValue))
            return false;
          if (!SetProperty(property, convertedValue, obj))
            return false;
        }
        FieldInfo field = objType.GetField(memberName,
          BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
        if (field != null) {
          object convertedValue;
          if (!ConvertTokenToType(value, field.FieldType, out convertedValue))
            return false;
          field.SetValue(obj, convertedValue);
        }
      }
      return true;
    }

    private static bool IsNonNullableValueType(Type type)
    {
      // Null, reference types and Nullable<T> count as nullable; every other value type does not.
      if (type == null || !type.IsValueType) {
        return false;
      }
      if (type.IsGenericType) {
        return !(type.GetGenericTypeDefinition() == typeof(Nullable<>));
      }
      return true;
    }

    private static bool IsArrayListCompatible(Type type)
    {
      return type.IsArray || type == typeof (ArrayList) || type == typeof (IEnumerable)
        || type == typeof(IList) || type == typeof(ICollection);
    }

    /// <summary>
    /// Value types and types with a registered converter count as creatable without a public
    /// parameterless constructor; object, abstract types, interfaces and arrays never do.
    /// </summary>
    internal bool IsClientInstantiatableType(Type type)
    {
      if (type == null || type.IsAbstract || type.IsInterface || type.IsArray) {
        return false;
      }
      if (type == typeof(object)) {
        return false;
      }
      if (!configuration.converters.ContainsKey(type)) {
        if (type.IsValueType) {
          return true;
        }
        if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public,
          null, new Type[0], null) == null) {
          return false;
        }
      }
      return true;
    }

    private static bool IsGenericDictionary(Type type)
    {
      // Accepts generic types with two type arguments that either implement non-generic
      // IDictionary, like Dictionary<K, V>, or are IDictionary<K, V> itself.
      if (type == null || !type.IsGenericType
        || (!typeof(IDictionary).IsAssignableFrom(type)
        && type.GetGenericTypeDefinition() != typeof(IDictionary<,>))
        || type.GetGenericArguments().Length!=2) {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns false for null into a non-nullable value type or for a value of the wrong type. Without a public
    /// setter, the value is copied into the instance the getter returns. Array elements are copied
    /// by index, and list and ICollection&lt;T&gt; items are appended to what is already there.
    /// Other objects are copied member by member, and other ICollection types fail.
    /// </summary>
    public bool SetProperty(PropertyInfo property, object value, object target)
    {
      if (IsNonNullableValueType(property.PropertyType) && value == null)
        return false;
      if (value!=null && !property.PropertyType.IsAssignableFrom(value.GetType()))
        return false;
      if (property.GetSetMethod() != null) {
        property.SetValue(target, value, new object[0]);
        return true;
      }
      else if (property.GetGetMethod() == null) {
        return false;
      }
      // Null leaves the instance the getter returns as it is.
      if (value == null)
        return true;
      object propertyValue = property.GetValue(target, null);
      // An existing array takes the elements at the same indexes; a value with more elements than
      // the array throws from SetValue.
      if (propertyValue.GetType().IsArray) {
        Array valueArray = (Array)value;
        for (int i = 0; i < valueArray.Length; i++) {
          ((Array)propertyValue).SetValue(valueArray.GetValue(i), i);
        }
        return true;
      }
      else if (typeof(IList).IsAssignableFrom(propertyValue.GetType())) {
        foreach (object item in (IList)value) {
          ((IList)propertyValue).Add(item);
        }
        return true;
      }
      else if (propertyValue.GetType().IsGenericType) {
        Type genericParamType = propertyValue.GetType().GetGenericArguments()[0];
        Type genericType = typeof(ICollection<>).MakeGenericType(genericParamType);
        if (genericType.IsAssignableFrom(propertyValue.GetType())) {
          if (propertyValue.GetType().GetGenericArguments().Length == 1) {
            ICollectionFactory newCollection =
              (ICollectionFactory)Activator.CreateInstance(typeof(CollectionFactory<>).MakeGenericType(genericParamType));
            newCollection.SetCollection(propertyValue);
            foreach (object item in (IEnumerable)value) {
              newCollection.Add(item);
            }
            return true;
          }
          return false;
        }
      }

      if (typeof(ICollection).IsAssignableFrom(propertyValue.GetType())) {
        return false;
      }
      // Any other object gets each non-indexer public property copied through this method, with
      // its result ignored, then the public fields of the declared property type that are neither
      // readonly nor static.
      foreach (PropertyInfo memberProperty in propertyValue.GetType().GetProperties()) {
        if (memberProperty.GetIndexParameters().Length != 0) {
          continue;
        }

        object memberValue = memberProperty.GetValue(value, null);
        SetProperty(memberProperty, memberValue, propertyValue);
      }
      foreach (FieldInfo field in property.PropertyType.GetFields()) {
        object memberValue = field.GetValue(value);
        if (!field.IsInitOnly && !field.IsStatic) {
          field.SetValue(propertyValue, memberValue);
        }
      }
      return true;
    }

    #endregion

    /// <summary>
    /// Initializes a new instance of <see cref="DefaultJsonConverter"/>
    /// class with specified <see cref="JsonSerializerConfiguration"/>.
    /// </summary>
    /// <param name="configuration">Serializer configuration.</param>
    public DefaultJsonConverter(JsonSerializerConfiguration configuration)
    {
      this.configuration = configuration;
    }

    /// <summary>
    /// Compares by identity with the runtime's default hash, so two distinct objects that override
    /// Equals to be equal are not mistaken for a cycle.
    /// </summary>
    private class ReferenceComparer : IEqualityComparer
    {
      bool IEqualityComparer.Equals(object x, object y)
      {
        return x == y;
      }

      int IEqualityComparer.GetHashCode(object obj)
      {
        return RuntimeHelpers.GetHashCode(obj);
      }
    }

  }
}
