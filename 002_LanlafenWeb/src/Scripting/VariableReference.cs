/*
 * Refers to a declared variable by rendering v plus the declaration's unique ID, for example v3
 * for ID 3, and sets its marker to exactly IsStatic.
 */
namespace Lanlafen.Web.Scripting
{
  public class VariableReference: JsObject
  {
    private readonly VariableDeclaration variableDeclaration;

    protected override void Render(JavaScriptWriter writer)
    {
      writer.Write("v");
      writer.Write(variableDeclaration.UniqueID);
    }

    internal VariableReference(Js js, VariableDeclaration variableDeclaration): base(js)
    {
      this.variableDeclaration = variableDeclaration;
      marker = JsExpressionMarker.IsStatic;
    }
  }
}
