/*
 * Wraps a fixed string as a script expression rendered through the writer's escaping routine; the
 * internal constructor leaves optimize false.
 */
namespace Lanlafen.Web.Scripting
{
  public class ConstantStringExpression: ConstantExpressionBase
  {
    private readonly string value;

    protected override void Render(JavaScriptWriter writer)
    {
      writer.WriteEscapedString(value);
    }
    
    public ConstantStringExpression(Js js, string value, bool optimized) : base(optimized, js)
    {
      this.value = value;
    }

    internal ConstantStringExpression(Js js, string value) : base(false, js)
    {
      this.value = value;
    }
  }
}
