using Lanlafen.Web.Scripting;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// A client request of <c>Lanlafen.RequestManager</c>: its Params are posted to the server,
  /// its Options stay on the client.
  /// </summary>
  public class JsRequest : JsObject
  {
    public JsObject Params
    {
      get { return this["params"]; }
    }

    public JsObject Options
    {
      get { return this["options"]; }
    }

    public void SetTarget(string target)
    {
      Call("setTarget", Js.Const(target));
    }

    public void Send()
    {
      Call("send");
    }

    public JsRequest(JsObject jsObject)
      : base(jsObject)
    {
    }
  }
}
