using Lanlafen.Web.Scripting;

namespace Lanlafen.Web.Controls
{
  ///<summary>
  /// Wraps <c>Lanlafen.RequestManager</c> client object.
  ///</summary>
  public class JsRequestManager : JsObject
  {
    ///<summary>
    /// Creates a new request.
    ///</summary>
    ///<returns>New request.</returns>
    public JsRequest CreateRequest()
    {
      // Each call emits a createRequest call on the wrapped client object and wraps its result.
      return new JsRequest(Call("createRequest"));
    }

    ///<summary>
    ///Initializes a new instance of this class.
    ///</summary>
    ///<param name="jsObject">Js object to wrap.</param>
    public JsRequestManager(JsObject jsObject)
      : base(jsObject)
    {
    }
  }
}
