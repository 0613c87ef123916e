/*
 * Tests for the JSON serializer: object-graph round trips, string escaping, nulls read into value
 * types, type ids through a resolver, custom converters, depth and length limits, and rejection of
 * malformed input with messages that say where it failed. Each test builds its own Serializer,
 * either bare or from a JsonSerializerConfiguration, so tests share no state. The nested types are
 * fixtures whose shapes choose the code paths under test: a byte-backed enum, a ScriptIgnore
 * member, a self-typed Child, and nullable and char members.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using Lanlafen.JsonSerializer;
using Xunit;
using Serializer = Lanlafen.JsonSerializer.JsonSerializer;

namespace Lanlafen.Tests
{
  public class JsonSerializerTests
  {
    public enum Color
    {
      Red = 1,
      Blue = 2
    }

    /// <summary>
    /// The enum is backed by byte, and Large = 200 fits byte but not sbyte, so reading it back
    /// depends on the underlying type.
    /// </summary>
    public enum Size : byte
    {
      Large = 200
    }

    public class Order
    {
      public Size Size;
      public string Name;
      public List<int> Quantities { get; set; }
      public Dictionary<string, double> Prices { get; set; }
      public DateTime Created { get; set; }
      public Color Color { get; set; }
      public Order Child { get; set; }
      /// <summary>
      /// ScriptIgnore from System.Web.Script.Serialization marks a member to skip. The round trip
      /// checks that "hidden" never reaches the JSON and that Secret comes back null.
      /// </summary>
      [ScriptIgnore] public string Secret { get; set; }
    }

    public class Money
    {
      public decimal Amount { get; set; }
    }

    public class Blanks
    {
      public int? Count { get; set; }
      public char Letter { get; set; }
      public int Number { get; set; }
    }

    /// <summary>
    /// Registered for Money in RegisteredConverterIsUsedForItsType. It writes the amount as a
    /// string with a trailing "$" and reads it back by trimming the sign and parsing the rest as a
    /// decimal, so 2.25m becomes "2.25$" and "7.5$" becomes 7.5m.
    /// </summary>
    private class MoneyConverter : IJsonConverter
    {
      public object Convert(JsonToken token, Type type)
      {
        return new Money {Amount = decimal.Parse(token.Value.TrimEnd('$'))};
      }

      public JsonToken Convert(object @object)
      {
        return new JsonToken {Value = ((Money) @object).Amount + "$", ValueType = JsonTokenValueType.String};
      }
    }

    [Fact]
    public void NestedObjectGraphRoundTrips()
    {
      // Kind is Utc, so the expected \/Date(...)\/ number is the same on every machine whatever
      // its time zone.
      var created = new DateTime(2024, 3, 5, 10, 20, 30, 456, DateTimeKind.Utc);
      var order = new Order {
        Name = "outer",
        Quantities = new List<int> {1, 2, 3},
        Prices = new Dictionary<string, double> {{"a", 1.5}, {"b", -2}},
        Created = created,
        Color = Color.Blue,
        Size = Size.Large,
        Secret = "hidden",
        Child = new Order {Name = "inner", Color = Color.Red}
      };
      var serializer = new Serializer();
      string json = serializer.Serialize(order);
      // Dates are written as \/Date(n)\/ with escaped slashes. The number is created's
      // milliseconds since the Unix epoch.
      Assert.Contains("\"Created\":\"\\/Date(1709634030456)\\/\"", json);
      Assert.DoesNotContain("hidden", json);

      var copy = serializer.Deserialize<Order>(json);
      Assert.Equal("outer", copy.Name);
      Assert.Equal(new[] {1, 2, 3}, copy.Quantities);
      Assert.Equal(1.5, copy.Prices["a"]);
      Assert.Equal(-2, copy.Prices["b"]);
      // The copy is compared after ToUniversalTime, so the test holds whether the serializer
      // returns local or UTC time.
      Assert.Equal(created, copy.Created.ToUniversalTime());
      Assert.Equal(Color.Blue, copy.Color);
      Assert.Equal(Size.Large, copy.Size);
      Assert.Null(copy.Secret);
      Assert.Equal("inner", copy.Child.Name);
      Assert.Equal(Color.Red, copy.Child.Color);
      // Child was built with only Name and Color. Its unset references must stay null rather than
      // come back as empty objects.
      Assert.Null(copy.Child.Child);
      Assert.Null(copy.Child.Quantities);
    }

    [Fact]
    public void StringsAreEscapedBothWays()
    {
      var serializer = new Serializer();
      // The text mixes characters that must be escaped (quote, backslash, newline, tab, U+0001)
      // with é, which the expected output keeps as it is.
      string text = "quote\" back\\ line\n tab\t \u0001 é";
      // A null element is written as the bare null literal and the string "null" stays quoted, so
      // reading back must tell them apart.
      string json = serializer.Serialize(new[] {text, null, "null"});
      Assert.DoesNotContain("\n", json);
      Assert.StartsWith("[\"quote\\\" back\\\\ line\\n tab\\t \\u0001 é\",null,\"null\"]", json);
      Assert.Equal(new[] {text, null, "null"}, serializer.Deserialize<string[]>(json));
      Assert.Equal("a\u00e9/'", serializer.Deserialize<string>("'a\\u00e9\\/\\''"));
      // Whitespace around a top-level value is ignored.
      Assert.Equal(12, serializer.Deserialize<int>(" 12 "));
    }

    [Fact]
    public void NullReadsBackIntoCharAndNullable()
    {
      var serializer = new Serializer();
      // '\0' and an unset int? must survive the round trip, while an explicit null for a plain int
      // must throw.
      Assert.Equal('\0', serializer.Deserialize<char>(serializer.Serialize('\0')));
      var copy = serializer.Deserialize<Blanks>(serializer.Serialize(new Blanks {Number = 3}));
      Assert.Null(copy.Count);
      Assert.Equal('\0', copy.Letter);
      Assert.Equal(3, copy.Number);
      Assert.ThrowsAny<Exception>(() => serializer.Deserialize<Blanks>("{\"Number\":null}"));
    }

    [Fact]
    public void HashtableTakesScalarValuesAsParsed()
    {
      // Into a Hashtable, scalars keep the type the parser gave them. Assert.Equal(1, ...)
      // compares as object, so "a" must come back as a boxed int.
      var table = new Serializer().Deserialize<System.Collections.Hashtable>("{\"a\":1,\"b\":\"x\"}");
      Assert.Equal(1, table["a"]);
      Assert.Equal("x", table["b"]);
    }

    [Fact]
    public void TypeIdsGoThroughTheResolver()
    {
      // With a resolver, objects start with a __type member holding the assembly-qualified name,
      // and its key is written unquoted.
      var serializer = new Serializer(new JsonSerializerConfiguration {TypeResolver = new SimpleTypeResolver()});
      string json = serializer.Serialize(new Money {Amount = 3.5m});
      Assert.StartsWith("{__type:\"" + typeof (Money).AssemblyQualifiedName + "\",", json);
      // Deserializing into object still yields Money, because the __type id is resolved back into
      // the type.
      var money = Assert.IsType<Money>(serializer.Deserialize(json, typeof (object)));
      Assert.Equal(3.5m, money.Amount);
      // An id that names no type throws InvalidOperationException, unlike syntax errors, which
      // throw ArgumentException.
      Assert.Throws<InvalidOperationException>(() => serializer.Deserialize<object>("{__type:\"No.Such, Type\"}"));
    }

    [Fact]
    public void RegisteredConverterIsUsedForItsType()
    {
      var configuration = new JsonSerializerConfiguration();
      configuration.RegisterConverter(new MoneyConverter(), typeof (Money));
      var serializer = new Serializer(configuration);
      // The converter also applies to Money elements inside a list, in both directions.
      Assert.Equal("[\"2.25$\"]", serializer.Serialize(new List<Money> {new Money {Amount = 2.25m}}));
      Assert.Equal(7.5m, serializer.Deserialize<List<Money>>("[\"7.5$\"]")[0].Amount);
      // Registering this converter for string is refused with ArgumentException.
      Assert.Throws<ArgumentException>(() => configuration.RegisterConverter(new MoneyConverter(), typeof (string)));
    }

    [Fact]
    public void DepthAndLengthLimits()
    {
      // RecursionLimit 2 accepts "[1]" but refuses three nested arrays. MaxJsonLength 12 refuses
      // the 14-character quoted text. Reading fails with ArgumentException and writing with
      // InvalidOperationException.
      var serializer = new Serializer(new JsonSerializerConfiguration {RecursionLimit = 2, MaxJsonLength = 12});
      Assert.Equal(new[] {1}, serializer.Deserialize<int[]>("[1]"));
      Assert.Throws<ArgumentException>(() => serializer.Deserialize<object>("[[[1]]]"));
      Assert.Throws<ArgumentException>(() => serializer.Serialize(new[] {new[] {new[] {1}}}));
      Assert.Throws<ArgumentException>(() => serializer.Deserialize<string>("\"0123456789ab\""));
      Assert.Throws<InvalidOperationException>(() => serializer.Serialize("0123456789ab"));
      var cyclic = new Order();
      cyclic.Child = cyclic;
      // An object whose Child is itself must make Serialize throw under the default configuration
      // instead of recursing.
      Assert.Throws<InvalidOperationException>(() => new Serializer().Serialize(cyclic));
    }

    /// <summary>
    /// The cases are an unterminated string, trailing commas in an array and an object, text after
    /// the value, a missing comma, a missing colon and the unknown escape \q.
    /// </summary>
    [Theory]
    [InlineData("\"unterminated")]
    [InlineData("[1,2,]")]
    [InlineData("{\"a\":1,}")]
    [InlineData("{\"a\":1} x")]
    [InlineData("[1 2]")]
    [InlineData("{\"a\" 1}")]
    [InlineData("\"\\q\"")]
    public void MalformedInputIsRejected(string json)
    {
      Assert.Throws<ArgumentException>(() => new Serializer().Deserialize<object>(json));
    }

    [Fact]
    public void ErrorsTellWhereTheyArose()
    {
      // The message quotes the offending trailing text. For other errors it gives the position in
      // parentheses followed by the whole input.
      var error = Assert.Throws<ArgumentException>(() => new Serializer().Deserialize<object>("[1] tail"));
      Assert.Contains("tail", error.Message);
      error = Assert.Throws<ArgumentException>(() => new Serializer().Deserialize<object>("[1,]"));
      Assert.Contains("(4): [1,]", error.Message);
    }
  }
}
