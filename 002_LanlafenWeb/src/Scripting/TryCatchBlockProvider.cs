/*
 * Holds a Js builder and a try/catch statement. Try, Catch and Finally make the matching block
 * current by pushing it onto the builder, and each returns the scope from Js.Push. TryCatchCookie
 * uses such a scope in a using block.
 */
namespace Lanlafen.Web.Scripting
{
  public class TryCatchBlockProvider
  {
    private readonly Js js;
    private readonly TryCatchStatement tryCatchStatement;

    public Js Js {
      get { return js; }
    }

    public TryCatchStatement TryCatchStatement {
      get { return tryCatchStatement; }
    }

    public JsScope Try()
    {
      return js.Push(tryCatchStatement.TryBlock);
    }

    public JsScope Catch()
    {
      return js.Push(tryCatchStatement.CatchBlock);
    }

    public JsScope Finally()
    {
      return js.Push(tryCatchStatement.FinallyBlock);
    }

    public TryCatchBlockProvider(Js js, TryCatchStatement tryCatchStatement)
    {
      this.js = js;
      this.tryCatchStatement = tryCatchStatement;
    }
  }
}
