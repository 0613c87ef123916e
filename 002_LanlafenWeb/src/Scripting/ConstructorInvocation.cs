/*
 * Represents a JavaScript constructor call and renders it as new, then the function name, then its
 * parameters in parentheses.
 */
namespace Lanlafen.Web.Scripting
{
  public class ConstructorInvocation : JsObject
  {
    public string FunctionName;
    public JsObject[] Parameters;

    #region Private \ internal methods

    /// <summary>
    /// Visits each parameter in order; a null Parameters array means there are no children.
    /// </summary>
    internal override void VisitChildren(JsExpressionVisitor visitor)
    {
      if (Parameters!=null) {
        for (int i = 0, count = Parameters.Length; i < count; i++)
          Parameters[i].VisitBy(visitor);
      }
    }

    #endregion

    // Overrides (JsObject)

    protected override void Render(JavaScriptWriter writer)
    {
      writer.Write("new ");
      writer.Write(FunctionName);
      writer.Write('(');
      // A null or empty Parameters array renders as new F(). Otherwise the first parameter is
      // written, then each later one preceded by WriteComma.
      if (Parameters!=null && Parameters.Length > 0) {
        Parameters[0].RenderExpression(writer);
        for (int i = 1, count = Parameters.Length; i < count; i++) {
          writer.WriteComma();
          JsObject parameter = Parameters[i];
          parameter.RenderExpression(writer);
        }
      }
      writer.Write(')');
    }

    // Constructors

    public ConstructorInvocation(Js js, string functionName) : base(js)
    {
      FunctionName = functionName;
    }
    
    internal ConstructorInvocation(Js js, string functionName, params JsObject[] parameters) : this(js, functionName)
    {
      FunctionName = functionName;
      Parameters = parameters;
    }
  }
}
