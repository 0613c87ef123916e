/*
 * A constant int that renders as its number; the public constructor lets callers set the optimized
 * flag, while the internal one always passes false.
 */
using Lanlafen.Web.Scripting;

namespace Lanlafen.Web
{
  public class ConstantIntExpression : ConstantExpressionBase
  {
    private readonly int value;

    public int Value {
      get { return value; }
    }

    protected override void Render(JavaScriptWriter writer)
    {
      writer.Write(value);
    }

    public ConstantIntExpression(Js js, int value, bool optimized) : base(optimized, js)
    {
      this.value = value;
    }

    internal ConstantIntExpression(Js js, int value) : base(false, js)
    {
      this.value = value;
    }
  }
}
