/*
 * Fluent struct that runs a callback while the statement's try, catch or finally block is pushed
 * on the Js builder, so script emitted in the callback lands in that block. The scope is disposed
 * as soon as the callback returns. Try and Catch return a copy for chaining; Finally ends the
 * chain.
 */
using System;

namespace Lanlafen.Web.Scripting
{
  public struct TryCatchCookie
  {
    private Js js;
    private TryCatchStatement statement;

    public TryCatchCookie Try(Action action)
    {
      using (js.Push(statement.TryBlock)) {
        action.Invoke();
      }
      return this;
    }

    public TryCatchCookie Catch(Action action)
    {
      using (js.Push(statement.CatchBlock)) {
        action.Invoke();
      }
      return this;
    }

    public void Finally(Action action)
    {
      using (js.Push(statement.FinallyBlock)) {
        action.Invoke();
      }
    }

    public TryCatchCookie(Js js, TryCatchStatement statement)
    {
      this.js = js;
      this.statement = statement;
    }
  }
}
