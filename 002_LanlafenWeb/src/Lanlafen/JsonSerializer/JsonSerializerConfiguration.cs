using System;
using System.Web.Script.Serialization;
using Lanlafen.JsonSerializer.Converters;
using Lanlafen.Utilities;
using ArgumentNullException=System.ArgumentNullException;
using ArgumentOutOfRangeException=System.ArgumentOutOfRangeException;
using Convert=System.Convert;
using DateTime=System.DateTime;
using InvalidOperationException=System.InvalidOperationException;

namespace Lanlafen.JsonSerializer
{
  /// <summary>
  /// Configures <see cref="JsonSerializer"/>.
  /// </summary>
  public class JsonSerializerConfiguration
  {
    /// <summary>
    /// Ticks of the Unix epoch in UTC, set once by the static constructor. Subtracting it from a
    /// UTC DateTime's Ticks and dividing by 10,000 gives JavaScript milliseconds.
    /// </summary>
    internal static readonly long DatetimeMinTimeTicks;
    internal readonly System.Collections.Generic.Dictionary<Type, IJsonConverter> converters =
      new System.Collections.Generic.Dictionary<Type, IJsonConverter>();
    internal DefaultJsonConverter defaultJsonConverter;
    /// <summary>
    /// The setter accepts any value, including zero or negative.
    /// </summary>
    internal int recursionLimit = 100;
    /// <summary>
    /// 2,097,152 = 2 × 1024 × 1024 characters.
    /// </summary>
    internal int maxJsonLength = 2097152;
    internal bool serializeReadOnlyProperties = true;
    internal JavaScriptTypeResolver typeResolver;


    /// <summary>
    /// Gets or sets the value indicating whether read only properties should be serializes or not.
    /// </summary>
    /// <value>
    /// 	<see langword="true"/> if read only properties should be serializes; otherwise, <see langword="false"/>.
    /// </value>
    public bool SerializeReadOnlyProperties
    {
      get { return serializeReadOnlyProperties; }
      set { serializeReadOnlyProperties = value; }
    }

    /// <summary>
    /// Gets or sets the serializer recursion limit.
    /// </summary>
    /// <remarks>Recursion limit can be subsequently increased if complex objects are serialized. 
    /// In such case terminology of exception may not be clear as a large object graph doesn't necessarily 
    /// means a recursive one.
    /// </remarks>
    public int RecursionLimit
    {
      set { recursionLimit = value; }
      get { return recursionLimit; }
    }

    /// <summary>
    /// Gets the maximum length of JSON strings accepted.
    /// </summary>
    public int MaxJsonLength
    {
      set
      {
        if (value < 1) throw new ArgumentOutOfRangeException("value", "Value must be a positive integer.");
        maxJsonLength = value;
      }
      get { return maxJsonLength; }
    }

    /// <summary>
    /// Adds converter to converters set.
    /// </summary>
    /// <param name="converter">The converter.</param>
    /// <param name="type">The type.</param>
    public void RegisterConverter(IJsonConverter converter, Type type)
    {
      // Dictionary.Add throws ArgumentException for a type that already has a converter. This
      // includes string and int, which the constructor registers.
      converters.Add(type, converter);
    }

    /// <summary>
    /// Gets the type resolver used to resolve serialized type descriptors when deserializing an object.
    /// </summary>
    public JavaScriptTypeResolver TypeResolver
    {
      get { return typeResolver; }
      set { typeResolver = value; }
    }

    static JsonSerializerConfiguration()
    {
      DateTime minJsTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
      DatetimeMinTimeTicks = minJsTime.Ticks;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="JsonSerializerConfiguration"/> class.
    /// </summary>
    public JsonSerializerConfiguration()
    {
      converters.Add(typeof (string), new StringJsonConverter());
      converters.Add(typeof (int), new IntJsonConverter());

      defaultJsonConverter = new DefaultJsonConverter(this);
    }
  }
}
