using Lanlafen.Web.Scripting;


namespace Lanlafen.Web.Controls
{
  /// <summary>
  /// Represents the command.
  /// </summary>
  public class JsCommand : JsObject
  {
    /// <summary>
    /// Executes this command.
    /// </summary>
    public void Execute()
    {
      // The name must match the method on the client-side command object; it is passed to Call as
      // a plain string.
      Call("execute");
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="JsCommand"/> class.
    /// </summary>
    /// <param name="jsObject">The js object.</param>
    public JsCommand(JsObject jsObject)
      : base(jsObject)
    {
    }
  }
}
