using System.Collections.Generic;

namespace Lanlafen.Web.Scripting
{
  /// <summary>
  /// A statement list, the unit that <see cref="Js"/> scopes push. It also holds the expressions
  /// created while it is current, so that an expression the visitor promotes to a variable is
  /// declared there, before its first use.
  /// </summary>
  public class Block : JsObject
  {
    private readonly bool braces;
    /// <summary>
    /// Statements and expressions in the order they were added.
    /// </summary>
    private readonly List<JsObject> items = new List<JsObject>();
    private int statementCount;

    public bool IsEmpty
    {
      get { return statementCount == 0; }
    }

    public void AddStatement(JsObject statement)
    {
      statement.marker |= JsExpressionMarker.IsStatement;
      items.Add(statement);
      statementCount++;
    }

    public void AddExpression(JsObject expression)
    {
      items.Add(expression);
    }

    /// <summary>
    /// Statement indexes grow through the whole pass, nested blocks included, and the end of a
    /// block counts as one more, so a statement that is used after its block is never inlined
    /// there.
    /// </summary>
    internal override void VisitChildren(JsExpressionVisitor visitor)
    {
      for (int i = 0; i < items.Count; i++) {
        JsObject item = items[i];
        if (IsSet(item, JsExpressionMarker.IsStatement)) {
          visitor.CurrentStatementIndex++;
          item.VisitBy(visitor);
        }
      }
      visitor.CurrentStatementIndex++;
    }

    /// <summary>
    /// A promoted item is written as a variable declaration at its place. A statement that the next
    /// statement uses once is written inside it instead, and other expressions where they are used.
    /// </summary>
    protected override void Render(JavaScriptWriter writer)
    {
      if (braces) {
        writer.WriteOpenFigureBracket();
        writer.IncreaseIdent();
      }
      for (int i = 0; i < items.Count; i++) {
        JsObject item = items[i];
        bool promoted = IsSet(item, JsExpressionMarker.VariableDeclarationRequired);
        bool statement = IsSet(item, JsExpressionMarker.IsStatement);
        if (!promoted && (!statement || IsSet(item, JsExpressionMarker.ReferersExist)))
          continue;
        writer.NewLine();
        int start = writer.Length;
        if (promoted) {
          writer.Write("var ");
          item.RenderVariableDeclaration(writer);
        }
        else
          item.RenderExpression(writer);
        writer.EndStatement(start);
      }
      if (braces) {
        writer.DecreaseIdent();
        writer.NewLine();
        writer.WriteCloseFigureBracket();
      }
    }

    private static bool IsSet(JsObject item, JsExpressionMarker flag)
    {
      return (item.marker & flag) == flag;
    }

    /// <param name="js">The script generator.</param>
    /// <param name="braces">Whether the block is written inside braces.</param>
    public Block(Js js, bool braces)
      : base(js)
    {
      this.braces = braces;
    }

    public Block(Js js)
      : this(js, true)
    {
    }
  }
}
