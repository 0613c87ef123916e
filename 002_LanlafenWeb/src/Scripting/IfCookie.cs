using System;

namespace Lanlafen.Web.Scripting
{
  /// <summary>
  /// Chaining helper: Then emits into the true block of the statement.
  /// </summary>
  public struct IfCookie
  {
    private Js js;
    private IfStatement statement;

    public IfCookie Then(Action action)
    {
      using (js.Push(statement.TrueBlock)) {
        action.Invoke();
      }
      return this;
    }

    public IfCookie(Js js, IfStatement statement)
    {
      this.js = js;
      this.statement = statement;
    }
  }
}
