namespace Lanlafen.Web.Scripting
{
  /// <summary>
  /// Represents assignment <see cref="Js.Assign"/>.
  /// </summary>
  public class Assign : JsObject
  {
    private readonly JsObject left;
    private readonly JsObject right;

    /// <summary>
    /// Visits left then right, the same order in which Render writes them.
    /// </summary>
    internal override void VisitChildren(JsExpressionVisitor visitor)
    {
      left.VisitBy(visitor);
      right.VisitBy(visitor);
    }

    /// <summary>
    /// Renders current <see cref="JsObject"/> using <see cref="JavaScriptWriter"/>.
    /// </summary>
    /// <param name="writer">A disposable <see cref="JavaScriptWriter"/> object that is used to write to the JavaScript stream.</param>
    protected override void Render(JavaScriptWriter writer)
    {
      left.RenderExpression(writer);
      writer.WriteEquals();
      right.RenderExpression(writer);
      // The trailing ';' makes the output a statement, such as "a=b;", so nesting it inside
      // another expression yields invalid script.
      writer.Write(';');
    }


    internal Assign(Js js, JsObject leftExp, JsObject rightExp)
      : base(js)
    {
      left = leftExp;
      right = rightExp;
    }
  }
}
