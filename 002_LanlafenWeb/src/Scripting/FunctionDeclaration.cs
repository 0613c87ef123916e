/*
 * Holds a function's name, argument names and body block, sends the visitor into the body only,
 * and renders the function keyword, the optional name, the comma-joined arguments and then the
 * body.
 */
namespace Lanlafen.Web.Scripting
{
  /// <summary>
  /// Renders <c>function name(args){body}</c>; with an empty name it is a function expression.
  /// </summary>
  public class FunctionDeclaration : JsObject
  {
    private readonly string functionName;
    private readonly string[] argumentNames;
    private readonly Block body;

    public Block Body
    {
      get { return body; }
    }

    internal override void VisitChildren(JsExpressionVisitor visitor)
    {
      body.VisitBy(visitor);
    }

    protected override void Render(JavaScriptWriter writer)
    {
      writer.Write("function");
      // A null or empty name gives an anonymous function expression, such as function(x){...}.
      if (!string.IsNullOrEmpty(functionName)) {
        writer.Write(' ');
        writer.Write(functionName);
      }
      writer.Write('(');
      // Null argument names give empty parentheses; names are joined as given, so a and b give
      // (a,b).
      if (argumentNames != null)
        writer.Write(string.Join(",", argumentNames));
      writer.Write(')');
      body.RenderExpression(writer);
    }

    internal FunctionDeclaration(Js js, string functionName, Block body, params string[] argumentNames)
      : base(js)
    {
      this.functionName = functionName;
      this.body = body;
      this.argumentNames = argumentNames;
    }
  }
}
