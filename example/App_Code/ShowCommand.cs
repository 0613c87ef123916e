using Lanlafen.Web.Controls;
using Lanlafen.Web.Scripting;

namespace Example
{
  /// <summary>
  /// A command whose client handler, Example.show, writes its arguments' values into the page.
  /// It runs once the page is ready.
  /// </summary>
  public class ShowCommand : Command
  {
    protected override JsObject CreateJsObject()
    {
      return Js.New("Lanlafen.Command", Config.CreateJsInstance(), Js.NativeExpression("Example.show"));
    }

    public override void OnRender(JsInitSection section)
    {
      GetJsInstance().Execute();
    }
  }
}
