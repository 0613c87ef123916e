namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// A client request posted to the server in the RequestManager's hidden field.
  /// </summary>
  public class Request
  {
    private readonly RequestManager owner;

    public RequestParamDictionary Params { get; set; }

    public string Target { get; set; }

    public string RequestID { get; set; }

    /// <summary>
    /// Gets the client request this request came from, for the response script.
    /// </summary>
    public JsRequest GetRequest()
    {
      var js = owner.Js;
      return new JsRequest(js.NativeExpression("Lanlafen.RequestManager.Instance.getRequest({0})", js.Const(RequestID)));
    }

    public Request(RequestManager owner)
    {
      this.owner = owner;
    }
  }
}
