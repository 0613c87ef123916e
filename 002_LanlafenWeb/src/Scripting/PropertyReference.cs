/*
 * Renders a member access on a target expression, visiting only the target, and picks dot or
 * bracket syntax by whether the name needs quoting as a JSON field name.
 */
namespace Lanlafen.Web.Scripting
{
  /// <summary>
  /// Renders <c>target.name</c>, or <c>target["name"]</c> where the name is no plain identifier.
  /// </summary>
  internal class PropertyReference : JsObject
  {
    private readonly JsObject target;
    private readonly string propertyName;

    internal override void VisitChildren(JsExpressionVisitor visitor)
    {
      target.VisitBy(visitor);
    }

    protected override void Render(JavaScriptWriter writer)
    {
      target.RenderExpression(writer);
      // A name that needs quotes is written as an escaped string literal in brackets,
      // target["name"]; any other name is written as target.name.
      if (JsonItem.QuotesAreRequiredForFieldName(propertyName)) {
        writer.Write('[');
        writer.WriteEscapedString(propertyName);
        writer.Write(']');
      }
      else {
        writer.Write('.');
        writer.Write(propertyName);
      }
    }

    internal PropertyReference(Js js, JsObject target, string propertyName)
      : base(js)
    {
      this.target = target;
      this.propertyName = propertyName;
    }
  }
}
