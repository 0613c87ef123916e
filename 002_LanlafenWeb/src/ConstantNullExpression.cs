/*
 * Renders the literal null and marks itself static in both constructors; Js builds its shared null
 * object through the internal one, which leaves optimize false.
 */
using Lanlafen.Web.Scripting;

namespace Lanlafen.Web
{
  /// <summary>
  /// Null constant Javascript expression.
  /// </summary>
  public class ConstantNullExpression : ConstantExpressionBase
  {
    protected override void Render(JavaScriptWriter writer)
    {
      writer.Write("null");
    }

    public ConstantNullExpression(Js js, bool optimized)
      : base(optimized, js)
    {
      marker |= JsExpressionMarker.IsStatic;
    }

    internal ConstantNullExpression(Js js): base(false, js)
    {
      marker |= JsExpressionMarker.IsStatic;
    }
  }
}
