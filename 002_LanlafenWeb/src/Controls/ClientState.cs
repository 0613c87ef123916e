using Lanlafen.Web.Scripting;

namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// The values that the client keeps for one client ID, in <c>Lanlafen.StateManager</c>.
  /// </summary>
  public class ClientState
  {
    private readonly Js js;
    private readonly string clientID;

    /// <summary>
    /// Gets an expression for the stored client value, or sets it with a statement.
    /// </summary>
    public JsObject this[string key]
    {
      get { return js.NativeExpression("Lanlafen.StateManager.get({0},{1})", js.Const(clientID), js.Const(key)); }
      set { js.Native("Lanlafen.StateManager.set({0},{1},{2})", js.Const(clientID), js.Const(key), value); }
    }

    /// <summary>
    /// Releases every value kept for the client ID.
    /// </summary>
    public void Destroy()
    {
      js.Native("Lanlafen.StateManager.destroy({0})", js.Const(clientID));
    }

    public ClientState(Js js, string clientID)
    {
      this.js = js;
      this.clientID = clientID;
    }
  }
}
