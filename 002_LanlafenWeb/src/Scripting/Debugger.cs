/*
 * Renders the bare JavaScript debugger keyword as a node that holds no child expressions.
 */
namespace Lanlafen.Web.Scripting
{
  /// <summary>
  /// The <c>debugger</c> statement.
  /// </summary>
  internal class Debugger : JsObject
  {
    protected override void Render(JavaScriptWriter writer)
    {
      writer.Write("debugger");
    }

    internal Debugger(Js js)
      : base(js)
    {
    }
  }
}
