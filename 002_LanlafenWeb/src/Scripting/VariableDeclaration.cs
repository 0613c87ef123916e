namespace Lanlafen.Web.Scripting
{
  /// <summary>
  /// The <c>var vN</c> statement that <see cref="Js.Var"/> adds. Its number is taken from the
  /// visitor, so it differs from those of promoted expressions.
  /// </summary>
  internal class VariableDeclaration : JsObject
  {
    public int UniqueID { get; private set; }

    internal override void VisitChildren(JsExpressionVisitor visitor)
    {
      UniqueID = visitor.IdGenerator++;
    }

    protected override void Render(JavaScriptWriter writer)
    {
      writer.Write("var v");
      writer.Write(UniqueID);
    }

    internal VariableDeclaration(Js js)
      : base(js)
    {
    }
  }
}
