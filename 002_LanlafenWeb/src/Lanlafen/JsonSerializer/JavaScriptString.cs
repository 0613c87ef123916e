using System.Globalization;
using System.Web;
using Lanlafen.Web.Routing;

namespace Lanlafen.JsonSerializer
{
  /// <summary>
  /// The cursor over JSON input that <see cref="JsonParser"/> reads, and the escaping of JSON strings.
  /// </summary>
  internal class JavaScriptString : ParserInputString
  {
    /// <summary>
    /// Escapes the string for a JSON string literal; the quotes are left to the caller.
    /// </summary>
    public static string QuoteString(string value)
    {
      return HttpUtility.JavaScriptStringEncode(value);
    }

    /// <summary>
    /// Gets the message with the position in the input where it arose.
    /// </summary>
    public string GetDebugString(string message)
    {
      return string.Format(CultureInfo.InvariantCulture, "{0} ({1}): {2}", message, index, value);
    }

    /// <summary>
    /// Gets the input that is not read yet.
    /// </summary>
    public override string ToString()
    {
      return index < value.Length ? value.Substring(index) : string.Empty;
    }

    public JavaScriptString(string input)
      : base(0, input)
    {
    }
  }
}
