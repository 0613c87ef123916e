/*
 * Represents a JavaScript index access, visiting target then index and rendering them as
 * target[index]; each operand goes through RenderExpression, so one promoted to a generated
 * variable appears by name.
 */
namespace Lanlafen.Web.Scripting
{
  /// <summary>
  /// Defines indexer object.
  /// </summary>
  public class Indexer : JsObject
  {
    private readonly JsObject target;
    private readonly JsObject index;

    /// <summary>
    /// Both operands are visited so that repeated use of either can be detected before rendering.
    /// </summary>
    internal override void VisitChildren(JsExpressionVisitor visitor)
    {
      target.VisitBy(visitor);
      index.VisitBy(visitor);
    }
    
    /// <inheritdoc />
    protected override void Render(JavaScriptWriter writer)
    {
      target.RenderExpression(writer);
      writer.Write('[');
      index.RenderExpression(writer);
      writer.Write(']');
    }

    /// <inheritdoc/>
    /// <param name="target">Indexed object.</param>
    /// <param name="index">Indexer of the object.</param>
    internal Indexer(Js js, JsObject target, JsObject index)
      : base(js)
    {
      this.target = target;
      this.index = index;
    }
  }
}
