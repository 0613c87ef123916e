/*
 * Wraps a script expression in parentheses when rendered, and passes visitors on to the wrapped
 * expression. Instances are made only inside the library, through the internal constructor.
 */
namespace Lanlafen.Web.Scripting
{
  public class Brackets : JsObject
  {
    public readonly JsObject Expression;

    protected override void Render(JavaScriptWriter writer)
    {
      writer.Write('(');
      Expression.RenderExpression(writer);
      writer.Write(')');
    }

    internal override void VisitChildren(JsExpressionVisitor visitor)
    {
      Expression.VisitBy(visitor);
    }

    internal Brackets(Js js, JsObject expression)
      : base(js)
    {
      Expression = expression;
    }
  }
}
