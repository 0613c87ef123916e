using Lanlafen.Web.Controls;
using Lanlafen.Web.Scripting;

namespace Lanlafen.Web.Forms.UI
{
  /// <summary>
  /// The client object of a <see cref="ConstCommandArgument"/>.
  /// </summary>
  public class JsConstCommandArgument : JsCommandArgument
  {
    public JsConstCommandArgument(JsObject jsObject)
      : base(jsObject)
    {
    }
  }
}
