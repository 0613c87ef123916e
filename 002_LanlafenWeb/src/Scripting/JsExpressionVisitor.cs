using System;

namespace Lanlafen.Web.Scripting
{
  /// <summary>
  /// Expression visitor. Used to determine the expression semantics
  /// before it's rendering.
  /// </summary>
  internal class JsExpressionVisitor
  {
    /// <summary>
    /// Version tells passes apart; IdGenerator holds the next variable number, starting at 0.
    /// </summary>
    public int Version;
    public int CurrentStatementIndex;
    public int IdGenerator;

    /// <summary>
    /// Initializes a new instance of the <see cref="JsExpressionVisitor"/> class.
    /// </summary>
    public JsExpressionVisitor()
    {
    }
  }
}
