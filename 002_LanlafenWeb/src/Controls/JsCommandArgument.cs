using Lanlafen.Web.Scripting;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// Represents a command argument.
  /// </summary>
  public class JsCommandArgument : JsObject
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="JsCommandArgument"/> class.
    /// </summary>
    /// <param name="jsObject">The js object.</param>
    public JsCommandArgument(JsObject jsObject)
      : base(jsObject)
    {
    }
  }
}
