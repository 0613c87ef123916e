namespace Lanlafen.Web.Scripting
{
  /// <summary>
  /// Represents function call.
  /// </summary>
  public class FunctionCall: JsObject
  {
    /// <summary>
    /// Gets the name of the function.
    /// </summary>
    public readonly string FunctionName;

    /// <summary>
    /// The function arguements.
    /// </summary>
    public readonly JsObject[] Args;

    /// <summary>
    /// Gets the target expression (object for which method is invoked).
    /// </summary>
    public JsObject Target;

    /// <inheritdoc/>
    protected override void Render(JavaScriptWriter writer)
    {
      // With a target, output is target.name(args), e.g. obj.f(x).
      if (Target!=null) {
        Target.RenderExpression(writer);
        writer.Write('.');
      }
      writer.Write(FunctionName);
      writer.Write('(');
      // Null or empty Args render as "()"; commas go only between arguments, e.g. three args give
      // a,b,c.
      if (Args!=null && Args.Length>0) {
        Args[0].RenderExpression(writer);
        for (int i = 1, n = Args.Length; i<n; ++i) { 
          writer.WriteComma();
          Args[i].RenderExpression(writer);
        }
      }
      writer.Write(')');
    }

    internal override void VisitChildren(JsExpressionVisitor visitor)
    {
      // Unlike Render, this assumes Args is non-null; params calls with no arguments pass an empty
      // array, which is fine.
      for (int i = 0; i<Args.Length; i++) 
      {
        JsObject arg = Args[i];
        arg.VisitBy(visitor);
      }
      // Arguments are visited before the target, the reverse of render order.
      if (Target!=null)
        Target.VisitBy(visitor);
    }

    // Constructors

    public FunctionCall(Js js, string functionName, params JsObject[] args)
      : base(js)
    {
      FunctionName = functionName;
      Args = args;
    }

    internal FunctionCall(Js js, JsObject target, string functionName, params JsObject[] args)
      : base(js)
    {
      FunctionName = functionName;
      Args         = args;
      Target       = target;
    }
  }
}
