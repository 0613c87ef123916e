#region using directives


#endregion

namespace Lanlafen.Web.Scripting
{
  /// <summary>
  /// Represents if statement. 
  /// </summary>
  public class IfStatement: JsObject
  {
    /// <summary>
    /// Gets the condition.
    /// </summary>
    public JsObject Condition;

    /// <summary>
    /// Gets the code block, 
    /// that is evaluated, when expression is true.
    /// </summary>
    public Block TrueBlock;

    /// <summary>
    /// Gets the code block, 
    /// that is evaluated, when expression is false.
    /// </summary>
    public Block FalseBlock;

    /// <inheritdoc/>
    protected override void Render(JavaScriptWriter writer)
    {
      writer.Write("if(");
      Condition.RenderExpression(writer);
      writer.Write(")");
      // TrueBlock is required; the else branch is written only when FalseBlock exists and has
      // content, so an empty else never appears.
      TrueBlock.RenderExpression(writer);
      if (FalseBlock != null && !FalseBlock.IsEmpty) {
        // Putting else on its own line keeps it apart from the closing text of the true block.
        writer.NewLine();
        writer.Write("else");
        FalseBlock.RenderExpression(writer);
      }
    }

    internal override void VisitChildren(JsExpressionVisitor visitor)
    {
      // Visits condition, then true block, then false block; a present but empty FalseBlock is
      // still visited though it is not rendered.
      Condition.VisitBy(visitor);
      TrueBlock.VisitBy(visitor);
      if (FalseBlock != null)
        FalseBlock.VisitBy(visitor);
    }

    // Constructors

    public IfStatement(Js js, JsObject condition, Block trueBlock, Block falseBlock)
      : base(js)
    {
      Condition  = condition;
      TrueBlock  = trueBlock;
      FalseBlock = falseBlock;
    }

    internal IfStatement(Js js, JsObject condition, Block trueBlock)
      : this (js, condition, trueBlock, null)
    {
    }
  }
}
