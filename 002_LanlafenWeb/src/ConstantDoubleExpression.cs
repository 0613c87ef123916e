/*
 * Wraps a fixed double as a script expression whose rendering hands the number to the writer; the
 * internal constructor leaves the optimize flag false.
 */
using Lanlafen.Web.Scripting;

namespace Lanlafen.Web
{
  public class ConstantDoubleExpression : ConstantExpressionBase
  {
    private readonly double value;

    public double Value {
      get { return value; }
    }

    protected override void Render(JavaScriptWriter writer)
    {
      writer.Write(value);
    }
    
    public ConstantDoubleExpression(Js js, double value, bool optimized) : base(optimized, js)
    {
      this.value = value;
    }

    internal ConstantDoubleExpression(Js js, double value) : base(false, js)
    {
      this.value = value;
    }
  }
}
