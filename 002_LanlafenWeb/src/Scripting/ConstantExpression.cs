/*
 * Script expression for a constant: rendering hands the stored instance and the writer to the
 * given serializer. The optimized flag is passed to the base class, and the shorter constructor
 * passes false.
 */
namespace Lanlafen.Web.Scripting
{
  public class ConstantExpression : ConstantExpressionBase
  {
    private readonly object instance;
    private readonly IConstantSerializer serializer;

    protected override void Render(JavaScriptWriter writer)
    {
      serializer.Serialize(instance, writer);
    }

    internal ConstantExpression(Js js, object instance, IConstantSerializer serializer, bool optimized)
      : base(optimized, js)
    {
      this.instance = instance;
      this.serializer = serializer;
    }

    internal ConstantExpression(Js js, object instance, IConstantSerializer serializer)
      : base(false, js)
    {
      this.instance = instance;
      this.serializer = serializer;
    }
  }
}
